namespace XmlStudio.Models.Actions {
	using System;
	using System.Diagnostics.Contracts;
	using XmlStudio.DataLayer;
	using XmlStudio.Interfaces;
	using XmlStudio.Models.Events;
	using XmlStudio.Utilities;

	/// <summary>
	/// Represents Add Attribute action which can be executed or rolled-back.
	/// </summary>
	internal sealed class AddAttributeAction : XmlModelAction {
		/// <summary>
		/// Initializes a new instance of the AddAttributeAction class.
		/// </summary>
		/// <param name="model">The Xml Model which contains the node.</param>
		/// <param name="node">The node to which the attribute will be added.</param>
		/// <param name="name">The name of the new attribute.</param>
		/// <param name="value">The value of the new attribute.</param>
		public AddAttributeAction(IXmlModelWithNotifications model, BigXmlNodeInternal node, string name, string value) : base(model) {
			this.node = node;
			this.wasModified = node.Modified;
			this.name = name;
			this.value = value;
			// This overload leaves prefix and namespaceURI null. String.Format renders null as
			// empty, so undo for name "id" looks up the key ":id:".
			this.withNamespace = false;
			this.address = this.node.Address.DeepClone();
		}

		/// <summary>
		/// Initializes a new instance of the AddAttributeAction class.
		/// </summary>
		/// <param name="model">The Xml Model which contains the node.</param>
		/// <param name="node">The node to which the attribute will be added.</param>
		/// <param name="prefix">The prefix of the new attribute.</param>
		/// <param name="localName">The local name of the new attribute.</param>
		/// <param name="namespaceURI">The namespace of the new attribute.</param>
		/// <param name="value">The value of the new attribute.</param>
		public AddAttributeAction(IXmlModelWithNotifications model, BigXmlNodeInternal node, string prefix, string localName, string namespaceURI, string value) : base(model) {
			this.node = node;
			this.wasModified = node.Modified;
			this.name = localName;
			// A null namespace is normalized to empty, so the lookup key and the DOM calls see the
			// same value.
			this.namespaceURI = string.IsNullOrEmpty(namespaceURI) ? string.Empty : namespaceURI;
			this.value = value;
			this.withNamespace = true;
			this.prefix = prefix;
			// The address may be null here and is guarded. The other constructor clones it without
			// a check.
			if (this.node.Address != null) {
				this.address = this.node.Address.DeepClone();
			}
		}

		/// <summary>
		/// Torns all informations about Action into it's string representation
		/// </summary>
		/// <returns>String representation of current action</returns>
		public override string ToString() {
			Contract.Ensures(Contract.Result<string>() != null);

			return "AddAttributeAction";
		}

		/// <summary>
		/// This method contains the code that is actually executed when adding attribute occurs.
		/// </summary>
		protected override void ExecuteCore() {
			// Only elements can carry attributes. Any other node type throws XmlException before
			// anything changes.
			if (this.node.XmlNode as System.Xml.XmlElement != null) {
				if (this.withNamespace) {
					var attr = new BigXmlAttribute(this.prefix, this.name, this.namespaceURI, this.value);
					this.node.AddAttribute(attr);
					// The attribute is created with its prefix and namespace. SetAttributeNode
					// replaces an existing attribute with the same local name and namespace.
					System.Xml.XmlAttribute xmlAttribute = (node.XmlNode as System.Xml.XmlElement).OwnerDocument.CreateAttribute(this.prefix, this.name, this.namespaceURI);
					xmlAttribute.Value = value;
					(node.XmlNode as System.Xml.XmlElement).SetAttributeNode(xmlAttribute);
					this.node.SetModified(true);
					this.model.SetModified(true);

					this.model.OnAttributeAdded(new AttributeAddedEventArgs<BigXmlNode, Interfaces.IBigXmlAttribute>(this.node, attr));
					this.model.OnRawXmlChanged(new RawXmlChangedEventArgs());
				} else {
					var attr = new BigXmlAttribute(this.prefix, this.name, this.namespaceURI, this.value);
					this.node.AddAttribute(attr);
					(this.node.XmlNode as System.Xml.XmlElement).SetAttribute(this.name, this.value);
					this.node.SetModified(true);
					this.model.SetModified(true);

					this.model.OnAttributeAdded(new AttributeAddedEventArgs<BigXmlNode, Interfaces.IBigXmlAttribute>(this.node, attr));
					this.model.OnRawXmlChanged(new RawXmlChangedEventArgs());
				}
			} else {
				throw new System.Xml.XmlException("Cannot set attribute on non element!");
			}
		}

		/// <summary>
		/// This method contains the code that is actually executed when adding attribute is rolled back.
		/// </summary>
		protected override void UnExecuteCore() {
			if (this.node.XmlNode as System.Xml.XmlElement != null) {
				if (this.withNamespace) {
					IBigXmlAttribute attribute;
					// This key must match how the node stores attributes; it uses the same format
					// as BigXmlAttribute.CreateKey. Prefix "x", name "id" and namespace "urn:a"
					// give "x:id:urn:a".
					string key = string.Format("{0}:{1}:{2}", this.prefix, this.name, this.namespaceURI);
					this.node.Attributes.TryGetValue(key, out attribute);
					// Undo throws if the attribute is not found. This happens before anything is
					// removed.
					if (attribute == null) {
						throw new InvalidOperationException("Attribute is missing");
					}

					this.node.RemoveAttribute(this.name, this.namespaceURI, this.prefix);
					(this.node.XmlNode as System.Xml.XmlElement).RemoveAttribute(this.name, this.namespaceURI);
					this.node.SetModified(this.wasModified);
					this.model.OnAttributeRemoved(new AttributeRemovedEventArgs<BigXmlNode, Interfaces.IBigXmlAttribute>(this.node, attribute));
					this.model.OnRawXmlChanged(new RawXmlChangedEventArgs());
				} else {
					IBigXmlAttribute attribute;
					string key = string.Format("{0}:{1}:{2}", this.prefix, this.name, this.namespaceURI);
					this.node.Attributes.TryGetValue(key, out attribute);
					if (attribute == null) {
						throw new InvalidOperationException("Attribute is missing");
					}

					this.node.RemoveAttribute(this.name, this.namespaceURI, this.prefix);
					(this.node.XmlNode as System.Xml.XmlElement).RemoveAttribute(this.name);
					this.node.SetModified(this.wasModified);
					this.model.OnAttributeRemoved(new AttributeRemovedEventArgs<BigXmlNode, Interfaces.IBigXmlAttribute>(this.node, attribute));
					this.model.OnRawXmlChanged(new RawXmlChangedEventArgs());
				}
			}
		}

		#region Fields

		private BigXmlNodeInternal node;
		private string name;
		private string prefix;
		private string value;
		private string namespaceURI;
		private bool withNamespace = false;

		#endregion
	}
}
