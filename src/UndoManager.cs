using System.Collections.Generic;

namespace DrawTools
{
	/// <summary>
	/// Performs Undo/Redo operations
	/// </summary>
	class UndoManager
	{
		private Pages pages;						// multiple pages are handled
		private List<Command> historyList;			// the history list
		/// <summary>
		/// Index of the command Undo will revert, where -1 means nothing to undo. Commands after it
		/// can be redone.
		/// </summary>
		private int nextUndo;						// next index to use for undo

		public UndoManager(Pages pages)
		{
			this.pages = pages;

			ClearHistory();
		}

		public bool CanUndo
		{
			get 
			{
				if ((this.nextUndo < 0) || (this.nextUndo > historyList.Count-1)) 
				{
					return false;
				}
				else
					return true;
			}
		}

		public bool  CanRedo
		{
			get 
			{
				// With an empty list, nextUndo is -1, which equals Count-1, so nothing can be
				// redone.
				if (nextUndo == historyList.Count-1) 
				{
					return false;
				}
				else
					return true;
			}
		}

		/// <summary>
		/// Gets the history list of Undo/Redo commands
		/// </summary>
		public List<Command> HistoryList
		{
			get { return historyList; }
		}

		/// <summary>
		/// Gets the next index that will be used for undo
		/// </summary>
		public int NextUndo
		{
			get { return nextUndo; }
		}

		public void ClearHistory()
		{
			if (historyList != null)
			{
				foreach (Command cmd in historyList)
				{
					// Ink commands are cleared before the list is dropped.
					if (cmd is CommandChangeInk)
						((CommandChangeInk)cmd).Clear();
				}
			}
			this.historyList = new List<Command>();
			this.nextUndo = -1;
		}

		public void AddCommandToHistory(Command command)
		{
			// if in the middle of the list somewhere
			// we should get rid of the part of the list
			// after nextUndo
			TrimHistoryList();
			// add the new command to the end of the list
			// and update nextUndo to point to it
			this.historyList.Add(command);
			// Example: with five commands and nextUndo 2, the trim drops indices 3 and 4. The new
			// command lands at 3 and nextUndo becomes 3.
			this.nextUndo++;
		}

		public void Undo()
		{
			if (!CanUndo)
				return;

			Command command = this.historyList[this.nextUndo];

			// Commands are dispatched by type. A type not listed here is not run, yet nextUndo
			// still moves.
			if (command as CommandAdd != null)
			{
				if (command.ActivePage != pages.ActivePageIndex)
					pages.SetActivePage(command.ActivePage);
				command.Undo(pages);
			}

			if (command as CommandAddPage != null)
			{
				// Activates the page before the command's page, then undoes.
				pages.SetActivePage(command.ActivePage - 1);
				command.Undo(pages);
			}

			if (command as CommandChangeInk!= null)
			{
				command.Undo(pages);
			}

			if (command as CommandChangeState != null)
			{
				command.Undo(pages);
			}

			if (command as CommandDelete != null)
			{
				command.Undo(pages);
			}

			if (command as CommandDeleteAll != null)
			{
				command.Undo(pages);
			}

			if (command as CommandDeletePage != null)
			{
				command.Undo(pages);
				// After the undo, the command's page becomes active again.
				pages.SetActivePage(command.ActivePage);
			}

			this.nextUndo--;
		}

		public void Redo()
		{
			if (!CanRedo)
				return;

			Command command = this.historyList[this.nextUndo+1];

			if (command as CommandAdd != null)
			{
				command.Redo(pages);
				if (command.ActivePage != pages.ActivePageIndex)
					pages.SetActivePage(command.ActivePage);
			}

			if (command as CommandAddPage != null)
			{
				command.Redo(pages);
				pages.SetActivePage(command.ActivePage);
			}

			if (command as CommandDeletePage != null)
			{
				// Mirror of undoing a page add: the preceding page is activated before the redo.
				pages.SetActivePage(command.ActivePage - 1);
				command.Redo(pages);
			}

			if (command as CommandChangeInk != null)
			{
				command.Redo(pages);
			}

			if (command as CommandChangeState != null)
			{
				command.Redo(pages);
			}

			if (command as CommandDelete != null)
			{
				command.Redo(pages);
			}

			if (command as CommandDeleteAll != null)
			{
				command.Redo(pages);
			}

			this.nextUndo++;
		}

		private void TrimHistoryList()
		{
			if (this.historyList.Count==0)
				return;

			// No need to trim if nextUndo is the last command
			if (this.nextUndo==this.historyList.Count-1)
				return;

			for(int i=this.historyList.Count-1; i>this.nextUndo; i--)
				this.historyList.RemoveAt(i);
		}
	}
}
