using System.Drawing;
using System.Windows.Forms;

namespace DrawTools
{
	// This class defines how a rectangle tool behaves.
	// In this case, most of the functionality is inherited from the ToolObject class.
	// This class defines the mouse-down behavior, which is overriden from MouseDown 
	// in ToolObject, and the mouse-move behavior, which also overrides MouseMove.
	
	internal class ToolRectangle : ToolObject
	{
		// Set the cursor to the one used for the tool.
		public ToolRectangle()
		{
			// Loads the cursor from a resource embedded next to this type; a missing resource
			// makes the constructor throw.
			Cursor=new Cursor(GetType(), "Rectangle.cur");
		}
        /// <summary>
        /// Mouse down处理函数
        /// </summary>
        /// <param name="drawArea"></param>
        /// <param name="e"></param>
		public override void OnMouseDown(DrawArea drawArea, MouseEventArgs e)
		{
            // Objects are placed at the point returned by BackTrackMouse rather than the raw mouse
            // point, and OnMouseMove uses the same mapping, so both ends of the drag agree.
            Point RealPos = drawArea.BackTrackMouse(new Point(e.X, e.Y));  

			// The rectangle starts at 1 by 1. OnMouseMove then drags handle 5 of Graphics[0], so
			// it assumes AddNewObject puts the new object first on the active page.
			AddNewObject(drawArea, new DrawRectangle(RealPos.X , RealPos.Y, 1, 1,
				drawArea.LineColor, drawArea.FillColor, 
				drawArea.DrawFilled, drawArea.LineWidth));
		}
        /// <summary>
        /// Mouse Move处理函数
        /// </summary>
		public override void OnMouseMove(DrawArea drawArea, MouseEventArgs e)
		{
			// Set the cursor.
			drawArea.Cursor = Cursor;

			// Get the active page.
            int intPageIndex = drawArea.ThePages.ActivePageIndex;

            // Only a left-button drag resizes; a plain move just sets the cursor.
            if (e.Button == MouseButtons.Left)
            {
                Point RealPos = drawArea.BackTrackMouse(new Point(e.X, e.Y));  
                // A mouse button is being held down, so we're either creating
                // a new object, or dragging.

                drawArea.ThePages[intPageIndex].Graphics[0].MoveHandleTo(RealPos,5);
                // The whole area is repainted on every move while dragging.
                drawArea.Refresh();	
            }
		}
	}

}
