// Stand-in for Xamarin.Forms.BehaviorsPack (not served here): base of the behaviors that show something through the page when a NotificationRequest is raised.
using System;

namespace Xamarin.Forms.BehaviorsPack
{
	public abstract class NotificationBehavior : BindableBehavior<Page>
	{
		public static readonly BindableProperty NotificationRequestProperty =
			BindableProperty.Create(nameof(NotificationRequest), typeof(NotificationRequest), typeof(NotificationBehavior),
				propertyChanged: OnNotificationRequestChanged);

		public NotificationRequest NotificationRequest
		{
			get => (NotificationRequest)GetValue(NotificationRequestProperty);
			set => SetValue(NotificationRequestProperty, value);
		}

		protected abstract void OnRequested(Page page);

		private static void OnNotificationRequestChanged(BindableObject bindable, object oldValue, object newValue)
		{
			var behavior = (NotificationBehavior)bindable;
			if (oldValue is NotificationRequest oldRequest)
				oldRequest.Requested -= behavior.OnNotificationRequested;
			if (newValue is NotificationRequest newRequest)
				newRequest.Requested += behavior.OnNotificationRequested;
		}

		private void OnNotificationRequested(object sender, EventArgs e)
		{
			if (AssociatedObject != null)
				OnRequested(AssociatedObject);
		}
	}
}
