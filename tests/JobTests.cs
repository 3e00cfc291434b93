/*
 * Drives each drawing job of the library through a live Host: a shown form whose panel holds a
 * DrawArea joined to a DocManager. Tests feed the area synthetic mouse down, move and up events.
 * They answer its modal dialogs with Host.Answer, queued before the call that blocks on the
 * dialog, because the answer is a timer tick that only runs while that dialog's message loop is
 * pumping. Assertions read the active page's GraphicsList, the ink collector, the undo history and
 * bitmaps rendered from the page. Tests that hook the static Adapter.Requested event unhook it in
 * finally, so no later test is answered by it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Windows.Forms;
using DrawTools;
using FENDAZA.AppAdapter;
using FENDAZA.Business;
using FENDAZA.Common;
using Microsoft.Ink;
using Xunit;

namespace DrawTools.Tests
{
    /// <summary>
    /// One short test of each job the library offers, through DrawArea as a host joins it.
    /// </summary>
    public class JobTests
    {
        /// <summary>
        /// A host's handler that hands over one drug sum with two lines and one other sum.
        /// </summary>
        public class Handler : MedicalActionHandler
        {
            /// <summary>
            /// Holds the open mode passed on the last GetMedicalAct call, so a test can check which
            /// tool asked for the acts.
            /// </summary>
            public ToolMedicalAct.OpemMode Mode;

            /// <summary>
            /// Fills the caller's ref lists with two sums (ids 1 and 2) and three lines tied to
            /// them by Division_work_sum_id: two lines under sum 1 and one under sum 2. The date
            /// comes back through ref as well.
            /// </summary>
            public override void GetMedicalAct(ToolMedicalAct.OpemMode mode, ref DateTime date, ref List<Division_work_sumEx> sums, ref List<Division_workEx> works)
            {
                Mode = mode;
                // A fixed date, so a test can compare the Examination_date of placed sums against
                // it instead of against today.
                date = new DateTime(2024, 5, 1);
                // Sum 1 is in the Yakuzai category; the MedicalAction tool is expected to ask a
                // yes/no question after placing it.
                sums.Add(new Division_work_sumEx { Division_work_sum_id = 1, Name = "Drug", Division_category = EnumsReceipt.divisionCategory.Yakuzai });
                sums.Add(new Division_work_sumEx { Division_work_sum_id = 2, Name = "Care", Division_category = EnumsReceipt.divisionCategory.Shochi });
                // Only this line sets Disp_unit_code. The two tablet lines give the drug block two
                // rows when measured.
                works.Add(new Division_workEx { Division_work_sum_id = 1, Name = "Tablet A", Quantity = 3, Unit = "T", Disp_unit_code = (int)EnumsReceipt.UnitCode.Jo, Master_kind = "Y" });
                works.Add(new Division_workEx { Division_work_sum_id = 1, Name = "Tablet B", Quantity = 2, Unit = "T", Master_kind = "Y" });
                // The only line of sum 2; its text "Wash 1 kai" is the one whose wrapped height
                // the medical test traces at a width of 60.
                works.Add(new Division_workEx { Division_work_sum_id = 2, Name = "Wash", Quantity = 1, Unit = "kai", Master_kind = "S" });
            }
        }

        /// <summary>
        /// Writes a solid red PNG of the given size to a temp file with a fresh GUID name and
        /// returns the path. The stamp test expects the placed stamp to take this size.
        /// </summary>
        private static string Picture(int width, int height)
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".png");
            using (Bitmap bmp = new Bitmap(width, height))
            {
                // The Graphics is disposed before Save, so the red fill covers the whole bitmap
                // when it is written.
                using (Graphics g = Graphics.FromImage(bmp)) g.Clear(Color.Red);
                bmp.Save(path, ImageFormat.Png);
            }
            return path;
        }

        [Fact]
        public void Shapes_DragAddsObjectRecordsUndoAndReturnsToPointer()
        {
            // Maps each tool to the DrawObject type a drag with it should create. Line and Arrow
            // both give DrawLine, so seven drags make seven objects.
            var tools = new Dictionary<DrawArea.DrawToolType, Type> {
                { DrawArea.DrawToolType.Rectangle, typeof(DrawRectangle) }, { DrawArea.DrawToolType.Ellipse, typeof(DrawEllipse) },
                { DrawArea.DrawToolType.Triangle, typeof(DrawTriangle) }, { DrawArea.DrawToolType.Cross, typeof(DrawCross) },
                { DrawArea.DrawToolType.Line, typeof(DrawLine) }, { DrawArea.DrawToolType.Arrow, typeof(DrawLine) },
                { DrawArea.DrawToolType.Polygon, typeof(DrawPolygon) } };
            using (Host host = new Host())
            {
                foreach (var tool in tools)
                {
                    // NextUndo is read before each drag, so each shape must add exactly one undo
                    // step.
                    int undo = host.Area.NextUndo;
                    // Draw also sends the midpoint, so this drag goes (100,100), (150,125),
                    // (200,150).
                    host.Draw(tool.Key, 100, 100, 200, 150);
                    // The newest object is expected at index 0, so each pass checks the shape just
                    // drawn.
                    Assert.IsType(tool.Value, host.Graphics[0]);
                    // From (100,100) to (200,150) gives width 200 - 100 = 100 and height 150 - 100
                    // = 50.
                    Assert.Equal(new Rectangle(100, 100, 100, 50), host.Graphics[0].Rectangle);
                    Assert.Equal(undo + 1, host.Area.NextUndo);
                    // After one shape is placed, the area is expected to switch back to the
                    // pointer tool.
                    Assert.Equal(DrawArea.DrawToolType.Pointer, host.Area.ActiveTool);
                }
                Assert.Equal(7, host.Graphics.Count);
            }
        }

        [Fact]
        public void Pointer_SelectsMovesAndResizesEachAsOneUndoStep()
        {
            using (Host host = new Host())
            {
                host.Draw(DrawArea.DrawToolType.Rectangle, 100, 100, 200, 150);
                // Clears the selection the new shape got, so the next click must select it again.
                host.Graphics.UnselectAll();
                // A single-point drag is a click: down and up at (150,120), inside the rectangle.
                host.Drag(new Point(150, 120));
                Assert.True(host.Graphics[0].Selected);
                // Dragging from inside by (+50,+50) moves the rectangle from 100,100 to 150,150
                // and keeps its size.
                host.Drag(new Point(150, 120), new Point(170, 140), new Point(200, 170));
                Assert.Equal(new Rectangle(150, 150, 100, 50), host.Graphics[0].Rectangle);
                // (250,200) is the moved rectangle's bottom-right corner (150+100, 150+50).
                // Dragging that corner to (300,250) grows it to 150 by 100.
                host.Drag(new Point(250, 200), new Point(270, 220), new Point(300, 250));
                Assert.Equal(new Rectangle(150, 150, 150, 100), host.Graphics[0].Rectangle);
                // Undo reverts the resize first and then the move, one drag per step.
                host.Area.Undo();
                Assert.Equal(new Rectangle(150, 150, 100, 50), host.Graphics[0].Rectangle);
                host.Area.Undo();
                Assert.Equal(new Rectangle(100, 100, 100, 50), host.Graphics[0].Rectangle);
                // A drag from empty space at (500,500) up to (20,20) sweeps over the whole
                // rectangle, so it ends selected.
                host.Drag(new Point(500, 500), new Point(20, 20));
                Assert.True(host.Graphics[0].Selected);
            }
        }

        [Fact]
        public void UndoRedo_OfInkErasesMovesAndDeletes()
        {
            using (Host host = new Host())
            {
                host.Area.ActiveTool = DrawArea.DrawToolType.Ink;
                // A horizontal pen stroke at y = 400 from x = 10 to 200.
                host.Drag(new Point(10, 400), new Point(100, 400), new Point(200, 400));
                host.Area.ActiveTool = DrawArea.DrawToolType.StrokeEraser;
                // A vertical eraser pass at x = 100 crosses the stroke, so the whole stroke goes.
                host.Drag(new Point(100, 390), new Point(100, 400), new Point(100, 410));
                host.Area.Undo();
                Assert.Equal(1, host.Area.InkCollector.Ink.Strokes.Count);
                // Redo removes the stroke again. Both the collector's Ink and ActivePageInk must
                // show it gone, so the two are expected to stay in step.
                host.Area.Redo();
                Assert.Equal(0, host.Area.InkCollector.Ink.Strokes.Count);
                Assert.Equal(0, host.Area.ActivePageInk.Strokes.Count);

                host.Draw(DrawArea.DrawToolType.Rectangle, 100, 100, 200, 150);
                // Dragging from inside the selected rectangle by (+20,+20) moves it to 120,120.
                // Undo then Redo must land on that same place.
                host.Drag(new Point(150, 125), new Point(170, 145));
                host.Area.Undo();
                host.Area.Redo();
                Assert.Equal(new Rectangle(120, 120, 100, 50), host.Graphics[0].Rectangle);
                // The delete command is added to the history before the selection is removed, the
                // same order the deletion test uses.
                host.Area.AddCommandToHistory(new CommandDelete(host.Area.ThePages));
                host.Graphics.DeleteSelection();
                host.Area.Undo();
                host.Area.Redo();
                Assert.Equal(0, host.Graphics.Count);
                // After the last Redo, the history has nothing left to redo.
                Assert.False(host.Area.CanRedo);
            }
        }

        [Fact]
        public void Ink_PenStrokesStayWithTheirPageAndEachEraseIsOneUndoStep()
        {
            using (Host host = new Host())
            {
                host.Area.ActiveTool = DrawArea.DrawToolType.Marker;
                // A marker stroke at y = 300; the pen stroke below is at y = 400, so each eraser
                // pass hits only one of them.
                host.Drag(new Point(10, 300), new Point(100, 300), new Point(200, 300));
                host.Area.ActiveTool = DrawArea.DrawToolType.Ink;
                host.Drag(new Point(10, 400), new Point(100, 400), new Point(200, 400));
                Assert.Equal(2, host.Area.ActivePageInk.Strokes.Count);
                // Inking alone is expected to mark the document dirty.
                Assert.True(host.Doc.Dirty);

                host.Area.ActiveTool = DrawArea.DrawToolType.StrokeEraser;
                // The stroke eraser crosses the marker at x = 100 and removes all of it, leaving
                // the pen stroke.
                host.Drag(new Point(100, 290), new Point(100, 300), new Point(100, 310));
                Assert.Equal(1, host.Area.ActivePageInk.Strokes.Count);
                host.Area.ActiveTool = DrawArea.DrawToolType.PointEraser;
                // The point eraser cuts the pen stroke at x = 100. One stroke is removed and two
                // pieces remain, so the count goes from 1 back to 2.
                host.Drag(new Point(100, 390), new Point(100, 400), new Point(100, 410));
                Assert.Equal(2, host.Area.ActivePageInk.Strokes.Count);
                // The first undo reverts the cut (back to the one pen stroke). The second brings
                // back the marker, giving two strokes again.
                host.Area.Undo();
                Assert.Equal(1, host.Area.ActivePageInk.Strokes.Count);
                host.Area.Undo();
                Assert.Equal(2, host.Area.InkCollector.Ink.Strokes.Count);

                // A new page shows no strokes in the collector. Returning to page 0 restores its
                // two, so ink is kept per page.
                host.Area.ThePages.CreateNewPage(false);
                Assert.Equal(0, host.Area.InkCollector.Ink.Strokes.Count);
                host.Area.ThePages.SetActivePage(0);
                Assert.Equal(2, host.Area.InkCollector.Ink.Strokes.Count);
            }
        }

        [Fact]
        public void Pictures_FromDialogHostAndStampAndNoFrameWhenCancelled()
        {
            // A 40 by 30 picture; the stamp placed later is expected to take this size.
            string picture = Picture(40, 30);
            // The adapter answers every request with the picture's path, except SchemaPath, which
            // gets null. PatientImage therefore adds a picture and Schema adds nothing, which is
            // why the count stays at 2 after the Schema drag.
            EventHandler<AdapterEventArgs> answer = (s, e) => e.Result = e.Type == AdapterEventArgs.AdapterType.SchemaPath ? null : picture;
            Adapter.Requested += answer;
            try
            {
                using (Host host = new Host())
                {
                    // Queues an answer for the file dialog: find the modal form with an Open
                    // button, type the path into its editable combo box (the DropDown style one),
                    // then click Open. It must be queued before the drag, since the dialog opens
                    // modally during it.
                    Action<string> pick = path => Host.Answer("Open", f => f.Controls.OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = path);
                    host.Area.ActiveTool = DrawArea.DrawToolType.Image;
                    pick(picture);
                    // The drag frames the chosen picture, so the new DrawImage must hold an image.
                    host.Drag(new Point(10, 10), new Point(50, 50), new Point(110, 110));
                    Assert.NotNull(((DrawImage)host.Graphics[0]).TheImage);
                    // A file that is no picture leaves no frame either.
                    string text = Path.GetTempFileName();
                    // Text in a file that is not an image; the Image tool must not keep a frame
                    // for it.
                    File.WriteAllText(text, "no picture");
                    host.Area.ActiveTool = DrawArea.DrawToolType.Image;
                    pick(text);
                    host.Drag(new Point(10, 200), new Point(110, 300));
                    // Only the first picture remains.
                    Assert.Single(host.Graphics.DrawList);

                    // PatientImage gets its picture from the adapter, with no file dialog.
                    host.Draw(DrawArea.DrawToolType.PatientImage, 200, 10, 300, 110);
                    Assert.Equal(2, host.Graphics.Count);
                    host.Draw(DrawArea.DrawToolType.Schema, 400, 10, 500, 110);
                    Assert.Equal(2, host.Graphics.Count);

                    host.Area.ActiveTool = DrawArea.DrawToolType.Stamp;
                    // A single click with the stamp tool places the adapter's picture at its own
                    // 40 by 30 size, at the click point.
                    host.Drag(new Point(600, 600));
                    Assert.Equal(new Rectangle(600, 600, 40, 30), host.Graphics[0].Rectangle);
                    // Three history steps: the picture, the patient image and the stamp. The
                    // failed picture and the empty schema record none.
                    Assert.Equal(3, host.Area.HistoryList.Count);
                }
            }
            finally
            {
                // The handler must be removed because Requested is static and would answer later
                // tests.
                Adapter.Requested -= answer;
            }
        }

        [Fact]
        public void RichText_EditorStaffStampTemplateAndEditingANote()
        {
            // Every adapter request is answered with this text, which the template tool is
            // expected to insert.
            EventHandler<AdapterEventArgs> answer = (s, e) => e.Result = "Eye template";
            Adapter.Requested += answer;
            try
            {
                using (Host host = new Host())
                {
                    host.Area.ActiveTool = DrawArea.DrawToolType.RichText;
                    // Fills the editor's text box and clicks OK. FrmRtf copies its RTF into Result
                    // on that click.
                    Host.Answer("btnOK", f => ((RicherTextBox.FrmRtf)f).richerTextBox1.Text = "Hello note");
                    // The drag is 250 wide, which bounds the note's width.
                    host.Drag(new Point(50, 60), new Point(300, 100));
                    DrawRichText note = Assert.IsType<DrawRichText>(host.Graphics[0]);
                    Assert.Contains("Hello note", note.Rtf);
                    // The note's width is expected to fit the short text, from 20 up to the 250 of
                    // the drag.
                    Assert.InRange(note.Rectangle.Width, 20, 250);
                    // ToImage(0) renders page 0. Drawn looks for any non-white pixel inside the
                    // note's rectangle.
                    using (Bitmap bmp = host.Area.ToImage(0))
                        Assert.True(Host.Drawn(bmp, note.Rectangle), "the note's text is drawn");

                    // The staff stamp is expected to write the name set here into a rich-text
                    // note.
                    host.Area.SelectedStaffName = "Dr Sato";
                    host.Area.ActiveTool = DrawArea.DrawToolType.StaffStamp;
                    host.Drag(new Point(50, 300));
                    Assert.Contains("Dr Sato", ((DrawRichText)host.Graphics[0]).Rtf);
                    Assert.True(host.Graphics[0].Rectangle.Width > 20);

                    // A click with the template tool places a note holding the adapter's answer.
                    host.Area.ActiveTool = DrawArea.DrawToolType.EyeClinictemplate;
                    host.Drag(new Point(50, 500));
                    Assert.Contains("Eye template", ((DrawRichText)host.Graphics[0]).Rtf);

                    host.Area.ActiveTool = DrawArea.DrawToolType.Pointer;
                    // Clicks inside the template note at 50,500 to select it, so both dialogs
                    // below edit it.
                    host.Drag(new Point(55, 505));
                    // History length before the two edits, each of which must add exactly one
                    // step.
                    int steps = host.Area.HistoryList.Count;
                    Host.Answer("btnOK", f => ((RicherTextBox.FrmRtf)f).richerTextBox1.Text = "Changed");
                    // ShowRichTextDialog returns true when the editor is closed with OK.
                    Assert.True(host.Graphics.ShowRichTextDialog(host.Area));
                    Assert.Contains("Changed", ((DrawRichText)host.Graphics[0]).Rtf);
                    Host.Answer("btnOK", f => ((RicherTextBox.FrmRtf)f).richerTextBox1.Text = "Again");
                    // ShowMedicalAction also opens the rich-text editor for a selected note and
                    // returns true on OK.
                    Assert.True(host.Graphics.ShowMedicalAction(host.Area));
                    Assert.Equal(steps + 2, host.Area.HistoryList.Count);
                    // One undo reverts only the last edit ("Again"), leaving "Changed".
                    host.Area.Undo();
                    Assert.Contains("Changed", ((DrawRichText)host.Graphics[0]).Rtf);

                    // Zoomed in twice, the note wraps at the drag's width on the page: 100, not 250.
                    host.Area.Zoom = 2;
                    // At zoom 2 the screen drag of 200 covers 100 on the page, so the long text
                    // must wrap within 100.
                    host.Area.ActiveTool = DrawArea.DrawToolType.RichText;
                    Host.Answer("btnOK", f => ((RicherTextBox.FrmRtf)f).richerTextBox1.Text = "Hello note Hello note Hello note Hello note");
                    host.Drag(new Point(100, 700), new Point(300, 740));
                    Assert.InRange(host.Graphics[0].Rectangle.Width, 50, 100);
                }
            }
            finally
            {
                Adapter.Requested -= answer;
            }
        }

        [Fact]
        public void Stamps_PlaceNowAndTheDialogsEditAndHandOnSettings()
        {
            using (Host host = new Host())
            {
                DateStampProperties saved = null;
                TimeStampProperties savedTime = null;
                // These callbacks capture the settings each dialog hands on when OK is pressed.
                host.Area.OnDateStampProperties = p => saved = p;
                host.Area.OnTimeStampProperties = p => savedTime = p;

                host.Area.ActiveTool = DrawArea.DrawToolType.DateStamp;
                // One click places a date stamp with today's date in the "yyyy/MM/dd" format and
                // the blue color given to Initialize in Host.
                host.Drag(new Point(100, 100));
                DrawDateStamp date = Assert.IsType<DrawDateStamp>(host.Graphics[0]);
                Assert.Equal(DateTime.Now.ToString("yyyy/MM/dd"), date.Date);
                Assert.Equal(Color.Blue, date.ForeColor);
                // Clicks the new stamp to select it, so the dialog edits it.
                host.Drag(new Point(105, 105));

                // The dialog's controls are found by name: dtpDate, cmbFormat and txtSummary.
                Host.Answer("btnOK", f =>
                {
                    ((DateTimePicker)Host.Find(f, "dtpDate")).Value = new DateTime(2019, 6, 3);
                    Host.Find(f, "cmbFormat").Text = "ggyy年M月d日（ddd）";
                    Host.Find(f, "txtSummary").Text = "checked";
                });
                Assert.True(host.Graphics.ShowDateStampDialog(host.Area));
                // 2019-06-03 falls in the Reiwa era's first year. The test expects two-digit year,
                // month and day here even though the format has single M and d.
                Assert.StartsWith("令和01年06月03日（", ((DrawDateStamp)host.Graphics[0]).Date);
                Assert.Equal("checked", ((DrawDateStamp)host.Graphics[0]).Summary);
                // The summary is also handed on through OnDateStampProperties.
                Assert.Equal("checked", saved.Summary);
                // Changing only the format keeps the stamp's date, read back from each format offered.
                foreach (string format in new[] { "ggyy年M月d日", "yyyy年M月d日", "yyyy/MM/dd", "yyyy/MM/dd" })
                {
                    // Only the format changes, so the date must be read back from the stamp's
                    // current text in the previous format. Repeating "yyyy/MM/dd" checks that
                    // re-reading the same format keeps the date.
                    Host.Answer("btnOK", f => Host.Find(f, "cmbFormat").Text = format);
                    Assert.True(host.Graphics.ShowDateStampDialog(host.Area));
                }
                Assert.Equal("2019/06/03", ((DrawDateStamp)host.Graphics[0]).Date);

                host.Area.ActiveTool = DrawArea.DrawToolType.TimeStamp;
                host.Drag(new Point(100, 300));
                // The time stamp starts as the current time in the "HH:mm" format given in Host.
                Assert.Equal(DateTime.Now.ToString("HH:mm"), ((DrawTimeStamp)host.Graphics[0]).Date);
                // Selects the time stamp for the dialogs.
                host.Drag(new Point(105, 305));
                // Sets 08:30:15 with the format left as "HH:mm", so the stamp shows "08:30". Then
                // "H時m分" gives "8時30分", and "HH:mm:ss" reads 8:30 back as "08:30:00", so the
                // seconds are gone.
                Host.Answer("btnOK", f => ((DateTimePicker)Host.Find(f, "dtpDate")).Value = new DateTime(2020, 1, 2, 8, 30, 15));
                Assert.True(host.Graphics.ShowTimeStampDialog(host.Area));
                foreach (string format in new[] { "H時m分", "HH:mm:ss", "HH:mm:ss" })
                {
                    Host.Answer("btnOK", f => Host.Find(f, "cmbFormat").Text = format);
                    Assert.True(host.Graphics.ShowTimeStampDialog(host.Area));
                }
                // The last format chosen is the one handed on.
                Assert.Equal("HH:mm:ss", savedTime.TimeStampFormat);
                Assert.Equal("08:30:00", ((DrawTimeStamp)host.Graphics[0]).Date);
            }
        }

        [Fact]
        public void Sign_FrameThenSignatureWrittenInTheCaptureDialog()
        {
            using (Host host = new Host())
            {
                // A signature frame from 100,100 to 300,160.
                host.Draw(DrawArea.DrawToolType.Sign, 100, 100, 300, 160);
                DrawSign sign = Assert.IsType<DrawSign>(host.Graphics[0]);
                // Selected, so ShowPropertiesDialog opens the capture dialog for this frame.
                host.Graphics[0].Selected = true;
                // Drags across the first panel of the capture dialog to write a signature, then
                // clicks OK.
                Host.Answer("btnOK", f => Host.Drag(f.Controls.OfType<Panel>().First(), new Point(10, 10), new Point(60, 40), new Point(120, 20)));
                // The rectangle checked spans x 110–290 and y 110–150, inside the frame with a
                // 10-pixel margin, where the written signature is expected to be drawn.
                Assert.True(host.Graphics.ShowPropertiesDialog(host.Area));
                using (Bitmap bmp = host.Area.ToImage(0))
                    Assert.True(Host.Drawn(bmp, new Rectangle(110, 110, 180, 40)), "the signature is drawn");
            }
        }

        [Fact]
        public void MedicalActs_PlaceTheHostsSumsAndAskToGoOnAfterADrug()
        {
            Handler handler = new Handler();
            using (Host host = new Host(handler))
            {
                host.Area.ActiveTool = DrawArea.DrawToolType.Set;
                // One click with the Set tool asks the handler in Set mode and places one
                // DrawMedicalAct holding both sums, dated 2024-05-01.
                host.Drag(new Point(500, 200));
                DrawMedicalAct act = Assert.IsType<DrawMedicalAct>(host.Graphics[0]);
                Assert.Equal(ToolMedicalAct.OpemMode.Set, handler.Mode);
                Assert.Equal(2, act.WorkSumList.Count);
                Assert.Equal(new DateTime(2024, 5, 1), act.WorkSumList[1].Examination_date);
                // The block's height is expected to grow with its contents, beyond 40.
                Assert.True(act.Rectangle.Height > 40);

                host.Area.ActiveTool = DrawArea.DrawToolType.MedicalActionList;
                // The list tool places one DrawMedicalAction per sum. The newest sits at index 0,
                // so Care is at 0, and it is placed below Drug.
                host.Drag(new Point(100, 600));
                Assert.Equal("Care", ((DrawMedicalAction)host.Graphics[0]).WorkSum.Name);
                Assert.Equal("Drug", ((DrawMedicalAction)host.Graphics[1]).WorkSum.Name);
                Assert.True(host.Graphics[0].Rectangle.Y > host.Graphics[1].Rectangle.Y);
                Assert.Equal(new DateTime(2024, 5, 1), ((DrawMedicalAction)host.Graphics[1]).WorkSum.Examination_date);
                // The height measured is the one drawn: the list 20 px down, then a row per line
                // wrapped at the width ("Wash 1 kai" is 10 cells of 12 px, 5 to a row at 60).
                int h = new Font("メイリオ", 10F).Height;
                // Drug's block holds two lines, Tablet A and Tablet B, hence two rows of the
                // font's height after the 20 px offset.
                Assert.Equal(20 + 2 * h, host.Graphics[1].Rectangle.Height);
                DrawMedicalAction care = (DrawMedicalAction)host.Graphics[0];
                // A width of 60 with zero height, so Measuring must compute the height from the
                // wrapped text.
                care.SetRectangle(0, 0, 60, 0);
                using (Graphics g = host.Area.CreateGraphics())
                    Assert.Equal(20 + 2 * h, care.Measuring(g).Height);
                // Each block is one undo step; the Set block records none.
                host.Area.Undo();
                host.Area.Undo();
                Assert.IsType<DrawMedicalAct>(Assert.Single(host.Graphics.DrawList));
                Assert.False(host.Area.CanUndo);

                host.Area.ActiveTool = DrawArea.DrawToolType.MedicalAction;
                // Answers Yes to the question asked after the drug block is placed; the tool then
                // stays MedicalAction for another placement.
                Host.Answer("Yes");
                host.Drag(new Point(100, 900));
                // The new block holds the drug sum's two lines.
                Assert.Equal(2, ((DrawMedicalAction)host.Graphics[0]).WorkList.Count);
                Assert.Equal(DrawArea.DrawToolType.MedicalAction, host.Area.ActiveTool);
            }
        }

        [Fact]
        public void Properties_DialogSetsPenWidthOfTheSelectionAsOneUndoStep()
        {
            using (Host host = new Host())
            {
                host.Draw(DrawArea.DrawToolType.Rectangle, 10, 10, 60, 60);
                host.Draw(DrawArea.DrawToolType.Line, 100, 10, 160, 60);
                // Selects both the rectangle and the line, which start with pen width 1.
                host.Graphics.SelectAll();
                Host.Answer("btnOK", f => ((NumericUpDown)Host.Find(f, "numPenWidth")).Value = 5);
                // The value 5 set in numPenWidth must reach every selected object, and the change
                // must be one undo step.
                Assert.True(host.Graphics.ShowPropertiesDialog(host.Area));
                Assert.All(host.Graphics.DrawList, o => Assert.Equal(5, o.PenWidth));
                host.Area.Undo();
                Assert.All(host.Graphics.DrawList, o => Assert.Equal(1, o.PenWidth));
                // With Cancel, the dialog returns false and the 7 typed in must not be applied.
                Host.Answer("btnCancel", f => ((NumericUpDown)Host.Find(f, "numPenWidth")).Value = 7);
                Assert.False(host.Graphics.ShowPropertiesDialog(host.Area));
                Assert.All(host.Graphics.DrawList, o => Assert.Equal(1, o.PenWidth));
            }
        }

        [Fact]
        public void Deletion_DeleteAndClearWithUndo()
        {
            using (Host host = new Host())
            {
                // The ellipse is drawn last and so sits at index 0, with the rectangle at 1.
                host.Draw(DrawArea.DrawToolType.Rectangle, 10, 10, 60, 60);
                host.Draw(DrawArea.DrawToolType.Ellipse, 100, 10, 160, 60);
                host.Graphics.UnselectAll();
                // Selects only the rectangle at index 1.
                host.Graphics[1].Selected = true;
                host.Area.AddCommandToHistory(new CommandDelete(host.Area.ThePages));
                host.Graphics.DeleteSelection();
                Assert.IsType<DrawEllipse>(Assert.Single(host.Graphics.DrawList));
                host.Area.Undo();
                // Undo puts the rectangle back at its old index 1.
                Assert.IsType<DrawRectangle>(host.Graphics[1]);

                host.Graphics.SelectAll();
                Assert.Equal(2, host.Graphics.SelectionCount);
                // The DeleteAll command is recorded before Clear. Undo must restore both objects
                // in their old order, and Redo must clear them again.
                host.Area.AddCommandToHistory(new CommandDeleteAll(host.Area.ThePages));
                host.Graphics.Clear();
                host.Area.Undo();
                Assert.IsType<DrawEllipse>(host.Graphics[0]);
                Assert.IsType<DrawRectangle>(host.Graphics[1]);
                host.Area.Redo();
                Assert.Equal(0, host.Graphics.Count);
            }
        }

        [Fact]
        public void Pages_EachPageKeepsItsOwnObjects()
        {
            using (Host host = new Host())
            {
                host.Draw(DrawArea.DrawToolType.Rectangle, 10, 10, 60, 60);
                // Passing true makes the new page the active one, at index 1, with no objects.
                host.Area.ThePages.CreateNewPage(true);
                Assert.Equal(1, host.Area.ThePages.ActivePageIndex);
                Assert.Equal(0, host.Graphics.Count);
                host.Draw(DrawArea.DrawToolType.Ellipse, 10, 10, 60, 60);
                host.Area.ThePages.SetActivePage(0);
                Assert.IsType<DrawRectangle>(Assert.Single(host.Graphics.DrawList));
                // Removing page 0 leaves one page, renumbered 0, holding the ellipse drawn on the
                // second page.
                host.Area.RemovePage(0);
                Assert.Equal(1, host.Area.ThePages.Count);
                Assert.Equal(0, host.Area.ThePages[0].PageNumber);
                Assert.IsType<DrawEllipse>(Assert.Single(host.Graphics.DrawList));
            }
        }

        [Fact]
        public void Print_PreviewOpensAndPrintsEveryPage()
        {
            using (Host host = new Host())
            {
                host.Draw(DrawArea.DrawToolType.Rectangle, 100, 100, 200, 150);
                host.Graphics.SelectAll();
                // The new page becomes active, so the page with the selected rectangle is printed
                // while not active.
                host.Area.ThePages.CreateNewPage(true);
                // Opens the preview form, which is then found by its name FrmPrintPreview.
                host.Area.PrintPreview(1.0f, "0001", "Yamada", new DateTime(1980, 4, 1));
                var preview = (FENDAZA.PrintPreview.AcPrintPreviewDialog)Application.OpenForms["FrmPrintPreview"];
                // Page 1 is not active, yet its selected shape prints without handles.
                PreviewPrintController shown = new PreviewPrintController();
                // PreviewPrintController renders each page into an image instead of sending it to
                // a printer.
                preview.Document.PrintController = shown;
                preview.Document.Print();
                // The 3 by 3 square at 97–99 lies just outside the rectangle's top-left corner at
                // 100,100. A selection handle there would make it non-white.
                Assert.False(Host.Drawn((Bitmap)shown.GetPreviewPageInfo()[0].Image, new Rectangle(97, 97, 3, 3)), "no handle");
                int pages = 0;
                // Counts pages printed on the printer named "PDF". Clicking the print toolbar item
                // must print both pages.
                preview.Document.PrintPage += (s, e) => pages += e.PageSettings.PrinterSettings.PrinterName == "PDF" ? 1 : 0;
                preview.tStrip.Items.Cast<ToolStripItem>().First(i => i.Text == "印刷").PerformClick();
                Assert.Equal(2, pages);
                preview.Close();
            }
        }

        [Fact]
        public void ImagesOut_PagePicturesAndInkThroughBase64()
        {
            using (Host host = new Host())
            {
                host.Draw(DrawArea.DrawToolType.Rectangle, 100, 100, 200, 150);
                host.Area.ActiveTool = DrawArea.DrawToolType.Ink;
                host.Drag(new Point(300, 500), new Point(350, 500), new Point(400, 500));
                using (Bitmap page = host.Area.ToImage(0))
                {
                    // The page picture has the area's full size, 815 by 1145.
                    Assert.Equal(new Size(815, 1145), page.Size);
                    // (150,100) is on the rectangle's top edge, and (350,500) is on the ink stroke
                    // from x 300 to 400.
                    Assert.Equal(Color.Black.ToArgb(), page.GetPixel(150, 100).ToArgb());
                    Assert.Equal(Color.Black.ToArgb(), page.GetPixel(350, 500).ToArgb());
                }
                // Renders the same page scaled into a 300 by 200 picture.
                using (Bitmap small = host.Area.ToImage(0, new Size(300, 200)))
                    Assert.Equal(Color.Black.ToArgb(), small.GetPixel(150, 150).ToArgb());
                // Converts the collector's ink to Base64 and back to an image.
                string base64 = host.Area.GetBase64(host.Area.InkCollector);
                using (Bitmap ink = new Bitmap(host.Area.Base64toImage(base64)))
                {
                    // The stroke comes back as one dark row 100 pixels long.
                    Point[] dark = (from x in Enumerable.Range(0, ink.Width) from y in Enumerable.Range(0, ink.Height)
                                    where ink.GetPixel(x, y).GetBrightness() < 0.5 select new Point(x, y)).ToArray();
                    // The stroke ran from x = 300 to 400, so the dark pixels span 100 columns in a
                    // single row.
                    Assert.Equal(100, dark.Max(p => p.X) - dark.Min(p => p.X));
                    Assert.Equal(dark.Min(p => p.Y), dark.Max(p => p.Y));
                }
            }
        }

        [Fact]
        public void ZoomAndPan_MapClicksAndScaleInk()
        {
            using (Host host = new Host())
            {
                // At zoom 2, screen coordinates are halved on the page: 200,200–400,300 becomes
                // 100,100 with size 100 by 50.
                host.Area.Zoom = 2;
                host.Draw(DrawArea.DrawToolType.Rectangle, 200, 200, 400, 300);
                Assert.Equal(new Rectangle(100, 100, 100, 50), host.Graphics[0].Rectangle);
                host.Area.ActiveTool = DrawArea.DrawToolType.Ink;
                host.Drag(new Point(100, 600), new Point(200, 600));
                // The ink point at screen (100,600) is stored as (50,300) on the page.
                Assert.Equal(new Point(50, 300), host.Area.ActivePageInk.Strokes[0].GetPoints()[0]);

                host.Area.Zoom = 1;
                host.Area.ActiveTool = DrawArea.DrawToolType.Pointer;
                // With panning on, a pointer drag of (+20,+30) sets PanX and PanY to those
                // amounts.
                host.Area.Panning = true;
                host.Drag(new Point(500, 500), new Point(520, 530));
                Assert.Equal(new Point(20, 30), new Point(host.Area.PanX, host.Area.PanY));
                // BackTrackMouse subtracts the pan: screen (100,100) maps to (80,70).
                Assert.Equal(new Point(80, 70), host.Area.BackTrackMouse(new Point(100, 100)));
            }
        }

        [Fact]
        public void Overlays_DrawTheirFormsBehindThePage()
        {
            using (Host host = new Host())
            {
                using (Bitmap standard = host.Area.ToImage(0))
                {
                    // The default overlay paints at (405,600) and leaves (332,600) white.
                    Assert.NotEqual(Color.White.ToArgb(), standard.GetPixel(405, 600).ToArgb());
                    Assert.Equal(Color.White.ToArgb(), standard.GetPixel(332, 600).ToArgb());
                }
                // The other renderer is expected to paint the reverse pixel pair.
                host.Area.OverlayRenderer = new OverlayRendererForSybeVel();
                using (Bitmap sybeVel = host.Area.ToImage(0))
                {
                    Assert.Equal(Color.White.ToArgb(), sybeVel.GetPixel(405, 600).ToArgb());
                    Assert.NotEqual(Color.White.ToArgb(), sybeVel.GetPixel(332, 600).ToArgb());
                }
            }
        }

        [Fact]
        public void ToWareki_GivesTheJapaneseEraDate()
        {
            using (Host host = new Host())
            {
                // 1990-04-01 falls in Heisei 2 and 1980-04-01 in Showa 55.
                Assert.Equal("平成2年4月1日", host.Area.ToWareki(new DateTime(1990, 4, 1)));
                Assert.Equal("昭和55年4月1日", host.Area.ToWareki(new DateTime(1980, 4, 1)));
            }
        }

        [Fact]
        public void Saving_EveryDrawnObjectRoundTripsThroughTheStream()
        {
            Handler handler = new Handler();
            using (Host host = new Host(handler))
            {
                // Each of these objects is placed to be saved and loaded once below.
                host.Draw(DrawArea.DrawToolType.Rectangle, 10, 10, 60, 60);
                host.Draw(DrawArea.DrawToolType.Arrow, 10, 10, 60, 60);
                host.Draw(DrawArea.DrawToolType.Polygon, 10, 10, 60, 60);
                host.Draw(DrawArea.DrawToolType.Sign, 10, 10, 60, 60);
                host.Area.ActiveTool = DrawArea.DrawToolType.DateStamp;
                host.Drag(new Point(300, 300));
                DrawDateStamp stamp = (DrawDateStamp)host.Graphics[0];
                stamp.Summary = "sum";
                stamp.Date = "2019/06/03";
                host.Area.ActiveTool = DrawArea.DrawToolType.MedicalAction;
                // Answers No to the question after the drug block.
                Host.Answer("No");
                host.Drag(new Point(100, 600));
                host.Area.SelectedStaffName = "Staff";
                host.Area.ActiveTool = DrawArea.DrawToolType.StaffStamp;
                host.Drag(new Point(500, 800));
                // A picture object added directly with a 3 by 2 bitmap, without the file dialog.
                DrawImage image = new DrawImage(5, 5) { TheImage = new Bitmap(3, 2) };
                host.Graphics.Add(image);
                foreach (DrawObject o in host.Graphics.DrawList)
                {
                    // Green and width 3 differ from the defaults, so a load that drops these
                    // values would fail the comparison.
                    o.Color = Color.Green;
                    o.PenWidth = 3;
                }

                // Every object saves into one SerializationInfo under its own index. AddValue
                // throws on a repeated name, so each object's entry names must depend on that
                // index.
                SerializationInfo info = new SerializationInfo(typeof(object), new FormatterConverter());
                for (int i = 0; i < host.Graphics.Count; i++)
                    host.Graphics[i].SaveToStream(info, 0, i);
                for (int i = 0; i < host.Graphics.Count; i++)
                {
                    // A new object of the same type, made by its fewest-argument constructor with default values.
                    DrawObject original = host.Graphics[i];
                    // Uses the constructor with the fewest parameters, fed zero for value types
                    // and null for references, so only LoadFromStream can supply the saved state.
                    ConstructorInfo ctor = original.GetType().GetConstructors().OrderBy(c => c.GetParameters().Length).First();
                    DrawObject loaded = (DrawObject)ctor.Invoke(ctor.GetParameters().Select(p => p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null).ToArray());
                    loaded.LoadFromStream(info, 0, i);
                    SerializationInfo again = new SerializationInfo(typeof(object), new FormatterConverter());
                    // Resaves the loaded object into a fresh info and checks each entry against
                    // the first save. Images, collections and sum objects are left out of this
                    // value check; the rendered comparison below covers them.
                    loaded.SaveToStream(again, 0, i);
                    foreach (SerializationEntry entry in again)
                    {
                        object expected = info.GetValue(entry.Name, typeof(object));
                        if (!(expected is Image) && !(expected is System.Collections.ICollection) && !(expected is Division_work_sumEx))
                            Assert.Equal(expected, entry.Value);
                    }
                    Assert.Equal(original.Rectangle, loaded.Rectangle);
                    // Both objects must render to identical PNG bytes.
                    Assert.True(Drawn(original).SequenceEqual(Drawn(loaded)), original.GetType().Name + " draws as saved");
                }
            }
        }

        /// <summary>
        /// Renders one object alone onto a white page-sized bitmap and returns the PNG bytes, so
        /// two objects can be compared pixel for pixel.
        /// </summary>
        private static byte[] Drawn(DrawObject o)
        {
            using (Bitmap bmp = new Bitmap(815, 1145))
            using (MemoryStream png = new MemoryStream())
            {
                using (Graphics g = Graphics.FromImage(bmp))
                {
                    g.Clear(Color.White);
                    o.Draw(g);
                }
                bmp.Save(png, ImageFormat.Png);
                return png.ToArray();
            }
        }

        [Fact]
        public void Template_ClicksGoToThePointersMouseDownSubscribers()
        {
            using (Host host = new Host())
            {
                Point clicked = Point.Empty;
                ((ToolPointer)host.Area.Tools[(int)DrawArea.DrawToolType.Template]).MouseDown += (s, e) => clicked = e.Location;
                host.Area.ActiveTool = DrawArea.DrawToolType.Template;
                host.Drag(new Point(40, 50));
                Assert.Equal(new Point(40, 50), clicked);
                // A click with the template tool must add no object.
                Assert.Equal(0, host.Graphics.Count);
            }
        }

        [Fact]
        public void EditGuard_BeginEditCancelsAndEditsSetDirty()
        {
            using (Host host = new Host())
            {
                bool allow = false;
                // While allow is false, BeginEdit cancels the edit, so the drag adds nothing and
                // the document stays clean.
                host.Area.BeginEdit += (s, e) => e.Cancel = !allow;
                host.Draw(DrawArea.DrawToolType.Rectangle, 10, 10, 60, 60);
                Assert.Equal(0, host.Graphics.Count);
                Assert.False(host.Doc.Dirty);
                allow = true;
                // Once allowed, the same drag adds the rectangle and marks the document dirty.
                host.Draw(DrawArea.DrawToolType.Rectangle, 10, 10, 60, 60);
                Assert.Equal(1, host.Graphics.Count);
                Assert.True(host.Doc.Dirty);
            }
        }
    }
}
