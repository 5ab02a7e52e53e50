using XmlStudio.DataLayer;
using XmlStudio.ViewModel.Node;

namespace XmlStudio.ViewModel
{
    /// <summary>
    /// What CreateXsdElementCommand creates and under which node; a null parameter creates the
    /// schema root.
    /// </summary>
    public class CreateXsdElementParam
    {
        public XsdElement ElementType { get; set; }

        public BigXmlNode Node { get; set; }
    }

    /// <summary>
    /// The element EditXsdElementCommand edits, and which schema construct it is.
    /// </summary>
    public class EditXsdElementParam
    {
        public XmlElementViewModel Element { get; set; }

        public XsdElement ElementType { get; set; }
    }
}
