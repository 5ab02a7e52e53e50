namespace XmlStudio.Interfaces {
    /// <summary>
    /// How the view shows a node; the view keeps it on the node so it survives a new layout.
    /// </summary>
    public interface IAppearance {
    }
}
