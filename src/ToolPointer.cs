using System;
using System.Windows.Forms;
using System.Drawing;
using Microsoft.Ink;

namespace DrawTools
{
	/// <summary>
	/// ToolPointer class.
	/// </summary>
	public class ToolPointer: Tool
	{
        private enum SelectionMode
		{
			None = 0,
			NetSelection = 1,
			Move = 2,
			Size = 3
		} // SelectionMode

        public event System.Windows.Forms.MouseEventHandler MouseDown;

		private SelectionMode selectMode = SelectionMode.None;
		private Point lastPoint = new Point(0,0);
		private Point startPoint = new Point(0,0);
		private DrawObject resizedObject;
		private int resizedObjectHandle;
		private CommandChangeState commandChangeState;
		private bool wasMove = false; // moved since the mouse click

		/// <summary>
		/// Construct a ToolPointer object.
		/// </summary>
		public ToolPointer():base()
		{
        }

		/// <summary>
		/// Mouse down event handler.
		/// </summary>
		/// <param name="drawArea">DrawArea object</param>
		/// <param name="e">MouseEventArgs</param>
		public override void OnMouseDown(DrawArea drawArea, MouseEventArgs e)
		{
            //Template操作時
            if(drawArea.ActiveTool == DrawArea.DrawToolType.Template)
            {
                // In template mode the click goes only to MouseDown subscribers; no selection or
                // move state is set.
                MouseDown(this, e);
                return;
            }

            // Per-gesture state is reset so a command left from an earlier click is never
            // committed by this one.
            commandChangeState = null;
			wasMove = false;
			selectMode = SelectionMode.None;
			Point viewPosition = drawArea.BackTrackMouse(new Point(e.X,e.Y));

			int pageLayer = drawArea.ThePages.ActivePageIndex;

			// first lets check if we hit a handle in currently selected objects
			foreach (DrawObject o in drawArea.ThePages[pageLayer].Graphics.Selection)
			{
				// Handles of selected objects are checked before bodies, so a handle lying over
				// another object starts a resize.
				int handleNumber = o.HitTest(viewPosition);
				if (handleNumber > 0)
				{
					// a handle was hit
					selectMode = SelectionMode.Size;
					resizedObject = o;
					resizedObjectHandle = handleNumber;
                    // Starting a resize narrows the selection to the resized object alone.
                    drawArea.ThePages[pageLayer].Graphics.UnselectAll();
					o.Selected = true;
					// Captures the pages before the change; OnMouseUp adds the after state and
					// pushes the command.
					commandChangeState = new CommandChangeState(drawArea.ThePages);
					break;
				} // if
			} // for
			// check if we hit an object
			if (selectMode == SelectionMode.None)
			{
                int pageCount = drawArea.ThePages[pageLayer].Graphics.Count;
                DrawObject obj = null;

                // The first object in list order whose body is hit wins.
                for (int j = 0; j < pageCount; j++)
				{
                    if (drawArea.ThePages[pageLayer].Graphics[j].HitTest(viewPosition) == 0)
                    {
                        obj = drawArea.ThePages[pageLayer].Graphics[j];
						break;
					}
				} // for
				if (obj != null)
				{
					selectMode = SelectionMode.Move;	
					// Without Ctrl, clicking an unselected object replaces the selection; clicking
					// one already selected keeps the group so all of it moves.
					if( (Control.ModifierKeys & Keys.Control) == 0 )
						if (!obj.Selected)
                            drawArea.ThePages[pageLayer].Graphics.UnselectAll();
                    // FirstSelected is set when nothing is selected, cleared when the object joins
                    // others instead of being the sole selection, and set again if no listed
                    // object reports Selected.
                    if (drawArea.ThePages[pageLayer].Graphics.SelectionCount == 0)
                    {
                        obj.FirstSelected = true;
                    }
                    else
                    {
                        bool isSelectSingle = false;
                        if (drawArea.ThePages[pageLayer].Graphics.SelectionCount == 1)
                        {
                            foreach (DrawObject o in drawArea.ThePages[pageLayer].Graphics.Selection)
                            {
                                if (o == obj)
                                {
                                    isSelectSingle = true;
                                    break;
                                }
                            }
                        }

                        if (!isSelectSingle)
                            obj.FirstSelected = false;

                        bool allNonSelect = true;
                        foreach (DrawObject o in drawArea.ThePages[pageLayer].Graphics.Selection)
                        {
                            if (o.Selected)
                            {
                                allNonSelect = false;
                                break;
                            }
                        }

                        if (allNonSelect)
                            obj.FirstSelected = true;
                    }

                    obj.Selected = true;
					commandChangeState = new CommandChangeState(drawArea.ThePages);
																	
					drawArea.Cursor = Cursors.SizeAll;
				} // if
			} // if
			// if no object was hit begin a net selection
			if (selectMode == SelectionMode.None)
			{
				if ((Control.ModifierKeys & Keys.Control) == 0)
                    drawArea.ThePages[pageLayer].Graphics.UnselectAll();
				selectMode = SelectionMode.NetSelection;
				drawArea.DrawNetRectangle = true;
			} // if
			// Both points start at the click, so the net rectangle begins empty and move deltas
			// count from here.
			lastPoint.X = viewPosition.X;
			lastPoint.Y = viewPosition.Y;
			startPoint.X = viewPosition.X;
			startPoint.Y = viewPosition.Y;
			// Capture keeps move and up events arriving while the pointer is outside the control.
			drawArea.Capture = true;
						
			drawArea.NetRectangle = DrawRectangle.GetNormalizedRectangle(startPoint, lastPoint);
			drawArea.Refresh();			
		} // OnMouseDown

