/*
 * Validates element names, prefixes, namespace URIs, attribute names and attribute values by
 * trying to build them with the XML APIs. Each check returns an empty string when the build
 * succeeds, or the caught exception's message when it fails, so callers test for emptiness rather
 * than catching.
 */
using System;
using System.Xml;
using System.Xml.Linq;

namespace XmlStudio.Utilities {
	public static class XmlChecker {
		public static string CheckElementName(string elementName) {
			try {
				var ele = new XElement(elementName);
				return string.Empty;
			} catch (XmlException ex) {
				return ex.Message;
			} catch (ArgumentException ex) { // an empty name
				return ex.Message;
			}
		}
		/// <summary>
		/// Only XmlException is caught here, unlike the name checks, so other exceptions reach the
		/// caller.
		/// </summary>
		public static string CheckElementPrefix(string prefix) {
			try {
				var xd = new XmlDocument();
				// The fixed local name and namespace mean any XmlException comes from the prefix
				// alone.
				XmlElement test = xd.CreateElement(prefix, "element","http://namespace.example/");
				return string.Empty;
			} catch (XmlException ex) {
				return ex.Message;
			}
		}
		public static string CheckElementNamespaceUri(string namespaceUri) {
			try {
				if (!string.IsNullOrEmpty(namespaceUri)) { //namespace can be empty
					// The expanded-name form {uri}element makes XName parse the URI; the braces
					// are doubled to escape them in string.Format.
					var test = new XElement(XName.Get(string.Format("{{{0}}}element", namespaceUri)));
				}
				return string.Empty;
			} catch (XmlException ex) {
				return ex.Message;
			}
		}
		public static string CheckAttributeName(string attributeName) {
			try {
				var xa = new XAttribute(attributeName, "value");
				return string.Empty;
			} catch (XmlException ex) {
				return ex.Message;
			} catch (ArgumentException ex) { // an empty name
				return ex.Message;
			}
		}
		/// <summary>
		/// Setting the value checks no characters, so they are verified as well; only an
		/// XmlException counts as invalid here.
		/// </summary>
		public static string CheckAttributeValue(string attributeValue) {
			try {
				var xd = new XmlDocument();
				XmlAttribute test = xd.CreateAttribute("attribute");
				test.Value = attributeValue;
				XmlConvert.VerifyXmlChars(test.Value);
				return string.Empty;
			} catch (XmlException ex) {
				return ex.Message;
			}
		}
	}
}
