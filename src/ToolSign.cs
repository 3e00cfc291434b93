/*
 * Adds a sign object at the clicked page position. While the left button is held, it drags handle
 * 5 of the object at index 0 in the active page's list, then repaints.
 */
using System.Windows.Forms;
using System.Drawing;

namespace DrawTools
{
	/// <summary>
	/// ToolSign class
	/// </summary>
	internal class ToolSign : ToolObject
    {
        public ToolSign():	base()
		{            
            Cursor = new Cursor(this.GetType(), "Rectangle.cur");            
		}

		public override void OnMouseDown(DrawArea drawArea, MouseEventArgs e)
		{
			Point viewPosition = drawArea.BackTrackMouse(new Point(e.X,e.Y));
            AddNewObject(drawArea, new DrawSign(viewPosition.X, viewPosition.Y));
        }

		public override void OnMouseMove(DrawArea drawArea, System.Windows.Forms.MouseEventArgs e)
		{
			drawArea.Cursor = this.Cursor;
            int pageLayer = drawArea.ThePages.ActivePageIndex;
            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                Point viewPosition = drawArea.BackTrackMouse(new Point(e.X, e.Y));
                // Uses the object at index 0 and handle 5, with no check on the list's size.
                drawArea.ThePages[pageLayer].Graphics[0].MoveHandleTo(viewPosition, 5);
                drawArea.Refresh();
            }
		}		

		public override void OnMouseUp(DrawArea drawArea, System.Windows.Forms.MouseEventArgs e)
		{			
			base.OnMouseUp (drawArea, e);
		}
	}
}
