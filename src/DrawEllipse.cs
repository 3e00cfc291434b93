/*
 * Draws an ellipse inside its rectangle, filled first when Filled is set.
 */
using System.Drawing;

namespace DrawTools
{
	/// <summary>
	/// Ellipse graphic object: an ellipse in its rectangle
	/// </summary>
	public class DrawEllipse : DrawRectangle
	{
		public DrawEllipse(int x, int y, int width, int height, Color lineColor, Color fillColor, bool filled, int lineWidth)
			: base(x, y, width, height, lineColor, fillColor, filled, lineWidth)
		{
		}

		public override DrawObject Clone()
		{
			// The constructor copies the geometry, colours, fill flag and pen width, and
			// FillDrawObjectFields then adds the selection flags.
			DrawEllipse drawEllipse = new DrawEllipse(Rectangle.X, Rectangle.Y, Rectangle.Width, Rectangle.Height, Color, FillColor, Filled, PenWidth);
			FillDrawObjectFields(drawEllipse);
			return drawEllipse;
		}

		public override void Draw(Graphics g, bool isPrint = false)
		{
			Rectangle r = GetNormalizedRectangle(Rectangle);
			// The fill is painted before the outline so that the outline stays visible on top of
			// it.
			if (Filled)
			{
				using (SolidBrush brush = new SolidBrush(FillColor))
					g.FillEllipse(brush, r);
			}
			using (Pen pen = new Pen(Color, PenWidth))
				g.DrawEllipse(pen, r);
		}
	}
}
