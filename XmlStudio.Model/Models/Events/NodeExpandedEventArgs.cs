/*
 * Event data passing handlers one node, typed as the caller's BigXmlNode subclass and fixed at
 * construction.
 */
using System;
using XmlStudio.DataLayer;

namespace XmlStudio.Models.Events {
    public class NodeExpandedEventArgs<TNode> : EventArgs where TNode : BigXmlNode {
        private TNode node;
        public NodeExpandedEventArgs(TNode node) {
            this.node = node;
        }

        public TNode Node {
            get { return node; }
        }
    }
}
