using System;
using System.Drawing;
using System.Globalization;
using System.Runtime.Serialization;

namespace DrawTools
{
	/// <summary>
	/// Picture graphic object: the picture drawn in its rectangle
	/// </summary>
	public class DrawImage : DrawRectangle, IDisposable
	{
		private Bitmap image;

		private const string entryImage = "Image";

		public DrawImage(int x, int y)
			: base(x, y, 1, 1, LastUsedColor, Color.White, false, LastUsedPenWidth)
		{
		}

		public Bitmap TheImage
		{
			get { return image; }
			set { image = value; }
		}

		/// <summary>
		/// The clone gets its own copy of the picture, since GraphicsList.Clear disposes it.
		/// </summary>
		public override DrawObject Clone()
		{
			DrawImage drawImage = new DrawImage(Rectangle.X, Rectangle.Y);
			drawImage.Rectangle = Rectangle;
			if (image != null)
				drawImage.image = new Bitmap(image);
			FillDrawObjectFields(drawImage);
			return drawImage;
		}

		/// <summary>
		/// Without a picture yet, only the frame being dragged is drawn.
		/// </summary>
		public override void Draw(Graphics g, bool isPrint = false)
		{
			if (image == null)
				base.Draw(g, isPrint);
			else
				g.DrawImage(image, GetNormalizedRectangle(Rectangle));
		}

		public void Dispose()
		{
			if (image != null)
				image.Dispose();
			image = null;
		}

		public override void SaveToStream(SerializationInfo info, int orderNumber, int objectIndex)
		{
			info.AddValue(string.Format(CultureInfo.InvariantCulture, "{0}{1}-{2}", entryImage, orderNumber, objectIndex), image);
			base.SaveToStream(info, orderNumber, objectIndex);
		}

		public override void LoadFromStream(SerializationInfo info, int orderNumber, int objectIndex)
		{
			image = (Bitmap)info.GetValue(string.Format(CultureInfo.InvariantCulture, "{0}{1}-{2}", entryImage, orderNumber, objectIndex), typeof(Bitmap));
			base.LoadFromStream(info, orderNumber, objectIndex);
		}
	}
}
