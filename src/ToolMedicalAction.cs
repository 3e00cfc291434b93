/*
 * On mouse release, asks the area's medical action handler for an examination date, division
 * summaries and their detail rows. It places a DrawMedicalAction block per summary in the left or
 * right half of the view. In list mode every summary gets a block, each stacked under the one
 * before by its measured height. Otherwise only the first summary is placed, and an empty summary
 * list places nothing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using FENDAZA.Business;

namespace DrawTools
{
    /// <summary>
    /// 診療行為：最初の区分集計を、その明細とともに DrawMedicalAction で配置する
    /// </summary>
    internal class ToolMedicalAction : ToolObject
    {
        private ToolMedicalAct.OpemMode _openMode;

        public ToolMedicalAction() : this(ToolMedicalAct.OpemMode.Normal)
        {
        }

        protected ToolMedicalAction(ToolMedicalAct.OpemMode mode)
        {
            Cursor = new Cursor(this.GetType(), "Rectangle.cur");
            _openMode = mode;
        }

        /// <summary>
        /// ToolMedicalAct と同じ位置と幅に置く。一覧では区分集計ごとに下へ積む。
        /// ホストが画面を開くことがあるので、ボタンを離したときに問い合わせる。
        /// </summary>
        public override void OnMouseUp(DrawArea drawArea, MouseEventArgs e)
        {
            DateTime examination_date = DateTime.MinValue;
            List<Division_work_sumEx> dws = new List<Division_work_sumEx>();
            List<Division_workEx> dw = new List<Division_workEx>();
            drawArea.MedicalActionHandler.GetMedicalAct(_openMode, ref examination_date, ref dws, ref dw);

            Point mouse;
            // A release in the left half puts the block 15 pixels in from the left edge, and one
            // in the right half 15 pixels past the middle. For example, with a width of 800 and a
            // release at x 500, the block goes at screen x 415 before BackTrackMouse.
            if (e.X <= drawArea.Width / 2)
                mouse = drawArea.BackTrackMouse(new Point(15, e.Y));
            else
                mouse = drawArea.BackTrackMouse(new Point(drawArea.Width / 2 + 15, e.Y));
            // Half the client width less 30 leaves a 15-pixel gap on each side within the half, so
            // a width of 800 gives 370.
            int view_width = drawArea.ClientRectangle.Width / 2 - 30;

            DrawMedicalAction action = null;
            foreach (Division_work_sumEx dwse in dws)
            {
                // 前のブロックは次を置く前に記録し、ブロックごとに元に戻せるようにする（最後のものは base.OnMouseUp が記録する）
                if (action != null) drawArea.AddCommandToHistory(new CommandAdd(action, drawArea.ThePages.ActivePageIndex));
                // Each block gets only the detail rows whose summary id matches its own summary.
                action = new DrawMedicalAction(mouse.X, mouse.Y, dwse, dw.FindAll(d => d.Division_work_sum_id == dwse.Division_work_sum_id));
                // ブロックは区分集計の日付を表示するので、ToolMedicalAct と同じく受診日をそれぞれの区分集計に入れる
                action.Examination_date = dwse.Examination_date = examination_date;
                // ToolMedicalAct と同じく、表示幅で折り返した高さを測る
                action.SetRectangle(mouse.X, mouse.Y, view_width, 0);
                Rectangle r;
                using (Graphics g = drawArea.CreateGraphics())
                {
                    r = action.Measuring(g, false);
                }
                // The zero height passed first is replaced by the measured wrapped height.
                action.SetRectangle(mouse.X, mouse.Y, view_width, r.Height);
                AddNewObject(drawArea, action);
                // Outside list mode the loop ends after the first summary.
                if (_openMode != ToolMedicalAct.OpemMode.List) break;
                // The next block starts right under this one: y 40 with a measured height of 120
                // puts the next at 160.
                mouse.Y += r.Height;
            }
            base.OnMouseUp(drawArea, e);
        }

        public override void OnMouseMove(DrawArea drawArea, MouseEventArgs e)
        {
            drawArea.Cursor = Cursor;
        }
    }

    /// <summary>
    /// 診療行為（セット、Do機能）：返された区分集計ごとに DrawMedicalAction を下へ積む
    /// </summary>
    internal class ToolMedicalActionList : ToolMedicalAction
    {
        public ToolMedicalActionList() : base(ToolMedicalAct.OpemMode.List)
        {
        }
    }
}
