/*
 * Draws a signature as a bitmap stretched into the object's normalized rectangle, or draws the
 * inherited frame while there is no bitmap. GetSign shows a modal dialog with an ink panel. On OK
 * the strokes are rendered to a GIF and copied into a new bitmap that replaces the old one, and
 * the drawing area is marked dirty and repainted. The object owns its bitmap: Clone makes its own
 * copy and Dispose releases it.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Microsoft.Ink;

namespace DrawTools
{
	/// <summary>
	/// Signature graphic object: a frame until the signature is written in GetSign
	/// </summary>
	public class DrawSign : DrawRectangle, IDisposable
	{
		private Bitmap sign;

		private const string entrySign = "Sign";

		public DrawSign(int x, int y)
			: base(x, y, 1, 1, LastUsedColor, Color.White, false, LastUsedPenWidth)
		{
		}

		public override DrawObject Clone()
		{
			DrawSign drawSign = new DrawSign(Rectangle.X, Rectangle.Y);
			drawSign.Rectangle = Rectangle;
			// A separate copy lets either object be disposed without breaking the other's picture.
			if (sign != null)
				drawSign.sign = new Bitmap(sign);
			FillDrawObjectFields(drawSign);
			return drawSign;
		}

		public override void Draw(Graphics g, bool isPrint = false)
		{
			if (sign == null)
				base.Draw(g, isPrint);
			else
				g.DrawImage(sign, GetNormalizedRectangle(Rectangle));
		}

		/// <summary>
		/// Opens a dialog in which the signature is written with the mouse; OK keeps it as the
		/// picture of this object, Cancel changes nothing.
		/// </summary>
		public void GetSign(DrawArea parent)
		{
			using (Form form = new Form())
			using (Panel panel = new Panel())
			using (Button ok = new Button())
			using (Button cancel = new Button())
			{
				form.Text = "サイン";
				form.ClientSize = new Size(420, 250);
				form.FormBorderStyle = FormBorderStyle.FixedDialog;
				form.StartPosition = FormStartPosition.CenterParent;
				panel.Bounds = new Rectangle(10, 10, 400, 190);
				panel.BackColor = Color.White;
				panel.BorderStyle = BorderStyle.FixedSingle;
				ok.Name = "btnOK";
				ok.Text = "OK";
				ok.DialogResult = DialogResult.OK;
				ok.Location = new Point(240, 212);
				cancel.Name = "btnCancel";
				cancel.Text = "キャンセル";
				cancel.DialogResult = DialogResult.Cancel;
				cancel.Location = new Point(330, 212);
				form.Controls.AddRange(new Control[] { panel, ok, cancel });
				form.AcceptButton = ok;
				form.CancelButton = cancel;

				// Reading panel.Handle creates the panel's window, so the ink overlay can attach
				// to it before the dialog is shown.
				using (InkOverlay overlay = new InkOverlay(panel.Handle))
				{
					overlay.Enabled = true;
					// On Cancel the method returns before the old bitmap is touched and before the
					// area is marked dirty.
					if (form.ShowDialog(parent) != DialogResult.OK)
						return;

					using (MemoryStream ms = new MemoryStream(overlay.Ink.Save(PersistenceFormat.Gif, CompressionMode.Maximum)))
					using (Image gif = Image.FromStream(ms))
					{
						if (sign != null)
							sign.Dispose();
						// Image.FromStream needs its stream for the life of the image, so the
						// picture is copied into a Bitmap that stays valid after the stream and
						// the GIF are disposed.
						sign = new Bitmap(gif);
					}
				}
			}
			// Reached only after OK, once the new bitmap is in place.
			parent.SetDirty();
			parent.Refresh();
		}

		public void Dispose()
		{
			if (sign != null)
				sign.Dispose();
			// Clearing the field makes a second call harmless and makes Draw fall back to the
			// frame.
			sign = null;
		}

		public override void SaveToStream(SerializationInfo info, int orderNumber, int objectIndex)
		{
			info.AddValue(string.Format(CultureInfo.InvariantCulture, "{0}{1}-{2}", entrySign, orderNumber, objectIndex), sign);
			base.SaveToStream(info, orderNumber, objectIndex);
		}

		public override void LoadFromStream(SerializationInfo info, int orderNumber, int objectIndex)
		{
			sign = (Bitmap)info.GetValue(string.Format(CultureInfo.InvariantCulture, "{0}{1}-{2}", entrySign, orderNumber, objectIndex), typeof(Bitmap));
			base.LoadFromStream(info, orderNumber, objectIndex);
		}
	}
}
