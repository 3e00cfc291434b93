/*
 * Draws a date string as a movable text object on a page. The constructors turn a date into
 * display text once. Draw measures that text with the current Graphics and resizes the rectangle
 * to fit before painting, and the hit-test, handle and move methods all work on that rectangle.
 * Every resize passes through SetRectangle, so the size never goes below 70 by 25. SaveToStream
 * and LoadFromStream write and read the same five keys, each suffixed with the order number and
 * object index, before passing on to the base class.
 */
using System;
using System.Globalization;
using System.Runtime.Serialization;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Diagnostics;

namespace DrawTools
{
    /// <summary>
    /// 年月日印文字列コントロール
    /// </summary>
    public class DrawTimeStamp : DrawObject
    {
        #region Constants
        /// <summary>
        /// Key prefixes for serialization. SaveToStream and LoadFromStream both append the order
        /// number and object index to them, so the two methods must keep using identical prefixes.
        /// </summary>
        private const string entryRectangle = "Rect"; // Rectangle property
        private const string entryDate = "Date"; // Date property
        private const string entryFont = "Font";  // Font property
        private const string entryForeColor = "ForeColor";  // ForeColor property
        private const string entryDateStampFormat = "DateStampFormat";  // DateSampFormat property
        /// <summary>
        /// Lower bound for width and height, applied by SetRectangle. It is also the starting size
        /// in the first two constructors.
        /// </summary>
        private const int minWidth = 70;
        private const int minHeight = 25;
        #endregion

        private Rectangle _rectangle = new Rectangle();		// rectangle coordinates
        /// <summary>
        /// Holds the already formatted display text, not a date to parse. Draw paints it exactly as
        /// stored.
        /// </summary>
        private string _date;
        /// <summary>
        /// Used only by saving, loading and the DateStampFormat property. Changing it afterwards
        /// does not reformat _date.
        /// </summary>
        private string _format;
        private Font _font;
        private Color _foreColor;

        #region Constructors
        public DrawTimeStamp()
        {
            // This constructor leaves _format null and _foreColor at the default Color until they
            // are set through the properties.
            SetRectangle(0, 0, minWidth, minHeight);
            _font = new Font("メイリオ", 12);
            // In the custom format "yyyy/MM/dd", "/" is replaced by the current culture's date
            // separator.
            _date = DateTime.Now.ToString("yyyy/MM/dd");
            Initialize();
        }

        public DrawTimeStamp(Font font, Color foreColor, string format)
        {
            SetRectangle(0, 0, minWidth, minHeight);
            _date = DateTime.Now.ToString("yyyy/MM/dd");
            _font = font;
            _format = format;
            _foreColor = foreColor;
            Initialize();
        }

        /// <param name="x"></param>
        /// <param name="y"></param>
        public DrawTimeStamp(int x, int y, string date, Font font, Color foreColor, string format)
        {
            _rectangle.X = x;
            _rectangle.Y = y;
            // Starts at 1 by 1. Draw replaces this with the measured text size, at least 70 by 25.
            _rectangle.Width = 1;
            _rectangle.Height = 1;
            _format = format;

            string f;
            // The two Japanese-era formats work in two passes. First the era and year are rendered
            // with a ja-JP culture whose calendar is JapaneseCalendar. That text then becomes
            // literal characters inside format f, and the final ToString fills in the month and
            // day.
            if (_format == "ggyy年M月d日")
            {
                Calendar ct = new JapaneseCalendar();
                CultureInfo ci = new CultureInfo("ja-JP");
                ci.DateTimeFormat.Calendar = ct;
                // f uses MM and dd, so month and day always have two digits; for example, March 3
                // gives 03月03日.
                f = DateTime.Parse(date).ToString("ggyy", ci) + "年MM月dd日";
            }
            else if (_format == "ggyy年M月d日（ddd）")
            {
                Calendar ct = new JapaneseCalendar();
                CultureInfo ci = new CultureInfo("ja-JP");
                ci.DateTimeFormat.Calendar = ct;
                // ddd is resolved in the second pass with the current culture, not ja-JP, so the
                // day name follows the thread's culture.
                f = DateTime.Parse(date).ToString("ggyy", ci) + "年MM月dd日（ddd）";
            }
            else
            {
                // Any other value is used directly as a .NET custom date format string.
                f = _format;
            }
            // DateTime.Parse also uses the current culture, so date must be in a form that culture
            // accepts. Otherwise a FormatException propagates out of the constructor.
            _date = DateTime.Parse(date).ToString(f);
            _font = font;
            _foreColor = foreColor;            
            Initialize();
        }
        #endregion

