/*
 * Maps between XSD element names and the XsdElement enum in both directions. GetElementType lowers
 * the name and matches it against all-lowercase labels, so any casing matches, and an unknown name
 * falls back to XsdElement.AnyWellFormedXml. GetElementName goes the other way and returns the
 * camel-cased local name, such as "complexType", with no namespace prefix. Because of that, a
 * round trip through both methods yields the standard XSD casing, not the casing of the input.
 */
using System;
using System.Collections.Generic;


using XmlStudio.Exceptions;

namespace XmlStudio.DataLayer
{
    public static class XsdElementParser
    {
        /// <summary>
        /// Matching ignores case, because the name is lowered first: "complexType", "COMPLEXTYPE"
        /// and "complextype" all give ComplexType. A null name throws on ToLowerInvariant.
        /// </summary>
        public static XsdElement GetElementType(string name)
        {
            // The lowering ignores the current culture, so an I stays an i under any language.
            name = name.ToLowerInvariant();
            // Every label in this switch must be all lowercase, since a label containing an
            // upper-case letter could never match the lowered name.
            switch (name)
            {
                case "all": return XsdElement.All;
                case "annotation": return XsdElement.Annotation;
                case "any": return XsdElement.Any;
                case "anyattribute": return XsdElement.AnyAttribute;
                case "appinfo": return XsdElement.AppInfo;
                case "attribute": return XsdElement.Attribute;
                case "attributegroup": return XsdElement.AttributeGroup;
                case "choice": return XsdElement.Choice;
                case "complexcontent": return XsdElement.ComplexContent;
                case "complextype": return XsdElement.ComplexType;
                case "documentation": return XsdElement.Documentation;
                case "element": return XsdElement.Element;
                case "extension": return XsdElement.Extension;
                case "field": return XsdElement.Field;
                case "group": return XsdElement.Group;
                case "import": return XsdElement.Import;
                case "include": return XsdElement.Include;
                case "key": return XsdElement.Key;
                case "keyref": return XsdElement.KeyRef;
                case "list": return XsdElement.List;
                case "notation": return XsdElement.Notation;
                case "redefine": return XsdElement.Redefine;
                case "restriction": return XsdElement.Restriction;
                case "schema": return XsdElement.Schema;
                case "selector": return XsdElement.Selector;
                case "sequence": return XsdElement.Sequence;
                case "simplecontent": return XsdElement.SimpleContent;
                case "simpletype": return XsdElement.SimpleType;
                case "union": return XsdElement.Union;
                case "unique": return XsdElement.Unique;
                //facets
                case "enumeration": return XsdElement.Enumeration;
                case "fractiondigits": return XsdElement.FractionDigits;
                case "length": return XsdElement.Length;
                case "maxexclusive": return XsdElement.MaxExclusive;
                case "maxinclusive": return XsdElement.MaxInclusive;
                case "maxlength": return XsdElement.MaxLength;
                case "minexclusive": return XsdElement.MinExclusive;
                case "mininclusive": return XsdElement.MinInclusive;
                case "minlength": return XsdElement.MinLength;
                case "pattern": return XsdElement.Pattern;
                case "totaldigits": return XsdElement.TotalDigits;
                case "whitespace": return XsdElement.WhiteSpace;
                // Any unlisted name falls back here instead of throwing; a prefixed name such as
                // "xs:element" stays "xs:element" after lowering, matches no label and lands here
                // as well.
                default: return XsdElement.AnyWellFormedXml;
            }
        }

        /// <summary>
        /// Reverse of GetElementType for every label it matches; for example
        /// GetElementType("WHITESPACE") gives WhiteSpace, which maps back to "whiteSpace".
        /// </summary>
        public static string GetElementName(XsdElement elementType)
        {
            switch (elementType)
            {
                // AnyWellFormedXml has no element name, so it yields an empty string, the same
                // result as the fallback after the switch.
                case XsdElement.AnyWellFormedXml: return "";
                case XsdElement.All: return "all";
                case XsdElement.Annotation: return "annotation";
                case XsdElement.Any: return "any";
                case XsdElement.AnyAttribute: return "anyAttribute";
                // Kept lowercase because XSD itself spells this element appinfo, unlike
                // camel-cased names such as anyAttribute; keyref below follows the same rule.
                case XsdElement.AppInfo: return "appinfo";
                case XsdElement.Attribute: return "attribute";
                case XsdElement.AttributeGroup: return "attributeGroup";
                case XsdElement.Choice: return "choice";
                case XsdElement.ComplexContent: return "complexContent";
                case XsdElement.ComplexType: return "complexType";
                case XsdElement.Documentation: return "documentation";
                case XsdElement.Element: return "element";
                case XsdElement.Extension: return "extension";
                case XsdElement.Field: return "field";
                case XsdElement.Group: return "group";
                case XsdElement.Import: return "import";
                case XsdElement.Include: return "include";
                case XsdElement.Key: return "key";
                case XsdElement.KeyRef: return "keyref";
                case XsdElement.List: return "list";
                case XsdElement.Notation: return "notation";
                case XsdElement.Redefine: return "redefine";
                case XsdElement.Restriction: return "restriction";
                case XsdElement.Schema: return "schema";
                case XsdElement.Selector: return "selector";
                case XsdElement.Sequence: return "sequence";
                case XsdElement.SimpleContent: return "simpleContent";
                case XsdElement.SimpleType: return "simpleType";
                case XsdElement.Union: return "union";
                case XsdElement.Unique: return "unique";
                //facets
                case XsdElement.Enumeration: return "enumeration";
                case XsdElement.FractionDigits: return "fractionDigits";
                case XsdElement.Length: return "length";
                case XsdElement.MaxExclusive: return "maxExclusive";
                case XsdElement.MaxInclusive: return "maxInclusive";
                case XsdElement.MaxLength: return "maxLength";
                case XsdElement.MinExclusive: return "minExclusive";
                case XsdElement.MinInclusive: return "minInclusive";
                case XsdElement.MinLength: return "minLength";
                case XsdElement.Pattern: return "pattern";
                case XsdElement.TotalDigits: return "totalDigits";
                case XsdElement.WhiteSpace: return "whiteSpace";

            }
            // Reached by any enum value without a case, such as an integer cast to XsdElement
            // outside its defined members; it returns an empty string rather than throwing.
            return "";
        }

    }
}
