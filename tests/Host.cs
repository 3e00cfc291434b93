using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DocToolkit;
using DrawTools;
using FENDAZA.Common;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DrawTools.Tests
{
    /// <summary>
    /// A host form with a DrawArea joined as a program joins it, and mouse input sent to the
    /// area's own handlers.
    /// </summary>
    public class Host : IDisposable
    {
        public Form Form = new Form();
        public Panel Panel = new Panel();
        public DrawArea Area = new DrawArea();
        public DocManager Doc = new DocManager();

        public Host(MedicalActionHandler handler = null)
        {
            Form.ClientSize = new Size(815, 1145);
            Panel.Dock = DockStyle.Fill;
            Area.Size = new Size(815, 1145);
            Panel.Controls.Add(Area);
            Form.Controls.Add(Panel);
            Form.Show();
            Area.Initialize(Panel, Doc, handler, new Font("Noto Sans CJK JP", 12), Color.Blue, "yyyy/MM/dd", new Font("Noto Sans CJK JP", 12), Color.Red, "HH:mm");
        }

        public GraphicsList Graphics
        {
            get { return Area.ThePages[Area.ThePages.ActivePageIndex].Graphics; }
        }

        public static void Send(Control control, string method, int x, int y, MouseButtons button = MouseButtons.Left)
        {
            typeof(Control).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(control, new object[] { new MouseEventArgs(button, 1, x, y, 0) });
        }

        /// <summary>
        /// Press at the first point, move through the others, release at the last.
        /// </summary>
        public void Drag(params Point[] points)
        {
            Drag(Area, points);
        }

        public static void Drag(Control control, params Point[] points)
        {
            Send(control, "OnMouseDown", points[0].X, points[0].Y);
            foreach (Point p in points.Skip(1))
                Send(control, "OnMouseMove", p.X, p.Y);
            Point last = points[points.Length - 1];
            Send(control, "OnMouseUp", last.X, last.Y);
        }

        public void Draw(DrawArea.DrawToolType tool, int x1, int y1, int x2, int y2)
        {
            Area.ActiveTool = tool;
            Drag(new Point(x1, y1), new Point((x1 + x2) / 2, (y1 + y2) / 2), new Point(x2, y2));
        }

        /// <summary>
        /// Answers the next modal dialog: finds the open form with the named button, lets fill
        /// set its fields, then clicks the button.
        /// </summary>
        public static void Answer(string button, Action<Form> fill = null)
        {
            Timer timer = new Timer { Interval = 200 };
            timer.Tick += delegate
            {
                Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && Find(f, button) != null);
                if (dialog == null) return;
                timer.Dispose();
                if (fill != null) fill(dialog);
                ((Button)Find(dialog, button)).PerformClick();
            };
            timer.Start();
        }

        /// <summary>
        /// Whether anything but white is painted inside the rectangle of the picture.
        /// </summary>
        public static bool Drawn(Bitmap bmp, Rectangle r)
        {
            for (int x = r.Left; x < r.Right; x++)
                for (int y = r.Top; y < r.Bottom; y++)
                    if (bmp.GetPixel(x, y).ToArgb() != Color.White.ToArgb()) return true;
            return false;
        }

        /// <summary>
        /// The control with this name, else with this text (Mono's own dialogs name no buttons).
        /// </summary>
        public static Control Find(Control parent, string name)
        {
            foreach (Control c in parent.Controls)
            {
                Control found = c.Name == name || c.Text == name ? c : Find(c, name);
                if (found != null) return found;
            }
            return null;
        }

        public void Dispose()
        {
            Form.Dispose();
        }
    }
}
