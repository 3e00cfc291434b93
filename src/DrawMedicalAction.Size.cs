/*
 * Lays out a block of work items as a bold bracketed summary name with a right-aligned date,
 * followed by one row per item with padded name, quantity and unit columns, either drawing it or
 * only measuring it. Draw and Measuring(Graphics) both run PerformDraw, which places each
 * character at a fixed step and wraps at the rectangle's right edge, adding to a running height as
 * it goes. The two Measuring(DrawArea) overloads build the same kind of rows, then grow a layout
 * box one font line at a time until Graphics.MeasureString reports that all characters fit.
 * DrawToolsUtil supplies the quantity and unit that PerformDraw shows.
 */
using System;
using System.Linq;
using System.Text;
using FENDAZA.Business;
using FENDAZA.Models;
using FENDAZA.Common;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace DrawTools
{
    public class DrawToolsUtil {
        public static string GetUnit(Division_workEx biz) {
            string ret = "";
            // A nonzero Disp_unit_code wins and is shown as the description of that UnitCode enum
            // value; only a zero code falls back to the free-text Unit.
            if (biz.Disp_unit_code != 0) {
                ret =  Utility.GetEnumDescription((EnumsReceipt.UnitCode)biz.Disp_unit_code);
            } else {
                ret = biz.Unit;
            }
            return ret;
        }

        public static decimal GetQty(Division_workEx biz) {
            // A Disp_suryo of 0 means no display quantity, so Quantity is used; for example
            // Disp_suryo 0 and Quantity 3 give 3, while Disp_suryo 2 gives 2.
            if (biz.Disp_suryo == 0) {
                return biz.Quantity;
            } else {
                return biz.Disp_suryo;
            }
        }       
    }
    /// <summary>
    /// 診療行為表示オブジェクト
    /// </summary>
    public partial class DrawMedicalAction : DrawTools.DrawObject
    {
        /// <summary>
        /// 矩形表示
        /// </summary>
        /// <param name="g"></param>
        /// <param name="isPrint"></param>
        public override void Draw(Graphics g, bool isPrint = false)
        {
            PerformDraw(g, false, isPrint);
        }
        /// <summary>
        /// 描画せずに表示領域を計測する
        /// </summary>
        /// <param name="g"></param>
        /// <param name="isPrint"></param>
        /// <returns></returns>
        public Rectangle Measuring(Graphics g, bool isPrint = false)
        {
            return PerformDraw(g, true, isPrint);
        }

        /// <summary>
        /// 表示または文字位置を調べる
        /// </summary>
        /// <param name="g"></param>
        /// <param name="isMeasuring"></param>
        /// <param name="isPrint"></param>
        /// <returns>表示に必要な高さを持つ矩形</returns>
        public Rectangle PerformDraw(Graphics g, bool isMeasuring = false, bool isPrint = false)
        {

            Font realUseFont = _font;
            if (isPrint)
            {   // フォントのサイズを調整 印刷時は 画面は72X96 印刷は72X300 size 0.923
                realUseFont = new Font(_font.FontFamily,
                    _font.Size * 0.923f,
                    _font.Style);
            }

            // Only Height is ever set, so callers get X, Y and Width of 0; with no _workSum the
            // result stays all zero.
            Rectangle textRectangle = Rectangle.Empty;
            // Remember the initial transform.
            Matrix initialTransform = g.Transform;

            // Without a summary only the outline of _rectangle is drawn, and measuring returns an
            // empty rectangle.
            if (_workSum == null)
            {
                using Pen pen = new Pen(Color.Black, -1.0f);
                if (!isMeasuring)
                    g.DrawRectangle(pen, _rectangle);
            }
            else
            {
                // 総合試験相談加算でBOLDしたい
                using Font boldFont = new Font(realUseFont.FontFamily, realUseFont.Size, FontStyle.Bold);
                if (!isMeasuring)
                    g.DrawString(String.Format("【{0}】", this._workSum.Name),
                        boldFont
                        , Brushes.Black,
                        new PointF(this.Rectangle.X, this.Rectangle.Y));

                string dateStr = _workSum.Examination_date.ToString("yyyy年MM月dd日");
                int width = g.MeasureString(dateStr, boldFont).ToSize().Width;
                if (!isMeasuring)
                    g.DrawString(dateStr, boldFont, Brushes.Black, new PointF(this.Rectangle.Right - width, this.Rectangle.Y));

                // The list starts 20 px below the heading; only X, Y and Right of this rectangle
                // are used, so its height of 1 does not matter.
                Rectangle listRectangle = new Rectangle(this.Rectangle.X, this.Rectangle.Y + 20,
                                                                                           this.Rectangle.Width, 1);

                // Column widths are character counts taken from the raw Name, Quantity and Unit of
                // every item, so all rows line up under one another.
                int nameLen = MaxNameLength(_workList);
                int quantityLen = MaxQuantityLength(_workList);
                int unitLen = MaxUnitLength(_workList);
                using Font font = new Font(realUseFont.FontFamily, realUseFont.Size, FontStyle.Regular);
                // Counts the heading: the list starts 20 px down.
                textRectangle.Height += 20;
                int startLine = listRectangle.Y;
                int startPos = listRectangle.X;

                // パフォーマンスが落ちるが1文字ごとに表示する
                foreach (Division_workEx dwex in this._workList)
                {
                    StringBuilder sb = new StringBuilder();
                    sb.Append(PadRightAsByte(dwex.Name, nameLen));
                    sb.Append(" ");
                    // Rows for which NameOnly is true still get blank quantity and unit columns
                    // padded to full width, which keeps the trailing separators aligned.
                    if (NameOnly(dwex))
                        sb.Append(PadRightAsByte("", quantityLen));
                    else
                        sb.Append(PadLeftAsByte(DrawToolsUtil.GetQty(dwex) != 0 ? DrawToolsUtil.GetQty(dwex).ToString() : "", quantityLen));
                    sb.Append(" ");
                    if (NameOnly(dwex))
                        sb.Append(PadRightAsByte("", unitLen));
                    else
                        sb.Append(PadRightAsByte(DrawToolsUtil.GetUnit(dwex) , unitLen));

                    // Each character advances by the fixed charWidth rather than its measured
                    // width. For example, with X 0, Width 100 and a step of 12, characters land at
                    // 0 through 84; at 96 the test 108 > 100 wraps to the next line, so 8
                    // characters fit per line.
                    for (int i = 0; i < sb.ToString().Length; i++)
                    {
                        string aStr = sb.ToString().Substring(i, 1);
                        if ((startPos + charWidth) > listRectangle.Right)
                        {
                            startPos = listRectangle.X;
                            startLine += font.Height;
                            textRectangle.Height += font.Height;
                        }
                        if (!isMeasuring)
                        g.DrawString(aStr, font, Brushes.Black, startPos, startLine);
                        startPos += charWidth;

                    }

                    // After every item the position moves to a fresh line, so each item adds at
                    // least one font height, even when its text wrapped onto several lines.
                    startPos = listRectangle.X;
                    startLine += font.Height;
                    textRectangle.Height += font.Height;
                }


            }

            // Restore the initial transform.
            g.Transform = initialTransform;
            if (isPrint) realUseFont.Dispose();
            return textRectangle;
        }

        /// <summary>
        /// Only two cases count as name-only: Division_code "23" with Master_kind of a single
        /// space, or Master_kind "C".
        /// </summary>
        private bool NameOnly(Division_workEx dwex) {
            if (dwex.Division_code == "23" && dwex.Master_kind == " ") {
                return true;
            } else if (dwex.Master_kind == "C") {
                return true;
            } else {
                return false;
            }
        }

        /// <summary>
        /// Builds every row from the raw Quantity and Unit with two spaces after the name, then
        /// measures them as one block laid out in the given width. The returned width is never
        /// below the requested width.
        /// </summary>
        public Size Measuring(int width, DrawArea drawArea)
        {
            Size measureSize = Size.Empty;

            // A null or empty list returns Size.Empty and no Graphics is created.
            if (_workList == null || _workList.Count == 0)
                return measureSize;

            int nameLen = MaxNameLength(_workList);
            int quantityLen = MaxQuantityLength(_workList);
            int unitLen = MaxUnitLength(_workList);
            using StringFormat stringFormat = new StringFormat();
            stringFormat.Alignment = StringAlignment.Near;
            stringFormat.LineAlignment = StringAlignment.Near;

            StringBuilder sb = new StringBuilder();
            foreach (Division_workEx dwex in this._workList)
            {
                sb.Append(PadRightAsByte(dwex.Name, nameLen));
                sb.Append("  ");
                sb.Append(PadLeftAsByte(dwex.Quantity != 0 ? dwex.Quantity.ToString() : "", quantityLen));
                sb.Append(" ");
                sb.AppendLine(PadRightAsByte(dwex.Unit, unitLen));
            }

            // The layout box starts one line tall, and the loop below makes it taller until the
            // text fits.
            SizeF measureSizeF = new SizeF(width, _font.Height);
            int charfitted = 0, linefilled = 0;

            using (Graphics g = drawArea.CreateGraphics())
            {
                // MeasureString reports in charfitted how many characters fit in the box. The box
                // then becomes the measured size plus one line, and the loop repeats until the
                // whole string fits.
                while (charfitted < sb.Length)
                {
                    // assert 表示可能行数を取得する
                    measureSizeF = g.MeasureString(sb.ToString(),
                         _font,
                         measureSizeF,
                         stringFormat,
                         out charfitted,
                         out linefilled);

                    // assert表示行数をWidth値に反映
                    measureSizeF.Height += _font.Height;
                }
            }


            // One more line is added after the text fits.
            measureSizeF.Height += _font.Height;
            // 横幅がMeasを超えないか OKならMeasサイズリターン
            int retWidth = width > (int)measureSizeF.Width ? width : (int)measureSizeF.Width;
            measureSize = new Size(retWidth, (int)measureSizeF.Height);

            return measureSize;
        }

        /// <summary>
        /// DrawMedicalActionの外形一杯で描画すると仮定して幅を計測する
        /// </summary>
        /// <param name="drawArea"></param>
        /// <returns></returns>
        public Size Measuring(DrawArea drawArea)
        {
            Size measureSize = Size.Empty;

            if (_workList == null || _workList.Count == 0)
                return measureSize;

            int nameLen = MaxNameLength(_workList);
            int quantityLen = MaxQuantityLength(_workList);
            int unitLen = MaxUnitLength(_workList);
            using StringFormat stringFormat = new StringFormat();
            stringFormat.Alignment = StringAlignment.Near;
            stringFormat.LineAlignment = StringAlignment.Near;

            StringBuilder sb = new StringBuilder();
            float maxWidth = 0;
            foreach (Division_workEx dwex in this._workList)
            {
                sb.Append(PadRightAsByte(dwex.Name, nameLen));
                sb.Append("  ");
                sb.Append(PadLeftAsByte(dwex.Quantity != 0 ? dwex.Quantity.ToString() : "", quantityLen));
                sb.Append(" ");
                sb.AppendLine(PadRightAsByte(dwex.Unit, unitLen));

                // The same row without a line break, so each row's width is measured by itself
                // rather than as part of the whole block.
                StringBuilder sbWidth = new StringBuilder();
                sbWidth.Append(PadRightAsByte(dwex.Name, nameLen));
                sbWidth.Append("  ");
                sbWidth.Append(PadLeftAsByte(dwex.Quantity != 0 ? dwex.Quantity.ToString() : "", quantityLen));
                sbWidth.Append(" ");
                sbWidth.Append(PadRightAsByte(dwex.Unit, unitLen));

                // 横幅を診療行為文字列でMeasure
                using (Graphics g = drawArea.CreateGraphics())
                {
                    if (maxWidth < g.MeasureString(sbWidth.ToString(), _font).Width)
                        maxWidth = g.MeasureString(sbWidth.ToString(), _font).Width;
                }
            }

            SizeF measureSizeF = new SizeF(maxWidth, _font.Height);
            int charfitted = 0, linefilled = 0;

            // 行追加で高さを合わせるらしい + 1行あって元者大きさが計算される 
            using (Graphics g2 = drawArea.CreateGraphics())
            {
                while (charfitted < sb.Length)
                {
                    // assert 表示可能行数を取得する
                    measureSizeF = g2.MeasureString(sb.ToString(),
                         _font,
                         measureSizeF,
                         stringFormat,
                         out charfitted,
                         out linefilled);

                    // assert表示行数をWidth値に反映
                    measureSizeF.Height += _font.Height;
                }
            }

            measureSizeF.Height += _font.Height;
            // 横幅がMeasを超えないか OKならMeasサイズリターン
            int retWidth = (int)maxWidth > (int)measureSizeF.Width ? (int)maxWidth : (int)measureSizeF.Width;
            measureSize = new Size(retWidth, (int)measureSizeF.Height);

            return measureSize;
        }
    }
}
