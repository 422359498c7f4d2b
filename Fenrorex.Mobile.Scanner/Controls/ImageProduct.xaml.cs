/*
 * A content view that shows a product image with a caption label whose text starts as a localized
 * default and is overwritten whenever the bindable Label property changes. ImageUri and
 * LabelIsVisible are exposed as two-way bindable values.
 */
using Fenrorex.Mobile.Common.Localize;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Fenrorex.Mobile.Scanner.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ImageProduct : ContentView
    {
        public string LabelEntry
        {
            // Passes the same text as both the lookup key and the default value.
            get { return Loc.ByKeyDefault("Ikona", "Ikona"); }
        }
        public static readonly BindableProperty ImageUriProperty = BindableProperty.Create("ImageUri", typeof(string), typeof(ImageProduct), null,
            defaultBindingMode: BindingMode.TwoWay, validateValue: null, null, null);


        public static readonly BindableProperty LabelIsVisibleProperty = BindableProperty.Create("LabelIsVisible", typeof(bool), typeof(ImageProduct), false,
            defaultBindingMode: BindingMode.TwoWay, validateValue: null, null, null);

        public string ImageUri
        {
            get { return (string)GetValue(ImageUriProperty); }
            set { SetValue(ImageUriProperty, value); }
        }

        public bool LabelIsVisible
        {
            get { return (bool)GetValue(LabelIsVisibleProperty); }
            set { SetValue(LabelIsVisibleProperty, value); }
        }

        public static readonly BindableProperty LabelProperty = BindableProperty.Create("Label", typeof(string), typeof(ImageProduct), null,
            defaultBindingMode: BindingMode.TwoWay, validateValue: null, OnLabelChanged, null);

        public string Label
        {
            get { return (string)GetValue(LabelProperty); }
            set { SetValue(LabelProperty, value); }
        }


        /// <summary>
        /// Copies the new value straight into the label, and a non-string value clears it to null.
        /// This callback does not run for the initial null default, so the caption set in the
        /// constructor stays until Label is assigned.
        /// </summary>
        private static void OnLabelChanged(BindableObject bindable, object OldValue, object NewValue)
        {
            ((ImageProduct)bindable).PART_Label.Text = NewValue as string;
        }
        public ImageProduct()
        {
            InitializeComponent();
            // This must run after InitializeComponent, because that call creates PART_Label.
            PART_Label.Text = LabelEntry;
        }
    }
}
