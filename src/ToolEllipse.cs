using System.Drawing;
using System.Windows.Forms;
using DrawTools;

namespace DrawTools
{
	// This class defines how a Ellipse tool behaves.
	// In this case, most of the functionality is inherited from the ToolRectangle class.
	// This class defines the mouse-down behavior, which is overriden from MouseDown 
	// in ToolRectangle, and inherits the mouse-move behavior from ToolRectangle.
	
	internal class ToolEllipse : ToolRectangle
	{
		// Set the cursor to the one used for the tool.
		public ToolEllipse()
		{
			// The base constructor has already loaded the rectangle cursor; this replaces it.
			Cursor=new Cursor(GetType(), "Ellipse.cur");
		}
        /// <summary>
        /// Mouse Down处理函数
        /// </summary>
		public override void OnMouseDown(DrawArea drawArea, MouseEventArgs e)
		{
            Point RealPos = drawArea.BackTrackMouse(new Point(e.X, e.Y)); 

			// Mouse-move is inherited from ToolRectangle, which drags handle 5 of Graphics[0] on
			// the active page.
			AddNewObject(drawArea, new DrawEllipse(RealPos.X, RealPos.Y, 1, 1,
                drawArea.LineColor, drawArea.FillColor, 
				drawArea.DrawFilled, drawArea.LineWidth));
		}
	}
}
