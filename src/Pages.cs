/*
 * Keeps a DrawArea's pages in order and tracks which one is active. Every change to the list
 * renumbers the pages so that PageNumber matches their position. Switching the active page makes
 * the owner reload ink and repaint. Adding and removing can record undo commands on the owner, and
 * removing the active page moves activity to a neighbouring page.
 */
using System.Collections.Generic;

namespace DrawTools
{
    /// <summary>
    /// DrawArea のページの集まり。アクティブなページが表示と編集の対象になる。
    /// </summary>
    public class Pages
    {
        private DrawArea owner;
        private List<Page> pages = new List<Page>();

        public Pages(DrawArea owner)
        {
            this.owner = owner;
        }

        public int Count
        {
            get { return pages.Count; }
        }

        public Page this[int index]
        {
            get { return pages[index]; }
        }

        /// <summary>
        /// アクティブなページの位置（無ければ 0）
        /// </summary>
        public int ActivePageIndex
        {
            get
            {
                int index = pages.FindIndex(p => p.IsActive);
                // Also 0 when there are no pages, and the indexer then has no page at that
                // position.
                return index < 0 ? 0 : index;
            }
        }

        /// <summary>
        /// ページを末尾に追加してアクティブにする。addHistory が真なら取り消せる。
        /// </summary>
        public void CreateNewPage(bool addHistory)
        {
            Page page = new Page();
            pages.Add(page);
            Renumber();
            SetActivePage(pages.Count - 1);
            if (addHistory) owner.AddCommandToHistory(new CommandAddPage(page));
        }

        /// <summary>
        /// 指定したページだけをアクティブにし、そのインクを読み込んで再描画する。
        /// </summary>
        public void SetActivePage(int index)
        {
            for (int i = 0; i < pages.Count; i++)
                pages[i].IsActive = (i == index);
            // Runs after the flags are set, so the owner loads the ink of the page that just
            // became active.
            owner.LoadInk();
            owner.Refresh();
        }

        /// <summary>
        /// ページを削除する。noHistory が偽なら取り消せる。アクティブなページが無くなったときは前のページをアクティブにする。
        /// </summary>
        public void RemovePage(int index, bool noHistory = false)
        {
            // The command is recorded while the page is still in the list.
            if (!noHistory) owner.AddCommandToHistory(new CommandDeletePage(pages[index]));
            pages.RemoveAt(index);
            Renumber();
            // Example: removing the active page at index 2 of four activates index 1, and removing
            // index 0 activates the page that moved into index 0. If another page was active, the
            // active page stays the same.
            if (pages.Count > 0 && !pages.Exists(p => p.IsActive)) SetActivePage(index > 0 ? index - 1 : 0);
        }

        public void Insert(int index, Page page, bool noHistory)
        {
            pages.Insert(index, page);
            Renumber();
            // Unlike CreateNewPage, this leaves the active page unchanged.
            if (!noHistory) owner.AddCommandToHistory(new CommandAddPage(page));
        }

        private void Renumber()
        {
            for (int i = 0; i < pages.Count; i++)
                pages[i].PageNumber = i;
        }
    }
}
