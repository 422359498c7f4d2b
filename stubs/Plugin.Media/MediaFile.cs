// Stand-in for Plugin.Media (not served here): a photo file taken by the camera.
using System;

namespace Plugin.Media.Abstractions
{
	public class MediaFile : IDisposable
	{
		public MediaFile(string path)
		{
			Path = path;
		}

		public string Path { get; }

		public void Dispose()
		{
		}
	}
}
