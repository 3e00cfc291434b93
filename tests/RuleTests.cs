/*
 * Drives a DrawArea through the Host test helper and checks the rules its commands keep: the
 * undo/redo history and page switching, the z-order and selection in GraphicsList, alignment with
 * and without a base object, medical-act measuring, and cancelled or vetoed drawing. Acts supplies
 * the medical data that a host's handler would return. Sum and Line build the records it returns.
 * Click and Key feed mouse and key input without a real window. Each test builds its own Host
 * inside a using block, so no drawing state carries over between tests.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Runtime.Serialization;
using System.Windows.Forms;
using FENDAZA.AppAdapter;
using FENDAZA.Business;
using FENDAZA.Common;
using Xunit;
using T = DrawTools.DrawArea.DrawToolType;
using Cat = FENDAZA.Common.EnumsReceipt.divisionCategory;

namespace DrawTools.Tests
{
    /// <summary>
    /// The rules, branches and error paths the jobs rest on, through DrawArea as a host joins it.
    /// </summary>
    public class RuleTests
    {
        /// <summary>A host's handler: one sum with one line per count, dated Date.</summary>
        class Acts : MedicalActionHandler
        {
            /// <summary>
            /// Handed back through the ref date parameter, whatever mode is asked for.
            /// </summary>
            public DateTime Date = new DateTime(2024, 5, 6);
            /// <summary>
            /// Number of sum and line pairs to return; 0 leaves both lists empty, which acts as an
            /// empty medical act.
            /// </summary>
            public int Sums = 1;

            public override void GetMedicalAct(ToolMedicalAct.OpemMode mode, ref DateTime date, ref List<Division_work_sumEx> sums, ref List<Division_workEx> lines)
            {
                date = Date;
                // Sum i and line i share Division_work_sum_id i, so each line belongs to the sum
                // with the same id.
                for (int i = 1; i <= Sums; i++)
                {
                    sums.Add(Sum(i, Cat.Shinsatsu));
                    lines.Add(Line(i, "ABCDEFGHIJ"));
                }
            }
        }

        static Division_work_sumEx Sum(int id, Cat category)
        {
            return new Division_work_sumEx { Division_work_sum_id = id, Division_category = category, Name = "S" };
        }

        // Prints as name + " 1 mg": 15 characters for a 10-character name.
        static Division_workEx Line(int id, string name)
        {
            // The id ties the line to its sum; quantity, unit and name make up the printed text.
            return new Division_workEx { Division_work_sum_id = id, Name = name, Master_kind = "1", Division_code = "30", Quantity = 1, Unit = "mg" };
        }

        static void Click(Host host, int x, int y)
        {
            // Down and up at the same point with no move in between, so the Pointer tool selects
            // the object under the point.
            Host.Send(host.Area, "OnMouseDown", x, y);
            Host.Send(host.Area, "OnMouseUp", x, y);
        }

        static void Key(Control c, string method, Keys keys)
        {
            // OnKeyDown and OnKeyUp are protected on Control, so they are reached by reflection;
            // Invoke dispatches to DrawArea's override.
            typeof(Control).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(c, new object[] { new KeyEventArgs(keys) });
        }

        static void AssertPages(Host host, int count, int active)
        {
            Assert.Equal(count, host.Area.ThePages.Count);
            Assert.Equal(active, host.Area.ThePages.ActivePageIndex);
            // The active index and the page's own IsActive flag must agree.
            Assert.True(host.Area.ThePages[active].IsActive, "page " + active + " is shown");
        }

        [Fact]
        public void Undo_EndsAndNewCommandAfterUndoTrimsRedoTail()
        {
            using (Host host = new Host())
            {
                DrawArea a = host.Area;
                Assert.False(a.CanUndo);
                Assert.False(a.CanRedo);
                // Three 100x50 rectangles at y 100, 200 and 300, each one undo step.
                for (int i = 0; i < 3; i++)
                    host.Draw(T.Rectangle, 100, 100 + 100 * i, 200, 150 + 100 * i);
                // NextUndo is the index of the last done step: 0, 1, 2 for three steps.
                Assert.Equal(2, a.NextUndo);
                Assert.True(a.CanUndo);
                Assert.False(a.CanRedo);
                // Redo at the end of the history does nothing; the count stays 3.
                a.Redo();
                Assert.Equal(3, host.Graphics.Count);
                // The fourth Undo runs past the start and changes nothing; NextUndo stops at -1.
                a.Undo(); a.Undo(); a.Undo(); a.Undo();
                Assert.Equal(-1, a.NextUndo);
                Assert.False(a.CanUndo);
                Assert.True(a.CanRedo);
                Assert.Equal(0, host.Graphics.Count);
                a.Redo();
                Assert.Equal(0, a.NextUndo);
                // A new command after an undo drops the two undone steps: the history becomes the
                // first rectangle plus this one.
                host.Draw(T.Rectangle, 300, 600, 400, 650);
                Assert.Equal(2, a.HistoryList.Count);
                Assert.Equal(1, a.NextUndo);
                Assert.False(a.CanRedo);
                a.Undo();
                // Draw from (100,100) to (200,150) gives a rectangle at (100,100) with size
                // 100x50.
                Assert.Equal(new Rectangle(100, 100, 100, 50), Assert.Single(host.Graphics.DrawList).Rectangle);
            }
        }

        [Fact]
        public void Undo_AddOnAnotherPageActivatesThatPageFirst()
        {
            using (Host host = new Host())
            {
                DrawArea a = host.Area;
                host.Draw(T.Rectangle, 100, 100, 200, 150);
                a.ThePages.CreateNewPage(false);
                // Added to the list directly, not drawn, while the new page is the one shown.
                host.Graphics.Add(new DrawRectangle(10, 10, 20, 20, Color.Black, Color.White, false, 1));
                // The page count stays at 2, so this undo reverts the rectangle on page 0, not the
                // page creation, and it shows page 0 first.
                a.Undo();
                AssertPages(host, 2, 0);
                Assert.Equal(0, a.ThePages[0].Graphics.Count);
                Assert.Equal(1, a.ThePages[1].Graphics.Count);
                a.ThePages.SetActivePage(1);
                // Page 1 is shown again, yet the redo switches back to page 0 before it re-adds
                // the rectangle there.
                a.Redo();
                AssertPages(host, 2, 0);
                Assert.Equal(1, a.ThePages[0].Graphics.Count);
                Assert.Equal(1, a.ThePages[1].Graphics.Count);
            }
        }

        [Fact]
        public void Undo_PageAddAndRemoveRestoreCountAndActivePage()
        {
            using (Host host = new Host())
            {
                DrawArea a = host.Area;
                a.ThePages.CreateNewPage(true);
                AssertPages(host, 2, 1);
                a.ThePages.CreateNewPage(false);
                a.Undo();
                AssertPages(host, 2, 0);
                a.Redo();
                // Redo brings back the third page and shows page 1 again.
                AssertPages(host, 3, 1);
                host.Draw(T.Rectangle, 100, 100, 200, 150);
                // Page 1 is shown and holds the rectangle; removing it shows the page before it,
                // index 0.
                a.RemovePage(1);
                AssertPages(host, 2, 0);
                a.Undo();
                AssertPages(host, 3, 1);
                Assert.Equal(1, a.ThePages[1].Graphics.Count);
                a.Redo();
                AssertPages(host, 2, 0);
                a.Undo();
                // Removing the first page: there is no page before it.
                a.ThePages.SetActivePage(0);
                a.RemovePage(0);
                AssertPages(host, 2, 0);
                // The former page 1 moves down to index 0, with its rectangle.
                Assert.Equal(1, a.ThePages[0].Graphics.Count);
                a.Undo();
                AssertPages(host, 3, 0);
                a.Redo();
                AssertPages(host, 2, 0);
            }
        }

        [Fact]
        public void GraphicsList_AddOnTopOrderMovesKeepRelativeOrderAndSelectionRules()
        {
            DrawObject A = new DrawRectangle(0, 0, 10, 10, Color.Black, Color.White, false, 1);
            DrawObject B = A.Clone(), C = A.Clone(), D = A.Clone(), E = A.Clone();
            C.Rectangle = new Rectangle(40, 0, 10, 10);
            GraphicsList g = new GraphicsList();
            // Add puts each object on top at index 0, so adding D, C, B, A yields A, B, C, D.
            g.Add(D); g.Add(C); g.Add(B); g.Add(A);
            Assert.Equal(new[] { A, B, C, D }, g.DrawList);
            // With nothing selected, the move reports false and keeps the order.
            Assert.False(g.MoveSelectionToFront());
            Assert.Equal(new[] { A, B, C, D }, g.DrawList);
            B.Selected = D.Selected = true;
            // Selected B and D go to the front in their relative order; the unselected A and C
            // keep theirs behind them.
            Assert.True(g.MoveSelectionToFront());
            Assert.Equal(new[] { B, D, A, C }, g.DrawList);
            g.MoveSelectionToBack();
            Assert.Equal(new[] { A, C, B, D }, g.DrawList);
            // Index 4 equals Count here and is not inserted; the count stays 4.
            g.Insert(4, E);
            Assert.Equal(4, g.Count);
            g.Insert(1, E);
            Assert.Same(E, g[1]);
            // A, the last added, sits at index 0 and is removed, leaving E, C, B, D after the
            // insert at 1.
            g.DeleteLastAddedObject();
            Assert.Equal(new[] { E, C, B, D }, g.DrawList);
            // The box spans x 38 to 43 and meets only C at x 40 to 50; the earlier selection of B
            // and D is dropped.
            g.SelectInRectangle(new Rectangle(38, 0, 5, 5));
            Assert.Equal(new[] { C }, g.Selection);
        }

        [Fact]
        public void Align_EachMethodWithoutAndWithBaseObject()
        {
            Action<DrawArea>[] aligns = { a => a.LeftAdjust(), a => a.CenterAdjust(), a => a.RightAdjust(), a => a.TopAdjust(), a => a.MiddleAdjust(), a => a.BottomAdjust() };
            string[] names = { "Left", "Center", "Right", "Top", "Middle", "Bottom" };
            // L = (100, 200, 100x50) in the left half, R = (500, 300, 60x40) in the right half of
            // width 815 (half 407, quarters 203 and 609), height 1145 (half 572); padding 15.
            // Expected L.X, L.Y, R.X, R.Y per method.
            int[,] free = { { 15, 200, 422, 300 }, { 153, 200, 579, 300 }, { 292, 200, 740, 300 },
                            { 100, 200, 500, 200 }, { 100, 547, 500, 552 }, { 100, 290, 500, 300 } };
            // L is the base here. Centre: 150 - 30 = 120. Right: 200 - 60 = 140. Middle: 225 - 20
            // = 205. Bottom: 250 - 40 = 210. L never moves. Without a base, Top and Bottom use the
            // selection's extreme edge (200, then bottom 340 gives L.Y 290), while Middle uses the
            // half height: 572 - 25 = 547.
            int[,] based = { { 100, 200, 100, 300 }, { 100, 200, 120, 300 }, { 100, 200, 140, 300 },
                             { 100, 200, 500, 200 }, { 100, 200, 500, 205 }, { 100, 200, 500, 210 } };
            using (Host host = new Host())
            {
                host.Draw(T.Rectangle, 100, 200, 200, 250);
                host.Draw(T.Rectangle, 500, 300, 560, 340);
                // The newer drawing sits at index 0, so R is first.
                DrawObject L = host.Graphics[1], R = host.Graphics[0];
                // The expected numbers in free depend on this width.
                Assert.Equal(815, host.Area.ClientRectangle.Width);
                for (int withBase = 0; withBase < 2; withBase++)
                {
                    int[,] expected = withBase == 0 ? free : based;
                    for (int i = 0; i < aligns.Length; i++)
                    {
                        // Each alignment moves the objects, so both are reset before every method.
                        L.Rectangle = new Rectangle(100, 200, 100, 50);
                        R.Rectangle = new Rectangle(500, 300, 60, 40);
                        host.Area.ActiveTool = T.Pointer;
                        if (withBase == 0)
                            host.Graphics.SelectAll();
                        else
                        {
                            // Clicking inside L selects it first, which makes it the base; R is
                            // then added to the selection.
                            Click(host, 150, 225);
                            R.Selected = true;
                        }
                        aligns[i](host.Area);
                        Assert.Equal(names[i] + withBase + ": " + new Rectangle(expected[i, 0], expected[i, 1], 100, 50) + new Rectangle(expected[i, 2], expected[i, 3], 60, 40),
                                     names[i] + withBase + ": " + L.Rectangle + R.Rectangle);
                    }
                }
                // A base object needs more than one selected object: alone, L aligns by its half.
                host.Area.ActiveTool = T.Pointer;
                Click(host, 150, 225);
                host.Area.LeftAdjust();
                Assert.Equal(15, L.Rectangle.X);
            }
        }

        [Fact]
        public void Align_BaseObjectStaysThroughUndo()
        {
            using (Host host = new Host())
            {
                host.Draw(T.Rectangle, 100, 200, 200, 250);
                host.Draw(T.Rectangle, 500, 300, 560, 340);
                Click(host, 150, 225);
                host.Graphics[0].Selected = true;
                // The drag starts inside R and moves the selection; undoing it must not lose L as
                // the base.
                host.Drag(new Point(530, 320), new Point(550, 340));
                host.Area.Undo();
                host.Area.LeftAdjust();
                // R aligns to L's left edge, 100, so L is still the base after the undo.
                Assert.Equal(100, host.Graphics[0].Rectangle.X);
                Assert.Equal(100, host.Graphics[1].Rectangle.X);
            }
        }

        [Fact]
        public void MedicalAct_MeasuringWrapsAtRightStartsEachLineAndHeadingOnCategoryChange()
        {
            // Measured heights are counted in rows of this font's height.
            int h = new Font("メイリオ", 10F).Height;
            Func<int, Division_work_sumEx[], Division_workEx[], int> height = (width, sums, lines) =>
            {
                DrawMedicalAct act = new DrawMedicalAct(20, 30, new List<Division_work_sumEx>(sums), new List<Division_workEx>(lines));
                // Height 0 here; Measuring works out the height that the given width needs.
                act.SetRectangle(20, 30, width, 0);
                // The bitmap only supplies a Graphics to measure with.
                using (Bitmap b = new Bitmap(10, 10))
                using (Graphics g = Graphics.FromImage(b))
                    return act.Measuring(g).Height;
            };
            Division_work_sumEx[] one = { Sum(1, Cat.Shinsatsu) };
            // 15 characters of 12 px: 180 holds them in one row, 179 wraps the last one.
            Assert.Equal(5 + 2 * h, height(180, one, new[] { Line(1, "ABCDEFGHIJ") }));
            Assert.Equal(5 + 3 * h, height(179, one, new[] { Line(1, "ABCDEFGHIJ") }));
            // Each line starts its own row, so two short lines take two rows below the heading.
            Assert.Equal(5 + 3 * h, height(180, one, new[] { Line(1, "ABCDEFGHIJ"), Line(1, "KLMNOPQRST") }));
            // A heading (5 px and a row) per change of category, also on a return to an earlier one.
            Division_work_sumEx[] four = { Sum(1, Cat.Shinsatsu), Sum(2, Cat.Shinsatsu), Sum(3, Cat.Kensa), Sum(4, Cat.Shinsatsu) };
            // Categories Shinsatsu, Shinsatsu, Kensa, Shinsatsu give three headings, 3 × (5 + h),
            // plus four line rows: 15 + 7h. Width 370 fits each line in one row.
            Assert.Equal(15 + 7 * h, height(370, four, new[] { Line(1, "ABCDEFGHIJ"), Line(2, "ABCDEFGHIJ"), Line(3, "ABCDEFGHIJ"), Line(4, "ABCDEFGHIJ") }));
        }

        [Fact]
        public void Cancelled_PictureOrEmptyMedicalActLeavesNothingAndNoUndoStep()
        {
            List<AdapterEventArgs.AdapterType> asked = new List<AdapterEventArgs.AdapterType>();
            // Records each kind of request and answers it with no result, like a cancelled dialog.
            EventHandler<AdapterEventArgs> answer = (s, e) => { asked.Add(e.Type); e.Result = null; };
            Adapter.Requested += answer;
            try
            {
                using (Host host = new Host(new Acts { Sums = 0 }))
                {
                    host.Draw(T.Rectangle, 100, 100, 200, 150);
                    // Each tool asks for its content, gets nothing, and must leave only the first
                    // rectangle and one history step, with the Pointer tool active again.
                    foreach (T tool in new[] { T.Schema, T.PatientImage, T.MedicalAct })
                    {
                        host.Draw(tool, 300, 300, 400, 400);
                        Assert.IsType<DrawRectangle>(Assert.Single(host.Graphics.DrawList));
                        Assert.Single(host.Area.HistoryList);
                        Assert.Equal(T.Pointer, host.Area.ActiveTool);
                    }
                    // Only the two picture tools go through the Adapter; the medical act comes
                    // from the Acts handler with Sums = 0.
                    Assert.Equal(new[] { AdapterEventArgs.AdapterType.SchemaPath, AdapterEventArgs.AdapterType.PatientPath }, asked.ToArray());
                    // The one remaining step is the rectangle, and undoing it empties the page.
                    host.Area.Undo();
                    Assert.Equal(0, host.Graphics.Count);
                }
            }
            finally
            {
                // Requested is a static event, so the handler is removed even when an assertion
                // fails, or it would answer requests in later tests.
                Adapter.Requested -= answer;
            }
        }

        [Fact]
        public void BeginEdit_CancelStopsMoveResizeAndShapeButPointerStillSelects()
        {
            using (Host host = new Host())
            {
                host.Draw(T.Rectangle, 100, 100, 200, 150);
                DrawObject r = host.Graphics[0];
                // Vetoes every edit the area announces.
                host.Area.BeginEdit += (s, e) => e.Cancel = true;
                // The drag starts inside the rectangle; the veto stops the move but not the
                // selection.
                host.Drag(new Point(150, 125), new Point(200, 175), new Point(250, 225));
                Assert.True(r.Selected);
                // (200,150) is the bottom-right corner, so this drag would resize; the rectangle
                // keeps its size.
                host.Drag(new Point(200, 150), new Point(250, 200), new Point(300, 250));
                Assert.Equal(new Rectangle(100, 100, 100, 50), r.Rectangle);
                int steps = host.Area.HistoryList.Count;
                // Drawing is vetoed too: no new object and no new history step.
                host.Draw(T.Rectangle, 300, 300, 400, 400);
                Assert.Same(r, Assert.Single(host.Graphics.DrawList));
                Assert.Equal(new Rectangle(100, 100, 100, 50), r.Rectangle);
                Assert.Equal(steps, host.Area.HistoryList.Count);
            }
        }

        [Fact]
        public void LoadFromStream_BlockPast1140MovesToY100KeepingX()
        {
            SerializationInfo info = new SerializationInfo(typeof(object), new FormatterConverter());
            DrawObject[] saved = { new DrawMedicalAct(40, 1200), new DrawMedicalAction(40, 1200), new DrawMedicalAct(60, 1140), new DrawMedicalAction(60, 1140) };
            DrawObject[] loaded = { new DrawMedicalAct(), new DrawMedicalAction(), new DrawMedicalAct(), new DrawMedicalAction() };
            for (int i = 0; i < saved.Length; i++)
            {
                // Each object is saved and read back with the same arguments on one shared
                // SerializationInfo.
                saved[i].SaveToStream(info, 0, i);
                loaded[i].LoadFromStream(info, 0, i);
            }
            // Y 1200 lies past 1140 and loads as 100 with X kept; Y 1140 itself stays.
            Assert.Equal(new Rectangle(40, 100, 1, 1), loaded[0].Rectangle);
            Assert.Equal(new Rectangle(40, 100, 1, 1), loaded[1].Rectangle);
            Assert.Equal(new Rectangle(60, 1140, 1, 1), loaded[2].Rectangle);
            Assert.Equal(new Rectangle(60, 1140, 1, 1), loaded[3].Rectangle);
        }

        [Fact]
        public void Pointer_ShiftSnapsLineEndsClickRecordsNothingNetSelectsByRectangle()
        {
            using (Host host = new Host())
            {
                DrawArea a = host.Area;
                host.Draw(T.Line, 100, 100, 200, 200);
                DrawLine line = (DrawLine)host.Graphics[0];
                // A click, with a jitter under 3 units, selects without moving or recording.
                host.Drag(new Point(150, 150), new Point(152, 151));
                Assert.True(line.Selected);
                Assert.Equal(new Point(100, 100), line.StartPoint);
                Assert.Single(a.HistoryList);
                Key(a, "OnKeyDown", Keys.Shift | Keys.ShiftKey);
                host.Drag(new Point(200, 200), new Point(180, 160), new Point(160, 120));
                // The end point is dragged to (160,120). From the start (100,100) that is dx 60,
                // dy 20, so the line snaps horizontal and keeps y 100.
                Assert.Equal(new Point(160, 100), line.EndPoint);
                host.Drag(new Point(100, 100), new Point(130, 60), new Point(150, 30));
                // The start is dragged to (150,30). From the end (160,100) that is dx -10, dy -70,
                // so the line snaps vertical and takes the end's x, 160.
                Assert.Equal(new Point(160, 30), line.StartPoint);
                // The draw plus two recorded drags.
                Assert.Equal(3, a.HistoryList.Count);
                Key(a, "OnKeyUp", Keys.ShiftKey);

                host.Draw(T.Rectangle, 380, 380, 430, 430);
                host.Draw(T.Rectangle, 600, 600, 650, 650);
                // Index 0 is the newest rectangle, at 600.
                host.Graphics[0].Selected = true;
                int steps = a.HistoryList.Count;
                // The drag starts on empty space and draws a net from 300 to 400, which meets only
                // the rectangle at 380; the net replaces the earlier selection, moves nothing,
                // records nothing and is gone after mouse up.
                host.Drag(new Point(300, 300), new Point(350, 350), new Point(400, 400));
                Assert.Equal(new[] { host.Graphics[1] }, host.Graphics.Selection);
                Assert.Equal(new Rectangle(380, 380, 50, 50), host.Graphics[1].Rectangle);
                Assert.Equal(steps, a.HistoryList.Count);
                Assert.False(a.DrawNetRectangle);
            }
        }
    }
}
