/*
 * Placement choice passed with a reference node when inserting, moving or copying nodes.
 */
namespace XmlStudio.Enums {

    public enum InsertMode {
        First,
        Before,
        After,
        Last
    }
}
