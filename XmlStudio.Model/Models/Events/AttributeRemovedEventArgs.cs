/*
 * Event data naming the node an attribute was removed from and the removed attribute, constrained
 * to BigXmlNode and IBigXmlAttribute types and set only by the constructor.
 */
using System;

using XmlStudio.DataLayer;
using XmlStudio.Interfaces;

namespace XmlStudio.Models.Events
{
    public class AttributeRemovedEventArgs<TNode, TAttribute> : EventArgs
        where TNode : BigXmlNode
        where TAttribute : IBigXmlAttribute
    {
        public TNode Node { get; private set; }
        public TAttribute Attribute { get; private set; }

        public AttributeRemovedEventArgs(TNode node, TAttribute attribute)
        {
            this.Node = node;
            this.Attribute = attribute;
        }
    }
}
