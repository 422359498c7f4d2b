// Stand-in for Xamarin.Forms.BehaviorsPack (not served here): shows an action sheet through the page and runs the chosen button's command.
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace Xamarin.Forms.BehaviorsPack
{
	public class DisplayActionSheetBehavior : NotificationBehavior
	{
		public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(DisplayActionSheetBehavior));
		public static readonly BindableProperty CancelProperty = BindableProperty.Create(nameof(Cancel), typeof(string), typeof(DisplayActionSheetBehavior));
		public static readonly BindableProperty DestructionProperty = BindableProperty.Create(nameof(Destruction), typeof(string), typeof(DisplayActionSheetBehavior));
		public static readonly BindableProperty DestructionCommandProperty = BindableProperty.Create(nameof(DestructionCommand), typeof(ICommand), typeof(DisplayActionSheetBehavior));

		public string Title { get => (string)GetValue(TitleProperty); set => SetValue(TitleProperty, value); }
		public string Cancel { get => (string)GetValue(CancelProperty); set => SetValue(CancelProperty, value); }
		public string Destruction { get => (string)GetValue(DestructionProperty); set => SetValue(DestructionProperty, value); }
		public ICommand DestructionCommand { get => (ICommand)GetValue(DestructionCommandProperty); set => SetValue(DestructionCommandProperty, value); }

		public IList<ActionSheetButton> ActionSheetButtons { get; } = new List<ActionSheetButton>();

		protected override void OnBindingContextChanged()
		{
			base.OnBindingContextChanged();
			foreach (var button in ActionSheetButtons)
				button.BindingContext = BindingContext;
		}

		protected override async void OnRequested(Page page)
		{
			var result = await page.DisplayActionSheet(Title, Cancel, Destruction, ActionSheetButtons.Select(b => b.Message).ToArray());
			var command = result != null && result == Destruction
				? DestructionCommand
				: ActionSheetButtons.FirstOrDefault(b => b.Message == result)?.Command;
			if (result != null && command?.CanExecute(null) == true)
				command.Execute(null);
		}
	}
}
