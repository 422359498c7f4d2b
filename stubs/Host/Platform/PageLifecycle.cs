// Stand-in for the Android head (no Android here): without renderers Xamarin.Forms fires Appearing only for the
// page it is asked to, so this plays the renderers' part: pages that come on screen appear, pages that leave it
// disappear (main page, flyout and detail, navigation pushes and pops, modal pages, tabs). Popups are not modal
// pages: the popup stand-in shows them over the page below, which stays on screen, and sends their Appearing itself.
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Xamarin.Forms;

namespace Fenrorex.Mobile.Scanner.Host.Platform
{
	internal class PageLifecycle
	{
		private readonly Application application;
		private readonly HashSet<Page> watched = new HashSet<Page>();
		private readonly HashSet<Page> shown = new HashSet<Page>();

		public PageLifecycle(Application application)
		{
			this.application = application;
			application.PropertyChanging += OnPropertyChanging;
			application.PropertyChanged += OnPropertyChanged;
			application.DescendantAdded += (s, e) => Watch(e.Element as Page);
			application.ModalPushed += (s, e) => { Watch(e.Modal); OnModalPushed(e.Modal); };
			application.ModalPopped += (s, e) => OnModalPopped(e.Modal);
			// A page that is on screen has a renderer: its alerts and action sheets are sent to the platform.
			application.PageAppearing += (s, page) => page.IsPlatformEnabled = true;
			Watch(application.MainPage);
		}

		public void ShowMainPage() => Appear(application.MainPage);

		private static void Appear(Page page)
		{
			if (page == null)
				return;
			page.SendAppearing();
			if (page is MasterDetailPage masterDetail)
			{
				Appear(masterDetail.Master);
				Appear(masterDetail.Detail);
			}
		}

		private static void Disappear(Page page)
		{
			if (page == null)
				return;
			if (page is MasterDetailPage masterDetail)
			{
				Disappear(masterDetail.Detail);
				Disappear(masterDetail.Master);
			}
			page.SendDisappearing();
		}

		/// <summary>The page under a modal page: the modal page below it, else the main page.</summary>
		private Page PageBelow(Page except) =>
			application.MainPage?.Navigation.ModalStack.LastOrDefault(p => p != except) ?? application.MainPage;

		private void OnModalPushed(Page modal)
		{
			Disappear(PageBelow(modal));
			Appear(modal);
		}

		private void OnModalPopped(Page modal)
		{
			Disappear(modal);
			Appear(PageBelow(modal));
		}

		private void Watch(Page page)
		{
			if (page == null || !watched.Add(page))
				return;
			if (page is NavigationPage navigation)
			{
				navigation.Pushed += (s, e) => OnNavigated(navigation, e.Page);
				navigation.Popped += (s, e) => OnNavigated(navigation, e.Page);
				navigation.PoppedToRoot += (s, e) => OnNavigated(navigation, ((PoppedToRootEventArgs)e).PoppedPages.ToArray());
			}
			page.Appearing += (s, e) => shown.Add(page);
			page.Disappearing += (s, e) => shown.Remove(page);
			page.PropertyChanging += OnPropertyChanging;
			page.PropertyChanged += OnPropertyChanged;
			page.DescendantAdded += (s, e) => Watch(e.Element as Page);
			foreach (var child in page.LogicalChildren.OfType<Page>())
				Watch(child);
		}

		/// <summary>After a push the page below leaves the screen; after a pop the page left uncovered comes back.</summary>
		private void OnNavigated(NavigationPage navigation, params Page[] pages)
		{
			if (!shown.Contains(navigation))
				return;
			var stack = navigation.Navigation.NavigationStack;
			if (stack.Contains(pages[0]))
			{
				if (stack.Count > 1)
					stack[stack.Count - 2].SendDisappearing();
			}
			else
			{
				foreach (var page in pages)
					page.SendDisappearing();
			}
			navigation.CurrentPage?.SendAppearing();
		}

		private void OnPropertyChanging(object sender, Xamarin.Forms.PropertyChangingEventArgs e)
		{
			if (sender is Application && e.PropertyName == nameof(Application.MainPage))
				Disappear(application.MainPage);
			else if (sender is MasterDetailPage masterDetail && e.PropertyName == nameof(MasterDetailPage.Detail) && shown.Contains(masterDetail))
				Disappear(masterDetail.Detail);
			else if (sender is MultiPage<Page> tabs && e.PropertyName == nameof(MultiPage<Page>.CurrentPage) && shown.Contains(tabs))
				tabs.CurrentPage?.SendDisappearing();
		}

		private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (sender is Application && e.PropertyName == nameof(Application.MainPage))
			{
				Watch(application.MainPage);
				Appear(application.MainPage);
			}
			else if (sender is MasterDetailPage masterDetail && e.PropertyName == nameof(MasterDetailPage.Detail))
			{
				Watch(masterDetail.Detail);
				if (shown.Contains(masterDetail))
					Appear(masterDetail.Detail);
			}
			else if (sender is MultiPage<Page> tabs && e.PropertyName == nameof(MultiPage<Page>.CurrentPage) && shown.Contains(tabs))
				tabs.CurrentPage?.SendAppearing();
		}
	}
}
