using System;
using System.Collections.Generic;

using XmlStudio.Controllers.Interfaces;
using XmlStudio.DataLayer;
using XmlStudio.Enums;
using XmlStudio.Interfaces;
using GuiLabs.Undo;

namespace XmlStudio.Controllers
{
    /// <summary>
    /// Class implements (connects) Controller Interface for View. It uses IXmlModel to provide functions.
    /// </summary>
    class Controller : IController
    {
        IXmlModel xmlModel = null;
        IXsdModel xsdModel = null;
        IXmlView view = null;

        #region Constructors

        /// <summary>
        /// XML mode. xsdModel stays null, so the XSD-only members below need the other constructor
        /// or SetModel(IXsdModel).
        /// </summary>
        public Controller(IXmlModel model, IXmlView view)
        {
            this.xmlModel = model;
            this.view = view;
        }

        /// <summary>
        /// The same object serves as both models, so every IXmlModel call also works in XSD mode.
        /// </summary>
        public Controller(IXsdModel model, IXmlView view)
        {
            this.xsdModel = model;
            // xmlModel has to be set as well, because general operations such as open, save, undo
            // and edit all go through xmlModel.
            this.xmlModel = model;
            this.view = view;
        }

        #endregion

        #region IController Members
        /// <summary>
        /// Validates DTD.
        /// </summary>
        public void ValidateDtd()
        {
            xmlModel.ValidateDtd();
        }
        /// <summary>
        /// Asynchronizes XSD validation procces.
        /// </summary>
        public void ValidateXsdAsync()
        {
            xmlModel.ValidateXsdAsync();
        }
        /// <summary>
        /// Cancels XSD validation.
        /// </summary>
        public void CancelValidateXsd()
        {
            xmlModel.CancelValidateXsd();
        }
        /// <summary>
        /// Asynchronizes DTD validation process.
        /// </summary>
        public void ValidateDtdAsync()
        {
            xmlModel.ValidateDtdAsync();
        }
        /// <summary>
        /// Cancels DTD validation.
        /// </summary>
        public void CancelValidateDtd()
        {
            xmlModel.CancelValidateDtd();
        }

        /// <summary>
        /// Sets DOM document type to DTD or Xml Schema.
        /// </summary>
        /// <param name="rootElementName">Name of the root element node to set.</param>
        /// <param name="publicId">Public identifier of the entity</param>
        /// <param name="systemId">System identifier of the entity</param>
        /// <param name="internalSubset">Internal subset.</param>
        public void SetDocumentType(string rootElementName, string publicId, string systemId, string internalSubset)
        {
            xmlModel.SetDocumentType(rootElementName, publicId, systemId, internalSubset);
        }
        /// <summary>
        /// Removes DTD or Xml Schema document type.
        /// </summary>
        public void RemoveDocumentType()
        {
            xmlModel.RemoveDocumentType();
        }

        /// <summary>
        /// Attaches controller to new Xml model.
        /// </summary>
        /// <param name="model">New Xml model.</param>
        public void SetModel(IXmlModel model)
        {
            this.xmlModel = model;
            this.xsdModel = model as IXsdModel;
        }

        /// <summary>
        /// Attaches controller to new XSD model.
        /// </summary>
        /// <param name="model">New XSD model.</param>
        public void SetModel(IXsdModel model)
        {
            this.xsdModel = model;
            // Both fields are replaced together so the two references never point to different
            // models.
            this.xmlModel = model;
        }

        /// <summary>
        /// Attaches controller to new Xml view.
        /// </summary>
        /// <param name="view">New Xml view.</param>
        public void SetView(IXmlView view)
        {
            this.view = view;
        }

        /// <summary>
        /// Opens, validates and loads Xml document.
        /// </summary>
        /// <param name="path">Path to opened Xml file.</param>
        /// <returns>True, if the type of the file is Xsd. </returns>
        public bool OpenXmlFile(string path)
        {
            // In XSD mode the file is not opened here. The view rebuilds itself in XML mode with
            // the path, and true tells the caller that the mode switch took over the open.
            if (this.xmlModel is IXsdModel)
            {
                // if model was Xsd model, we need to go to Xml mode 
                view.InitXmlMode(path);
                return true;
            }
            
            this.xmlModel.Open(path);
            // The returned node is discarded. The call is made only for its effect on the model
            // after loading.
            this.GetRootElement();

            return false;
        }

