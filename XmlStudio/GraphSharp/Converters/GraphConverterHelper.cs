/*
 * Finds where the line from point t to the centre s of a box of sourceSize crosses that box's
 * border.
 */
using System.Windows;

namespace GraphSharp.Converters
{
    static internal class GraphConverterHelper
    {
        public static Point CalculateAttachPoint(Point s, Size sourceSize, Point t)
        {
            //point solution-setup
            var fractions = new[]
                                {
                                    ((s.X - sourceSize.Width/2 - t.X)/(s.X - t.X)),
                                    ((s.Y - sourceSize.Height/2 - t.Y)/(s.Y - t.Y)),
                                    ((s.X + sourceSize.Width/2 - t.X)/(s.X - t.X)),
                                    ((s.Y + sourceSize.Height/2 - t.Y)/(s.Y - t.Y)),
                                };

            // Each fraction is where one box side's line falls along t to s. The largest fraction
            // not above 1 is the side crossed before s. For example, s (10,0), width 4 and t (0,0)
            // give 0.8 and the point (8,0). If no fraction qualifies, the result is t.
            var attachFraction = 0.0d;
            for (int i = 0; i < 4; i++)
            {
                if (fractions[i] <= 1.0d)
                    attachFraction = System.Math.Max(attachFraction, fractions[i]);
            }
            //calculating attached-point
            return t + attachFraction*(s - t);
        }
    }
}
