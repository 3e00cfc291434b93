using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Runtime.Serialization;
using System.Windows.Forms;

namespace DrawTools
{
	/// <summary>
	/// Rich text note: the RTF text drawn with each run's font and colour, wrapped to the width of
	/// its rectangle
	/// </summary>
	public class DrawRichText : DrawRectangle
	{
		private string rtf = string.Empty;
		// Runs of the text read from the RTF, kept until the RTF changes
		private List<(string Text, Font Font, Color Color)> runs;

		private const string entryRtf = "Rtf";

		public DrawRichText(int x, int y)
			: base(x, y, 1, 1, LastUsedColor, Color.White, false, LastUsedPenWidth)
		{
		}

		public string Rtf
		{
			get { return rtf; }
			set
			{
				rtf = value;
				runs = null;
			}
		}

		public override DrawObject Clone()
		{
			DrawRichText drawRichText = new DrawRichText(Rectangle.X, Rectangle.Y);
			drawRichText.Rectangle = Rectangle;
			drawRichText.Rtf = rtf;
			FillDrawObjectFields(drawRichText);
			return drawRichText;
		}

		/// <summary>
		/// Without text yet, only the frame being dragged is drawn.
		/// </summary>
		public override void Draw(Graphics g, bool isPrint = false)
		{
			if (GetRuns().Count == 0)
				base.Draw(g, isPrint);
			else
				Layout(g, GetNormalizedRectangle(Rectangle).Width, true);
		}

		/// <summary>
		/// Size of the text laid out at the given width.
		/// </summary>
		public SizeF Measuring(Graphics g, int width)
		{
			return Layout(g, width, false);
		}

		/// <summary>
		/// Lays the text out character by character, wrapping before a character that would pass
		/// the width; draws it when draw is true. Returns the size taken.
		/// </summary>
		private SizeF Layout(Graphics g, int width, bool draw)
		{
			float x = 0, y = 0, lineHeight = 0, maxWidth = 0;
			Rectangle r = GetNormalizedRectangle(Rectangle);

			using (StringFormat format = new StringFormat(StringFormat.GenericTypographic))
			{
				format.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
				foreach (var run in GetRuns())
				{
					float height = run.Font.GetHeight(g);
					using (SolidBrush brush = new SolidBrush(run.Color))
					{
						foreach (char c in run.Text)
						{
							if (c == '\n')
							{
								y += Math.Max(lineHeight, height);
								x = 0;
								lineHeight = 0;
								continue;
							}
							float w = g.MeasureString(c.ToString(), run.Font, PointF.Empty, format).Width;
							if (x > 0 && x + w > width)
							{
								y += lineHeight;
								x = 0;
							}
							if (draw)
								g.DrawString(c.ToString(), run.Font, brush, r.X + x, r.Y + y, format);
							x += w;
							lineHeight = Math.Max(lineHeight, height);
							maxWidth = Math.Max(maxWidth, x);
						}
					}
				}
			}
			return new SizeF((float)Math.Ceiling(maxWidth), (float)Math.Ceiling(y + lineHeight));
		}

		/// <summary>
		/// Reads the runs of equal font and colour from the RTF through a RichTextBox.
		/// </summary>
		private List<(string Text, Font Font, Color Color)> GetRuns()
		{
			if (runs != null)
				return runs;

			runs = new List<(string Text, Font Font, Color Color)>();
			if (string.IsNullOrEmpty(rtf))
				return runs;

			using (RichTextBox box = new RichTextBox())
			{
				box.Rtf = rtf;
				string text = box.Text;
				for (int i = 0; i < text.Length; i++)
				{
					box.Select(i, 1);
					Font font = box.SelectionFont ?? box.Font;
					Color color = box.SelectionColor;
					if (runs.Count > 0 && runs[runs.Count - 1].Font.Equals(font) && runs[runs.Count - 1].Color == color)
						runs[runs.Count - 1] = (runs[runs.Count - 1].Text + text[i], font, color);
					else
						runs.Add((text[i].ToString(), font, color));
				}
			}
			return runs;
		}

		public override void SaveToStream(SerializationInfo info, int orderNumber, int objectIndex)
		{
			info.AddValue(string.Format(CultureInfo.InvariantCulture, "{0}{1}-{2}", entryRtf, orderNumber, objectIndex), rtf);
			base.SaveToStream(info, orderNumber, objectIndex);
		}

		public override void LoadFromStream(SerializationInfo info, int orderNumber, int objectIndex)
		{
			Rtf = info.GetString(string.Format(CultureInfo.InvariantCulture, "{0}{1}-{2}", entryRtf, orderNumber, objectIndex));
			base.LoadFromStream(info, orderNumber, objectIndex);
		}
	}
}
