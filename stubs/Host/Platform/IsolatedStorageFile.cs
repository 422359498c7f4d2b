// Stand-in for the Android head (no Android here): the app's private file store, a folder under the user's local data.
using System;
using System.IO;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace Fenrorex.Mobile.Scanner.Host.Platform
{
	internal class IsolatedStorageFile : IIsolatedStorageFile
	{
		private static string Root
		{
			get
			{
				// Unlike the platform store, which is private to each app, this path has no
				// app-specific part, so every program using this stub shares one folder.
				var root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "IsolatedStorage");
				Directory.CreateDirectory(root);
				return root;
			}
		}

		public Task CreateDirectoryAsync(string path)
		{
			Directory.CreateDirectory(Path.Combine(Root, path));
			return Task.CompletedTask;
		}

		public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Path.Combine(Root, path)));

		public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Path.Combine(Root, path)));

		public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Path.Combine(Root, path))));

		public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => OpenFileAsync(path, mode, access, FileShare.Read);

		public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) =>
			Task.FromResult<Stream>(new FileStream(Path.Combine(Root, path), mode, access, share));
	}
}