		/// <summary>
		/// Mouse move event handler.
		/// </summary>
		/// <param name="drawArea">DrawArea object</param>
		/// <param name="e">MouseEventArgs</param>
		public override void OnMouseMove(DrawArea drawArea,MouseEventArgs e)
		{
			// Left-button moves outside the control are dropped without updating lastPoint, so on
			// re-entry the whole distance travelled is applied in one step.
			if(e.Button==System.Windows.Forms.MouseButtons.Left){
				if(e.X < 0 || e.X > drawArea.Width)return;
				if(e.Y < 0 || e.Y > drawArea.Height)return;
			}



			int pageLayer = drawArea.ThePages.ActivePageIndex;
			Point viewPosition = drawArea.BackTrackMouse(new Point(e.X,e.Y));
			// Any move between down and up counts, so only a click without movement skips the undo
			// record.
			wasMove = true;
			// if we are not doing anything now (mouse button is up) we have to
			// indicate if the pointer hit the handle
			if (e.Button == System.Windows.Forms.MouseButtons.None)
			{
				// looping through the objects tro hit-test handle
				Cursor cursor = null;
				for (int i = 0; i < drawArea.ThePages[pageLayer].Graphics.Count; i++)
				{
					int handle = drawArea.ThePages[pageLayer].Graphics[i].HitTest(viewPosition);
					if ( handle > 0)
					{
						cursor = drawArea.ThePages[pageLayer].Graphics[i].GetHandleCursor(handle);
						break;
					} // if
				} // for
				if (cursor == null)
					cursor = Cursors.Default;

				drawArea.Cursor = cursor;
			} // if
			// else we must be dragging one of the handle/objects
			else if (e.Button == MouseButtons.Left )
			{
				// The delta must be taken before lastPoint is overwritten.
				int xDiff = viewPosition.X - lastPoint.X;
				int yDiff = viewPosition.Y - lastPoint.Y;
				lastPoint.X = viewPosition.X;
				lastPoint.Y = viewPosition.Y;

                //ハンドルの移動
				if (selectMode == SelectionMode.Size)
				{

                    if (resizedObject != null)
                    {
						// When editing is not allowed nothing changes, but lastPoint has still
						// advanced.
						if (drawArea.AllowEdit())
						{
							//線の場合シフトで垂直、水平に書く機能
							if (resizedObject is DrawLine && drawArea.Shift)
							{
								// With Shift the dragged end snaps horizontal or vertical to the
								// other end along the farther axis; end (100,100) and pointer
								// (160,120) give (160,100). Equal distances leave the point
								// unchanged.
								DrawLine line = resizedObject as DrawLine;
								if (line != null)
								{
									//スタートを移動する
									if (resizedObjectHandle == 1)
									{
										if (Math.Abs(line.EndPoint.X - viewPosition.X) > Math.Abs(line.EndPoint.Y - viewPosition.Y))
										{
											viewPosition = new Point(viewPosition.X, line.EndPoint.Y);
										}
										else if (Math.Abs(line.EndPoint.X - viewPosition.X) < Math.Abs(line.EndPoint.Y - viewPosition.Y))
										{
											viewPosition = new Point(line.EndPoint.X, viewPosition.Y);
										}
									}
									//終点を移動する
									else
									{
										if (Math.Abs(line.StartPoint.X - viewPosition.X) > Math.Abs(line.StartPoint.Y - viewPosition.Y))
										{
											viewPosition = new Point(viewPosition.X, line.StartPoint.Y);
										}
										else if (Math.Abs(line.StartPoint.X - viewPosition.X) < Math.Abs(line.StartPoint.Y - viewPosition.Y))
										{
											viewPosition = new Point(line.StartPoint.X, viewPosition.Y);
										}
									}
								}
							}
							resizedObject.MoveHandleTo(viewPosition, resizedObjectHandle);
							drawArea.SetDirty();
							drawArea.Refresh();
						}
					}
				} // if
				// if we are moving then move all the selected objects
				if (selectMode == SelectionMode.Move)
				{
					if (drawArea.AllowEdit())
					{
						foreach (DrawObject o in drawArea.ThePages[pageLayer].Graphics.Selection)
						{
							o.Move(xDiff, yDiff);
						}
						drawArea.Cursor = Cursors.SizeAll;
						drawArea.SetDirty();
						drawArea.Refresh();
					}
				} // if
				// if we are doing a net selection just refresh (drawing of net rect is done in the onDrawed event)
				if (selectMode == SelectionMode.NetSelection)
				{
					drawArea.NetRectangle = DrawRectangle.GetNormalizedRectangle(startPoint,lastPoint);
					drawArea.Refresh();
				} // if
			} // if
		} // OnMouseMove

