/*
 * Resizes a graph vertex when one of its edge or corner thumbs is dragged. On each DragDelta it
 * takes the selected VertexControl from the DataContext and asks CalculateDragLimits how far each
 * edge may move. It turns the clamped pixel change into a scale factor and passes it to one Drag
 * method per axis. Those methods change Width or Height and shift the stored X or Y centre by half
 * the change, so the opposite edge stays in place.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using GraphSharp.Controls;

namespace XmlStudio.Controls
{
    public class ResizeThumb : Thumb
    {
        public ResizeThumb()
        {
            DragDelta += ResizeThumb_DragDelta;
        }

        private void ResizeThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            // Only a selected VertexControl is resized; in any other case the event stays
            // unhandled for other handlers.
            VertexControl item = DataContext as VertexControl;
            if (item != null && item.IsSelected)
            {
                double minLeft, minTop, minDeltaHorizontal, minDeltaVertical;
                CalculateDragLimits(item, out minLeft, out minTop, out minDeltaHorizontal, out minDeltaVertical);

                double dragDelta;
                double scaleDelta;
                double scale;
                // The thumb's own alignment chooses the edge it drags, so a corner thumb changes
                // both axes, and Stretch or Center changes nothing on that axis because neither
                // switch has a default.
                switch (VerticalAlignment)
                {
                    case VerticalAlignment.Bottom:
                        // Example: height 50 and MinHeight 45. Dragging down 10 gives dragDelta
                        // -10 and scale 1.2, so DragBottom sets the height to 60 and moves the
                        // centre down 5. Dragging up 10 is capped at 5, which leaves the height at
                        // 45.
                        dragDelta = Math.Min(-e.VerticalChange, minDeltaVertical);
                        scale = (item.ActualHeight - dragDelta) / item.ActualHeight;
                        DragBottom(scale, item);
                        break;
                    case VerticalAlignment.Top:
                        // The lower bound -minTop keeps the top edge from crossing 0. With the top
                        // edge at 4, an upward drag of 10 is cut to -4, which grows the height by
                        // 4 and moves the centre up 2.
                        dragDelta = Math.Min(Math.Max(-minTop, e.VerticalChange), minDeltaVertical);
                        scale = (item.ActualHeight - dragDelta) / item.ActualHeight;
                        DragTop(scale, item);
                        break;
                }
                switch (HorizontalAlignment)
                {
                    case HorizontalAlignment.Left:
                        scaleDelta = Math.Min(Math.Max(-minLeft, e.HorizontalChange), minDeltaHorizontal);
                        scale = (item.ActualWidth - scaleDelta) / item.ActualWidth;
                        DragLeft(scale, item);
                        break;
                    case HorizontalAlignment.Right:
                        scaleDelta = Math.Min(-e.HorizontalChange, minDeltaHorizontal);
                        scale = (item.ActualWidth - scaleDelta) / item.ActualWidth;
                        DragRight(scale, item);
                        break;
                }
                e.Handled = true;
            }
        }

        /// <summary>
        /// These read and write the X and Y values held by DragBehaviour, which the resize code
        /// treats as the vertex centre.
        /// </summary>
        public static double GetX(DependencyObject obj)
        {
            return (double)obj.GetValue(DragBehaviour.XProperty);
        }

        public static void SetX(DependencyObject obj, double value)
        {
            obj.SetValue(DragBehaviour.XProperty, value);
        }

        public static double GetY(DependencyObject obj)
        {
            return (double)obj.GetValue(DragBehaviour.YProperty);
        }

        public static void SetY(DependencyObject obj, double value)
        {
            obj.SetValue(DragBehaviour.YProperty, value);
        }

        /// <summary>
        /// Moving the centre left by half the growth keeps the right edge fixed while the left edge
        /// moves by the whole delta.
        /// </summary>
        private static void DragLeft(double scale, VertexControl item)
        {
            var rx = GetX(item);
            var delta = item.ActualWidth*(scale - 1);
            SetX(item, rx - delta/2);
            item.Width = item.ActualWidth + delta;
        }

        private static void DragTop(double scale, VertexControl item)
        {
            var ry = GetY(item);
            var delta = item.ActualHeight*(scale - 1);
            SetY(item, ry - delta/2);
            item.Height = item.ActualHeight*scale;
        }

        /// <summary>
        /// This mirrors DragLeft: the centre moves right by half the growth, so the left edge stays
        /// fixed.
        /// </summary>
        private static void DragRight(double scale, VertexControl item)
        {
            var delta = item.ActualWidth*(scale - 1);
            var rx = GetX(item);
            item.Width = item.ActualWidth + delta;
            SetX(item, rx + delta/2);
        }

        private static void DragBottom(double scale, VertexControl item)
        {
            var ry = GetY(item);
            var delta = item.ActualHeight*(scale - 1);
            SetY(item, ry + delta/2);
            item.Height = item.ActualHeight + delta;
        }

        /// <summary>
        /// Starting at MaxValue then taking Min keeps the logic ready for several items. X and Y are
        /// the centre, so the edges lie half the size before them; a NaN position counts as 0,
        /// which forbids outward drags past the origin.
        /// </summary>
        private static void CalculateDragLimits(VertexControl selectedItem, out double minLeft, out double minTop, out double minDeltaHorizontal,
            out double minDeltaVertical)
        {
            minLeft = double.MaxValue;
            minTop = double.MaxValue;
            minDeltaHorizontal = double.MaxValue;
            minDeltaVertical = double.MaxValue;

            var rx = GetX(selectedItem);

            var ry = GetY(selectedItem);

            minLeft = double.IsNaN(rx) ? 0 : Math.Min(rx - selectedItem.ActualWidth / 2, minLeft);

            minTop = double.IsNaN(ry) ? 0 : Math.Min(ry - selectedItem.ActualHeight / 2, minTop);

            // The largest shrink allowed on each axis is the current size minus the minimum size.
            // The callers cap their inward delta with it, so the vertex never goes below MinWidth
            // or MinHeight.
            minDeltaVertical = Math.Min(minDeltaVertical, selectedItem.ActualHeight - selectedItem.MinHeight);
            minDeltaHorizontal = Math.Min(minDeltaHorizontal, selectedItem.ActualWidth - selectedItem.MinWidth);
        }
    }
}
