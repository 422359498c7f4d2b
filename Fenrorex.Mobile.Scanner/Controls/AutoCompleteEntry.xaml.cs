/*
 * Label and TapCommand are copied into the inner parts PART_Label and PART_Tap whenever they
 * change. Text and Placeholder both go through ShowText, which decides what PART_Text shows. The
 * constructor calls ShowText once, so the placeholder appears before any binding has set a value.
 */
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Fenrorex.Mobile.Scanner.Controls
{
    /// <summary>
    /// Read-only field showing the chosen value (or the placeholder); a tap runs TapCommand, which
    /// opens the list to choose from.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AutoCompleteEntry : ContentView
    {
        /// <summary>
        /// The caption is pushed into PART_Label in the change handler, not bound in code.
        /// </summary>
        public static readonly BindableProperty LabelProperty =
            BindableProperty.Create(nameof(Label), typeof(string), typeof(AutoCompleteEntry), null, propertyChanged: OnLabelChanged);
        public string Label
        {
            get { return (string)GetValue(LabelProperty); }
            set { SetValue(LabelProperty, value); }
        }

        private static void OnLabelChanged(BindableObject bindable, object oldValue, object newValue)
        {
            (bindable as AutoCompleteEntry).PART_Label.Text = newValue as string;
        }

        /// <summary>
        /// Unlike Label, this property has no change handler, and the code here never reads it.
        /// </summary>
        public static readonly BindableProperty LabelIsVisibleProperty =
            BindableProperty.Create(nameof(LabelIsVisible), typeof(bool), typeof(AutoCompleteEntry), true);
        public bool LabelIsVisible
        {
            get { return (bool)GetValue(LabelIsVisibleProperty); }
            set { SetValue(LabelIsVisibleProperty, value); }
        }

        /// <summary>
        /// Text and Placeholder share OnTextChanged, because the shown text depends on both.
        /// </summary>
        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(AutoCompleteEntry), null, propertyChanged: OnTextChanged);
        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public static readonly BindableProperty PlaceholderProperty =
            BindableProperty.Create(nameof(Placeholder), typeof(string), typeof(AutoCompleteEntry), null, propertyChanged: OnTextChanged);
        public string Placeholder
        {
            get { return (string)GetValue(PlaceholderProperty); }
            set { SetValue(PlaceholderProperty, value); }
        }

        private static void OnTextChanged(BindableObject bindable, object oldValue, object newValue)
        {
            (bindable as AutoCompleteEntry).ShowText();
        }

        /// <summary>
        /// Setting null clears the tap command on PART_Tap.
        /// </summary>
        public static readonly BindableProperty TapCommandProperty =
            BindableProperty.Create(nameof(TapCommand), typeof(ICommand), typeof(AutoCompleteEntry), null, propertyChanged: OnTapCommandChanged);
        public ICommand TapCommand
        {
            get { return (ICommand)GetValue(TapCommandProperty); }
            set { SetValue(TapCommandProperty, value); }
        }

        private static void OnTapCommandChanged(BindableObject bindable, object oldValue, object newValue)
        {
            (bindable as AutoCompleteEntry).PART_Tap.Command = newValue as ICommand;
        }

        public AutoCompleteEntry()
        {
            InitializeComponent();
            // Runs once after the parts exist, because the change handlers fire only when a value
            // actually changes.
            ShowText();
        }

        /// <summary>
        /// An empty string counts as no value, just like null.
        /// </summary>
        private void ShowText()
        {
            // With no value chosen the placeholder is shown in grey.
            var isEmpty = string.IsNullOrEmpty(Text);
            PART_Text.Text = isEmpty ? Placeholder : Text;
            PART_Text.TextColor = isEmpty ? Color.Gray : Color.Default;
        }
    }
}
