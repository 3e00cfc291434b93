/*
 * Draws a cross as two lines joining opposite corners of its rectangle.
 */
using System.Drawing;

namespace DrawTools
{
	/// <summary>
	/// Cross graphic object ("バツ"): the two diagonals of its rectangle
	/// </summary>
	public class DrawCross : DrawRectangle
	{
		public DrawCross(int x, int y, int width, int height, Color lineColor, Color fillColor, bool filled, int lineWidth)
			: base(x, y, width, height, lineColor, fillColor, filled, lineWidth)
		{
		}

		public override DrawObject Clone()
		{
			DrawCross drawCross = new DrawCross(Rectangle.X, Rectangle.Y, Rectangle.Width, Rectangle.Height, Color, FillColor, Filled, PenWidth);
			FillDrawObjectFields(drawCross);
			return drawCross;
		}

		public override void Draw(Graphics g, bool isPrint = false)
		{
			// For r at (10,20) with size 30x40, the lines run from (10,20) to (40,60) and from
			// (10,60) to (40,20); the fill colour and Filled flag are not drawn.
			Rectangle r = GetNormalizedRectangle(Rectangle);
			using (Pen pen = new Pen(Color, PenWidth))
			{
				g.DrawLine(pen, r.Left, r.Top, r.Right, r.Bottom);
				g.DrawLine(pen, r.Left, r.Bottom, r.Right, r.Top);
			}
		}
	}
}
