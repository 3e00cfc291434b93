// Stand-in for Microsoft.Ink (Tablet PC ink), written for this project.
// Enums, event arguments and delegates used by the project.
using System;

namespace Microsoft.Ink
{
    public enum PersistenceFormat { Base64InkSerializedFormat, Gif }

    public enum CompressionMode { Maximum }

    public enum InkOverlayEditingMode { Ink, Delete }

    public enum InkOverlayEraserMode { StrokeErase, PointErase }

    public class InkCollectorStrokeEventArgs : EventArgs
    {
        internal InkCollectorStrokeEventArgs(Stroke stroke)
        {
            Stroke = stroke;
        }

        public Stroke Stroke { get; }
    }

    public delegate void InkCollectorStrokeEventHandler(object sender, InkCollectorStrokeEventArgs e);

    public delegate void InkOverlayStrokesDeletedEventHandler(object sender, EventArgs e);
}
