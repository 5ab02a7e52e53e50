using System.Windows.Media;
using XmlStudio.Interfaces;

namespace XmlStudio.ViewModel.Node {
    /// <summary>
    /// The colours chosen for one node's vertex.
    /// </summary>
    public class NodeAppearance : IAppearance {
        public Brush FillBrush { get; set; }

        public Brush StrokeBrush { get; set; }
    }
}
