/*
 * Wraps a label, a text entry and a clear button, declared in the XAML half of this partial class,
 * behind bindable properties that pages can bind to. Each property except Text has a static change
 * callback that pushes the new value onto one inner part, so a part follows its property only once
 * the property is set to a value other than its default. The constructor must run
 * InitializeComponent before any PART_ field is used, then fills the label with a localized
 * caption.
 */
using System.Windows.Input;
using Fenrorex.Mobile.Common.Behaviors;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Fenrorex.Mobile.Scanner.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NumericEntry : ContentView, ICustomFenrorexEntry
    {
        public static readonly BindableProperty FontAttributesProperty =
          BindableProperty.Create("FontAttributes", typeof(FontAttributes), typeof(NumericEntry),
          FontAttributes.None, BindingMode.TwoWay, null, OnFontAttributesChanged);

        public FontAttributes FontAttributes
        {
            get { return (FontAttributes)GetValue(FontAttributesProperty); }
            set { SetValue(FontAttributesProperty, value); }
        }

        /// <summary>
        /// Looked up again on every read; the key doubles as the fallback text, so a missing
        /// translation shows the key itself.
        /// </summary>
        public string LabelEntry { get { return Fenrorex.Mobile.Common.Localize.Loc.ByKeyDefault("Liczba", "Liczba"); } }

        private static void OnFontAttributesChanged(BindableObject bindable, object OldValue, object NewValue)
        {
            // A null value resets the entry to FontAttributes.None rather than reaching the cast
            // to the enum.
            if (NewValue == null)
            {
                (bindable as NumericEntry).PART_Entry.FontAttributes = FontAttributes.None;
                return;
            }
            (bindable as NumericEntry).PART_Entry.FontAttributes = (FontAttributes)NewValue;
        }

        public static readonly BindableProperty LabelProperty =
          BindableProperty.Create("Label", typeof(string), typeof(NumericEntry),
            null, BindingMode.TwoWay, null, OnLabelChanged);
        public string Label
        {
            get { return (string)GetValue(LabelProperty); }
            set { SetValue(LabelProperty, value); }
        }

        /// <summary>
        /// Only strings are copied; any other value clears the label text.
        /// </summary>
        private static void OnLabelChanged(BindableObject bindable, object OldValue, object NewValue)
        {
            (bindable as NumericEntry).PART_Label.Text = NewValue as string;
        }

        /// <summary>
        /// Defaults to TwoWay: text typed into the inner entry, which binds to this property,
        /// flows out to a bound view model, and a value set by the view model shows in the field.
        /// </summary>
        public static readonly BindableProperty TextProperty =
          BindableProperty.Create("Text", typeof(string), typeof(NumericEntry),
            null, BindingMode.TwoWay);
        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public static readonly BindableProperty ReturnCommandProperty =
            BindableProperty.Create("ReturnCommand", typeof(ICommand), typeof(NumericEntry),
            null, BindingMode.TwoWay, null, OnReturnCommandChanged);
        public ICommand ReturnCommand
        {
            get { return (ICommand)GetValue(ReturnCommandProperty); }
            set { SetValue(ReturnCommandProperty, value); }
        }

        /// <summary>
        /// Replaces the entry's return command, so a null value leaves the return key with no
        /// command to run.
        /// </summary>
        private static void OnReturnCommandChanged(BindableObject bindable, object OldValue, object NewValue)
        {
            (bindable as NumericEntry).PART_Entry.ReturnCommand = (NewValue as ICommand);
        }

        public static readonly BindableProperty CleanCommandProperty =
            BindableProperty.Create("CleanCommand", typeof(ICommand), typeof(NumericEntry),
                null, BindingMode.TwoWay, null, OnCleanCommandChanged);
        public ICommand CleanCommand
        {
            get { return (ICommand)GetValue(CleanCommandProperty); }
            set { SetValue(CleanCommandProperty, value); }
        }

        /// <summary>
        /// The command goes to the clean image button; what gets cleared is up to the bound
        /// command.
        /// </summary>
        private static void OnCleanCommandChanged(BindableObject bindable, object OldValue, object NewValue)
        {
            (bindable as NumericEntry).PART_ImageButtonClean.Command = (NewValue as ICommand);
        }

        public NumericEntry()
        {
            InitializeComponent();

            // Writes the inner label directly, not the Label property, so Label reads null until a
            // caller sets it, and setting it later replaces this caption.
            PART_Label.Text = LabelEntry;
        }

        /// <summary>
        /// Returns the live inner control; changes made through it bypass the bindable properties,
        /// so a font set here is not reflected in FontAttributes.
        /// </summary>
        public Entry GetEntry()
        {
            return PART_Entry;
        }
    }
}
