/*
 * Event data for an added node: its parent, the node itself, and the InsertMode and reference node
 * that placed it, the same placement pair IController's add methods take. TNode is unconstrained
 * here, and InsertMode alone keeps a public setter.
 */
using System;

using XmlStudio.DataLayer;
using XmlStudio.Enums;


namespace XmlStudio.Models.Events
{
    public class NodeAddedEventArgs<TNode> : EventArgs
    {
        public TNode Parent { get; private set; }
        public TNode AddedNode { get; private set; }
        public TNode ReferenceNode { get; private set; }
        public InsertMode InsertMode { get; set; }

        public NodeAddedEventArgs(TNode parent, TNode addedNode, InsertMode insertMode, TNode referenceNode)
        {
            this.Parent = parent;
            this.AddedNode = addedNode;
            this.InsertMode = insertMode;
            this.ReferenceNode = referenceNode;
        }
    }
}
