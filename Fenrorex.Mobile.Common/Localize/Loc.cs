using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Xamarin.Forms;

namespace Fenrorex.Mobile.Common.Localize
{
    /// <summary>
    /// Texts of the app in the device language, read from the embedded XML language pack that
    /// IL10n names (elements with a key attribute, the text as content).
    /// </summary>
    public static class Loc
    {
        static Dictionary<string, string> texts = new Dictionary<string, string>();

        public static CultureInfo CurentCulture { get; private set; } = CultureInfo.CurrentCulture;

        public static void Initialize(CultureInfo culture)
        {
            CurentCulture = culture ?? CultureInfo.CurrentCulture;
            texts = new Dictionary<string, string>();

            var l10n = DependencyService.Get<IL10n>();
            if (l10n == null)
            {
                return;
            }

            var name = string.Format(l10n.ResourcePrefix, CurentCulture.TwoLetterISOLanguageName);
            using (var stream = l10n.GetAssembly().GetManifestResourceStream(name))
            {
                if (stream == null)
                {
                    return;
                }

                foreach (var element in XDocument.Load(stream).Descendants().Where(x => x.Attribute("key") != null))
                {
                    texts[element.Attribute("key").Value] = element.Value;
                }
            }
        }

        /// <summary>
        /// The text of the key, or the key itself when the pack has none, formatted with args.
        /// </summary>
        public static string ByKey(this string key, params object[] args)
        {
            return ByKeyDefault(key, null, args);
        }

        /// <summary>
        /// The text of the key, else defaultText, else the key itself, formatted with args.
        /// </summary>
        public static string ByKeyDefault(this string key, string defaultText = null, params object[] args)
        {
            string text = null;
            if (key == null || !texts.TryGetValue(key, out text))
            {
                text = defaultText ?? key;
            }

            return args == null || args.Length == 0 || text == null ? text : string.Format(text, args);
        }
    }
}
