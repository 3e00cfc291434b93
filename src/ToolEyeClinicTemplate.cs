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
			Text = (string)Adapter.Request(AdapterEventArgs.AdapterType.EyeClinicTemplate, drawArea.No);
			base.OnMouseDown(drawArea, e);
		}
	}
}
