/*
 * Hosts a pannable, zoomable drawing surface that holds pages of drawing objects and pen ink, and
 * sends mouse input to one tool object picked from an array indexed by DrawToolType. Initialize
 * must run before most members are used, because it builds the tool array, the undo manager and
 * the InkOverlay that captures pen and eraser strokes. The ActiveTool setter turns that overlay on
 * only for the ink, marker and eraser tools. DrawArea_Paint and BackTrackMouse build the same
 * pan-then-zoom matrix, so a point mapped back by BackTrackMouse lands where it is drawn. Strokes
 * captured by the overlay are mirrored into the active page's Ink, and LoadInk copies page ink
 * back into the overlay. The control also aligns selected objects, renders pages to bitmaps, opens
 * a print preview and formats Japanese era dates.
 */
using System;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Text;
using System.IO;
using System.Globalization;
using Microsoft.Ink;
using DocToolkit;
using FENDAZA.Common;


namespace DrawTools
{
	public partial class DrawArea : System.Windows.Forms.UserControl
	{
        public static System.Drawing.Rectangle TemplateRectangle = new System.Drawing.Rectangle(10, 40, 385, 1093);

        #region メンバ

		/// <summary>
		/// Starts at -1 in its field and is set to 1 by Initialize.
		/// </summary>
		public int LineWidth
		{
			get 
			{ 
				return _lineWidth;
			}
			set 
			{ 
				_lineWidth = value; 
			} 
		}

        public Pen CurrentPen
        {
            get
            {
                return _currentPen;
            }
            set
            {
                _currentPen = value;
            }
        }

        public DrawingPens.PenType PenType
        {
            get
            {
                return _penType;
            }
            set
            {
                _penType = value;
            }
        }

        public Brush CurrentBrush
        {
            get
            {
                return _currentBrush;
            }
            set
            {
                _currentBrush = value;
            }
        }

        public FillBrushes.BrushType BrushType
        {
            get
            {
                return _brushType;
            }
            set
            {
                _brushType = value;
            }
        }

        public bool DrawFilled
        {
            get
            {
                return _drawFilled;
            }
            set
            {
                _drawFilled = value;
            }
        }

        public Color FillColor
        {
            get
            {
                return _fillColor;
            }
            set
            {
                _fillColor = value;
            }
        }

        public Color LineColor
        {
            get
            {
                return _lineColor;
            }
            set
            {
                _lineColor = value;
            }
        }

        public int OriginalPanY
        {
            get
            {
                return _originalPanY;
            }
            set
            {
                _originalPanY = value;
            }
        }

   		public bool Panning
		{
			get 
			{ 
				return _panning; 
			}
			set 
			{ 
				_panning = value; 
            }
		}

		public int PanX
		{
			get { return _panX; }
			set { _panX = value; }
		}

		public int PanY
		{
            get { return _panY; }
            set { _panY = value; }
		}

        public float Zoom
        {
            get { return _zoom; }
            // Setting the zoom also rescales the ink overlay's view through SetInkTransform. That
            // call does nothing before Initialize has created the overlay.
            set
            {
                _zoom = value;
                SetInkTransform();
            }
        }

        /// <summary>
        /// DrawNetSelection draws this rectangle as a dotted focus frame while DrawNetRectangle is
        /// true. It is drawn under the paint transform, so it is given in page coordinates, not
        /// screen pixels.
        /// </summary>
        public Rectangle NetRectangle
        {
            get { return netRectangle; }
            set { netRectangle = value; }
        }
        public bool DrawNetRectangle
        {
            get { return drawNetRectangle; }
            set { drawNetRectangle = value; }
        }

        public Panel Owner
        {
            get { return owner; }
            set { owner = value; }
        }

        public DocManager DocManager
        {
            get { return docManager; }
            set 
            { 
                docManager = value;
            }
        }

        private System.ComponentModel.IContainer components = null;

        private int _originalPanY;

        private Color _lineColor = Color.Black;
        private Color _fillColor = Color.White;
        private bool _drawFilled = false;
        private int _lineWidth = -1;
        private float _zoom = 1.0F;
        private int _panX = 0;
        private int _panY;

        private bool _panning = false;

        private Pen _currentPen;
		private DrawingPens.PenType _penType;
        private Brush _currentBrush;
        private FillBrushes.BrushType _brushType;
        /// <summary>
        /// Last mouse position in page coordinates, mapped through BackTrackMouse. Both the panning
        /// delta and the small-move filter in DrawArea_MouseMove measure from this point.
        /// </summary>
        private Point lastPoint = new Point(0, 0);
        /// <summary>
        /// Current mouse position in page coordinates during a move, compared against lastPoint.
        /// </summary>
        private Point curLoc = new Point(0, 0);
		private Pages _pages;
        private GraphicsList graphicsList;
        InkOverlay inkCollector;
        private DrawToolType activeTool;
        /// <summary>
        /// Holds one tool per DrawToolType value, looked up by the enum's integer value. Initialize
        /// creates it with NumberOfDrawTools as its length.
        /// </summary>
        private Tool[] tools;

        /// <summary>
        /// Each member's integer value is an index into the tools array, so the members must stay
        /// in step with the assignments in Initialize. NumberOfDrawTools must stay last because its
        /// value sizes that array.
        /// </summary>
        public enum DrawToolType
        {
            [Description("選択")]
            Pointer = 0,
            [Description("四角形")]
            Rectangle,
            [Description("三角形")]
            Triangle,
            [Description("バツ")]
            Cross,
            [Description("楕円")]
            Ellipse,
            [Description("線")]
            Line,
            [Description("矢印線")]
            Arrow,
            [Description("画像")]
            Image,
            [Description("患者画像")]
            PatientImage,
            [Description("シェーマ")]
            Schema,
            [Description("リッチテキスト")]
            RichText,
            [Description("ブラシ")]
            Brush,
            [Description("消しゴム（ストローク）")]
            StrokeEraser,
            [Description("消しゴム（ポイント）")]
            PointEraser,
            [Description("ペン")]
            Ink,
            [Description("マーカー")]
            Marker,
            [Description("診療行為")]
            MedicalAction,
            [Description("診療行為（セット、Do機能）")]
            MedicalActionList,
            [Description("入力補助")]
            InputAssist,
            [Description("スタンプ")]
            Stamp,
            [Description("日付スタンプ")]
            DateStamp,
            [Description("時刻スタンプ")]
            TimeStamp,
            [Description("サイン")]
            Sign,
            [Description("眼科テンプレート入力")]
            EyeClinictemplate,
            [Description("診療行為")]
            MedicalAct,
            [Description("Do")]
            Do,
            [Description("セット")]
            Set,
            [Description("スタッフスタンプ")]
            StaffStamp,
            [Description("診療録テンプレート")]
            Template,
            [Description("ブラシ")]
            Polygon,
            [Description("診療一覧")]
            MedicalList,
            /// <summary>
            /// Not a tool: its value equals the number of members before it.
            /// </summary>
            NumberOfDrawTools
        }

