/*
 * Undoes and redoes clearing the active page, working from clones of every object taken before the
 * clear.
 */
using System.Collections.Generic;

namespace DrawTools
{
	/// <summary>
	/// Deleting all objects of the active page. Create it before GraphicsList.Clear.
	/// </summary>
	public class CommandDeleteAll : Command
	{
		private List<DrawObject> cloneList;
		private int activePage;

		public override int ActivePage
		{
			get { return activePage; }
		}

		public CommandDeleteAll(Pages pages)
		{
			activePage = pages.ActivePageIndex;
			cloneList = pages[activePage].Graphics.DrawList.ConvertAll(o => o.Clone());
		}

		public override void Undo(Pages pages)
		{
			// After a Clear the list is empty, so appending restores the original order; fresh
			// clones keep the stored list usable for later redos.
			pages[activePage].Graphics.DrawList.AddRange(cloneList.ConvertAll(o => o.Clone()));
		}

		public override void Redo(Pages pages)
		{
			pages[activePage].Graphics.Clear();
		}
	}
}
