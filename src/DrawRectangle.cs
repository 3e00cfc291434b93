/*
 * Holds a rectangle shape as a stored Rectangle whose width or height may turn negative while a
 * handle is dragged past the opposite edge. Drawing, hit testing and intersection work on a
 * normalized copy, Normalize writes that copy back, and the handles are placed on the raw
 * rectangle. Eight handles sit on the corners and edge midpoints, and each has a matching resize
 * cursor. The fill colour and the filled flag are saved beside the rectangle, and derived shapes
 * use the same static normalizing helpers.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Runtime.Serialization;
using System.Windows.Forms;

namespace DrawTools
{
	/// <summary>
	/// Rectangle graphic object
	/// </summary>
	public class DrawRectangle : DrawObject
	{
		/// <summary>
		/// May hold a negative width or height until Normalize runs.
		/// </summary>
		private Rectangle rectangle;
		private Color fillColor;
		private bool filled;

		private const string entryRectangle = "Rect";
		private const string entryFillColor = "FillColor";
		private const string entryFilled = "Filled";

		public DrawRectangle(int x, int y, int width, int height, Color lineColor, Color fillColor, bool filled, int lineWidth)
		{
			rectangle = new Rectangle(x, y, width, height);
			Initialize();
			Color = lineColor;
			PenWidth = lineWidth;
			this.fillColor = fillColor;
			this.filled = filled;
		}

		public override Rectangle Rectangle
		{
			get { return rectangle; }
			set { rectangle = value; }
		}

		protected Color FillColor
		{
			get { return fillColor; }
		}

		protected bool Filled
		{
			get { return filled; }
		}

		public override DrawObject Clone()
		{
			DrawRectangle drawRectangle = new DrawRectangle(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height, Color, fillColor, filled, PenWidth);
			FillDrawObjectFields(drawRectangle);
			return drawRectangle;
		}

		public override void Draw(Graphics g, bool isPrint = false)
		{
			// Filling first and stroking after keeps the outline on top of the fill.
			Rectangle r = GetNormalizedRectangle(Rectangle);
			if (filled)
			{
				using (SolidBrush brush = new SolidBrush(fillColor))
					g.FillRectangle(brush, r);
			}
			using (Pen pen = new Pen(Color, PenWidth))
				g.DrawRectangle(pen, r);
		}

		public override int HandleCount
		{
			get { return 8; }
		}

		/// <summary>
		/// Handles run clockwise from 1 at top-left to 8 at middle-left.
		/// </summary>
		public override Point GetHandle(int handleNumber)
		{
			// Integer division sets the midpoint on whole pixels. Example: X 10 and Width 7 give
			// xCenter 13.
			int xCenter = rectangle.X + rectangle.Width / 2;
			int yCenter = rectangle.Y + rectangle.Height / 2;

			switch (handleNumber)
			{
				case 2:
					return new Point(xCenter, rectangle.Y);
				case 3:
					return new Point(rectangle.Right, rectangle.Y);
				case 4:
					return new Point(rectangle.Right, yCenter);
				case 5:
					return new Point(rectangle.Right, rectangle.Bottom);
				case 6:
					return new Point(xCenter, rectangle.Bottom);
				case 7:
					return new Point(rectangle.X, rectangle.Bottom);
				case 8:
					return new Point(rectangle.X, yCenter);
				default:
					// Handle 1 and any number outside 2 to 8 both give the top-left corner.
					return new Point(rectangle.X, rectangle.Y);
			}
		}

		protected override bool PointInObject(Point point)
		{
			return GetNormalizedRectangle(rectangle).Contains(point);
		}

		public override Cursor GetHandleCursor(int handleNumber)
		{
			switch (handleNumber)
			{
				case 1:
				case 5:
					return Cursors.SizeNWSE;
				case 2:
				case 6:
					return Cursors.SizeNS;
				case 3:
				case 7:
					return Cursors.SizeNESW;
				case 4:
				case 8:
					return Cursors.SizeWE;
				default:
					return Cursors.Default;
			}
		}

		public override void MoveHandleTo(Point point, int handleNumber)
		{
			// Works on edges rather than on position and size, so a handle changes only the edges
			// it owns and the opposite edges stay where they are.
			int left = Rectangle.Left;
			int top = Rectangle.Top;
			int right = Rectangle.Right;
			int bottom = Rectangle.Bottom;

			switch (handleNumber)
			{
				case 1:
					left = point.X;
					top = point.Y;
					break;
				case 2:
					top = point.Y;
					break;
				case 3:
					right = point.X;
					top = point.Y;
					break;
				case 4:
					right = point.X;
					break;
				case 5:
					right = point.X;
					bottom = point.Y;
					break;
				case 6:
					bottom = point.Y;
					break;
				case 7:
					left = point.X;
					bottom = point.Y;
					break;
				case 8:
					left = point.X;
					break;
			}

			Dirty = true;
			// Dragging an edge past its opposite edge gives a negative size. Example: left moved
			// to 30 against right 20 gives width -10, while the normalized copy still draws a
			// proper rectangle.
			rectangle = new Rectangle(left, top, right - left, bottom - top);
		}

		public override bool IntersectsWith(Rectangle rectangle)
		{
			return GetNormalizedRectangle(Rectangle).IntersectsWith(rectangle);
		}

		public override void Move(int deltaX, int deltaY)
		{
			// Changes the stored field directly, so the size, with any negative sign, is kept.
			rectangle.X += deltaX;
			rectangle.Y += deltaY;
			Dirty = true;
		}

		public override void Normalize()
		{
			rectangle = GetNormalizedRectangle(rectangle);
		}

		public override void SaveToStream(SerializationInfo info, int orderNumber, int objectIndex)
		{
			// Keys join the entry name, order number and object index, so "Rect" with 2 and 5
			// gives "Rect2-5". LoadFromStream must build its keys the same way.
			info.AddValue(string.Format(CultureInfo.InvariantCulture, "{0}{1}-{2}", entryRectangle, orderNumber, objectIndex), rectangle);
			// The fill colour is stored as its 32-bit ARGB integer, so alpha is kept, and
			// Color.FromArgb rebuilds it on load.
			info.AddValue(string.Format(CultureInfo.InvariantCulture, "{0}{1}-{2}", entryFillColor, orderNumber, objectIndex), fillColor.ToArgb());
			info.AddValue(string.Format(CultureInfo.InvariantCulture, "{0}{1}-{2}", entryFilled, orderNumber, objectIndex), filled);
			base.SaveToStream(info, orderNumber, objectIndex);
		}

		public override void LoadFromStream(SerializationInfo info, int orderNumber, int objectIndex)
		{
			rectangle = (Rectangle)info.GetValue(string.Format(CultureInfo.InvariantCulture, "{0}{1}-{2}", entryRectangle, orderNumber, objectIndex), typeof(Rectangle));
			fillColor = Color.FromArgb(info.GetInt32(string.Format(CultureInfo.InvariantCulture, "{0}{1}-{2}", entryFillColor, orderNumber, objectIndex)));
			filled = info.GetBoolean(string.Format(CultureInfo.InvariantCulture, "{0}{1}-{2}", entryFilled, orderNumber, objectIndex));
			base.LoadFromStream(info, orderNumber, objectIndex);
		}

		#region Helper Functions
		/// <summary>
		/// Swaps coordinates so that the first point becomes the top-left. Example: x1 10, y1 20,
		/// x2 6, y2 25 swap only the x values and return (6, 20, 4, 5).
		/// </summary>
		public static Rectangle GetNormalizedRectangle(int x1, int y1, int x2, int y2)
		{
			if (x2 < x1)
			{
				int tmp = x2;
				x2 = x1;
				x1 = tmp;
			}

			if (y2 < y1)
			{
				int tmp = y2;
				y2 = y1;
				y1 = tmp;
			}

			return new Rectangle(x1, y1, x2 - x1, y2 - y1);
		}

		public static Rectangle GetNormalizedRectangle(Point p1, Point p2)
		{
			return GetNormalizedRectangle(p1.X, p1.Y, p2.X, p2.Y);
		}

		public static Rectangle GetNormalizedRectangle(Rectangle r)
		{
			// Turns width and height back into a far corner. Example: a rectangle (10, 20, -4, 5)
			// becomes the points (10, 20) and (6, 25) before they are ordered.
			return GetNormalizedRectangle(r.X, r.Y, r.X + r.Width, r.Y + r.Height);
		}
		#endregion
	}
}
