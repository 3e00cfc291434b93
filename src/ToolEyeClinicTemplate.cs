using System.Windows.Forms;
using FENDAZA.AppAdapter;

namespace DrawTools
{
	// Places the host's eye-clinic template text as a rich text note, the way the staff stamp
	// places its preset text.
	internal class ToolEyeClinicTemplate : ToolRichText
	{
		public override void OnMouseDown(DrawArea drawArea, MouseEventArgs e)
		{
		}

		public override void OnMouseMove(DrawArea drawArea, MouseEventArgs e)
		{
			drawArea.Cursor = Cursor;
		}

		// The host may open a dialog, so the text is asked for on release and then placed there.
		public override void OnMouseUp(DrawArea drawArea, MouseEventArgs e)
		{
			Text = (string)Adapter.Request(AdapterEventArgs.AdapterType.EyeClinicTemplate, drawArea.No);
			base.OnMouseDown(drawArea, e);
			base.OnMouseUp(drawArea, e);
		}
	}
}