        #region Properties
        public override Rectangle Rectangle
        {
            get
            {
                return _rectangle;
            }
            set
            {
                _rectangle = value;
            }
        }
        #endregion

        #region Methods

        public string Date
        {
            get
            {
                return _date;
            }
            set
            {
                _date = value;
            }
        }

        public Font Font
        {
            get
            {
                return _font;
            }
            set
            {
                _font = value;
            }
        }

        public Color ForeColor
        {
            get
            {
                return _foreColor;
            }
            set
            {
                _foreColor = value;
            }
        }
        public string DateStampFormat
        {
            get
            {
                return _format;
            }
            set
            {
                _format = value;
            }
        }

        /// <summary>
        /// Measures _date with the current font and resizes the rectangle before painting, so hit
        /// tests use the size from the last paint. For example, text measuring 50 by 18 still
        /// yields a 70 by 25 rectangle.
        /// </summary>
        public override void Draw(Graphics g,bool isPrint = false)
        {
            Matrix orig = g.Transform;

            SizeF tsz = g.MeasureString(_date, _font);
            // Measured float sizes are truncated, for example 123.8 wide becomes 123, and are then
            // clamped by SetRectangle.
            SetRectangle(_rectangle.X, _rectangle.Y, (int)tsz.Width, (int)tsz.Height);

            // The brush is disposed after each paint. The font is not, because the object keeps
            // it.
            using (SolidBrush brush = new SolidBrush(_foreColor))
                g.DrawString(_date, _font, brush, new PointF(Rectangle.X, Rectangle.Y));

            g.Transform = orig;
        }

        /// <summary>
        /// Clamps each dimension up to the minimum. Any width up to 70, including zero or a
        /// negative value, becomes 70, and any height up to 25 becomes 25. The position is taken as
        /// given.
        /// </summary>
        protected void SetRectangle(int x, int y, int width, int height)
        {
            _rectangle.X = x;
            _rectangle.Y = y;
            _rectangle.Width = width > minWidth ? width : minWidth;
            _rectangle.Height = height > minHeight ? height : minHeight;
        }

        #region Selection & HotSpot methods
        public override int HandleCount
        {
            get
            {
                return 8;
            }
        } // HandleCount

        /// <summary>
        /// Handles run clockwise from the top-left corner: 1 top-left, 2 top-middle, 3 top-right, 4
        /// right-middle, 5 bottom-right, 6 bottom-middle, 7 bottom-left, 8 left-middle. Any other
        /// number falls back to the top-left corner assigned before the switch.
        /// </summary>
        public override Point GetHandle(int handleNumber)
        {
            int x, y;
            // Integer division; for example, X 10 and width 75 give xCenter 47.
            int xCenter = _rectangle.X + _rectangle.Width / 2;
            int yCenter = _rectangle.Y + _rectangle.Height / 2;
            x = _rectangle.X;
            y = _rectangle.Y;

            switch (handleNumber)
            {
                case 1:
                    x = _rectangle.X;
                    y = _rectangle.Y;
                    break;
                case 2:
                    x = xCenter;
                    y = _rectangle.Y;
                    break;
                case 3:
                    x = _rectangle.Right;
                    y = _rectangle.Y;
                    break;
                case 4:
                    x = _rectangle.Right;
                    y = yCenter;
                    break;
                case 5:
                    x = _rectangle.Right;
                    y = _rectangle.Bottom;
                    break;
                case 6:
                    x = xCenter;
                    y = _rectangle.Bottom;
                    break;
                case 7:
                    x = _rectangle.X;
                    y = _rectangle.Bottom;
                    break;
                case 8:
                    x = _rectangle.X;
                    y = yCenter;
                    break;
            }

            return new Point(x, y);
        }