		/// <summary>
		/// Mouse up event handler.
		/// </summary>
		/// <param name="drawArea">DrawArea object</param>
		/// <param name="e">MouseEventArgs</param>
		public override void OnMouseUp(DrawArea drawArea,MouseEventArgs e)
		{
			int pageLayer = drawArea.ThePages.ActivePageIndex;
			// if we did a net selection
			if (selectMode == SelectionMode.NetSelection)
			{
				Rectangle rc = DrawRectangle.GetNormalizedRectangle(startPoint,lastPoint);
				
					ControlPaint.DrawReversibleFrame(drawArea.RectangleToScreen(rc),
						Color.Black, FrameStyle.Dashed); 				

				// Objects are picked against the rectangle in the coordinates BackTrackMouse
				// returned.
				drawArea.ThePages[pageLayer].Graphics.SelectInRectangle(DrawRectangle.GetNormalizedRectangle(startPoint,lastPoint));
				selectMode = SelectionMode.None;
				drawArea.DrawNetRectangle = false;
			} // if
			if (resizedObject != null)
			{
				// Normalize runs once when the drag ends, not on every move.
				resizedObject.Normalize();
				resizedObject = null;
			} // if

			drawArea.Capture = false;
			drawArea.Refresh();

			// A net selection never creates a command and a hit without movement is dropped, so
			// neither reaches the undo history.
			if (commandChangeState != null && wasMove)
			{
				commandChangeState.NewState(drawArea.ThePages);
				drawArea.AddCommandToHistory(commandChangeState);
				commandChangeState = null;
		
			} // if
		} // OnMouseUp
	} // ToolPointer
}
