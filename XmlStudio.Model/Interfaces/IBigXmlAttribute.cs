/*
 * Read-only view of an XML attribute's qualified name parts and value.
 */
namespace XmlStudio.Interfaces {
    public interface IBigXmlAttribute {
        string Prefix { get; }

        string LocalName { get; }

        string Name { get; }

        string NamespaceURI { get; }

        string Value { get; }
    }
}