        /// <summary>
        /// Returns a handle number from 1 to 8 only while the object is selected, 0 for a point
        /// inside the rectangle, and -1 otherwise. Handles are tested first, so a point on both a
        /// handle and the body reports the handle. ToolPointer reads a value above 0 as a resize
        /// and 0 as a move.
        /// </summary>
        public override int HitTest(Point point)
        {
            if (Selected)
            {
                for (int i = 1; i <= HandleCount; i++)
                {
                    if (GetHandleRectangle(i).Contains(point))
                        return i;
                }
            }

            if (PointInObject(point))
                return 0;

            return -1;
        }

        protected override bool PointInObject(Point point)
        {
            return _rectangle.Contains(point);
        }

        /// <summary>
        /// Opposite corners share a diagonal cursor and opposite edge midpoints share a straight
        /// one. Numbers outside 1 to 8 give the default cursor.
        /// </summary>
        public override Cursor GetHandleCursor(int handleNumber)
        {
            switch (handleNumber)
            {
                case 1:
                    return Cursors.SizeNWSE;
                case 2:
                    return Cursors.SizeNS;
                case 3:
                    return Cursors.SizeNESW;
                case 4:
                    return Cursors.SizeWE;
                case 5:
                    return Cursors.SizeNWSE;
                case 6:
                    return Cursors.SizeNS;
                case 7:
                    return Cursors.SizeNESW;
                case 8:
                    return Cursors.SizeWE;
                default:
                    return Cursors.Default;
            }
        }

        /// <summary>
        /// Moves the edges that the handle controls and rebuilds the rectangle through
        /// SetRectangle, so the result never drops below 70 by 25. For example, dragging handle 8
        /// past the right edge gives a negative width, which becomes 70 while the new left is kept.
        /// Draw resets the size to the text on the next paint, so only the position changes made by
        /// handles 1, 2, 3, 7 and 8 last.
        /// </summary>
        public override void MoveHandleTo(Point point, int handleNumber)
        {
            int left = Rectangle.Left;
            int top = Rectangle.Top;
            int right = Rectangle.Right;
            int bottom = Rectangle.Bottom;

            switch (handleNumber)
            {
                case 1:
                    left = point.X;
                    top = point.Y;
                    break;
                case 2:
                    top = point.Y;
                    break;
                case 3:
                    right = point.X;
                    top = point.Y;
                    break;
                case 4:
                    right = point.X;
                    break;
                case 5:
                    right = point.X;
                    bottom = point.Y;
                    break;
                case 6:
                    bottom = point.Y;
                    break;
                case 7:
                    left = point.X;
                    bottom = point.Y;
                    break;
                case 8:
                    left = point.X;
                    break;
            }

            Dirty = true;
            SetRectangle(left, top, right - left, bottom - top);
        }

        public override bool IntersectsWith(Rectangle rectangle)
        {
            return Rectangle.IntersectsWith(rectangle);
        }

        /// <summary>
        /// Shifts the position only, with no clamping, so negative coordinates are possible.
        /// </summary>
        public override void Move(int deltaX, int deltaY)
        {
            _rectangle.X += deltaX;
            _rectangle.Y += deltaY;
            Dirty = true;
        }
        #endregion

