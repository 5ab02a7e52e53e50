// Stand-in for the Tomers.WPF.Localization library (no package registry serves it): only the
// members XmlStudio calls, written from its callers.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;

namespace Tomers.WPF.Localization
{
    /// <summary>
    /// Translations of one culture, read from Languages/{culture name}.xml beside the program:
    /// &lt;Dictionary&gt;&lt;Value Uid="key" Text="..." /&gt;&lt;/Dictionary&gt;.
    /// </summary>
    public class LanguageDictionary
    {
        private static readonly Dictionary<string, LanguageDictionary> dictionaries = new Dictionary<string, LanguageDictionary>();

        private readonly XmlDocument document = new XmlDocument();

        private LanguageDictionary(string fileName)
        {
            document.Load(fileName);
        }

        public static LanguageDictionary GetDictionary(CultureInfo culture)
        {
            lock (dictionaries)
            {
                LanguageDictionary dictionary;
                if (!dictionaries.TryGetValue(culture.Name, out dictionary))
                {
                    string fileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Languages", culture.Name + ".xml");
                    dictionary = new LanguageDictionary(fileName);
                    dictionaries.Add(culture.Name, dictionary);
                }
                return dictionary;
            }
        }

        /// <summary>
        /// The attribute vid of the entry whose Uid is uid.
        /// </summary>
        public T Translate<T>(string uid, string vid)
        {
            XmlElement entry = null;
            foreach (XmlElement value in document.DocumentElement.GetElementsByTagName("Value"))
            {
                if (value.GetAttribute("Uid") == uid)
                {
                    entry = value;
                }
            }
            if (entry == null || !entry.HasAttribute(vid))
            {
                throw new KeyNotFoundException(uid + "." + vid);
            }
            return (T)Convert.ChangeType(entry.GetAttribute(vid), typeof(T), CultureInfo.InvariantCulture);
        }
    }
}
