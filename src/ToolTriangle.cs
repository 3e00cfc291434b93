using System;
using System.Drawing;
using System.Windows.Forms;
using DrawTools;


namespace DrawTools
{
    /// <summary>
    /// Triangle处理函数
    /// </summary>
	internal class ToolTriangle : ToolObject
	{
		public ToolTriangle()
		{
			// If the cursor resource cannot be loaded, the message goes to the console and
			// construction still succeeds without this cursor.
			try 
			{
				Cursor=new Cursor(GetType(), "Triangle.cur");
			}
			catch(Exception ex)
			{
				Console.WriteLine(ex.Message);
			}
		}
        /// <summary>
        /// Mouse down处理函数
        /// </summary>
		public override void OnMouseDown(DrawArea drawArea, MouseEventArgs e)
		{
            Point RealPos = drawArea.BackTrackMouse(new Point(e.X, e.Y)); 

			// Starts at 1 by 1. OnMouseMove resizes it by dragging handle 5 of Graphics[0], so the
			// new object must end up first on the active page.
			AddNewObject(drawArea, 
                                         new DrawTriangle(RealPos.X, RealPos.Y, 
						    1, 1,
						    drawArea.LineColor,
						    drawArea.FillColor, 
						    drawArea.DrawFilled, 
						    drawArea.LineWidth));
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
            // Only a left-button drag resizes, and the view is repainted on every such move.
            if (e.Button == MouseButtons.Left)
            {
                Point RealPos = drawArea.BackTrackMouse(new Point(e.X, e.Y));  

                // A mouse button is being held down, so we're either creating
                // a new object, or dragging.
                drawArea.ThePages[intPageIndex].Graphics[0].MoveHandleTo(RealPos, 5);
                drawArea.Refresh();
            }
		}
	}
}