        /// <summary>
        /// Opens, validates and loads XSD document
        /// </summary>
        /// <param name="path">Path to opened Xsd file.</param>
        /// <returns>True, if the type fo the file is Xml.</returns>
        public bool OpenXsdFile(string path)
        {
            // A null xsdModel means XML mode. The view switches to XSD mode and opens the path
            // itself, and true signals that the switch happened.
            if (xsdModel == null)
            {
                // if model was initialized as Xml model we must change to Xsd mode
                view.InitXsdMode(path);
                return true;
            }

            // proceed the normal way
            this.xsdModel.Open(path);
            this.GetRootElement();

            return false;
        }

        /// <summary>
        /// Gets the root element of document, loads all subtrees of all nodes (handles Xsd and Xml differently)
        /// </summary>
        /// <returns>Element of root node in BigXmlNode form.</returns>
        public BigXmlNode GetRootElement()
        {
            return this.xmlModel.GetRootElement();
        }

        /// <summary>
        /// Expands nodes using range to recognize node string identifier. Alters IsExanded property.
        /// </summary>
        /// <param name="node">Starting node object.</param>
        /// <param name="range">The range of nodes, which should be expanded.</param>
        /// <param name="withSubtree">Should subtree be expanded.</param>
        public void ExpandNode(BigXmlNode node, string range = "", bool withSubtree = false)
        {
            // An empty range and false are the defaults, so a plain call passes them on unchanged.
            xmlModel.ExpandNode(node, range, withSubtree);
        }
        /// <summary>
        /// Expands all the nodes. (called by ExpandAll ToolStripButton.)
        /// </summary>
        public void ExpandAll()
        {
            xmlModel.ExpandAll();
        }

        /// <summary>
        /// Collapses node.
        /// </summary>
        /// <param name="node">Staring node</param>
        public void CollapseNode(BigXmlNode node)
        {
            xmlModel.CollapseNode(node);
        }

        /// <summary>
        /// Selects all nodes meeting x-path expression.
        /// </summary>
        /// <param name="xpath">Selecting expression</param>
        /// <returns>Nodes list to select</returns>
        public IEnumerable<BigXmlNode> SelectNodes(string xpath)
        {
            return xmlModel.SelectNodes(xpath);
        }

        /// <summary>
        /// Renames node element with 'name' string.
        /// </summary>
        /// <param name="node">Node element to rename.</param>
        /// <param name="name">New name.</param>
        public void RenameElement(BigXmlNode node, string name)
        {
            xmlModel.RenameElement(node, name);
        }
        /// <summary>
        /// Renames node element with given localName, with namespace and prefix.
        /// </summary>
        /// <param name="node">Node element to rename.</param>
        /// <param name="localName">New name of element.</param>
        /// <param name="namespaceUri">Namespace of element.</param>
        /// <param name="prefix">Prefix of element.</param>
        public void RenameElement(BigXmlNode node, string localName, string namespaceUri, string prefix)
        {
            xmlModel.RenameElement(node, localName, namespaceUri, prefix);
        }

        /// <summary>
        /// Removes a node with all it's subtree (if worthSubtree param is true)
        /// </summary>
        /// <param name="nodeToRemove">Node element to remove.</param>
        /// <param name="removeSubtree">Determins if removing node with the subtree.</param>
        public void RemoveNode(BigXmlNode nodeToRemove, bool removeSubtree)
        {
            xmlModel.RemoveNode(nodeToRemove, removeSubtree);
        }

        /// <summary>
        /// Changes the order of nodes in the model.
        /// </summary>
        /// <param name="nodeToMove">Node to move.</param>
        /// <param name="previousSibling">The sibling parent to the new node. If null, node moves as first, otherwise after given node.</param>
        public void ChangeNodeOrder(BigXmlNode nodeToMove, BigXmlNode previousSibling)
        {
            xmlModel.ChangeNodeOrder(nodeToMove, previousSibling);
        }

        /// <summary>
        /// Modify's node text property.
        /// </summary>
        /// <param name="node">Text element to modify.</param>
        /// <param name="text">New text.</param>
        public void ModifyTextNode(BigXmlNode node, string text)
        {
            xmlModel.ModifyTextNode(node, text);
        }

