/*
 * A dialog whose FillBrush and StrokeBrush start as the vertex's brushes. Clicking OK replaces
 * them with the two pickers' current colours and closes the dialog with DialogResult true.
 */
using System.Windows;
using System.Windows.Media;
using GraphSharp.Controls;

namespace XmlStudio.Dialogs
{
    public partial class ChangeColorDialog
    {
        private readonly VertexControl vertex;

        public SolidColorBrush FillBrush { get; private set; }

        public SolidColorBrush StrokeBrush { get; private set; }

        public ChangeColorDialog(VertexControl vertex)
        {
            this.vertex = vertex;

            // The casts leave null for any brush that is not a SolidColorBrush.
            FillBrush = vertex.FillBrush as SolidColorBrush;
            StrokeBrush = vertex.StrokeBrush as SolidColorBrush;

            InitializeComponent();
        }

        private void OKClicked(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            FillBrush = BackgroundColorPicker.CurrentColor;
            StrokeBrush = BorderColorPicker.CurrentColor;

            Close();
        }
    }
}
