// Stand-in for Plugin.Media (not served here): options of a photo taken by the camera.
namespace Plugin.Media.Abstractions
{
	public enum CameraDevice
	{
		Rear,
		Front
	}

	public enum PhotoSize
	{
		MaxWidthHeight
	}

	public class StoreCameraMediaOptions
	{
		public CameraDevice DefaultCamera { get; set; }

		public int? MaxWidthHeight { get; set; }

		public PhotoSize PhotoSize { get; set; }

		public string Name { get; set; }
	}
}
