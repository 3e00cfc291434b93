/*
 * Erases ink on the active page and records each press-to-release gesture as a single undoable
 * step. It does this by snapshotting the page's ink on mouse down and pairing that snapshot with
 * the ink present on mouse up.
 */
using System.Windows.Forms;
using System.Drawing;
using Microsoft.Ink;

namespace DrawTools
{
    class ToolEraser : ToolObject
    {
        private EraserTypeEnum _EraserType;
        private Ink inkBefore = null;

        public ToolEraser(EraserTypeEnum eraserType)
            : base()
        {
            _EraserType = eraserType;
            Cursor = new Cursor(this.GetType(), "Eraser.cur");
        }

        public override void OnMouseDown(DrawArea drawArea, MouseEventArgs e)
        {
            inkBefore = drawArea.ActivePageInk.Clone();
        }

        public override void OnMouseUp(DrawArea drawArea, MouseEventArgs e)
        {
            // A mouse up without a preceding mouse down on this tool finds no snapshot and records
            // nothing. Clearing the snapshot afterwards prevents a second release from recording
            // again.
            if (inkBefore != null)      
                drawArea.AddCommandToHistory(new CommandChangeInk(inkBefore, drawArea.ActivePageInk.Clone(), drawArea));
            inkBefore = null;
        }

        public enum EraserTypeEnum
        {
            Stroke,
            Point,
        }
    }
}
