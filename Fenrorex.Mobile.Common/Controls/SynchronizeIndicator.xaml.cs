/*
 * Shows a synchronization overlay made of a frame with a title label, a running indicator and a
 * button. Seven bindable properties hold the state, and each public property is a thin wrapper
 * over GetValue and SetValue. The constructor builds the XAML tree and copies the current property
 * values onto the named child elements once. After that, OnPropertyChanged pushes each change onto
 * the matching element by comparing property names. The child elements never read the properties
 * themselves, so a value reaches the screen only through these two paths.
 */
using System.Runtime.CompilerServices;
using System.Windows.Input;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Fenrorex.Mobile.Common.Controls
{
    /// <summary>
    /// The <see cref="SynchronizeIndicator"/> class.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SynchronizeIndicator : ContentView
    {
        /// <summary>
        /// The title property.
        /// </summary>
        public static readonly BindableProperty TitleProperty =
            BindableProperty.Create(nameof(Title), typeof(string), typeof(SynchronizeIndicator));

        /// <summary>
        /// The is running property.
        /// </summary>
        public static readonly BindableProperty IsRunningProperty =
            BindableProperty.Create(nameof(IsRunning), typeof(bool), typeof(SynchronizeIndicator), false);

        /// <summary>
        /// The background color property.
        /// </summary>
        public static readonly BindableProperty BackgroundColorProperty =
            BindableProperty.Create(nameof(BackgroundColor), typeof(Color), typeof(SynchronizeIndicator));

        /// <summary>
        /// The frame color property.
        /// </summary>
        public static readonly BindableProperty FrameColorProperty =
            BindableProperty.Create(nameof(FrameColor), typeof(Color), typeof(SynchronizeIndicator));

        /// <summary>
        /// The opacity property.
        /// </summary>
        public static readonly BindableProperty OpacityProperty =
            BindableProperty.Create(nameof(Opacity), typeof(double), typeof(SynchronizeIndicator), 0.0);

        /// <summary>
        /// The button command property.
        /// </summary>
        public static readonly BindableProperty ButtonCommandProperty =
            BindableProperty.Create(nameof(ButtonCommand), typeof(ICommand), typeof(SynchronizeIndicator));

        /// <summary>
        /// The button label property.
        /// </summary>
        public static readonly BindableProperty ButtonLabelProperty =
            BindableProperty.Create(nameof(ButtonLabel), typeof(string), typeof(SynchronizeIndicator));

        /// <summary>
        /// The title.
        /// </summary>
        public string Title
        {
            get => (string)GetValue(TitleProperty);

            set => SetValue(TitleProperty, value);
        }

        /// <summary>
        /// Gets or sets the IsRunning
        /// </summary>
        public bool IsRunning
        {
            get => (bool)GetValue(IsRunningProperty);

            set => SetValue(IsRunningProperty, value);
        }

        /// <summary>
        /// The background color. 
        /// </summary>
        public Color BackgroundColor
        {
            // BackgroundColor and Opacity are declared on this class with their own bindable
            // properties, and values set through them are applied to ContentName rather than to
            // this view.
            get => (Color)GetValue(BackgroundColorProperty);

            set => SetValue(BackgroundColorProperty, value);
        }

        /// <summary>
        /// The indicator frame background color.
        /// </summary>
        public Color FrameColor
        {
            get => (Color)GetValue(FrameColorProperty);

            set => SetValue(FrameColorProperty, value);
        }

        /// <summary>
        /// The opacity.
        /// </summary>
        public double Opacity
        {
            // With the default of 0.0 the constructor makes ContentName fully transparent, so the
            // content stays invisible until Opacity is set. For example, a later value of 0.8
            // reaches ContentName.Opacity through OnPropertyChanged.
            get => (double)GetValue(OpacityProperty);

            set => SetValue(OpacityProperty, value);
        }

        /// <summary>
        /// The button command.
        /// </summary>
        public ICommand ButtonCommand
        {
            get => (ICommand)GetValue(ButtonCommandProperty);

            set => SetValue(ButtonCommandProperty, value);
        }

        /// <summary>
        /// The button label.
        /// </summary>
        public string ButtonLabel
        {
            get => (string)GetValue(ButtonLabelProperty);

            set => SetValue(ButtonLabelProperty, value);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SynchronizeIndicator"/> class.
        /// </summary>
        public SynchronizeIndicator()
        {
            // InitializeComponent must run first, because it assigns the named elements such as
            // IndicatorFrame and IndicatorButton that the following lines write to.
            InitializeComponent();

            this.IndicatorFrame.BackgroundColor = this.FrameColor;
            // The label is not filled from Title here, so a title shows only after Title is set
            // and OnPropertyChanged copies it.
            this.IndicatorLabel.Text = "";
            this.ContentName.Opacity = this.Opacity;
            this.ContentName.BackgroundColor = this.BackgroundColor;
            // With the default IsRunning of false, the indicator element starts hidden.
            this.SynchronizeIndicatorName.IsVisible = this.IsRunning;
            this.IndicatorButton.Command = this.ButtonCommand;
            this.IndicatorButton.Text = this.ButtonLabel;
        }

        /// <summary>
        /// The on property changed method.
        /// </summary>
        /// <param name="propertyName">
        /// The property name.
        /// </param>
        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // The base call raises the PropertyChanged event. The checks below only mirror the new
            // value onto child elements.
            base.OnPropertyChanged(propertyName);

            // Each check matches on the property name string only. It skips the update while the
            // named element fields are still unassigned, as when a property changes before
            // InitializeComponent has run in the constructor.
            if (propertyName == TitleProperty.PropertyName && this.IndicatorLabel != null)
            {
                this.IndicatorLabel.Text = this.Title;
            }

            if (propertyName == FrameColorProperty.PropertyName && this.IndicatorLabel != null)
            {
                this.IndicatorFrame.BackgroundColor = this.FrameColor;
            }

            // This branch drives the visibility of SynchronizeIndicatorName, so setting IsRunning
            // to true shows the indicator and false hides it.
            if (propertyName == IsRunningProperty.PropertyName && this.IndicatorLabel != null)
            {
                this.SynchronizeIndicatorName.IsVisible = this.IsRunning;
            }

            // Opacity and BackgroundColor both target ContentName, so they are guarded by that
            // element alone.
            if (propertyName == OpacityProperty.PropertyName && this.ContentName != null)
            {
                this.ContentName.Opacity = this.Opacity;
            }

            if (propertyName == BackgroundColorProperty.PropertyName && this.ContentName != null)
            {
                this.ContentName.BackgroundColor = this.BackgroundColor;
            }

            // Replacing ButtonCommand swaps the command on the button directly, and the button
            // then follows the new command's CanExecute to decide whether it is enabled.
            if (propertyName == ButtonCommandProperty.PropertyName && this.IndicatorButton != null)
            {
                this.IndicatorButton.Command = this.ButtonCommand;
            }

            if (propertyName == ButtonLabelProperty.PropertyName && this.IndicatorButton != null)
            {
                // The button text tracks ButtonLabel on every change, including a change back to
                // null.
                this.IndicatorButton.Text = this.ButtonLabel;
            }
        }
    }
}