        /// <summary>
        /// Undoes last action taken by the user.
        /// </summary>
        public void Undo()
        {
            xmlModel.Undo();
        }
        
        /// <summary>
        /// Redoes last action taken by the user.
        /// </summary>
        public void Redo()
        {
            xmlModel.Redo();
        }
        
        /// <summary>
        /// Saves.. Well. It saves the document.
        /// </summary>
        public void Save()
        {
            // The view may be absent, so the progress bar is only shown when a view is attached.
            // Saving goes ahead either way.
            if (this.view != null)
            {
                view.SetProgressBarVisibility(true);
            }
            // The true argument is passed the same way in both Save overloads.
            xmlModel.Save(true);
        }

        /// <summary>
        /// Saves document under new file name
        /// </summary>
        /// <param name="path">Name of the new file.</param>
        public void Save(string path)
        {
            if (this.view != null)
            {
                view.SetProgressBarVisibility(true);
            }
            xmlModel.Save(path, true);
        }

        /// <summary>
        /// Adds attribute to the node with a given name. Value is an empty string by default.
        /// </summary>
        /// <param name="node">Element node to whom attribute is added.</param>
        /// <param name="name">Name of the attribute.</param>
        /// <param name="value">Value of the attribute - an empty stirng by default.</param>
        public void AddAttribute(BigXmlNode node, string name, string value)
        {
            xmlModel.AddAttribute(node, name, value);
        }
        
        /// <summary>
        /// Adds attribute to the node with a given name, localName, prefix and namespaceUri. Value is an empty string by default.
        /// </summary>
        /// <param name="node">Element node, to whom attribute is added.</param>
        /// <param name="prefix">Prefix of the attribute.</param>
        /// <param name="localName">Name of the attribute.</param>
        /// <param name="namespaceUri">Namespace of the attribute.</param>
        /// <param name="value">Value of the attribute, an empty strign by default.</param>
        public void AddAttribute(BigXmlNode node, string prefix, string localName, string namespaceUri, string value)
        {
            xmlModel.AddAttribute(node, prefix, localName, namespaceUri, value);
        }

        /// <summary>
        /// Removes attribute from the element with the given name.
        /// </summary>
        /// <param name="node">Element node, from which the attribute is being removed.</param>
        /// <param name="name">Name of the attribute to remove.</param>
        public void RemoveAttribute(BigXmlNode node, string name)
        {
            xmlModel.RemoveAttribute(node, name);
        }
        
        /// <summary>
        /// Removes attribute from the element with the given localName and namespaceUri.
        /// </summary>
        /// <param name="node">Element node, from which the attribute is being removed.</param>
        /// <param name="prefix">Prefix of the attribute to remove.</param>
        /// <param name="localName">Name of the attribute to remove.</param>
        /// <param name="namespaceUri">URI of the attribute to remove.</param>
        public void RemoveAttribute(BigXmlNode node, string prefix, string localName, string namespaceUri)
        {
            xmlModel.RemoveAttribute(node, prefix, localName, namespaceUri);
        }


        /// <summary>
        /// Updates attributes.
        /// </summary>
        /// <param name="node">Node with attributes to update.</param>
        /// <param name="attributes">BigXmlAttributes collection to update.</param>
        public void UpdateAttributes(BigXmlNode node, IDictionary<string, IBigXmlAttribute> attributes)
        {
            xmlModel.UpdateAttributes(node, attributes);


        }

        /// <summary>
        /// Gets the raw string of the saved xml.
        /// </summary>
        /// <returns>String being the raw form of the open file.</returns>
        public string GetRawXml()
        {
           return xmlModel.GetRawXml();
        }
        
