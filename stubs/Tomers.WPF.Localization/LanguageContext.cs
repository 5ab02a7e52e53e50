// Stand-in for the Tomers.WPF.Localization library (no package registry serves it): only the
// members XmlStudio calls, written from its callers.
using System.Globalization;

namespace Tomers.WPF.Localization
{
    /// <summary>
    /// The language the program shows its texts in.
    /// </summary>
    public class LanguageContext
    {
        public static readonly LanguageContext Instance = new LanguageContext();

        private LanguageContext()
        {
            Culture = CultureInfo.GetCultureInfo("en-US");
        }

        public CultureInfo Culture { get; set; }
    }
}
