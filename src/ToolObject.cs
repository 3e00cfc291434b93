using System;
using System.Windows.Forms;
using System.Drawing;

namespace DrawTools
{
	// Abstract class for "tools" that create object on mouse down - drag - mouse up.
	internal abstract class ToolObject : Tool
	{
		private Cursor cursor;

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
                // Index 0 is taken as the shape just drawn; it is normalized before recording so
                // undo stores tidy bounds.
                if (drawArea.ThePages[pageIdx].Graphics.Count > 0)
                {
                    drawArea.ThePages[pageIdx].Graphics[0].Normalize();
                    drawArea.AddCommandToHistory(new CommandAdd(drawArea.ThePages[pageIdx].Graphics[0], pageIdx));
                }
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
            drawArea.ThePages[pageIdx].Graphics.Add(o);
			// Capture holds through the drag until OnMouseUp releases it.
			drawArea.Capture = true;
			drawArea.Refresh();
			drawArea.SetDirty();
		}
	}
}
