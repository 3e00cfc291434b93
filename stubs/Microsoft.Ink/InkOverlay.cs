// Stand-in for Microsoft.Ink (Tablet PC ink), written for this project.
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Microsoft.Ink
{
    // An InkCollector that can also erase strokes or points.
    public class InkOverlay : InkCollector
    {
        /// <summary>
        /// The eraser is a fixed 5-pixel radius, while the real InkOverlay sizes it by its
        /// EraserWidth property.
        /// </summary>
        private const double EraserRadius = 5.0;  // in ink pixels
        private InkOverlayEditingMode editingMode = InkOverlayEditingMode.Ink;

        public InkOverlay(IntPtr handle) : base(handle)
        {
        }

        public event InkOverlayStrokesDeletedEventHandler StrokesDeleted;

        public InkOverlayEditingMode EditingMode
        {
            get { return editingMode; }
            set
            {
                if (value != InkOverlayEditingMode.Ink)
                    CancelStroke();
                editingMode = value;
            }
        }

        public InkOverlayEraserMode EraserMode { get; set; } = InkOverlayEraserMode.StrokeErase;

        internal override bool CollectingInk
        {
            get { return editingMode == InkOverlayEditingMode.Ink; }
        }

        internal override void EraseAt(Point pixel)
        {
            Point at = Renderer.PixelToInk(pixel);
            List<Stroke> items = Ink.Strokes.Items;
            List<Stroke> result = new List<Stroke>();
            bool changed = false;

            foreach (Stroke s in items)
            {
                Point[] pts = s.Points;
                if (EraserMode == InkOverlayEraserMode.StrokeErase)
                {
                    if (StrokeHits(pts, at))
                        changed = true;
                    else
                        result.Add(s);
                    continue;
                }

                // Point erase: keep the runs of points outside the eraser.
                List<Point> run = new List<Point>();
                bool removedAny = false;
                List<Point[]> runs = new List<Point[]>();
                foreach (Point p in pts)
                {
                    if (Distance(p, at) <= EraserRadius)
                    {
                        removedAny = true;
                        if (run.Count > 0)
                            runs.Add(run.ToArray());
                        run.Clear();
                    }
                    else
                    {
                        run.Add(p);
                    }
                }
                if (run.Count > 0)
                    runs.Add(run.ToArray());

                if (!removedAny)
                {
                    result.Add(s);
                    continue;
                }
                changed = true;
                foreach (Point[] r in runs)
                    result.Add(new Stroke(r, s.DrawingAttributes.Clone()));
            }

            if (!changed)
                return;
            items.Clear();
            items.AddRange(result);
            StrokesDeleted?.Invoke(this, EventArgs.Empty);
            Invalidate();
        }

        private static bool StrokeHits(Point[] pts, Point at)
        {
            if (pts.Length == 1)
                return Distance(pts[0], at) <= EraserRadius;
            for (int i = 1; i < pts.Length; i++)
            {
                if (SegmentDistance(pts[i - 1], pts[i], at) <= EraserRadius)
                    return true;
            }
            return false;
        }

        private static double Distance(Point a, Point b)
        {
            double dx = a.X - b.X, dy = a.Y - b.Y;
            return Math.Sqrt(dx * dx + dy * dy);
        }

        private static double SegmentDistance(Point a, Point b, Point p)
        {
            double vx = b.X - a.X, vy = b.Y - a.Y;
            double len2 = vx * vx + vy * vy;
            if (len2 == 0)
                return Distance(a, p);
            double t = ((p.X - a.X) * vx + (p.Y - a.Y) * vy) / len2;
            t = Math.Max(0, Math.Min(1, t));
            double cx = a.X + t * vx - p.X, cy = a.Y + t * vy - p.Y;
            return Math.Sqrt(cx * cx + cy * cy);
        }
    }
}
