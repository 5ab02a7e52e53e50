/*
 * Reads nodes of an XML file located by int array addresses. It counts nodes and children, fetches
 * child ranges, the root element or a whole subtree, and checks well-formedness. The
 * WriteChildNodesFromAddress overloads copy children straight into an XmlWriter, and
 * BigXmlNodeInternal.Save passes the range overload 1-based child positions.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;
using System.Xml.XPath;
using XmlStudio.DataLayer;

namespace XmlStudio.Interfaces
{
    interface IBigXmlReader
    {
        int CountNodes(int[] address);
        int TotalNodeCount { get; }
        bool Opened { get; }
        string Path { get; set; }
        XmlDocument XmlDocument { get; }

        XmlDocumentType GetDocumentType();
        int GetChildCount(int[] address);
        IEnumerable<BigXmlNodeInternal> GetChildNodes(int[] address, string range);
        IEnumerable<BigXmlNodeInternal> GetChildNodes(int[] address, IEnumerable<int> range, int childCount);
        BigXmlNodeInternal GetAllFromAddress(int[] address);
        BigXmlNodeInternal GetRootElement();
        void CheckWellFormedness();

        void WriteChildNodesFromAddress(int[] address, XmlWriter writer, BackgroundWorker bw, bool writeRoot = false);
        void WriteChildNodesFromAddress(int[] address, XmlWriter writer, BackgroundWorker bw, IEnumerable<int> range,
                                               bool writeRoot = false);
    }
}
