// Stand-in for Microsoft.Ink (Tablet PC ink), written for this project.
using System.Drawing;

namespace Microsoft.Ink
{
    // How a stroke is drawn: pen colour and width in pixels.
    public class DrawingAttributes
    {
        public Color Color { get; set; } = Color.Black;

        public float Width { get; set; } = 1f;

        public DrawingAttributes Clone()
        {
            return new DrawingAttributes { Color = Color, Width = Width };
        }
    }
}
