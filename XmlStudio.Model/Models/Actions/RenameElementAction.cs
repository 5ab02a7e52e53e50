/*
 * Undoable rename of an element, with optional prefix and namespace. ExecuteCore saves the
 * element's current prefix, local name and namespace, builds a renamed replacement XmlNode, and
 * moves the model's registration from the old XmlNode to the new one on the same wrapper.
 * UnExecuteCore does the same replacement with the saved values and restores both modified flags.
 * RenameNode makes a new node and moves children and attributes onto it, because XmlNode names are
 * read-only in System.Xml.
 */
using System;
using System.Xml;
using System.Xml.XPath;
using XmlStudio.DataLayer;
using XmlStudio.Interfaces;
using XmlStudio.Models.Events;
using XmlStudio.Utilities;

namespace XmlStudio.Models.Actions
{
    sealed class RenameElementAction: XmlModelAction
    {
        string newLocalName = String.Empty;
        string newPrefix;
        string oldPrefix = String.Empty;
        string oldLocalName = String.Empty;
        string oldNamespaceURI = String.Empty;
        string newNamespaceURI;
        BigXmlNodeInternal nodeToRename;

        /// <summary>
        /// This constructor leaves newPrefix and newNamespaceURI null, so RenameNode receives null
        /// for both.
        /// </summary>
        public RenameElementAction(IXmlModelWithNotifications model, BigXmlNodeInternal node, string name)
            :base(model)
        {
            nodeToRename = node;
            wasModified = node.Modified;
            newLocalName = name;
            this.address = node.Address.DeepClone();
        }

        public RenameElementAction(IXmlModelWithNotifications model, BigXmlNodeInternal node, string localName, string namespaceURI, string prefix)
            : base(model)
        {
            nodeToRename = node;
            wasModified = node.Modified;
            this.newLocalName = localName;
            this.newNamespaceURI = namespaceURI;
            this.newPrefix = prefix;
            this.address = node.Address.DeepClone();
        }

        protected override void ExecuteCore()
        {
            XmlElement element = nodeToRename.XmlNode as XmlElement;
            if (element != null)
            {
                // save old data
                XPathNavigator navigator = nodeToRename.XmlNode.CreateNavigator();
                // The old names are read when the action runs rather than when it is built, so
                // undo restores whatever the element had just before this execution.
                oldPrefix = navigator.Prefix;
                oldLocalName = navigator.LocalName;
                oldNamespaceURI = navigator.NamespaceURI;

                // rename and update model
                XmlNode newNode = RenameNode(element, newPrefix, newLocalName, newNamespaceURI);
                // The model's entry for the old XmlNode is removed before the wrapper is pointed
                // at the new XmlNode, then registered again under the new one.
                model.RemoveNode(nodeToRename.XmlNode);
                nodeToRename.XmlNode = newNode;
                nodeToRename.SetModified(true);
                model.AddNode(nodeToRename.XmlNode, nodeToRename);

                model.SetModified(true);
                model.OnNodeUpdated(new NodeUpdatedEventArgs<BigXmlNode>(nodeToRename));
                model.OnRawXmlChanged(new RawXmlChangedEventArgs());
            }
            else
            {
                throw new InvalidOperationException("Operation is permitted only on elements!");
            }
        }

        protected override void UnExecuteCore()
        {
            XmlElement element = nodeToRename.XmlNode as XmlElement;
            if (element != null)
            {
                // rename and update model
                XmlNode oldNode = RenameNode(element, oldPrefix, oldLocalName, oldNamespaceURI);
                model.RemoveNode(nodeToRename.XmlNode);
                nodeToRename.XmlNode = oldNode;
                nodeToRename.SetModified(wasModified);
                model.AddNode(nodeToRename.XmlNode, nodeToRename);
                
                // modelWasModified was recorded by the base constructor, before this action first
                // changed the model.
                model.SetModified(modelWasModified);
                model.OnNodeUpdated(new NodeUpdatedEventArgs<BigXmlNode>(nodeToRename));
                model.OnRawXmlChanged(new RawXmlChangedEventArgs());
            }
            else
            {
                throw new InvalidOperationException("Operation is permitted only on elements!");
            }
        }

        /// <summary>
        /// Moving children and attributes empties e, so after this call e is detached and holds
        /// nothing.
        /// </summary>
        static XmlNode RenameNode(XmlNode e, string prefix, string localName, string namespaceURI)
        {
            XmlDocument owner = e.OwnerDocument;
            XmlNode newNode = owner.CreateNode(e.NodeType, prefix, localName, namespaceURI);

            // AppendChild takes a node out of its old parent, so FirstChild changes on every pass
            // and the loop ends once e is empty.
            while (e.HasChildNodes)
            {
                newNode.AppendChild(e.FirstChild);
            }

            XmlAttributeCollection collection = e.Attributes;
            // The loop relies on Append taking collection[0] off e, so that the count falls on
            // every pass.
            while (collection.Count > 0)
            {
                newNode.Attributes.Append(collection[0]);             
            }

            XmlNode parent = e.ParentNode;
            // A detached element is renamed but not put into any tree; the caller still gets the
            // new node.
            if (parent != null)
            {
                parent.ReplaceChild(newNode, e);
            }
            return newNode;
        }

    }
}
