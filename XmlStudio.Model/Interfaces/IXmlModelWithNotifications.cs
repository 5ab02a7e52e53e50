/*
 * Model contract that extends IXmlModel with the loaded document, its document type, the reader,
 * the root node and a set of On methods, one for each notification about loading, editing,
 * validation, progress and saving. The Nodes map links DOM nodes to their BigXmlNodeInternal
 * wrappers and is maintained by AddNode, RemoveNode and their with-children forms.
 * BigXmlNodeInternal.Save uses only the Reader from this contract.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;
using System.Xml.Schema;
using System.Xml.XPath;
using XmlStudio.DataLayer;
using XmlStudio.Models.Events;

namespace XmlStudio.Interfaces
{
    internal interface IXmlModelWithNotifications : IXmlModel, INotifyPropertyChanged
    {
        XmlDocument XmlDocument { get; }
        XmlDocumentType DocumentType { get; set; }
        IBigXmlReader Reader { get; }
        BigXmlNode Root { get; set; }
        /// <summary>
        /// Keyed by IXPathNavigable, which XmlNode implements, so the wrapper for a DOM node is
        /// looked up by that node.
        /// </summary>
        IDictionary<IXPathNavigable, BigXmlNodeInternal> Nodes { get; }
        /// <summary>
        /// Settable here, unlike the read-only TotalNodeCount on the reader.
        /// </summary>
        int TotalNodeCount { get; set; }

        void RemoveRootNode();

        void OnNodeExpanded(NodeExpandedEventArgs<BigXmlNode> e);
        void OnNodeCollapsed(NodeCollapsedEventArgs<BigXmlNode> e);
        void OnRawXmlChanged(RawXmlChangedEventArgs e);
        void OnDocumentNameRequired(DocumentNameRequiredEventArgs e);
        void OnNodeUpdated(NodeUpdatedEventArgs<BigXmlNode> e);
        void OnNodeAdded(NodeAddedEventArgs<BigXmlNode> e);
        void OnRootElementAdded(RootElementAddedEventArgs<BigXmlNode> e);
        void OnNodeRemoved(NodeRemovedEventArgs<BigXmlNode> e);
        void OnAttributeAdded(AttributeAddedEventArgs<BigXmlNode, IBigXmlAttribute> e);
        void OnAttributeRemoved(AttributeRemovedEventArgs<BigXmlNode, IBigXmlAttribute> e);
        void OnClosing(EventArgs e);
        void OnClosed(EventArgs e);
        void OnSaving(EventArgs e);
        void OnSaved(EventArgs e);
        void OnValidating(ValidationEventArgs e);
        void OnStatusUpdated(StatusUpdatedEventArgs e);
        void OnNodesSelected(NodesSelectedEventArgs<BigXmlNode> e);
        void AddNode(IXPathNavigable xmlNode, BigXmlNodeInternal node);
        void RemoveNode(IXPathNavigable xmlNode);
        /// <summary>
        /// Takes an XmlNode, whereas RemoveNode takes any IXPathNavigable.
        /// </summary>
        void RemoveNodeWithChildren(XmlNode xmlNode);
        void AddNodeWithChildren(BigXmlNodeInternal node);
        void OnSubtreeUpdated(SubtreeUpdatedEventArgs<BigXmlNode> e);
        void OnRootElementChanged(RootElementChangedEventArgs e);
        void OnProgressChanged(ProgressChangedEventArgs e);
        void OnSaveCompleted(EventArgs e);

        void SyncNodes();
        void OnPropertyChanged(string propertyName);
        void SetModified(bool modified);
    }
}
