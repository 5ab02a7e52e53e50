/*
 * Maps an XML element view model to the parameters for schema commands, for use in one-way WPF
 * bindings. It looks up the element's XSD type by local name. It returns either a single edit
 * parameter or a list of creation parameters, one per child type the schema structure allows under
 * that element and its parent.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using XmlStudio.DataLayer;
using XmlStudio.ViewModel.Node;

namespace XmlStudio.ViewModel
{
    /// <summary>
    /// Turns an element vertex into the parameters of the schema commands: "Edit" gives its
    /// EditXsdElementParam, "Children" a CreateXsdElementParam for each construct XsdStructure
    /// allows inside it.
    /// </summary>
    public class XsdParamConverter : IValueConverter
    {
        /// <summary>
        /// A value that is not an XmlElementViewModel yields null; "Edit" returns the edit
        /// parameter, and any other parameter returns the child list.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var element = value as XmlElementViewModel;
            if (element == null)
                return null;
            XsdElement elementType = XsdElementParser.GetElementType(element.LocalName);
            if ((string)parameter == "Edit")
                return new EditXsdElementParam { Element = element, ElementType = elementType };

            // A root element has no parent, so parentType stays null.
            XsdElement? parentType = element.Node.Parent != null ? XsdElementParser.GetElementType(element.Node.Parent.LocalName) : null;
            // A parentless Restriction skips GetContent and ends up with an empty list.
            var content = elementType == XsdElement.Restriction && parentType == null ? null : XsdStructure.GetContent(elementType, parentType);
            // Distinct keeps a type that appears in several groups to a single entry, and every
            // parameter points at the same Node.
            return ElementTypes(content ?? Enumerable.Empty<XsdStructureItem>())
                .Where(t => t != XsdElement.AnyWellFormedXml).Distinct()
                .Select(t => new CreateXsdElementParam { ElementType = t, Node = element.Node }).ToList();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only one-way bindings are supported.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Flattens nested groups depth-first, keeping their order.
        /// </summary>
        private static IEnumerable<XsdElement> ElementTypes(IEnumerable<XsdStructureItem> items)
        {
            foreach (var item in items)
            {
                var group = item as XsdStructureGroup;
                var types = group != null ? ElementTypes(group.Items) : new[] { item.ElementType };
                foreach (var type in types)
                    yield return type;
            }
        }
    }
}
