// Stand-in for the Android head (no Android here): this machine as the device. Closing the app ends the main
// thread (exit code 0); a copied file goes to the user's Documents/<appName> folder, or SCANNER_DOCUMENTS/<appName>.
using System;
using System.IO;
using System.Threading.Tasks;
using Fenrorex.Mobile.Common;

namespace Fenrorex.Mobile.Scanner.Host.Platform
{
	public class HeadDevice : IDevice
	{
		private const string machineIdFile = "/etc/machine-id";

		public string GetIdentifier() =>
			File.Exists(machineIdFile) ? File.ReadAllText(machineIdFile).Trim() : Environment.MachineName;

		public void CloseApplication() => HeadlessPlatform.MainThread?.Stop(0);

		public Task<string> CopyFile(string fileName, string appName)
		{
			var documents = Environment.GetEnvironmentVariable("SCANNER_DOCUMENTS")
				?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Documents");
			var folder = Path.Combine(documents, appName);
			Directory.CreateDirectory(folder);
			var copy = Path.Combine(folder, Path.GetFileName(fileName));
			File.Copy(fileName, copy, true);
			return Task.FromResult(copy);
		}
	}
}
