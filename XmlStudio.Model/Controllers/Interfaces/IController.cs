/*
 * Declares the operations a controller offers over an XML or XSD model and a view. These cover DTD
 * and XSD validation, opening and saving files, expanding and collapsing a tree of BigXmlNode,
 * editing elements, attributes and text nodes, undo and redo, and building XSD elements through
 * typed factory methods. The model and the view are handed in through SetModel and SetView, so one
 * implementation can be driven against either model kind. Nearly every editing member takes or
 * returns BigXmlNode, so callers work on the model's own tree nodes rather than on raw XmlNode
 * objects.
 */
using System.Collections.Generic;
using System.Linq;

using XmlStudio.Interfaces;
using XmlStudio.DataLayer;

using XmlStudio.Exceptions;
using XmlStudio.Enums;


namespace XmlStudio.Controllers.Interfaces
{
    public interface IController
    {
        #region Schema

        /// <summary>
        /// Returns void, so this call hands back no validation result; CancelValidateXsd is its
        /// paired stop operation.
        /// </summary>
        void ValidateXsdAsync();

        void CancelValidateXsd();

        #endregion

        #region DTD

        /// <summary>
        /// Async form of DTD validation; like ValidateXsdAsync it returns void and has
        /// CancelValidateDtd as its paired stop call.
        /// </summary>
        void ValidateDtdAsync();

        /// <summary>
        /// Synchronous form of the same check; it also returns void, so any outcome has to reach
        /// the caller by some other path than a return value.
        /// </summary>
        void ValidateDtd();

        void CancelValidateDtd();

        #endregion

        /**
         * Set a document type for the model
         */
        void SetDocumentType(string rootElementName, string publicId, string systemId, string internalSubset);

        /**
         * Remove document type from the model
         */
        void RemoveDocumentType();

        /// <summary>
        /// Two overloads take either an IXmlModel or an IXsdModel; C# picks one by the static type
        /// of the argument, so a variable typed as the wrong interface selects the other overload
        /// or fails to compile.
        /// </summary>
        void SetModel(IXmlModel model);

        void SetModel(IXsdModel model);

        void SetView(IXmlView view);

        /// <summary>
        /// Process a request for opening new Xml file.
        /// </summary>
        /// <param name="path">The path to the Xml file.</param>
        /// <returns>Returns true if the process was successful or false otherwise.</returns>
        bool OpenXmlFile(string path);
        /// <summary>
        /// Same shape as OpenXmlFile: a file path in, a bool success flag out.
        /// </summary>
        bool OpenXsdFile(string path);

        /// <summary>
        /// Process a request for getting the root element.
        /// </summary>
        /// <returns>The root element.</returns>
        BigXmlNode GetRootElement();

        /**
         * Perform expand action on a certain node.
         * When expand with a subtree the subtree is expanded only if it is the node at __range__ index. 
         * Otherwise only the child node itself is expanded
         */
        void ExpandNode(BigXmlNode node, string range = "", bool withSubtree = false);

        /**
         * Expand all of the nodes of the model that has subtrees that are not expanded completely
         */
        void ExpandAll();

        /// <summary>
        /// Collapse the subtree starting at the specified node.
        /// </summary>
        /// <param name="node">The starting node.</param>
        void CollapseNode(BigXmlNode node);

        /// <summary>
        /// Checks if the xpath is correct xpath expression and returns the nodes that satisfy it.
        /// </summary>
        /// <param name="xpath">The string with the xpath expression.</param>
        /// <returns>The satisfied nodes.</returns>
        IEnumerable<BigXmlNode> SelectNodes(string xpath);

        /** 
         * These are the operations with elements visualization
         */
        #region Operations with Xml elements
        /**
         * "Rename" the selected element.
         */
        void RenameElement(BigXmlNode node, string name);

        /// <summary>
        /// Namespace-aware overload; the name arrives as local name, namespace URI and prefix in
        /// that order, not as one qualified string.
        /// </summary>
        void RenameElement(BigXmlNode node, string localName, string namespaceUri, string prefix);

        /**
         * Perform "undo" action.
         */
        void Undo();

