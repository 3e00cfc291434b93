/*
 * Keeps a freehand stroke as an ordered list of points and draws it as connected line segments
 * with round joins. Every point is also a drag handle, so dragging one handle moves just that
 * vertex, while Move and the Rectangle setter shift the whole list. The bounds are not stored;
 * each read works them out again from the points. Saving and loading write the point array under a
 * key built from the order number and object index, and then pass the same pair to the base class.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Runtime.Serialization;
using System.Windows.Forms;

namespace DrawTools
{
	/// <summary>
	/// Freehand line ("ブラシ"): the points the mouse passed through
	/// </summary>
	public class DrawPolygon : DrawObject
	{
		/// <summary>
		/// Starts with the constructor's two points, so a new stroke already has the two points
		/// that Graphics.DrawLines needs.
		/// </summary>
		private List<Point> points = new List<Point>();

		private const string entryPoints = "Points";

		public DrawPolygon(int x1, int y1, int x2, int y2, Color lineColor, int lineWidth)
		{
			points.Add(new Point(x1, y1));
			points.Add(new Point(x2, y2));
			Initialize();
			Color = lineColor;
			PenWidth = lineWidth;
		}

		public void AddPoint(Point point)
		{
			points.Add(point);
		}

		/// <summary>
		/// The bounds of the points; setting it moves them to the new position.
		/// </summary>
		public override Rectangle Rectangle
		{
			get
			{
				// Starting from the extreme int values lets the first point set all four edges.
				// Example: points (5,8), (2,10) and (7,3) give left 2, top 3, right 7 and bottom
				// 10, so the bounds are (2, 3, 5, 7).
				int left = int.MaxValue, top = int.MaxValue, right = int.MinValue, bottom = int.MinValue;
				foreach (Point p in points)
				{
					if (p.X < left) left = p.X;
					if (p.Y < top) top = p.Y;
					if (p.X > right) right = p.X;
					if (p.Y > bottom) bottom = p.Y;
				}
				return new Rectangle(left, top, right - left, bottom - top);
			}
			// Only the position of the new value is used and its size is ignored. Example: bounds
			// at (2,3) set to a rectangle at (10,3) call Move(8, 0), which also sets Dirty.
			set { Move(value.X - Rectangle.X, value.Y - Rectangle.Y); }
		}

		public override DrawObject Clone()
		{
			DrawPolygon drawPolygon = new DrawPolygon(0, 0, 0, 0, Color, PenWidth);
			// The two placeholder points from the constructor are replaced by a copy of this list,
			// so later edits to either stroke leave the other alone.
			drawPolygon.points = new List<Point>(points);
			FillDrawObjectFields(drawPolygon);
			return drawPolygon;
		}

		public override void Draw(Graphics g, bool isPrint = false)
		{
			using (Pen pen = new Pen(Color, PenWidth))
			{
				pen.LineJoin = LineJoin.Round;
				g.DrawLines(pen, points.ToArray());
			}
		}

		public override int HandleCount
		{
			get { return points.Count; }
		}

		public override Point GetHandle(int handleNumber)
		{
			// Handles are numbered from 1, so handle n is points[n - 1]; MoveHandleTo uses the
			// same mapping.
			return points[handleNumber - 1];
		}

		protected override bool PointInObject(Point point)
		{
			using (GraphicsPath path = new GraphicsPath())
			using (Pen pen = new Pen(Color.Black, PenWidth + 6))
			{
				// The test pen is six pixels wider than the line, so a click up to three pixels
				// beyond each side of the drawn stroke still hits. With PenWidth 2 the test pen is
				// 8 wide.
				path.AddLines(points.ToArray());
				return path.IsOutlineVisible(point, pen);
			}
		}

		public override Cursor GetHandleCursor(int handleNumber)
		{
			return Cursors.SizeAll;
		}

		public override void MoveHandleTo(Point point, int handleNumber)
		{
			points[handleNumber - 1] = point;
			Dirty = true;
		}

		public override bool IntersectsWith(Rectangle rectangle)
		{
			// Tests the bounding box, not the segments, so a rectangle that touches only the empty
			// part of the bounds still counts as intersecting.
			return Rectangle.IntersectsWith(rectangle);
		}

		public override void Move(int deltaX, int deltaY)
		{
			for (int i = 0; i < points.Count; i++)
				points[i] = new Point(points[i].X + deltaX, points[i].Y + deltaY);
			Dirty = true;
		}

		public override void SaveToStream(SerializationInfo info, int orderNumber, int objectIndex)
		{
			// The key joins the entry name, order number and object index, so order 0 and index 3
			// give "Points0-3". LoadFromStream must build the same key.
			info.AddValue(string.Format(CultureInfo.InvariantCulture, "{0}{1}-{2}", entryPoints, orderNumber, objectIndex), points.ToArray());
			base.SaveToStream(info, orderNumber, objectIndex);
		}

		public override void LoadFromStream(SerializationInfo info, int orderNumber, int objectIndex)
		{
			points = new List<Point>((Point[])info.GetValue(string.Format(CultureInfo.InvariantCulture, "{0}{1}-{2}", entryPoints, orderNumber, objectIndex), typeof(Point[])));
			base.LoadFromStream(info, orderNumber, objectIndex);
		}
	}
}
