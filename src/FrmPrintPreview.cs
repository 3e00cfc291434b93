/*
 * A print preview window wraps a preview control and a print document that its owner reaches
 * through public fields. The toolbar prints the document directly, closes the window, or sets the
 * preview zoom from a fixed menu of scales. The designer method builds and wires every control,
 * and the Shown handler brings the window forward once.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Printing;

namespace DrawTools
{
	public class FrmPrintPreview : System.Windows.Forms.Form
	{
		public ToolStrip tStrip;
		/// <summary>
		/// The document is created in InitializeComponent, but it gets no PrintPage handler and no
		/// link to the preview control here, so the owner has to wire both.
		/// </summary>
		public PrintDocument printDoc;
		private ToolStripButton btnClose;
		private ToolStripButton btnPrint;
		private ToolStripSplitButton btnZoom;
		private ToolStripMenuItem mi25;
		private ToolStripMenuItem mi50;
		private ToolStripMenuItem mi75;
		private ToolStripMenuItem mi100;
		private ToolStripMenuItem mi150;
		private ToolStripMenuItem mi200;
		private ToolStripMenuItem mi500;
		private StatusStrip sStrip;
		private ToolStripStatusLabel lblStatus;
		public PrintPreviewControl PrintPreviewControl1;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripSeparator toolStripSeparator1;

		//設計が、Windows フォーム デザイナで必要です。
		private System.ComponentModel.IContainer components = null;
		
		public FrmPrintPreview()
		{
			//
			// Windows フォーム デザイナ サポートに必要です。
			//
			InitializeComponent();
		}
		#region イベント ハンドラ
				
				private void btnClose_Click(object sender, System.EventArgs e)
				{
					this.Close();
				}

				private void btnPrint_Click(object sender, System.EventArgs e)
				{
					// Prints straight to printDoc's current printer settings without a print
					// dialog. This form attaches no PrintPage handler, so the owner must set up
					// printDoc. Mono's preview control leaves its own controller on the document, so
					// the standard one is set to reach the printer.
					this.printDoc.PrintController = new StandardPrintController();
					this.printDoc.Print();
				}

				private void mi25_Click(object sender, System.EventArgs e)
				{
					// Zoom is a scale factor, so 0.25 draws the page at a quarter of its actual
					// size.
					this.PrintPreviewControl1.Zoom=0.25;
				}

				private void mi50_Click(object sender, System.EventArgs e)
				{
					this.PrintPreviewControl1.Zoom=0.5;
				}

				private void mi75_Click(object sender, System.EventArgs e)
				{
					this.PrintPreviewControl1.Zoom=0.75;
				}

				private void mi100_Click(object sender, System.EventArgs e)
				{
					this.PrintPreviewControl1.Zoom=1.0;
				}

				private void mi150_Click(object sender, System.EventArgs e)
				{
					this.PrintPreviewControl1.Zoom=1.5;
				}

				private void mi200_Click(object sender, System.EventArgs e)
				{
					this.PrintPreviewControl1.Zoom=2.0;
				}

				private void mi500_Click(object sender, System.EventArgs e)
				{
					this.PrintPreviewControl1.Zoom=5.0;
				}

		#endregion
		private void FrmPrintPreview_Shown(object sender, System.EventArgs e)
		{
			// Turning TopMost on and straight off raises the window above the others once, without
			// leaving it pinned on top.
			TopMost=true;
			TopMost=false;
		}

		/// <summary>
		/// 使用されているすべてのリソースをクリーンアップします。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// InitializeComponent never assigns components, so it stays null and only the base
			// dispose runs.
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows フォーム デザイナで生成されたコード
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmPrintPreview));
			this.tStrip = new System.Windows.Forms.ToolStrip();
			this.btnClose = new System.Windows.Forms.ToolStripButton();
			this.btnPrint = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.btnZoom = new System.Windows.Forms.ToolStripSplitButton();
			this.mi25 = new System.Windows.Forms.ToolStripMenuItem();
			this.mi50 = new System.Windows.Forms.ToolStripMenuItem();
			this.mi75 = new System.Windows.Forms.ToolStripMenuItem();
			this.mi100 = new System.Windows.Forms.ToolStripMenuItem();
			this.mi150 = new System.Windows.Forms.ToolStripMenuItem();
			this.mi200 = new System.Windows.Forms.ToolStripMenuItem();
			this.mi500 = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.printDoc = new System.Drawing.Printing.PrintDocument();
			this.sStrip = new System.Windows.Forms.StatusStrip();
			this.lblStatus = new System.Windows.Forms.ToolStripStatusLabel();
			this.PrintPreviewControl1 = new System.Windows.Forms.PrintPreviewControl();
			this.tStrip.SuspendLayout();
			this.sStrip.SuspendLayout();
			this.SuspendLayout();
			// 
			// tStrip
			// 
			this.tStrip.BackColor = System.Drawing.SystemColors.Control;
			this.tStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnClose,
            this.btnPrint,
            this.toolStripSeparator2,
            this.btnZoom,
            this.toolStripSeparator1});
			this.tStrip.Location = new System.Drawing.Point(0, 0);
			this.tStrip.Name = "tStrip";
			this.tStrip.Size = new System.Drawing.Size(841, 25);
			this.tStrip.TabIndex = 1;
			this.tStrip.Text = "toolStrip1";
			// 
			// btnClose
			// 
			this.btnClose.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			this.btnClose.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.btnClose.Image = ((System.Drawing.Image)(resources.GetObject("btnClose.Image")));
			this.btnClose.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new System.Drawing.Size(23, 22);
			this.btnClose.Text = "閉じる";
			this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
			// 
			// btnPrint
			// 
			this.btnPrint.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.btnPrint.Image = ((System.Drawing.Image)(resources.GetObject("btnPrint.Image")));
			this.btnPrint.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.btnPrint.Name = "btnPrint";
			this.btnPrint.Size = new System.Drawing.Size(23, 22);
			this.btnPrint.Text = "印刷";
			this.btnPrint.Click += new System.EventHandler(this.btnPrint_Click);
			// 
			// toolStripSeparator2
			// 
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			this.toolStripSeparator2.Size = new System.Drawing.Size(6, 25);
			// 
			// btnZoom
			// 
			this.btnZoom.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.btnZoom.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mi25,
            this.mi50,
            this.mi75,
            this.mi100,
            this.mi150,
            this.mi200,
            this.mi500});
			this.btnZoom.Image = ((System.Drawing.Image)(resources.GetObject("btnZoom.Image")));
			this.btnZoom.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.btnZoom.Name = "btnZoom";
			this.btnZoom.Size = new System.Drawing.Size(32, 22);
			this.btnZoom.Text = "ズーム";
			// 
			// mi25
			// 
			this.mi25.Name = "mi25";
			this.mi25.Size = new System.Drawing.Size(109, 22);
			this.mi25.Text = "25%";
			this.mi25.Click += new System.EventHandler(this.mi25_Click);
			// 
			// mi50
			// 
			this.mi50.Name = "mi50";
			this.mi50.Size = new System.Drawing.Size(109, 22);
			this.mi50.Text = "50%";
			this.mi50.Click += new System.EventHandler(this.mi50_Click);
			// 
			// mi75
			// 
			this.mi75.Name = "mi75";
			this.mi75.Size = new System.Drawing.Size(109, 22);
			this.mi75.Text = "75%";
			this.mi75.Click += new System.EventHandler(this.mi75_Click);
			// 
			// mi100
			// 
			this.mi100.Name = "mi100";
			this.mi100.Size = new System.Drawing.Size(109, 22);
			this.mi100.Text = "100%";
			this.mi100.Click += new System.EventHandler(this.mi100_Click);
			// 
			// mi150
			// 
			this.mi150.Name = "mi150";
			this.mi150.Size = new System.Drawing.Size(109, 22);
			this.mi150.Text = "150%";
			this.mi150.Click += new System.EventHandler(this.mi150_Click);
			// 
			// mi200
			// 
			this.mi200.Name = "mi200";
			this.mi200.Size = new System.Drawing.Size(109, 22);
			this.mi200.Text = "200%";
			this.mi200.Click += new System.EventHandler(this.mi200_Click);
			// 
			// mi500
			// 
			this.mi500.Name = "mi500";
			this.mi500.Size = new System.Drawing.Size(109, 22);
			this.mi500.Text = "500%";
			this.mi500.Click += new System.EventHandler(this.mi500_Click);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
			// 
			// sStrip
			// 
			this.sStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.lblStatus});
			this.sStrip.Location = new System.Drawing.Point(0, 449);
			this.sStrip.Name = "sStrip";
			this.sStrip.Size = new System.Drawing.Size(841, 23);
			this.sStrip.TabIndex = 2;
			this.sStrip.Text = "statusStrip1";
			// 
			// lblStatus
			// 
			this.lblStatus.AutoSize = false;
			this.lblStatus.Name = "lblStatus";
			this.lblStatus.Size = new System.Drawing.Size(826, 18);
			this.lblStatus.Spring = true;
			this.lblStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// PrintPreviewControl1
			// 
			this.PrintPreviewControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.PrintPreviewControl1.Location = new System.Drawing.Point(0, 25);
			this.PrintPreviewControl1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
			this.PrintPreviewControl1.Name = "PrintPreviewControl1";
			this.PrintPreviewControl1.Size = new System.Drawing.Size(841, 424);
			this.PrintPreviewControl1.TabIndex = 3;
			// 
			// FrmPrintPreview
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.ClientSize = new System.Drawing.Size(841, 472);
			this.Controls.Add(this.PrintPreviewControl1);
			this.Controls.Add(this.sStrip);
			this.Controls.Add(this.tStrip);
			this.Font = new System.Drawing.Font("メイリオ", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
			this.Name = "FrmPrintPreview";
			this.ShowIcon = false;
			this.Text = "印刷プレビュー";
			this.Shown += new System.EventHandler(this.FrmPrintPreview_Shown);
			this.tStrip.ResumeLayout(false);
			this.tStrip.PerformLayout();
			this.sStrip.ResumeLayout(false);
			this.sStrip.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
