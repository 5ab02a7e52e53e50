/*
 * Creates the root XmlElement once, in the constructor, and wraps it as a BigXmlNodeInternal. On
 * execute it installs that node as the model's root, registers it, marks the model modified,
 * raises root-added and raw-XML events and counts one more node. Undo reverses each step and
 * restores the model's earlier modified flag. Redo reuses the same node instance.
 */
using System;
using XmlStudio.DataLayer;
using XmlStudio.Interfaces;
using System.Xml;
using XmlStudio.Models.Events;

namespace XmlStudio.Models.Actions
{
    /// <summary>
    /// Provides an undo action for creating the root node of a Xml Document.
    /// </summary>
    internal sealed class CreateRootElementAction : XmlModelAction
    {
        private XmlDocument document;
        private BigXmlNodeInternal root;
        private string name;
        private string prefix;
        private string namespaceUri;
        private bool withNamespace = false;

        public CreateRootElementAction(IXmlModelWithNotifications model, string name)
            : base(model)
        {
            document = model.XmlDocument;
            this.name = name;
            withNamespace = false;
            address = new int[] { 1 };
            // Must run last, because CreateRoot reads name, prefix, namespaceUri, withNamespace
            // and address, which the lines above set.
            CreateRoot();
        }

        public CreateRootElementAction(IXmlModelWithNotifications model, string prefix, string localName, string namespaceUri)
            : base(model)
        {
            this.model = model;
            document = model.XmlDocument;
            name = localName;
            this.prefix = prefix;
            this.namespaceUri = namespaceUri;
            this.withNamespace = true;
            address = new int[] { 1 };
            CreateRoot();
        }

        private void CreateRoot()
        {
            XmlElement newNode = null;

            if (withNamespace)
            {
                // Namespaced form: with prefix "xs", local name "schema" and a namespace URI, the
                // element is named xs:schema in that namespace.
                newNode = document.CreateElement(prefix, name, namespaceUri);
            }
            else
            {
                newNode = document.CreateElement(name);
            }
            root = BigXmlNodeInternal.Create(newNode, address, null);
            root.SetModified(true);
        }

        protected override void ExecuteCore()
        {
            // Execute refuses to replace an existing root and the caller must remove it first, so
            // undo can simply set Root back to null.
            if (model.Root != null)
            {
                throw new ApplicationException("Cannot execute when there is a root element. Remove old root element in order to perform this action.");
            }
            model.Root = root;
            model.AddNode(root.XmlNode, root);
            model.SetModified(true);
            model.OnRootElementAdded(new RootElementAddedEventArgs<BigXmlNode>(root));
            model.OnRawXmlChanged(new RawXmlChangedEventArgs());
            model.TotalNodeCount += 1;
        }

        protected override void UnExecuteCore()
        {
            // Undo first removes the entry that AddNode made, then clears Root, and raises
            // NodeRemoved rather than a root event.
            model.RemoveNode(root.XmlNode);
            model.RemoveRootNode();
            model.Root = null;
            model.SetModified(modelWasModified);
            model.OnNodeRemoved(new NodeRemovedEventArgs<BigXmlNode>(root));
            model.OnRawXmlChanged(new RawXmlChangedEventArgs());
            // Keeps TotalNodeCount balanced with the += 1 in ExecuteCore.
            model.TotalNodeCount -= 1;
        }
    }
}
