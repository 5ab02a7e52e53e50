/*
 * Selects whether the application works on plain XML or XSD documents.
 */
namespace XmlStudio.Interfaces {
    public enum ApplicationMode {
        Xml,
        Xsd
    }
}
