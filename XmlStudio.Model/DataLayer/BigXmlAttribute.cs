namespace XmlStudio.DataLayer {
	using System.Diagnostics.CodeAnalysis;
	using XmlStudio.Interfaces;

	/// <summary>
	/// Low-Level representation of XmlAttribute class
	/// </summary>
	[SuppressMessage("Microsoft.Maintainability", "CA1501:AvoidExcessiveInheritance", Justification = "Most of the members are actually wrappers over text members. This is required to get OriginalValue you may suggest different design")]
	[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "This class is the XmlNode analog")]
	internal class BigXmlAttribute : IBigXmlAttribute {
		/// <summary>
		/// Initializes a new instance of the BigXmlAttribute class with the specified
		/// prefix, name, namespace URI, and value.
		/// </summary>
		/// <param name="prefix">The prefix of the attribute.</param>
		/// <param name="localName">The local name of the attribute.</param>
		/// <param name="namespaceURI">The namespace URI of the attribute.</param>
		/// <param name="value">The value of the attribute.</param>
		public BigXmlAttribute(string prefix, string localName, string namespaceURI, string value) {
			// All properties have private setters, so an attribute never changes after
			// construction.
			this.Prefix = prefix;
			this.LocalName = localName;
			this.NamespaceURI = namespaceURI;
			this.Value = value;
		}

		/// <summary>
		/// Initializes a new instance of the BigXmlAttribute class with the specified
		/// prefix, name, namespace URI, and value.
		/// </summary>
		/// <param name="name">The name of the attribute.</param>
		/// <param name="value">The value of the attribute.</param>
		public BigXmlAttribute(string name, string value) : this(string.Empty, name, string.Empty, value) {
		}

		/// <summary>
		/// Gets the prefix of the attribute.
		/// </summary>
		public string Prefix { get; private set; }

		/// <summary>
		/// Gets the local name of the attribute.
		/// </summary>
		public string LocalName { get; private set; }

		/// <summary>
		/// Gets the namespace URI of this attribute.
		/// </summary>
		public string NamespaceURI { get; private set; }

		/// <summary>
		/// Gets the value of the attribute.
		/// </summary>
		public string Value { get; private set; }

		/// <summary>
		/// Gets the name of the attribute.
		/// </summary>
		public string Name {
			get {
				// Prefix "x" with local name "id" gives "x:id". A null or empty prefix gives just
				// "id".
				return string.IsNullOrEmpty(this.Prefix) ? this.LocalName : string.Format("{0}:{1}", this.Prefix, this.LocalName);
			}
		}

		/// <summary>
		/// Creates a unique key
		/// </summary>
		/// <param name="prefix">Attribute Prefix</param>
		/// <param name="localName">Attribute Local Name</param>
		/// <param name="namespaceURI">Attribute Namespace URI</param>
		/// <returns>A unique key based on prefix, localName and NamespaceURI</returns>
		public static string CreateKey(string prefix, string localName, string namespaceURI) {
			// The three parts are joined with colons, and null parts become empty. So (null, "id",
			// null) gives ":id:", and ("x", "id", "urn:a") gives "x:id:urn:a".
			return string.Format("{0}:{1}:{2}", prefix, localName, namespaceURI);
		}
	}
}
