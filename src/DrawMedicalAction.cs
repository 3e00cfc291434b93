/*
 * Holds the state of a work-item block on a drawing page: its bounds, the summary and item list it
 * draws, and the font and fixed character step that the drawing code in the other part of this
 * class uses. It provides eight resize handles around the bounds, hit testing that checks handles
 * before the body, and moving and normalising. It saves and loads its state under keys built from
 * a prefix, an order number and an object index. It also holds the column-width and padding
 * helpers used when building the text rows.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Globalization;
using System.Runtime.Serialization;
using System.Diagnostics;
using DrawTools;
using FENDAZA.Business;
using FENDAZA.Models;
using System.Text;
using System.Collections.Generic;

namespace DrawTools
{
	// This class represents a medical action block.
	public partial class DrawMedicalAction : DrawTools.DrawObject
	{
		/// <summary>
		/// The key prefixes are formatted as prefix, order number, hyphen and object index; for
		/// example order 3 and index 5 give "Rect3-5". Saving and loading must build the same keys.
		/// </summary>
		private const string entryRectangle = "Rect";
		
		// The rectangle's bounds.
		private Rectangle _rectangle;
		public  override Rectangle Rectangle
		{
			get { return _rectangle; }
			set { _rectangle = value; }
		}

        /// <summary>
        /// Separate from _workSum.Examination_date, which is the date PerformDraw shows.
        /// SaveToStream does not write this value and Clone does not copy it.
        /// </summary>
        private DateTime _examination_date;
        public DateTime Examination_date{
            get { return _examination_date; }
            set { _examination_date = value; }
        }

        private const string entryDivisionWorkSum = "DivisionWorkSum";
        private Division_work_sumEx _workSum;
        /// <summary>
        /// 診療行為の合計情報
        /// </summary> 
        public Division_work_sumEx WorkSum
        {
            get { return _workSum; }
            set { _workSum = value; }
        }
        private const string entryDivisionWorkList = "DivisionWorkList";
        private List<Division_workEx > _workList;
        public List<Division_workEx> WorkList
        {
            get { return _workList; }
            set { _workList = value; }
        }

        private Font _font = new Font("メイリオ", 10, FontStyle.Regular, GraphicsUnit.Point, ((byte)(128)));

        /// <summary>
        /// A horizontal step in pixels per character that PerformDraw uses regardless of the font.
        /// </summary>
        private int charWidth  = 12;

		// Construct a rectangle.
		public DrawMedicalAction()
		{
			// Initialize the rectangle.
			SetRectangle(0, 0, 50, 50);
            Initialize();
		}
	
		// Construct a rectangle with the specified attributes.
		public DrawMedicalAction(int x, int y)
		{
			// Initialize the rectangle.
			_rectangle.X = x;
            _rectangle.Y = y;
            // Starts as a 1×1 rectangle at the given point.
            _rectangle.Width = 1;
            _rectangle.Height = 1;
            Initialize();

			
		}

        // Construct a DrawMedicalActin with the specified attributes.
        public DrawMedicalAction(int x, int y, 
            Division_work_sumEx workSum,
            List<Division_workEx> workList)
        {
            // Width and Height keep their default of 0 here until SetRectangle or MoveHandleTo
            // sets them.
            _rectangle.X = x;
            _rectangle.Y = y;
            _workSum = workSum;
            _workList = workList;
            Initialize();
        }

        /// <summary>
        /// Get the maximum length of the string containing name.
        /// </summary>
        /// <param name="aList"></param>
        private static int MaxNameLength(List<Division_workEx> aList)
        {
            // Returns -1 for an empty list, so no padding is added later; every item must have a
            // non-null Name.
            int len = -1;
            foreach (Division_workEx dwex in aList)
            {
                if (dwex.Name.Length > len)
                    len = dwex.Name.Length;
            }

            return len;
        }

        /// <summary>
        /// Get the maximum length of the string containing quantity.
        /// </summary>
        /// <param name="aList"></param>
        private static int MaxQuantityLength(List<Division_workEx> aList)
        {
            int len = -1;
            foreach (Division_workEx dwex in aList)
            {
                // Counts characters of decimal.ToString(), which keeps the scale; for example
                // quantities 3 and 12.5 give 4.
                if (dwex.Quantity.ToString().Length > len)
                    len = dwex.Quantity.ToString().Length;
            }

            return len;
        }

        /// <summary>
        /// Get the maximum length of the string containing unit.
        /// </summary>
        /// <param name="aList"></param>
        private static int MaxUnitLength(List<Division_workEx> aList)
        {
            int len = -1;
            foreach (Division_workEx dwex in aList)
            {
                if (dwex.Unit.Length > len)
                    len = dwex.Unit.Length;
            }

            return len;
        }

        /// <summary>
        /// Get the number of bytes of a string value.
        /// </summary>
        /// <param name="value"></param>
        private static int GetByteCount(string value)
        {
            // Convert characters into SHIFT_JIS encoding and get number of bytes.
            System.Text.Encoding sjisEnc =
                System.Text.Encoding.GetEncoding("Shift_JIS");
            // Counts the bytes in the Shift_JIS encoding, where ASCII characters take one byte and
            // full-width characters take two.
            return sjisEnc.GetByteCount(value);
        }

        /// <summary>
        /// Pads by String.Length, which counts characters, and never truncates; for example ("ab",
        /// 5) gives "ab   ", and a longer value comes back unchanged.
        /// </summary>
        private static string PadRightAsByte(string value, int numberOfByte)
        {
            StringBuilder builder = new StringBuilder(value);
            while (builder.ToString().Length < numberOfByte) {
                builder.Append(" ");
            }
            return builder.ToString();
        }
        
        /// <summary>
        /// Pads on the left to right-align the value; for example ("7", 3) gives "  7".
        /// </summary>
        private static string PadLeftAsByte(string value, int numberOfByte)
        {
            StringBuilder builder = new StringBuilder(value);
            while (builder.ToString().Length < numberOfByte)
            {
                builder.Insert(0, " ");
            }
            return builder.ToString();
        }

		// Set the rectangle.
		public void SetRectangle(int x, int y, int width, int height)
		{
			_rectangle.X = x;
			_rectangle.Y = y;
			_rectangle.Width = width;
			_rectangle.Height = height;
		}

		/////////////////////////////////////////////////////////////////////////
		// TrackerObject members

		public override int HandleCount
		{
			get { return 8; }
		}

		/// <summary>
		/// Handles are numbered clockwise from the top-left corner, with the even numbers at edge
		/// midpoints. For example, a rectangle at (10,20) of size 100×40 puts handle 2 at (60,20)
		/// and handle 4 at (110,40); a number outside 1–8 gives the top-left corner.
		/// </summary>
		public override Point GetHandle(int handleNumber)
		{
			int x, y;
			int xCenter = _rectangle.X + _rectangle.Width /2;
			int yCenter = _rectangle.Y + _rectangle.Height /2;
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

		// Hit test.
		// Return value: 0 - hit on the object
		//   handle number - this object is selected and point lies on one of its handles
		// -1 - no hit
		public override int HitTest(Point point)
		{
			// Handles can only be hit while the object is selected, and they are tested before the
			// body, so a handle that overlaps the body wins.
			if (Selected)
			{
				for (int i =1; i <= HandleCount; i ++)
				{
					if (GetHandleRectangle(i).Contains(point))
						return i;
				}
			}

			if (PointInObject(point))
				return 0;
   
			return -1;
		}

		// Test whether the object intersects with the point.
		protected override bool PointInObject(Point point)
		{
			return _rectangle.Contains(point);
		}

		// Return the cursor for the handle.
		public override Cursor GetHandleCursor(int handleNumber)
		{
			switch (handleNumber)
			{
				case 1:
					return Cursors.SizeNWSE;	// top-left
				case 2:
					return Cursors.SizeNS;		// top-center
				case 3:
					return Cursors.SizeNESW;	// top-right
				case 4:
					return Cursors.SizeWE;		// middle-right
				case 5:
					return Cursors.SizeNWSE;	// bottom-right
				case 6:
					return Cursors.SizeNS;		// bottom-center
				case 7:
					return Cursors.SizeNESW;	// bottom-left
				case 8:
					return Cursors.SizeWE;		// middle-left
			}

			return Cursors.Default;
		}

		// Move the specified handle.
		public override void MoveHandleTo(Point point, int handleNumber)
		{
            // Only the edges tied to the dragged handle move. Dragging past the opposite edge
            // gives a negative size; for example moving handle 5 of (10,10,20,20) to (5,5) gives a
            // width and height of -5 until Normalize runs.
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

			Dirty=true;
            SetRectangle(left, top, right - left, bottom - top);
		}

		// Test whether the object intersects the specified rectangle.
		public override bool IntersectsWith(Rectangle rectangle)
		{
			return Rectangle.IntersectsWith(rectangle);
		}

		// Move the object.
		public override void Move(int deltaX, int deltaY)
		{
			_rectangle.X += deltaX;
			_rectangle.Y += deltaY;
			Dirty=true;
		}

		// Write diagnostic data.
		public override void Dump()
		{
			base.Dump();
			
			Trace.WriteLine("rectangle.X = " + _rectangle.X.ToString(CultureInfo.InvariantCulture));
			Trace.WriteLine("rectangle.Y = " + _rectangle.Y.ToString(CultureInfo.InvariantCulture));
			Trace.WriteLine("rectangle.Width = " + _rectangle.Width.ToString(CultureInfo.InvariantCulture));
			Trace.WriteLine("rectangle.Height = " + _rectangle.Height.ToString(CultureInfo.InvariantCulture));
		}

		// The rectangle is normalized in the sense that it's width and height are guaranteed to be >= 0.
		public override void Normalize()
		{
			// Uses the helper on DrawRectangle rather than the static overloads declared in this
			// class.
			_rectangle = DrawRectangle.GetNormalizedRectangle(_rectangle);
		}

		// Save the rectangle to the specified storage.
        public override void SaveToStream(SerializationInfo info, int orderNumber, int objectIndex)
        {
            // Writes the rectangle, summary and list, then the base fields; LoadFromStream reads
            // them back under the same keys.
            info.AddValue(string.Format(CultureInfo.InvariantCulture, "{0}{1}-{2}", entryRectangle, orderNumber, objectIndex), 
                _rectangle);

            info.AddValue(string.Format(CultureInfo.InvariantCulture, "{0}{1}-{2}", entryDivisionWorkSum, orderNumber, objectIndex),
                _workSum);

            info.AddValue(string.Format(CultureInfo.InvariantCulture, "{0}{1}-{2}" , entryDivisionWorkList, orderNumber, objectIndex),
               _workList);

            base.SaveToStream(info, orderNumber, objectIndex);
		}

		// Load the rectangle from the specified storage.
        public override void LoadFromStream(SerializationInfo info, int orderNumber, int objectIndex)
        {
            _rectangle = (Rectangle)info.GetValue(string.Format(CultureInfo.InvariantCulture, "{0}{1}-{2}", entryRectangle, orderNumber, objectIndex), typeof(Rectangle));
            _workSum = (Division_work_sumEx)info.GetValue(string.Format(CultureInfo.InvariantCulture, "{0}{1}-{2}" , entryDivisionWorkSum, orderNumber, objectIndex), typeof(Division_work_sumEx));
            _workList = (List<Division_workEx>)info.GetValue(string.Format(CultureInfo.InvariantCulture, "{0}{1}-{2}" , entryDivisionWorkList, orderNumber, objectIndex), typeof(List<Division_workEx>));

            // A block whose top is below 1140 on load has its Y reset to 100, while X stays as it
            // was.
            if (_rectangle.Top > 1140) { // 塗りしろ
                this._rectangle.Y = 100;
            }
            base.LoadFromStream(info, orderNumber, objectIndex);
		}

		/// <summary>
		/// Swaps the coordinates so that the first pair is the top-left; for example (50,10,20,30)
		/// gives a rectangle at (20,10) of size 30×20.
		/// </summary>
		public static Rectangle GetNormalizedRectangle(int x1, int y1, int x2, int y2)
		{
			if (x2 < x1)
			{
				int tmp = x2;
				x2 = x1;
				x1 = tmp;
			}

			if (y2 < y1)
			{
				int tmp = y2;
				y2 = y1;
				y1 = tmp;
			}

			return new Rectangle(x1, y1, x2 - x1, y2 - y1);
		}
		
		public static Rectangle GetNormalizedRectangle(Point p1, Point p2)
		{
			return GetNormalizedRectangle(p1.X, p1.Y, p2.X, p2.Y);
		}

		public static Rectangle GetNormalizedRectangle(Rectangle r)
		{
			return GetNormalizedRectangle(r.X, r.Y, r.X + r.Width, r.Y + r.Height);
		}	

		/// <summary>
		/// The summary and the list are assigned by reference, so the clone and the original share
		/// them, and edits to the list show in both. The rectangle is a struct, so it is copied.
		/// The font and the character step come from the parameterless constructor.
		/// </summary>
		public override DrawObject Clone()
		{
			// Create a new block and copy the fields into it.
            DrawMedicalAction clone = new DrawMedicalAction();
            clone._workSum = this._workSum;
            clone._workList = this._workList;
            clone._rectangle = this._rectangle;
            FillDrawObjectFields(clone);
            return clone;
		}
	}
}
