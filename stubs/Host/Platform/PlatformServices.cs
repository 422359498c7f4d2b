// Stand-in for the Android head (no Android here): Xamarin.Forms' platform services, without a screen.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Fenrorex.Mobile.Scanner.Host.Platform
{
	internal class PlatformServices : IPlatformServices
	{
		private static readonly HttpClient http = new HttpClient();
		private readonly MainThread main;

		public PlatformServices(MainThread main)
		{
			this.main = main;
		}

		public bool IsInvokeRequired => !main.IsCurrent;

		/// <summary>
		/// Fixed to Light here, while Xamarin.Forms on Android follows the device's night mode.
		/// </summary>
		public OSAppTheme RequestedTheme => OSAppTheme.Light;

		public string RuntimePlatform => Device.Android;

		public void BeginInvokeOnMainThread(Action action) => main.Post(action);

		public Ticker CreateTicker() => new HeadlessTicker(main);

		/// <summary>The loaded assemblies and all they reference, as the app's package holds them on a device.</summary>
		public Assembly[] GetAssemblies()
		{
			var seen = new HashSet<string>();
			var pending = new Stack<Assembly>(AppDomain.CurrentDomain.GetAssemblies());
			while (pending.Count > 0)
			{
				var assembly = pending.Pop();
				if (!seen.Add(assembly.FullName) || IsFramework(assembly.GetName()))
					continue;
				foreach (var name in assembly.GetReferencedAssemblies().Where(n => !IsFramework(n)))
				{
					try
					{
						pending.Push(Assembly.Load(name));
					}
					catch (IOException)
					{
					}
				}
			}
			return AppDomain.CurrentDomain.GetAssemblies();
		}

		public string GetHash(string input) => GetMD5Hash(input);

		public string GetMD5Hash(string input)
		{
			using (var md5 = MD5.Create())
				return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));
		}

		/// <summary>
		/// Every name gives Color.Default here, while Android resolves some named platform colors.
		/// </summary>
		public Color GetNamedColor(string name) => Color.Default;

		public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
		{
			switch (size)
			{
				case NamedSize.Micro: return 10;
				case NamedSize.Small: return 14;
				case NamedSize.Medium: return 17;
				case NamedSize.Large: return 22;
				case NamedSize.Body: return 16;
				case NamedSize.Header: return 96;
				case NamedSize.Title: return 24;
				case NamedSize.Subtitle: return 16;
				case NamedSize.Caption: return 12;
				default: return 14;
			}
		}

		/// <summary>
		/// Every view measures zero here, while Android measures the native view.
		/// </summary>
		public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(Size.Zero);

		/// <summary>
		/// The cancellation token is ignored here, while Android passes it to its request.
		/// </summary>
		public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => http.GetStreamAsync(uri);

		public IIsolatedStorageFile GetUserStoreForApplication() => new IsolatedStorageFile();

		/// <summary>The browser is a plain stand-in: it only says what it would open.</summary>
		public void OpenUriAction(Uri uri) => Console.WriteLine($"[browser] {uri}");

		public void QuitApplication() => main.Stop(0);

		public void StartTimer(TimeSpan interval, Func<bool> callback) => main.StartTimer(interval, callback);

		private static bool IsFramework(AssemblyName name) =>
			name.Name.StartsWith("System", StringComparison.Ordinal) || name.Name.StartsWith("Microsoft", StringComparison.Ordinal)
			|| name.Name == "netstandard" || name.Name == "mscorlib";
	}
}