        /// <summary>
        /// Adds a child node to the given node.
        /// </summary>
        /// <param name="parentNode">Parent, to which the child is added.</param>
        /// <param name="prefix">Prefix of the new child.</param>
        /// <param name="namespaceURI">Namespace of the new child.</param>
        /// <param name="localName">Name of the new child.</param>
        /// <param name="attributes">Initial, optional attributes of the child element.</param>
        /// <param name="mode">InsertMode sign inforing the place, where the new child shoudl be added to, ie. AsChild, After, Before.</param>
        /// <param name="refChild">Reference node to add new element to,according to insert mode (e.g. After element).</param>
        public void AddChildElement(BigXmlNode parentNode, string prefix, string namespaceURI, string localName, IDictionary<string, IBigXmlAttribute> attributes, InsertMode mode, BigXmlNode refChild)
        {
            // Creating, inserting and setting attributes on the element run in one transaction.
            // They should then form one undo step, so the user never undoes into an element
            // without its attributes.
            using (ITransaction transaction = xmlModel.BeginTransaction())
            {
                // IsDelayed is set to false before any action is added to the transaction.
                transaction.IsDelayed = false;
                BigXmlNode node = xmlModel.CreateElement(prefix, localName, namespaceURI);
                xmlModel.AddChildNode(parentNode, node, mode, refChild);
                // Attributes are set only after the node has been added to its parent, so they
                // apply to a node that is already in the tree.
                xmlModel.UpdateAttributes(node, attributes);
            }
        }

        /// <summary>
        /// Adds text node to the parent node.
        /// </summary>
        /// <param name="parentNode">Parent node.</param>
        /// <param name="text">Text of the new node.</param>
        /// <param name="mode">Insert sign mode, like AsFirst, After, Before etc.</param>
        /// <param name="refChild">Reference child node, for AsFirst method.</param>
        public void AddChildTextNode(BigXmlNode parentNode, string text, InsertMode mode, BigXmlNode refChild)
        {
            // Creating and inserting the text node are grouped in one transaction, the same way as
            // for elements.
            using (ITransaction transaction = xmlModel.BeginTransaction())
            {
                transaction.IsDelayed = false;
                BigXmlNode node = xmlModel.CreateTextNode(text);
                xmlModel.AddChildNode(parentNode, node, mode, refChild);
            }
        }

        /// <summary>
        /// Creates the new root element to the empty document. If a root element was present, discards it.
        /// </summary>
        public void CreateRootElement(string name)
        {
            xmlModel.CreateRootElement(name);
        }
       
        /// <summary>
        /// Creates the new root element to the empty document. If a root element was present, discards it.
        /// </summary>
        public void CreateRootElement(string prefix, string localName, string namespaceUri)
        {
            xmlModel.CreateRootElement(prefix, localName, namespaceUri);
        }

        /// <summary>
        /// Creates the root and adds its attributes inside one transaction. The attributes must not
        /// be null, because they are enumerated.
        /// </summary>
        public void CreateRootElement(string prefix, string localName, string namespaceURI, IEnumerable<IBigXmlAttribute> attributes)
        {
            using (ITransaction transaction = xmlModel.BeginTransaction())
            {
                transaction.IsDelayed = false;
                BigXmlNode node = xmlModel.CreateRootElement(prefix, localName, namespaceURI);
                foreach (IBigXmlAttribute attribute in attributes)
                {
                    // Each attribute is added with its prefix, local name and namespace, so
                    // namespaced attributes keep their namespace.
                    xmlModel.AddAttribute(node, attribute.Prefix, attribute.LocalName, attribute.NamespaceURI, attribute.Value);
                }
            }
        }


        /// <summary>
        /// Creates a new element node.
        /// </summary>
        /// <param name="prefix">Prefix of the node.</param>
        /// <param name="localName">Name of the node.</param>
        /// <param name="namespaceURI">Namespace of the node.</param>
        /// <returns>Newly created node.</returns>
        public BigXmlNode CreateElement(string prefix, string localName, string namespaceURI)
        {
            return this.xmlModel.CreateElement(prefix, localName, namespaceURI);
        }

        /// <summary>
        /// Creates a new element node with a given name.
        /// </summary>
        /// <param name="name">String name of the new element.</param>
        /// <returns>Newly created node.</returns>
        public BigXmlNode CreateElement(string name)
        {
            return this.xmlModel.CreateElement(name);
        }

        /// <summary>
        /// Creates a new text node with a given string text.
        /// </summary>
        /// <param name="text">String text of the new text node to create.</param>
        /// <returns>Newly created text node.</returns>
        public BigXmlNode CreateTextNode(string text)
        {
            return this.xmlModel.CreateTextNode(text);
        }



