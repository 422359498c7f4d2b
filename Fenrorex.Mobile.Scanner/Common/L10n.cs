/*
 * Registers, as a Xamarin.Forms dependency, an IL10n that points localization at embedded XML
 * language packs in this assembly through a one-placeholder resource name format.
 */
using Fenrorex.Mobile.Common.Localize;
using System.Reflection;

[assembly: Xamarin.Forms.Dependency(typeof(Fenrorex.Mobile.Scanner.Common.L10n))]
namespace Fenrorex.Mobile.Scanner.Common
{
    public class L10n : IL10n
    {
        public string ResourcePrefix => "Fenrorex.Mobile.Scanner.Languages.{0}-langpack.xml";

        public Assembly GetAssembly()
        {
            return typeof(L10n).GetTypeInfo().Assembly;
        }
    }
}
