/*
 * Maps each XsdElement kind to the attributes an editor can put on that schema element, using two
 * lookups: ListRequiredAttributes and ListOptionalAttributes. Both switch on the kind, fill a
 * fresh list with new BigXmlAttribute objects whose values are empty strings, and return it. No
 * state is shared between calls, so callers may edit what they get. A kind with no case, or a case
 * that adds nothing, yields an empty list rather than null. In every case shown, a name appears in
 * at most one of the two lists, so callers can join them without duplicates.
 */
using System;
using System.Collections.Generic;

namespace XmlStudio.DataLayer
{
    public static class XsdAttributeFactory
    {
        /// <summary>
        /// Returns the attributes the given kind must carry, each with an empty value for the user
        /// to fill in. The switch only adds entries; it never validates or reads existing
        /// attributes, so the result depends on the kind alone. Example: Extension gives one
        /// attribute, base, and ListOptionalAttributes(Extension) adds id, so an extension is
        /// offered two attributes in total.
        /// </summary>
        public static IEnumerable<Interfaces.IBigXmlAttribute> ListRequiredAttributes(XsdElement elementType)
        {
            // Built anew on each call, so the returned attributes are fresh instances and changing
            // one doesn't alter what later calls return.
            List<Interfaces.IBigXmlAttribute> xsdAttributes = new List<Interfaces.IBigXmlAttribute>();
            switch (elementType)
            {
                // This empty case returns an empty list, like Annotation, Any, AnyAttribute,
                // AppInfo, Attribute, AttributeGroup, Choice, ComplexContent, ComplexType,
                // Documentation, Element, Group, Import, List, Schema, Sequence, SimpleContent,
                // SimpleType and Union. All attributes of these kinds come from
                // ListOptionalAttributes.
                case XsdElement.All:

                    break;
                case XsdElement.Annotation:

                    break;
                case XsdElement.Any:

                    break;
                case XsdElement.AnyAttribute:

                    break;
                case XsdElement.AppInfo:

                    break;
                case XsdElement.Attribute:

                    break;
                case XsdElement.AttributeGroup:

                    break;
                case XsdElement.Choice:

                    break;
                case XsdElement.ComplexContent:

                    break;
                case XsdElement.ComplexType:

                    break;
                case XsdElement.Documentation:

                    break;
                case XsdElement.Element:

                    break;
                // Enumeration and the eleven other facet kinds each require one attribute named
                // value. The others are FractionDigits, Length, the four Max/Min bounds,
                // MaxLength, MinLength, Pattern, TotalDigits and WhiteSpace. None of them gets
                // anything from ListOptionalAttributes, so each has exactly one attribute in
                // total.
                case XsdElement.Enumeration:
                    xsdAttributes.Add(new DataLayer.BigXmlAttribute("value", ""));
                    break;
                // Extension and Restriction both require base and take only id as optional.
                case XsdElement.Extension:
                    xsdAttributes.Add(new DataLayer.BigXmlAttribute("base", ""));
                    break;
                // Field and Selector share the same shape: xpath is required and id is optional.
                case XsdElement.Field:
                    xsdAttributes.Add(new DataLayer.BigXmlAttribute("xpath", ""));
                    break;
                case XsdElement.FractionDigits:
                    xsdAttributes.Add(new DataLayer.BigXmlAttribute("value", ""));
                    break;
                case XsdElement.Group:

                    break;
                case XsdElement.Import:

                    break;
                // Include and Redefine require schemaLocation, while Import lists it only among
                // its optional attributes, alongside namespace and id.
                case XsdElement.Include:
                    xsdAttributes.Add(new DataLayer.BigXmlAttribute("schemaLocation", ""));
                    break;
                // Key and Unique require just name, and KeyRef below requires name plus refer. All
                // three have id as their only optional attribute.
                case XsdElement.Key:
                    xsdAttributes.Add(new DataLayer.BigXmlAttribute("name", ""));
                    break;
                // Two entries, added in this order: a KeyRef yields [name, refer] here and [id]
                // from ListOptionalAttributes.
                case XsdElement.KeyRef:
                    xsdAttributes.Add(new DataLayer.BigXmlAttribute("name", ""));
                    xsdAttributes.Add(new DataLayer.BigXmlAttribute("refer", ""));
                    break;
                case XsdElement.Length:
                    xsdAttributes.Add(new DataLayer.BigXmlAttribute("value", ""));
                    break;
                case XsdElement.List:

                    break;
                case XsdElement.MaxExclusive:
                    xsdAttributes.Add(new DataLayer.BigXmlAttribute("value", ""));
                    break;
                case XsdElement.MaxInclusive:
                    xsdAttributes.Add(new DataLayer.BigXmlAttribute("value", ""));
                    break;
                case XsdElement.MaxLength:
                    xsdAttributes.Add(new DataLayer.BigXmlAttribute("value", ""));
                    break;
                case XsdElement.MinExclusive:
                    xsdAttributes.Add(new DataLayer.BigXmlAttribute("value", ""));
                    break;
                case XsdElement.MinInclusive:
                    xsdAttributes.Add(new DataLayer.BigXmlAttribute("value", ""));
                    break;
                case XsdElement.MinLength:
                    xsdAttributes.Add(new DataLayer.BigXmlAttribute("value", ""));
                    break;
                // Notation is the other kind with two required attributes, name and public; system
                // stays optional.
                case XsdElement.Notation:
                    xsdAttributes.Add(new DataLayer.BigXmlAttribute("name", ""));
                    xsdAttributes.Add(new DataLayer.BigXmlAttribute("public", ""));
                    break;
                case XsdElement.Pattern:
                    xsdAttributes.Add(new DataLayer.BigXmlAttribute("value", ""));
                    break;
                case XsdElement.Redefine:
                    xsdAttributes.Add(new DataLayer.BigXmlAttribute("schemaLocation", ""));
                    break;
                case XsdElement.Restriction:
                    xsdAttributes.Add(new DataLayer.BigXmlAttribute("base", ""));
                    break;
                // Schema has no required attributes; its seven settable ones are all in the
                // optional list.
                case XsdElement.Schema:
                    break;
                case XsdElement.Selector:
                    xsdAttributes.Add(new DataLayer.BigXmlAttribute("xpath", ""));
                    break;
                case XsdElement.Sequence:

                    break;
                case XsdElement.SimpleContent:

                    break;
                case XsdElement.SimpleType:

                    break;
                case XsdElement.TotalDigits:
                    xsdAttributes.Add(new DataLayer.BigXmlAttribute("value", ""));
                    break;
                case XsdElement.Union:

                    break;
                case XsdElement.Unique:
                    xsdAttributes.Add(new DataLayer.BigXmlAttribute("name", ""));
                    break;
                case XsdElement.WhiteSpace:
                    xsdAttributes.Add(new DataLayer.BigXmlAttribute("value", ""));
                    break;
                // Any XsdElement value without its own case lands here and gets an empty list, not
                // an exception.
                default:
                    break;
            }
            // Returned as IEnumerable, but the object is the List built above, in insertion order.
            return xsdAttributes;
        }

