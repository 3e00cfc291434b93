/*
 * Draws a freehand line. The press adds a DrawPolygon from the mouse point to a point one pixel
 * off. Each left-button move appends the mouse point to the active page's first graphic and
 * repaints.
 */
using System.Drawing;
using System.Windows.Forms;

namespace DrawTools
{
	// The brush tool: a freehand line that gets a point on each left-button move.
	internal class ToolPolygon : ToolObject
	{
		public ToolPolygon()
		{
			Cursor = new Cursor(GetType(), "Rectangle.cur");
		}

		public override void OnMouseDown(DrawArea drawArea, MouseEventArgs e)
		{
			Point RealPos = drawArea.BackTrackMouse(new Point(e.X, e.Y));

			// The second point is one pixel off, so the line never starts as a single point.
			AddNewObject(drawArea, new DrawPolygon(RealPos.X, RealPos.Y, RealPos.X + 1, RealPos.Y + 1,
				drawArea.LineColor, drawArea.LineWidth));
		}

		public override void OnMouseMove(DrawArea drawArea, MouseEventArgs e)
		{
			drawArea.Cursor = Cursor;

			if (e.Button == MouseButtons.Left)
			{
				Point RealPos = drawArea.BackTrackMouse(new Point(e.X, e.Y));
				((DrawPolygon)drawArea.ThePages[drawArea.ThePages.ActivePageIndex].Graphics[0]).AddPoint(RealPos);
				drawArea.Refresh();
			}
		}
	}
}