		private System.Windows.Forms.Panel owner;
        private DocManager docManager;

        private Rectangle netRectangle = new Rectangle(0, 0, 0, 0);

        private UndoManager undoManager;

        /// <summary>
        /// Exposed through EraserThreshold, which has no setter, so the value stays 14.
        /// </summary>
        private int _threshold = 14;

        private bool drawNetRectangle = false;

        private int _no = 0;

        /// <summary>
        /// When true, DrawArea_Paint draws the overlay renderer's layer under the page objects.
        /// ToImage(int) draws the overlay whatever this flag says.
        /// </summary>
        private bool _isDrawOverlay = true;

        public bool IsDrawOverlay
        {
            get { return _isDrawOverlay; }
            set { _isDrawOverlay = value; }
        }

        //時刻、日付スタンプの設定
        private Font _dateStampFont;
        private Color _dateStampForeColor;
        private string _dateStampFormat;
        private Font _timeStampFont;
        private Color _timeStampForeColor;
        private string _timeStampFormat;

        public Font DateStampFont
        {
            get { return _dateStampFont; }
            set { _dateStampFont = value; }
        }

        public Color DateStampForeColor
        {
            get { return _dateStampForeColor; }
            set { _dateStampForeColor = value; }
        }

        public string DateStampFormat
        {
            get { return _dateStampFormat; }
            set { _dateStampFormat = value; }
        }

        public Font TimeStampFont
        {
            get { return _timeStampFont; }
            set { _timeStampFont = value; }
        }

        public Color TimeStampForeColor
        {
            get { return _timeStampForeColor; }
            set { _timeStampForeColor = value; }
        }

        public string TimeStampFormat
        {
            get { return _timeStampFormat; }
            set { _timeStampFormat = value; }
        }

        // 位置合わせ時の余白
        private int padding = 15;

        /// <summary>
        /// A left-button move reaches the tool only when it differs from lastPoint by at least this
        /// many page units on X or on Y. For example, starting from (100,100), a move to (102,101)
        /// is dropped but a move to (103,100) is passed.
        /// </summary>
        private int mouseAllowance = 3;

        private FENDAZA.Common.MedicalActionHandler _medicalActionHandler;

        public FENDAZA.Common.MedicalActionHandler MedicalActionHandler
        {
            get { return _medicalActionHandler; }
            set { _medicalActionHandler = value; }
        }

        //リッチテキスト描画要フォント
        private Font _rtfDefaultFont = new Font("メイリオ", 10, FontStyle.Regular);

        public Font RtfDefaultFont
        {
            get { return _rtfDefaultFont; }
            set { _rtfDefaultFont = value; }
        }

        public bool FontSave
        {
            get
            {
                return fontSave;
            }
            set
            {
                fontSave = value;
            }
        }

        private bool fontSave = false;

        private string no = string.Empty;
        private bool _useCommonRichText = false;
        /// <summary>
        /// Read once in Initialize when the rich text tool is built, so changing it afterwards does
        /// not affect the existing tool.
        /// </summary>
        public bool UseCommonRichText
        {
            get { return _useCommonRichText; }
            set { _useCommonRichText = value; }
        }

        private int _commonRichTextFontSize = 10;
        /// <summary>
        /// Like UseCommonRichText, this is only read when Initialize creates the rich text tool.
        /// </summary>
        public int CommonRichTextFontSize
        {
            get { return _commonRichTextFontSize; }
            set { _commonRichTextFontSize = value; }
        }

        private string name = string.Empty;

        private string optionStr = string.Empty;


        /// <summary>
        /// Setting a tool first clears the selection on the active page, so ThePages must be set
        /// and Initialize must already have created the ink overlay. Ink and Marker put the overlay
        /// into ink mode. The two erasers put it into delete mode, erasing whole strokes or by
        /// point. Every other tool disables the overlay, so the mouse reaches only the tool
        /// objects.
        /// </summary>
        public DrawToolType ActiveTool
        {
            get
            {
                return activeTool;
            }
            set
            {
                UnselectAll();

                activeTool = value;

                if (activeTool == DrawToolType.Ink || activeTool == DrawToolType.Marker
                    || activeTool == DrawToolType.StrokeEraser || activeTool == DrawToolType.PointEraser)
                {
                    inkCollector.Enabled = true;

					// ペンとマーカー時用"描画"　/　ペンとマーカー時以外時用消しゴム
					inkCollector.EditingMode = (activeTool == DrawToolType.Ink || activeTool == DrawToolType.Marker) ? InkOverlayEditingMode.Ink : InkOverlayEditingMode.Delete;

					//ペンとマーカー時用"描画"以外の処理
					if (activeTool != DrawToolType.Ink && activeTool != DrawToolType.Marker)
                    {
						//erase by stroke if true; otherwise erase by point
                        inkCollector.EraserMode = (activeTool == DrawToolType.StrokeEraser ? InkOverlayEraserMode.StrokeErase : InkOverlayEraserMode.PointErase);
                    }
				}
                else
                {
                    inkCollector.Enabled = false;
                }
			}
        }

        /// <summary>
        /// Replacing the pages also replaces the undo manager with one bound to the new pages, so
        /// earlier undo history is not carried over.
        /// </summary>
        public Pages ThePages
        {
            get
            {
                return _pages;
            }
            set
            {
                _pages = value;
                undoManager = new UndoManager(_pages);
            }
        }

        /// <summary>
        /// Returns false before any undo manager exists instead of throwing; CanRedo below does the
        /// same.
        /// </summary>
        public bool CanUndo
        {
            get
            {
                if (undoManager!=null ) 
                {
                    return undoManager.CanUndo;
                } 
                else return false;
            }
        }

        public int EraserThreshold
        {
            get
            {

                return _threshold;
            }
        }

        public bool CanRedo
        {
            get
            {
                if (undoManager != null)
                {
                    return undoManager.CanRedo;
                }
                else return false;
            }

        }

        public InkOverlay InkCollector
        {
            get
            {
                return inkCollector;
            }
        }

        public Tool[] Tools
        {
            get
            {
                return tools;
            }
        }

        /// <summary>
        /// Unlike CanUndo and CanRedo, this property and NextUndo do not check for an undo manager.
        /// They need Initialize or the ThePages setter to have run first.
        /// </summary>
        public List<Command> HistoryList
        {
            get
            {
                return undoManager.HistoryList;
            }
        }

        public int NextUndo
        {
            get
            {
                return undoManager.NextUndo;
            }
        }

        public int No
        {
            get { return _no; }
            set { _no = value; }
        }

        public Point LastPoint
        {
            get { return lastPoint; }
        }

        /// <summary>
        /// Set from the last KeyDown's Shift state. DrawArea_KeyUp clears it on the release of any
        /// key, not only Shift.
        /// </summary>
        bool _shift = false;

        public bool Shift
        {
            get { return _shift; }
        }

		#endregion

