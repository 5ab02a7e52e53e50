using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Xml.Linq;
using Tomers.WPF.Localization;
using XmlStudio.Interfaces;
using XmlStudio.Settings;

namespace XmlStudio
{
    /// <summary>
    /// The program's start: opens the first window, with the file given on the command line if
    /// there is one (an .xsd file in schema mode), and keeps the open windows.
    /// </summary>
    public partial class App : Application
    {
        private readonly List<MainWindow> windows = new List<MainWindow>();

        public void AddWindow(MainWindow window)
        {
            windows.Add(window);
        }

        public void RemoveWindow(MainWindow window)
        {
            windows.Remove(window);
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            LoadLanguages();

            MainWindow window;
            if (e.Args.Length > 0)
            {
                string path = Path.GetFullPath(e.Args[0]);
                bool schema = string.Equals(Path.GetExtension(path), ".xsd", StringComparison.OrdinalIgnoreCase);
                window = new MainWindow(this, path, schema ? ApplicationMode.Xsd : ApplicationMode.Xml);
            }
            else
            {
                window = new MainWindow(this, ApplicationMode.Xml);
            }
            window.Show();
        }

        /// <summary>
        /// Offers the languages of the data files in Languages/ and shows texts in the saved one.
        /// </summary>
        private static void LoadLanguages()
        {
            XmlStudioSettings settings = XmlStudioSettings.Instance;
            string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Languages");
            foreach (string file in Directory.GetFiles(folder, "*.xml"))
            {
                XElement dictionary = XElement.Load(file);
                string culture = (string)dictionary.Attribute("Culture");
                settings.Languages.Add(culture == settings.Language.Value
                    ? settings.Language
                    : new LanguageSetting { Value = culture, DisplayName = (string)dictionary.Attribute("DisplayName") });
            }
            if (!settings.Languages.Any(l => l.Value == settings.Language.Value))
            {
                settings.Language = settings.Languages.First();
            }
            LanguageContext.Instance.Culture = CultureInfo.GetCultureInfo(settings.Language.Value);
        }
    }
}
