// Stand-in for Microsoft.Ink (Tablet PC ink), written for this project.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Text;

namespace Microsoft.Ink
{
    // A set of strokes that can be copied, saved and loaded.
    public class Ink : IDisposable
    {
        public Strokes Strokes { get; } = new Strokes();

        public Stroke CreateStroke(Point[] points)
        {
            Stroke stroke = new Stroke(points, new DrawingAttributes());
            Strokes.Items.Add(stroke);
            return stroke;
        }

        public void DeleteStrokes()
        {
            Strokes.Items.Clear();
        }

        public Ink Clone()
        {
            Ink copy = new Ink();
            foreach (Stroke s in Strokes)
                copy.Strokes.Items.Add(new Stroke(s.Points, s.DrawingAttributes.Clone()));
            return copy;
        }

        /// <summary>
        /// Unlike Microsoft.Ink, which writes Ink Serialized Format and applies the compression
        /// mode, this stub ignores the mode and writes its own text format, which only this stub's
        /// Load reads.
        /// </summary>
        public byte[] Save(PersistenceFormat format, CompressionMode mode)
        {
            // The real Gif format embeds the ink in the picture so it can be loaded again, while
            // here it is only a picture of the strokes.
            if (format == PersistenceFormat.Gif)
                return SaveGif();

            // Own text format, one line a stroke: "AARRGGBB width x,y x,y ...".
            StringBuilder text = new StringBuilder();
            foreach (Stroke s in Strokes)
            {
                text.Append(s.DrawingAttributes.Color.ToArgb().ToString("X8", CultureInfo.InvariantCulture));
                text.Append(' ').Append(s.DrawingAttributes.Width.ToString("R", CultureInfo.InvariantCulture));
                foreach (Point p in s.Points)
                {
                    text.Append(' ').Append(p.X.ToString(CultureInfo.InvariantCulture));
                    text.Append(',').Append(p.Y.ToString(CultureInfo.InvariantCulture));
                }
                text.Append('\n');
            }
            string base64 = Convert.ToBase64String(Encoding.UTF8.GetBytes(text.ToString()));
            return Encoding.ASCII.GetBytes(base64);
        }

        // Loads bytes made by Save(Base64InkSerializedFormat, ...), replacing the current strokes.
        public void Load(byte[] data)
        {
            string base64 = Encoding.ASCII.GetString(data).Trim().TrimEnd('\0');
            string text = Encoding.UTF8.GetString(Convert.FromBase64String(base64));

            // The real Load accepts only an empty Ink object, whereas this stub clears the
            // existing strokes instead.
            Strokes.Items.Clear();
            foreach (string line in text.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] parts = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                DrawingAttributes da = new DrawingAttributes();
                da.Color = Color.FromArgb(int.Parse(parts[0], NumberStyles.HexNumber, CultureInfo.InvariantCulture));
                da.Width = float.Parse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture);
                Point[] points = new Point[parts.Length - 2];
                for (int i = 2; i < parts.Length; i++)
                {
                    string[] xy = parts[i].Split(',');
                    points[i - 2] = new Point(
                        int.Parse(xy[0], NumberStyles.Integer, CultureInfo.InvariantCulture),
                        int.Parse(xy[1], NumberStyles.Integer, CultureInfo.InvariantCulture));
                }
                Strokes.Items.Add(new Stroke(points, da));
            }
        }

        // Draws the strokes on a white bitmap just covering them and returns it as GIF bytes.
        private byte[] SaveGif()
        {
            int minX = int.MaxValue, minY = int.MaxValue, maxX = int.MinValue, maxY = int.MinValue;
            float maxWidth = 1f;
            foreach (Stroke s in Strokes)
            {
                maxWidth = Math.Max(maxWidth, s.DrawingAttributes.Width);
                foreach (Point p in s.Points)
                {
                    minX = Math.Min(minX, p.X);
                    minY = Math.Min(minY, p.Y);
                    maxX = Math.Max(maxX, p.X);
                    maxY = Math.Max(maxY, p.Y);
                }
            }

            int width = 1, height = 1, dx = 0, dy = 0;
            if (minX <= maxX)
            {
                int margin = (int)Math.Ceiling(maxWidth / 2) + 3;
                width = maxX - minX + 1 + 2 * margin;
                height = maxY - minY + 1 + 2 * margin;
                dx = margin - minX;
                dy = margin - minY;
            }

            using (Bitmap bitmap = new Bitmap(width, height))
            using (MemoryStream stream = new MemoryStream())
            {
                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    g.Clear(Color.White);
                    g.SmoothingMode = SmoothingMode.AntiAlias;
                    Renderer renderer = new Renderer();
                    foreach (Stroke s in Strokes)
                    {
                        Point[] moved = s.GetPoints();
                        for (int i = 0; i < moved.Length; i++)
                            moved[i].Offset(dx, dy);
                        renderer.Draw(g, new Stroke(moved, s.DrawingAttributes), s.DrawingAttributes);
                    }
                }
                bitmap.Save(stream, ImageFormat.Gif);
                return stream.ToArray();
            }
        }

        public void Dispose()
        {
            Strokes.Items.Clear();
        }
    }
}