        /**
         * Perform "redo" action.
         */
        void Redo();

        /**
         * Perform "save" action.
         */
        void Save();
        /// <summary>
        /// Overload that takes an explicit target path, unlike the parameterless Save above.
        /// </summary>
        void Save(string path);

        /**
         * Adds a new attribute for the selected elemet.
         */
        void AddAttribute(BigXmlNode node, string name, string value);

        /// <summary>
        /// Namespace-aware form of AddAttribute; the order here is prefix, localName, namespaceUri,
        /// which differs from the RenameElement overload's localName, namespaceUri, prefix, so
        /// positional string arguments are easy to swap by mistake.
        /// </summary>
        void AddAttribute(BigXmlNode node, string prefix, string localName, string namespaceUri, string value);

        /**
         * Removes an attribute from the selected element.
         */
        void RemoveAttribute(BigXmlNode node, string name);

        /// <summary>
        /// Identifies the attribute by prefix, local name and namespace URI, in the same order as
        /// the AddAttribute overload above.
        /// </summary>
        void RemoveAttribute(BigXmlNode node, string prefix, string localName, string namespaceUri);

        /// <summary>
        /// Takes the whole attribute set as a dictionary keyed by string, the same shape as the
        /// Dictionary&lt;string, IBigXmlAttribute&gt; that BigXmlNode keeps internally.
        /// </summary>
        void UpdateAttributes(BigXmlNode node, IDictionary<string, IBigXmlAttribute> attributes);

        /// <summary>
        /// Returns the document's XML as a single string.
        /// </summary>
        string GetRawXml();

        /// <summary>
        /// The new element's position among parentNode's children is given by InsertMode relative
        /// to refChild; the attributes come as a string-keyed dictionary, as in UpdateAttributes.
        /// </summary>
        void AddChildElement(BigXmlNode parentNode, string prefix, string namespaceURI, string localName, IDictionary<string, IBigXmlAttribute> attributes, InsertMode mode, BigXmlNode refChild);

        /// <summary>
        /// Text counterpart of AddChildElement, placed by the same InsertMode and reference-node
        /// pair.
        /// </summary>
        void AddChildTextNode(BigXmlNode parentNode, string text, InsertMode mode, BigXmlNode refChild);

        /// <summary>
        /// Three overloads create the document root: from one name, from a prefix, local name and
        /// namespace triple, or from that triple plus initial attributes.
        /// </summary>
        void CreateRootElement(string name);

        void CreateRootElement(string prefix, string localName, string namespaceUri);

        /// <summary>
        /// Attributes here are a plain sequence, whereas AddChildElement and UpdateAttributes take
        /// a string-keyed dictionary.
        /// </summary>
        void CreateRootElement(string prefix, string localName, string namespaceURI, IEnumerable<IBigXmlAttribute> attributes);

        /// <summary>
        /// The CreateElement and CreateTextNode members return the BigXmlNode they build, while the
        /// Add and CreateRootElement members return void.
        /// </summary>
        BigXmlNode CreateElement(string prefix, string localName, string namespaceURI);

        BigXmlNode CreateElement(string name);

        BigXmlNode CreateTextNode(string text);

        /// <summary>
        /// The flag says whether the removal takes the node's subtree with it.
        /// </summary>
        void RemoveNode(BigXmlNode nodeToRemove, bool removeSubtree);

        /// <summary>
        /// The new position is given as the node that should precede nodeToMove, not as an index.
        /// </summary>
        void ChangeNodeOrder(BigXmlNode nodeToMove, BigXmlNode previousSibling);

        void ModifyTextNode(BigXmlNode node, string text);

        /// <summary>
        /// Move and copy use the same placement arguments as AddChildElement: a target parent, an
        /// InsertMode and a reference node.
        /// </summary>
        void MoveSubtree(BigXmlNode subtreeToMove, BigXmlNode newParent, InsertMode insertMode, BigXmlNode referenceNode);

        void CopySubtree(BigXmlNode subtreeToCopy, BigXmlNode destination, InsertMode insertMode, BigXmlNode referenceNode);

        #endregion

        void CheckXsd();

