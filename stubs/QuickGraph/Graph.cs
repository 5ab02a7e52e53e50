// Stand-in for the QuickGraph library (no package registry serves it): only the members
// XmlStudio calls, written from its callers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace QuickGraph
{
    public interface IEdge<TVertex>
    {
        TVertex Source { get; }

        TVertex Target { get; }
    }

    public class Edge<TVertex> : IEdge<TVertex>
    {
        public Edge(TVertex source, TVertex target)
        {
            Source = source;
            Target = target;
        }

        public TVertex Source { get; private set; }

        public TVertex Target { get; private set; }
    }

    /// <summary>
    /// A directed graph that keeps its vertices and edges in the order they were added.
    /// </summary>
    public class BidirectionalGraph<TVertex, TEdge> where TEdge : IEdge<TVertex>
    {
        private readonly List<TVertex> vertices = new List<TVertex>();
        private readonly List<TEdge> edges = new List<TEdge>();

        /// <summary>
        /// Raised after every change of the vertices or edges.
        /// </summary>
        public event EventHandler Changed;

        public IEnumerable<TVertex> Vertices
        {
            get { return vertices; }
        }

        public IEnumerable<TEdge> Edges
        {
            get { return edges; }
        }

        public IEnumerable<TEdge> OutEdges(TVertex vertex)
        {
            return edges.Where(e => Equals(e.Source, vertex)).ToList();
        }

        public void AddVertex(TVertex vertex)
        {
            vertices.Add(vertex);
            OnChanged();
        }

        public void AddEdge(TEdge edge)
        {
            edges.Add(edge);
            OnChanged();
        }

        /// <summary>
        /// Removes the vertex with the edges that touch it.
        /// </summary>
        public void RemoveVertex(TVertex vertex)
        {
            vertices.Remove(vertex);
            edges.RemoveAll(e => Equals(e.Source, vertex) || Equals(e.Target, vertex));
            OnChanged();
        }

        public void Clear()
        {
            vertices.Clear();
            edges.Clear();
            OnChanged();
        }

        private void OnChanged()
        {
            Changed?.Invoke(this, EventArgs.Empty);
        }
    }
}
