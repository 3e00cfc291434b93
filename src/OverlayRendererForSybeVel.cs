/*
 * Replaces both base overlays with a five-heading form on a fixed 810 by 1140 page at (2, 2);
 * DrawOverlay and DrawOverlay2 here are identical, and neither reads the inherited formRect nor
 * calls the base. Column edges are offsets from the page's left side, each heading gets its own
 * cell rectangle, and headings are centred in their cells by a StringFormat rather than by
 * measuring text. Drawing goes white fill, heavy border, thin rules, then text, so later strokes
 * land on top.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DrawTools
{
    public class OverlayRendererForSybeVel : OverlayRenderer
    {
        public override void DrawOverlay(Graphics g)
        {
            Rectangle rect = new Rectangle(2, 2, 810, 1140);
            // Height of each header band in pixels; the first band spans y 2 to 27, and a second
            // band right of hed_applyC spans 27 to 52.
            int hed = 25;
            // Column edges land at x 332, 472, 522, 652 and 702; only the first two run the full
            // page height.
            int hed_statusC = rect.X + 330;
            int hed_applyC = rect.X + 470;
            int hed_redC = rect.X + 520;
            int hed_painC = rect.X + 650;
            int hed_commentC = rect.X + 700;
            // Cells for the top band cover x 2 to 332, 332 to 472, 472 to 522 and 652 to 702; the
            // span 522 to 652 and the part past 702 get no heading.
            RectangleF re_statusC = new RectangleF(rect.X, rect.Y, hed_statusC - rect.X, hed);
            RectangleF re_applyC = new RectangleF(hed_statusC, rect.Y, hed_applyC - hed_statusC, hed);
            RectangleF re_redC = new RectangleF(hed_applyC, rect.Y, hed_redC - hed_applyC, hed);
            RectangleF re_painC = new RectangleF(hed_painC, rect.Y, hed_commentC - hed_painC, hed);
            // This cell sits in the second band, y 27 to 52, starting at x 472 and spanning 810 -
            // 472 = 338 pixels.
            RectangleF re_commentC = new RectangleF(hed_applyC, rect.Y + hed, rect.Width - hed_applyC, hed);

            // 全体を白で塗りつぶす
            using (SolidBrush solidBrush = new SolidBrush(Color.White))
            {
                g.FillRectangle(solidBrush, rect);
            }

            // 外枠線を引く
            using (Pen pen = new Pen(Color.Black, 1.7f))
            {
                g.DrawRectangle(pen, rect);
            }

            using (Pen pen = new Pen(Color.Black, 0.5f))
            {
                // 通常の線を引く
                g.DrawLine(pen, rect.X, rect.Top + hed, rect.Right, rect.Top + hed);
                // Closes the second band only to the right of x 472; the two left columns have no
                // rule there.
                g.DrawLine(pen, hed_applyC, rect.Top + (hed * 2), rect.Right, rect.Top + (hed * 2));

                // 通常の線以外を引く
                g.DrawLine(pen, hed_statusC, rect.Y, hed_statusC, rect.Bottom);
                // Together with the line above, the 332 and 472 edges run top to bottom and split
                // the body into three columns.
                g.DrawLine(pen, hed_applyC, rect.Y, hed_applyC, rect.Bottom);
                // The 522, 652 and 702 edges stop at y 27, so they divide only the top band.
                g.DrawLine(pen, hed_redC, rect.Y, hed_redC, rect.Y + hed);
                g.DrawLine(pen, hed_painC, rect.Y, hed_painC, rect.Y + hed);
                g.DrawLine(pen, hed_commentC, rect.Y, hed_commentC, rect.Y + hed);
            }

            // String を書く
            using (StringFormat stringFormat = new StringFormat())
            {
                using (Font font = new Font("メイリオ", 9, FontStyle.Regular))
                {
                    // Centring both ways puts each heading in the middle of its cell horizontally
                    // and vertically.
                    stringFormat.Alignment = StringAlignment.Center;
                    stringFormat.LineAlignment = StringAlignment.Center;

                    g.DrawString("状態・原因・症状等", font, Brushes.Black, re_statusC, stringFormat);
                    g.DrawString("施術内容", font, Brushes.Black, re_applyC, stringFormat);
                    g.DrawString("赤み", font, Brushes.Black, re_redC, stringFormat);
                    g.DrawString("痛み", font, Brushes.Black, re_painC, stringFormat);
                    g.DrawString("経過・伝達・アドバイス", font, Brushes.Black, re_commentC, stringFormat);
                }
            }
        }

        public override void DrawOverlay2(Graphics g)
        {
            // Same geometry as DrawOverlay; the page stays 810 by 1140 here, unlike the base's
            // smaller second page.
            Rectangle rect = new Rectangle(2, 2, 810, 1140);
            int hed = 25;
            int hed_statusC = rect.X + 330;
            int hed_applyC = rect.X + 470;
            int hed_redC = rect.X + 520;
            int hed_painC = rect.X + 650;
            int hed_commentC = rect.X + 700;
            RectangleF re_statusC = new RectangleF(rect.X, rect.Y, hed_statusC - rect.X, hed);
            RectangleF re_applyC = new RectangleF(hed_statusC, rect.Y, hed_applyC - hed_statusC, hed);
            RectangleF re_redC = new RectangleF(hed_applyC, rect.Y, hed_redC - hed_applyC, hed);
            RectangleF re_painC = new RectangleF(hed_painC, rect.Y, hed_commentC - hed_painC, hed);
            RectangleF re_commentC = new RectangleF(hed_applyC, rect.Y + hed, rect.Width - hed_applyC, hed);

            // 全体を白で塗りつぶす
            using (SolidBrush solidBrush = new SolidBrush(Color.White))
            {
                g.FillRectangle(solidBrush, rect);
            }

            // 外枠線を引く
            using (Pen pen = new Pen(Color.Black, 1.7f))
            {
                g.DrawRectangle(pen, rect);
            }

            using (Pen pen = new Pen(Color.Black, 0.5f))
            {
                // 通常の線を引く
                g.DrawLine(pen, rect.X, rect.Top + hed, rect.Right, rect.Top + hed);
                g.DrawLine(pen, hed_applyC, rect.Top + (hed * 2), rect.Right, rect.Top + (hed * 2));

                // 通常の線以外を引く
                g.DrawLine(pen, hed_statusC, rect.Y, hed_statusC, rect.Bottom);
                g.DrawLine(pen, hed_applyC, rect.Y, hed_applyC, rect.Bottom);
                g.DrawLine(pen, hed_redC, rect.Y, hed_redC, rect.Y + hed);
                g.DrawLine(pen, hed_painC, rect.Y, hed_painC, rect.Y + hed);
                g.DrawLine(pen, hed_commentC, rect.Y, hed_commentC, rect.Y + hed);
            }

            // String を書く
            using (StringFormat stringFormat = new StringFormat())
            {
                using (Font font = new Font("メイリオ", 9, FontStyle.Regular))
                {
                    stringFormat.Alignment = StringAlignment.Center;
                    stringFormat.LineAlignment = StringAlignment.Center;

                    g.DrawString("状態・原因・症状等", font, Brushes.Black, re_statusC, stringFormat);
                    g.DrawString("施術内容", font, Brushes.Black, re_applyC, stringFormat);
                    g.DrawString("赤み", font, Brushes.Black, re_redC, stringFormat);
                    g.DrawString("痛み", font, Brushes.Black, re_painC, stringFormat);
                    g.DrawString("経過・伝達・アドバイス", font, Brushes.Black, re_commentC, stringFormat);
                }
            }
        }
    }
}
