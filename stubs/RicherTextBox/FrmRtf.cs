// Stand-in for the RicherTextBox rich text editor dialog, written for this project.
// The drawing library opens it modally to edit RTF text; only the members it uses exist.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace RicherTextBox
{
    public class FrmRtf : Form
    {
        public RichTextBox richerTextBox1;

        private Font selectedFont;

        public FrmRtf(Font font, bool useCommon, float size)
        {
            Text = "RicherTextBox";
            ClientSize = new Size(500, 350);

            richerTextBox1 = new RichTextBox();
            richerTextBox1.Multiline = true;
            richerTextBox1.Dock = DockStyle.Fill;
            if (font != null)
            {
                richerTextBox1.Font = font;
            }
            // Use the common font size for the whole text when asked.
            if (useCommon && size > 0)
            {
                richerTextBox1.Font = new Font(richerTextBox1.Font.FontFamily, size, richerTextBox1.Font.Style);
            }
            selectedFont = font ?? richerTextBox1.Font;

            ToolStrip toolStrip = new ToolStrip();
            toolStrip.Dock = DockStyle.Top;
            ToolStripButton fontButton = new ToolStripButton("フォント");
            fontButton.Click += FontButton_Click;
            toolStrip.Items.Add(fontButton);

            Button btnOK = new Button();
            btnOK.Name = "btnOK";
            btnOK.Text = "OK";
            btnOK.DialogResult = DialogResult.OK;
            btnOK.Click += BtnOK_Click;

            Button btnCancel = new Button();
            btnCancel.Name = "btnCancel";
            btnCancel.Text = "キャンセル";
            btnCancel.DialogResult = DialogResult.Cancel;

            FlowLayoutPanel bottomPanel = new FlowLayoutPanel();
            bottomPanel.Dock = DockStyle.Bottom;
            bottomPanel.Height = 36;
            bottomPanel.FlowDirection = FlowDirection.RightToLeft;
            bottomPanel.Controls.Add(btnCancel);
            bottomPanel.Controls.Add(btnOK);

            // The fill control is added first so the docked bars take their edges first.
            Controls.Add(richerTextBox1);
            Controls.Add(toolStrip);
            Controls.Add(bottomPanel);

            AcceptButton = btnOK;
            CancelButton = btnCancel;
        }

        // RTF of the text box; setting an empty or null string clears it.
        public string Rtf
        {
            get { return richerTextBox1.Rtf; }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    richerTextBox1.Clear();
                }
                else
                {
                    richerTextBox1.Rtf = value;
                }
            }
        }

        // RTF of the text box when OK was pressed.
        public string Result { get; private set; }

        // Font last chosen with the font button.
        public Font SelectedFont
        {
            get { return selectedFont; }
        }

        private void FontButton_Click(object sender, EventArgs e)
        {
            using (FontDialog dialog = new FontDialog())
            {
                dialog.Font = selectedFont;
                if (dialog.ShowDialog(this) != DialogResult.OK)
                {
                    return;
                }
                selectedFont = dialog.Font;
                if (richerTextBox1.SelectionLength > 0)
                {
                    richerTextBox1.SelectionFont = selectedFont;
                }
                else
                {
                    richerTextBox1.Font = selectedFont;
                }
            }
        }

        private void BtnOK_Click(object sender, EventArgs e)
        {
            Result = richerTextBox1.Rtf;
        }
    }
}
