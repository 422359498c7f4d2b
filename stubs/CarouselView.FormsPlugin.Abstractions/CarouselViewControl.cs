// Stand-in for CarouselView.FormsPlugin (not served here): shows the item at Position through ItemTemplate.
// Swiping is setting Position; arrows and indicators are only flags here.
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Linq;
using Xamarin.Forms;

namespace CarouselView.FormsPlugin.Abstractions
{
	public class CarouselViewControl : ContentView
	{
		public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(CarouselViewControl),
			propertyChanged: OnItemsSourceChanged);
		public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(CarouselViewControl),
			propertyChanged: (b, o, n) => ((CarouselViewControl)b).ShowItem());
		public static readonly BindableProperty PositionProperty = BindableProperty.Create(nameof(Position), typeof(int), typeof(CarouselViewControl), 0, BindingMode.TwoWay,
			propertyChanged: OnPositionChanged);
		/// <summary>
		/// Nothing in this stub reads IsSwipeEnabled, so setting it false does not block Position
		/// changes, unlike the plugin, where it turns off swiping.
		/// </summary>
		public static readonly BindableProperty IsSwipeEnabledProperty = BindableProperty.Create(nameof(IsSwipeEnabled), typeof(bool), typeof(CarouselViewControl), true);
		public static readonly BindableProperty ShowArrowsProperty = BindableProperty.Create(nameof(ShowArrows), typeof(bool), typeof(CarouselViewControl), false);
		public static readonly BindableProperty ShowIndicatorsProperty = BindableProperty.Create(nameof(ShowIndicators), typeof(bool), typeof(CarouselViewControl), false);

		public event EventHandler<PositionSelectedEventArgs> PositionSelected;

		public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
		public DataTemplate ItemTemplate { get => (DataTemplate)GetValue(ItemTemplateProperty); set => SetValue(ItemTemplateProperty, value); }
		public int Position { get => (int)GetValue(PositionProperty); set => SetValue(PositionProperty, value); }
		public bool IsSwipeEnabled { get => (bool)GetValue(IsSwipeEnabledProperty); set => SetValue(IsSwipeEnabledProperty, value); }
		public bool ShowArrows { get => (bool)GetValue(ShowArrowsProperty); set => SetValue(ShowArrowsProperty, value); }
		public bool ShowIndicators { get => (bool)GetValue(ShowIndicatorsProperty); set => SetValue(ShowIndicatorsProperty, value); }

		private static void OnItemsSourceChanged(BindableObject bindable, object oldValue, object newValue)
		{
			var carousel = (CarouselViewControl)bindable;
			if (oldValue is INotifyCollectionChanged oldItems)
				oldItems.CollectionChanged -= carousel.OnItemsChanged;
			if (newValue is INotifyCollectionChanged newItems)
				newItems.CollectionChanged += carousel.OnItemsChanged;
			carousel.ShowItem();
			// The items are shown at the current position, which counts as selected, as on a device.
			if (carousel.Content != null)
				carousel.PositionSelected?.Invoke(carousel, new PositionSelectedEventArgs { NewValue = carousel.Position });
		}

		private static void OnPositionChanged(BindableObject bindable, object oldValue, object newValue)
		{
			var carousel = (CarouselViewControl)bindable;
			carousel.ShowItem();
			carousel.PositionSelected?.Invoke(carousel, new PositionSelectedEventArgs { NewValue = (int)newValue });
		}

		private void OnItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			var count = ItemsSource.Cast<object>().Count();
			if (Position >= count && count > 0)
				Position = count - 1;
			else
				ShowItem();
		}

		private void ShowItem()
		{
			var item = Position < 0 ? null : ItemsSource?.Cast<object>().Skip(Position).FirstOrDefault();
			if (item == null || ItemTemplate == null)
			{
				Content = null;
				return;
			}
			if (Content?.BindingContext == item)
				return;

			var view = (View)ItemTemplate.CreateContent();
			view.BindingContext = item;
			Content = view;
		}
	}
}
