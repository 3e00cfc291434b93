/*
 * Mouse down, move and up hooks taking the DrawArea and event; each does nothing until a subclass
 * overrides it.
 */
using System.Windows.Forms;

namespace DrawTools
{
	#region スーパ２コンテンツ
	public abstract class Tool
	{
		#region Methods

		public virtual void OnMouseDown(DrawArea drawArea, MouseEventArgs e)
		{
		}

		public virtual void OnMouseMove(DrawArea drawArea, MouseEventArgs e)
		{
		}

		public virtual void OnMouseUp(DrawArea drawArea, MouseEventArgs e)
		{
		}

		#endregion
	}
	#endregion
}
