/*
 * XAML markup extension that turns a resource name into an image loaded from this assembly's
 * embedded resources.
 */
namespace Fenrorex.Mobile.Scanner.Resources
{
    using System;
    using System.Reflection;

    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    /// <summary>
    /// Lets XAML pass the resource name as the extension's unnamed content instead of writing
    /// Source explicitly.
    /// </summary>
    [ContentProperty("Source")]
    public class ImageResourceExtension : IMarkupExtension
    {
        public string Source { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            // With no name given, the target property receives null.
            if (this.Source == null)
            {
                return null;
            }

            return ImageSource.FromResource(this.Source, typeof(ImageResourceExtension).GetTypeInfo().Assembly);
        }
    }
}
