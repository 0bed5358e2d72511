namespace QuasaRix
{
	partial class PreviewForm
	{
		/// <summary>
		/// 必需的设计器变量。
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// 清理所有正在使用的资源。
		/// </summary>
		/// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows 窗体设计器生成的代码

		/// <summary>
		/// 设计器支持所需的方法 - 不要
		/// 使用代码编辑器修改此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PreviewForm));
			this.previewMainPanel = new System.Windows.Forms.Panel();
			this.closePreviewBtn = new System.Windows.Forms.PictureBox();
			this.previewCtrlBarPanel = new System.Windows.Forms.Panel();
			this.previewElapsedTimeLabelBox = new System.Windows.Forms.TextBox();
			this.previewProgressBar = new System.Windows.Forms.ProgressBar();
			this.fullscreenPreviewBtn = new System.Windows.Forms.PictureBox();
			this.playPausePreviewBtn = new System.Windows.Forms.PictureBox();
			this.previewTimer = new System.Windows.Forms.Timer(this.components);
			this.previewMainPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.closePreviewBtn)).BeginInit();
			this.previewCtrlBarPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.fullscreenPreviewBtn)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.playPausePreviewBtn)).BeginInit();
			this.SuspendLayout();
			// 
			// previewMainPanel
			// 
			this.previewMainPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.previewMainPanel.Controls.Add(this.closePreviewBtn);
			this.previewMainPanel.Controls.Add(this.previewCtrlBarPanel);
			this.previewMainPanel.Location = new System.Drawing.Point(0, -1);
			this.previewMainPanel.Name = "previewMainPanel";
			this.previewMainPanel.Size = new System.Drawing.Size(624, 444);
			this.previewMainPanel.TabIndex = 0;
			// 
			// closePreviewBtn
			// 
			this.closePreviewBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.closePreviewBtn.Image = ((System.Drawing.Image)(resources.GetObject("closePreviewBtn.Image")));
			this.closePreviewBtn.Location = new System.Drawing.Point(603, 3);
			this.closePreviewBtn.Name = "closePreviewBtn";
			this.closePreviewBtn.Size = new System.Drawing.Size(18, 18);
			this.closePreviewBtn.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.closePreviewBtn.TabIndex = 1;
			this.closePreviewBtn.TabStop = false;
			this.closePreviewBtn.Click += new System.EventHandler(this.closePreviewManually_Click);
			// 
			// previewCtrlBarPanel
			// 
			this.previewCtrlBarPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.previewCtrlBarPanel.BackColor = System.Drawing.SystemColors.Control;
			this.previewCtrlBarPanel.Controls.Add(this.previewElapsedTimeLabelBox);
			this.previewCtrlBarPanel.Controls.Add(this.previewProgressBar);
			this.previewCtrlBarPanel.Controls.Add(this.fullscreenPreviewBtn);
			this.previewCtrlBarPanel.Controls.Add(this.playPausePreviewBtn);
			this.previewCtrlBarPanel.Location = new System.Drawing.Point(0, 403);
			this.previewCtrlBarPanel.Name = "previewCtrlBarPanel";
			this.previewCtrlBarPanel.Size = new System.Drawing.Size(624, 39);
			this.previewCtrlBarPanel.TabIndex = 0;
			// 
			// previewElapsedTimeLabelBox
			// 
			this.previewElapsedTimeLabelBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.previewElapsedTimeLabelBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.previewElapsedTimeLabelBox.Enabled = false;
			this.previewElapsedTimeLabelBox.Location = new System.Drawing.Point(485, 14);
			this.previewElapsedTimeLabelBox.Name = "previewElapsedTimeLabelBox";
			this.previewElapsedTimeLabelBox.Size = new System.Drawing.Size(104, 13);
			this.previewElapsedTimeLabelBox.TabIndex = 2;
			this.previewElapsedTimeLabelBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// previewProgressBar
			// 
			this.previewProgressBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.previewProgressBar.Location = new System.Drawing.Point(42, 16);
			this.previewProgressBar.Name = "previewProgressBar";
			this.previewProgressBar.Size = new System.Drawing.Size(440, 10);
			this.previewProgressBar.TabIndex = 1;
			// 
			// fullscreenPreviewBtn
			// 
			this.fullscreenPreviewBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.fullscreenPreviewBtn.Image = ((System.Drawing.Image)(resources.GetObject("fullscreenPreviewBtn.Image")));
			this.fullscreenPreviewBtn.Location = new System.Drawing.Point(592, 3);
			this.fullscreenPreviewBtn.Name = "fullscreenPreviewBtn";
			this.fullscreenPreviewBtn.Size = new System.Drawing.Size(32, 32);
			this.fullscreenPreviewBtn.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.fullscreenPreviewBtn.TabIndex = 1;
			this.fullscreenPreviewBtn.TabStop = false;
			this.fullscreenPreviewBtn.Click += new System.EventHandler(this.fullscreenPreview_Click);
			// 
			// playPausePreviewBtn
			// 
			this.playPausePreviewBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.playPausePreviewBtn.Image = ((System.Drawing.Image)(resources.GetObject("playPausePreviewBtn.Image")));
			this.playPausePreviewBtn.Location = new System.Drawing.Point(4, 4);
			this.playPausePreviewBtn.Name = "playPausePreviewBtn";
			this.playPausePreviewBtn.Size = new System.Drawing.Size(32, 32);
			this.playPausePreviewBtn.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.playPausePreviewBtn.TabIndex = 1;
			this.playPausePreviewBtn.TabStop = false;
			this.playPausePreviewBtn.Click += new System.EventHandler(this.playPausePreview_Click);
			// 
			// previewTimer
			// 
			this.previewTimer.Enabled = true;
			this.previewTimer.Interval = 200;
			this.previewTimer.Tick += new System.EventHandler(this.previewTimer_Tick);
			// 
			// PreviewForm
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.AutoValidate = System.Windows.Forms.AutoValidate.EnableAllowFocusChange;
			this.ClientSize = new System.Drawing.Size(624, 442);
			this.Controls.Add(this.previewMainPanel);
			this.Cursor = System.Windows.Forms.Cursors.Default;
			this.DoubleBuffered = true;
			this.HelpButton = true;
			this.ImeMode = System.Windows.Forms.ImeMode.Close;
			this.Name = "PreviewForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "PreviewForm";
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.PreviewForm_Closed);
			this.SizeChanged += new System.EventHandler(this.previewForm_SizeChanged);
			this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.PreviewForm_KeyUp);
			this.previewMainPanel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.closePreviewBtn)).EndInit();
			this.previewCtrlBarPanel.ResumeLayout(false);
			this.previewCtrlBarPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.fullscreenPreviewBtn)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.playPausePreviewBtn)).EndInit();
			this.ResumeLayout(false);

		}

		#endregion
		private System.Windows.Forms.Panel previewMainPanel;
		private System.Windows.Forms.Panel previewCtrlBarPanel;
        private System.Windows.Forms.PictureBox playPausePreviewBtn;
        private System.Windows.Forms.PictureBox fullscreenPreviewBtn;
        private System.Windows.Forms.ProgressBar previewProgressBar;
        private System.Windows.Forms.PictureBox closePreviewBtn;
        private System.Windows.Forms.Timer previewTimer;
        private System.Windows.Forms.TextBox previewElapsedTimeLabelBox;
    }
}
