/*
 * Mirrors five bindable properties onto the named elements of its XAML layout. The constructor
 * copies their values once after InitializeComponent. OnPropertyChanged then copies each later
 * change of Title, FrameColor, IsRunning, Opacity or BackgroundColor to the matching element.
 * IsRunning shows or hides IndicatorName, which is how AutoCompleteSearch turns the overlay on and
 * off.
 */
using System.Runtime.CompilerServices;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Fenrorex.Mobile.Common.Controls
{
    /// <summary>
    /// Busy overlay with a spinner and a message; the <see cref="SynchronizeIndicator"/> without
    /// its button.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Indicator : ContentView
    {
        public static readonly BindableProperty TitleProperty =
            BindableProperty.Create(nameof(Title), typeof(string), typeof(Indicator));

        /// <summary>
        /// Defaults to false, so the constructor starts with IndicatorName hidden.
        /// </summary>
        public static readonly BindableProperty IsRunningProperty =
            BindableProperty.Create(nameof(IsRunning), typeof(bool), typeof(Indicator), false);

        public static readonly BindableProperty BackgroundColorProperty =
            BindableProperty.Create(nameof(BackgroundColor), typeof(Color), typeof(Indicator));

        public static readonly BindableProperty FrameColorProperty =
            BindableProperty.Create(nameof(FrameColor), typeof(Color), typeof(Indicator));

        /// <summary>
        /// Defaults to 0.0, so ContentName is fully transparent until a caller sets Opacity.
        /// </summary>
        public static readonly BindableProperty OpacityProperty =
            BindableProperty.Create(nameof(Opacity), typeof(double), typeof(Indicator), 0.0);

        public string Title
        {
            get => (string)GetValue(TitleProperty);

            set => SetValue(TitleProperty, value);
        }

        public bool IsRunning
        {
            get => (bool)GetValue(IsRunningProperty);

            set => SetValue(IsRunningProperty, value);
        }

        public Color BackgroundColor
        {
            get => (Color)GetValue(BackgroundColorProperty);

            set => SetValue(BackgroundColorProperty, value);
        }

        public Color FrameColor
        {
            get => (Color)GetValue(FrameColorProperty);

            set => SetValue(FrameColorProperty, value);
        }

        public double Opacity
        {
            get => (double)GetValue(OpacityProperty);

            set => SetValue(OpacityProperty, value);
        }

        public Indicator()
        {
            InitializeComponent();

            this.IndicatorFrame.BackgroundColor = this.FrameColor;
            // Cleared rather than copied from Title, so the label stays empty until a Title change
            // arrives through OnPropertyChanged.
            this.IndicatorLabel.Text = "";
            this.ContentName.Opacity = this.Opacity;
            this.ContentName.BackgroundColor = this.BackgroundColor;
            this.IndicatorName.IsVisible = this.IsRunning;
        }

        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // The base call raises PropertyChanged for listeners before the child elements are
            // updated.
            base.OnPropertyChanged(propertyName);

            // The named elements are null until InitializeComponent assigns them, so changes that
            // arrive earlier are skipped. The constructor then copies every value except Title.
            if (propertyName == TitleProperty.PropertyName && this.IndicatorLabel != null)
            {
                this.IndicatorLabel.Text = this.Title;
            }

            if (propertyName == FrameColorProperty.PropertyName && this.IndicatorFrame != null)
            {
                this.IndicatorFrame.BackgroundColor = this.FrameColor;
            }

            if (propertyName == IsRunningProperty.PropertyName && this.IndicatorName != null)
            {
                this.IndicatorName.IsVisible = this.IsRunning;
            }

            if (propertyName == OpacityProperty.PropertyName && this.ContentName != null)
            {
                this.ContentName.Opacity = this.Opacity;
            }

            // Each branch compares the name with its own property's PropertyName, so one change
            // updates at most one element.
            if (propertyName == BackgroundColorProperty.PropertyName && this.ContentName != null)
            {
                this.ContentName.BackgroundColor = this.BackgroundColor;
            }
        }
    }
}
