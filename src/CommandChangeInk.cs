using Microsoft.Ink;

namespace DrawTools
{
	/// <summary>
	/// Changing the ink of a page (an erase). Holds the ink before and after.
	/// </summary>
	public class CommandChangeInk : Command
	{
		private Ink inkBefore;
		private Ink inkAfter;
		private int activePage;
		private DrawArea drawArea;

		public override int ActivePage
		{
			get { return activePage; }
		}

		public CommandChangeInk(Ink before, Ink after, DrawArea drawArea)
		{
			inkBefore = before;
			inkAfter = after;
			this.drawArea = drawArea;
			activePage = drawArea.ThePages.ActivePageIndex;
		}

		public override void Undo(Pages pages)
		{
			SetInk(pages, inkBefore);
		}

		public override void Redo(Pages pages)
		{
			SetInk(pages, inkAfter);
		}

		// The overlay shows the new ink only when the page is the active one
		private void SetInk(Pages pages, Ink ink)
		{
			pages[activePage].Ink = ink.Clone();
			if (activePage == pages.ActivePageIndex)
				drawArea.LoadInk();
		}

		public void Clear()
		{
			inkBefore.Dispose();
			inkAfter.Dispose();
		}
	}
}
