/*
 * Edits the attributes of a schema element vertex through a list of attribute view models, with
 * separate dialogs for adding and editing one attribute. Required attribute names come from the
 * caller or, when it passes null, from the schema element type; attributes already present are
 * flagged, and any required one missing is added with an empty value. Required rows cannot be
 * removed, and OK refuses while any row reports a problem with its value; otherwise the rows
 * replace the element's attributes and the dialog closes with true.
 */
namespace XmlStudio.Dialogs
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows;

    using DataLayer;
    using Interfaces;
    using ViewModel.Node;

    /// <summary>
    /// Edits the attributes of a schema element vertex; the required ones are marked and must
    /// have a value. OK writes them to the view model.
    /// </summary>
    public partial class EditXsdElementDialog
    {
        private readonly XmlElementViewModel element;
        private readonly XsdElement elementType;
        private readonly IXsdModel model;
        private readonly ObservableCollection<XsdAttributeViewModel> attributes;

        public EditXsdElementDialog(XmlElementViewModel element, XsdElement elementType, IEnumerable<IBigXmlAttribute> requiredAttributes, IXsdModel model)
        {
            this.InitializeComponent();
            this.element = element;
            this.elementType = elementType;
            this.model = model;
            this.Title = element.Name;
            // Required names are compared by local name only, both here and when flagging the
            // existing attributes.
            var required = (requiredAttributes ?? XsdAttributeFactory.ListRequiredAttributes(elementType)).Select(a => a.LocalName).ToList();
            this.attributes = new ObservableCollection<XsdAttributeViewModel>(element.Attributes.Select(a => new XsdAttributeViewModel
            {
                Prefix = a.Prefix, LocalName = a.LocalName, NamespaceURI = a.NamespaceURI, Value = a.Value, Required = required.Contains(a.LocalName)
            }));
            // Adds an empty row for each required name the element lacks, so the user has to fill
            // it in.
            foreach (var name in required.Where(n => !this.attributes.Any(a => a.LocalName == n)))
            {
                this.attributes.Add(new XsdAttributeViewModel { LocalName = name, Value = string.Empty, Required = true });
            }
            this.AttributesListView.ItemsSource = this.attributes;
        }

        private void AddClicked(object sender, RoutedEventArgs e)
        {
            var dialog = new AddXsdAttributeDialog(this.elementType, this.model) { Owner = this };
            if (dialog.ShowDialog() == true)
            {
                this.attributes.Add(dialog.Attribute);
            }
        }

        private void EditClicked(object sender, RoutedEventArgs e)
        {
            var selected = this.AttributesListView.SelectedItem as XsdAttributeViewModel;
            if (selected == null)
                return;
            var dialog = new AddXsdAttributeDialog(this.elementType, selected, this.model) { Owner = this };
            if (dialog.ShowDialog() == true)
            {
                // The edited attribute takes the place of the selected one, keeping its position
                // in the list.
                this.attributes[this.attributes.IndexOf(selected)] = dialog.Attribute;
            }
        }

        private void RemoveClicked(object sender, RoutedEventArgs e)
        {
            var selected = this.AttributesListView.SelectedItem as XsdAttributeViewModel;
            // Required rows stay even when selected for removal.
            if (selected != null && !selected.Required)
            {
                this.attributes.Remove(selected);
            }
        }

        private void OKClicked(object sender, RoutedEventArgs e)
        {
            // The row's indexer for "Value" gives the text of a problem with its value, or null
            // when there is none; the first row with text blocks OK and its text is shown with the
            // attribute's name.
            var missing = this.attributes.FirstOrDefault(a => a["Value"] != null);
            if (missing != null)
            {
                MessageBox.Show(this, missing.Name + ": " + missing["Value"], this.Title);
                return;
            }
            this.element.Attributes.Clear();
            // The row objects themselves are added to the element, not copies.
            foreach (var attribute in this.attributes)
            {
                this.element.Attributes.Add(attribute);
            }
            this.DialogResult = true;
        }
    }
}
