/*
 * Undoes and redoes removing a page, keeping a copy of it and the position it held.
 */
namespace DrawTools
{
    /// <summary>
    /// コマンド「ページ削除」を表すクラスです。
    /// </summary>
    class CommandDeletePage : Command
    {
        private Page page;
        private int activePage;

        public override int ActivePage
        {
            get { return activePage; }
        }

        /// <param name="page">削除するページ（削除したときのページのコピーを持つ）</param>
        public CommandDeletePage(Page page)
        {
            this.page = page.Clone();
            activePage = page.PageNumber;
        }

        public override void Undo(Pages pages)
        {
            // A fresh clone is inserted each time, so the stored copy survives any number of undo
            // and redo cycles.
            pages.Insert(activePage, this.page.Clone(), true);
        }

        public override void Redo(Pages pages)
        {
            pages.RemovePage(activePage, true);
        }
    }
}
