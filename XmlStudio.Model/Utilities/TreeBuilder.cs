/*
 * Builds a tree of internal node wrappers that mirrors a parsed XML fragment, and renumbers node
 * addresses down a tree.
 */
using XmlStudio.DataLayer;
using System.Xml.Linq;
using XmlStudio.Interfaces;
using System.Xml;

namespace XmlStudio.Utilities {
    internal class TreeBuilder {

        public static BigXmlNodeInternal BuildTree(string xml)
        {
            XElement xElement = XElement.Parse(xml);
            // The root of a built tree always gets the address 1.
            BigXmlNodeInternal node = BigXmlNodeInternal.Create(new int[] { 1 });
            node.XmlNode = xElement.GetXmlNode().ChildNodes[0];
            AddChildNodes(node);
            return node;
        }

        public static void AdjustAddresses(BigXmlNodeInternal parent, IXmlModel model)
        {
            {
                int count = 1;
                // Each child's address is its parent's address plus its 1-based position, so under
                // parent 1.2 the third child gets 1.2.3. A null child still uses up a position.
                foreach (BigXmlNode child in parent.ChildNodes)
                {
                    int[] address = new int[parent.Address.Length + 1];
                    System.Array.Copy(parent.Address, address, parent.Address.Length);
                    address[parent.Address.Length] = count;
                    if (child != null)
                    {
                        ((BigXmlNodeInternal)child).SetAddress(address);
                        AdjustAddresses(child as BigXmlNodeInternal, model);
                    }
                    ++count;
                }
            }
        }

        private static void AddChildNodes(BigXmlNodeInternal parent)
        {
            // Recurses depth-first, wrapping every DOM child, appending it and linking it back to
            // its parent.
            foreach (XmlNode child in parent.XmlNode.ChildNodes)
            {
                BigXmlNodeInternal childNode = BigXmlNodeInternal.Create(child);
                parent.ChildNodes.Add(childNode);
                childNode.SetParent(parent);
                AddChildNodes(childNode);
            }
        }
    }
}
