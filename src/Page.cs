/*
 * Holds one page's shapes and its ink. Clone copies each shape through the shape's own Clone and
 * clones the ink, so the copy can be edited on its own; the page number is copied, and the copy
 * starts inactive.
 */
using Microsoft.Ink;

namespace DrawTools
{
    /// <summary>
    /// 1ページ分の図形とインク
    /// </summary>
    public class Page
    {
        /// <summary>
        /// Created together with the page and never replaced; only the ink can be swapped through
        /// its setter.
        /// </summary>
        private GraphicsList graphics = new GraphicsList();
        private Ink ink = new Ink();
        private bool isActive;
        private int pageNumber;

        public GraphicsList Graphics
        {
            get { return graphics; }
        }

        public Ink Ink
        {
            get { return ink; }
            set { ink = value; }
        }

        public bool IsActive
        {
            get { return isActive; }
            set { isActive = value; }
        }

        /// <summary>
        /// Pages の中の位置
        /// </summary>
        public int PageNumber
        {
            get { return pageNumber; }
            set { pageNumber = value; }
        }

        /// <summary>
        /// 図形とインクを複製したページ（アクティブではない）
        /// </summary>
        public Page Clone()
        {
            Page page = new Page();
            foreach (DrawObject o in graphics.DrawList)
                page.graphics.DrawList.Add(o.Clone());
            page.ink = ink.Clone();
            page.pageNumber = pageNumber;
            return page;
        }
    }
}
