// Stand-in for the Android head (no Android here): starts the app on the headless platform, prints one line for
// each page, popup, alert and action sheet shown, and runs until the app closes.
using System;
using System.Linq;
using System.Reflection;
using Fenrorex.Mobile.Scanner.Host.Platform;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Fenrorex.Mobile.Scanner.Host
{
	public static class Program
	{
		public static int Main()
		{
			var main = HeadlessPlatform.Init();
			main.Post(() =>
			{
				try
				{
					var app = new App();
					app.PageAppearing += (s, page) => Print(page);
					MessagingCenter.Subscribe<Page, AlertArguments>(app, Page.AlertSignalName,
						(page, alert) => Console.WriteLine($"[alert] {alert.Title}: {alert.Message}"));
					MessagingCenter.Subscribe<Page, ActionSheetArguments>(app, Page.ActionSheetSignalName,
						(page, sheet) => Console.WriteLine($"[action sheet] {sheet.Title}: {string.Join(", ", sheet.Buttons)}"));
					HeadlessPlatform.LoadApplication(app);
				}
				catch (Exception e)
				{
					Console.Error.WriteLine(e);
					main.Stop(1);
				}
			});
			// An Android head's activity only loads the app, but here Main waits on
			// main.WaitForExit and returns its result. A failure while building or loading the app
			// calls main.Stop(1).
			return main.WaitForExit();
		}

		private static void Print(Page page)
		{
			if (page is NavigationPage || page is MasterDetailPage)
				return;

			var context = page.BindingContext;
			var title = string.IsNullOrWhiteSpace(page.Title) ? Property(context, "LabelTitle") ?? Property(context, "Title") : page.Title;
			var message = Property(context, "Message");
			Console.WriteLine($"[{(page is PopupPage ? "popup" : "page")}] {page.GetType().Name}: {title}{(string.IsNullOrEmpty(message) ? "" : " | " + message)}");
		}

		private static string Property(object source, string name) =>
			source?.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance).FirstOrDefault(p => p.Name == name && p.GetIndexParameters().Length == 0)?.GetValue(source)?.ToString();
	}
}
