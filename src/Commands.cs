/*
 * Each command records one drawing change so it can be undone and redone against a page
 * collection. The add command works on the page index captured when it was created and keeps its
 * own clone of the object.
 */
using System.Drawing;


namespace DrawTools
{
	#region Abstract base class
	public abstract class Command
	{
		protected Command()
		{
		}

		public abstract void Undo(Pages pages);
		public abstract void Redo(Pages pages);
		public abstract int ActivePage {get;}
	}
	#endregion Abstract base class

	#region AddCommand
	internal class CommandAdd : Command 
	{
		DrawObject drawObject;
		int activePage;

		public override int ActivePage
		{
			get {return activePage;}
		}

		public CommandAdd(DrawObject drawObject, int activePage) 
		{
			this.drawObject = drawObject.Clone();
			this.activePage = activePage;
		}

		public override void Undo(Pages pages)
		{
			// This removes index zero of that page's list, which is where Add inserts each new
			// object.
			pages[activePage].Graphics.DeleteLastAddedObject();
		}

		public override void Redo(Pages pages)
		{
			pages[activePage].Graphics.UnselectAll();
			pages[activePage].Graphics.Add(drawObject);
		}
	}
	#endregion AddCommand 
}
