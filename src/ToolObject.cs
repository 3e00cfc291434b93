using System;
using System.Windows.Forms;
using System.Drawing;

namespace DrawTools
{
	// Abstract class for "tools" that create object on mouse down - drag - mouse up.
	public abstract class ToolObject : Tool
	{
		private Cursor cursor;
		// The object this tool added last; only it is recorded on mouse up
		private DrawObject newObject;

		protected Cursor Cursor
		{
			get
			{
				return cursor;
			}
			set
			{
				cursor = value;
			}
		}

        public override void OnMouseUp(DrawArea drawArea, MouseEventArgs e)
		{
            try
            {
                int pageIdx = drawArea.ThePages.ActivePageIndex;
                // Index 0 is recorded when it is the shape this tool just drew, not one left after a
                // cancel; it is normalized before recording so undo stores tidy bounds.
                if (drawArea.ThePages[pageIdx].Graphics.Count > 0 && drawArea.ThePages[pageIdx].Graphics[0] == newObject)
                {
                    drawArea.ThePages[pageIdx].Graphics[0].Normalize();
                    drawArea.AddCommandToHistory(new CommandAdd(drawArea.ThePages[pageIdx].Graphics[0], pageIdx));
                }
                newObject = null;
                drawArea.Refresh();
                // Only medicine entries may keep this tool; every other case resets to the
                // pointer.
                if (drawArea.ActiveTool == DrawArea.DrawToolType.MedicalAction)
                {
                    DrawMedicalAction dma = drawArea.ThePages[pageIdx].Graphics[0] as DrawMedicalAction;
                    if (dma != null)
                        {
                            if (dma.WorkSum.Division_category == FENDAZA.Common.EnumsReceipt.divisionCategory.Yakuzai)
                            {
                                // Yes returns early, keeping capture and the medical action tool
                                // for the next entry.
                                if (MessageBox.Show("続けて処方しますか？", "", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes)
                                    return;
                            }
                        }
                }
                drawArea.Capture = false;
                drawArea.ActiveTool = DrawArea.DrawToolType.Pointer;
            }
            catch (Exception ex)
            {
                throw ex;
            }
		}

		protected void AddNewObject(DrawArea drawArea,DrawObject o)
		{
            int pageIdx = drawArea.ThePages.ActivePageIndex;
            drawArea.ThePages[pageIdx].Graphics.UnselectAll();
			o.Selected = true;
			newObject = o;
            drawArea.ThePages[pageIdx].Graphics.Add(o);
			// Capture holds through the drag until OnMouseUp releases it.
			drawArea.Capture = true;
			drawArea.Refresh();
			drawArea.SetDirty();
		}
	}
}
