using System.Collections.Generic;

namespace DrawTools
{
	/// <summary>
	/// Deleting the selected objects of the active page. Create it before
	/// GraphicsList.DeleteSelection.
	/// </summary>
	public class CommandDelete : Command
	{
		// Clones of the deleted objects with their places in the list
		private List<KeyValuePair<int, DrawObject>> deleted = new List<KeyValuePair<int, DrawObject>>();
		private int activePage;

		public override int ActivePage
		{
			get { return activePage; }
		}

		public CommandDelete(Pages pages)
		{
			activePage = pages.ActivePageIndex;
			List<DrawObject> list = pages[activePage].Graphics.DrawList;
			for (int i = 0; i < list.Count; i++)
			{
				if (list[i].Selected)
					deleted.Add(new KeyValuePair<int, DrawObject>(i, list[i].Clone()));
			}
		}

		public override void Undo(Pages pages)
		{
			pages[activePage].Graphics.UnselectAll();
			foreach (KeyValuePair<int, DrawObject> d in deleted)
				pages[activePage].Graphics.DrawList.Insert(d.Key, d.Value.Clone());
		}

		public override void Redo(Pages pages)
		{
			for (int i = deleted.Count - 1; i >= 0; i--)
				pages[activePage].Graphics.RemoveAt(deleted[i].Key);
		}
	}
}
