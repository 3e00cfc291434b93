// Stand-in for Microsoft.Ink (Tablet PC ink), written for this project.
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

namespace Microsoft.Ink
{
    // One stroke: a list of points in ink space and its drawing attributes.
    public class Stroke
    {
        internal Stroke(Point[] points, DrawingAttributes attributes)
        {
            Points = (Point[])points.Clone();
            DrawingAttributes = attributes;
        }

        internal Point[] Points { get; }

        public Point[] GetPoints()
        {
            return (Point[])Points.Clone();
        }

        public DrawingAttributes DrawingAttributes { get; set; }
    }

    // The strokes of an Ink object (a live view of its list).
    public class Strokes : IEnumerable<Stroke>
    {
        internal readonly List<Stroke> Items = new List<Stroke>();

        public int Count
        {
            get { return Items.Count; }
        }

        public Stroke this[int index]
        {
            get { return Items[index]; }
        }

        public IEnumerator<Stroke> GetEnumerator()
        {
            return Items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