        /// <summary>
        /// Moves a subtree of a node in the model.
        /// </summary>
        /// <param name="subtreeToMove">Node with its subtree to move.</param>
        /// <param name="newParent">New parent node.</param>
        /// <param name="insertMode">How the node should be added, ie. After, AsChild, Before.</param>
        /// <param name="referenceNode">Node to align new node to, useful for inserting After or Before a given node.</param>
        public void MoveSubtree(BigXmlNode subtreeToMove, BigXmlNode newParent, InsertMode insertMode, BigXmlNode referenceNode)
        {
            this.xmlModel.MoveSubtree(subtreeToMove, newParent, insertMode, referenceNode);
        }

        /// <summary>
        /// Copies subtree of a node.
        /// </summary>
        /// <param name="subtreeToCopy">Node to copy with the whole subtree.</param>
        /// <param name="destination">New destination parent of the node.</param>
        /// <param name="insertMode">How the node should be added, ie. After, AsChild, Before.</param>
        /// <param name="referenceNode">Node to align new node to, useful for inserting After or Before a given node.</param>
        public void CopySubtree(BigXmlNode subtreeToCopy, BigXmlNode destination, InsertMode insertMode, BigXmlNode referenceNode)
        {
            this.xmlModel.CopySubtree(subtreeToCopy, destination, insertMode, referenceNode);
        }


        
        /// <summary>
        /// This and all following XSD members call xsdModel directly. The controller must be in XSD
        /// mode, or the call fails on a null reference.
        /// </summary>
        public void CheckXsd()
        {
            xsdModel.CheckXsd();
        }

        public BigXmlNode CreateXsdElement(string name)
        {
            return xsdModel.CreateXsdElement(name);
        }
        #region Create Elements

        /// <summary>
        /// Occurrence bounds are given as nullable ints here, while Any, Choice, Group and Sequence
        /// take them as strings.
        /// </summary>
        public BigXmlNode CreateElementAll(string id, int? maxOccurs, int? minOccurs, IEnumerable<IBigXmlAttribute> additionalAttributes, XsdElement? parent)
        {
            return xsdModel.CreateElementAll(id, maxOccurs, minOccurs, additionalAttributes, parent);
        }

        public BigXmlNode CreateElementAnnotation(string id, IEnumerable<IBigXmlAttribute> additionalAttributes, XsdElement? parent)
        {
            return xsdModel.CreateElementAnnotation(id, additionalAttributes, parent);
        }

        /// <summary>
        /// The namespace and processContents values are passed through unchanged. A null
        /// processContents is forwarded as null.
        /// </summary>
        public BigXmlNode CreateElementAny(string id, string maxOccurs, string minOccurs, string @namespace, ProcessContents? processContents, IEnumerable<IBigXmlAttribute> additionalAttributes, XsdElement? parent)
        {
            return xsdModel.CreateElementAny(id, maxOccurs, minOccurs, @namespace, processContents, additionalAttributes, parent);
        }
     
        public BigXmlNode CreateElementAnyAttribute(string id, string @namespace, ProcessContents? processContents, IEnumerable<IBigXmlAttribute> additionalAttributes, XsdElement? parent)
        {
            return xsdModel.CreateElementAnyAttribute(id, @namespace, processContents, additionalAttributes, parent);
        }

        public BigXmlNode CreateElementAppInfo(string source, XsdElement? parent)
        {
            return xsdModel.CreateElementAppInfo(source, parent);
        }

        /// <summary>
        /// Parameters use @ prefixes where the attribute name is a C# keyword. The argument order
        /// must match the IXsdModel signature exactly, since many of the parameters are strings.
        /// </summary>
        public BigXmlNode CreateElementAttribute(string @default, string @fixed, Form? form, string id, string name, string @ref, string type, Use? use, IEnumerable<IBigXmlAttribute> additionalAttributes, XsdElement? parent)
        {
            return xsdModel.CreateElementAttribute(@default, @fixed, form, id, name, @ref, type, use, additionalAttributes, parent);
        }

        public BigXmlNode CreateElementAttributeGroup(string id, string name, string @ref, IEnumerable<IBigXmlAttribute> additionalAttributes, XsdElement? parent)
        {
            return xsdModel.CreateElementAttributeGroup(id, name, @ref, additionalAttributes, parent);
        }

        public BigXmlNode CreateElementChoice(string id, string maxOccurs, string minOccurs, IEnumerable<IBigXmlAttribute> additionalAttributes, XsdElement? parent)
        {
            return xsdModel.CreateElementChoice(id, maxOccurs, minOccurs, additionalAttributes, parent);
        }

