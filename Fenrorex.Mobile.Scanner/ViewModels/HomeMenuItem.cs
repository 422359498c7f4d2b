using Xamarin.Forms;

namespace Fenrorex.Mobile.Scanner.ViewModels
{
    /// <summary>
    /// One entry of the side menu; Id tells MainViewModel where to go.
    /// </summary>
    public class HomeMenuItem
    {
        public MenuItemType Id { get; set; }

        public string Title { get; set; }

        public ImageSource IconSource { get; set; }

        public bool IconVisible => IconSource != null;

        public FontAttributes FontAttr { get; set; } = FontAttributes.None;
    }
}
