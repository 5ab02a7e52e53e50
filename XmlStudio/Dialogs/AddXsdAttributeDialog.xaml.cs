/*
 * Lets the user choose or edit one attribute of an XSD schema element and returns it as a new
 * XsdAttributeViewModel in Attribute. Whenever an attribute name is chosen, UpdateValues asks
 * BindReferencableElements for candidate values drawn from the model. It then shows one of three
 * value editors and hides the other two: a combo box for one candidate, a multi-select list box
 * for union memberTypes, or a free text box when there are no candidates. SelectValue and GetValue
 * check the same visibility flags, so they always write to and read from the editor that is
 * showing. In edit mode the name is selected first, then the editors are rebuilt, and only then is
 * the old value restored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Diagnostics.CodeAnalysis;
using XmlStudio.DataLayer;
using XmlStudio.ViewModel.Node;
using XmlStudio.Interfaces;
using System.Windows.Data;
using System.Collections;
using System.Text;

namespace XmlStudio.Dialogs
{
    /// <summary>
    /// Interaction logic for AddXsdAttributeDialog.xaml
    /// </summary>
    public partial class AddXsdAttributeDialog : Window
    {
        /// <summary>
        /// Holds the attribute being edited when the editing constructor is used, or null for a new
        /// one. OnSubmit replaces it with a fresh object and copies only its Required flag, so a
        /// new attribute is never Required.
        /// </summary>
        public XsdAttributeViewModel Attribute { get ; set; }

        public IEnumerable<IBigXmlAttribute> OptionalAttributes 
        { 
            get 
            {
                // Combines the optional and required attribute lists for ElementType. LINQ Union
                // drops items that compare equal, so an attribute on both lists appears once.
                return XsdAttributeFactory.ListOptionalAttributes(ElementType).Union(XsdAttributeFactory.ListRequiredAttributes(ElementType));
            }
        }
        public XsdElement ElementType { get ; set; }

        private IXsdModel model;

        public AddXsdAttributeDialog(XsdElement elementType, IXsdModel model)
        {
            // ElementType and model must be assigned before anything calls UpdateValues, because
            // it reads both to build the candidate list.
            this.ElementType = elementType;
            this.model = model;
            InitializeComponent();
            // If the XAML leaves no name selected, the name is null, no case in
            // BindReferencableElements matches, and the plain text box is shown.
            UpdateValues(SelectedAttributeName, ElementType);
        }

        public AddXsdAttributeDialog(XsdElement elementType, XsdAttributeViewModel attribute, IXsdModel model)
        {
            this.ElementType = elementType;
            this.Attribute = attribute;
            this.model = model;

            InitializeComponent();

            // Order matters: selecting the name and running UpdateValues decide which editor is
            // visible, and SelectValue then writes the old value into whichever editor that is.
            SelectAttributeName(attribute.LocalName);
            
            UpdateValues(attribute.LocalName, elementType);

            SelectValue(attribute.Value);
        }

        /// <summary>
        /// Only Visible counts as shown. Hidden and Collapsed both give false, and the Hide helpers
        /// use Collapsed.
        /// </summary>
        private bool IsValueComboBoxVisible
        {
            get
            {
                if (this.localValuesComboBox.Visibility == System.Windows.Visibility.Visible)
                    return true;

                return false;
            }
        }

        private bool IsValueListBoxVisible
        {
            get
            {
                if (this.localValuesListBox.Visibility == System.Windows.Visibility.Visible)
                    return true;

                return false;
            }
        }

        private bool IsValueTextBoxVisible
        {
            get
            {
                if (this.valueTextBox.Visibility == System.Windows.Visibility.Visible)
                    return true;

                return false;
            }
        }

        private string SelectedAttributeName
        {
            get
            {
                // Null when nothing is selected or when the selected value is not a string. Null
                // then flows into UpdateValues as a name that matches no case.
                return this.localNameComboBox.SelectedValue as string;
            }
        }

        private string SelectedPrefix
        {
            get
            {
                return this.prefixTextBox.Text;
            }
        }

        private string SelectedNamespaceUri
        {
            get
            {
                return this.namespaceURITextBox.Text;
            }
        }

        #region Dialog override

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            // Puts the keyboard cursor in the prefix box when the window opens, so the first thing
            // the user types is the prefix.
            this.prefixTextBox.Focus();
        }

        #endregion

        #region Event handlers, triggers

        private void OnSubmit(object sender, RoutedEventArgs e)
        {
            // Always builds a new view model rather than changing the one passed in, so the
            // caller's original object is left as it was. The caller reads the result from
            // Attribute after the dialog closes.
            this.Attribute = new XsdAttributeViewModel()
            {
                LocalName = this.SelectedAttributeName,
                Prefix = this.SelectedPrefix,
                NamespaceURI = this.SelectedNamespaceUri,
                Value = GetValue(),
                Required = this.Attribute == null ? false : this.Attribute.Required
            };

            // A true DialogResult tells the caller to use the new Attribute. A dialog closed any
            // other way leaves Attribute unchanged.
            this.DialogResult = true;
            this.Close();
        }

        private void OnLocalNameComboBoxSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var selected = this.localNameComboBox.SelectedValue as string;
            // Rebuilds the value editor each time the name changes. In the combo-box case the
            // selection is reset to the first candidate, so a value chosen under the previous name
            // is lost.
            UpdateValues(selected, ElementType);
         }

        #endregion

        #region Helper functions

        /// <summary>
        /// Selects the attribute name.
        /// </summary>
        /// <param name="attributeName">The attribute name.</param>
        private void SelectAttributeName(String attributeName)
        {
            this.localNameComboBox.SelectedValue = attributeName;
        }

        /// <summary>
        /// Selects the value suitable for current visible control witch contains possible values.
        /// </summary>
        /// <remarks>The procedure works properly if UpdateValues was earlier called, that is appropriate values should be available under current control</remarks>
        /// <param name="value">The value.</param>
        private void SelectValue(string value)
        {
            //if comboBox is not shown we probably have simple text type and we should write action that value into text area
            if (IsValueComboBoxVisible)
            {
                // Picks the matching entry among the candidates that UpdateValues bound to the
                // combo box.
                this.localValuesComboBox.SelectedValue = value;
            }
            else if (IsValueListBoxVisible)
            {
                // A list value is stored as space-separated names. For example, "xs:int xs:string"
                // is split into two items, and each is added to the list box selection.
                var values = value.Split(' ');
                foreach (var val in values)
                {
                    this.localValuesListBox.SelectedItems.Add(val);
                }
            }
            else
            {
                // The text-box case takes the value exactly as given.
                this.valueTextBox.Text = value;
            }
            
        }

        /// <summary>
        /// Gets the value witch is currently available.
        /// </summary>
        private string GetValue()
        {
            // Tests the editors in the same order as SelectValue, so a value written by
            // SelectValue is read back from the same control.
            if (IsValueComboBoxVisible)
            {
                // An empty candidate list leaves nothing selected, which gives an empty value.
                return (this.localValuesComboBox.SelectedValue ?? String.Empty).ToString();
            }
            else if (IsValueListBoxVisible)
            {
                StringBuilder str = new StringBuilder();

                IList selected = this.localValuesListBox.SelectedItems;
                foreach( var item in selected)
                {
                    // Puts a space before each selected item, in SelectedItems order. For example,
                    // items "a" and "b" give " a b".
                    str.Append (" " + item.ToString());
                }

                // With nothing selected the builder is empty. Returning here gives an empty value
                // and skips the Substring call.
                if (str.Length == 0)
                    return String.Empty;

                // Drops the single leading space. Continuing the example, " a b" with length 4
                // becomes Substring(1, 3), which is "a b".
                return str.ToString().Substring(1, str.Length - 1);
            }
            else
            {
                return this.valueTextBox.Text; 
            }
        }

        /// <summary>
        /// Updates the values.
        /// </summary>
        /// <param name="attributeName">Name of the attribute.</param>
        /// <param name="elementType">Type of the element.</param>
        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "type")]
        private void UpdateValues(string attributeName, XsdElement elementType)
        {
            // The binding's Source is left null when this name and element pair has no list of
            // candidates. The check below uses that null to choose the text box.
            Binding binding_list = BindReferencableElements(attributeName, elementType, this.model);

            if (binding_list.Source != null)
            {
                //building custom for union
                if (attributeName == "memberTypes" && ElementType == XsdElement.Union)
                {
                    // A union's memberTypes holds several type names, so it gets the multi-select
                    // list box. The check reads the ElementType property, which is what every
                    // caller in this class passes in as elementType.
                    this.localValuesListBox.SetBinding(ListBox.ItemsSourceProperty, binding_list);
                    ShowValueListBox();
                    HideValueComboBox();
                    HideValueTextBox();
                }
                else
                {
                    this.localValuesComboBox.SetBinding(ComboBox.ItemsSourceProperty, binding_list);
                    // Selects the first candidate so that a value exists even if the user never
                    // opens the combo box.
                    this.localValuesComboBox.SelectedIndex = 0;
                    ShowValueComboBox();
                    HideValueListBox();
                    HideValueTextBox();
                }
            }
            else //typical config
            {
                // No candidate list was found, so the value is typed freely into the text box.
                HideValueComboBox();
                HideValueListBox();
                ShowValueTextBox();
            }
        }

        /// <summary>
        /// Each built-in type is turned into a name the user can pick. For example, with XsPrefix
        /// "xs", the type whose name is "string" becomes "xs:string".
        /// </summary>
        public static IEnumerable<string> GetBuiltInTypes(IXsdModel model)
        {
            // If the prefix is valid for the xsd namespace - show all types qualified. Otherwise don't (like mm.xsd, for example)
            if (!String.IsNullOrEmpty(model.XsPrefix))
                return model.ListBuiltInDataTypes().Select(x => String.Format("{0}:{1}", model.XsPrefix, XsdDataTypeHelper.GetTypeName(x)));
            // for custom xsd namespaces we don't show any prefixes
            else
                return model.ListBuiltInDataTypes().Select(x => XsdDataTypeHelper.GetTypeName(x));
        }

        /// <summary>
        /// Returns binding for possible attribute values
        /// </summary>
        /// <param name="attributeName">name of attribute</param>
        /// <param name="elementType">type of element</param>
        /// <param name="model">xsd model</param>
        /// <returns>Binding for possible attribute values</returns>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        public static Binding BindReferencableElements(string attributeName, XsdElement elementType, IXsdModel model)
        {
            // Maps an attribute name and element kind to the model's named components that the
            // value may refer to. The mapping is made by setting Source, and any pair not listed
            // below keeps a null Source. The LINQ Union results are deferred, so they read the
            // model's lists when the binding enumerates them and drop duplicate names.
            Binding binding_list = new Binding();

            binding_list.Mode = BindingMode.OneWay;

            switch (attributeName)
            {
                case "ref":
                    switch (elementType)
                    {
                        case XsdElement.Attribute:
                            // An attribute's ref lists the named attributes, and the other ref
                            // cases below follow the same pattern for attribute groups, elements
                            // and groups.
                            binding_list.Source = model.NamedAttributes;
                            break;

                        case XsdElement.AttributeGroup:
                            binding_list.Source = model.NamedAttributeGroups;
                            break;

                        case XsdElement.Element:
                            binding_list.Source = model.NamedElements;
                            break;

                        case XsdElement.Group:
                            binding_list.Source = model.NamedGroups;
                            break;
                    }
                    break;

                case "type":
                    switch (elementType)
                    {
                        case XsdElement.Attribute:
                            // An attribute's type may only be a built-in or named simple type. An
                            // element's type, in the next case, may also be a named complex type.
                            binding_list.Source = GetBuiltInTypes(model).Union(model.NamedSimpleTypes);
                            break;

                        case XsdElement.Element:
                            binding_list.Source = GetBuiltInTypes(model).Union(model.NamedSimpleTypes).Union(model.NamedComplexTypes);
                            break;
                    }
                    break;

                case "substitutionGroup":
                    switch (elementType)
                    {
                        case XsdElement.Element:
                            // A substitutionGroup names another element, so it lists the named
                            // elements.
                            binding_list.Source = model.NamedElements;
                            break;
                    }
                    break;

                case "base":
                    switch (elementType)
                    {
                        case XsdElement.Restriction:
                            // Restriction and Extension are offered the same choices: built-in,
                            // simple and complex types.
                            binding_list.Source = GetBuiltInTypes(model).Union(model.NamedSimpleTypes).Union(model.NamedComplexTypes);
                            break;

                        case XsdElement.Extension:
                            binding_list.Source = GetBuiltInTypes(model).Union(model.NamedSimpleTypes).Union(model.NamedComplexTypes);
                            break;
                    }
                    break;

                case "refer":
                    switch (elementType)
                    {
                        case XsdElement.KeyRef:
                            // A keyref's refer may name either a key or a unique constraint, so
                            // both lists are merged.
                            binding_list.Source = model.NamedKeyElements.Union(model.NamedUniqueElements);
                            break;
                    }
                    break;

                case "itemType":
                    switch (elementType)
                    {
                        case XsdElement.List:
                            // A list's itemType may be a built-in or named simple type, and so may
                            // each member type of a union below.
                            binding_list.Source = GetBuiltInTypes(model).Union(model.NamedSimpleTypes);
                            break;
                    }
                    break;

                case "memberTypes":
                    switch (elementType)
                    {
                        case XsdElement.Union:
                            binding_list.Source = GetBuiltInTypes(model).Union(model.NamedSimpleTypes);
                            break;
                    }
                    break;

            }
            return binding_list;
        }


        /// <summary>
        /// The null checks turn these helpers into no-ops for a control that has not been created
        /// yet, for example before InitializeComponent has assigned the named fields.
        /// </summary>
        private void HideValueComboBox()
        {
            if (this.localValuesComboBox != null)
                this.localValuesComboBox.Visibility = System.Windows.Visibility.Collapsed;
        }
        private void HideValueListBox()
        {
            if (this.localValuesListBox != null)
                this.localValuesListBox.Visibility = System.Windows.Visibility.Collapsed;
        }
        private void HideValueTextBox()
        {
            if (this.valueTextBox != null)
                this.valueTextBox.Visibility = System.Windows.Visibility.Collapsed;
        }

        private void ShowValueComboBox()
        {
            if (this.localValuesComboBox != null)
                this.localValuesComboBox.Visibility = System.Windows.Visibility.Visible;
        }
        private void ShowValueListBox()
        {
            if (this.localValuesListBox != null)
                this.localValuesListBox.Visibility = System.Windows.Visibility.Visible;
        }
        private void ShowValueTextBox()
        {
            if (this.valueTextBox != null)
                this.valueTextBox.Visibility = System.Windows.Visibility.Visible;
        }
    

        #endregion

    }
}
