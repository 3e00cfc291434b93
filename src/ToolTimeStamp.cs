using System;
using System.Drawing;
using System.Windows.Forms;

namespace DrawTools
{
	// Places a time stamp of now at the click, in the area's time stamp font, colour and format.
	internal class ToolTimeStamp : ToolObject
	{
		public ToolTimeStamp()
		{
			Cursor = new Cursor(GetType(), "Rectangle.cur");
		}

		public override void OnMouseDown(DrawArea drawArea, MouseEventArgs e)
		{
			Point p = drawArea.BackTrackMouse(new Point(e.X, e.Y));
			AddNewObject(drawArea, CreateStamp(drawArea, p, DateTime.Now.ToString()));
		}

		public override void OnMouseMove(DrawArea drawArea, MouseEventArgs e)
		{
			drawArea.Cursor = Cursor;
		}

		protected virtual DrawTimeStamp CreateStamp(DrawArea drawArea, Point p, string now)
		{
			return new DrawTimeStamp(p.X, p.Y, now, drawArea.TimeStampFont, drawArea.TimeStampForeColor, drawArea.TimeStampFormat);
		}
	}

	// Places a date stamp of today at the click, in the area's date stamp font, colour and format.
	internal class ToolDateStamp : ToolTimeStamp
	{
		protected override DrawTimeStamp CreateStamp(DrawArea drawArea, Point p, string now)
		{
			return new DrawDateStamp(p.X, p.Y, now, drawArea.DateStampFont, drawArea.DateStampForeColor, drawArea.DateStampFormat);
		}
	}
}
