// Stand-in for Xamarin.Forms.BehaviorsPack (not served here): a view model raises it to ask the view for a notification.
using System;

namespace Xamarin.Forms.BehaviorsPack
{
	public class NotificationRequest
	{
		public event EventHandler Requested;

		public void Raise()
		{
			Requested?.Invoke(this, EventArgs.Empty);
		}
	}
}
