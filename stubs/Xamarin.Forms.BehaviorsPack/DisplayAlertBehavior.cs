// Stand-in for Xamarin.Forms.BehaviorsPack (not served here): shows an alert through the page; Accept runs AcceptCommand.
using System.Windows.Input;

namespace Xamarin.Forms.BehaviorsPack
{
	public class DisplayAlertBehavior : NotificationBehavior
	{
		public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(DisplayAlertBehavior));
		public static readonly BindableProperty MessageProperty = BindableProperty.Create(nameof(Message), typeof(string), typeof(DisplayAlertBehavior));
		public static readonly BindableProperty CancelProperty = BindableProperty.Create(nameof(Cancel), typeof(string), typeof(DisplayAlertBehavior));
		public static readonly BindableProperty AcceptProperty = BindableProperty.Create(nameof(Accept), typeof(string), typeof(DisplayAlertBehavior));
		public static readonly BindableProperty AcceptCommandProperty = BindableProperty.Create(nameof(AcceptCommand), typeof(ICommand), typeof(DisplayAlertBehavior));

		public string Title { get => (string)GetValue(TitleProperty); set => SetValue(TitleProperty, value); }
		public string Message { get => (string)GetValue(MessageProperty); set => SetValue(MessageProperty, value); }
		public string Cancel { get => (string)GetValue(CancelProperty); set => SetValue(CancelProperty, value); }
		public string Accept { get => (string)GetValue(AcceptProperty); set => SetValue(AcceptProperty, value); }
		public ICommand AcceptCommand { get => (ICommand)GetValue(AcceptCommandProperty); set => SetValue(AcceptCommandProperty, value); }

		protected override async void OnRequested(Page page)
		{
			if (Accept == null)
			{
				await page.DisplayAlert(Title, Message, Cancel);
				return;
			}

			if (await page.DisplayAlert(Title, Message, Accept, Cancel) && AcceptCommand?.CanExecute(null) == true)
				AcceptCommand.Execute(null);
		}
	}
}
