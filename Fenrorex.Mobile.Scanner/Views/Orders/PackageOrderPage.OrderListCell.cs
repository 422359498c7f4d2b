/*
 * Builds the ViewCell for an order list: a two-column grid whose labels bind to "order_number" and
 * "person_packing" on each item. The styles and the converter come from FindStaticResource, which
 * checks the page's resources, then the application's, and throws if neither has the key.
 */
using System.Collections.Generic;
using Xamarin.Forms;

namespace Fenrorex.Mobile.Scanner.Views.Orders
{
    public partial class PackageOrderPage
    {
        private ViewCell CreateOrderListCell()
        {
            var grid = new Grid
            {
                Style = (Style)FindStaticResource("OrderListsContentCell")
            };
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            // Star widths split the row 30:70, so a 300-unit-wide cell gives the order number 90
            // units and the packer 210.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(30, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(70, GridUnitType.Star) });

            var orderNumberLabel = new Label();
            Grid.SetRow(orderNumberLabel, 1);
            Grid.SetColumn(orderNumberLabel, 0);
            orderNumberLabel.Style = (Style)FindStaticResource("OrderListsContentCellValue");
            orderNumberLabel.SetBinding(Label.TextProperty, "order_number");
            grid.Children.Add(orderNumberLabel);

            var packerLabel = new Label();
            Grid.SetRow(packerLabel, 1);
            Grid.SetColumn(packerLabel, 1);
            packerLabel.Style = (Style)FindStaticResource("OrderListsContentCellValue");
            // The bound value goes through the converter resource before display, so the label
            // shows its output, not the raw field.
            packerLabel.SetBinding(Label.TextProperty, new Binding(
                "person_packing",
                converter: (IValueConverter)FindStaticResource("loginToUserNameConverter")));
            grid.Children.Add(packerLabel);

            return new ViewCell { View = grid };
        }

        private object FindStaticResource(string key)
        {
            // The page is checked first, so its entries override application resources with the
            // same key.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;

            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;

            // Throwing rather than returning null names the missing key at the lookup instead of
            // leaving a null cast behind.
            throw new KeyNotFoundException($"StaticResource not found for key {key}");
        }
    }
}
