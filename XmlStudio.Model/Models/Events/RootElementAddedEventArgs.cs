/*
 * Event data holding one root node, typed by generic argument and set only in the constructor.
 */
using System;
using XmlStudio.DataLayer;

namespace XmlStudio.Models.Events {
    public class RootElementAddedEventArgs<TNode> : EventArgs where TNode : BigXmlNode {
        public TNode Root { get; private set; }
        public RootElementAddedEventArgs(TNode root) {
            Root = root;
        }
    }
}
