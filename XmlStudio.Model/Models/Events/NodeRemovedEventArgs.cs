/*
 * Event data holding one node, given to the constructor and exposed through a property only the
 * class sets.
 */
using System;
using XmlStudio.DataLayer;

namespace XmlStudio.Models.Events {
    public class NodeRemovedEventArgs<TNode> : EventArgs where TNode : BigXmlNode {
        public TNode RemovedNode { get; private set; }
        public NodeRemovedEventArgs(TNode removedNode) {
            RemovedNode = removedNode;
        }
    }
}
