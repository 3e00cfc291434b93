/*
 * A straight line between two points, which can end in a filled triangular arrow head. It can be
 * moved as a whole, reshaped by dragging either end, hit-tested within a widened band around the
 * line, and saved and loaded by keyed entries.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Runtime.Serialization;
using System.Windows.Forms;

namespace DrawTools
{
	/// <summary>
	/// Line graphic object, with an arrow head on the end point for the Arrow tool
	/// </summary>
	public class DrawLine : DrawObject
	{
		private Point startPoint;
		private Point endPoint;
		private bool arrow;

		private const string entryStart = "Start";
		private const string entryEnd = "End";
		private const string entryArrow = "Arrow";

		public DrawLine(int x1, int y1, int x2, int y2, Color lineColor, int lineWidth, bool arrow)
		{
			startPoint = new Point(x1, y1);
			endPoint = new Point(x2, y2);
			this.arrow = arrow;
			// Initialize loads the last-used colour and width, and the two lines after it
			// overwrite them with the arguments.
			Initialize();
			Color = lineColor;
			PenWidth = lineWidth;
		}

		public Point StartPoint
		{
			get { return startPoint; }
			set { startPoint = value; }
		}

		public Point EndPoint
		{
			get { return endPoint; }
			set { endPoint = value; }
		}

		/// <summary>
		/// The bounds of the line; setting it moves the line to the new position.
		/// </summary>
		public override Rectangle Rectangle
		{
			// Bounds are computed from the two points each time rather than stored.
			get { return DrawRectangle.GetNormalizedRectangle(startPoint, endPoint); }
			// Only the position of value is used; the line is shifted by the difference, so its
			// length and direction stay the same.
			set { Move(value.X - Rectangle.X, value.Y - Rectangle.Y); }
		}

		public override DrawObject Clone()
		{
			// arrow is passed through, so the clone keeps or drops the head like the original.
			DrawLine drawLine = new DrawLine(startPoint.X, startPoint.Y, endPoint.X, endPoint.Y, Color, PenWidth, arrow);
			FillDrawObjectFields(drawLine);
			return drawLine;
		}

		public override void Draw(Graphics g, bool isPrint = false)
		{
			using (Pen pen = new Pen(Color, PenWidth))
				g.DrawLine(pen, startPoint, endPoint);

			double length = Math.Sqrt(Math.Pow(endPoint.X - startPoint.X, 2) + Math.Pow(endPoint.Y - startPoint.Y, 2));
			// A zero-length line has no direction, and dividing by a length of zero would give NaN
			// points.
			if (!arrow || length == 0)
				return;

			// The head is a triangle back from the end point along the line.
			float size = 10 + PenWidth * 2;
			// ux and uy make the unit vector from start to end; (-uy, ux) is perpendicular to it.
			float ux = (float)((endPoint.X - startPoint.X) / length);
			float uy = (float)((endPoint.Y - startPoint.Y) / length);
			// From (0,0) to (100,0) with PenWidth 2: size 14, so the head is (100,0), (86,7),
			// (86,-7).
			PointF[] head = new PointF[] {
				endPoint,
				new PointF(endPoint.X - ux * size - uy * size / 2, endPoint.Y - uy * size + ux * size / 2),
				new PointF(endPoint.X - ux * size + uy * size / 2, endPoint.Y - uy * size - ux * size / 2) };
			using (SolidBrush brush = new SolidBrush(Color))
				g.FillPolygon(brush, head);
		}

		public override int HandleCount
		{
			get { return 2; }
		}

		/// <summary>
		/// Handle 1 is the start point, handle 2 the end point.
		/// </summary>
		public override Point GetHandle(int handleNumber)
		{
			// Any handle number other than 1 is treated as the end point.
			return handleNumber == 1 ? startPoint : endPoint;
		}

		protected override bool PointInObject(Point point)
		{
			using (GraphicsPath path = new GraphicsPath())
			using (Pen pen = new Pen(Color.Black, PenWidth + 6))
			{
				path.AddLine(startPoint, endPoint);
				return path.IsOutlineVisible(point, pen);
			}
		}

		public override Cursor GetHandleCursor(int handleNumber)
		{
			return Cursors.SizeAll;
		}

		public override void MoveHandleTo(Point point, int handleNumber)
		{
			// As in GetHandle, any handle other than 1 moves the end point.
			if (handleNumber == 1)
				startPoint = point;
			else
				endPoint = point;

			Dirty = true;
		}

		public override bool IntersectsWith(Rectangle rectangle)
		{
			// The test uses the bounding box, so a diagonal line counts when the box meets the
			// rectangle, even if the line itself does not.
			return Rectangle.IntersectsWith(rectangle);
		}

		public override void Move(int deltaX, int deltaY)
		{
			startPoint.Offset(deltaX, deltaY);
			endPoint.Offset(deltaX, deltaY);
			Dirty = true;
		}

		public override void SaveToStream(SerializationInfo info, int orderNumber, int objectIndex)
		{
			// Keys follow the same pattern as the base class, such as "Start3-0"; the base class
			// then adds the colour and pen width.
			info.AddValue(string.Format(CultureInfo.InvariantCulture, "{0}{1}-{2}", entryStart, orderNumber, objectIndex), startPoint);
			info.AddValue(string.Format(CultureInfo.InvariantCulture, "{0}{1}-{2}", entryEnd, orderNumber, objectIndex), endPoint);
			info.AddValue(string.Format(CultureInfo.InvariantCulture, "{0}{1}-{2}", entryArrow, orderNumber, objectIndex), arrow);
			base.SaveToStream(info, orderNumber, objectIndex);
		}

		public override void LoadFromStream(SerializationInfo info, int orderNumber, int objectIndex)
		{
			startPoint = (Point)info.GetValue(string.Format(CultureInfo.InvariantCulture, "{0}{1}-{2}", entryStart, orderNumber, objectIndex), typeof(Point));
			endPoint = (Point)info.GetValue(string.Format(CultureInfo.InvariantCulture, "{0}{1}-{2}", entryEnd, orderNumber, objectIndex), typeof(Point));
			arrow = info.GetBoolean(string.Format(CultureInfo.InvariantCulture, "{0}{1}-{2}", entryArrow, orderNumber, objectIndex));
			base.LoadFromStream(info, orderNumber, objectIndex);
		}
	}
}