        /// <summary>
        /// Returns the attributes the given kind may carry but need not, each with an empty value.
        /// The order is fixed by the Add calls rather than sorted. It mirrors
        /// ListRequiredAttributes case by case; the facet kinds get an empty list here because
        /// their one attribute is required.
        /// </summary>
        public static IEnumerable<Interfaces.IBigXmlAttribute> ListOptionalAttributes(XsdElement elementType)
        {
            List<Interfaces.IBigXmlAttribute> xsdAttributes = new List<Interfaces.IBigXmlAttribute>();
            switch (elementType)
            {
                // All, Choice and Sequence share the same three optional attributes: id, maxOccurs
                // and minOccurs.
                case XsdElement.All:
                    xsdAttributes.Add(new DataLayer.BigXmlAttribute("id", ""));
                    xsdAttributes.Add(new DataLayer.BigXmlAttribute("maxOccurs", ""));
                    xsdAttributes.Add(new DataLayer.BigXmlAttribute("minOccurs", ""));
                    break;
                case XsdElement.Annotation:
                    xsdAttributes.Add(new DataLayer.BigXmlAttribute("id", ""));
                    break;
                // Any extends that set with namespace and processContents. AnyAttribute, next,
                // takes those two plus id but no occurrence bounds.
                case XsdElement.Any:
                    xsdAttributes.Add(new DataLayer.BigXmlAttribute("id", ""));
                    xsdAttributes.Add(new DataLayer.BigXmlAttribute("maxOccurs", ""));
                    xsdAttributes.Add(new DataLayer.BigXmlAttribute("minOccurs", ""));
                    xsdAttributes.Add(new DataLayer.BigXmlAttribute("namespace", ""));
                    xsdAttributes.Add(new DataLayer.BigXmlAttribute("processContents", ""));
                    break;
                case XsdElement.AnyAttribute:
                    xsdAttributes.Add(new DataLayer.BigXmlAttribute("id", ""));
                    xsdAttributes.Add(new DataLayer.BigXmlAttribute("namespace", ""));
                    xsdAttributes.Add(new DataLayer.BigXmlAttribute("processContents", ""));
                    break;
                case XsdElement.AppInfo:
                    xsdAttributes.Add(new DataLayer.BigXmlAttribute("source", ""));
                    break;
                // Attribute has eight optional entries and no required ones. Both name and ref are
                // offered, and nothing here makes the caller pick one.
                case XsdElement.Attribute:
                    xsdAttributes.Add(new DataLayer.BigXmlAttribute("default", ""));
                    xsdAttributes.Add(new DataLayer.BigXmlAttribute("fixed", ""));
                    xsdAttributes.Add(new DataLayer.BigXmlAttribute("form", ""));
                    xsdAttributes.Add(new DataLayer.BigXmlAttribute("id", ""));
                    xsdAttributes.Add(new DataLayer.BigXmlAttribute("name", ""));
                    xsdAttributes.Add(new DataLayer.BigXmlAttribute("ref", ""));
                    xsdAttributes.Add(new DataLayer.BigXmlAttribute("type", ""));
                    xsdAttributes.Add(new DataLayer.BigXmlAttribute("use", ""));
                    break;
                case XsdElement.AttributeGroup:
                    xsdAttributes.Add(new DataLayer.BigXmlAttribute("id", ""));
                    xsdAttributes.Add(new DataLayer.BigXmlAttribute("name", ""));
                    xsdAttributes.Add(new DataLayer.BigXmlAttribute("ref", ""));
                    break;
                case XsdElement.Choice:
                    xsdAttributes.Add(new DataLayer.BigXmlAttribute("id", ""));
                    xsdAttributes.Add(new DataLayer.BigXmlAttribute("maxOccurs", ""));
                    xsdAttributes.Add(new DataLayer.BigXmlAttribute("minOccurs", ""));
                    break;
                case XsdElement.ComplexContent:
                    xsdAttributes.Add(new DataLayer.BigXmlAttribute("id", ""));
                    xsdAttributes.Add(new DataLayer.BigXmlAttribute("mixed", ""));
                    break;
                // The order follows the Add calls (id, name, abstract, mixed, block, final), not
                // the alphabet, and callers see it as is.
                case XsdElement.ComplexType:
                    xsdAttributes.Add(new DataLayer.BigXmlAttribute("id", ""));
                    xsdAttributes.Add(new DataLayer.BigXmlAttribute("name", ""));
                    xsdAttributes.Add(new DataLayer.BigXmlAttribute("abstract", ""));
                    xsdAttributes.Add(new DataLayer.BigXmlAttribute("mixed", ""));
                    xsdAttributes.Add(new DataLayer.BigXmlAttribute("block", ""));
                    xsdAttributes.Add(new DataLayer.BigXmlAttribute("final", ""));
                    break;
                case XsdElement.Documentation:
                    xsdAttributes.Add(new DataLayer.BigXmlAttribute("source", ""));
                    // This is the only attribute built with the four-argument BigXmlAttribute
                    // constructor, passing "xml" and "lang" as separate arguments plus two empty
                    // strings. Every other entry uses the two-argument form with a single name.
                    xsdAttributes.Add(new DataLayer.BigXmlAttribute("xml", "lang", "", ""));
                    break;
                // Element has the longest list, fourteen entries, and like Attribute it offers
                // both name and ref.
                case XsdElement.Element:
                    xsdAttributes.Add(new DataLayer.BigXmlAttribute("id", ""));
                    xsdAttributes.Add(new DataLayer.BigXmlAttribute("name", ""));
                    xsdAttributes.Add(new DataLayer.BigXmlAttribute("ref", ""));
                    xsdAttributes.Add(new DataLayer.BigXmlAttribute("type", ""));
                    xsdAttributes.Add(new DataLayer.BigXmlAttribute("substitutionGroup", ""));
                    xsdAttributes.Add(new DataLayer.BigXmlAttribute("default", ""));
                    xsdAttributes.Add(new DataLayer.BigXmlAttribute("fixed", ""));
                    xsdAttributes.Add(new DataLayer.BigXmlAttribute("form", ""));
                    xsdAttributes.Add(new DataLayer.BigXmlAttribute("maxOccurs", ""));
                    xsdAttributes.Add(new DataLayer.BigXmlAttribute("minOccurs", ""));
                    xsdAttributes.Add(new DataLayer.BigXmlAttribute("nillable", ""));
                    xsdAttributes.Add(new DataLayer.BigXmlAttribute("abstract", ""));
                    xsdAttributes.Add(new DataLayer.BigXmlAttribute("block", ""));
                    xsdAttributes.Add(new DataLayer.BigXmlAttribute("final", ""));
                    break;
                // Enumeration and the other facet cases below add nothing here.
                case XsdElement.Enumeration:
                    break;
                case XsdElement.Extension:
                    xsdAttributes.Add(new DataLayer.BigXmlAttribute("id", ""));
                    break;
                case XsdElement.Field:
                    xsdAttributes.Add(new DataLayer.BigXmlAttribute("id", ""));
                    break;
                case XsdElement.FractionDigits:
                    break;
                // Group offers id, name, ref and the two occurrence bounds, with none required.
                case XsdElement.Group:
                    xsdAttributes.Add(new DataLayer.BigXmlAttribute("id", ""));
                    xsdAttributes.Add(new DataLayer.BigXmlAttribute("name", ""));
                    xsdAttributes.Add(new DataLayer.BigXmlAttribute("ref", ""));
                    xsdAttributes.Add(new DataLayer.BigXmlAttribute("maxOccurs", ""));
                    xsdAttributes.Add(new DataLayer.BigXmlAttribute("minOccurs", ""));
                    break;
                case XsdElement.Import:
                    xsdAttributes.Add(new DataLayer.BigXmlAttribute("id", ""));
                    xsdAttributes.Add(new DataLayer.BigXmlAttribute("namespace", ""));
                    xsdAttributes.Add(new DataLayer.BigXmlAttribute("schemaLocation", ""));
                    break;
                case XsdElement.Include:
                    xsdAttributes.Add(new DataLayer.BigXmlAttribute("id", ""));
                    break;
                case XsdElement.Key:
                    xsdAttributes.Add(new DataLayer.BigXmlAttribute("id", ""));
                    break;
                case XsdElement.KeyRef:
                    xsdAttributes.Add(new DataLayer.BigXmlAttribute("id", ""));
                    break;
                case XsdElement.Length:
                    break;
                // List offers id and itemType, and Union below likewise offers id and memberTypes.
                // Neither has required attributes.
                case XsdElement.List:
                    xsdAttributes.Add(new DataLayer.BigXmlAttribute("id", ""));
                    xsdAttributes.Add(new DataLayer.BigXmlAttribute("itemType", ""));
                    break;
                case XsdElement.MaxExclusive:
                    break;
                case XsdElement.MaxInclusive:
                    break;
                case XsdElement.MaxLength:
                    break;
                case XsdElement.MinExclusive:
                    break;
                case XsdElement.MinInclusive:
                    break;
                case XsdElement.MinLength:
                    break;
                case XsdElement.Notation:
                    xsdAttributes.Add(new DataLayer.BigXmlAttribute("id", ""));
                    xsdAttributes.Add(new DataLayer.BigXmlAttribute("system", ""));
                    break;
                case XsdElement.Pattern:
                    break;
                case XsdElement.Redefine:
                    xsdAttributes.Add(new DataLayer.BigXmlAttribute("id", ""));
                    break;
                case XsdElement.Restriction:
                    xsdAttributes.Add(new DataLayer.BigXmlAttribute("id", ""));
                    break;
                // Schema offers seven: id, the four form, block and final defaults,
                // targetNamespace and version.
                case XsdElement.Schema:
                    xsdAttributes.Add(new DataLayer.BigXmlAttribute("id", ""));
                    xsdAttributes.Add(new DataLayer.BigXmlAttribute("attributeFormDefault", ""));
                    xsdAttributes.Add(new DataLayer.BigXmlAttribute("elementFormDefault", ""));
                    xsdAttributes.Add(new DataLayer.BigXmlAttribute("blockDefault", ""));
                    xsdAttributes.Add(new DataLayer.BigXmlAttribute("finalDefault", ""));
                    xsdAttributes.Add(new DataLayer.BigXmlAttribute("targetNamespace", ""));
                    xsdAttributes.Add(new DataLayer.BigXmlAttribute("version", ""));
                    break;
                case XsdElement.Selector:
                    xsdAttributes.Add(new DataLayer.BigXmlAttribute("id", ""));
                    break;
                case XsdElement.Sequence:
                    xsdAttributes.Add(new DataLayer.BigXmlAttribute("id", ""));
                    xsdAttributes.Add(new DataLayer.BigXmlAttribute("maxOccurs", ""));
                    xsdAttributes.Add(new DataLayer.BigXmlAttribute("minOccurs", ""));
                    break;
                case XsdElement.SimpleContent:
                    xsdAttributes.Add(new DataLayer.BigXmlAttribute("id", ""));
                    break;
                case XsdElement.SimpleType:
                    xsdAttributes.Add(new DataLayer.BigXmlAttribute("id", ""));
                    xsdAttributes.Add(new DataLayer.BigXmlAttribute("name", ""));
                    break;
                case XsdElement.TotalDigits:
                    break;
                case XsdElement.Union:
                    xsdAttributes.Add(new DataLayer.BigXmlAttribute("id", ""));
                    xsdAttributes.Add(new DataLayer.BigXmlAttribute("memberTypes", ""));
                    break;
                case XsdElement.Unique:
                    xsdAttributes.Add(new DataLayer.BigXmlAttribute("id", ""));
                    break;
                case XsdElement.WhiteSpace:
                    break;
                // Unlisted kinds return an empty list here too.
                default:
                    break;
            }
            // A new List each call, as in ListRequiredAttributes.
            return xsdAttributes;
        }
    }
}
