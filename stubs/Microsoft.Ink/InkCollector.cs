// Stand-in for Microsoft.Ink (Tablet PC ink), written for this project.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Microsoft.Ink
{
    // Collects strokes from the left mouse button on a control and paints the ink on it.
    public class InkCollector : IDisposable
    {
        private Control control;
        private Ink ink = new Ink();
        private DrawingAttributes defaultDrawingAttributes = new DrawingAttributes();
        private List<Point> collecting;  // stroke being drawn, in ink space
        private bool enabled;

        public InkCollector(IntPtr handle)
        {
            control = Control.FromHandle(handle);
            control.MouseDown += ControlMouseDown;
            control.MouseMove += ControlMouseMove;
            control.MouseUp += ControlMouseUp;
            control.Paint += ControlPaint;
        }

        public event InkCollectorStrokeEventHandler Stroke;

        public Ink Ink
        {
            get { return ink; }
            set
            {
                ink = value;
                collecting = null;
            }
        }

        public bool Enabled
        {
            get { return enabled; }
            set
            {
                enabled = value;
                if (!value)
                    collecting = null;
            }
        }

        public Renderer Renderer { get; } = new Renderer();

        // Whether the left button draws ink (false: it erases, see InkOverlay).
        internal virtual bool CollectingInk
        {
            get { return true; }
        }

        // Erases at a control pixel; used when CollectingInk is false.
        internal virtual void EraseAt(Point pixel)
        {
        }

        internal void CancelStroke()
        {
            collecting = null;
        }

        internal void Invalidate()
        {
            if (control != null)
                control.Invalidate();
        }

        /// <summary>
        /// Only the left mouse button draws here, whereas the real InkCollector also takes pen and
        /// tablet input.
        /// </summary>
        private void ControlMouseDown(object sender, MouseEventArgs e)
        {
            if (!enabled || e.Button != MouseButtons.Left)
                return;
            if (CollectingInk)
                collecting = new List<Point> { Renderer.PixelToInk(e.Location) };
            else
                EraseAt(e.Location);
        }

        private void ControlMouseMove(object sender, MouseEventArgs e)
        {
            if (!enabled || (e.Button & MouseButtons.Left) == 0)
                return;
            if (CollectingInk)
            {
                if (collecting == null)
                    return;
                collecting.Add(Renderer.PixelToInk(e.Location));
                Invalidate();
            }
            else
            {
                EraseAt(e.Location);
            }
        }

        private void ControlMouseUp(object sender, MouseEventArgs e)
        {
            if (collecting == null || e.Button != MouseButtons.Left)
                return;
            Point[] points = collecting.ToArray();
            collecting = null;
            Stroke stroke = ink.CreateStroke(points);
            // Each stroke gets a copy of private default attributes, unlike the real collector,
            // whose DefaultDrawingAttributes property callers can change.
            stroke.DrawingAttributes = defaultDrawingAttributes.Clone();
            Stroke?.Invoke(this, new InkCollectorStrokeEventArgs(stroke));
            Invalidate();
        }

        private void ControlPaint(object sender, PaintEventArgs e)
        {
            foreach (Stroke s in ink.Strokes)
                Renderer.Draw(e.Graphics, s, s.DrawingAttributes);
            if (collecting != null)
                Renderer.Draw(e.Graphics, new Stroke(collecting.ToArray(), defaultDrawingAttributes), defaultDrawingAttributes);
        }

        public void Dispose()
        {
            if (control == null)
                return;
            control.MouseDown -= ControlMouseDown;
            control.MouseMove -= ControlMouseMove;
            control.MouseUp -= ControlMouseUp;
            control.Paint -= ControlPaint;
            control = null;
            collecting = null;
        }
    }
}
