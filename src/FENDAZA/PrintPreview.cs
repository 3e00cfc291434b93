/*
 * Gives the preview form a Document property. Its setter stores the document and hands it to the
 * preview control, so both use the same PrintDocument.
 */
using System.Drawing.Printing;
using DrawTools;

namespace FENDAZA.PrintPreview
{
    /// <summary>
    /// 印刷プレビュー画面：FrmPrintPreview に印刷するドキュメントを渡す
    /// </summary>
    public class AcPrintPreviewDialog : FrmPrintPreview
    {
        public PrintDocument Document
        {
            get { return printDoc; }
            set
            {
                printDoc = value;
                PrintPreviewControl1.Document = value;
            }
        }
    }
}
