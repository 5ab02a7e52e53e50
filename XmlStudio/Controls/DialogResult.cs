namespace XmlStudio.Controls
{
    /// <summary>
    /// How the colour picker was closed.
    /// </summary>
    public enum DialogResult
    {
        OK,
        Cancel
    }
}
