/*
 * Routed event data for a highlight trigger. It carries a Cancel flag that starts false and an
 * IsPositiveTrigger flag fixed at construction.
 */
using System.Windows;

namespace GraphSharp.Controls
{
    public class HighlightTriggeredEventArgs : RoutedEventArgs
    {
        public bool Cancel { get; set; }

        public bool IsPositiveTrigger { get; private set; }

        public HighlightTriggeredEventArgs(RoutedEvent evt, object source, bool isPositiveTrigger)
            : base(evt, source)
        {
            this.Cancel = false;
            this.IsPositiveTrigger = isPositiveTrigger;
        }
    }
}
