/*
 * WPF binding converter that returns true when the bound value equals the converter parameter as
 * strings and false otherwise.
 */
using System;
using System.Windows.Data;

namespace XmlStudio.Utilities
{
    public class SelectedLangConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Both sides go through "as string", so any non-string becomes null, and two
            // non-strings therefore compare equal; with two strings, == compares contents, not
            // references.
            if (value as string == parameter as string)
                return true;
            else return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
