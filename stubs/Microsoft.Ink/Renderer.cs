// Stand-in for Microsoft.Ink (Tablet PC ink), written for this project.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Microsoft.Ink
{
    // Draws strokes under a view transform (ink space to pixels).
    public class Renderer
    {
        private Matrix view = new Matrix();

        public void SetViewTransform(Matrix m)
        {
            view = m.Clone();
        }

        public void Draw(Graphics g, Stroke stroke, DrawingAttributes da)
        {
            Point[] points = stroke.Points;
            if (points.Length == 0)
                return;

            Matrix saved = g.Transform;
            try
            {
                // The view transform replaces whatever transform the caller set.
                g.Transform = view.Clone();
                if (points.Length == 1)
                {
                    float d = Math.Max(da.Width, 2f);
                    using (SolidBrush brush = new SolidBrush(da.Color))
                        g.FillEllipse(brush, points[0].X - d / 2, points[0].Y - d / 2, d, d);
                }
                else
                {
                    using (Pen pen = new Pen(da.Color, da.Width))
                    {
                        pen.StartCap = LineCap.Round;
                        pen.EndCap = LineCap.Round;
                        pen.LineJoin = LineJoin.Round;
                        g.DrawLines(pen, points);
                    }
                }
            }
            finally
            {
                g.Transform = saved;
                saved.Dispose();
            }
        }

        // Converts a control pixel to ink space (the inverse of the view transform).
        internal Point PixelToInk(Point p)
        {
            using (Matrix inverse = view.Clone())
            {
                if (!inverse.IsInvertible)
                    return p;
                inverse.Invert();
                Point[] a = { p };
                inverse.TransformPoints(a);
                return a[0];
            }
        }
    }
}
