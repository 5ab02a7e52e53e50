namespace XmlStudio.DataLayer {
	using System.Collections.Generic;
	using System.Diagnostics.CodeAnalysis;
	using System.Linq;
	using System.Xml;
	using XmlStudio.Enums;
	using XmlStudio.Interfaces;

	/// <summary>
	/// Representation of BigXmlDocument. It can be used to  an Xml document with ability to navigate dynamically.
	/// </summary>
	/// <remarks>By design this is low-level class used by XmlModle class. The document is delay-loaded</remarks>
	[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "this is actually a Facade class, but exposes an interface instead")]
	internal class BigXmlDocument : IBigXmlDocument {
		/// <summary>
		/// Initializes a new instance of the BigXmlDocument class.
		/// </summary>
		public BigXmlDocument() {
			this.reader = new BigXmlReader();
		}

		/// <summary>
		/// Initializes a new instance of the BigXmlDocument class.
		/// </summary>
		/// <param name="path">The full file path.</param>
		public BigXmlDocument(string path) {
			this.path = path;
			this.reader = new BigXmlReader(path);
		}

		/// <summary>
		/// Gets or sets the root element of the document.
		/// </summary>
		public BigXmlNode Root {
			get {
				// After RemoveRootNode, reads return null even though a root could be loaded. This
				// lasts until a non-null root is assigned.
				if (this.rootRemoved) {
					return null;
				}

				// The root is read from the file on first access and cached. Later reads return
				// the same node.
				return this.root ?? (this.root = this.GetRootElement());
			}

			set {
				// Assigning null does not set rootRemoved, so the next read reloads the root from
				// the reader. Only RemoveRootNode makes null stick.
				if (value != null) {
					this.rootRemoved = false;
				}

				// A value that is not a BigXmlNodeInternal is stored as null, so it behaves like
				// assigning null.
				this.root = value as BigXmlNodeInternal;
			}
		}

		/// <summary>
		/// Gets the Reader instance which is used by this low-level Xml Document.
		/// </summary>
		public IBigXmlReader Reader {
			get {
				return this.XmlReader;
			}
		}

		/// <summary>
		/// Gets the DOM document to be used for creating new Xml nodes.
		/// </summary>
		private BigXmlReader XmlReader {
			get {
				// The reader is recreated from the path when it is missing. With no path, the
				// current reader is returned as is, even if it is null.
				if (this.reader == null && !string.IsNullOrEmpty(this.path)) {
					this.reader = new BigXmlReader(this.path);
					return this.reader;
				} else {
					return this.reader;
				}
			}
		}

		/// <summary>
		/// Gets the document type if any.
		/// </summary>
		/// <returns>A document type if any.</returns>
		public XmlDocumentType GetDocumentType() {
			return this.Reader.GetDocumentType();
		}

		/// <summary>
		/// Gets child node of a parent node.
		/// </summary>
		/// <param name="parent">Parent node.</param>
		/// <param name="range">Range</param>
		/// <returns>An enumeration of Big Xml Nodes that are children</returns>
		public IEnumerable<BigXmlNodeInternal> GetChildNodes(BigXmlNodeInternal parent, string range) {
			IEnumerable<BigXmlNodeInternal> childs = this.GetChildNodes(parent.Address, range);
			foreach (BigXmlNodeInternal child in childs) {
				// Each loaded child is attached under the parent's DOM node and linked back to the
				// parent wrapper.
				parent.XmlNode.AppendChild(child.XmlNode);
				child.SetParent(parent);
			}

			return childs;
		}

		/// <summary>
		/// Gets child node of a parent node.
		/// </summary>
		/// <param name="parent">Parent node.</param>
		/// <param name="range">Range</param>
		/// <returns>An enumeration of Big Xml Nodes that are children</returns>
		public IEnumerable<BigXmlNodeInternal> GetChildNodes(BigXmlNodeInternal parent, IEnumerable<int> range) {
			int[] address = parent.Address;
			// The reader works on the file, so a node whose address changed after edits must be
			// looked up by its original address. With no original address, the current one is
			// used.
			if (parent.OriginalAddress != null && parent.Address.SequenceEqual(parent.OriginalAddress)) {
				// nop, address is fine
				address = parent.Address;
			} else if (parent.OriginalAddress != null && !parent.Address.SequenceEqual(parent.OriginalAddress)) {
				address = parent.OriginalAddress;
				// the node has been modified, use the original address for the search
			}

			IEnumerable<BigXmlNodeInternal> childs = this.Reader.GetChildNodes(address, range, parent.TotalChildCount);
			// Null entries are skipped when attaching, but they are still present in the returned
			// sequence.
			foreach (BigXmlNodeInternal child in childs.Where(child => child != null)) {
				parent.XmlNode.AppendChild(child.XmlNode);
				child.SetParent(parent);
			}

			return childs;
		}

		/// <summary>
		/// Gets child node of a parent node.
		/// </summary>
		/// <param name="address">Parent node address.</param>
		/// <param name="range">Range</param>
		/// <returns>An enumeration of child Big Xml Nodes</returns>
		[SuppressMessage("Microsoft.Naming", "CA1725:ParameterNamesShouldMatchBaseDeclaration", MessageId = "1#", Justification = "Explicit support of interface")]
		public IEnumerable<BigXmlNodeInternal> GetChildNodes(int[] address, string range) {
			// This overload uses the reader field directly and does not recreate it from the path.
			return this.reader.GetChildNodes(address, range);
		}

		/// <summary>
		/// Writes the Xml Document Type to the specified <see cref="XmlWriter"/>, if any.
		/// </summary>
		/// <param name="documentType">DTD to write.</param>
		/// <param name="writer">The specified <see cref="XmlWriter"/>.</param>
		public void WriteXmlDocumentType(XmlDocumentType documentType, XmlWriter writer) {
			// A null document type writes nothing, so a document without a DOCTYPE is saved
			// without one.
			if (documentType != null) {
				writer.WriteDocType(documentType.Name, documentType.PublicId, documentType.SystemId, documentType.InternalSubset);
			}
		}

		/// <summary>
		/// Removes the root element of this instance.
		/// It performs logical removing which means that the XmlDocument is not changed,
		/// but the Root property gets null
		/// </summary>
		public void RemoveRootNode() {
			// The flag is set before the setter runs. The setter clears it only for non-null
			// values, so this null assignment keeps the root hidden.
			this.rootRemoved = true;
			this.Root = null;
		}

		/// <summary>
		/// Gets the root Xml element BigXmlNode.
		/// </summary>
		/// <returns>A <see cref="BigXmlNodeInternal"/></returns>
		private BigXmlNodeInternal GetRootElement() {
			return this.XmlReader.GetRootElement();
		}

		#region Fields

		private string path = string.Empty;
		private BigXmlReader reader;
		private BigXmlNodeInternal root;
		private bool rootRemoved = false;

		#endregion
	}
}
