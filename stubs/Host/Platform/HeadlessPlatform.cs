// Stand-in for the Android head (no Android here): sets up Xamarin.Forms without a screen and plays the part
// of the platform's renderers in the page life cycle.
using Fenrorex.Mobile.Common.Localize;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Fenrorex.Mobile.Scanner.Host.Platform
{
	public static class HeadlessPlatform
	{
		private static readonly object gate = new object();

		public static MainThread MainThread { get; private set; }

		/// <summary>
		/// Sets up Xamarin.Forms and the head's services (ILocale, IDevice); returns the main thread, a new one when the
		/// previous one has ended (the app was closed).
		/// </summary>
		public static MainThread Init()
		{
			lock (gate)
			{
				if (MainThread != null && !MainThread.HasExited)
					return MainThread;

				var main = new MainThread();
				Device.PlatformServices = new PlatformServices(main);
				Device.Info = new HeadlessDeviceInfo();
				Device.SetIdiom(TargetIdiom.Phone);
				DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();
				DependencyService.Register<ILocale, Locale>();
				DependencyService.Register<Fenrorex.Mobile.Common.IDevice, HeadDevice>();
				return MainThread = main;
			}
		}

		/// <summary>Starts the app and shows its main page, as the head does when it loads it. Call it on the main thread.</summary>
		public static void LoadApplication(Application application)
		{
			var lifecycle = new PageLifecycle(application);
			application.SendStart();
			lifecycle.ShowMainPage();
		}
	}
}
