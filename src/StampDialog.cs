/*
 * Builds small fixed dialogs from one base form. Rows of label and control are stacked 32 pixels
 * apart, and OK and Cancel go below the last row, with the client size fitted around them. Derived
 * dialogs load their Properties object into the controls when it is set. Their OK handler writes
 * the edited values back into that same object, so the caller reads the result from the object it
 * passed in. The base keeps the picked font and colour and notes whether a colour was actually
 * chosen.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace DrawTools
{
    /// <summary>
    /// 日付・時刻スタンプ、図形のプロパティ画面の共通部分：行ごとの項目と OK / キャンセル
    /// </summary>
    public class StampDialog : Form
    {
        protected DateTimePicker dtpDate = new DateTimePicker();
        protected ComboBox cmbFormat = new ComboBox();
        protected Button btnFont = new Button();
        protected Button btnColor = new Button();
        protected Font selectedFont;
        protected Color selectedColor;
        /// <summary>
        /// Set only when the colour dialog closes with OK, so a derived dialog can tell an explicit
        /// pick from the preset colour.
        /// </summary>
        protected bool colorChosen;
        /// <summary>
        /// Y position of the next row. AddRow advances it and AddButtons reads it, so all rows must
        /// be added before the buttons.
        /// </summary>
        private int top = 12;

        public StampDialog()
        {
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            dtpDate.Name = "dtpDate";
            cmbFormat.Name = "cmbFormat";
            btnFont.Text = "フォント...";
            btnFont.Click += delegate
            {
                using (FontDialog dlg = new FontDialog())
                {
                    dlg.Font = selectedFont;
                    // Cancel leaves the previous font in place.
                    if (dlg.ShowDialog(this) == DialogResult.OK) selectedFont = dlg.Font;
                }
            };
            btnColor.Text = "色...";
            btnColor.Click += delegate
            {
                using (ColorDialog dlg = new ColorDialog())
                {
                    dlg.Color = selectedColor;
                    if (dlg.ShowDialog(this) == DialogResult.OK)
                    {
                        selectedColor = dlg.Color;
                        colorChosen = true;
                    }
                }
            };
        }

        /// <summary>
        /// スタンプの表示文字列をその書式で日時に戻す。和暦の書式は元号・年・月・日を読み、曜日は読まない。
        /// </summary>
        protected static bool TryParse(string text, string format, out DateTime date)
        {
            CultureInfo era = new CultureInfo("ja-JP");
            era.DateTimeFormat.Calendar = new JapaneseCalendar();
            // The first attempt uses the stamp's own format with the current culture. The fallback
            // cuts the text at the first full-width opening parenthesis, which drops a weekday
            // suffix, and reads era, year, month and day with the Japanese calendar. If both
            // attempts fail, the result is false.
            return DateTime.TryParseExact(text, format, null, DateTimeStyles.None, out date)
                || DateTime.TryParseExact(text.Split('（')[0], "ggyy年M月d日", era, DateTimeStyles.None, out date);
        }

        /// <summary>
        /// 項目を1行追加する
        /// </summary>
        protected void AddRow(string label, Control control)
        {
            Controls.Add(new Label { Text = label, Location = new Point(12, top + 3), AutoSize = true });
            control.Location = new Point(110, top);
            control.Width = 200;
            Controls.Add(control);
            // Example: after five rows, top is 12 + 5 × 32 = 172.
            top += 32;
        }

        /// <summary>
        /// OK とキャンセルを最後の行に置く。OK はダイアログを閉じる前に onOK を呼ぶ。
        /// </summary>
        protected void AddButtons(EventHandler onOK)
        {
            Button ok = new Button { Name = "btnOK", Text = "OK", DialogResult = DialogResult.OK, Location = new Point(154, top + 8) };
            Button cancel = new Button { Name = "btnCancel", Text = "キャンセル", DialogResult = DialogResult.Cancel, Location = new Point(235, top + 8) };
            ok.Click += onOK;
            Controls.Add(ok);
            Controls.Add(cancel);
            AcceptButton = ok;
            CancelButton = cancel;
            // With top at 172, the buttons sit at y 180 and the client area is 216 pixels high.
            ClientSize = new Size(322, top + 44);
        }
    }

    /// <summary>
    /// 日付スタンプのプロパティ画面
    /// </summary>
    public class DateStampDialog : StampDialog
    {
        private DateStampProperties _properties;
        private TextBox txtSummary = new TextBox { Name = "txtSummary" };

        public DateStampDialog()
        {
            Text = "日付スタンプ";
            cmbFormat.Items.AddRange(new object[] { "yyyy/MM/dd", "yyyy年M月d日", "ggyy年M月d日", "ggyy年M月d日（ddd）" });
            AddRow("日付", dtpDate);
            AddRow("書式", cmbFormat);
            AddRow("フォント", btnFont);
            AddRow("色", btnColor);
            AddRow("摘要", txtSummary);
            AddButtons(delegate
            {
                // Writes into the object passed in through Properties, so Properties must be set
                // before the dialog is shown. The stored text is the Date of a DrawTimeStamp built
                // from the picked value, font, colour and format.
                _properties.Date = new DrawTimeStamp(0, 0, dtpDate.Value.ToString(), selectedFont, selectedColor, cmbFormat.Text).Date;
                _properties.Font = selectedFont;
                _properties.DateStampFormat = cmbFormat.Text;
                _properties.ForeColor = selectedColor;
                _properties.Summary = txtSummary.Text;
            });
        }

        public DateStampProperties Properties
        {
            get { return _properties; }
            set
            {
                _properties = value;
                DateTime date;
                // Text that cannot be parsed with its format opens the picker at the current time.
                dtpDate.Value = TryParse(value.Date, value.DateStampFormat, out date) ? date : DateTime.Now;
                cmbFormat.Text = value.DateStampFormat;
                selectedFont = value.Font;
                selectedColor = value.ForeColor;
                txtSummary.Text = value.Summary;
            }
        }
    }

    /// <summary>
    /// 時刻スタンプのプロパティ画面
    /// </summary>
    public class TimeStampDialog : StampDialog
    {
        private TimeStampProperties _properties;

        public TimeStampDialog()
        {
            Text = "時刻スタンプ";
            dtpDate.Format = DateTimePickerFormat.Time;
            dtpDate.ShowUpDown = true;
            cmbFormat.Items.AddRange(new object[] { "HH:mm", "HH:mm:ss", "H時m分" });
            AddRow("時刻", dtpDate);
            AddRow("書式", cmbFormat);
            AddRow("フォント", btnFont);
            AddRow("色", btnColor);
            AddButtons(delegate
            {
                // The time text comes from the same DrawTimeStamp Date property that the date
                // dialog uses.
                _properties.Time = new DrawTimeStamp(0, 0, dtpDate.Value.ToString(), selectedFont, selectedColor, cmbFormat.Text).Date;
                _properties.Font = selectedFont;
                _properties.TimeStampFormat = cmbFormat.Text;
                _properties.ForeColor = selectedColor;
            });
        }

        public TimeStampProperties Properties
        {
            get { return _properties; }
            set
            {
                _properties = value;
                DateTime time;
                dtpDate.Value = TryParse(value.Time, value.TimeStampFormat, out time) ? time : DateTime.Now;
                cmbFormat.Text = value.TimeStampFormat;
                selectedFont = value.Font;
                selectedColor = value.ForeColor;
            }
        }
    }

    /// <summary>
    /// 図形のプロパティ画面：色と線の太さ
    /// </summary>
    public class PropertiesDialog : StampDialog
    {
        private GraphicsProperties _properties;
        /// <summary>
        /// Setting Value outside 1 to 50 makes NumericUpDown throw, so Properties expects a pen
        /// width in that range.
        /// </summary>
        private NumericUpDown numPenWidth = new NumericUpDown { Name = "numPenWidth", Minimum = 1, Maximum = 50 };

        public PropertiesDialog()
        {
            Text = "プロパティ";
            AddRow("色", btnColor);
            AddRow("線の太さ", numPenWidth);
            // 選択中の値が揃っていない項目は、変えたときだけ書き戻す
            AddButtons(delegate
            {
                // Example: with mixed colours Color is null, and the preset Black is written back
                // only if a colour was chosen. A common colour is rewritten with the current
                // choice.
                if (colorChosen || _properties.Color.HasValue) _properties.Color = selectedColor;
                // Example: mixed widths show 1. Leaving 1 keeps PenWidth null, changing it to 3
                // writes 3, and a common width is always written back.
                if (numPenWidth.Value != (_properties.PenWidth ?? 1) || _properties.PenWidth.HasValue) _properties.PenWidth = (int)numPenWidth.Value;
            });
        }

        public GraphicsProperties Properties
        {
            get { return _properties; }
            set
            {
                _properties = value;
                // Mixed colours open as Black and mixed widths as 1.
                selectedColor = value.Color ?? Color.Black;
                numPenWidth.Value = value.PenWidth ?? 1;
            }
        }
    }
}
