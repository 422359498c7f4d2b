// Stand-in for Plugin.Media (not served here): the camera.
using System.Threading.Tasks;

namespace Plugin.Media.Abstractions
{
	public interface IMedia
	{
		Task<bool> Initialize();

		bool IsCameraAvailable { get; }

		Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options);
	}
}
