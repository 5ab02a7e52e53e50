using global::GraphSharp.Controls;
using QuickGraph;
using XmlStudio.ViewModel.Node;

namespace XmlStudio.GraphSharp
{
	/// <summary>
	/// The graph of the loaded nodes: a vertex for each node, an edge from each parent to its
	/// children.
	/// </summary>
	public class XmlGraph : BidirectionalGraph<XmlNodeViewModel, XmlNodeEdge>
	{
	}

	/// <summary>
	/// Shows an <see cref="XmlGraph"/>; XAML cannot name the generic layout control itself.
	/// </summary>
	public class XmlGraphLayout : GraphLayout<XmlNodeViewModel, XmlNodeEdge, XmlGraph>
	{
	}
}
