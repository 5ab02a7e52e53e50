namespace XmlStudio.Settings
{
    /// <summary>
    /// A language the program offers: its culture name and the name shown to the user.
    /// </summary>
    public class LanguageSetting
    {
        public string Value { get; set; }

        public string DisplayName { get; set; }

        public override string ToString()
        {
            return DisplayName;
        }
    }
}
