/*
 * Bindable properties of the entry are forwarded into the named inner parts by their change
 * handlers: Label to PART_Label, ReturnCommand to PART_Entry, CleanCommand and ScanCommand to the
 * two image buttons. Text has no handler. The scan button's visibility is bound in the constructor
 * to the shared IConfig rather than to the page. GetEntry exposes the inner Entry through
 * ICustomFenrorexEntry.
 */
using System.Windows.Input;
using Fenrorex.Mobile.Common.Behaviors;
using Fenrorex.Mobile.Scanner.Common;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Fenrorex.Mobile.Scanner.Controls
{
    /// <summary>
    /// Entry for scanned codes: a caption, the field, a clean button and a camera button that is
    /// shown while the camera works as a scanner (Config.IsScanner). Enter runs ReturnCommand.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ScanEntry : ContentView, ICustomFenrorexEntry
    {
        public static readonly BindableProperty LabelProperty =
            BindableProperty.Create(nameof(Label), typeof(string), typeof(ScanEntry), null, propertyChanged: OnLabelChanged);
        public string Label
        {
            get { return (string)GetValue(LabelProperty); }
            set { SetValue(LabelProperty, value); }
        }

        /// <summary>
        /// Pushes the caption into PART_Label; null clears it.
        /// </summary>
        private static void OnLabelChanged(BindableObject bindable, object oldValue, object newValue)
        {
            (bindable as ScanEntry).PART_Label.Text = newValue as string;
        }

        /// <summary>
        /// This property has no change handler, and the code here never reads it.
        /// </summary>
        public static readonly BindableProperty LabelIsVisibleProperty =
            BindableProperty.Create(nameof(LabelIsVisible), typeof(bool), typeof(ScanEntry), true);
        public bool LabelIsVisible
        {
            get { return (bool)GetValue(LabelIsVisibleProperty); }
            set { SetValue(LabelIsVisibleProperty, value); }
        }

        /// <summary>
        /// Two-way by default: view models both read the scanned code and clear or set it.
        /// </summary>
        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(ScanEntry), null, BindingMode.TwoWay);
        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public static readonly BindableProperty ReturnCommandProperty =
            BindableProperty.Create(nameof(ReturnCommand), typeof(ICommand), typeof(ScanEntry), null, propertyChanged: OnReturnCommandChanged);
        public ICommand ReturnCommand
        {
            get { return (ICommand)GetValue(ReturnCommandProperty); }
            set { SetValue(ReturnCommandProperty, value); }
        }

        /// <summary>
        /// Forwarded to the inner Entry, so pressing Enter in it runs the command; null removes it.
        /// </summary>
        private static void OnReturnCommandChanged(BindableObject bindable, object oldValue, object newValue)
        {
            (bindable as ScanEntry).PART_Entry.ReturnCommand = newValue as ICommand;
        }

        /// <summary>
        /// The clean button passes the inner Entry as the command parameter.
        /// </summary>
        public static readonly BindableProperty CleanCommandProperty =
            BindableProperty.Create(nameof(CleanCommand), typeof(ICommand), typeof(ScanEntry), null, propertyChanged: OnCleanCommandChanged);
        public ICommand CleanCommand
        {
            get { return (ICommand)GetValue(CleanCommandProperty); }
            set { SetValue(CleanCommandProperty, value); }
        }

        /// <summary>
        /// Forwarded to the clean button; null leaves the button with no command.
        /// </summary>
        private static void OnCleanCommandChanged(BindableObject bindable, object oldValue, object newValue)
        {
            (bindable as ScanEntry).PART_ImageButtonClean.Command = newValue as ICommand;
        }

        /// <summary>
        /// Forwarded to the camera button, which is shown only while IConfig.IsScanner is true.
        /// </summary>
        public static readonly BindableProperty ScanCommandProperty =
            BindableProperty.Create(nameof(ScanCommand), typeof(ICommand), typeof(ScanEntry), null, propertyChanged: OnScanCommandChanged);
        public ICommand ScanCommand
        {
            get { return (ICommand)GetValue(ScanCommandProperty); }
            set { SetValue(ScanCommandProperty, value); }
        }

        private static void OnScanCommandChanged(BindableObject bindable, object oldValue, object newValue)
        {
            (bindable as ScanEntry).PART_ImageButtonScan.Command = newValue as ICommand;
        }

        /// <summary>
        /// The command parts start empty and are filled when their properties are first set.
        /// </summary>
        public ScanEntry()
        {
            InitializeComponent();

            // The camera button follows the camera setting, whatever the page's binding context is.
            PART_ImageButtonScan.BindingContext = DependencyService.Get<IConfig>();
            // The binding uses the IConfig instance as its source. With AppConfig, SetValue raises
            // PropertyChanged for IsScanner, so the button appears and disappears as the setting
            // changes.
            PART_ImageButtonScan.SetBinding(IsVisibleProperty, nameof(IConfig.IsScanner));
        }

        /// <summary>
        /// Gives callers the inner Entry itself rather than this ContentView.
        /// </summary>
        public Entry GetEntry()
        {
            return PART_Entry;
        }
    }
}