		#region コンストラクタ
		/// <summary>
		/// Creates one page straight away, so ThePages is usable before Initialize. The tools, the
		/// undo manager and the ink overlay are only created later, in Initialize.
		/// </summary>
		public DrawArea()
        {
            // このコントリブルへのコールはデザイナ＜サーフェースが必要です。

            InitializeComponent();

            _pages = new Pages(this);
            _pages.CreateNewPage(false);


            _panning = false;
            _panX = 0;
            _panY = 0;
            //初期値を不明に設定しておく
            ClinicKbn = ClinicKbnEnum.Unclear;
            _overlayRenderer = new OverlayRenderer();
            FontSave = true;
        }
		#endregion

		#region ディスポーザ
		/// <summary> 
		/// 使用中のリソースをすべてクリーンアップします。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}

            // Disposes every drawing object that implements IDisposable on every page, skipping
            // null pages.
            if (ThePages != null)
            {
                for (int i = 0; i < ThePages.Count; i++)
                {
                    if (ThePages[i] != null)
                    {
                        for (int j = 0; j < ThePages[i].Graphics.Count; j++)
                        {
                            IDisposable it = ThePages[i].Graphics[j] as IDisposable;
                            if (it != null)
                                it.Dispose();
                        } 
                    } 
                } 
            }

            // Detaches the two handlers that Initialize attached before the overlay is disposed.
            if (inkCollector != null)
            {
                inkCollector.Stroke -= new InkCollectorStrokeEventHandler(inkCollector_Stroke);
                inkCollector.StrokesDeleted -= new InkOverlayStrokesDeletedEventHandler(inkCollector_StrokesDeleted);

				inkCollector.Dispose();
			}

			// Errors from disposing the print preview dialog are ignored, so the base class
			// disposal below still runs.
			try
			{
				if (ppd != null) ppd.Dispose();
			}
			catch
			{ }

			base.Dispose( disposing );
		}
		#endregion

