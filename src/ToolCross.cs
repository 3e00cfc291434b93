using System.Drawing;
using System.Windows.Forms;

namespace DrawTools
{
	// The Cross tool ("バツ"): like ToolEllipse, with a DrawCross; mouse-move is inherited
	// from ToolRectangle.
	internal class ToolCross : ToolRectangle
	{
		public override void OnMouseDown(DrawArea drawArea, MouseEventArgs e)
		{
			Point RealPos = drawArea.BackTrackMouse(new Point(e.X, e.Y));

			AddNewObject(drawArea, new DrawCross(RealPos.X, RealPos.Y, 1, 1,
				drawArea.LineColor, drawArea.FillColor,
				drawArea.DrawFilled, drawArea.LineWidth));
		}
	}
}
