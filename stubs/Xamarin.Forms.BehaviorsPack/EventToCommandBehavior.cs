// Stand-in for Xamarin.Forms.BehaviorsPack (not served here): runs Command when the named event of the element fires.
using System;
using System.Reflection;
using System.Windows.Input;

namespace Xamarin.Forms.BehaviorsPack
{
	public class EventToCommandBehavior : BindableBehavior<VisualElement>
	{
		public static readonly BindableProperty CommandProperty =
			BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(EventToCommandBehavior));

		public static readonly BindableProperty CommandParameterProperty =
			BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(EventToCommandBehavior));

		private EventInfo eventInfo;
		private Delegate handler;

		public string EventName { get; set; }

		public string EventArgsPropertyPath { get; set; }

		public ICommand Command
		{
			get => (ICommand)GetValue(CommandProperty);
			set => SetValue(CommandProperty, value);
		}

		public object CommandParameter
		{
			get => GetValue(CommandParameterProperty);
			set => SetValue(CommandParameterProperty, value);
		}

		protected override void OnAttachedTo(VisualElement bindable)
		{
			base.OnAttachedTo(bindable);
			eventInfo = bindable.GetType().GetRuntimeEvent(EventName)
				?? throw new ArgumentException($"{bindable.GetType().Name} has no event {EventName}.");
			var method = typeof(EventToCommandBehavior).GetTypeInfo().GetDeclaredMethod(nameof(OnEvent));
			handler = method.CreateDelegate(eventInfo.EventHandlerType, this);
			eventInfo.AddEventHandler(bindable, handler);
		}

		protected override void OnDetachingFrom(VisualElement bindable)
		{
			eventInfo?.RemoveEventHandler(bindable, handler);
			eventInfo = null;
			handler = null;
			base.OnDetachingFrom(bindable);
		}

		private void OnEvent(object sender, object eventArgs)
		{
			var command = Command;
			if (command == null)
				return;

			var parameter = CommandParameter;
			if (parameter == null)
			{
				parameter = string.IsNullOrEmpty(EventArgsPropertyPath) || eventArgs == null
					? eventArgs
					: eventArgs.GetType().GetRuntimeProperty(EventArgsPropertyPath)?.GetValue(eventArgs);
			}

			if (command.CanExecute(parameter))
				command.Execute(parameter);
		}
	}
}