		#region コンポーネント デザイナ生成コード
		/// <summary> 
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を 
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// DrawArea
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.White;
			this.Name = "DrawArea";
			this.Size = new System.Drawing.Size(150, 138);
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.DrawArea_Paint);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.DrawArea_KeyDown);
			this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.DrawArea_KeyUp);
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.DrawArea_MouseDown);
			this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.DrawArea_MouseMove);
			this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.DrawArea_MouseUp);
			this.ResumeLayout(false);
		}
		#endregion

		//===============================================
		#region 編集開始時に通知するイベント
		public event CancelEventHandler BeginEdit;
		/// <summary>
		/// Set on a left press whose BeginEdit check was cancelled. DrawArea_MouseMove and
		/// DrawArea_MouseUp then keep the rest of that drag from the tool, and the next left press
		/// clears the flag.
		/// </summary>
		private bool editCancelled = false;
		#endregion
		//===============================================

		#region DrawArea_Paint
		private void DrawArea_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			try
			{
				// The first two translations cancel out to a plain shift by (_panX, _panY), and
				// the scale is appended after it. A page point p therefore appears at (p + pan) *
				// zoom: with _panX 10 and zoom 2, page x 5 is painted at screen x 30.
				// BackTrackMouse builds the same matrix and inverts it, so the two must change
				// together.
				System.Drawing.Drawing2D.Matrix trans = new System.Drawing.Drawing2D.Matrix();
				trans.Translate(-this.ClientSize.Width / 2f, -this.ClientSize.Height / 2f, System.Drawing.Drawing2D.MatrixOrder.Append);
				trans.Translate(this.ClientSize.Width / 2f + _panX, this.ClientSize.Height / 2f + _panY, System.Drawing.Drawing2D.MatrixOrder.Append);
				trans.Scale(_zoom, _zoom, System.Drawing.Drawing2D.MatrixOrder.Append);
				e.Graphics.Transform = trans;

				SolidBrush b = new SolidBrush(Color.FromArgb(255,255,255));
				try
				{
				
					e.Graphics.FillRectangle(b, ClientRectangle);

					if (_pages != null)
					{
						// Layer order is overlay first, then each active page's objects, then the
						// selection frame on top.
						if (IsDrawOverlay)
						{
							//オーバーレイの描画
							_overlayRenderer.DrawOverlay(e.Graphics);
						}

						// Every page flagged active is drawn, not only the page at
						// ActivePageIndex.
						for (int i = 0; i < _pages.Count; i++)
						{
							if (_pages[i].IsActive == true)
							{
								//ページのレイアウトで作成したオブジェクトの描画
								if (_pages[i].Graphics != null) _pages[i].Graphics.Draw(e.Graphics, false);
							}
						}
						
					}
					DrawNetSelection(e.Graphics);
				}
				finally
				{
					if (b != null) b.Dispose();
				}

			}
			catch (Exception ex)
			{
				// Any exception during painting is written to the console and swallowed, so the
				// paint handler itself never throws.
				Console.WriteLine(ex.Message);//エラー噴出防止
			}
		}
		#endregion

		#region DrawArea_MouseDown
		private void DrawArea_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Recorded for every button before the button check, so the next move event measures
			// from this press.
			lastPoint = BackTrackMouse(e.Location);
			if (e.Button == System.Windows.Forms.MouseButtons.Left)
			{
				editCancelled = false;
				// The pointer tool may select without asking. Every other tool must first pass the
				// BeginEdit event, which can cancel the edit; the moves and the release of a
				// cancelled edit then don't reach the tool either.
				if (!(tools[(int)activeTool] is ToolPointer))
				{
					if (!AllowEdit())
					{
						editCancelled = true;
						return;
					}
				}
                // The staff stamp tool is a rich text tool. Its text is replaced with
                // SelectedStaffName just before the press reaches it.
                if (activeTool == DrawToolType.StaffStamp && (tools[(int)activeTool] is ToolRichText))
                {
                    ToolRichText rich = tools[(int)activeTool] as ToolRichText;
                    if (rich != null)
                    {
                        rich.Text = SelectedStaffName;
                    }
                }
				tools[(int)activeTool].OnMouseDown(this, e);
                // Presses with ink and eraser tools mark the document dirty at once, which needs
                // DocManager to be set.
                if ((tools[(int)activeTool] is ToolInk) || (tools[(int)activeTool] is ToolEraser))
                {
                    this.SetDirty();
                }
			}
		}

		/// <summary>
		/// Raises BeginEdit with a fresh CancelEventArgs and returns false only when the Cancel
		/// value left by the handlers is true. With no subscribers, every edit is allowed. With
		/// several handlers sharing the same args, the last one to set Cancel decides.
		/// </summary>
		public bool AllowEdit()
		{
			if (BeginEdit != null)
			{
				CancelEventArgs e = new CancelEventArgs();
				BeginEdit(this, e);
				
				if (e.Cancel)
				{
					return false;
				}
				else
				{
					return true;
				}
			}
			else
			{
				return true;
			}
		}
		#endregion

		#region DrawArea_MouseMove
		private void DrawArea_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// curLoc is in page coordinates, so the pan deltas below are measured in page units.
			curLoc = BackTrackMouse(e.Location);
			
			if (e.Button == System.Windows.Forms.MouseButtons.Left || e.Button == System.Windows.Forms.MouseButtons.None)
			{
				
				// While panning, a left drag shifts the view by the page-space distance since the
				// last event and repaints. The tool never sees these moves.
				if (e.Button == System.Windows.Forms.MouseButtons.Left && _panning == true)
				{
					if (curLoc.X != lastPoint.X)
					{
						_panX += curLoc.X - lastPoint.X;
					}
					if (curLoc.Y != lastPoint.Y)
					{
						_panY += curLoc.Y - lastPoint.Y;
					}
					
                    this.Invalidate();
                }
				else
				{
                    
                    if (e.Button == System.Windows.Forms.MouseButtons.Left)
					{
						// A drag whose press was cancelled by BeginEdit stops here, leaving
						// lastPoint unchanged.
						if (editCancelled) return;
						// The return below skips the lastPoint update at the end of the method, so
						// small moves add up. The tool gets a move once the total distance from
						// the last passed point reaches mouseAllowance on either axis.
						if (Math.Abs(lastPoint.X - curLoc.X) < mouseAllowance && Math.Abs(lastPoint.Y - curLoc.Y) < mouseAllowance)
						{
							return;
						}
					}

					// Hover moves with no button held always reach the tool, without the cancel
					// and distance checks.
					tools[(int)activeTool].OnMouseMove(this, e);
				}
			}
			else
			{
				// Moves with another button held reset the cursor, except while the Template tool
				// is active.
				if (activeTool != DrawToolType.Template)
				{
					this.Cursor = Cursors.Default;
				}
			}

			// Computed again after any pan change above, so the next delta is measured in the
			// updated view.
			lastPoint = BackTrackMouse(e.Location);
		}
		#endregion

		#region DrawArea_MouseUp
		private void DrawArea_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Only left-button releases reach the tool, and none from a drag whose press was
			// cancelled by BeginEdit.
			if (e.Button == System.Windows.Forms.MouseButtons.Left && !editCancelled) tools[(int)activeTool].OnMouseUp(this, e);
		}
		#endregion

        /// <summary>
        /// Must run once before the control takes input. It turns on double-buffered user painting
        /// and stores the owner, the document manager and the handler. It also creates a new undo
        /// manager on the current pages, fills the tool array and creates the ink overlay on this
        /// control's window. The date and time stamp settings passed in are exposed through the
        /// stamp properties.
        /// </summary>
        public void Initialize(Panel owner, DocManager docManager, FENDAZA.Common.MedicalActionHandler medicalActionHandler,
            Font dateStampFont, Color dateStampForeColor, string dateStampFormat, Font timeStampFont, Color timeStampForeColor, string timeStampFormat, bool isVerite = false)
		{
			this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
			this.Invalidate();

			this.Owner = owner;
			DocManager = docManager;
            // A null handler leaves any handler set earlier in place.
            if (medicalActionHandler != null) MedicalActionHandler = medicalActionHandler;

			// Assigned to the field directly, so the setter's UnselectAll and overlay switching do
			// not run here. The overlay is created disabled below, which matches the Pointer tool.
			activeTool = DrawToolType.Pointer;
			graphicsList = new GraphicsList();
			undoManager = new UndoManager(_pages);
            IsVerite = isVerite;

            tools = new Tool[(int)DrawToolType.NumberOfDrawTools];

            tools[(int)DrawToolType.Pointer] = new ToolPointer();
            tools[(int)DrawToolType.Rectangle] = new ToolRectangle();
            tools[(int)DrawToolType.Triangle] = new ToolTriangle();
            tools[(int)DrawToolType.Cross] = new ToolCross();
            tools[(int)DrawToolType.Ellipse] = new ToolEllipse();
            tools[(int)DrawToolType.Line] = new ToolLine();
            tools[(int)DrawToolType.Arrow] = new ToolLine(true);
            tools[(int)DrawToolType.Image] = new ToolImage(ToolImage.ImageType.Extra);
            tools[(int)DrawToolType.PatientImage] = new ToolImage(ToolImage.ImageType.Patient);
            tools[(int)DrawToolType.Schema] = new ToolImage(ToolImage.ImageType.Schema);
            tools[(int)DrawToolType.RichText] = new ToolRichText(UseCommonRichText, CommonRichTextFontSize);
			tools[(int)DrawToolType.StrokeEraser] = new ToolEraser(ToolEraser.EraserTypeEnum.Stroke);
			tools[(int)DrawToolType.PointEraser] = new ToolEraser(ToolEraser.EraserTypeEnum.Point);
			tools[(int)DrawToolType.Ink] = new ToolInk();
            tools[(int)DrawToolType.Marker] = new ToolInk();
            tools[(int)DrawToolType.MedicalAction] = new ToolMedicalAction();
            tools[(int)DrawToolType.MedicalActionList] = new ToolMedicalActionList();
            tools[(int)DrawToolType.Stamp] = new ToolStamp();
            tools[(int)DrawToolType.DateStamp] = new ToolDateStamp();
            tools[(int)DrawToolType.TimeStamp] = new ToolTimeStamp();
            // The staff stamp gets its own rich text tool instance, built with fixed arguments and
            // independent of UseCommonRichText. DrawArea_MouseDown depends on it being a
            // ToolRichText to fill in the staff name.
            tools[(int)DrawToolType.StaffStamp] = new ToolRichText(false, 10f);
            tools[(int)DrawToolType.Sign] = new ToolSign();
            tools[(int)DrawToolType.EyeClinictemplate] = new ToolEyeClinicTemplate();
            tools[(int)DrawToolType.MedicalAct] = new ToolMedicalAct(ToolMedicalAct.OpemMode.Normal);
            tools[(int)DrawToolType.Do] = new ToolMedicalAct(ToolMedicalAct.OpemMode.Do);
            tools[(int)DrawToolType.Set] = new ToolMedicalAct(ToolMedicalAct.OpemMode.Set);
            // Template is a second pointer tool, so presses with it also skip the BeginEdit check
            // in DrawArea_MouseDown.
            tools[(int)DrawToolType.Template] = new ToolPointer();
            tools[(int)DrawToolType.Polygon] = new ToolPolygon();
            tools[(int)DrawToolType.MedicalList] = new ToolMedicalAct(ToolMedicalAct.OpemMode.List);


			LineWidth = 1;

            // Reading Handle forces the control's window handle to be created; the overlay
            // collects ink on that window.
            inkCollector = new InkOverlay(this.Handle);
			
			inkCollector.Enabled = false;
			// These handlers mirror captured and erased strokes into the active page's Ink.
			// Dispose detaches them again.
			inkCollector.Stroke += new InkCollectorStrokeEventHandler(inkCollector_Stroke);
            inkCollector.StrokesDeleted += new InkOverlayStrokesDeletedEventHandler(inkCollector_StrokesDeleted);

            _dateStampFont = dateStampFont;
            _dateStampForeColor = dateStampForeColor;
            _dateStampFormat = dateStampFormat;
            _timeStampFont = timeStampFont;
            _timeStampForeColor = timeStampForeColor;
            _timeStampFormat = timeStampFormat;

        }
		
      
        public void AddCommandToHistory(Command command)
        {
			// Calls made before an undo manager exists are ignored.
			if (undoManager == null) return;
            undoManager.AddCommandToHistory( command);
        }

        /// <summary>
        /// ClearHistory, Undo and Redo do not check for an undo manager, so Initialize or ThePages
        /// must have created one.
        /// </summary>
        public void ClearHistory()
        {
            undoManager.ClearHistory();
        }

		public void Undo()
        {
            undoManager.Undo();
            // Refresh repaints at once, so the restored state is visible as soon as Undo returns;
            // Redo does the same.
            this.Refresh();
        }

		public void Redo()
        {
            undoManager.Redo();
            this.Refresh();
        }

        /// <summary>
        /// Needs DocManager to be set, either through Initialize or through the property.
        /// </summary>
        public void SetDirty()
        {
            DocManager.Dirty = true;
        }

        #region 選択矩形の拡張
        /// <summary>
        /// DrawArea_Paint calls this after the view transform is set, so the frame follows pan and
        /// zoom.
        /// </summary>
        public void DrawNetSelection(Graphics g)
        {
            if (!DrawNetRectangle) return;
            ControlPaint.DrawFocusRectangle(g, NetRectangle, Color.Black, Color.Transparent);
        }
        #endregion

        #region マウスの場所を拡大縮小を考慮して計算する
        /// <summary>
        /// Maps a screen point to page coordinates by inverting the same pan-then-zoom matrix that
        /// DrawArea_Paint uses, so page = screen / zoom - pan. With _panX 10 and zoom 2, screen x
        /// 30 gives 30 / 2 - 10 = 5. The result is a whole-number Point, so fractions are lost.
        /// </summary>
        public Point BackTrackMouse(Point p)
		{
			Point[] tmpP=new Point[]{p};

			System.Drawing.Drawing2D.Matrix trans;
			trans= new System.Drawing.Drawing2D.Matrix();

			trans.Translate(-this.ClientSize.Width / 2f, -this.ClientSize.Height / 2f, System.Drawing.Drawing2D.MatrixOrder.Append);
			trans.Translate(this.ClientSize.Width / 2f + _panX, this.ClientSize.Height / 2f + _panY, System.Drawing.Drawing2D.MatrixOrder.Append);
            trans.Scale(_zoom, _zoom, System.Drawing.Drawing2D.MatrixOrder.Append);
			trans.Invert();
			trans.TransformPoints(tmpP);
			return tmpP[0];
		}
		#endregion

		#region UnselectAll
		/// <summary>
		/// Clears the selection only on the page at ActivePageIndex, then repaints at once.
		/// </summary>
		public void UnselectAll()
		{
            int NthPage = ThePages.ActivePageIndex;

			ThePages[NthPage].Graphics.UnselectAll();

			this.Refresh();
		}
		#endregion

        #region インクと拡大率
        private void SetInkTransform()
        {
            if (inkCollector == null) return;

            // A zoom at or below 0.1 leaves the previous ink view transform in place.
            if (_zoom <= 0.1f) return;

            System.Drawing.Drawing2D.Matrix trans = new System.Drawing.Drawing2D.Matrix();
            // Scale-only matrix built from _zoom and handed to the ink renderer as its view
            // transform.
            trans.Scale(_zoom, _zoom);

            inkCollector.Renderer.SetViewTransform(trans);            
        }
        #endregion        

        #region コールプリントプレビューを印刷します
        public void PrintPreview(float zoom, string no, string name, DateTime birthDate,bool flg=false,string str_medical_catagory = "")
        {
           // Passes an empty option string; the second overload forwards one supplied by the
           // caller.
           InitializePrintPreviewControl(zoom, no, name, birthDate, "",flg, str_medical_catagory); 
        }
        		/// <summary>コールプリントプレビューを印刷します</summary>
        public void PrintPreview(float zoom, string no, string name, DateTime birthDate, string optionStr, bool flg = false, string str_medical_catagory = "")
        {
            InitializePrintPreviewControl(zoom, no, name, birthDate ,optionStr,flg, str_medical_catagory);
        }
        #endregion

		#region 和暦年月日文字列を返します
		/// <summary>和暦年月日文字列を返します</summary>
		/// <param name="targetDate">年月日</param>
		/// <returns>和暦年月日文字列</returns>
		public string ToWareki(DateTime targetDate)
		{
			string ret = string.Empty;
			JapaneseCalendar jCalendar = new JapaneseCalendar();
			string[] converter = new string[] { "明治", "大正", "昭和", "平成" ,"令和"};
			ret = string.Format("{0}{1}年{2}月{3}日",
						converter[jCalendar.GetEra(targetDate) - 1],
						jCalendar.GetYear(targetDate),
						targetDate.Month,
						targetDate.Day);

			return ret;
		}
		#endregion

        #region 印刷プレビュー画面初期化
        /// <summary>
        /// Stores the patient fields and flags for the print handlers to read, and clears the
        /// selection. It then creates a new preview dialog and shows it with this control as owner.
        /// </summary>
        private void InitializePrintPreviewControl(float zoom, string no, string name, DateTime birthDate,string optionStr,bool flg = false,string str_medical_catagory = "")
        {
            this.flg_print2 = flg;
            this.medical_catagory = str_medical_catagory;
            //患者情報
            this.no = no;
            this.name = name;
            this.birthDate = birthDate;
            this.optionStr = optionStr;

            UnselectAll();

            ppd = new FENDAZA.PrintPreview.AcPrintPreviewDialog();

            #region PrintDocument
            // The portrait setting and both handlers are attached to the document before it is
            // given to the dialog. BeginPrint resets the page counter at the start of each run.
            using (PrintDocument docToPrint = new PrintDocument())
            {
                docToPrint.DefaultPageSettings.Landscape = false;

                ppd.Document = docToPrint;

                docToPrint.BeginPrint += new PrintEventHandler(BeginPrint);
                docToPrint.PrintPage += new PrintPageEventHandler(docToPrint_PrintPage);
            } 
            #endregion

            ppd.Show(this);
        }
        #endregion

        /// <summary>
        /// Kept in a field so that Dispose and BeforeDispose can release the last dialog opened.
        /// </summary>
        private FENDAZA.PrintPreview.AcPrintPreviewDialog ppd;

		/// <summary>
		/// Page counter for printing, reset to 0 by BeginPrint at the start of every print run.
		/// </summary>
		private int printToPages = 0;

		public void BeginPrint(object sender, PrintEventArgs e)
		{
			printToPages = 0;
		}

        #region private

        /// <summary>
        /// For each stroke the overlay collects, its points and a copy of its drawing attributes
        /// are added to the active page's Ink. That page Ink is then disposed and replaced with a
        /// clone of the overlay's whole Ink, so the page ends up mirroring the overlay's current
        /// strokes.
        /// </summary>
        private void inkCollector_Stroke(object sender, InkCollectorStrokeEventArgs e)
        {
            ActivePageInk.CreateStroke(e.Stroke.GetPoints());
            ActivePageInk.Strokes[ActivePageInk.Strokes.Count - 1].DrawingAttributes = e.Stroke.DrawingAttributes.Clone();
            ActivePageInk.Dispose();
            ActivePageInk = inkCollector.Ink.Clone();
        }

        private OverlayRenderer _overlayRenderer;

        /// <summary>
        /// Created in the constructor. Replacing it changes what DrawArea_Paint and ToImage(int)
        /// draw as the overlay layer.
        /// </summary>
        public OverlayRenderer OverlayRenderer
        {
            get { return _overlayRenderer; }
            set { _overlayRenderer = value; }
        }

        /// <summary>
        /// After an erase, the page's Ink is emptied, disposed and replaced with a clone of the
        /// overlay's Ink. The page then holds whatever strokes the overlay kept.
        /// </summary>
        private void inkCollector_StrokesDeleted(object sender, EventArgs e)
        {
            ActivePageInk.DeleteStrokes();
            ActivePageInk.Dispose();
            ActivePageInk = inkCollector.Ink.Clone();     

        }

        /// <summary>
        /// Reads and writes the Ink of the page at ActivePageIndex. The setter only swaps the
        /// reference, which is why the stroke handlers above dispose the old Ink before assigning
        /// the clone.
        /// </summary>
        public Ink ActivePageInk
        {
            get { return ThePages[ThePages.ActivePageIndex].Ink; }
            set { ThePages[ThePages.ActivePageIndex].Ink = value; }
        }

        #endregion

		public string GetBase64(InkCollector InkCollector)
		{
			//　Base64 文字列を生成
			System.Text.UTF8Encoding utf8Encoding = new UTF8Encoding();
			// Saving in the base64 ink format returns the base64 text as bytes, and those bytes
			// are decoded as UTF-8 into the returned string.
			return utf8Encoding.GetString(InkCollector.Ink.Save(PersistenceFormat.Base64InkSerializedFormat, CompressionMode.Maximum));
		}

		/// <summary>Base64 からイメージリソースを生成</summary>
		/// <param name="Base64">Base64 文字列</param>
		public System.Drawing.Image Base64toImage(string Base64)
		{
			System.Text.UTF8Encoding utf8Encoding = new UTF8Encoding();
			System.Drawing.Image ret = null;
			Microsoft.Ink.Ink ink = new Microsoft.Ink.Ink();
			byte[] byteArray = null;
			System.IO.MemoryStream ms = null; 

			// インクを読み込み GIF に変換
			ink.Load(utf8Encoding.GetBytes(Base64));
			byteArray = ink.Save(PersistenceFormat.Gif, CompressionMode.Maximum);
			ms = new System.IO.MemoryStream(byteArray, 0, byteArray.Length);

			// バイト列を書き込む
			ms.Write(byteArray, 0, byteArray.Length);

			// ビットマップイメージを返す
			ret = System.Drawing.Image.FromStream(ms, true);

			return ret;
		}

		/// <summary>
		/// Renders one page into a fixed 815 by 1145 bitmap: the overlay first, then the page
		/// objects without the control's pan, then the page's ink strokes through the overlay's
		/// renderer. Errors while drawing strokes are written to the console, and the bitmap is
		/// still returned. The caller owns the returned bitmap.
		/// </summary>
		public System.Drawing.Bitmap ToImage(int page)
		{
			//オフスクリーン用の画像を生成
			Bitmap bmp = new Bitmap(815, 1145);
			using (Graphics g = Graphics.FromImage(bmp))
			{
				//オーバーレイの描画
				_overlayRenderer.DrawOverlay(g);

				//オフスクリーンの作成                       
				if (_pages[page].Graphics != null) _pages[page].Graphics.Draw(g, false);

				try
				{
					foreach (Stroke s in _pages[page].Ink.Strokes)
					{
						//お絵かきの描画
						inkCollector.Renderer.Draw(g, s, s.DrawingAttributes);
					}
				}
				catch (Exception ex)
				{
					Console.Write(ex.Message);
				}
			}
			return bmp;
		}

        /// <summary>
        /// Works like the other overload but sizes the bitmap to destSize and draws no overlay
        /// layer. Nothing is scaled, so content lying outside destSize is clipped.
        /// </summary>
        public System.Drawing.Bitmap ToImage(int page,Size destSize)
        {
            Bitmap bmp = new Bitmap(destSize.Width, destSize.Height);
            using (Graphics g = Graphics.FromImage(bmp))
            {
                //オフスクリーンの作成                       
                if (_pages[page].Graphics != null) _pages[page].Graphics.Draw(g, false);

                try
                {
                    foreach (Stroke s in _pages[page].Ink.Strokes)
                    {
                        //お絵かきの描画
                        inkCollector.Renderer.Draw(g, s, s.DrawingAttributes);
                    }
                }
                catch (Exception ex)
                {
                    Console.Write(ex.Message);
                }
            }
            return bmp;
        }

        /// <summary>
        /// ページのインクを読み込む
        /// </summary>
        public void LoadInk()
        {
            // Loads the ink of each page flagged active into the overlay. Each pass clears the
            // overlay first, so when several pages are active the last one's ink, possibly empty,
            // is what remains.
            for (int i = 0; i < _pages.Count; i++)
            {
                if (_pages[i].IsActive == true)
                {
                    if (inkCollector != null)
                    {
                        // Collection is switched off while the overlay's strokes are cleared and
                        // its Ink object is replaced.
                        inkCollector.Enabled = false;
                        inkCollector.Ink.DeleteStrokes();
                        if (_pages[i].Ink.Strokes.Count > 0)
                        {
                            // The Stroke handler is detached while the Ink object is swapped and
                            // attached again afterwards. The overlay receives a clone, so the page
                            // keeps its own separate Ink.
                            inkCollector.Stroke -= new InkCollectorStrokeEventHandler(inkCollector_Stroke);
                            inkCollector.Ink = _pages[i].Ink.Clone();
                            inkCollector.Stroke += new InkCollectorStrokeEventHandler(inkCollector_Stroke);
                        }
                        // Only Ink and Marker turn collection back on. With an eraser active, the
                        // overlay stays off until ActiveTool is set again.
                        if (activeTool == DrawToolType.Ink || activeTool == DrawToolType.Marker) inkCollector.Enabled = true;
                    }
                }
            }
        }
        public delegate void DateStampPropertiesEventHandler(DateStampProperties e);
        //時刻、日付のプロパティ設定イベント
        public DateStampPropertiesEventHandler OnDateStampProperties;
        //時刻、日付のプロパティ設定イベント
        public TimeStampPropertiesEventHandler OnTimeStampProperties;
        //時刻、日付のスタンプ設定
        public void SaveSettings(DateStampProperties properties)
        {
            // Invokes the delegate directly, so OnDateStampProperties must be assigned, or a
            // NullReferenceException is thrown.
            OnDateStampProperties(properties);
        }
        public void SaveSettings(TimeStampProperties properties)
        {
            // Like the date overload, this throws a NullReferenceException unless
            // OnTimeStampProperties has been assigned.
            OnTimeStampProperties(properties);
        }

        public delegate void TimeStampPropertiesEventHandler(TimeStampProperties e);

		/// <summary>
		/// With no base object, each selected object moves to the left margin of whichever half of
		/// the control its left edge is in. With a client width of 800, a left edge at 300 moves to
		/// 15 and one at 500 moves to 415. With a base object, every selected object takes the base
		/// object's left edge. Only X changes.
		/// </summary>
		public void LeftAdjust()
		{
            //基準オブジェクトのみ位置が変化しない
            DrawObject drawObject = GetBaseObject();

            int NthPage = ThePages.ActivePageIndex;

            //選択されたオブジェクトの左を基準にしてそろえる
            if (drawObject == null)
            {
                foreach (DrawObject d in ThePages[NthPage].Graphics.Selection)
                {
                    if (d.Selected)
                    {
                        if (d.Rectangle.Left < this.ClientRectangle.Width / 2)
                            d.Rectangle = new Rectangle(padding, d.Rectangle.Y, d.Rectangle.Width, d.Rectangle.Height);
                        else
                            d.Rectangle = new Rectangle(this.ClientRectangle.Width / 2 + padding, d.Rectangle.Y, d.Rectangle.Width, d.Rectangle.Height);
                    }
                }
            }
            else
            {
                int x = drawObject.Rectangle.Left;
				
                //基準オブジェクトに左の位置を合わせる
                foreach (DrawObject d in ThePages[NthPage].Graphics.Selection)
                {
                    if (d.Selected)
                    {
                        d.Rectangle = new Rectangle(x, d.Rectangle.Y, d.Rectangle.Width, d.Rectangle.Height);
                    }
                }            
            }

            this.Refresh();
		}

		/// <summary>
		/// Without a base object, each object is centred on the quarter line of its half. A width
		/// of 800 and an object 100 wide give X 200 - 50 = 150 in the left half and 600 - 50 = 550
		/// in the right. With a base object, each is centred on the base object's middle, using
		/// integer division.
		/// </summary>
		public void CenterAdjust()
		{ 
            //基準オブジェクトのみ位置が変化しない
            DrawObject drawObject = GetBaseObject();
            int NthPage = ThePages.ActivePageIndex;

            //選択されたオブジェクトの中央を基準にしてそろえる
            if (drawObject == null)
            {
                foreach (DrawObject d in ThePages[NthPage].Graphics.Selection)
                {
                    if (d.Selected)
                    {
                        if (d.Rectangle.Left < this.ClientRectangle.Width / 2)
                            d.Rectangle = new Rectangle(this.ClientRectangle.Width / 4 - d.Rectangle.Width / 2, d.Rectangle.Y, d.Rectangle.Width, d.Rectangle.Height);
                        else
                            d.Rectangle = new Rectangle(this.ClientRectangle.Width / 4 * 3 - d.Rectangle.Width / 2, d.Rectangle.Y, d.Rectangle.Width, d.Rectangle.Height);
                    }
                }
            }
            else
            {
                int x = drawObject.Rectangle.Left + drawObject.Rectangle.Width / 2;

                //基準オブジェクトに中央の位置を合わせる
                foreach (DrawObject d in ThePages[NthPage].Graphics.Selection)
                {
                    if (d.Selected)
                    {
                        d.Rectangle = new Rectangle(x - d.Rectangle.Width / 2, d.Rectangle.Y, d.Rectangle.Width, d.Rectangle.Height);
                    }
                }
            }

            this.Refresh();

		}

		/// <summary>
		/// Without a base object, right edges go a padding short of the middle or of the right
		/// side. A width of 800 and an object 100 wide give X 400 - 100 - 15 = 285 in the left half
		/// and 800 - 100 - 15 = 685 in the right. With a base object, right edges match the base
		/// object's Right.
		/// </summary>
		public void RightAdjust()
		{
            //基準オブジェクトのみ位置が変化しない
            DrawObject drawObject = GetBaseObject();
            int NthPage = ThePages.ActivePageIndex;

            //選択されたオブジェクトの右を基準にしてそろえる
            if (drawObject == null)
            {
                foreach (DrawObject d in ThePages[NthPage].Graphics.Selection)
                {
                    if (d.Selected)
                    {
                        if (d.Rectangle.Left < this.ClientRectangle.Width / 2)
                            d.Rectangle = new Rectangle(this.ClientRectangle.Width / 2 - d.Rectangle.Width - padding, d.Rectangle.Y, d.Rectangle.Width, d.Rectangle.Height);
                        else
                            d.Rectangle = new Rectangle(this.ClientRectangle.Width - d.Rectangle.Width - padding, d.Rectangle.Y, d.Rectangle.Width, d.Rectangle.Height);
                    }
                }
            }
            else
            {
                int x = drawObject.Rectangle.Right;

                //基準オブジェクトに右の位置を合わせる
                foreach (DrawObject d in ThePages[NthPage].Graphics.Selection)
                {
                    if (d.Selected)
                        d.Rectangle = new Rectangle(x - d.Rectangle.Width, d.Rectangle.Y, d.Rectangle.Width, d.Rectangle.Height);
                }
            }

            this.Refresh();
		}

		/// <summary>
		/// Without a base object, the first loop finds the smallest Top among the selected objects
		/// and the second loop moves each of them there. If nothing is selected, neither loop
		/// changes anything.
		/// </summary>
		public void TopAdjust()
		{
            //基準オブジェクトのみ位置が変化しない
            DrawObject drawObject = GetBaseObject();
            int NthPage = ThePages.ActivePageIndex;

            //選択されたオブジェクトの上を基準にしてそろえる
            if (drawObject == null)
            {
                int top = Int32.MaxValue;

                //最も上の位置を探す
                foreach (DrawObject d in ThePages[NthPage].Graphics.Selection)
                {
                    if (d.Selected)
                    {
                        if (d.Rectangle.Top < top)
                            top = d.Rectangle.Top;
                    }
                }
                //最も上の位置に合わせる
                foreach (DrawObject d in ThePages[NthPage].Graphics.Selection)
                {
                    if (d.Selected)
                        d.Rectangle = new Rectangle(d.Rectangle.X, top, d.Rectangle.Width, d.Rectangle.Height);
                }
            }
            else
            {
                //基準オブジェクトに上の位置を合わせる
                foreach (DrawObject d in ThePages[NthPage].Graphics.Selection)
                {
                    if (d.Selected)
                        d.Rectangle = new Rectangle(d.Rectangle.X, drawObject.Rectangle.Top, d.Rectangle.Width, d.Rectangle.Height);
                }
            }
            this.Refresh();
		}

		/// <summary>
		/// Without a base object, each selected object is centred on the control's client height; a
		/// height of 600 and an object 100 tall give Y 300 - 50 = 250. With a base object, each is
		/// centred on the base object's vertical middle.
		/// </summary>
		public void MiddleAdjust()
		{
            //基準オブジェクトのみ位置が変化しない
            DrawObject drawObject = GetBaseObject();
            int NthPage = ThePages.ActivePageIndex;

            //選択されたオブジェクトの縦位置をそろえる
            if (drawObject == null)
            {
                //描画領域の中央に合わせる
                foreach (DrawObject d in ThePages[NthPage].Graphics.Selection)
                {
                    if (d.Selected)
                        d.Rectangle = new Rectangle(d.Rectangle.X, this.ClientRectangle.Height/2 - d.Rectangle.Height / 2, d.Rectangle.Width, d.Rectangle.Height);
                }
            }
            else
            {
                //基準オブジェクトの中央に合わせる
                foreach (DrawObject d in ThePages[NthPage].Graphics.Selection)
                {
                    if (d.Selected)
                        d.Rectangle = new Rectangle(d.Rectangle.X, drawObject.Rectangle.Height / 2 + drawObject.Rectangle.Top - d.Rectangle.Height / 2, d.Rectangle.Width, d.Rectangle.Height);
                }
            }
            this.Refresh();
		}

		/// <summary>
		/// Mirrors TopAdjust using the largest Bottom, with each object's Y set to that bottom
		/// minus its own height. For bottoms of 200 and 260, an object 40 tall ends with Y 220.
		/// </summary>
		public void BottomAdjust()
		{
              //基準オブジェクトのみ位置が変化しない
            DrawObject drawObject = GetBaseObject();
            int NthPage = ThePages.ActivePageIndex;

            //選択されたオブジェクトの下を基準にしてそろえる
            if (drawObject == null)
            {
                int bottom = Int32.MinValue;

                //最も下の位置を探す
                foreach (DrawObject d in ThePages[NthPage].Graphics.Selection)
                {
                    if(d.Selected)
                    {
                        if (d.Rectangle.Bottom > bottom)
                            bottom = d.Rectangle.Bottom;
                    }
                }

                //最も下の位置に合わせる
                foreach (DrawObject d in ThePages[NthPage].Graphics.Selection)
                {
                    if (d.Selected)
                        d.Rectangle = new Rectangle(d.Rectangle.X, bottom - d.Rectangle.Height, d.Rectangle.Width, d.Rectangle.Height);
                }
            }
            else
            {
                //基準オブジェクトに下の位置を合わせる
                foreach (DrawObject d in ThePages[NthPage].Graphics.Selection)
                {
                    if(d.Selected)
                        d.Rectangle = new Rectangle(d.Rectangle.X, drawObject.Rectangle.Bottom - d.Rectangle.Height, d.Rectangle.Width, d.Rectangle.Height);
                }
            }

            this.Refresh();
		}

        /// <summary>
		/// 位置合わせ時の基準になるオブジェクトを取得するメソッド
		/// </summary>
		/// <returns>基準オブジェクトが存在しなければ、null</returns>
		private DrawObject GetBaseObject()
		{

			DrawObject ret = null;
            int NthPage = ThePages.ActivePageIndex;
            // A base object exists only when more than one object is selected. The first object
            // flagged FirstSelected in selection order is returned; otherwise the result is null,
            // and callers fall back to their layout-based rules.
            if (ThePages[NthPage].Graphics.SelectionCount > 1)
			{
                foreach (DrawObject d in ThePages[NthPage].Graphics.Selection)
                {
                    if (d.FirstSelected)
                    {
                        ret = d;
                        break;
                    }
                }
            }

            return ret;
		}

        public enum ClinicKbnEnum
        {
            [Description("不明")]
            Unclear = 0,
            [Description("サンプル医院A")]
            PrinoTo,
            [Description("サンプル医院B")]
            Ma,
            [Description("サンプル医院C")]
            SelnoLin
        }

        private ClinicKbnEnum _clinicKbn = ClinicKbnEnum.Unclear;
        public ClinicKbnEnum ClinicKbn
        {
            get
            {
                return _clinicKbn;
            }
            set
            {
                _clinicKbn = value;
            }
        }       
        /// <summary>
        /// Read by DrawArea_MouseDown to fill in the staff stamp text before each press.
        /// </summary>
        private string _selectedStaffName;

        public string SelectedStaffName
        {
            get
            {
                return _selectedStaffName;
            }
            set
            {
                _selectedStaffName = value;
            }
        }

        /// <summary >
        /// Veriteテンプレートかどうか
        /// </summary>
        private bool _isVerite = false;
        /// <summary>
        /// Set from the last argument of Initialize.
        /// </summary>
        public bool IsVerite
        {
            get { return _isVerite; }
            set { _isVerite = value; }
        }

        /// <summary >
        /// Mireraテンプレートかどうか
        /// </summary>
        private bool _isMirera = false;
        public bool IsMirera
        {
            get { return _isMirera; }
            set { _isMirera = value; }
        }

        /// <summary >
        /// 患者の生年月日
        /// </summary>
        private DateTime birthDate;

        private void DrawArea_KeyDown(object sender, KeyEventArgs e)
        {
            _shift = e.Shift;
        }

        private void DrawArea_KeyUp(object sender, KeyEventArgs e)
        {
            _shift = false;
        }

        public void RemovePage(int p,bool noHistory = false)
        {
            // Forwards the noHistory flag unchanged to the pages collection.
            _pages.RemovePage(p,noHistory);
        }

        /// <summary>
        /// Releases, in order, the page objects, each page's Ink, the overlay and its Ink, the
        /// current pen and brush, the preview dialog and the undo history. Every exception is
        /// swallowed, so a failure part way leaves the later resources as they were.
        /// </summary>
        public void BeforeDispose()
        {
            try
            {
                for (int i = 0; i < _pages.Count; i++)
                {
                    if (_pages[i].Graphics != null)
                        _pages[i].Graphics.Clear();

                    if (_pages[i].Ink != null)
                    {
                        _pages[i].Ink.DeleteStrokes();
                        _pages[i].Ink.Dispose();
                    }
                }

                if (inkCollector != null)
                {
                    if (inkCollector.Ink != null)
                    {
                        inkCollector.Ink.DeleteStrokes();
                        inkCollector.Ink.Dispose();
                    }
                    inkCollector.Dispose();
                }

                if (_currentPen != null)
                    _currentPen.Dispose();

                if (_currentBrush != null)
                    _currentBrush.Dispose();

                // The dialog is disposed only if it is not disposed already.
                if (ppd != null)
                {
                    if (!ppd.IsDisposed)
                    {
                        ppd.Dispose();
                    }
                }
                if (undoManager != null) undoManager.ClearHistory();
            }
            catch (Exception)
            { }
            finally
            { }
        }
        /// <summary>
        /// Set by InitializePrintPreviewControl together with medical_catagory from the values
        /// passed to PrintPreview, for the print handlers to read.
        /// </summary>
        private bool flg_print2 = false;
        private string medical_catagory = "";
	}
}
