// Stand-in for the GraphSharp graph layout library (no package registry serves it): a plain
// control that places the graph's vertices as a tree and draws its edges as lines. Only the
// members XmlStudio uses.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;
using QuickGraph;

namespace GraphSharp.Controls
{
    public interface IAnimationContext
    {
    }

    /// <summary>
    /// The position of a vertex on its canvas.
    /// </summary>
    public static class DragBehaviour
    {
        public static readonly DependencyProperty XProperty = DependencyProperty.RegisterAttached(
            "X", typeof(double), typeof(DragBehaviour), new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsParentArrange));

        public static readonly DependencyProperty YProperty = DependencyProperty.RegisterAttached(
            "Y", typeof(double), typeof(DragBehaviour), new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsParentArrange));
    }

    /// <summary>
    /// Shows one vertex; its template comes from the program's resources.
    /// </summary>
    public class VertexControl : Control
    {
        public static readonly DependencyProperty VertexProperty = DependencyProperty.Register("Vertex", typeof(object), typeof(VertexControl));

        public static readonly DependencyProperty FillBrushProperty = DependencyProperty.Register("FillBrush", typeof(Brush), typeof(VertexControl));

        public static readonly DependencyProperty StrokeBrushProperty = DependencyProperty.Register("StrokeBrush", typeof(Brush), typeof(VertexControl));

        public static readonly DependencyProperty IsSelectedProperty = DependencyProperty.Register("IsSelected", typeof(bool), typeof(VertexControl));

        public object Vertex
        {
            get { return GetValue(VertexProperty); }
            set { SetValue(VertexProperty, value); }
        }

        public Brush FillBrush
        {
            get { return (Brush)GetValue(FillBrushProperty); }
            set { SetValue(FillBrushProperty, value); }
        }

        public Brush StrokeBrush
        {
            get { return (Brush)GetValue(StrokeBrushProperty); }
            set { SetValue(StrokeBrushProperty, value); }
        }

        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }
    }

    /// <summary>
    /// A panel that places each child at its DragBehaviour position.
    /// </summary>
    public class GraphCanvas : Panel
    {
        protected override Size MeasureOverride(Size availableSize)
        {
            var size = new Size();
            foreach (UIElement child in InternalChildren)
            {
                child.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                size.Width = Math.Max(size.Width, GetX(child) + child.DesiredSize.Width);
                size.Height = Math.Max(size.Height, GetY(child) + child.DesiredSize.Height);
            }
            return size;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            foreach (UIElement child in InternalChildren)
            {
                child.Arrange(new Rect(new Point(GetX(child), GetY(child)), child.DesiredSize));
            }
            return finalSize;
        }

        protected static double GetX(UIElement element)
        {
            return (double)element.GetValue(DragBehaviour.XProperty);
        }

        protected static double GetY(UIElement element)
        {
            return (double)element.GetValue(DragBehaviour.YProperty);
        }
    }

    /// <summary>
    /// Shows a graph: a vertex control for each vertex, laid out as a tree from the vertices
    /// without incoming edges, and a line for each edge. It lays out again whenever the graph
    /// changes.
    /// </summary>
    public class GraphLayout<TVertex, TEdge, TGraph> : GraphCanvas
        where TEdge : IEdge<TVertex>
        where TGraph : BidirectionalGraph<TVertex, TEdge>
    {
        private const double HorizontalGap = 20;
        private const double VerticalGap = 50;

        public static readonly DependencyProperty GraphProperty = DependencyProperty.Register(
            "Graph", typeof(TGraph), typeof(GraphLayout<TVertex, TEdge, TGraph>), new PropertyMetadata(OnGraphChanged));

        private readonly Dictionary<TVertex, VertexControl> vertexControls = new Dictionary<TVertex, VertexControl>();
        private bool relayoutPending;

        public TGraph Graph
        {
            get { return (TGraph)GetValue(GraphProperty); }
            set { SetValue(GraphProperty, value); }
        }

        public VertexControl GetVertexControl(TVertex vertex)
        {
            VertexControl control;
            vertexControls.TryGetValue(vertex, out control);
            return control;
        }

        /// <summary>
        /// Builds the controls anew and places them.
        /// </summary>
        public void Relayout()
        {
            relayoutPending = false;
            Children.Clear();
            vertexControls.Clear();
            if (Graph == null)
            {
                return;
            }
            foreach (TVertex vertex in Graph.Vertices)
            {
                var control = new VertexControl { Vertex = vertex, DataContext = vertex };
                vertexControls.Add(vertex, control);
                Children.Add(control);
                control.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            }
            double left = 0;
            var targets = new HashSet<TVertex>(Graph.Edges.Select(e => e.Target));
            // This stub always lays the graph out as a tree: the roots are the vertices with no
            // incoming edge, and Place sets each subtree left to right. GraphSharp instead runs
            // whichever algorithm its LayoutAlgorithmType property names.
            foreach (TVertex root in Graph.Vertices.Where(v => !targets.Contains(v)))
            {
                left = Place(root, 0, left) + HorizontalGap;
            }
            foreach (TEdge edge in Graph.Edges)
            {
                VertexControl source = vertexControls[edge.Source], target = vertexControls[edge.Target];
                // Each edge here is a plain gray Line, inserted at index 0 so it sits beneath the
                // vertex controls. GraphSharp draws each edge with a templated EdgeControl.
                Children.Insert(0, new Line
                {
                    X1 = GetX(source) + source.DesiredSize.Width / 2,
                    Y1 = GetY(source) + source.DesiredSize.Height,
                    X2 = GetX(target) + target.DesiredSize.Width / 2,
                    Y2 = GetY(target),
                    Stroke = Brushes.Gray
                });
            }
        }

        /// <summary>
        /// Places the vertex's subtree from left on, the vertex centred over its children;
        /// returns the right edge of the subtree.
        /// </summary>
        private double Place(TVertex vertex, double top, double left)
        {
            VertexControl control = vertexControls[vertex];
            double right = left;
            double childTop = top + control.DesiredSize.Height + VerticalGap;
            foreach (TEdge edge in Graph.OutEdges(vertex))
            {
                right = Place(edge.Target, childTop, right == left ? left : right + HorizontalGap);
            }
            double width = Math.Max(right - left, control.DesiredSize.Width);
            // Positions are set at once, with no animation. GraphSharp can animate vertices moving
            // to their new places.
            control.SetValue(DragBehaviour.XProperty, left + (width - control.DesiredSize.Width) / 2);
            control.SetValue(DragBehaviour.YProperty, top);
            return left + width;
        }

        private static void OnGraphChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var layout = (GraphLayout<TVertex, TEdge, TGraph>)d;
            if (e.OldValue != null)
            {
                ((TGraph)e.OldValue).Changed -= layout.OnGraphContentChanged;
            }
            if (e.NewValue != null)
            {
                ((TGraph)e.NewValue).Changed += layout.OnGraphContentChanged;
            }
            layout.Relayout();
        }

        /// <summary>
        /// Many changes come at once (a whole subtree), so the layout runs once after them.
        /// </summary>
        private void OnGraphContentChanged(object sender, EventArgs e)
        {
            if (!relayoutPending)
            {
                relayoutPending = true;
                Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(Relayout));
            }
        }
    }
}
