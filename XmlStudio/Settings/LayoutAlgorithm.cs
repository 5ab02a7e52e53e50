namespace XmlStudio.Settings
{
    /// <summary>
    /// How the graph is laid out.
    /// </summary>
    public enum LayoutAlgorithm
    {
        Tree
    }
}
