// Stand-in for the Fluent ribbon library (no package registry serves it): a plain window, enough
// for XmlStudio's main window to derive from.
using System.Windows;

namespace Fluent
{
    public class RibbonWindow : Window
    {
    }
}
