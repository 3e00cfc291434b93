/*
 * Makes adding a page undoable. The constructor keeps a private copy of the added page and its
 * page number. Undo removes the page at that number, and Redo puts a copy back there.
 */
using Microsoft.Ink;

namespace DrawTools
{
    /// <summary>
    /// コマンド「ページ追加」を表すクラスです。
    /// 取り消し/やり直し　時の動作が定義されます。
    /// </summary>
    class CommandAddPage : Command
    {
        private Page page;
        private int activePage;
        
        public override int ActivePage
        {
            get { return activePage; }
        }

        /// <param name="page">追加するページ（追加したときのページのコピー）</param>
        public CommandAddPage(Page page)
        {
            this.page = page.Clone();
            activePage = page.PageNumber;
        }

        public override void Undo(Pages pages)
        {
            pages.RemovePage(activePage, true);
        }

        public override void Redo(Pages pages)
        {
            // A fresh clone is inserted each time, so the stored copy is never handed to the page
            // list and stays intact across repeated undo and redo.
            pages.Insert(activePage, this.page.Clone(), true);
        }
    }
}
