/*
 * Holds drawing objects as an ordered list in which index zero is the topmost object. Add inserts
 * at the front and Draw paints from the back, so newer objects cover older ones. Selection is a
 * flag on each object, read by the selection, reorder, delete and property methods. Each dialog
 * method reads values from the selection, opens an editor, writes the values back, and adds a
 * CommandChangeState to the owner's history only when the apply step reports a change. Dirty
 * combines a list-level flag with each object's own flag.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Collections;
using System.Diagnostics;
using System.Windows.Forms;
using System.Linq;

namespace DrawTools
{
	/// <summary>
	/// Summary description for GraphicsList.
	/// </summary>
	[Serializable()]
	public class GraphicsList 
	{
		private const string entryCount = "Count";		// ArrayList object count
		private const string entryType = "Type";		// graphics object type
		
		/// <summary>
		/// Front-to-back order: index 0 is drawn last and therefore appears on top.
		/// </summary>
		private List<DrawObject> graphicsList;
		/// <summary>
		/// This is set only by the Dirty getter, once any object reports a change. The Dirty setter
		/// clears it together with every object's flag.
		/// </summary>
		bool _isDirty;

		/// <summary>
		/// This exposes the live list itself, so callers that change it bypass the range checks in
		/// Insert and Replace.
		/// </summary>
		public List<DrawObject> DrawList
		{
			get { return graphicsList; }
		}

		public GraphicsList()
		{
			graphicsList =new List<DrawObject>();
		}
		#region DrawingMethods
		public void Draw(Graphics g, bool isPrint=false)
		{
			int n=graphicsList.Count;
			DrawObject obj;

			// draw in reverse order so we get the correct layering
			for(int i=n-1; i>-1; i--)
			{
				obj=graphicsList[i];
				obj.Draw(g, isPrint);

				if(obj.Selected)
				{
					// The tracker is drawn right after its own object, so objects nearer the front
					// can still paint over it.
					obj.DrawTracker(g);
				}
			}
		}
		#endregion DrawingMethods 

		#region ListMaintenance
		/// <summary>
		/// Writes an empty trace line as a separator, then lets each object write its own details.
		/// </summary>
		public void Dump()
		{
			Trace.WriteLine("");
			foreach(DrawObject d in graphicsList)
			{
				d.Dump();
			}
		}

		public bool Clear()
		{
			// This is captured before anything is removed, so true means the list held at least
			// one object.
			bool bret = (graphicsList.Count>0);

			foreach (DrawObject d in graphicsList)
			{
				// Image and sign objects are disposed before removal; other objects are only
				// dropped from the list.
				if (d is DrawImage) ((DrawImage)d).Dispose();
				if (d is DrawSign) ((DrawSign)d).Dispose();
			}
			for (int i = graphicsList.Count - 1; i >= 0; i--)
			{
				graphicsList.RemoveAt(i);
			}

			graphicsList.Clear();

			return bret;
		}

		public int Count
		{
			get { return graphicsList.Count; }
		}

		/// <summary>
		/// An out-of-range index returns null instead of throwing, so callers must check the
		/// result.
		/// </summary>
		public DrawObject this[int index]
		{
			get {
                if (index < 0 || index >= graphicsList.Count) return null;
                return graphicsList[index]; 
            }
		}

		/// <summary>
		/// Counts by walking the Selection iterator, so each call scans the whole list.
		/// </summary>
		public int SelectionCount
		{
			get
			{
				int i=0;
				foreach (DrawObject d in Selection)
				{
				        i++;
				}

				return i;
			}
		}

		/// <summary>
		/// A lazy iterator over the live list that yields selected objects in front-to-back order.
		/// Adding or removing list items while it is being enumerated throws
		/// InvalidOperationException.
		/// </summary>
		public IEnumerable<DrawObject> Selection
		{
			get
			{
				foreach(DrawObject d in graphicsList)
				{
				    if(d.Selected) 
				    {
                        yield return d;
				    }
				}
			}
		}

		/// <summary>
		/// Inserting at index 0 puts the new object on top, and DeleteLastAddedObject removes it
		/// from that same position.
		/// </summary>
		public void Add(DrawObject obj)
		{
			graphicsList.Insert(0, obj);
		}

		/// <summary>
		/// Only indices 0 to Count-1 are accepted. Index Count, which List would treat as an
		/// append, is ignored like any other out-of-range value; for example, with 3 objects an
		/// index of 3 does nothing.
		/// </summary>
		public void Insert(int index, DrawObject obj)
		{
			if ((index >= 0) && (index < graphicsList.Count))
			{
				graphicsList.Insert(index, obj);
			}
		}

		/// <summary>
		/// The new object takes the old one's slot, so the stacking order is kept. Out-of-range
		/// indices are ignored.
		/// </summary>
		public void Replace(int index, DrawObject obj)
		{
			if ((index >= 0) && (index < graphicsList.Count))
			{
				graphicsList.RemoveAt(index);
				graphicsList.Insert(index, obj);
			}
		}

		/// <summary>
		/// Unlike Insert and Replace, there is no range check here, so a bad index throws
		/// ArgumentOutOfRangeException from the List.
		/// </summary>
		public void RemoveAt(int index)
		{
			graphicsList.RemoveAt(index);
		}

		public void DeleteLastAddedObject()
		{
			// Only called in undo mode when adding an object
			if (graphicsList.Count>0)
			{
				graphicsList.RemoveAt(0);
			}
		}

		#endregion ListMaintenance
		
		#region SelectionMethods
		/// <summary>
		/// Selects objects which intersect with the given rectangle
		/// and unselects the others
		/// </summary>
		/// <param name="rectangle"></param>
		public void SelectInRectangle(Rectangle rectangle)
		{
			// Unselecting first makes the result exactly the objects that intersect the rectangle,
			// not a union with the earlier selection. It also resets FirstSelected.
			UnselectAll();

			foreach(DrawObject d in graphicsList)
			{
				if (d.IntersectsWith(rectangle)) d.Selected = true;
			}
		}

		public void UnselectAll()
		{
			foreach(DrawObject d in graphicsList)
			{
				d.Selected = false;
                d.FirstSelected = false;
			}
		}

		public void SelectAll()
		{
			foreach(DrawObject d in graphicsList)
			{
				d.Selected = true;
			}
		}

		/// <summary>
		/// The loop walks backward so that RemoveAt does not shift indices still to be visited.
		/// Removed objects are not disposed, unlike in Clear.
		/// </summary>
		public bool DeleteSelection()
		{
			// delete selected objects
			bool bDeleted=false;

			int n=graphicsList.Count;
			for (int i = n - 1; i >= 0; i--)
			{
				if(graphicsList[i].Selected)
				{
					graphicsList.RemoveAt(i);
					bDeleted=true;
				}
			}

			return bDeleted;
		}

		/// <summary>
		/// Example: in [A,B,C,D] with B and D selected, the backward scan collects D then B and
		/// leaves [A,C]. Inserting each at index 0 then gives [B,D,A,C], so the selected objects
		/// keep their relative order. Returns whether anything moved.
		/// </summary>
		public bool MoveSelectionToFront()
		{
			int n, i;

			List<DrawObject> selectList = new List<DrawObject>();
			n=graphicsList.Count;
			for (i = n - 1; i >= 0; i--)
			{
				if(graphicsList[i].Selected)
				{
					selectList.Add(graphicsList[i]);
					graphicsList.RemoveAt(i);
				}
			}

			n=selectList.Count;
			for(i=0; i<n; i++)
			{
				graphicsList.Insert(0, selectList[i]);
			}
			return n>0;
		}

		/// <summary>
		/// Example: in [A,B,C,D] with B and D selected, the scan collects [D,B] and leaves [A,C].
		/// Appending from the end of that list adds B then D, giving [A,C,B,D], so the relative
		/// order is kept.
		/// </summary>
		public bool MoveSelectionToBack()
		{
			int n, i;

			List<DrawObject> selectList = new List<DrawObject>();
			n=graphicsList.Count;
			for (i = n - 1; i >= 0; i--)
			{
				if(graphicsList[i].Selected)
				{
					selectList.Add(graphicsList[i]);
					graphicsList.RemoveAt(i);
				}
			}

			n=selectList.Count;
			for(i=n-1; i>=0; i--)
			{
				graphicsList.Add(selectList[i]);
			}
			return n>0;
		}
		#endregion SelectionMethods 
		
		#region PropertyMethods
		/// <summary>
		/// Returns the properties of the current selection
		/// </summary>
		/// <returns></returns>
		private GraphicsProperties GetProperties()
		{
			// Color and width are assigned to the result only when every selected object shares
			// them. With an empty selection the loop never runs, both flags stay true, and the
			// result gets ARGB 0 and width 1. The only caller rejects an empty selection first.
			GraphicsProperties result = new GraphicsProperties();

			bool bFirst = true;
			int c = 0;
			int w = 1;

			bool bCommonColor = true;
			bool bCommonWidth = true;
			
			foreach(DrawObject obj in Selection) 
            {
			    if (bFirst) 
			    {
				    // Comparing ARGB integers treats a named color and an unnamed color with the
				    // same channels as equal, which Color's own equality would not.
				    c = obj.Color.ToArgb();
				    w = obj.PenWidth;
				    bFirst = false;
			    }
			    else 
			    {
				    if (obj.Color.ToArgb() != c) bCommonColor = false;
				    if (obj.PenWidth != w) bCommonWidth = false;
			    }
			}

			if (bCommonColor) 
			{
				result.Color = System.Drawing.Color.FromArgb(c);
			}
			if (bCommonWidth) 
			{
				result.PenWidth = w;
			}

			return result;
		}

        /// <summary>
        /// Returns the properties of the current datestamp
        /// </summary>
        /// <returns></returns>
        private DateStampProperties GetDateStampProperties()
        {
            // Only the first selected object is read, and the direct cast requires it to be a
            // DrawDateStamp. ShowDateStampDialog guarantees this by returning early when any
            // selected object is of another type.
            DateStampProperties result = new DateStampProperties();

            DrawDateStamp dd = null;
            foreach (DrawObject obj in Selection) 
            {
                dd = (DrawDateStamp)obj;
                break;
            }

            if (dd != null)
            {
                result.Date = dd.Date;
                result.Font = dd.Font;
                result.DateStampFormat = dd.DateStampFormat;
                result.ForeColor = dd.ForeColor;
                result.Summary = dd.Summary;
            }

            return result;
        }

        /// <summary>
        /// Returns the properties of the current timestamp
        /// </summary>
        /// <returns></returns>
        private TimeStampProperties GetTimeStampProperties()
        {
            // DrawTimeStamp keeps its time in Date and its format in DateStampFormat. These map to
            // Time and TimeStampFormat here and are mapped back in ApplyTimeStampProperties.
            TimeStampProperties result = new TimeStampProperties();

            DrawTimeStamp dd = null;
            foreach (DrawObject obj in Selection)
            {
                dd = (DrawTimeStamp)obj;
                break;
            }

            if (dd != null)
            {
                result.Time = dd.Date;
                result.Font = dd.Font;
                result.TimeStampFormat = dd.DateStampFormat;
                result.ForeColor = dd.ForeColor;
            }

            return result;
        }

        /// <summary>
        /// Returns rtf of the current richtext object
        /// </summary>
        /// <returns></returns>
        private string GetRtf()
        {
            // Returns the RTF of the first selected rich text object in list order, or an empty
            // string when none is selected.
            foreach (DrawObject obj in Selection)
            {
                if (obj is DrawRichText)
                {
                    return ((DrawRichText)obj).Rtf;
                }
            }

            return string.Empty;
        }

		/// <summary>
		/// Applies the properties to the current selection
		/// </summary>
		/// <param name="properties"></param>
		/// <returns></returns>
		/// <remarks>Only objects which have the property not null are changed</remarks>
		private bool ApplyProperties(GraphicsProperties properties)
		{
			// Only properties that hold a value are applied, and an object counts as changed only
			// when its value actually differs. Each applied value is also stored in the static
			// LastUsedColor or LastUsedPenWidth on DrawObject.
			bool bChanged=false;
			
			foreach(DrawObject obj in graphicsList) 
			{
				if (obj.Selected) 
				{
					if (properties.Color.HasValue) 
					{
						if (obj.Color!=properties.Color.Value) 
						{
							obj.Color = properties.Color.Value;
							DrawObject.LastUsedColor = properties.Color.Value;
							bChanged = true;
						}
					}
					if (properties.PenWidth != null) 
					{
						if (obj.PenWidth != properties.PenWidth.Value) 
						{
							obj.PenWidth = properties.PenWidth.Value;
							DrawObject.LastUsedPenWidth = properties.PenWidth.Value;
							bChanged = true;
						}
					}
				}
			}

			return bChanged;
		}

        /// <summary>
        /// Applies the properties to the current selection
        /// </summary>
        /// <param name="properties"></param>
        /// <returns></returns>
        /// <remarks>Only objects which have the property not null are changed</remarks>
        private bool ApplyDateStampProperties(DateStampProperties properties)
        {
            // Unlike ApplyProperties, every field is copied unconditionally and any selected
            // datestamp counts as changed. An OK with no edits therefore still adds a history
            // entry and saves settings.
            bool bChanged = false;

            foreach (DrawObject obj in graphicsList)
            {
                if ((obj is DrawDateStamp) && obj.Selected)
                {
                    ((DrawDateStamp)obj).Date = properties.Date;
                    ((DrawDateStamp)obj).Font = properties.Font;
                    ((DrawDateStamp)obj).DateStampFormat = properties.DateStampFormat;
                    ((DrawDateStamp)obj).ForeColor = properties.ForeColor;
                    ((DrawDateStamp)obj).Summary = properties.Summary;
                    
                    bChanged = true;
                }
            }

            return bChanged;
        }

        /// <summary>
        /// Applies the properties to the current selection
        /// </summary>
        /// <param name="properties"></param>
        /// <returns></returns>
        /// <remarks>Only objects which have the property not null are changed</remarks>
        private bool ApplyTimeStampProperties(TimeStampProperties properties)
        {
            bool bChanged = false;

            foreach (DrawObject obj in graphicsList)
            {
                if ((obj is DrawTimeStamp) && obj.Selected)
                {
                    ((DrawTimeStamp)obj).Date = properties.Time;
                    ((DrawTimeStamp)obj).Font = properties.Font;
                    ((DrawTimeStamp)obj).DateStampFormat = properties.TimeStampFormat;
                    ((DrawTimeStamp)obj).ForeColor = properties.ForeColor;

                    bChanged = true;
                }
            }

            return bChanged;
        }

        /// <summary>
        /// Applies the rtf to the selected rich text objects
        /// </summary>
        /// <param name="rtf"></param>
        /// <returns></returns>
        private bool ApplyRtf(string rtf, DrawArea drawArea)
        {
            // The RTF of each selected rich text object is replaced. Under the PrinoTo setting the
            // box is also resized to fit its text, measured within a column chosen by the box's X
            // position.
            bool bChanged = false;

            foreach (DrawObject obj in graphicsList)
            {
                if (obj.Selected && obj is DrawRichText)
                {
                    DrawRichText richText = obj as DrawRichText;
                    if (richText == null) return false;
                    richText.Rtf = rtf;

                    if ( drawArea.ClinicKbn == DrawArea.ClinicKbnEnum.PrinoTo )
                    {
                        using( Graphics g = drawArea.CreateGraphics() )
                        {
                            //ｻｲｽﾞ再調整
                            int width;
                            // Example with both widths at 800: X 100 is in the left half, so the
                            // width is 800/2-18 = 382 and max is 282. X 500 gives 800-15 = 785 and
                            // max 285.
                            if ( richText.Rectangle.X > (drawArea.Width / 2) )
                            {
                                //下の列
                                width = drawArea.ClientRectangle.Width - 15;
                            }
                            else
                            {
                                //上の列
                                width = (drawArea.ClientRectangle.Width / 2) - 18;    //上下に15ｽﾍﾟｰｽの隙間を開ける(罫線分＋1mm)
                            }

                            int max = width - richText.Rectangle.X;
                            // When X sits at or past the column edge, measuring falls back to a
                            // width of 100 so Measuring still gets a positive value.
                            if ( max < 1 ) max = 100;
                            SizeF textSize = richText.Measuring( g, max );

                            // The position is kept and only the size changes. The measured float
                            // size is truncated to whole pixels.
                            richText.Rectangle = new Rectangle( richText.Rectangle.X, richText.Rectangle.Y, (int)textSize.Width, (int)textSize.Height );
                        }
                    }

                    bChanged = true;
                }
            }

            return bChanged;
        }
		#endregion PropertyMethods 


		#region DialogMethods
		/// <summary>
		/// Displays the Properties dialog for the current selection
		/// </summary>
		/// <returns></returns>
		/// <remarks>Adds UndoCommand to Undo/Redo manager if there was a change</remarks>
		public bool ShowPropertiesDialog(DrawArea parent)
		{
            if ( SelectionCount < 1 )
            {
                return false;
            }

			// The scan stops at the first image and goes on to the generic dialog. A sign found
			// before any image opens its own editor instead and returns true without adding any
			// history.
			foreach(DrawObject obj in Selection) 
			{
				if (obj is DrawImage)
				{
					break;
				}
				if (obj is DrawSign)
				{
                    ((DrawSign)obj).GetSign(parent);
					return true;
				}
			}

			GraphicsProperties properties = GetProperties();

			using PropertiesDialog dlg = new PropertiesDialog();
			dlg.Properties = properties;

			// The command is created before the dialog and given the pages again through NewState
			// after the change is applied. It joins the history only if ApplyProperties reports a
			// change; on cancel it is dropped.
			CommandChangeState cmd = new CommandChangeState(parent.ThePages);
			if(dlg.ShowDialog(parent) == DialogResult.OK) 
			{
				if(ApplyProperties(properties)) 
				{
					cmd.NewState(parent.ThePages);
					parent.AddCommandToHistory(cmd);
				}
				// OK returns true even when nothing changed, so the result reports that the dialog
				// was accepted rather than that anything changed.
				return true;
			}
			return false;
		}

        /// <summary>
        /// Displays the dialog for RTF for the current selection
        /// </summary>
        /// <returns></returns>
        /// <remarks>Adds UndoCommand to Undo/Redo manager if there was a change</remarks>
        public bool ShowRichTextDialog(DrawArea parent)
        {
            if (SelectionCount < 1)
            {
                return false;
            }
            using RicherTextBox.FrmRtf frm = new RicherTextBox.FrmRtf(null, parent.UseCommonRichText, parent.CommonRichTextFontSize);
            frm.richerTextBox1.Font = parent.RtfDefaultFont;
            frm.Rtf = GetRtf();

            CommandChangeState cmd = new CommandChangeState(parent.ThePages);
            if (frm.ShowDialog(parent) == DialogResult.OK)
            {
                // ApplyRtf gets the owner as well, because under the PrinoTo setting it needs the
                // drawing area's size and a Graphics object to resize the boxes.
                if (ApplyRtf(frm.Rtf, parent))
                {
                    cmd.NewState(parent.ThePages);
                    parent.AddCommandToHistory(cmd);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Displays the DateStamp dialog for the current selection
        /// </summary>
        /// <returns></returns>
        /// <remarks>Adds UndoCommand to Undo/Redo manager if there was a change</remarks>
        public bool ShowDateStampDialog(DrawArea parent)
        {
            if (SelectionCount < 1)
            {
                return false;
            }

            // If any selected object is not a datestamp, the dialog is skipped but true is still
            // returned. This keeps the cast in GetDateStampProperties valid.
            foreach (DrawObject obj in Selection)
            {
                if (!(obj is DrawDateStamp))
                {
                    return true;
                }
            }

            DateStampProperties properties = GetDateStampProperties();

            using DateStampDialog dlg = new DateStampDialog();
            dlg.StartPosition = FormStartPosition.CenterScreen;
            dlg.Properties = properties;

            CommandChangeState cmd = new CommandChangeState(parent.ThePages);
            if (dlg.ShowDialog(parent) == DialogResult.OK)
            {
                if (ApplyDateStampProperties(properties))
                {
                    cmd.NewState(parent.ThePages);
                    parent.AddCommandToHistory(cmd);
                    //ﾃﾞｨｽｸの設定,設定保存
                    parent.SaveSettings(properties);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Displays the TimeStamp dialog for the current selection
        /// </summary>
        /// <returns></returns>
        /// <remarks>Adds UndoCommand to Undo/Redo manager if there was a change</remarks>
        public bool ShowTimeStampDialog(DrawArea parent)
        {
            if (SelectionCount < 1)
            {
                return false;
            }

            // The same guard as in ShowDateStampDialog keeps the cast in GetTimeStampProperties
            // valid.
            foreach (DrawObject obj in Selection)
            {
                if (!(obj is DrawTimeStamp))
                {
                    return true;
                }
            }

            TimeStampProperties properties = GetTimeStampProperties();

            using TimeStampDialog dlg = new TimeStampDialog();
            dlg.StartPosition = FormStartPosition.CenterScreen;
            dlg.Properties = properties;

            CommandChangeState cmd = new CommandChangeState(parent.ThePages);
            if (dlg.ShowDialog(parent) == DialogResult.OK)
            {
                if (ApplyTimeStampProperties(properties))
                {
                    cmd.NewState(parent.ThePages);
                    parent.AddCommandToHistory(cmd);
                    //ﾃﾞｨｽｸの設定,設定保存
                    parent.SaveSettings(properties);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Displays the RichText dialog for the current selection
        /// </summary>
        /// <returns></returns>
        /// <remarks>Adds UndoCommand to Undo/Redo manager if there was a change</remarks>
        public bool ShowMedicalAction(DrawArea parent)
        {
            if (SelectionCount < 1)
            {
                return false;
            }
            using RicherTextBox.FrmRtf frm = new RicherTextBox.FrmRtf(null, false, 10f);
            frm.Rtf = GetRtf();

            CommandChangeState cmd = new CommandChangeState(parent.ThePages);
            if (frm.ShowDialog(parent) == DialogResult.OK)
            {
                if (ApplyRtf(frm.Rtf, parent))
                {
                    cmd.NewState(parent.ThePages);
                    parent.AddCommandToHistory(cmd);
                }
                return true;
            }
            return false;
        }
        #endregion DialogMethods

        /// <summary>
        /// Reading is sticky: once any object reports a change, _isDirty stays true until the
        /// setter runs, even if that object's flag is cleared in the meantime. The setter ignores
        /// the assigned value and clears every flag, so assigning true has the same effect as
        /// assigning false.
        /// </summary>
        public bool Dirty
		{
			get
			{
				if (!_isDirty)
				{
					foreach (DrawObject obj in graphicsList)
					{
						if (obj.Dirty)
						{
							_isDirty = true;
							break;
						}
					}
				}
				return _isDirty;
			}
			set
			{
				foreach (DrawObject obj in graphicsList)
					obj.Dirty = false;
				_isDirty = false;
			}
		}
	}
}