        #region Operations with Xsd elements

        /// <summary>
        /// Creates an XSD element from a plain name; the typed factories that follow take the
        /// attributes of each XSD element kind as separate parameters.
        /// </summary>
        BigXmlNode CreateXsdElement(string name);
        /// <summary>
        /// Occurrence bounds are int? here but strings in CreateElementAny, CreateElementChoice,
        /// CreateElementGroup, CreateElementSequence and CreateElementElement; parent is a nullable
        /// XsdElement value rather than a BigXmlNode.
        /// </summary>
        BigXmlNode CreateElementAll(string id, int? maxOccurs, int? minOccurs, IEnumerable<IBigXmlAttribute> additionalAttributes, XsdElement? parent);
        BigXmlNode CreateElementAnnotation(string id, IEnumerable<IBigXmlAttribute> additionalAttributes, XsdElement? parent);
        BigXmlNode CreateElementAny(string id, string maxOccurs, string minOccurs, string @namespace, ProcessContents? processContents, IEnumerable<IBigXmlAttribute> additionalAttributes, XsdElement? parent);
        BigXmlNode CreateElementAnyAttribute(string id, string @namespace, ProcessContents? processContents, IEnumerable<IBigXmlAttribute> additionalAttributes, XsdElement? parent);
        BigXmlNode CreateElementAppInfo(string source, XsdElement? parent);
        /// <summary>
        /// Form? and Use? are the enums from the DataLayer namespace; being nullable, they let a
        /// caller pass no value at all.
        /// </summary>
        BigXmlNode CreateElementAttribute(string @default, string @fixed, Form? form, string id, string name, string @ref, string type, Use? use, IEnumerable<IBigXmlAttribute> additionalAttributes, XsdElement? parent);
        BigXmlNode CreateElementAttributeGroup(string id, string name, string @ref, IEnumerable<IBigXmlAttribute> additionalAttributes, XsdElement? parent);
        BigXmlNode CreateElementChoice(string id, string maxOccurs, string minOccurs, IEnumerable<IBigXmlAttribute> additionalAttributes, XsdElement? parent);
        BigXmlNode CreateElementComplexContent(string id, bool? mixed, IEnumerable<IBigXmlAttribute> additionalAttributes, XsdElement? parent);
        BigXmlNode CreateElementComplexType(string id, string name, bool? @abstract, bool? mixed, string block, string final, IEnumerable<IBigXmlAttribute> additionalAttributes, XsdElement? parent);
        BigXmlNode CreateElementDocumentation(string source, string lang, XsdElement? parent);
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
        /// The schema factory takes attributeFormDefault and elementFormDefault as Form? values,
        /// while blockDefault, finalDefault, version and xmlns are plain strings.
        /// </summary>
        BigXmlNode CreateElementSchema(string id, Form? attributeFormDefault, Form? elementFormDefault, string blockDefault, string finalDefault, string targetNamespace, string version, string xmlns, IEnumerable<IBigXmlAttribute> additionalAttributes, XsdElement? parent);
        BigXmlNode CreateElementSelector(string id, string xpath, IEnumerable<IBigXmlAttribute> additionalAttributes, XsdElement? parent);
        BigXmlNode CreateElementSequence(string id, string maxOccurs, string minOccurs, IEnumerable<IBigXmlAttribute> additionalAttributes, XsdElement? parent);
        BigXmlNode CreateElementSimpleContent(string id, IEnumerable<IBigXmlAttribute> additionalAttributes, XsdElement? parent);
        BigXmlNode CreateElementSimpleType(string id, string name, IEnumerable<IBigXmlAttribute> additionalAttributes, XsdElement? parent);
        BigXmlNode CreateElementUnion(string id, string memberTypes, IEnumerable<IBigXmlAttribute> additionalAttributes, XsdElement? parent);
        BigXmlNode CreateElementUnique(string id, string name, IEnumerable<IBigXmlAttribute> additionalAttributes, XsdElement? parent);
        /// <summary>
        /// The facet factories from here to CreateElementWhiteSpace take only a value string, with
        /// no id, parent or additional attributes.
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

        #endregion
    }
}