        public BigXmlNode CreateElementComplexContent(string id, bool? mixed, IEnumerable<IBigXmlAttribute> additionalAttributes, XsdElement? parent)
        {
            return xsdModel.CreateElementComplexContent(id, mixed, additionalAttributes, parent);
        }

        public BigXmlNode CreateElementComplexType(string id, string name, bool? @abstract, bool? mixed, string block, string final, IEnumerable<IBigXmlAttribute> additionalAttributes, XsdElement? parent)
        {
            return xsdModel.CreateElementComplexType(id, name, @abstract, mixed, block, final, additionalAttributes, parent);
        }

        public BigXmlNode CreateElementDocumentation(string source, string lang, XsdElement? parent)
        {
            return xsdModel.CreateElementDocumentation(source, lang, parent);
        }

        /// <summary>
        /// Sixteen arguments, most of them strings, are passed by position. Reordering parameters
        /// here or in IXsdModel without changing both would silently swap attribute values.
        /// </summary>
        public BigXmlNode CreateElementElement(string id, string name, string @ref, string type, string substitutionGroup, string @default, string @fixed, Form? form, string maxOccurs, string minOccurs, bool? nillable, bool? @abstract, string block, string final, IEnumerable<IBigXmlAttribute> additionalAttributes, XsdElement? parent)
        {
            return xsdModel.CreateElementElement(id, name, @ref, type, substitutionGroup, @default, @fixed, form, maxOccurs, minOccurs, nillable, @abstract, block, final, additionalAttributes, parent);
        }

        public BigXmlNode CreateElementExtension(string id, string @base, IEnumerable<IBigXmlAttribute> additionalAttributes, XsdElement? parent)
        {
            return xsdModel.CreateElementExtension(id, @base, additionalAttributes, parent);
        }

        public BigXmlNode CreateElementField(string id, string xpath, IEnumerable<IBigXmlAttribute> additionalAttributes, XsdElement? parent)
        {
            return xsdModel.CreateElementField(id, xpath, additionalAttributes, parent);
        }

        public BigXmlNode CreateElementGroup(string id, string name, string @ref, string maxOccurs, string minOccurs, IEnumerable<IBigXmlAttribute> additionalAttributes, XsdElement? parent)
        {
            return xsdModel.CreateElementGroup(id, name, @ref, maxOccurs, minOccurs, additionalAttributes, parent);
        }

        public BigXmlNode CreateElementImport(string id, string @namespace, string schemaLocation, IEnumerable<IBigXmlAttribute> additionalAttributes, XsdElement? parent)
        {
            return xsdModel.CreateElementImport(id, @namespace, schemaLocation, additionalAttributes, parent);
        }

        public BigXmlNode CreateElementInclude(string id, string schemaLocation, IEnumerable<IBigXmlAttribute> additionalAttributes, XsdElement? parent)
        {
            return xsdModel.CreateElementInclude(id, schemaLocation, additionalAttributes, parent);
        }

        public BigXmlNode CreateElementKey(string id, string name, IEnumerable<IBigXmlAttribute> additionalAttributes, XsdElement? parent)
        {
            return xsdModel.CreateElementKey(id, name, additionalAttributes, parent);
        }

        public BigXmlNode CreateElementKeyRef(string id, string name, string refer, IEnumerable<IBigXmlAttribute> additionalAttributes, XsdElement? parent)
        {
            return xsdModel.CreateElementKeyRef(id, name, refer, additionalAttributes, parent);
        }

        public BigXmlNode CreateElementList(string id, string itemType, IEnumerable<IBigXmlAttribute> additionalAttributes, XsdElement? parent)
        {
            return xsdModel.CreateElementList(id, itemType, additionalAttributes, parent);
        }

        public BigXmlNode CreateElementNotation(string id, string name, string @public, string system, IEnumerable<IBigXmlAttribute> additionalAttributes, XsdElement? parent)
        {
            return xsdModel.CreateElementNotation(id, name, @public, system, additionalAttributes, parent);
        }

        public BigXmlNode CreateElementRedefine(string id, string schemaLocation, IEnumerable<IBigXmlAttribute> additionalAttributes, XsdElement? parent)
        {
            return xsdModel.CreateElementRedefine(id, schemaLocation, additionalAttributes, parent);
        }

