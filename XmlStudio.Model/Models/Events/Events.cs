/*
 * Event argument types for a root replacement and for an added attribute. Each stores its
 * constructor arguments in properties with private setters, so handlers can read them but not
 * reassign them.
 */
using System;
using XmlStudio.DataLayer;
using XmlStudio.Interfaces;

namespace XmlStudio.Models.Events
{
    public class RootElementChangedEventArgs : EventArgs
    {
        public BigXmlNode NewRoot { get; private set; }

        public RootElementChangedEventArgs(BigXmlNode newRoot)
        {
            NewRoot = newRoot;
        }
    }

    /// <summary>
    /// Being generic over node and attribute types lets handlers receive the concrete types without
    /// casting.
    /// </summary>
    public class AttributeAddedEventArgs<TNode, TAttribute> : EventArgs 
		where TNode : BigXmlNode 
		where TAttribute : IBigXmlAttribute
    {
        public TNode Node { get; private set; }
        public TAttribute Attribute { get; private set; }

        public AttributeAddedEventArgs(TNode node, TAttribute attribute)
        {
            Node = node;
            Attribute = attribute;
        }
    }
}
