/*
 * Builds a grid of label and text box pairs, one row per label, with each box pre-filled from the
 * matching value, and returns the texts in label order once OK is clicked. The values array must
 * have an entry for every label, since it is indexed by the label's position.
 */
namespace XmlStudio.Dialogs
{
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Asks for one text value per label.
    /// </summary>
    public partial class InputDialog
    {
        private readonly TextBox[] boxes;

        public InputDialog(string title, string[] labels, string[] values)
        {
            this.InitializeComponent();
            this.Title = title;
            this.boxes = new TextBox[labels.Length];
            for (int i = 0; i < labels.Length; i++)
            {
                // Row i gets the label in column 0 and its text box in column 1.
                this.FieldsGrid.RowDefinitions.Add(new RowDefinition());
                var label = new Label { Content = labels[i] };
                Grid.SetRow(label, i);
                this.boxes[i] = new TextBox { Text = values[i], Margin = new Thickness(2) };
                Grid.SetRow(this.boxes[i], i);
                Grid.SetColumn(this.boxes[i], 1);
                this.FieldsGrid.Children.Add(label);
                this.FieldsGrid.Children.Add(this.boxes[i]);
            }
            // The first box gets the focus, so typing can start at once.
            this.boxes[0].Focus();
        }

        /// <summary>
        /// The values entered, in the order of the labels.
        /// </summary>
        public string[] Values
        {
            // Read anew from the boxes on each call, so it holds what was typed at that moment.
            get { return this.boxes.Select(b => b.Text).ToArray(); }
        }

        private void OKClicked(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }
    }
}
