/*
 * Extends the XML model with schema authoring: one factory per XSD element kind returns a
 * BigXmlNode, and query members list the schema's named definitions and the built-in data types.
 * Structural factories take the element's own XSD attributes, usually followed by an enumerable of
 * extra IBigXmlAttribute values and a nullable XsdElement parent. The facet factories take only a
 * value string. Each named-definition kind has both a ListNamedX method returning nodes and a
 * NamedX property returning strings. CheckXsd and XsPrefix complete the schema-specific surface.
 */
using System.Collections.Generic;
using System.ComponentModel;

using XmlStudio.DataLayer;

namespace XmlStudio.Interfaces {
    /// <summary>
    /// IXmlModel already extends INotifyPropertyChanged, so listing it again adds no members. Every
    /// IXmlModel member, including its events and undo support, is part of this contract.
    /// </summary>
    public interface IXsdModel : IXmlModel, INotifyPropertyChanged {
        void CheckXsd();

        BigXmlNode CreateXsdElement(string name);

        /// <summary>
        /// Here maxOccurs and minOccurs are int?, whereas Any, Choice, Group, Sequence and Element
        /// take them as strings, which can also hold the XSD value unbounded.
        /// </summary>
        BigXmlNode CreateElementAll(string id, int? maxOccurs, int? minOccurs, IEnumerable<IBigXmlAttribute> additionalAttributes, XsdElement? parent);

        BigXmlNode CreateElementAnnotation(string id, IEnumerable<IBigXmlAttribute> additionalAttributes, XsdElement? parent);

        BigXmlNode CreateElementAny(string id, string maxOccurs, string minOccurs, string @namespace, ProcessContents? processContents, IEnumerable<IBigXmlAttribute> additionalAttributes, XsdElement? parent);

        BigXmlNode CreateElementAnyAttribute(string id, string @namespace, ProcessContents? processContents, IEnumerable<IBigXmlAttribute> additionalAttributes, XsdElement? parent);
        /// <summary>
        /// AppInfo and, below, Documentation take no additionalAttributes; only their source (and
        /// lang) plus the parent.
        /// </summary>
        BigXmlNode CreateElementAppInfo(string source, XsdElement? parent);

        /// <summary>
        /// Form?, Use? and bool? give these parameters a no-value state, as null does for the
        /// string parameters.
        /// </summary>
        BigXmlNode CreateElementAttribute(string @default, string @fixed, Form? form, string id, string name, string @ref, string type, Use? use, IEnumerable<IBigXmlAttribute> additionalAttributes, XsdElement? parent);

        BigXmlNode CreateElementAttributeGroup(string id, string name, string @ref, IEnumerable<IBigXmlAttribute> additionalAttributes, XsdElement? parent);

        BigXmlNode CreateElementChoice(string id, string maxOccurs, string minOccurs, IEnumerable<IBigXmlAttribute> additionalAttributes, XsdElement? parent);

        BigXmlNode CreateElementComplexContent(string id, bool? mixed, IEnumerable<IBigXmlAttribute> additionalAttributes, XsdElement? parent);

        BigXmlNode CreateElementComplexType(string id, string name, bool? @abstract, bool? mixed, string block, string final, IEnumerable<IBigXmlAttribute> additionalAttributes, XsdElement? parent);

        BigXmlNode CreateElementDocumentation(string source, string lang, XsdElement? parent);

        /// <summary>
        /// The widest factory: sixteen parameters, covering the xs:element attributes from id
        /// through final and then the shared additionalAttributes and parent.
        /// </summary>
        BigXmlNode CreateElementElement(string id, string name, string @ref, string type, string substitutionGroup, string @default, string @fixed, Form? form, string maxOccurs, string minOccurs, bool? nillable, bool? @abstract, string block, string final, IEnumerable<IBigXmlAttribute> additionalAttributes, XsdElement? parent);
        BigXmlNode CreateElementExtension(string id, string @base, IEnumerable<IBigXmlAttribute> additionalAttributes, XsdElement? parent);

        BigXmlNode CreateElementField(string id, string xpath, IEnumerable<IBigXmlAttribute> additionalAttributes, XsdElement? parent);
        BigXmlNode CreateElementGroup(string id, string name, string @ref, string maxOccurs, string minOccurs, IEnumerable<IBigXmlAttribute> additionalAttributes, XsdElement? parent);

        BigXmlNode CreateElementImport(string id, string @namespace, string schemaLocation, IEnumerable<IBigXmlAttribute> additionalAttributes, XsdElement? parent);

        BigXmlNode CreateElementInclude(string id, string schemaLocation, IEnumerable<IBigXmlAttribute> additionalAttributes, XsdElement? parent);

        BigXmlNode CreateElementKey(string id, string name, IEnumerable<IBigXmlAttribute> additionalAttributes, XsdElement? parent);

