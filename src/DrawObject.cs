using System;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Runtime.Serialization;
using System.Windows.Forms;

namespace DrawTools
{
	/// <summary>
	/// Base class for all draw objects
	/// </summary>
	public abstract class DrawObject
	{
		#region Fields
		// Object properties
		private bool selected;
		private bool firstSelected;
		private Color color;
		private int penWidth;
		private bool dirty;

		// Last used property values (may be kept in the Registry)
		private static Color lastUsedColor = Color.Black;
		private static int lastUsedPenWidth = 1;

		// Entry names for serialization
		private const string entryColor = "Color";
		private const string entryPenWidth = "PenWidth";
		#endregion

		#region Properties
		public bool Selected
		{
			get { return selected; }
			set { selected = value; }
		}

		/// <summary>
		/// The base object of the align commands: the first one selected.
		/// </summary>
		public bool FirstSelected
		{
			get { return firstSelected; }
			set { firstSelected = value; }
		}

		public Color Color
		{
			get { return color; }
			set { color = value; }
		}

		public int PenWidth
		{
			get { return penWidth; }
			set { penWidth = value; }
		}

		public bool Dirty
		{
			get { return dirty; }
			set { dirty = value; }
		}

		public static Color LastUsedColor
		{
			get { return lastUsedColor; }
			set { lastUsedColor = value; }
		}

		public static int LastUsedPenWidth
		{
			get { return lastUsedPenWidth; }
			set { lastUsedPenWidth = value; }
		}

		/// <summary>
		/// Bounds of the object. The align commands set it to move the object.
		/// </summary>
		public virtual Rectangle Rectangle
		{
			get { return Rectangle.Empty; }
			set { }
		}
		#endregion

		#region Virtual Functions
		public abstract DrawObject Clone();

		public virtual void Draw(Graphics g, bool isPrint = false)
		{
		}

		public virtual int HandleCount
		{
			get { return 0; }
		}

		public virtual Point GetHandle(int handleNumber)
		{
			return new Point(0, 0);
		}

		public virtual Rectangle GetHandleRectangle(int handleNumber)
		{
			Point point = GetHandle(handleNumber);
			return new Rectangle(point.X - 3, point.Y - 3, 7, 7);
		}

		/// <summary>
		/// Draws the handles of a selected object.
		/// </summary>
		public virtual void DrawTracker(Graphics g)
		{
			if (!Selected)
				return;

			using (SolidBrush brush = new SolidBrush(Color.Black))
			{
				for (int i = 1; i <= HandleCount; i++)
				{
					g.FillRectangle(brush, GetHandleRectangle(i));
				}
			}
		}

		/// <summary>
		/// Hit test: -1 no hit, 0 hit anywhere, > 0 handle number. The handles of a selected
		/// object are tested first.
		/// </summary>
		public virtual int HitTest(Point point)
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

		protected virtual bool PointInObject(Point point)
		{
			return false;
		}

		public virtual Cursor GetHandleCursor(int handleNumber)
		{
			return Cursors.Default;
		}

		public virtual bool IntersectsWith(Rectangle rectangle)
		{
			return false;
		}

		public virtual void Move(int deltaX, int deltaY)
		{
		}

		public virtual void MoveHandleTo(Point point, int handleNumber)
		{
		}

		public virtual void Dump()
		{
			Trace.WriteLine(this.GetType().Name);
			Trace.WriteLine("Selected = " + selected.ToString(CultureInfo.InvariantCulture));
		}

		/// <summary>
		/// Normalizes the object after creating or resizing.
		/// </summary>
		public virtual void Normalize()
		{
		}

		public virtual void SaveToStream(SerializationInfo info, int orderNumber, int objectIndex)
		{
			info.AddValue(string.Format(CultureInfo.InvariantCulture, "{0}{1}-{2}", entryColor, orderNumber, objectIndex), color.ToArgb());
			info.AddValue(string.Format(CultureInfo.InvariantCulture, "{0}{1}-{2}", entryPenWidth, orderNumber, objectIndex), penWidth);
		}

		public virtual void LoadFromStream(SerializationInfo info, int orderNumber, int objectIndex)
		{
			color = Color.FromArgb(info.GetInt32(string.Format(CultureInfo.InvariantCulture, "{0}{1}-{2}", entryColor, orderNumber, objectIndex)));
			penWidth = info.GetInt32(string.Format(CultureInfo.InvariantCulture, "{0}{1}-{2}", entryPenWidth, orderNumber, objectIndex));
		}
		#endregion

		#region Other functions
		/// <summary>
		/// Takes the last used colour and pen width.
		/// </summary>
		protected void Initialize()
		{
			color = lastUsedColor;
			penWidth = lastUsedPenWidth;
		}

		/// <summary>
		/// Copies the fields of this class to the clone.
		/// </summary>
		protected void FillDrawObjectFields(DrawObject drawObject)
		{
			drawObject.selected = this.selected;
			drawObject.firstSelected = this.firstSelected;
			drawObject.color = this.color;
			drawObject.penWidth = this.penWidth;
		}
		#endregion
	}
}
