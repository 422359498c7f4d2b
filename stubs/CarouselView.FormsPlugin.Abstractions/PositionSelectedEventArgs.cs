// Stand-in for CarouselView.FormsPlugin (not served here): tells which position the carousel moved to.
using System;

namespace CarouselView.FormsPlugin.Abstractions
{
	public class PositionSelectedEventArgs : EventArgs
	{
		public int NewValue { get; set; }
	}
}
