/*
 * Hosts a DrawArea in a scrolling panel under a menu bar and a status bar, and answers the
 * requests the drawing library makes of its host. File-picking requests from Adapter are answered
 * with open-file dialogs, and stamp dialogs feed their settings back as the defaults for later
 * stamps. The menus are built from (text, handler) tables, and after every menu action and
 * mouse-up the status bar shows the page and tool. TsvMedicalActionHandler fills the
 * medical-action lists from a tab-separated file that the user picks.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DocToolkit;
using DrawTools;
using FENDAZA.AppAdapter;
using FENDAZA.Business;
using FENDAZA.Common;

namespace Example
{
    static class Program
    {
        /// <summary>
        /// Windows Forms and its common dialogs need a single-threaded apartment on the UI thread.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new MainForm());
        }

        // ファイルを選ばせる。キャンセルなら null
        public static string PickFile(string title, string filter)
        {
            // The using block disposes the dialog only after FileName has been read.
            using (OpenFileDialog dlg = new OpenFileDialog { Title = title, Filter = filter })
                return dlg.ShowDialog() == DialogResult.OK ? dlg.FileName : null;
        }
    }

    class MainForm : Form
    {
        /// <summary>
        /// Entries come in description|pattern pairs, and a semicolon joins several patterns into
        /// one entry.
        /// </summary>
        const string PictureFilter = "画像|*.png;*.jpg;*.jpeg;*.bmp;*.gif|すべてのファイル|*.*";

        readonly DrawArea drawArea = new DrawArea();
        readonly Panel panel = new Panel { Dock = DockStyle.Fill, AutoScroll = true };
        readonly MenuStrip menu = new MenuStrip();
        readonly StatusStrip status = new StatusStrip();
        readonly ToolStripStatusLabel pageLabel = new ToolStripStatusLabel();
        readonly ToolStripStatusLabel messageLabel = new ToolStripStatusLabel();
        /// <summary>
        /// Toggled from the edit menu and read by the BeginEdit handler; while true, every edit the
        /// DrawArea starts is cancelled.
        /// </summary>
        bool editLocked;

        public MainForm()
        {
            Text = "DrawTools Example";
            Size = new Size(1000, 900);

            // A fixed size inside an AutoScroll panel makes the panel show scroll bars whenever
            // the form is smaller than the page.
            drawArea.Size = new Size(815, 1145);
            panel.Controls.Add(drawArea);
            status.Items.Add(pageLabel);
            status.Items.Add(messageLabel);
            // The Fill panel is added before the two strips, so the menu and status strip claim
            // their edges first and the panel fills what is left.
            Controls.Add(panel);
            Controls.Add(status);
            Controls.Add(menu);
            MainMenuStrip = menu;

            Font dateFont = new Font("Noto Sans CJK JP", 12);
            Font timeFont = new Font("Noto Sans CJK JP", 12);
            // The font, colour and format for date stamps come first, then the same three for time
            // stamps.
            drawArea.Initialize(panel, new DocManager(), new TsvMedicalActionHandler(),
                dateFont, Color.Black, "yyyy/MM/dd", timeFont, Color.Black, "HH:mm");
            drawArea.No = 1;

            HookHost();
            BuildMenu();
            drawArea.MouseUp += (s, e) => ShowState();   // 描いた後はポインタに戻る
            ShowState();
        }

        /// <summary>
        /// Looked up on every access, so after a page switch it returns the new active page's
        /// object list.
        /// </summary>
        GraphicsList Graphics
        {
            get { return drawArea.ThePages[drawArea.ThePages.ActivePageIndex].Graphics; }
        }

        // ホスト側の受け持ち
        void HookHost()
        {
            // 画像のパスとテンプレート文を渡す
            Adapter.Requested += (s, e) =>
            {
                // For a template request the whole text file is returned, or null if the user
                // cancels.
                if (e.Type == AdapterEventArgs.AdapterType.EyeClinicTemplate)
                {
                    string path = Program.PickFile("眼科テンプレート", "テキスト (*.txt)|*.txt|すべてのファイル|*.*");
                    e.Result = path == null ? null : File.ReadAllText(path);
                }
                else
                {
                    // Every other request type gets a picture path, and the enum name is used as
                    // the dialog title.
                    e.Result = Program.PickFile(e.Type.ToString(), PictureFilter);
                }
            };

            // スタンプの設定を次のスタンプに使う
            drawArea.OnDateStampProperties = p =>
            {
                drawArea.DateStampFont = p.Font;
                drawArea.DateStampForeColor = p.ForeColor;
                drawArea.DateStampFormat = p.DateStampFormat;
            };
            drawArea.OnTimeStampProperties = p =>
            {
                drawArea.TimeStampFont = p.Font;
                drawArea.TimeStampForeColor = p.ForeColor;
                drawArea.TimeStampFormat = p.TimeStampFormat;
            };

            ((ToolPointer)drawArea.Tools[(int)DrawArea.DrawToolType.Template]).MouseDown +=
                (s, e) => Message($"テンプレート: {e.X}, {e.Y}");

            // Setting Cancel from the flag lets the lock take effect at once, with no need to
            // change any tools.
            drawArea.BeginEdit += (s, e) => e.Cancel = editLocked;
        }

        void BuildMenu()
        {
            // ツール: Brush と InputAssist には道具が無いので出さない
            var all = Enum.GetValues(typeof(DrawArea.DrawToolType)).Cast<DrawArea.DrawToolType>().ToList();
            var tools = new List<(string, EventHandler)>();
            foreach (DrawArea.DrawToolType t in all)
            {
                // These values are skipped because they have no tool behind them;
                // NumberOfDrawTools is only the count of tools.
                if (t == DrawArea.DrawToolType.Brush || t == DrawArea.DrawToolType.InputAssist
                    || t == DrawArea.DrawToolType.NumberOfDrawTools)
                    continue;
                string text = Utility.GetEnumDescription(t);
                // Tools that share a description get their enum name appended, so two tools
                // described as "X" appear as "X [A]" and "X [B]".
                if (all.Count(v => Utility.GetEnumDescription(v) == text) > 1)
                    text += $" [{t}]";
                // Each foreach iteration has its own t, so every menu item selects its own tool,
                // not the last one.
                tools.Add((text, (s, e) => drawArea.ActiveTool = t));
            }
            AddMenu("ツール", tools.ToArray());

            AddMenu("編集",
                ("元に戻す", (s, e) => { if (drawArea.CanUndo) drawArea.Undo(); }),
                ("やり直し", (s, e) => { if (drawArea.CanRedo) drawArea.Redo(); }),
                ("プロパティ...", (s, e) => ShowProperties()),
                ("メモを 10pt で編集...", (s, e) =>
                {
                    // The memo editor opens only when the first selected object is rich text; the
                    // refresh runs either way.
                    if (Graphics.Selection.FirstOrDefault() is DrawRichText) Graphics.ShowMedicalAction(drawArea);
                    else Message("メモが選択されていません");
                    drawArea.Refresh();
                }),
                ("-", null),
                ("左揃え", (s, e) => drawArea.LeftAdjust()),
                ("左右中央揃え", (s, e) => drawArea.CenterAdjust()),
                ("右揃え", (s, e) => drawArea.RightAdjust()),
                ("上揃え", (s, e) => drawArea.TopAdjust()),
                ("上下中央揃え", (s, e) => drawArea.MiddleAdjust()),
                ("下揃え", (s, e) => drawArea.BottomAdjust()),
                ("-", null),
                ("前面へ", (s, e) => { Graphics.MoveSelectionToFront(); drawArea.Refresh(); }),
                ("背面へ", (s, e) => { Graphics.MoveSelectionToBack(); drawArea.Refresh(); }),
                ("すべて選択", (s, e) => { Graphics.SelectAll(); drawArea.Refresh(); }),
                ("削除", (s, e) => Delete(false)),
                ("すべて削除", (s, e) => Delete(true)),
                ("-", null),
                ("編集を禁止", (s, e) => ((ToolStripMenuItem)s).Checked = editLocked = !editLocked));

            AddMenu("ページ",
                ("新しいページ", (s, e) => drawArea.ThePages.CreateNewPage(true)),
                ("ページ削除", (s, e) =>
                {
                    // The last remaining page is never removed, so there is always at least one
                    // page.
                    if (drawArea.ThePages.Count > 1) drawArea.RemovePage(drawArea.ThePages.ActivePageIndex);
                }),
                ("前のページ", (s, e) => GoPage(-1)),
                ("次のページ", (s, e) => GoPage(+1)));

            // Each step multiplies or divides by 1.25: from 1.0, two zoom-ins give 1.5625 and two
            // zoom-outs bring it back.
            AddMenu("表示",
                ("拡大", (s, e) => { drawArea.Zoom *= 1.25f; drawArea.Refresh(); }),
                ("縮小", (s, e) => { drawArea.Zoom /= 1.25f; drawArea.Refresh(); }),
                ("パン", (s, e) => ((ToolStripMenuItem)s).Checked = drawArea.Panning = !drawArea.Panning),
                ("-", null),
                ("オーバーレイ: 標準", (s, e) => SetOverlay(new OverlayRenderer())),
                ("オーバーレイ: SybeVel", (s, e) => SetOverlay(new OverlayRendererForSybeVel())),
                ("オーバーレイ: なし", (s, e) => SetOverlay(null)));

            // Print preview is given fixed sample patient values, which appear in the header line
            // of each printed page.
            AddMenu("ファイル",
                ("印刷プレビュー", (s, e) =>
                    drawArea.PrintPreview(1.0f, "0001", "山田 太郎", new DateTime(1980, 4, 1), "option", false, "内科")),
                ("PNG保存...", (s, e) => SavePng()),
                ("スタッフ名...", (s, e) => AskStaffName()),
                ("和暦", (s, e) => MessageBox.Show(this, drawArea.ToWareki(DateTime.Today), "和暦")),
                ("-", null),
                ("終了", (s, e) => Close()));
        }

        // (text, action) の表からメニューを作る。"-" は区切り線
        void AddMenu(string title, params (string Text, EventHandler Click)[] items)
        {
            // A "-" entry becomes a separator and its null handler is never attached.
            ToolStripMenuItem top = new ToolStripMenuItem(title);
            foreach (var item in items)
            {
                if (item.Text == "-")
                {
                    top.DropDownItems.Add(new ToolStripSeparator());
                    continue;
                }
                ToolStripMenuItem mi = new ToolStripMenuItem(item.Text);
                mi.Click += item.Click;
                // Handlers run in the order they were added, so the status bar is updated after
                // the item's own action.
                mi.Click += (s, e) => ShowState();
                top.DropDownItems.Add(mi);
            }
            menu.Items.Add(top);
        }

        // 選択の先頭の種類に合わせたダイアログを開く
        void ShowProperties()
        {
            // The dialog is chosen by the type of the first selected object alone.
            GraphicsList g = Graphics;
            DrawObject first = g.Selection.FirstOrDefault();
            if (first == null)
            {
                Message("選択されていません");
                return;
            }
            // DrawDateStamp derives from DrawTimeStamp, so it must be tested first, or date stamps
            // would get the time-stamp dialog.
            if (first is DrawRichText) g.ShowRichTextDialog(drawArea);
            else if (first is DrawDateStamp) g.ShowDateStampDialog(drawArea);
            else if (first is DrawTimeStamp) g.ShowTimeStampDialog(drawArea);
            else g.ShowPropertiesDialog(drawArea);   // DrawSign ならサイン入力、診療行為は色と線の太さ
            drawArea.Refresh();
        }

        // 消したときだけ取り消しに記録し、変更ありにする
        void Delete(bool all)
        {
            // The command is built before deleting, while the objects still exist, because its
            // constructor clones them; the cast gives the conditional a common type.
            Command command = all ? (Command)new CommandDeleteAll(drawArea.ThePages) : new CommandDelete(drawArea.ThePages);
            // If nothing was removed, the command is dropped and the document stays unchanged.
            if (all ? Graphics.Clear() : Graphics.DeleteSelection())
            {
                drawArea.AddCommandToHistory(command);
                drawArea.SetDirty();
            }
            drawArea.Refresh();
        }

        void GoPage(int step)
        {
            // A step past either end is ignored, so the active page stays put.
            int i = drawArea.ThePages.ActivePageIndex + step;
            if (i >= 0 && i < drawArea.ThePages.Count) drawArea.ThePages.SetActivePage(i);
        }

        void SetOverlay(OverlayRenderer renderer)
        {
            // Choosing none only turns drawing off; the previous renderer stays assigned.
            drawArea.IsDrawOverlay = renderer != null;
            if (renderer != null) drawArea.OverlayRenderer = renderer;
            drawArea.Refresh();
        }

        void SavePng()
        {
            using (SaveFileDialog dlg = new SaveFileDialog { Filter = "PNG (*.png)|*.png", FileName = "page.png" })
            {
                if (dlg.ShowDialog(this) != DialogResult.OK) return;
                // The bitmap is disposed once it has been written.
                using (Bitmap bmp = drawArea.ToImage(drawArea.ThePages.ActivePageIndex))
                    bmp.Save(dlg.FileName, ImageFormat.Png);
                Message("保存しました: " + dlg.FileName);
            }
        }

        // 小さな入力フォーム
        void AskStaffName()
        {
            // The OK button's DialogResult closes the form with OK, and AcceptButton lets Enter do
            // the same; closing any other way leaves the staff name unchanged.
            using (Form f = new Form { Text = "スタッフ名", ClientSize = new Size(260, 70),
                FormBorderStyle = FormBorderStyle.FixedDialog, StartPosition = FormStartPosition.CenterParent })
            {
                TextBox box = new TextBox { Left = 10, Top = 10, Width = 240, Text = drawArea.SelectedStaffName };
                Button ok = new Button { Text = "OK", Left = 175, Top = 38, DialogResult = DialogResult.OK };
                f.Controls.Add(box);
                f.Controls.Add(ok);
                f.AcceptButton = ok;
                if (f.ShowDialog(this) == DialogResult.OK) drawArea.SelectedStaffName = box.Text;
            }
        }

        void ShowState()
        {
            // The page index is zero-based, so it is shown plus one: the first of three pages
            // reads 1 / 3.
            pageLabel.Text = $"ページ {drawArea.ThePages.ActivePageIndex + 1} / {drawArea.ThePages.Count}  ツール: {drawArea.ActiveTool}";
        }

        void Message(string text)
        {
            messageLabel.Text = text;
        }
    }

    // 診療行為を .tsv から読む（書式は medical.tsv の先頭を参照）
    class TsvMedicalActionHandler : MedicalActionHandler
    {
        /// <summary>
        /// If the user cancels, the method returns at once and leaves the lists and the date
        /// untouched; otherwise rows are appended to the lists passed in.
        /// </summary>
        public override void GetMedicalAct(ToolMedicalAct.OpemMode mode, ref DateTime examination_date,
            ref List<Division_work_sumEx> workSumList, ref List<Division_workEx> workList)
        {
            string path = Program.PickFile("診療行為 (" + mode + ")", "TSV (*.tsv)|*.tsv|すべてのファイル|*.*");
            if (path == null) return;

            foreach (string line in File.ReadAllLines(path))
            {
                // Blank lines and lines starting with # are skipped, and so is any row whose first
                // field is neither S nor W.
                if (line.Length == 0 || line.StartsWith("#")) continue;
                string[] f = line.Split('\t');
                // S rows are sums. A missing or empty category or date gives 0 or
                // DateTime.MinValue, the category is parsed from its enum name, and the date must
                // be yyyy-MM-dd.
                if (f[0] == "S")
                {
                    workSumList.Add(new Division_work_sumEx
                    {
                        Division_work_sum_id = Int(Field(f, 1)),
                        Name = Field(f, 2),
                        Division_category = Field(f, 3) == "" ? 0
                            : (EnumsReceipt.divisionCategory)Enum.Parse(typeof(EnumsReceipt.divisionCategory), Field(f, 3)),
                        Examination_date = Field(f, 4) == "" ? DateTime.MinValue
                            : DateTime.ParseExact(Field(f, 4), "yyyy-MM-dd", CultureInfo.InvariantCulture),
                    });
                }
                else if (f[0] == "W")
                {
                    // W rows are works: "W\t3\tX\t1.5" gives sum id 3, name X and quantity 1.5,
                    // and the missing fields become 0 or "".
                    workList.Add(new Division_workEx
                    {
                        Division_work_sum_id = Int(Field(f, 1)),
                        Name = Field(f, 2),
                        Quantity = Dec(Field(f, 3)),
                        Unit = Field(f, 4),
                        Disp_unit_code = Int(Field(f, 5)),
                        Disp_suryo = Dec(Field(f, 6)),
                        Division_code = Field(f, 7),
                        Master_kind = Field(f, 8),   // " " は空白のまま残す
                    });
                }
            }
            // The examination date comes from the first S row only.
            if (workSumList.Count > 0) examination_date = workSumList[0].Examination_date;
        }

        /// <summary>
        /// An index beyond the row's fields gives "", so short rows still parse.
        /// </summary>
        static string Field(string[] f, int i) { return i < f.Length ? f[i] : ""; }
        /// <summary>
        /// An empty string gives 0, while any other text that is not a number makes int.Parse or
        /// decimal.Parse throw.
        /// </summary>
        static int Int(string s) { return s == "" ? 0 : int.Parse(s, CultureInfo.InvariantCulture); }
        static decimal Dec(string s) { return s == "" ? 0 : decimal.Parse(s, CultureInfo.InvariantCulture); }
    }
}