        public BigXmlNode CreateElementRestriction(string id, string @base, IEnumerable<IBigXmlAttribute> additionalAttributes, XsdElement? parent)
        {
            return xsdModel.CreateElementRestriction(id, @base, additionalAttributes, parent);
        }

        /// <summary>
        /// The xmlns argument is passed through together with targetNamespace. Both are given
        /// unchanged to the model.
        /// </summary>
        public BigXmlNode CreateElementSchema(string id, Form? attributeFormDefault, Form? elementFormDefault, string blockDefault, string finalDefault, string targetNamespace, string version, string xmlns, IEnumerable<IBigXmlAttribute> additionalAttributes, XsdElement? parent)
        {
            return xsdModel.CreateElementSchema(id, attributeFormDefault, elementFormDefault, blockDefault, finalDefault, targetNamespace, version, xmlns, additionalAttributes, parent);
        }

        public BigXmlNode CreateElementSelector(string id, string xpath, IEnumerable<IBigXmlAttribute> additionalAttributes, XsdElement? parent)
        {
            return xsdModel.CreateElementSelector(id, xpath, additionalAttributes, parent);
        }

        public BigXmlNode CreateElementSequence(string id, string maxOccurs, string minOccurs, IEnumerable<IBigXmlAttribute> additionalAttributes, XsdElement? parent)
        {
            return xsdModel.CreateElementSequence(id, maxOccurs, minOccurs, additionalAttributes, parent);
        }

        public BigXmlNode CreateElementSimpleContent(string id, IEnumerable<IBigXmlAttribute> additionalAttributes, XsdElement? parent)
        {
            return xsdModel.CreateElementSimpleContent(id, additionalAttributes, parent);
        }

        public BigXmlNode CreateElementSimpleType(string id, string name, IEnumerable<IBigXmlAttribute> additionalAttributes, XsdElement? parent)
        {
            return xsdModel.CreateElementSimpleType(id, name, additionalAttributes, parent);
        }

        public BigXmlNode CreateElementUnion(string id, string memberTypes, IEnumerable<IBigXmlAttribute> additionalAttributes, XsdElement? parent)
        {
            return xsdModel.CreateElementUnion(id, memberTypes, additionalAttributes, parent);
        }

        public BigXmlNode CreateElementUnique(string id, string name, IEnumerable<IBigXmlAttribute> additionalAttributes, XsdElement? parent)
        {
            return xsdModel.CreateElementUnique(id, name, additionalAttributes, parent);
        }

        /// <summary>
        /// Facet elements such as enumeration, length and pattern take only a value and no parent
        /// or extra attributes. Where they are placed is left to the model.
        /// </summary>
        public BigXmlNode CreateElementEnumeration(string value)
        {
            return xsdModel.CreateElementEnumeration(value);
        }

        public BigXmlNode CreateElementFractionDigits(string value)
        {
            return xsdModel.CreateElementFractionDigits(value);
        }

        public BigXmlNode CreateElementLength(string value)
        {
            return xsdModel.CreateElementLength(value);
        }

        public BigXmlNode CreateElementMaxExclusive(string value)
        {
            return xsdModel.CreateElementMaxExclusive(value);
        }

        public BigXmlNode CreateElementMaxInclusive(string value)
        {
             return xsdModel.CreateElementMaxInclusive(value); 
        }

        public BigXmlNode CreateElementMaxLength(string value) 
        {
             return xsdModel.CreateElementMaxLength(value);
        }

        public BigXmlNode CreateElementMinExclusive(string value)
        {
            return xsdModel.CreateElementMinExclusive(value);
        }

        public BigXmlNode CreateElementMinInclusive(string value)
        {
            return xsdModel.CreateElementMinInclusive(value);
        }

        public BigXmlNode CreateElementMinLength(string value)
       {
            return xsdModel.CreateElementMinLength(value);
        }

        public BigXmlNode CreateElementPattern(string value)
        {
            return xsdModel.CreateElementPattern(value);
        }

        public BigXmlNode CreateElementTotalDigits(string value)
        {
            return xsdModel.CreateElementTotalDigits(value);
        }

        public BigXmlNode CreateElementWhiteSpace(string value)
        {
            return xsdModel.CreateElementWhiteSpace(value);
        }

        #endregion
        #endregion

    }
}
