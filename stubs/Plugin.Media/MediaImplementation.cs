// Stand-in for Plugin.Media (not served here): a camera that always "takes" a blank 1x1 PNG and stores it in a temp folder.
using System;
using System.IO;
using System.Threading.Tasks;

namespace Plugin.Media.Abstractions
{
	internal class MediaImplementation : IMedia
	{
		private static readonly byte[] blankPng = Convert.FromBase64String(
			"iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAAAAAA6fptVAAAACklEQVR4nGP4DwABAQEAsTj2FAAAAABJRU5ErkJggg==");

		public Task<bool> Initialize() => Task.FromResult(true);

		public bool IsCameraAvailable => true;

		public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options)
		{
			var folder = Path.Combine(Path.GetTempPath(), "Plugin.Media");
			Directory.CreateDirectory(folder);
			var path = Path.Combine(folder, $"{options?.Name ?? "IMG"}_{Guid.NewGuid():N}.png");
			File.WriteAllBytes(path, blankPng);
			return Task.FromResult(new MediaFile(path));
		}
	}
}
