/*
 * Event data that carries a dialog's outcome and the brush it selected, as two plain read-write
 * properties with no checks on what is stored.
 */
using System;
using XmlStudio.Controls;
using System.Windows.Media;

namespace CustomWPFColorPicker
{
    public class DialogEventArgs : EventArgs
    {
        private DialogResult result;
        public DialogResult DialogResult
        {
            get { return result; }
            set { result = value; }
        }

        /// <summary>
        /// Stays null until something assigns SelectedColor.
        /// </summary>
        private SolidColorBrush color;
        public SolidColorBrush SelectedColor
        {
            get { return color; }
            set { color = value; }
        }
    }
}
