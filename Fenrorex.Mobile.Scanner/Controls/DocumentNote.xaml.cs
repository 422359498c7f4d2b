/*
 * Note control: Text is a bindable property with a two-way default, and ButtonCommand is copied
 * into the inner PART_Button whenever it changes. LabelNote gives the caption from the localized
 * texts.
 */
using System.Windows.Input;
using Fenrorex.Mobile.Common.Localize;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Fenrorex.Mobile.Scanner.Controls
{
    /// <summary>
    /// Note of a document: an editor for the text and a button that runs ButtonCommand.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DocumentNote : ContentView
    {
        public string LabelNote => Loc.ByKeyDefault("Notatka", "Notatka");

        /// <summary>
        /// Two-way by default, so the edited note goes back to the document.
        /// </summary>
        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(DocumentNote), null, BindingMode.TwoWay);
        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        /// <summary>
        /// The default caption is the literal "OK", not a localized text.
        /// </summary>
        public static readonly BindableProperty ButtonLabelProperty =
            BindableProperty.Create(nameof(ButtonLabel), typeof(string), typeof(DocumentNote), "OK");
        public string ButtonLabel
        {
            get { return (string)GetValue(ButtonLabelProperty); }
            set { SetValue(ButtonLabelProperty, value); }
        }

        public static readonly BindableProperty ButtonCommandProperty =
            BindableProperty.Create(nameof(ButtonCommand), typeof(ICommand), typeof(DocumentNote), null, propertyChanged: OnButtonCommandChanged);
        public ICommand ButtonCommand
        {
            get { return (ICommand)GetValue(ButtonCommandProperty); }
            set { SetValue(ButtonCommandProperty, value); }
        }

        /// <summary>
        /// Assigning null removes the command from PART_Button.
        /// </summary>
        private static void OnButtonCommandChanged(BindableObject bindable, object oldValue, object newValue)
        {
            (bindable as DocumentNote).PART_Button.Command = newValue as ICommand;
        }

        /// <summary>
        /// Only builds the parts; the button gets its command when ButtonCommand is first set.
        /// </summary>
        public DocumentNote()
        {
            InitializeComponent();
        }
    }
}
