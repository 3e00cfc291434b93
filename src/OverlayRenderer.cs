/*
 * Paints a blank two-column form onto a Graphics: a white page with a heavy border, two header
 * labels each centred over one half, a thin rule under a 30-pixel header band and a thin vertical
 * divider. DrawOverlay and DrawOverlay2 run the same steps and differ only in page size, 810 by
 * 1140 against 790 by 1130. Both set the shared formRect before reading it, so neither depends on
 * which ran earlier.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace DrawTools
{
    public class OverlayRenderer
    {
        /// <summary>
        /// Page bounds shared by both methods; each call overwrites all four values, so the field
        /// only reflects the last call.
        /// </summary>
        Rectangle formRect = new Rectangle();

        public virtual void DrawOverlay(Graphics g)
        {
            this.formRect.Width = 810;
            this.formRect.Height = 1140;
            this.formRect.X = 2;
            this.formRect.Y = 2;

            using (SolidBrush solidBrush = new SolidBrush(Color.White))
            {
                // The fill comes first so the border and lines drawn after it stay visible.
                g.FillRectangle(solidBrush, this.formRect);
            }
            Pen pen = new Pen(Color.Black, 1.7f);
            try
            {
                g.DrawRectangle(pen, this.formRect);
            }
            finally
            {
                if (pen != null) pen.Dispose();
            }
            int groupTableH = 30;
            Font font = new Font("メイリオ", 9, FontStyle.Regular);
            string s1 = "既往歴・原因・主要症状・経過等";
            // Only the measured size is kept here; the position is computed below from the page
            // width.
            Rectangle re1 = new Rectangle(Point.Empty, TextRenderer.MeasureText(s1, font));
            // Centres the label on a quarter of the width: 810 / 4 is 202 in integer division, so
            // a 190-pixel-wide label starts at x 107.
            re1.X = (this.formRect.Width / 4) - (re1.Width / 2);
            // Centres it in the 30-pixel band below the page top: a 20-pixel-high label gets y =
            // 15 - 10 + 2 = 7.
            re1.Y = (groupTableH / 2) - (re1.Height / 2) + this.formRect.Y;
            g.DrawString(s1, font, Brushes.Black, re1.X, re1.Y);
            string s2 = "処方・手術・処置等";
            Rectangle re2 = new Rectangle(Point.Empty, TextRenderer.MeasureText(s2, font));
            // Same centring, shifted by half the width onto the right column: 202 - w/2 + 405.
            re2.X = (this.formRect.Width / 4) - (re2.Width / 2) + (this.formRect.Width / 2);
            re2.Y = (groupTableH / 2) - (re2.Height / 2) + this.formRect.Y;
            g.DrawString(s2, font, Brushes.Black, re2.X, re2.Y);
            font.Dispose();
            pen = new Pen(Color.Black, 0.5f);
            try
            {
                g.DrawLine(pen, this.formRect.Left, this.formRect.Y + groupTableH,
                    this.formRect.Right, this.formRect.Y + groupTableH);
                // The divider x is half the width, 405 here, and runs from the page top to its
                // bottom.
                g.DrawLine(pen, this.formRect.Width / 2, this.formRect.Top, this.formRect.Width / 2, this.formRect.Bottom);
            }
            finally
            {
                if (pen != null) pen.Dispose();
            }
        }

        public virtual void DrawOverlay2(Graphics g)
        {
            this.formRect.Width = 790;
            this.formRect.Height = 1130;
            this.formRect.X = 2;
            this.formRect.Y = 2;
            using (SolidBrush solidBrush = new SolidBrush(Color.White))
            {
                g.FillRectangle(solidBrush, this.formRect);
            }
            Pen pen = new Pen(Color.Black, 1.7f);
            try
            {
                g.DrawRectangle(pen, this.formRect);
            }
            finally
            {
                if (pen != null) pen.Dispose();
            }
            int groupTableH = 30;
            Font font = new Font("メイリオ", 9, FontStyle.Regular);
            string s1 = "既往歴・原因・主要症状・経過等";
            Rectangle re1 = new Rectangle(Point.Empty, TextRenderer.MeasureText(s1, font));
            // With width 790 the quarter is 197, and the right label below adds 395.
            re1.X = (this.formRect.Width / 4) - (re1.Width / 2);
            re1.Y = (groupTableH / 2) - (re1.Height / 2) + this.formRect.Y;
            g.DrawString(s1, font, Brushes.Black, re1.X, re1.Y);
            string s2 = "処方・手術・処置等";
            Rectangle re2 = new Rectangle(Point.Empty, TextRenderer.MeasureText(s2, font));
            re2.X = (this.formRect.Width / 4) - (re2.Width / 2) + (this.formRect.Width / 2);
            re2.Y = (groupTableH / 2) - (re2.Height / 2) + this.formRect.Y;
            g.DrawString(s2, font, Brushes.Black, re2.X, re2.Y);
            font.Dispose();
            pen = new Pen(Color.Black, 0.5f);
            try
            {
                g.DrawLine(pen, this.formRect.Left, this.formRect.Y + groupTableH,
                    this.formRect.Right, this.formRect.Y + groupTableH);
                g.DrawLine(pen, this.formRect.Width / 2, this.formRect.Top, this.formRect.Width / 2, this.formRect.Bottom);
            }
            finally
            {
                if (pen != null) pen.Dispose();
            }
        }

    }
}
