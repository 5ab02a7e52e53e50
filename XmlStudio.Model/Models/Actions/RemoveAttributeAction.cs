/*
 * Removes one attribute from a node as an undoable step, keeping the node's own attribute
 * collection and the underlying XmlElement in step. Execution keeps the attribute's value and
 * drops the attribute from both places. It then marks node and model modified and raises the
 * removed and raw-XML events. Undo rebuilds the attribute from the kept prefix, name, namespace
 * and value and restores the earlier modified flags.
 */
using XmlStudio.DataLayer;
using XmlStudio.Interfaces;
using XmlStudio.Models.Events;
using XmlStudio.Utilities;
using System;
using System.Xml;
using GuiLabs.Undo;

namespace XmlStudio.Models.Actions
{
    /// <summary>
    /// Remove attribute action.
    /// </summary>
    internal sealed class RemoveAttributeAction  : XmlModelAction
    {
        private BigXmlNodeInternal node;
        private string prefix;
        private string name;
        private string namespaceURI;
        private string value;
        /// <summary>
        /// Selects whether removal and restore go through the namespace-aware XmlElement overloads
        /// or the plain-name ones.
        /// </summary>
        private bool withNamespace = false;

        public RemoveAttributeAction(IXmlModelWithNotifications model, BigXmlNodeInternal node, string name)
            : this(model, node, string.Empty, name, string.Empty)
        {
            // This runs after the chained constructor has set the flag to true, so the name-only
            // form ends up on the plain-name path with an empty prefix and namespace.
            withNamespace = false;
        }

        public RemoveAttributeAction(IXmlModelWithNotifications model, BigXmlNodeInternal node, string prefix, string localName, string namespaceURI)
            : base(model)
        {
            this.node = node;
            // Captured at construction so that undo can put back the node's modified state as it
            // was before the removal.
            this.wasModified = node.Modified;
            this.prefix = prefix;
            this.name = localName;
            // A null namespace becomes empty, so the lookup key and the DOM calls receive an empty
            // string instead of null.
            this.namespaceURI = string.IsNullOrEmpty(namespaceURI) ? string.Empty : namespaceURI;
            withNamespace = true;
            address = this.node.Address.DeepClone();            
        }

        protected override void ExecuteCore()
        {
            IBigXmlAttribute item;
            if (withNamespace) {
                // The value is read before anything is removed, because undo needs it to recreate
                // the attribute.
                value = node.XmlNode.Attributes[name, namespaceURI].Value;
                XmlElement elt = node.XmlNode as XmlElement;
                if (elt != null) {
                    string key = BigXmlAttribute.CreateKey(prefix, name, namespaceURI);
                    node.Attributes.TryGetValue(key, out item);
                    // A missing entry stops the action before either the node's collection or the
                    // DOM has been changed.
                    if (item == null)
                        throw new InvalidOperationException("Attribute to remove not found.");
                    // The attribute leaves both the node's collection and the XmlElement, so the
                    // two views stay in agreement.
                    node.RemoveAttribute(name, namespaceURI, prefix);
                    elt.RemoveAttribute(name, namespaceURI);
                    node.SetModified(true);
                    model.SetModified(true);
                    model.OnAttributeRemoved(new AttributeRemovedEventArgs<BigXmlNode, IBigXmlAttribute>(node,
                        item));
                    model.OnRawXmlChanged(new RawXmlChangedEventArgs());
                }
            } else {
                value = node.XmlNode.Attributes[name].Value;
                XmlElement elt = node.XmlNode as XmlElement;
                if (elt != null) {
                    // On this path the key is built with the empty prefix and namespace set by the
                    // name-only constructor.
                    string key = BigXmlAttribute.CreateKey(prefix, name, namespaceURI);
                    node.Attributes.TryGetValue(key, out item);
                    if (item == null)
                        throw new InvalidOperationException("Attribute to remove not found.");
                    node.RemoveAttribute(name, namespaceURI, prefix);
                    elt.RemoveAttribute(name);
                    node.SetModified(true);
                    model.SetModified(true);
                    model.OnAttributeRemoved(new AttributeRemovedEventArgs<BigXmlNode, IBigXmlAttribute>(node,
                        item));
                    model.OnRawXmlChanged(new RawXmlChangedEventArgs());
                }
            }
        }

        protected override void UnExecuteCore()
        {
            BigXmlAttribute att;
            if (withNamespace) {
                XmlElement elt = node.XmlNode as XmlElement;
                if (elt != null) {
                    att = new BigXmlAttribute(prefix, name, namespaceURI, value);
                    node.AddAttribute(att);
                    elt.SetAttribute(name, namespaceURI, value);
                    // The flags go back to their values from before execution instead of simply
                    // being cleared.
                    node.SetModified(wasModified);
                    model.SetModified(modelWasModified);
                    model.OnAttributeAdded(new AttributeAddedEventArgs<BigXmlNode, IBigXmlAttribute>(node,
                        att));
                    model.OnRawXmlChanged(new RawXmlChangedEventArgs());
                }
            } else {
                XmlElement elt = node.XmlNode as XmlElement;
                if (elt != null) {
                    // On the plain-name path the attribute is rebuilt from its name and value
                    // only.
                    att = new BigXmlAttribute(name, value);
                    node.AddAttribute(att);
                    elt.SetAttribute(name, value);
                    node.SetModified(wasModified);
                    model.SetModified(modelWasModified);
                    model.OnAttributeAdded(new AttributeAddedEventArgs<BigXmlNode, IBigXmlAttribute>(node,
                        att));
                    model.OnRawXmlChanged(new RawXmlChangedEventArgs());
                }
            }
        }
    }
}
