// Stand-in for Xamarin.Forms.BehaviorsPack (not served here): one button of DisplayActionSheetBehavior.
using System.Windows.Input;

namespace Xamarin.Forms.BehaviorsPack
{
	public class ActionSheetButton : BindableObject
	{
		public static readonly BindableProperty MessageProperty = BindableProperty.Create(nameof(Message), typeof(string), typeof(ActionSheetButton));
		public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(ActionSheetButton));

		public string Message { get => (string)GetValue(MessageProperty); set => SetValue(MessageProperty, value); }
		public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
	}
}
