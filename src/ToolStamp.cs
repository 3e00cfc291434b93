using System.Drawing;
using System.Windows.Forms;
using FENDAZA.AppAdapter;

namespace DrawTools
{
	// Places the host's stamp picture at the click, at its own size; nothing when the host
	// answers null.
	internal class ToolStamp : ToolObject
	{
		public ToolStamp()
		{
			Cursor = new Cursor(GetType(), "Rectangle.cur");
		}

		public override void OnMouseMove(DrawArea drawArea, MouseEventArgs e)
		{
			drawArea.Cursor = Cursor;
		}

		// The host may open a dialog, so the picture is asked for on release, as ToolImage does.
		public override void OnMouseUp(DrawArea drawArea, MouseEventArgs e)
		{
			string url = (string)Adapter.Request(AdapterEventArgs.AdapterType.StampPath, drawArea.No);
			if (url != null)
			{
				Point p = drawArea.BackTrackMouse(new Point(e.X, e.Y));
				DrawImage stamp = new DrawImage(p.X, p.Y);
				try
				{
					stamp.TheImage = (Bitmap)Image.FromFile(url);
					stamp.Rectangle = new Rectangle(p.X, p.Y, stamp.TheImage.Width, stamp.TheImage.Height);
					AddNewObject(drawArea, stamp);
				}
				catch (System.OutOfMemoryException)
				{
					// A file that is no picture places nothing, as a null answer does.
				}
			}
			base.OnMouseUp(drawArea, e);
		}
	}
}
