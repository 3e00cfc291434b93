/*
 * Places a medical-act object on the active page with one click, then switches back to the pointer
 * tool. OnMouseDown asks the draw area's MedicalActionHandler for an examination date and two
 * lists, according to the open mode. It builds a DrawMedicalAct only when the first list is
 * non-empty. The object is placed at a margin of the left or right half of the view, given half
 * the client width minus a margin, measured for its height, and then added.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using FENDAZA.Business;

namespace DrawTools
{
	/// <summary>
	/// ToolMedicalAct class
	/// </summary>
    public class ToolMedicalAct : ToolObject
    {
        public enum OpemMode
        {
            /// <summary>
            /// 通常
            /// </summary>
            Normal,
            /// <summary>
            /// オーダ
            /// </summary>
            Do,
            /// <summary>
            /// セット記録ポップアップ
            /// </summary>
            Set,
            /// <summary>
            /// 一覧記録ポップアップ
            /// </summary>
            List
        }

        /// <summary>
        /// オープンモード
        /// </summary>
        private OpemMode _openMode;
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ToolMedicalAct(OpemMode mode)
		{
            Cursor = new Cursor(this.GetType(), "Rectangle.cur");
            _openMode = mode;
		}

        /// <summary>
        /// マウスダウン
        /// </summary>
        /// <param name="drawArea"></param>
        /// <param name="e"></param>
		public override void OnMouseDown(DrawArea drawArea, MouseEventArgs e)
		{
            DateTime examination_date = DateTime.MinValue;
            List<Division_work_sumEx> dws = new List<Division_work_sumEx>();
            List<Division_workEx> dw = new List<Division_workEx>();
            // The date and both lists are filled through ref. If the handler adds nothing, dws
            // stays empty and no object is created.
            drawArea.MedicalActionHandler.GetMedicalAct(_openMode, ref examination_date, ref dws, ref dw);
            if (dws.Count > 0)
            {
                Point mouse = Point.Empty;
                // A click in the left half places the object 15 pixels from the left edge,
                // otherwise 15 pixels past the midpoint. The click's Y is kept, and BackTrackMouse
                // converts the point to page coordinates.
                if (e.X <= drawArea.Width / 2)
                    mouse = drawArea.BackTrackMouse(new Point(15, e.Y));
                else
                    mouse = drawArea.BackTrackMouse(new Point(drawArea.Width / 2 + 15, e.Y));
                DrawMedicalAct medicalAct = new DrawMedicalAct(mouse.X, mouse.Y);
                Rectangle r = Rectangle.Empty;
                medicalAct.WorkSumList = dws;
                medicalAct.Examination_date = examination_date;
                medicalAct.WorkList = dw;
                // For example, a client width of 800 gives a view width of 370.
                int view_width = drawArea.ClientRectangle.Width / 2 - 30;
                // r is still Rectangle.Empty here, so the height is 0 and SetRectangle only sets
                // the width that Measuring works with.
                medicalAct.SetRectangle(medicalAct.Rectangle.X, medicalAct.Rectangle.Y, view_width, r.Height);
                using (Graphics g = drawArea.CreateGraphics())
                {
                    r = medicalAct.Measuring(g, false);
                }
                AddNewObject(drawArea, medicalAct);
                // Re-applies the width together with the height returned by Measuring, after the
                // object has been added.
                medicalAct.SetRectangle(medicalAct.Rectangle.X, medicalAct.Rectangle.Y, view_width, r.Height);
            }
            // Runs whether or not an object was added, so each click uses this tool once.
            drawArea.ActiveTool = DrawArea.DrawToolType.Pointer;
            drawArea.Capture = false;
            drawArea.Refresh();

                
        }

        /// <summary>
        /// マウスムーブ
        /// </summary>
        /// <param name="drawArea"></param>
        /// <param name="e"></param>
		public override void OnMouseMove(DrawArea drawArea, System.Windows.Forms.MouseEventArgs e)
		{
			drawArea.Cursor = Cursor;			
        }

        /// <summary>
        /// マウスアップ
        /// </summary>
        /// <param name="drawArea"></param>
        /// <param name="e"></param>
		public override void OnMouseUp(DrawArea drawArea, System.Windows.Forms.MouseEventArgs e)
		{			
			base.OnMouseUp (drawArea, e);
		}

    }
}