        public override void Dump()
        {
            base.Dump();

            Trace.WriteLine("rectangle.X = " + _rectangle.X.ToString(CultureInfo.InvariantCulture));
            Trace.WriteLine("rectangle.Y = " + _rectangle.Y.ToString(CultureInfo.InvariantCulture));
            Trace.WriteLine("rectangle.Width = " + _rectangle.Width.ToString(CultureInfo.InvariantCulture));
            Trace.WriteLine("rectangle.Height = " + _rectangle.Height.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Swaps edges when width or height is negative. ToolPointer calls this when a resize drag
        /// ends.
        /// </summary>
        public override void Normalize()
        {
            _rectangle = GetNormalizedRectangle(_rectangle);
        }

        /// <summary>
        /// Each key is the prefix plus orderNumber, "-" and objectIndex; for example, "Date3-7" for
        /// order 3 and index 7. This lets several objects share one SerializationInfo.
        /// </summary>
        public override void SaveToStream(SerializationInfo info, int orderNumber, int objectIndex)
        {
            info.AddValue(string.Format(CultureInfo.InvariantCulture, "{0}{1}-{2}", entryRectangle, orderNumber, objectIndex), _rectangle);
            info.AddValue(string.Format(CultureInfo.InvariantCulture, "{0}{1}-{2}", entryDate, orderNumber, objectIndex), _date);
            info.AddValue(string.Format(CultureInfo.InvariantCulture, "{0}{1}-{2}", entryFont, orderNumber, objectIndex), _font);
            info.AddValue(string.Format(CultureInfo.InvariantCulture, "{0}{1}-{2}", entryForeColor, orderNumber, objectIndex), _foreColor);
            info.AddValue(string.Format(CultureInfo.InvariantCulture, "{0}{1}-{2}", entryDateStampFormat, orderNumber, objectIndex), _format);
            base.SaveToStream(info, orderNumber, objectIndex);
        }

        /// <summary>
        /// Reads the same keys that SaveToStream writes. SerializationInfo.GetValue throws if a key
        /// is missing, so data lacking any of the five entries cannot load.
        /// </summary>
        public override void LoadFromStream(SerializationInfo info, int orderNumber, int objectIndex)
        {
            _rectangle = (Rectangle)info.GetValue(string.Format(CultureInfo.InvariantCulture, "{0}{1}-{2}", entryRectangle, orderNumber, objectIndex), typeof(Rectangle));
            _date = (string)info.GetValue(string.Format(CultureInfo.InvariantCulture, "{0}{1}-{2}", entryDate, orderNumber, objectIndex), typeof(string));
            _font = (Font)info.GetValue(string.Format(CultureInfo.InvariantCulture, "{0}{1}-{2}", entryFont, orderNumber, objectIndex), typeof(Font));
            _foreColor = (Color)info.GetValue(string.Format(CultureInfo.InvariantCulture, "{0}{1}-{2}", entryForeColor, orderNumber, objectIndex), typeof(Color));
            _format = (string)info.GetValue(string.Format(CultureInfo.InvariantCulture, "{0}{1}-{2}", entryDateStampFormat, orderNumber, objectIndex), typeof(string));
            base.LoadFromStream(info, orderNumber, objectIndex);
        }

        /// <summary>
        /// Swaps coordinates so the first corner is the top-left. For example, (10,20) and (4,5)
        /// give Rectangle(4,5,6,15).
        /// </summary>
        public static Rectangle GetNormalizedRectangle(int x1, int y1, int x2, int y2)
        {
            int tmp;

            if (x2 < x1) { tmp = x2; x2 = x1; x1 = tmp; }

            if (y2 < y1) { tmp = y2; y2 = y1; y1 = tmp; }

            return new Rectangle(x1, y1, x2 - x1, y2 - y1);
        }

        public static Rectangle GetNormalizedRectangle(Point p1, Point p2)
        {
            return GetNormalizedRectangle(p1.X, p1.Y, p2.X, p2.Y);
        }

        /// <summary>
        /// Uses X+Width and Y+Height as the second corner, so a rectangle with negative width is
        /// flipped. For example, X 50 with width -20 becomes X 30 with width 20.
        /// </summary>
        public static Rectangle GetNormalizedRectangle(Rectangle r)
        {
            return GetNormalizedRectangle(r.X, r.Y, r.X + r.Width, r.Y + r.Height);
        }
        #endregion

        /// <summary>
        /// Copies every field of this class into a new instance and then hands it to
        /// FillDrawObjectFields. _font is copied by reference, so the clone shares the same Font
        /// object. The Font created by the default constructor is replaced at once.
        /// </summary>
        public override DrawObject Clone()
        {
            DrawTimeStamp obj = new DrawTimeStamp();
            obj._rectangle = this._rectangle;
            obj._date = this._date;
            obj._font = this._font;
            obj._foreColor = this._foreColor;
            obj._format = this._format;
            this.FillDrawObjectFields(obj);
            return obj;
        }
    } // DrawTimeStamp
}
