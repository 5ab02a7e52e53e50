/*
 * Loads parts of a large XML file on demand by streaming it with a forward-only XmlReader, so the
 * whole document is never held in memory. A node is located by its address: an int array of
 * 1-based positions from the root down, in which only element and text nodes take a position.
 * NavigateToAddress walks the file while UpdateAddress keeps currentAddress in step with the
 * reader, and it stops on the node whose address matches. Each reading method calls Open, which
 * starts a new pass from the beginning of the file, and closes the reader before it returns; the
 * reader, currentAddress and document are shared by all of them, so calls on one instance must not
 * overlap. Child lists come back with null placeholders for children not yet loaded, and the write
 * methods stream a subtree straight into an XmlWriter while reporting progress to a
 * BackgroundWorker.
 */
namespace XmlStudio.DataLayer
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using System.Xml;

    using XmlStudio.Interfaces;
    using XmlStudio.Utilities;

    /// <summary>
    /// Implements a fast and optimized for memory loading of big XML files.
    /// </summary>
    internal class BigXmlReader : IBigXmlReader
    {
        #region Public Static Fields

        /// <summary>
        /// Number of written nodes between progress reports: a report is sent whenever the shared
        /// node counter is a multiple of this value, for example at 5000, 10000 and 15000.
        /// </summary>
        public const int NodeStep = 5000;

        /// <summary>
        /// Milliseconds the writing thread pauses after each progress report.
        /// </summary>
        public const int Sleep = 5;

        #endregion

        #region Private Fields

        /// <summary>
        /// Holds the file path.
        /// </summary>
        private string path;

        /// <summary>
        /// Holds the opened state.
        /// </summary>
        private bool opened;

        /// <summary>
        /// Holds the reader.
        /// </summary>
        private XmlReader reader;

        /// <summary>
        /// Set only by the path constructor and passed to every XmlReader that Open creates.
        /// </summary>
        private XmlReaderSettings xmlReaderSettings;

        /// <summary>
        /// Holds the current address.
        /// </summary>
        private Address currentAddress = new Address();

        /// <summary>
        /// Holds the document.
        /// </summary>
        private XmlDocument document = new XmlDocument();

        /// <summary>
        /// Holds the total node count.
        /// </summary>
        private int totalNodeCount;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Leaves path and xmlReaderSettings unset, so Path has to be assigned before the file can
        /// be opened.
        /// </summary>
        public BigXmlReader()
        {
        }

        /// <summary>
        /// Stores the path and throws FileNotFoundException at once if the file is missing; the
        /// file itself is not opened until a reading method runs.
        /// </summary>
        public BigXmlReader(string path)
        {
            this.path = path;

            FileInfo fileInfo = new FileInfo(this.path);

            if (!fileInfo.Exists)
            {
                throw new FileNotFoundException(this.path);
            }

            // IgnoreWhitespace keeps whitespace-only text out of the node stream, so indentation
            // never counts as a child or takes an address position; the DTD is parsed so that
            // GetDocumentType can see the DocumentType node, and the null resolver stops external
            // DTDs and entities from being fetched.
            this.xmlReaderSettings = new XmlReaderSettings
            {
                IgnoreWhitespace = true,
                DtdProcessing = DtdProcessing.Parse,
                XmlResolver = null
            };
        }

        #endregion

        /// <summary>
        /// Gets Document.
        /// </summary>
        public XmlDocument XmlDocument
        {
            // Serves only as the owner document that creates nodes for the tree; nothing in this
            // class appends those nodes to it.
            get { return this.document; }
        }

        /// <summary>
        /// Gets a value indicating whether Opened.
        /// </summary>
        public bool Opened
        {
            get
            {
                return this.opened;
            }
        }

        /// <summary>
        /// Gets or sets Path.
        /// </summary>
        public string Path
        {
            get
            {
                return this.path;
            }

            set
            {
                // Setting the path here skips the existence check done by the constructor; the
                // next Open reads the new file.
                this.path = value;
            }
        }

        /// <summary>
        /// Gets or sets TotalNodeCount.
        /// </summary>
        public int TotalNodeCount
        {
            get { return totalNodeCount; }
            private set { totalNodeCount = value; }
        }

        /// <summary>
        /// Gets the Reader's current address.
        /// </summary>
        public Address CurrentAddress
        {
            get
            {
                return this.currentAddress;
            }
        }

        /// <summary>
        /// Reads the whole file once and keeps nothing; XmlReader throws XmlException at the first
        /// malformed spot, and the finally block still closes the file.
        /// </summary>
        public void CheckWellFormedness()
        {
            this.Open();
            try
            {
                while (this.reader.Read())
                {
                }
            }
            finally
            {
                this.Close();
            }
        }

        /// <summary>
        /// Makes two passes over the file: CountNodes walks all of it to fill TotalNodeCount, then
        /// a second pass stops at the first element, the root. The root gets the address [1] and
        /// one null placeholder per direct child, so GetChildNodes can load its children later.
        /// Returns null when Path is empty or when the file has no element.
        /// </summary>
        public BigXmlNodeInternal GetRootElement()
        {
            if (!string.IsNullOrEmpty(this.Path))
            {
                //get the total node count, to be used later.
                this.TotalNodeCount = this.CountNodes();

                this.Open();
                this.ResetAddress();

                BigXmlNodeInternal rootNode = null;
                while (this.reader.Read())
                {
                    if (this.reader.NodeType == XmlNodeType.Element)
                    {
                        this.UpdateAddress();
                        rootNode = this.CreateElement(this.reader);

                        // The reader is on the root's start tag, so GetChildCount reads through
                        // the root's content; that is why the loop breaks right after this.
                        int childCount = this.GetChildCount(this.reader);

                        for (int i = 0; i < childCount; i++)
                        {
                            rootNode.ChildNodes.Add(null);
                        }

                        break;
                    }
                }

                this.Close();

                return rootNode;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Costs two file passes: one to count the children at the address and one to read the
        /// selected ones. A null or empty range selects every child from 1 to childCount; otherwise
        /// ParseRange turns the string into positions.
        /// </summary>
        public IEnumerable<BigXmlNodeInternal> GetChildNodes(int[] address, string range)
        {
            int childCount = this.GetChildCount(address);

            IEnumerable<int> listPagesToLoad = null;
            if (!string.IsNullOrEmpty(range))
            {
                listPagesToLoad = range.ParseRange();
            }
            else
            {
                listPagesToLoad = Enumerable.Range(1, childCount).ToList();
            }

            return this.GetChildNodes(address, listPagesToLoad, childCount);
        }

        /// <summary>
        /// Returns one slot per child in document order, filling only the positions in range and
        /// leaving the rest null. Example: childCount 4 and range {2, 3} give [null, n2, n3, null],
        /// and reading stops right after the third child. Positions outside 1..childCount never
        /// match, so reading then goes on to the parent's end tag.
        /// </summary>
        public IEnumerable<BigXmlNodeInternal> GetChildNodes(
            int[] address,
            IEnumerable<int> range,
            int childCount)
        {
            // An empty range turns off the early stop below: every slot stays null and the loop
            // runs to the parent's end tag.
            int rangeCount = range.Count();
            bool rangeNonZeroLength = rangeCount != 0;

            // The subtree reader starts before the addressed node, and this Read puts it on that
            // node. currentAddress now equals address, so UpdateAddress adds one level for the
            // first child and increments it for each later sibling.
            XmlReader reader = this.NavigateToAddress(address);

            bool moveNext = true;
            bool read = reader.Read();
            bool updateAddress = true;

            List<BigXmlNodeInternal> result = new List<BigXmlNodeInternal>();
            for (int i = 0; i < childCount; i++)
            {
                result.Add(null);
            }

            int originalDepth = reader.Depth;
            int currentIndex = 1;
            int c = 0;
            try
            {
                while (read)
                {
                    // moveNext is false only after a Skip, which has already moved the reader onto
                    // the next sibling; reading again would lose that sibling.
                    if (moveNext)
                    {
                        read = reader.Read();
                    }
                    else
                    {
                        moveNext = true;
                    }

                    switch (reader.NodeType)
                    {
                        case XmlNodeType.Element:
                        case XmlNodeType.Text:
                            BigXmlNodeInternal newNode = null;
                            if (updateAddress)
                            {
                                this.UpdateAddress();
                            }
                            else
                            {
                                updateAddress = true;
                            }

                            // currentIndex is this child's 1-based position among the element and
                            // text children of the addressed node.
                            if (range.Contains(currentIndex))
                            {
                                switch (reader.NodeType)
                                {
                                    case XmlNodeType.Element:
                                        newNode = this.CreateElement(reader);
                                        result[currentIndex - 1] = newNode;
                                        c++;

                                        // Reads through this child's content to size its
                                        // placeholders and leaves the reader on the child's end
                                        // tag, or on the child itself when it is empty, so the
                                        // next Read reaches the following sibling.
                                        int currentChildCount = this.GetChildCount(reader);
                                        for (int i = 0; i < currentChildCount; i++)
                                        {
                                            newNode.ChildNodes.Add(null);
                                        }

                                        break;
                                    case XmlNodeType.Text:
                                        newNode = this.CreateTextNode(reader);
                                        result[currentIndex - 1] = newNode;
                                        c++;
                                        break;
                                }
                            }
                            else
                            {
                                // Unselected children are skipped whole, so their descendants
                                // never reach the switch and nothing deeper is taken for a
                                // sibling.
                                reader.Skip();
                                moveNext = false;
                            }

                            currentIndex++;
                            // c counts the filled slots; once it equals the number of requested
                            // positions, the rest of the file is not read.
                            if (rangeNonZeroLength)
                            {
                                //non zero length range
                                if (c >= rangeCount)
                                {
                                    return result;
                                }
                            }

                            break;
                        case XmlNodeType.EndElement:
                            // An end tag at the starting depth belongs to the addressed node
                            // itself and ends its children.
                            if (reader.Depth == originalDepth)
                            {
                                return result;
                            }

                            break;
                        case XmlNodeType.Attribute:
                            break;
                    }
                }
            }
            finally
            {
                // Runs on the early returns as well, so the file is closed however the loop ends.
                this.Close();
            }

            return result;
        }

        /// <summary>
        /// Counts element start tags and text nodes over the whole file, the same kinds that take
        /// address positions; end tags, comments and whitespace are not counted. Example:
        /// &lt;a&gt;&lt;b&gt;x&lt;/b&gt;&lt;c/&gt;&lt;/a&gt; counts a, b, x and c, which gives 4.
        /// </summary>
        private int CountNodes()
        {
            this.Open();

            int count = 0;
            try
            {
                while (this.reader.Read())
                {
                    switch (this.reader.NodeType)
                    {
                        case XmlNodeType.Element:
                            count++;
                            break;
                        case XmlNodeType.Text:
                            count++;
                            break;
                    }
                }
            }
            finally
            {
                this.Close();
            }

            return count;
        }

        /// <summary>
        /// Counts the addressed node itself and every element and text node inside it; the subtree
        /// reader's Read returns false once the addressed node's end is passed.
        /// </summary>
        public int CountNodes(int[] address)
        {
            XmlReader reader = this.NavigateToAddress(address);

            int count = 0;
            while (reader.Read())
            {
                // this.reader is the file reader under the subtree reader and sits on the same
                // node, so its NodeType is the one just read.
                switch (this.reader.NodeType)
                {
                    case XmlNodeType.Element:
                        count++;
                        break;
                    case XmlNodeType.Text:
                        count++;
                        break;
                }
            }

            this.Close();

            return count;
        }

        /// <summary>
        /// Writes child nodes from a given address.
        /// </summary>
        /// <param name="address">
        /// The address from which to begin writing the child nodes.
        /// </param>
        /// <param name="writer">
        /// The destination writer.
        /// </param>
        /// <param name="writeRoot">
        /// Whether or not to write the node defined by the given address.
        /// </param>
        public void WriteChildNodesFromAddress(
            int[] address,
            XmlWriter writer,
            BackgroundWorker bw,
            IEnumerable<int> range,
            bool writeRoot = false)
        {
            // The returned subtree reader is ignored: navigation leaves this.reader on the
            // addressed node, and writing goes on from there with the file reader.
            this.NavigateToAddress(address);

            //need to position at an element from where to start writing
            //this makes sure it works when the first node is a text node or even <!--comment-->
            while (this.reader.NodeType != XmlNodeType.Element)
            {
                this.reader.Read();
            }

            double percentDone;
            string prefix;

            // With writeRoot the addressed element's start tag and attributes are written too, and
            // closed at the end; without it the children go into whatever element the caller has
            // open on the writer.
            if (writeRoot)
            {
                //write the element first, from where to start writing
                BigXmlNodeInternal.NodeCount++;

                // BigXmlNodeInternal.NodeCount and Total are static and are not reset in this
                // class, so progress is measured across every write made against the same Total.
                if (bw != null)
                {
                    if (BigXmlNodeInternal.NodeCount % NodeStep == 0)
                    {
                        // Example: NodeCount 10000 with Total 40000 reports 25 percent.
                        percentDone = (double)BigXmlNodeInternal.NodeCount
                                      / BigXmlNodeInternal.Total * 100;
                        bw.ReportProgress((int)percentDone);
                        Thread.Sleep(Sleep);
                    }
                }

                // If the writer already maps this namespace to the reader's own prefix, the
                // element is written without a prefix so the writer reuses that binding; otherwise
                // the prefix is passed explicitly.
                prefix = writer.LookupPrefix(this.reader.NamespaceURI);
                if (!string.IsNullOrEmpty(prefix) && prefix == this.reader.Prefix)
                {
                    writer.WriteStartElement(this.reader.LocalName, this.reader.NamespaceURI);
                }
                else
                {
                    writer.WriteStartElement(this.reader.Prefix, this.reader.LocalName, this.reader.NamespaceURI);
                }

                // attributes
                if (this.reader.HasAttributes)
                {
                    // Attributes are written by local name and namespace only, so the writer
                    // chooses their prefix. MoveToElement then brings the reader back to the
                    // element, so IsEmptyElement and the next Read work from there.
                    this.reader.MoveToFirstAttribute();
                    do
                    {
                        writer.WriteAttributeString(
                            this.reader.LocalName, this.reader.NamespaceURI, this.reader.Value);
                    } while (this.reader.MoveToNextAttribute());

                    this.reader.MoveToElement();
                }
            }

            // The 1-based position of the current direct child, counting element and text children
            // only; it is matched against range.
            int childElementIndex = 0;
            int originalDepth = this.reader.Depth;

            // The first node after the start tag is already read here, so moveNext starts false
            // and the loop handles that node before reading again.
            bool moveNext = false;
            bool read = this.reader.Read();
            // Stops at once when the addressed element is empty, since the node after it is not
            // deeper.
            while (read && this.reader.Depth > originalDepth)
            {
                if (moveNext)
                {
                    read = this.reader.Read();
                }
                else
                {
                    moveNext = true;
                }

                // Comments, processing instructions, CDATA and other node kinds are read past and
                // never written; the EOF test ends this at the end of the file.
                while (this.reader.NodeType != XmlNodeType.Element
                       && this.reader.NodeType != XmlNodeType.Text
                       && this.reader.NodeType != XmlNodeType.EndElement && !this.reader.EOF)
                {
                    this.reader.Read();
                }

                // Reaching the addressed element's end tag, or anything shallower, ends the copy.
                if (this.reader.Depth <= originalDepth || this.reader.EOF)
                {
                    break;
                }

                switch (this.reader.NodeType)
                {
                    case XmlNodeType.Element:
                        if (this.reader.Depth == originalDepth + 1)
                        {
                            childElementIndex++;
                        }

                        // A direct child is written only if its position is in range; anything
                        // deeper is always written, because it can only be reached inside a
                        // selected child, the others being skipped whole.
                        if ((this.reader.Depth == originalDepth + 1 && range.Contains(childElementIndex))
                            || (this.reader.Depth != originalDepth + 1))
                        {
                            BigXmlNodeInternal.NodeCount++;

                            if (bw != null)
                            {
                                if (BigXmlNodeInternal.NodeCount % NodeStep == 0)
                                {
                                    percentDone = (double)BigXmlNodeInternal.NodeCount
                                                  / BigXmlNodeInternal.Total * 100;
                                    bw.ReportProgress((int)percentDone);
                                    Thread.Sleep(Sleep);
                                }
                            }

                            prefix = writer.LookupPrefix(this.reader.NamespaceURI);
                            if (!string.IsNullOrEmpty(prefix) && prefix == this.reader.Prefix)
                            {
                                writer.WriteStartElement(this.reader.LocalName, this.reader.NamespaceURI);
                            }
                            else
                            {
                                writer.WriteStartElement(
                                    this.reader.Prefix, this.reader.LocalName, this.reader.NamespaceURI);
                            }

                            // attributes
                            if (this.reader.HasAttributes)
                            {
                                this.reader.MoveToFirstAttribute();
                                do
                                {
                                    writer.WriteAttributeString(
                                        this.reader.LocalName, this.reader.NamespaceURI, this.reader.Value);
                                } while (this.reader.MoveToNextAttribute());

                                this.reader.MoveToElement();
                            }

                            // An empty element produces no EndElement node, so its end is written
                            // here.
                            if (this.reader.IsEmptyElement)
                            {
                                writer.WriteEndElement();
                            }
                        }
                        else
                        {
                            //skip to the next node.
                            this.reader.Skip();
                            // Skip already lands on the next node, so the loop must not read again
                            // before handling it.
                            moveNext = false;
                        }

                        break;
                    case XmlNodeType.EndElement:
                        // End tags of skipped children are never seen, as Skip passes over them;
                        // this test matches the start-tag test so each written start tag gets its
                        // end.
                        if ((this.reader.Depth == originalDepth + 1 && range.Contains(childElementIndex))
                            || (this.reader.Depth != originalDepth + 1))
                        {
                            writer.WriteEndElement();
                        }

                        break;
                    case XmlNodeType.Text:
                        if (this.reader.Depth == originalDepth + 1)
                        {
                            childElementIndex++;
                        }

                        // Text children take positions just like elements, so range can select a
                        // text node.
                        if ((this.reader.Depth == originalDepth + 1 && range.Contains(childElementIndex))
                            || (this.reader.Depth != originalDepth + 1))
                        {
                            BigXmlNodeInternal.NodeCount++;

                            if (bw != null)
                            {
                                if (BigXmlNodeInternal.NodeCount % NodeStep == 0)
                                {
                                    percentDone = (double)BigXmlNodeInternal.NodeCount
                                                  / BigXmlNodeInternal.Total * 100;
                                    bw.ReportProgress((int)percentDone);
                                    Thread.Sleep(Sleep);
                                }
                            }

                            // WriteValue escapes the text as needed for XML.
                            writer.WriteValue(this.reader.Value);
                        }

                        break;
                    case XmlNodeType.Attribute:
                        break;
                }
            }

            if (writeRoot)
            {
                writer.WriteEndElement();
            }

            this.Close();
        }

        /// <summary>
        /// Performs the same streaming copy as the range overload, but every element and text node
        /// below the addressed one is written, so no positions are tracked.
        /// </summary>
        public void WriteChildNodesFromAddress(
            int[] address,
            XmlWriter writer,
            BackgroundWorker bw,
            bool writeRoot = false)
        {
            this.NavigateToAddress(address);

            //need to position at an element from where to start writing
            //this makes sure it works when the first node is a text node or even <!--comment-->
            while (this.reader.NodeType != XmlNodeType.Element)
            {
                this.reader.Read();
            }

            double percentDone;
            string prefix;
            if (writeRoot)
            {
                //write the element first, from where to start writing
                BigXmlNodeInternal.NodeCount++;

                if (bw != null)
                {
                    if (BigXmlNodeInternal.NodeCount % NodeStep == 0)
                    {
                        percentDone = (double)BigXmlNodeInternal.NodeCount
                                      / BigXmlNodeInternal.Total * 100;
                        bw.ReportProgress((int)percentDone);
                        Thread.Sleep(Sleep);
                    }
                }

                prefix = writer.LookupPrefix(this.reader.NamespaceURI);
                if (!string.IsNullOrEmpty(prefix) && prefix == this.reader.Prefix)
                {
                    writer.WriteStartElement(this.reader.LocalName, this.reader.NamespaceURI);
                }
                else
                {
                    writer.WriteStartElement(this.reader.Prefix, this.reader.LocalName, this.reader.NamespaceURI);
                }

                // attributes
                if (this.reader.HasAttributes)
                {
                    this.reader.MoveToFirstAttribute();
                    do
                    {
                        writer.WriteAttributeString(
                            this.reader.LocalName, this.reader.NamespaceURI, this.reader.Value);
                    } while (this.reader.MoveToNextAttribute());

                    this.reader.MoveToElement();
                }
            }

            int originalDepth = this.reader.Depth;

            // Stops when the file ends or the reader comes back up to the addressed element, which
            // also covers an empty addressed element.
            while (this.reader.Read() && this.reader.Depth > originalDepth)
            {
                while (this.reader.NodeType != XmlNodeType.Element
                       && this.reader.NodeType != XmlNodeType.Text
                       && this.reader.NodeType != XmlNodeType.EndElement && !this.reader.EOF)
                {
                    this.reader.Read();
                }

                if (this.reader.Depth <= originalDepth || this.reader.EOF)
                {
                    break;
                }

                switch (this.reader.NodeType)
                {
                    case XmlNodeType.Element:
                        BigXmlNodeInternal.NodeCount++;

                        if (bw != null)
                        {
                            if (BigXmlNodeInternal.NodeCount % NodeStep == 0)
                            {
                                percentDone = (double)BigXmlNodeInternal.NodeCount
                                              / BigXmlNodeInternal.Total * 100;
                                bw.ReportProgress((int)percentDone);
                                Thread.Sleep(Sleep);
                            }
                        }

                        prefix = writer.LookupPrefix(this.reader.NamespaceURI);
                        if (!string.IsNullOrEmpty(prefix) && prefix == this.reader.Prefix)
                        {
                            writer.WriteStartElement(this.reader.LocalName, this.reader.NamespaceURI);
                        }
                        else
                        {
                            writer.WriteStartElement(
                                this.reader.Prefix, this.reader.LocalName, this.reader.NamespaceURI);
                        }

                        // attributes
                        if (this.reader.HasAttributes)
                        {
                            this.reader.MoveToFirstAttribute();
                            do
                            {
                                writer.WriteAttributeString(
                                    this.reader.LocalName, this.reader.NamespaceURI, this.reader.Value);
                            } while (this.reader.MoveToNextAttribute());

                            this.reader.MoveToElement();
                        }

                        if (this.reader.IsEmptyElement)
                        {
                            writer.WriteEndElement();
                        }

                        break;
                    case XmlNodeType.EndElement:
                        // Each end tag below the addressed element belongs to a start tag written
                        // above, so it is always mirrored.
                        writer.WriteEndElement();

                        break;
                    case XmlNodeType.Text:
                        BigXmlNodeInternal.NodeCount++;

                        if (bw != null)
                        {
                            if (BigXmlNodeInternal.NodeCount % NodeStep == 0)
                            {
                                percentDone = (double)BigXmlNodeInternal.NodeCount
                                              / BigXmlNodeInternal.Total * 100;
                                bw.ReportProgress((int)percentDone);
                                Thread.Sleep(Sleep);
                            }
                        }

                        writer.WriteValue(this.reader.Value);

                        break;
                    case XmlNodeType.Attribute:
                        break;
                }
            }

            if (writeRoot)
            {
                writer.WriteEndElement();
            }

            this.Close();
        }

        /// <summary>
        /// Gets the child count of the element defined by address.
        /// </summary>
        /// <param name="address">
        /// The address.
        /// </param>
        /// <returns>
        /// The number of child nodes.
        /// </returns>
        public int GetChildCount(int[] address)
        {
            // Opens the file, moves to the address and counts its direct element and text
            // children; the file is closed even when navigation throws for a bad address.
            int childCount = 0;
            try
            {
                XmlReader reader = this.NavigateToAddress(address);
                childCount = this.GetChildCount(reader);
            }
            finally
            {
                this.Close();
            }

            return childCount;
        }

        /// <summary>
        /// Gets all child nodes at once given an address.
        /// </summary>
        /// <param name="address">
        /// The address.
        /// </param>
        /// <returns>
        /// The <see cref="BigXmlNodeInternal"/>.
        /// </returns>
        public BigXmlNodeInternal GetAllFromAddress(int[] address)
        {
            // Unlike GetChildNodes, loads the whole subtree at once: it is parsed into a DOM node
            // and converted recursively, so memory grows with the size of the subtree.
            try
            {
                XmlReader subtreeReader = this.NavigateToAddress(address);

                //need to position at an element from where to start writing
                //this makes sure it works when the first node is a text node or even <!--comment-->
                while (subtreeReader.NodeType != XmlNodeType.Element)
                {
                    subtreeReader.Read();
                }

                XmlNode node = null;

                // ReadSubtree limits ReadNode to the addressed element and what it contains.
                using (XmlReader myreader = subtreeReader.ReadSubtree())
                {
                    node = this.XmlDocument.ReadNode(myreader);
                }

                // address is the start of the numbering passed down to every descendant.
                return this.ParseXmlNode(node, address.ToList());
            }
            finally
            {
                this.Close();
            }
        }

        /// <summary>
        /// Opens the XML file.
        /// </summary>
        public void Open()
        {
            // Each call makes a new reader at the start of the file, so every lookup by address
            // begins a fresh pass.
            this.reader = XmlReader.Create(this.path, this.xmlReaderSettings);
            this.opened = true;
        }

        /// <summary>
        /// Closes the file.
        /// </summary>
        public void Close()
        {
            // When no reader is open it only clears the field, so it can follow an earlier Close.
            if (this.reader != null)
            {
                this.reader.Close();
                this.opened = false;
            }

            this.reader = null;
        }

        /// <summary>
        /// Moves the reader at the given node address.
        /// </summary>
        /// <param name="address">
        /// The address.
        /// </param>
        /// <returns>
        /// The <see cref="XmlReader"/>.
        /// </returns>
        public XmlReader NavigateToAddress(int[] address)
        {
            // Rejects negative positions before the file is opened.
            foreach (int i in address)
            {
                if (i < 0)
                {
                    throw new System.ArgumentException("address");
                }
            }

            // Starts at the file's first node with an empty address, so currentAddress reflects
            // this pass alone.
            this.Open();

            this.ResetAddress();

            // moveNext turns false when the file ends; read is cleared after a Skip so the node it
            // landed on is handled without another Read; updateAddress is cleared when that node
            // was already counted right after the Skip.
            bool moveNext = true;
            bool read = true;
            bool updateAddress = true;

            // Counts siblings at the level being searched. Example for [1, 3]: the root gives [1];
            // its first child gives [1, 1] and is skipped, landing on the second, [1, 2], which is
            // skipped to the third, [1, 3], whose subtree is returned.
            int currentIndex = 1;

            while (moveNext)
            {
                if (read)
                {
                    moveNext = this.reader.Read();
                }
                else
                {
                    read = true;
                }

                switch (this.reader.NodeType)
                {
                    case XmlNodeType.Element:
                    case XmlNodeType.Text:
                        if (updateAddress)
                        {
                            this.UpdateAddress();
                        }
                        else
                        {
                            updateAddress = true;
                        }

                        // The reader's depth can index address because the walk goes one level
                        // deeper only after the current level matches, and before the full address
                        // has matched.
                        if (currentIndex < address[this.reader.Depth])
                        {
                            // A sibling before the wanted one is skipped whole, together with its
                            // descendants.
                            this.reader.Skip();
                            read = false;
                            updateAddress = false;
                            currentIndex++;
                            this.UpdateAddress();
                            //need to advance to next element when skipping
                            if (this.reader.Depth < address.Length - 1)
                            {
                                // Above the target level, the node Skip landed on is left for the
                                // next pass; at the target level it falls through, so a match is
                                // caught at once.
                                break;
                            }
                        }

                        // SequenceEqual also compares lengths, so a node matches only at the exact
                        // depth of the address.
                        if (this.CurrentAddress.SequenceEqual(address))
                        {
                            return this.reader.ReadSubtree();
                        }

                        // Once the wanted sibling at this level is reached, counting starts over
                        // at 1 for its children.
                        if (currentIndex > 1 && currentIndex == address[this.reader.Depth])
                        {
                            currentIndex = 1;
                        }

                        break;
                }
            }

            // The file ended without a match, for example when a position is past the last child.
            this.Close();

            throw new System.Xml.XmlException("Address is out of scope of this document.");
        }

        /// <summary>
        /// Gets the document type.
        /// </summary>
        /// <returns>
        /// The <see cref="XmlDocumentType"/>.
        /// </returns>
        public XmlDocumentType GetDocumentType()
        {
            // Looks only ahead of the root: a DOCTYPE comes before the first element, so meeting
            // an element first means there is none.
            this.Open();

            try
            {
                while (this.reader.Read())
                {
                    switch (this.reader.NodeType)
                    {
                        case XmlNodeType.DocumentType:
                            // XmlReader exposes the public and system identifiers as the PUBLIC
                            // and SYSTEM attributes of the DocumentType node and the internal
                            // subset as its Value; an empty subset becomes null.
                            var result = this.XmlDocument.CreateDocumentType(
                                this.reader.Name,
                                this.reader.GetAttribute("PUBLIC"),
                                this.reader.GetAttribute("SYSTEM"),
                                string.IsNullOrEmpty(this.reader.Value) ? null : this.reader.Value);
                            return result;
                        case XmlNodeType.Element:
                            return null;
                    }
                }
            }
            finally
            {
                this.Close();
            }

            return null;
        }

        #region Utility Methods

        /// <summary>
        /// Builds the tree for a fully loaded DOM node. Only element and text children take
        /// positions, so skipped kinds such as comments leave no gap. Example: address [1, 3] with
        /// children element, comment, text gives the children [1, 3, 1] and [1, 3, 2].
        /// </summary>
        private BigXmlNodeInternal ParseXmlNode(XmlNode node, IList<int> address)
        {
            // create the addresses, but there are clones of each
            var result = BigXmlNodeInternal.Create(node, address.ToArray(), address.ToArray());
            int currentIndex = 1;
            foreach (XmlNode childNode in node.ChildNodes)
            {
                if (childNode.NodeType == XmlNodeType.Element
                    || childNode.NodeType == XmlNodeType.Text)
                {
                    // The child's position is appended to addressCopy, not to address, which later
                    // siblings still need.
                    var addressCopy = address.DeepClone();
                    addressCopy.Add(currentIndex);
                    var childResult = this.ParseXmlNode(childNode, addressCopy);
                    result.ChildNodes.Add(childResult);
                    currentIndex++;
                }
            }

            return result;
        }

        /// <summary>
        /// Counts the direct element and text children of the node the reader is on, leaving the
        /// reader on that node's end tag. A subtree reader still in its initial state is first
        /// moved onto its node. Example: &lt;a&gt;&lt;b/&gt;text&lt;c&gt;x&lt;/c&gt;&lt;/a&gt;
        /// gives 3: b, the text and c, with c's content skipped.
        /// </summary>
        private int GetChildCount(XmlReader reader)
        {
            int count = 0;

            bool moveNext = true;
            bool read = true;

            if (reader.NodeType == XmlNodeType.None)
            {
                read = reader.Read();
            }

            int originalDepth = reader.Depth;

            // A self-closing element has no EndElement to wait for, so it has no children and the
            // reader is not moved.
            if (reader.IsEmptyElement)
            {
                return 0;
            }

            while (read)
            {
                if (moveNext)
                {
                    read = reader.Read();
                }
                else
                {
                    moveNext = true;
                }

                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                    case XmlNodeType.Text:
                        if (reader.NodeType == XmlNodeType.Element)
                        {
                            // Non-empty children are skipped whole so their contents are not
                            // counted, and Skip lands on the next sibling, which the next pass
                            // handles without reading; empty children need no Skip, as the next
                            // Read already leaves them.
                            if (!reader.IsEmptyElement)
                            {
                                reader.Skip();
                                moveNext = false;
                            }
                        }

                        count++;
                        break;
                    // Only the node's own end tag, at the starting depth, ends the count.
                    case XmlNodeType.EndElement:
                        if (reader.Depth == originalDepth)
                        {
                            return count;
                        }

                        break;
                    case XmlNodeType.Attribute:
                        break;
                }
            }

            return count;
        }

        /// <summary>
        /// Brings currentAddress in line with the reader after it moves onto an element or text
        /// node: a move one level down adds a 1 for the new level, and a move to a sibling adds 1
        /// to the entry at the reader's depth. Example: from [1, 2], entering its first child gives
        /// [1, 2, 1], and the next sibling gives [1, 2, 2].
        /// </summary>
        private void UpdateAddress()
        {
            bool wasAdded = false;
            // Depth d needs d + 1 entries, so an empty address at the root, depth 0, becomes [1].
            while (this.reader.Depth > this.currentAddress.Count - 1)
            {
                this.currentAddress.Add(1);
                wasAdded = true;
            }

            if (!wasAdded)
            {
                this.currentAddress[this.reader.Depth] = this.currentAddress[this.reader.Depth] + 1;
            }
        }

        /// <summary>
        /// Emptied at the start of each pass so positions are counted from the root again.
        /// </summary>
        private void ResetAddress()
        {
            this.currentAddress.Clear();
        }

        /// <summary>
        /// The text node takes the address the reader is at, so UpdateAddress must have run for
        /// this node first.
        /// </summary>
        private BigXmlNodeInternal CreateTextNode(XmlReader reader)
        {
            var textNode = this.document.CreateTextNode(reader.Value);
            return BigXmlNodeInternal.Create(textNode, this.currentAddress.ToArray(), this.currentAddress.ToArray());
        }

        /// <summary>
        /// Copies only the element's name and attributes, with the address the reader is at; its
        /// children are read elsewhere, and UpdateAddress must have run for this node first.
        /// </summary>
        private BigXmlNodeInternal CreateElement(XmlReader reader)
        {
            var element = this.document.CreateElement(reader.Prefix, reader.LocalName, reader.NamespaceURI);

            // attributes
            if (reader.HasAttributes)
            {
                reader.MoveToFirstAttribute();
                do
                {
                    if (reader.NodeType == XmlNodeType.Attribute)
                    {
                        // Namespace declarations are kept too: a prefix may be used only in
                        // attribute values, such as type="tns:T" in a schema.
                        var attr = this.document.CreateAttribute(reader.Prefix, reader.LocalName, reader.NamespaceURI);
                        attr.Value = reader.Value;
                        element.SetAttributeNode(attr);
                    }
                } while (reader.MoveToNextAttribute());

                // Returns the reader to the element, so callers can go on with IsEmptyElement and
                // GetChildCount from it.
                reader.MoveToElement();
            }

            return BigXmlNodeInternal.Create(element, this.currentAddress.ToArray(), this.currentAddress.ToArray());
        }

        #endregion
    }
}
