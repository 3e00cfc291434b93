using System.Collections.Generic;

namespace DrawTools
{
	/// <summary>
	/// Changing state of the objects of a page: move, resize, properties. Holds the page's
	/// objects before and after the change.
	/// </summary>
	public class CommandChangeState : Command
	{
		private List<DrawObject> listBefore;
		private List<DrawObject> listAfter;
		private int activePage;

		public override int ActivePage
		{
			get { return activePage; }
		}

		// Create this command BEFORE the change
		public CommandChangeState(Pages pages)
		{
			activePage = pages.ActivePageIndex;
			listBefore = CloneList(pages[activePage].Graphics.DrawList);
		}

		// Call this function AFTER the change
		public void NewState(Pages pages)
		{
			listAfter = CloneList(pages[activePage].Graphics.DrawList);
		}

		public override void Undo(Pages pages)
		{
			ReplaceObjects(pages[activePage].Graphics, listBefore);
		}

		public override void Redo(Pages pages)
		{
			ReplaceObjects(pages[activePage].Graphics, listAfter);
		}

		private static List<DrawObject> CloneList(List<DrawObject> list)
		{
			return list.ConvertAll(o => o.Clone());
		}

		// Clones are put back, so the stored state stays as it was for the next undo or redo
		private static void ReplaceObjects(GraphicsList graphicsList, List<DrawObject> list)
		{
			graphicsList.DrawList.Clear();
			graphicsList.DrawList.AddRange(CloneList(list));
		}
	}
}
