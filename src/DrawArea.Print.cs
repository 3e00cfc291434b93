/*
 * Prints one page per PrintPage call, indexed by printToPages.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using Microsoft.Ink;

namespace DrawTools
{
	public partial class DrawArea
	{
		/// <summary>
		/// 1回の呼び出しで次のページを印刷する：オーバーレイ、図形、インク、患者情報の行
		/// </summary>
		private void docToPrint_PrintPage(object sender, PrintPageEventArgs e)
		{
			// printToPages moves on by one each call, and HasMorePages stays true until it reaches
			// the page count.
			Page page = _pages[printToPages];

			if (IsDrawOverlay)
			{
				// flg_print2 chooses which of the two overlay drawings goes under the page.
				if (flg_print2)
					_overlayRenderer.DrawOverlay2(e.Graphics);
				else
					_overlayRenderer.DrawOverlay(e.Graphics);
			}

			// 選択の枠は印刷しない：アクティブでないページにも選択が残っている
			page.Graphics.UnselectAll();
			page.Graphics.Draw(e.Graphics, true);

			foreach (Stroke s in page.Ink.Strokes)
			{
				inkCollector.Renderer.Draw(e.Graphics, s, s.DrawingAttributes);
			}

			//患者情報（用紙の下端は印字できないため枠の下の行の内側に印字する）
			string header = string.Format("{0}  {1}  {2}  {3}  {4}", no, name, ToWareki(birthDate), optionStr, medical_catagory);
			using (Font font = new Font("メイリオ", 9, FontStyle.Regular))
			{
				e.Graphics.DrawString(header, font, Brushes.Black, 6, 1122);
			}

			printToPages++;
			e.HasMorePages = printToPages < _pages.Count;
		}
	}
}
