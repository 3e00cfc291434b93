using System.Linq;
using System.Windows.Forms;
using System.Drawing;

namespace DrawTools
{
    class ToolRichText : ToolObject
    {
        private bool _useCommonRichTextFlag;
        private float _commonRichTextFontSize;
        private string _text;

        public string Text
        {
            get { return _text; }
            set { _text = value; }
        }

        public ToolRichText(bool useFlag = false, float defaultFontSize = 10.0f)
        {
            // Choose the default cursor for this tool
            this.Cursor = new Cursor(GetType(), "Rectangle.cur");
            _useCommonRichTextFlag = useFlag;
            _commonRichTextFontSize = defaultFontSize;
        }

        public override void OnMouseDown(DrawArea drawArea, MouseEventArgs e)
        {
            // Translate the point according to the scrolling and scale factor 
            Point p = drawArea.BackTrackMouse(new Point(e.X, e.Y));

            // Make a new note
            DrawRichText newText = new DrawRichText(p.X, p.Y);

            // add the newText if there is some text to rtf property
            if (Text != null && Text != string.Empty)
            {
                // This turns the plain Text into RTF in the area's default font.
                using (RichTextBox rt = new RichTextBox())
                {
                    rt.Text = Text;
                    rt.Font = drawArea.RtfDefaultFont;
                    newText.Rtf = rt.Rtf;
                }

                using (Graphics g = drawArea.CreateGraphics())
                {
                    // Preset text is wrapped at a fixed width of 180, whatever the click position.
                    int rtfWidth = 180;
                    // set the size of the rectangle from size witch come from measure method.
                    SizeF sizef = newText.Measuring(g, rtfWidth);
                    newText.Rectangle = new Rectangle(newText.Rectangle.X, newText.Rectangle.Y, (int)(sizef.Width), (int)(sizef.Height));
                }
            }

            base.AddNewObject(drawArea, newText);
        }

        public override void OnMouseMove(DrawArea drawArea, MouseEventArgs e)
        {
            // Set the cursor before anything else - needed if this is the first control
            drawArea.Cursor = this.Cursor;

            if (e.Button == MouseButtons.Left)
            {
                // tempPoint contains the resized location
                Point tmpPoint = drawArea.BackTrackMouse(new Point(e.X, e.Y));
                // get current page index
                int activePageIndex = drawArea.ThePages.ActivePageIndex;
                // Index 0 is taken to be the note added in OnMouseDown, and dragging moves handle
                // 5.
                drawArea.ThePages[activePageIndex].Graphics[0].MoveHandleTo(tmpPoint, 5);
                drawArea.Refresh();
            }
        }

        public override void OnMouseUp(DrawArea drawArea, MouseEventArgs e)
        {

            if (!string.IsNullOrEmpty(Text))
            {
                // The note was already filled and sized on mouse down. Clearing Text means only
                // one note uses the preset text and the next click opens the editor.
                Text = string.Empty;
                drawArea.SetDirty();
                base.OnMouseUp(drawArea, e);
                return;
            }

            // get dialog
            using (RicherTextBox.FrmRtf frm = new RicherTextBox.FrmRtf(drawArea.FontSave ? drawArea.RtfDefaultFont : null, this._useCommonRichTextFlag, this._commonRichTextFontSize))
            {
                frm.StartPosition = FormStartPosition.CenterScreen;
                // ShowDialog
                if (frm.ShowDialog() == DialogResult.OK)
                {

                    // When FontSave is on, the editor opened with the stored font, and the font
                    // chosen there becomes the new default.
                    if (drawArea.FontSave)
                    {
                        // get result
                        drawArea.RtfDefaultFont = frm.SelectedFont;
                    }

                    int activePageIndex = drawArea.ThePages.ActivePageIndex;

                    DrawRichText txt = drawArea.ThePages[activePageIndex].Graphics[0] as DrawRichText;
                    if (txt == null)
                        return;

                    // set new Rtf string
                    txt.Rtf = frm.Result;

                    //size
                    using (Graphics g = drawArea.CreateGraphics())
                    {
                        // The release point in page coordinates, as the note's own X is.
                        Point p = drawArea.BackTrackMouse(e.Location);

                        int right;
                        if (drawArea.IsMirera)
                        {
                            right = drawArea.ClientRectangle.Width - 15;
                        }
                        else
                        {
                            // Outside Mirera, a release on the left half keeps the note in the
                            // left column. For example, a client width of 800 gives a right limit
                            // of 382.
                            if (p.X <= drawArea.Width / 2)
                            {
                                right = (drawArea.ClientRectangle.Width / 2) - 18;
                            }
                            else
                            {
                                right = drawArea.ClientRectangle.Width - 15;
                            }
                        }

                        // Width is the drag from the note's left edge to the release point. For
                        // example, a note at X 300 released at X 250 gives -50, which is below
                        // 100, so the width is widened to the right limit.
                        int rtfWidth = p.X - txt.Rectangle.X;
                        if (drawArea.ClinicKbn == DrawArea.ClinicKbnEnum.PrinoTo)
                        {
                            // 検査結果への転記のみになったのでそのまま右端まで使用する。
                            rtfWidth = right - txt.Rectangle.X;
                        }
                        else
                        {
                            // 他の施設では入力規制を行わないが予防接種券は上段にしかできないため仕方なくやっている。
                            if (rtfWidth < 100)
                            {
                                rtfWidth = right - txt.Rectangle.X;
                            }
                        }

                        // A release to the right of the right limit would give zero or a negative
                        // width, so 100 is used instead.
                        if (rtfWidth < 1)
                            rtfWidth = 100;

                        // set the size of the rectangle from size witch come from measure method.
                        SizeF sizef = txt.Measuring(g, rtfWidth);
                        txt.Rectangle = new Rectangle(txt.Rectangle.X, txt.Rectangle.Y, (int)(sizef.Width), (int)(sizef.Height));
                    }
                    drawArea.SetDirty();
                }
                else
                {
                    int activePageIndex = drawArea.ThePages.ActivePageIndex;
                    // A cancelled editor removes the note that mouse down placed at index 0.
                    drawArea.ThePages[activePageIndex].Graphics.RemoveAt(0);
                }
            }
            base.OnMouseUp(drawArea, e);
        }
    }
}
