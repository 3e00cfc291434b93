/*
 * Places a picture on the active page: mouse down adds an empty DrawImage at the clicked point,
 * dragging with the left button moves handle 5 of that object, and mouse up loads its bitmap. The
 * ImageType given at construction picks the source: a file dialog for Extra, or a path from
 * Adapter for Schema and Patient. When no image can be loaded, the placeholder is removed again.
 * Move and up both treat Graphics[0] of the active page as the object added on mouse down.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using FENDAZA.AppAdapter;

namespace DrawTools
{
	#region スーパ２コンテンツ
	internal class ToolImage : ToolObject
	{
		public enum ImageType { Extra, Patient, Schema }
		ImageType _type;
		public ImageType Type
		{
			get { return _type; }
		}

		public ToolImage(ImageType type)
		{
			Cursor = new System.Windows.Forms.Cursor(GetType(), "Rectangle.cur");
			_type = type;
		}

		public override void OnMouseDown(DrawArea drawArea, MouseEventArgs e)
		{
			// Maps the window point back to drawing coordinates before placing the object.
			Point p = drawArea.BackTrackMouse(new Point(e.X, e.Y));
			AddNewObject(drawArea, new DrawImage(p.X, p.Y));
		}

		public override void OnMouseMove(DrawArea drawArea, MouseEventArgs e)
		{
			drawArea.Cursor = Cursor;

			if (e.Button == MouseButtons.Left)
			{
				int pageIdx = drawArea.ThePages.ActivePageIndex;
				Point p = drawArea.BackTrackMouse(new Point(e.X, e.Y));
				drawArea.ThePages[pageIdx].Graphics[0].MoveHandleTo(p, 5);
				drawArea.Refresh();
			}
		}

		public override void OnMouseUp(DrawArea drawArea, MouseEventArgs e)
		{
			// The Extra branch asks the user; the other two ask Adapter with this area's No and
			// treat a null reply like a cancel.
			if (this._type == ImageType.Extra)
			{
				OpenFileDialog openFileDialog = new OpenFileDialog();
				openFileDialog.Title = "挿入するイメージを選択してください";
				openFileDialog.Filter = "JPEG (*.jpg)|*.jpg|Bitmap (*.bmp)|*.bmp|Fireworks (*.png)|*.png|GIF (*.gif)|*.gif|Icon (*.ico)|*.ico|すべてのファイル|*.*";
				openFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
				if (openFileDialog.ShowDialog() == DialogResult.OK)
				{
					int pageIdx = drawArea.ThePages.ActivePageIndex;
					try
					{
						((DrawImage)drawArea.ThePages[pageIdx].Graphics[0]).TheImage = (Bitmap)Image.FromFile(openFileDialog.FileName);
						drawArea.SetDirty();
					}
					catch (OutOfMemoryException)
					{
						// Image.FromFile throws this for a file that is no picture; it is handled
						// like a cancel.
						drawArea.ThePages[pageIdx].Graphics.RemoveAt(0);
					}
				}
				else
				{
					int pageIdx = drawArea.ThePages.ActivePageIndex;
					drawArea.ThePages[pageIdx].Graphics.RemoveAt(0);
				}
				// Reached after either outcome of the dialog.
				openFileDialog.Dispose();
			}
			else if (this._type == ImageType.Schema)
			{
				string url = (string)Adapter.Request(AdapterEventArgs.AdapterType.SchemaPath, drawArea.No);
				if (url != null)
				{
					int pageIdx = drawArea.ThePages.ActivePageIndex;
					try
					{
						((DrawImage)drawArea.ThePages[pageIdx].Graphics[0]).TheImage = (Bitmap)Image.FromFile(url);
						drawArea.SetDirty();
					}
					catch (OutOfMemoryException)
					{
						drawArea.ThePages[pageIdx].Graphics.RemoveAt(0);
					}
				}
				else
				{
					int pageIdx = drawArea.ThePages.ActivePageIndex;
					drawArea.ThePages[pageIdx].Graphics.RemoveAt(0);
				}
			}
			else
			{
				string url = (string)Adapter.Request(AdapterEventArgs.AdapterType.PatientPath, drawArea.No);
				if (url != null)
				{
					int pageIdx = drawArea.ThePages.ActivePageIndex;
					try
					{
						((DrawImage)drawArea.ThePages[pageIdx].Graphics[0]).TheImage = (Bitmap)Image.FromFile(url);
						drawArea.SetDirty();
					}
					catch (OutOfMemoryException)
					{
						drawArea.ThePages[pageIdx].Graphics.RemoveAt(0);
					}
				}
				else
				{
					int pageIdx = drawArea.ThePages.ActivePageIndex;
					drawArea.ThePages[pageIdx].Graphics.RemoveAt(0);
				}
			}

			// Runs after the image is set or the placeholder removed.
			base.OnMouseUp(drawArea, e);
		}
	}
	#endregion
}
