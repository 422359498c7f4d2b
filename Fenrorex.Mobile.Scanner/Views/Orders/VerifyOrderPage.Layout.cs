/*
 * Builds the order verification screen in code: the order entry shows until IsVerificationOpen
 * turns true, then the count, product and serial fields, statistics and buttons replace it.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Fenrorex.Mobile.Common;
using Fenrorex.Mobile.Common.Behaviors;
using Fenrorex.Mobile.Scanner.Controls;
using Fenrorex.Mobile.Scanner.ViewModels.Orders;
using Fenrorex.Mobile.Common.Controls;

namespace Fenrorex.Mobile.Scanner.Views.Orders
{
    /// <summary>
    /// Builds the scanner's order verification screen in code; every binding path resolves against
    /// the view model set as BindingContext. The constructor is in VerifyOrderPage.xaml.cs.
    /// </summary>
    public partial class VerifyOrderPage : ContentPage
    {
        private ScanEntry OrderId;
        private NumericEntry ProductCount;
        private ScanEntry ProductId;
        private ScanEntry SerialNumber;

        /// <summary>
        /// Converters are read from the application resources by key, so a missing key throws
        /// before any control exists.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = Application.Current.Resources;
            var invertBoolen = (IValueConverter)resources["invertBoolen"];
            var decimalToStringConverter = (IValueConverter)resources["decimalToStringConverter"];
            var boolNullOrEmptyConverter = (IValueConverter)resources["boolNullOrEmptyConverter"];
            var boolNullOrEmptyConverterInvert = (IValueConverter)resources["boolNullOrEmptyConverterInvert"];

            this.Title = " ";            

            var titleView = new Title();
            titleView.SetBinding(Fenrorex.Mobile.Common.Controls.Title.HelpIdProperty, "Help.HelpId");
            titleView.SetBinding(Fenrorex.Mobile.Common.Controls.Title.PageNameProperty, "LabelTitle");
            titleView.SetBinding(Fenrorex.Mobile.Common.Controls.Title.StockNameProperty, "Config.StockShortName");
            titleView.SetBinding(Fenrorex.Mobile.Common.Controls.Title.UserNameProperty, "Config.UserShortName");

            NavigationPage.SetTitleView(this, titleView);

            var appearingBehavior = new Xamarin.Forms.BehaviorsPack.EventToCommandBehavior()
            {
                EventName = "Appearing"
            };
            appearingBehavior.SetBinding(Xamarin.Forms.BehaviorsPack.EventToCommandBehavior.CommandProperty, "AppearingCommand");
            appearingBehavior.SetBinding(Xamarin.Forms.BehaviorsPack.EventToCommandBehavior.CommandParameterProperty, new Binding(".", source: this));
            this.Behaviors.Add(appearingBehavior);

            // Entries
            OrderId = new ScanEntry();
            ProductCount = new NumericEntry();
            ProductId = new ScanEntry();
            SerialNumber = new ScanEntry();

            // The view model finds the entries by name, as it would x:Name entries of a XAML page.
            Xamarin.Forms.Internals.INameScope nameScope = new Xamarin.Forms.Internals.NameScope();
            Xamarin.Forms.Internals.NameScope.SetNameScope(this, nameScope);
            nameScope.RegisterName(nameof(OrderId), OrderId);
            nameScope.RegisterName(nameof(ProductCount), ProductCount);
            nameScope.RegisterName(nameof(ProductId), ProductId);
            nameScope.RegisterName(nameof(SerialNumber), SerialNumber);

            OrderId.SetBinding(ScanEntry.CleanCommandProperty, "CleanCommand");
            OrderId.SetBinding(VisualElement.IsEnabledProperty, new Binding("IsVerificationOpen", converter: invertBoolen));
            OrderId.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsVerificationOpen", converter: invertBoolen));
            OrderId.SetBinding(ScanEntry.LabelProperty, "LabelOrderId");
            OrderId.SetBinding(ScanEntry.ReturnCommandProperty, "OpenOrderCommand");
            OrderId.SetBinding(ScanEntry.ScanCommandProperty, "ScanningOrderCommand");
            OrderId.SetBinding(ScanEntry.TextProperty, "OrderId");

            ProductCount.SetBinding(NumericEntry.CleanCommandProperty, "CleanCommand");
            ProductCount.SetBinding(VisualElement.IsEnabledProperty, new Binding("IsSerialNumberOpen", converter: invertBoolen));
            ProductCount.SetBinding(NumericEntry.LabelProperty, "LabelProductCount");
            ProductCount.SetBinding(NumericEntry.TextProperty, "ProductCount");
            ProductCount.Behaviors.Add(new FocusOnReturnBehavior { FocusOn = ProductId });

            ProductId.SetBinding(ScanEntry.CleanCommandProperty, "CleanCommand");
            ProductId.SetBinding(VisualElement.IsEnabledProperty, new Binding("IsSerialNumberOpen", converter: invertBoolen));
            ProductId.SetBinding(ScanEntry.ReturnCommandProperty, "ChangeProductCommand");
            ProductId.SetBinding(ScanEntry.ScanCommandProperty, "ScanningProductCommand");
            ProductId.SetBinding(ScanEntry.TextProperty, "ProductId");

            SerialNumber.SetBinding(ScanEntry.CleanCommandProperty, "CleanCommand");
            SerialNumber.SetBinding(ScanEntry.LabelProperty, "LabelSerialNumber");
            SerialNumber.SetBinding(ScanEntry.ReturnCommandProperty, "ChangeSerialNumberCommand");
            SerialNumber.SetBinding(ScanEntry.ScanCommandProperty, "ScanningSerialNumberCommand");
            SerialNumber.SetBinding(ScanEntry.TextProperty, "SerialNumber");

            var productIdLayout = new StackLayout
            {
                Style = (Style)resources["StackLayoutVisible"]
            };
            productIdLayout.Children.Add(ProductId);

            var serialNumberLayout = new StackLayout
            {
                Style = (Style)resources["StackLayoutVisible"]
            };
            serialNumberLayout.SetBinding(VisualElement.IsVisibleProperty, "IsSerialNumberOpen");
            serialNumberLayout.Children.Add(SerialNumber);

            // Statistics
            var statsGrid = new Grid
            {
                ColumnSpacing = 0,
                RowSpacing = 0
            };
            statsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            statsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            statsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            statsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            statsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            statsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            var statsTitle = new Label
            {
                Style = (Style)resources["LabelTitle"],
                VerticalTextAlignment = TextAlignment.Start
            };
            statsTitle.SetBinding(Label.TextProperty, "LabelStatsTitle");
            Grid.SetRow(statsTitle, 0);
            Grid.SetColumnSpan(statsTitle, 3);
            statsGrid.Children.Add(statsTitle);

            var quantityTitleSpan = new Span { Style = (Style)resources["OfTotalNumberTitle"] };
            quantityTitleSpan.SetBinding(Span.TextProperty, "LabelAllProductQuantity");
            var quantityTitle = new Label
            {
                VerticalTextAlignment = TextAlignment.End,
                FormattedText = new FormattedString()
            };
            quantityTitle.FormattedText.Spans.Add(quantityTitleSpan);
            Grid.SetRow(quantityTitle, 1);
            Grid.SetColumn(quantityTitle, 1);
            statsGrid.Children.Add(quantityTitle);

            var verifiedQuantitySpan = new Span { Style = (Style)resources["OfTotalNumberValue"] };
            verifiedQuantitySpan.SetBinding(Span.TextProperty, new Binding("Helper.VerifedProductQuantityCount", BindingMode.OneWay, decimalToStringConverter));
            var quantitySeparatorSpan = new Span { Style = (Style)resources["OfTotalNumberTitle"], Text = " / " };
            var allQuantitySpan = new Span { Style = (Style)resources["OfTotalNumberValue"] };
            allQuantitySpan.SetBinding(Span.TextProperty, new Binding("Helper.AllProductQuantityCount", BindingMode.OneWay, decimalToStringConverter));
            var quantityValue = new Label
            {
                HorizontalTextAlignment = TextAlignment.End,
                VerticalTextAlignment = TextAlignment.End,
                FormattedText = new FormattedString()
            };
            quantityValue.FormattedText.Spans.Add(verifiedQuantitySpan);
            quantityValue.FormattedText.Spans.Add(quantitySeparatorSpan);
            quantityValue.FormattedText.Spans.Add(allQuantitySpan);
            Grid.SetRow(quantityValue, 1);
            Grid.SetColumn(quantityValue, 2);
            statsGrid.Children.Add(quantityValue);

            var countTitleSpan = new Span { Style = (Style)resources["OfTotalNumberTitle"] };
            countTitleSpan.SetBinding(Span.TextProperty, "LabelAllProductCount");
            var countTitle = new Label
            {
                VerticalTextAlignment = TextAlignment.End,
                FormattedText = new FormattedString()
            };
            countTitle.FormattedText.Spans.Add(countTitleSpan);
            Grid.SetRow(countTitle, 2);
            Grid.SetColumn(countTitle, 1);
            statsGrid.Children.Add(countTitle);

            var verifiedCountSpan = new Span { Style = (Style)resources["OfTotalNumberValue"] };
            verifiedCountSpan.SetBinding(Span.TextProperty, new Binding("Helper.VerifedProductCount", BindingMode.OneWay));
            var countSeparatorSpan = new Span { Style = (Style)resources["OfTotalNumberTitle"], Text = " / " };
            var allCountSpan = new Span { Style = (Style)resources["OfTotalNumberValue"] };
            allCountSpan.SetBinding(Span.TextProperty, new Binding("Helper.AllProductCount", BindingMode.OneWay));
            var countValue = new Label
            {
                HorizontalTextAlignment = TextAlignment.End,
                VerticalTextAlignment = TextAlignment.End,
                FormattedText = new FormattedString()
            };
            countValue.FormattedText.Spans.Add(verifiedCountSpan);
            countValue.FormattedText.Spans.Add(countSeparatorSpan);
            countValue.FormattedText.Spans.Add(allCountSpan);
            Grid.SetRow(countValue, 2);
            Grid.SetColumn(countValue, 2);
            statsGrid.Children.Add(countValue);

            var statsLayout = new StackLayout
            {
                Padding = new Thickness(0, 8, 0, 8),
                Spacing = 0,
                Style = (Style)resources["StackLayoutContentNull"]
            };
            statsLayout.Children.Add(statsGrid);

            // Next product
            var nextProductHeader = new Label
            {
                Style = (Style)resources["LabelLineHeader"]
            };
            nextProductHeader.SetBinding(Label.TextProperty, "LabelNextProductForVerification");

            var nextProductGrid = new Grid
            {
                Style = (Style)resources["NextProductContent"]
            };
            nextProductGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });
            nextProductGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            nextProductGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });
            nextProductGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1) });
            nextProductGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            nextProductGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1) });

            var noGoodsLabel = new Label
            {
                Style = (Style)resources["LabelNoGoods"]
            };
            noGoodsLabel.SetBinding(Label.TextProperty, "LabelNoGoodsToVerify");
            var noGoodsGrid = new Grid
            {
                Style = (Style)resources["NextProductSubContent"]
            };
            noGoodsGrid.Children.Add(noGoodsLabel);
            var noGoodsLayout = new StackLayout
            {
                Style = (Style)resources["NextProductNoContent"]
            };
            noGoodsLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("Helper.FirstProductOnListBefore", converter: boolNullOrEmptyConverterInvert));
            noGoodsLayout.Children.Add(noGoodsGrid);
            Grid.SetRow(noGoodsLayout, 1);
            Grid.SetColumn(noGoodsLayout, 1);
            nextProductGrid.Children.Add(noGoodsLayout);

            var productCell = new ProductCell();
            productCell.SetBinding(BindableObject.BindingContextProperty, "Helper.FirstProductOnListBefore");
            productCell.SetBinding(VisualElement.IsVisibleProperty, new Binding("BindingContext.Helper.FirstProductOnListBefore", converter: boolNullOrEmptyConverter, source: this));
            productCell.SetValue(ProductCell.PageProperty, ProductListPages.Before);
            productCell.SetBinding(ProductCell.ParentContextProperty, new Binding("BindingContext.Helper", source: this));
            productCell.SetValue(ProductCell.SeparatorIsVisieProperty, false);
            productCell.SetValue(ProductCell.TypeProperty, DocumentProductOperationTypes.Order);
            var productCellTap = new TapGestureRecognizer();
            productCellTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.Helper.ProductDetailForFirstCommand", source: this));
            productCell.GestureRecognizers.Add(productCellTap);
            Grid.SetRow(productCell, 1);
            Grid.SetColumn(productCell, 1);
            nextProductGrid.Children.Add(productCell);

            var topLine = new BoxView
            {
                BackgroundColor = Color.Gray,
                HeightRequest = 1,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.End
            };
            Grid.SetRow(topLine, 0);
            Grid.SetColumn(topLine, 0);
            Grid.SetColumnSpan(topLine, 3);
            nextProductGrid.Children.Add(topLine);

            var bottomLine = new BoxView
            {
                BackgroundColor = Color.Gray,
                HeightRequest = 1,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.End
            };
            Grid.SetRow(bottomLine, 2);
            Grid.SetColumn(bottomLine, 0);
            Grid.SetColumnSpan(bottomLine, 3);
            nextProductGrid.Children.Add(bottomLine);

            var leftLine = new BoxView
            {
                BackgroundColor = Color.Gray,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.FillAndExpand,
                WidthRequest = 1
            };
            Grid.SetRow(leftLine, 0);
            Grid.SetRowSpan(leftLine, 3);
            Grid.SetColumn(leftLine, 0);
            nextProductGrid.Children.Add(leftLine);

            var rightLine = new BoxView
            {
                BackgroundColor = Color.Gray,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.FillAndExpand,
                WidthRequest = 1
            };
            Grid.SetRow(rightLine, 0);
            Grid.SetRowSpan(rightLine, 3);
            Grid.SetColumn(rightLine, 2);
            nextProductGrid.Children.Add(rightLine);

            var nextProductLayout = new StackLayout
            {
                Margin = new Thickness(0, 0, 0, 5),
                Spacing = 10,
                Style = (Style)resources["StackLayoutButtonWithLabelInfo"]
            };
            nextProductLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("Config.ShowNextProduct", converter: invertBoolen));
            nextProductLayout.Children.Add(nextProductHeader);
            nextProductLayout.Children.Add(nextProductGrid);

            // Buttons
            var nextProductButton = new Button();
            nextProductButton.SetBinding(Button.CommandProperty, "NextProductCommand");
            nextProductButton.SetBinding(VisualElement.IsVisibleProperty, "IsSerialNumberOpen");
            nextProductButton.SetBinding(Button.TextProperty, "LabelNextProduct");

            var optionsButton = new Button();
            optionsButton.SetBinding(Button.CommandProperty, "MoreOptionsCommand");
            optionsButton.SetBinding(VisualElement.IsVisibleProperty, "IsVerificationOpen");
            optionsButton.SetBinding(Button.TextProperty, "LabelOptions");

            var productListButton = new Button();
            productListButton.SetBinding(Button.CommandProperty, "ProductListCommand");
            productListButton.SetBinding(VisualElement.IsVisibleProperty, "IsVerificationOpen");
            productListButton.SetBinding(Button.TextProperty, "LabelProductList");

            var stopOrderButton = new Button();
            stopOrderButton.SetBinding(Button.CommandProperty, "StopOrderCommand");
            stopOrderButton.SetBinding(VisualElement.IsVisibleProperty, "IsVerificationOpen");
            stopOrderButton.SetBinding(Button.TextProperty, "LabelStopOrder");

            var buttonsLayout = new StackLayout
            {
                Spacing = 8,
                Style = (Style)resources["StackLayoutContentButtons"]
            };
            buttonsLayout.Children.Add(nextProductButton);
            buttonsLayout.Children.Add(optionsButton);
            buttonsLayout.Children.Add(productListButton);
            buttonsLayout.Children.Add(stopOrderButton);

            var verificationLayout = new StackLayout
            {
                Spacing = 5,
                Style = (Style)resources["StackLayoutVisible"]
            };
            verificationLayout.SetBinding(VisualElement.IsVisibleProperty, "IsVerificationOpen");
            verificationLayout.Children.Add(ProductCount);
            verificationLayout.Children.Add(productIdLayout);
            verificationLayout.Children.Add(serialNumberLayout);
            verificationLayout.Children.Add(statsLayout);
            verificationLayout.Children.Add(nextProductLayout);
            verificationLayout.Children.Add(buttonsLayout);

            // Notice
            var changed1Span = new Span { Style = (Style)resources["FrameNoticeContentText"] };
            changed1Span.SetBinding(Span.TextProperty, "LabelChanged1");
            var orderIdSendSpan = new Span { Style = (Style)resources["FrameNoticeContentTextBold"] };
            orderIdSendSpan.SetBinding(Span.TextProperty, new Binding("OrderIdSend", BindingMode.OneWay));
            var changed2Span = new Span { Style = (Style)resources["FrameNoticeContentText"] };
            changed2Span.SetBinding(Span.TextProperty, "LabelChanged2");
            var noticeLabel = new Label
            {
                Style = (Style)resources["FrameNoticeContentTitle"],
                FormattedText = new FormattedString()
            };
            noticeLabel.FormattedText.Spans.Add(changed1Span);
            noticeLabel.FormattedText.Spans.Add(orderIdSendSpan);
            noticeLabel.FormattedText.Spans.Add(changed2Span);

            var noticeContent = new StackLayout
            {
                Style = (Style)resources["FrameNoticeContentOK"]
            };
            noticeContent.Children.Add(noticeLabel);

            var noticeFrame = new Frame
            {
                Style = (Style)resources["FrameNoticeOK"],
                Content = noticeContent
            };
            noticeFrame.SetBinding(VisualElement.IsVisibleProperty, "IsVerificationInfoVisible");

            var contentLayout = new StackLayout
            {
                Spacing = 5,
                Style = (Style)resources["StackLayoutContent"]
            };
            contentLayout.SetBinding(VisualElement.IsEnabledProperty, "IsNotBusy");
            contentLayout.Children.Add(OrderId);
            contentLayout.Children.Add(verificationLayout);
            contentLayout.Children.Add(noticeFrame);

            var scrollView = new ScrollView
            {
                Content = contentLayout
            };

            var indicator = new Indicator();
            indicator.SetBinding(Indicator.TitleProperty, "LabelInProgress");
            indicator.SetBinding(Indicator.IsRunningProperty, "IsBusy");

            var root = new Grid();
            root.Children.Add(scrollView);
            root.Children.Add(indicator);

            this.Content = root;
        }
    }
}
