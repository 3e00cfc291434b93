/*
 * Draws an isosceles triangle inside the normalized rectangle and takes everything else from
 * DrawRectangle, including its eight handles, its rectangle-wide hit test and its serialization.
 */
using System.Drawing;

namespace DrawTools
{
	/// <summary>
	/// Triangle graphic object: apex at the top centre, base along the bottom of its rectangle
	/// </summary>
	public class DrawTriangle : DrawRectangle
	{
		public DrawTriangle(int x, int y, int width, int height, Color lineColor, Color fillColor, bool filled, int lineWidth)
			: base(x, y, width, height, lineColor, fillColor, filled, lineWidth)
		{
		}

		public override DrawObject Clone()
		{
			DrawTriangle drawTriangle = new DrawTriangle(Rectangle.X, Rectangle.Y, Rectangle.Width, Rectangle.Height, Color, FillColor, Filled, PenWidth);
			FillDrawObjectFields(drawTriangle);
			return drawTriangle;
		}

		public override void Draw(Graphics g, bool isPrint = false)
		{
			Rectangle r = GetNormalizedRectangle(Rectangle);
			// The points are bottom-left, top-centre and bottom-right. A rectangle (0, 0, 10, 8)
			// gives (0, 8), (5, 0) and (10, 8).
			Point[] points = new Point[] { new Point(r.Left, r.Bottom), new Point(r.Left + r.Width / 2, r.Top), new Point(r.Right, r.Bottom) };
			if (Filled)
			{
				using (SolidBrush brush = new SolidBrush(FillColor))
					g.FillPolygon(brush, points);
			}
			using (Pen pen = new Pen(Color, PenWidth))
				g.DrawPolygon(pen, points);
		}
	}
}
