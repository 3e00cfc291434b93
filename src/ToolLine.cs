/*
 * Places a line or arrow by dragging. The press adds a DrawLine at the mouse point, converted
 * through BackTrackMouse. Each left-button move then drags handle 2 of the active page's first
 * graphic to the mouse and repaints.
 */
using System.Drawing;
using System.Windows.Forms;

namespace DrawTools
{
	// The Line and Arrow tools: press places the start, dragging moves the end (handle 2).
	internal class ToolLine : ToolObject
	{
		private bool arrow;

		public ToolLine(bool arrow = false)
		{
			Cursor = new Cursor(GetType(), "Rectangle.cur");
			this.arrow = arrow;
		}

		public override void OnMouseDown(DrawArea drawArea, MouseEventArgs e)
		{
			Point RealPos = drawArea.BackTrackMouse(new Point(e.X, e.Y));

			// The end starts one pixel off the start, at (x+1, y+1), so the two points are never
			// equal before the first move.
			AddNewObject(drawArea, new DrawLine(RealPos.X, RealPos.Y, RealPos.X + 1, RealPos.Y + 1,
				drawArea.LineColor, drawArea.LineWidth, arrow));
		}

		public override void OnMouseMove(DrawArea drawArea, MouseEventArgs e)
		{
			drawArea.Cursor = Cursor;

			if (e.Button == MouseButtons.Left)
			{
				Point RealPos = drawArea.BackTrackMouse(new Point(e.X, e.Y));
				drawArea.ThePages[drawArea.ThePages.ActivePageIndex].Graphics[0].MoveHandleTo(RealPos, 2);
				drawArea.Refresh();
			}
		}
	}
}
