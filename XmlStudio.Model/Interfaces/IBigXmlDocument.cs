/*
 * Contract for a document exposing its root node and the reader behind it, child retrieval by
 * parent node or by address with a range given as a string or as positions, removal of the root,
 * and reading and writing the document type declaration.
 */
using System.Collections.Generic;
using System.Xml;
using XmlStudio.DataLayer;

namespace XmlStudio.Interfaces
{
    interface IBigXmlDocument
    {
        BigXmlNode Root { get; set; }
        IBigXmlReader Reader { get; }

        void RemoveRootNode();
        IEnumerable<BigXmlNodeInternal> GetChildNodes(BigXmlNodeInternal parent, string range);
        IEnumerable<BigXmlNodeInternal> GetChildNodes(BigXmlNodeInternal parent, IEnumerable<int> range);
        IEnumerable<BigXmlNodeInternal> GetChildNodes(int[] address, string range);

        XmlDocumentType GetDocumentType();
        void WriteXmlDocumentType(XmlDocumentType documentType, XmlWriter writer);
    }
}
