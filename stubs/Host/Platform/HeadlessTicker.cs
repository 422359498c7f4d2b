// Stand-in for the Android head (no Android here): the animation clock, ticking on the main thread.
using System;
using Xamarin.Forms.Internals;

namespace Fenrorex.Mobile.Scanner.Host.Platform
{
	internal class HeadlessTicker : Ticker
	{
		private readonly MainThread main;
		private int generation;

		public HeadlessTicker(MainThread main)
		{
			this.main = main;
		}

		protected override void EnableTimer()
		{
			var current = ++generation;
			main.StartTimer(TimeSpan.FromMilliseconds(16), () =>
			{
				if (current != generation)
					return false;
				SendSignals();
				return current == generation;
			});
		}

		protected override void DisableTimer() => generation++;
	}
}