        BigXmlNode CreateElementKeyRef(string id, string name, string refer, IEnumerable<IBigXmlAttribute> additionalAttributes, XsdElement? parent);

        BigXmlNode CreateElementList(string id, string itemType, IEnumerable<IBigXmlAttribute> additionalAttributes, XsdElement? parent);

        BigXmlNode CreateElementNotation(string id, string name, string @public, string system, IEnumerable<IBigXmlAttribute> additionalAttributes, XsdElement? parent);

        BigXmlNode CreateElementRedefine(string id, string schemaLocation, IEnumerable<IBigXmlAttribute> additionalAttributes, XsdElement? parent);

        BigXmlNode CreateElementRestriction(string id, string @base, IEnumerable<IBigXmlAttribute> additionalAttributes, XsdElement? parent);
        /// <summary>
        /// The schema root factory still takes a parent argument like the others. Its form defaults
        /// use the same Form? type as CreateElementAttribute and CreateElementElement.
        /// </summary>
        BigXmlNode CreateElementSchema(string id, Form? attributeFormDefault, Form? elementFormDefault, string blockDefault, string finalDefault, string targetNamespace, string version, string xmlns, IEnumerable<IBigXmlAttribute> additionalAttributes, XsdElement? parent);

        BigXmlNode CreateElementSelector(string id, string xpath, IEnumerable<IBigXmlAttribute> additionalAttributes, XsdElement? parent);

        BigXmlNode CreateElementSequence(string id, string maxOccurs, string minOccurs, IEnumerable<IBigXmlAttribute> additionalAttributes, XsdElement? parent);

        BigXmlNode CreateElementSimpleContent(string id, IEnumerable<IBigXmlAttribute> additionalAttributes, XsdElement? parent);

        BigXmlNode CreateElementSimpleType(string id, string name, IEnumerable<IBigXmlAttribute> additionalAttributes, XsdElement? parent);

        BigXmlNode CreateElementUnion(string id, string memberTypes, IEnumerable<IBigXmlAttribute> additionalAttributes, XsdElement? parent);

        BigXmlNode CreateElementUnique(string id, string name, IEnumerable<IBigXmlAttribute> additionalAttributes, XsdElement? parent);

        /// <summary>
        /// Facet factories take the facet value as a string, whatever its XSD type, with no id,
        /// extra attributes or parent. These twelve match the twelve XsdFacet members.
        /// </summary>
        BigXmlNode CreateElementEnumeration(string value);

        BigXmlNode CreateElementFractionDigits(string value);

        BigXmlNode CreateElementLength(string value);

        BigXmlNode CreateElementMaxExclusive(string value);

        BigXmlNode CreateElementMaxInclusive(string value);

        BigXmlNode CreateElementMaxLength(string value);

        BigXmlNode CreateElementMinExclusive(string value);

        BigXmlNode CreateElementMinInclusive(string value);

        BigXmlNode CreateElementMinLength(string value);

        BigXmlNode CreateElementPattern(string value);

        BigXmlNode CreateElementTotalDigits(string value);

        BigXmlNode CreateElementWhiteSpace(string value);

        /// <summary>
        /// Returns XsdBuiltInDataType values rather than nodes, since XSD built-in types are not
        /// declared in a schema document.
        /// </summary>
        IEnumerable<XsdBuiltInDataType> ListBuiltInDataTypes();

        /// <summary>
        /// Each ListNamedX method here has a NamedX string property below for the same kind of
        /// definition, eight pairs in all.
        /// </summary>
        IEnumerable<BigXmlNode> ListNamedAttributes();

        IEnumerable<BigXmlNode> ListNamedSimpleTypes();

        IEnumerable<BigXmlNode> ListNamedComplexTypes();

        IEnumerable<BigXmlNode> ListNamedAttributeGroups();

        IEnumerable<BigXmlNode> ListNamedGroups();

        IEnumerable<BigXmlNode> ListNamedElements();

        IEnumerable<BigXmlNode> ListNamedKeyElements();

        IEnumerable<BigXmlNode> ListNamedUniqueElements();

        /// <summary>
        /// Property counterparts of the ListNamed methods, giving names as strings instead of
        /// nodes.
        /// </summary>
        IEnumerable<string> NamedAttributes { get; }

        IEnumerable<string> NamedSimpleTypes { get; }

        IEnumerable<string> NamedComplexTypes { get; }

        IEnumerable<string> NamedAttributeGroups { get; }

        IEnumerable<string> NamedGroups { get; }

        IEnumerable<string> NamedElements { get; }

        IEnumerable<string> NamedKeyElements { get; }

        IEnumerable<string> NamedUniqueElements { get; }

        string XsPrefix { get; }
    }
}
