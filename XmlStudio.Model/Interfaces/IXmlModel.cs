/*
 * Contract for a document model that opens, edits, validates, saves and closes an XML document
 * made of BigXmlNode objects. The editing calls (adding, removing, moving and copying nodes,
 * renaming, attribute changes) have events of matching names such as NodeAdded, NodeRemoved and
 * AttributeAdded. INotifyPropertyChanged covers the state properties. Validation comes as start
 * and cancel pairs, with completion reported through RunWorkerCompletedEventArgs. Undo and Redo
 * are guarded by CanUndo and CanRedo, and BeginTransaction hands back a GuiLabs.Undo ITransaction.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;
using System.Xml.Schema;

using GuiLabs.Undo;

using XmlStudio.DataLayer;
using XmlStudio.Enums;
using XmlStudio.Models.Events;

namespace XmlStudio.Interfaces {
    public interface IXmlModel : INotifyPropertyChanged {
        bool CanUndo { get; }

        bool CanRedo { get; }

        bool Modified { get; set; }

        string DocumentName { get; }

        string Path { get; }

        int NodeCount { get; }

        ApplicationMode Mode { get; set; }

        int TotalNodeCount { get; }

        XmlDocumentType DocumentType { get; }

        void Open(string name);

        void Close();

        void Save(bool async);

        void Save(string path, bool async);

        BigXmlNode GetRootElement();

        void SetDocumentType(string rootElementName, string publicId, string systemId, string internalSubset);

        void RemoveDocumentType();

        /// <summary>
        /// range defaults to an empty string and wholeSubtree to false, so a bare ExpandNode(node)
        /// call uses both defaults; ExpandAll and CollapseNode are the related calls.
        /// </summary>
        void ExpandNode(BigXmlNode node, string range = "", bool wholeSubtree = false);

        void ExpandAll();

        /// <summary>
        /// DTD validation has a plain and an Async form plus CancelValidateDtd. XSD validation
        /// declares only the Async form and its cancel.
        /// </summary>
        void ValidateDtdAsync();

        void CancelValidateDtd();

        void ValidateDtd();

        void ValidateXsdAsync();

        void CancelValidateXsd();

        void CollapseNode(BigXmlNode node);

        /// <summary>
        /// Both counters identify a node by an int array address rather than by a BigXmlNode.
        /// </summary>
        int GetChildCount(int[] address);

        int CountNodes(int[] address);

        BigXmlNode CreateElement(string prefix, string name, string namespaceURI);

        BigXmlNode CreateElement(string name);

        BigXmlNode CreateTextNode(string text);

        void RenameElement(BigXmlNode node, string name);

        void RenameElement(BigXmlNode node, string localName, string namespaceUri, string prefix);

        IEnumerable<BigXmlNode> SelectNodes(string xpath);

        /// <summary>
        /// Move, copy and AddChildNode share one placement scheme: a target parent, an InsertMode
        /// and a reference node.
        /// </summary>
        void MoveSubtree(BigXmlNode subtreeToMove, BigXmlNode newParent, InsertMode insertMode, BigXmlNode referenceNode);

        void CopySubtree(BigXmlNode subtreeToCopy, BigXmlNode destination, InsertMode insertMode, BigXmlNode referenceNode);

        void Undo();

        void Redo();

        /// <summary>
        /// UpdateAttributes takes a whole attribute set keyed by string. The Add and Remove
        /// overloads take either a single name or a prefix, local name and namespace URI.
        /// </summary>
        void UpdateAttributes(BigXmlNode node, IDictionary<string, IBigXmlAttribute> attributes);

        void AddAttribute(BigXmlNode node, string name, string value);

        void AddAttribute(BigXmlNode node, string prefix, string localName, string namespaceUri, string value);

        void RemoveAttribute(BigXmlNode node, string name);

        void RemoveAttribute(BigXmlNode node, string prefix, string localName, string namespaceUri);

        string GetRawXml();

        void AddChildNode(BigXmlNode parentNode, BigXmlNode childNode, InsertMode mode, BigXmlNode refChild);

        BigXmlNode CreateRootElement(string name);

        BigXmlNode CreateRootElement(string prefix, string localName, string namespaceURI);

        void RemoveNode(BigXmlNode nodeToRemove, bool removeSubtree);

        /// <summary>
        /// Takes a previousSibling node instead of the InsertMode and reference pair used by the
        /// other placement calls.
        /// </summary>
        void ChangeNodeOrder(BigXmlNode nodeToMove, BigXmlNode previousSibling);

        void ModifyTextNode(BigXmlNode node, string text);

        /// <summary>
        /// Returns an ITransaction from GuiLabs.Undo; Undo, Redo, CanUndo and CanRedo are the
        /// model's other undo members.
        /// </summary>
        ITransaction BeginTransaction();

        event EventHandler<NodeExpandedEventArgs<BigXmlNode>> NodeExpanded;

        event EventHandler<NodeCollapsedEventArgs<BigXmlNode>> NodeCollapsed;

        event EventHandler<RawXmlChangedEventArgs> RawXmlChanged;

        event EventHandler<DocumentNameRequiredEventArgs> DocumentNameRequired;

        event EventHandler<NodeUpdatedEventArgs<BigXmlNode>> NodeUpdated;

        event EventHandler<SubtreeUpdatedEventArgs<BigXmlNode>> SubtreeUpdated;

        event EventHandler<NodeAddedEventArgs<BigXmlNode>> NodeAdded;

        event EventHandler<NodeRemovedEventArgs<BigXmlNode>> NodeRemoved;

        event EventHandler<RootElementAddedEventArgs<BigXmlNode>> RootElementAdded;

        event EventHandler<AttributeAddedEventArgs<BigXmlNode, IBigXmlAttribute>> AttributeAdded;

        event EventHandler<AttributeRemovedEventArgs<BigXmlNode, IBigXmlAttribute>> AttributeRemoved;

        event EventHandler<EventArgs> Closing;

        event EventHandler<EventArgs> Closed;

        event EventHandler<EventArgs> Saving;

        event EventHandler<EventArgs> Saved;

        /// <summary>
        /// Validating carries System.Xml.Schema ValidationEventArgs, while the two completion
        /// events below carry RunWorkerCompletedEventArgs from System.ComponentModel.
        /// </summary>
        event EventHandler<ValidationEventArgs> Validating;

        event EventHandler<StatusUpdatedEventArgs> StatusUpdated;

        event EventHandler<RunWorkerCompletedEventArgs> ValidateXsdCompleted;

        event EventHandler<RunWorkerCompletedEventArgs> ValidateDtdCompleted;

        event EventHandler<NodesSelectedEventArgs<BigXmlNode>> NodesSelected;

        event EventHandler<RootElementChangedEventArgs> RootElementChanged;

        event EventHandler<ProgressChangedEventArgs> ProgressChanged;

        event EventHandler SaveCompleted;
    }
}
