/*
 * Edits a copy of an element vertex's qualified name, namespace and attributes, and writes them
 * into the view model only when OK is clicked. The caller then commits the edited vertex to the
 * document, so Cancel leaves both untouched.
 */
namespace XmlStudio.Dialogs
{
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows;

    using ViewModel.Node;

    /// <summary>
    /// Edits an element vertex's name and attributes; OK writes them to the view model.
    /// </summary>
    public partial class EditXmlElementDialog
    {
        private readonly XmlElementViewModel element;
        private readonly ObservableCollection<XmlAttributeViewModel> attributes;

        public EditXmlElementDialog(XmlElementViewModel element)
        {
            this.InitializeComponent();
            this.element = element;
            this.NameTextBox.Text = element.Name;
            this.NamespaceTextBox.Text = element.NamespaceURI;
            // Attributes are copied into new view models, so grid edits do not reach the element
            // before OK.
            this.attributes = new ObservableCollection<XmlAttributeViewModel>(element.Attributes.Select(a =>
                new XmlAttributeViewModel { Prefix = a.Prefix, LocalName = a.LocalName, NamespaceURI = a.NamespaceURI, Value = a.Value }));
            this.AttributesGrid.ItemsSource = this.attributes;
        }

        private void OKClicked(object sender, RoutedEventArgs e)
        {
            // Pushes a cell still being edited into its row before the rows are read.
            this.AttributesGrid.CommitEdit();
            string name = this.NameTextBox.Text;
            int colon = name.IndexOf(':');
            // The name is split at the first colon: "p:a" gives prefix "p" and local name "a";
            // without a colon IndexOf gives -1, so the prefix is empty and Substring(0) keeps the
            // whole name.
            this.element.Prefix = colon < 0 ? string.Empty : name.Substring(0, colon);
            this.element.LocalName = name.Substring(colon + 1);
            this.element.NamespaceURI = this.NamespaceTextBox.Text;
            this.element.Attributes.Clear();
            // Rows left without a local name, such as an empty new row, are dropped.
            foreach (var attribute in this.attributes.Where(a => !string.IsNullOrEmpty(a.LocalName)))
            {
                this.element.Attributes.Add(attribute);
            }
            this.DialogResult = true;
        }
    }
}
