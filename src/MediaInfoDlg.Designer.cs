namespace QuasaRix
{
    public partial class MediaInfoDlg : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MediaInfoDlg));
            this.labelFileDuration = new System.Windows.Forms.Label();
            this.textBoxFileDuration = new System.Windows.Forms.TextBox();
            this.labelFileSize = new System.Windows.Forms.Label();
            this.textBoxFileSize = new System.Windows.Forms.TextBox();
            this.groupBoxFileVideoInfo = new System.Windows.Forms.GroupBox();
            this.textBoxMediaInfoVideoHeight = new System.Windows.Forms.TextBox();
            this.labelMediaInfoX = new System.Windows.Forms.Label();
            this.textBoxMediaInfoVideoWidth = new System.Windows.Forms.TextBox();
            this.labelDimention = new System.Windows.Forms.Label();
            this.textBoxMediaInfoVideoBitrate = new System.Windows.Forms.TextBox();
            this.labelMediaInfoVideoBitrate = new System.Windows.Forms.Label();
            this.textBoxMediaInfoVideoFrameRate = new System.Windows.Forms.TextBox();
            this.labelMediaInfoVideoFrameRate = new System.Windows.Forms.Label();
            this.textBoxMediainfoVideoCodec = new System.Windows.Forms.TextBox();
            this.labelFileInfoVideoCodec = new System.Windows.Forms.Label();
            this.groupBoxFileAudioInfo = new System.Windows.Forms.GroupBox();
            this.labelMediaInfoAudioBitrate = new System.Windows.Forms.Label();
            this.textBoxMediaInfoAudioBitrate = new System.Windows.Forms.TextBox();
            this.labelMediaInfoAudioChannels = new System.Windows.Forms.Label();
            this.textBoxMediaInfoAudioChannels = new System.Windows.Forms.TextBox();
            this.labelMediaInfoAudioSampleRate = new System.Windows.Forms.Label();
            this.textBoxMediaInfoAudioSampleRate = new System.Windows.Forms.TextBox();
            this.textBoxMediaInfoAudioCodec = new System.Windows.Forms.TextBox();
            this.labelMediaInfoAudioCodec = new System.Windows.Forms.Label();
            this.groupBoxFileVideoInfo.SuspendLayout();
            this.groupBoxFileAudioInfo.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelFileDuration
            // 
            this.labelFileDuration.AutoSize = true;
            this.labelFileDuration.Location = new System.Drawing.Point(47, 22);
            this.labelFileDuration.Name = "labelFileDuration";
            this.labelFileDuration.Size = new System.Drawing.Size(50, 13);
            this.labelFileDuration.TabIndex = 2;
            this.labelFileDuration.Text = "Duration:";
            // 
            // textBoxFileDuration
            // 
            this.textBoxFileDuration.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBoxFileDuration.Location = new System.Drawing.Point(119, 22);
            this.textBoxFileDuration.Name = "textBoxFileDuration";
            this.textBoxFileDuration.ReadOnly = true;
            this.textBoxFileDuration.Size = new System.Drawing.Size(121, 13);
            this.textBoxFileDuration.TabIndex = 3;
            // 
            // labelFileSize
            // 
            this.labelFileSize.AutoSize = true;
            this.labelFileSize.Location = new System.Drawing.Point(310, 19);
            this.labelFileSize.Name = "labelFileSize";
            this.labelFileSize.Size = new System.Drawing.Size(30, 13);
            this.labelFileSize.TabIndex = 4;
            this.labelFileSize.Text = "Size:";
            // 
            // textBoxFileSize
            // 
            this.textBoxFileSize.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBoxFileSize.Location = new System.Drawing.Point(375, 19);
            this.textBoxFileSize.Name = "textBoxFileSize";
            this.textBoxFileSize.ReadOnly = true;
            this.textBoxFileSize.Size = new System.Drawing.Size(121, 13);
            this.textBoxFileSize.TabIndex = 5;
            // 
            // groupBoxFileVideoInfo
            // 
            this.groupBoxFileVideoInfo.Controls.Add(this.textBoxMediaInfoVideoHeight);
            this.groupBoxFileVideoInfo.Controls.Add(this.labelMediaInfoX);
            this.groupBoxFileVideoInfo.Controls.Add(this.textBoxMediaInfoVideoWidth);
            this.groupBoxFileVideoInfo.Controls.Add(this.labelDimention);
            this.groupBoxFileVideoInfo.Controls.Add(this.textBoxMediaInfoVideoBitrate);
            this.groupBoxFileVideoInfo.Controls.Add(this.labelMediaInfoVideoBitrate);
            this.groupBoxFileVideoInfo.Controls.Add(this.textBoxMediaInfoVideoFrameRate);
            this.groupBoxFileVideoInfo.Controls.Add(this.labelMediaInfoVideoFrameRate);
            this.groupBoxFileVideoInfo.Controls.Add(this.textBoxMediainfoVideoCodec);
            this.groupBoxFileVideoInfo.Controls.Add(this.labelFileInfoVideoCodec);
            this.groupBoxFileVideoInfo.Location = new System.Drawing.Point(31, 59);
            this.groupBoxFileVideoInfo.Name = "groupBoxFileVideoInfo";
            this.groupBoxFileVideoInfo.Size = new System.Drawing.Size(239, 154);
            this.groupBoxFileVideoInfo.TabIndex = 6;
            this.groupBoxFileVideoInfo.TabStop = false;
            this.groupBoxFileVideoInfo.Text = "Video";
            // 
            // textBoxMediaInfoVideoHeight
            // 
            this.textBoxMediaInfoVideoHeight.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBoxMediaInfoVideoHeight.Location = new System.Drawing.Point(148, 118);
            this.textBoxMediaInfoVideoHeight.Name = "textBoxMediaInfoVideoHeight";
            this.textBoxMediaInfoVideoHeight.ReadOnly = true;
            this.textBoxMediaInfoVideoHeight.Size = new System.Drawing.Size(52, 13);
            this.textBoxMediaInfoVideoHeight.TabIndex = 12;
            // 
            // labelMediaInfoX
            // 
            this.labelMediaInfoX.AutoSize = true;
            this.labelMediaInfoX.Location = new System.Drawing.Point(131, 117);
            this.labelMediaInfoX.Name = "labelMediaInfoX";
            this.labelMediaInfoX.Size = new System.Drawing.Size(12, 13);
            this.labelMediaInfoX.TabIndex = 11;
            this.labelMediaInfoX.Text = "x";
            // 
            // textBoxMediaInfoVideoWidth
            // 
            this.textBoxMediaInfoVideoWidth.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBoxMediaInfoVideoWidth.Location = new System.Drawing.Point(98, 118);
            this.textBoxMediaInfoVideoWidth.Name = "textBoxMediaInfoVideoWidth";
            this.textBoxMediaInfoVideoWidth.ReadOnly = true;
            this.textBoxMediaInfoVideoWidth.Size = new System.Drawing.Size(38, 13);
            this.textBoxMediaInfoVideoWidth.TabIndex = 10;
            // 
            // labelDimention
            // 
            this.labelDimention.AutoSize = true;
            this.labelDimention.Location = new System.Drawing.Point(13, 117);
            this.labelDimention.Name = "labelDimention";
            this.labelDimention.Size = new System.Drawing.Size(57, 13);
            this.labelDimention.TabIndex = 9;
            this.labelDimention.Text = "Dimention:";
            // 
            // textBoxMediaInfoVideoBitrate
            // 
            this.textBoxMediaInfoVideoBitrate.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBoxMediaInfoVideoBitrate.Location = new System.Drawing.Point(98, 88);
            this.textBoxMediaInfoVideoBitrate.Name = "textBoxMediaInfoVideoBitrate";
            this.textBoxMediaInfoVideoBitrate.ReadOnly = true;
            this.textBoxMediaInfoVideoBitrate.Size = new System.Drawing.Size(120, 13);
            this.textBoxMediaInfoVideoBitrate.TabIndex = 8;
            // 
            // labelMediaInfoVideoBitrate
            // 
            this.labelMediaInfoVideoBitrate.AutoSize = true;
            this.labelMediaInfoVideoBitrate.Location = new System.Drawing.Point(13, 87);
            this.labelMediaInfoVideoBitrate.Name = "labelMediaInfoVideoBitrate";
            this.labelMediaInfoVideoBitrate.Size = new System.Drawing.Size(48, 13);
            this.labelMediaInfoVideoBitrate.TabIndex = 7;
            this.labelMediaInfoVideoBitrate.Text = "Bit Rate:";
            // 
            // textBoxMediaInfoVideoFrameRate
            // 
            this.textBoxMediaInfoVideoFrameRate.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBoxMediaInfoVideoFrameRate.Location = new System.Drawing.Point(98, 53);
            this.textBoxMediaInfoVideoFrameRate.Name = "textBoxMediaInfoVideoFrameRate";
            this.textBoxMediaInfoVideoFrameRate.ReadOnly = true;
            this.textBoxMediaInfoVideoFrameRate.Size = new System.Drawing.Size(120, 13);
            this.textBoxMediaInfoVideoFrameRate.TabIndex = 6;
            // 
            // labelMediaInfoVideoFrameRate
            // 
            this.labelMediaInfoVideoFrameRate.AutoSize = true;
            this.labelMediaInfoVideoFrameRate.Location = new System.Drawing.Point(14, 52);
            this.labelMediaInfoVideoFrameRate.Name = "labelMediaInfoVideoFrameRate";
            this.labelMediaInfoVideoFrameRate.Size = new System.Drawing.Size(62, 13);
            this.labelMediaInfoVideoFrameRate.TabIndex = 5;
            this.labelMediaInfoVideoFrameRate.Text = "FrameRate:";
            // 
            // textBoxMediainfoVideoCodec
            // 
            this.textBoxMediainfoVideoCodec.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBoxMediainfoVideoCodec.Location = new System.Drawing.Point(98, 23);
            this.textBoxMediainfoVideoCodec.Name = "textBoxMediainfoVideoCodec";
            this.textBoxMediainfoVideoCodec.ReadOnly = true;
            this.textBoxMediainfoVideoCodec.Size = new System.Drawing.Size(120, 13);
            this.textBoxMediainfoVideoCodec.TabIndex = 4;
            // 
            // labelFileInfoVideoCodec
            // 
            this.labelFileInfoVideoCodec.AutoSize = true;
            this.labelFileInfoVideoCodec.Location = new System.Drawing.Point(15, 22);
            this.labelFileInfoVideoCodec.Name = "labelFileInfoVideoCodec";
            this.labelFileInfoVideoCodec.Size = new System.Drawing.Size(41, 13);
            this.labelFileInfoVideoCodec.TabIndex = 0;
            this.labelFileInfoVideoCodec.Text = "Codec:";
            // 
            // groupBoxFileAudioInfo
            // 
            this.groupBoxFileAudioInfo.Controls.Add(this.labelMediaInfoAudioBitrate);
            this.groupBoxFileAudioInfo.Controls.Add(this.textBoxMediaInfoAudioBitrate);
            this.groupBoxFileAudioInfo.Controls.Add(this.labelMediaInfoAudioChannels);
            this.groupBoxFileAudioInfo.Controls.Add(this.textBoxMediaInfoAudioChannels);
            this.groupBoxFileAudioInfo.Controls.Add(this.labelMediaInfoAudioSampleRate);
            this.groupBoxFileAudioInfo.Controls.Add(this.textBoxMediaInfoAudioSampleRate);
            this.groupBoxFileAudioInfo.Controls.Add(this.textBoxMediaInfoAudioCodec);
            this.groupBoxFileAudioInfo.Controls.Add(this.labelMediaInfoAudioCodec);
            this.groupBoxFileAudioInfo.Location = new System.Drawing.Point(290, 59);
            this.groupBoxFileAudioInfo.Name = "groupBoxFileAudioInfo";
            this.groupBoxFileAudioInfo.Size = new System.Drawing.Size(231, 154);
            this.groupBoxFileAudioInfo.TabIndex = 7;
            this.groupBoxFileAudioInfo.TabStop = false;
            this.groupBoxFileAudioInfo.Text = "Audio";
            // 
            // labelMediaInfoAudioBitrate
            // 
            this.labelMediaInfoAudioBitrate.AutoSize = true;
            this.labelMediaInfoAudioBitrate.Location = new System.Drawing.Point(17, 117);
            this.labelMediaInfoAudioBitrate.Name = "labelMediaInfoAudioBitrate";
            this.labelMediaInfoAudioBitrate.Size = new System.Drawing.Size(48, 13);
            this.labelMediaInfoAudioBitrate.TabIndex = 11;
            this.labelMediaInfoAudioBitrate.Text = "Bit Rate:";
            // 
            // textBoxMediaInfoAudioBitrate
            // 
            this.textBoxMediaInfoAudioBitrate.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBoxMediaInfoAudioBitrate.Location = new System.Drawing.Point(91, 117);
            this.textBoxMediaInfoAudioBitrate.Name = "textBoxMediaInfoAudioBitrate";
            this.textBoxMediaInfoAudioBitrate.ReadOnly = true;
            this.textBoxMediaInfoAudioBitrate.Size = new System.Drawing.Size(120, 13);
            this.textBoxMediaInfoAudioBitrate.TabIndex = 10;
            // 
            // labelMediaInfoAudioChannels
            // 
            this.labelMediaInfoAudioChannels.AutoSize = true;
            this.labelMediaInfoAudioChannels.Location = new System.Drawing.Point(17, 87);
            this.labelMediaInfoAudioChannels.Name = "labelMediaInfoAudioChannels";
            this.labelMediaInfoAudioChannels.Size = new System.Drawing.Size(54, 13);
            this.labelMediaInfoAudioChannels.TabIndex = 9;
            this.labelMediaInfoAudioChannels.Text = "Channels:";
            // 
            // textBoxMediaInfoAudioChannels
            // 
            this.textBoxMediaInfoAudioChannels.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBoxMediaInfoAudioChannels.Location = new System.Drawing.Point(91, 87);
            this.textBoxMediaInfoAudioChannels.Name = "textBoxMediaInfoAudioChannels";
            this.textBoxMediaInfoAudioChannels.ReadOnly = true;
            this.textBoxMediaInfoAudioChannels.Size = new System.Drawing.Size(120, 13);
            this.textBoxMediaInfoAudioChannels.TabIndex = 8;
            // 
            // labelMediaInfoAudioSampleRate
            // 
            this.labelMediaInfoAudioSampleRate.AutoSize = true;
            this.labelMediaInfoAudioSampleRate.Location = new System.Drawing.Point(17, 53);
            this.labelMediaInfoAudioSampleRate.Name = "labelMediaInfoAudioSampleRate";
            this.labelMediaInfoAudioSampleRate.Size = new System.Drawing.Size(68, 13);
            this.labelMediaInfoAudioSampleRate.TabIndex = 7;
            this.labelMediaInfoAudioSampleRate.Text = "SampleRate:";
            // 
            // textBoxMediaInfoAudioSampleRate
            // 
            this.textBoxMediaInfoAudioSampleRate.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBoxMediaInfoAudioSampleRate.Location = new System.Drawing.Point(91, 53);
            this.textBoxMediaInfoAudioSampleRate.Name = "textBoxMediaInfoAudioSampleRate";
            this.textBoxMediaInfoAudioSampleRate.ReadOnly = true;
            this.textBoxMediaInfoAudioSampleRate.Size = new System.Drawing.Size(120, 13);
            this.textBoxMediaInfoAudioSampleRate.TabIndex = 6;
            // 
            // textBoxMediaInfoAudioCodec
            // 
            this.textBoxMediaInfoAudioCodec.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBoxMediaInfoAudioCodec.Location = new System.Drawing.Point(90, 21);
            this.textBoxMediaInfoAudioCodec.Name = "textBoxMediaInfoAudioCodec";
            this.textBoxMediaInfoAudioCodec.ReadOnly = true;
            this.textBoxMediaInfoAudioCodec.Size = new System.Drawing.Size(120, 13);
            this.textBoxMediaInfoAudioCodec.TabIndex = 5;
            // 
            // labelMediaInfoAudioCodec
            // 
            this.labelMediaInfoAudioCodec.AutoSize = true;
            this.labelMediaInfoAudioCodec.Location = new System.Drawing.Point(18, 22);
            this.labelMediaInfoAudioCodec.Name = "labelMediaInfoAudioCodec";
            this.labelMediaInfoAudioCodec.Size = new System.Drawing.Size(41, 13);
            this.labelMediaInfoAudioCodec.TabIndex = 0;
            this.labelMediaInfoAudioCodec.Text = "Codec:";
            // 
            // MediaInfoDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(550, 233);
            this.Controls.Add(this.groupBoxFileAudioInfo);
            this.Controls.Add(this.groupBoxFileVideoInfo);
            this.Controls.Add(this.textBoxFileSize);
            this.Controls.Add(this.labelFileSize);
            this.Controls.Add(this.textBoxFileDuration);
            this.Controls.Add(this.labelFileDuration);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MediaInfoDlg";
            this.Text = "MediaInfoDlg";
            this.groupBoxFileVideoInfo.ResumeLayout(false);
            this.groupBoxFileVideoInfo.PerformLayout();
            this.groupBoxFileAudioInfo.ResumeLayout(false);
            this.groupBoxFileAudioInfo.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label labelFileDuration;
        private System.Windows.Forms.TextBox textBoxFileDuration;
        private System.Windows.Forms.Label labelFileSize;
        private System.Windows.Forms.TextBox textBoxFileSize;
        private System.Windows.Forms.GroupBox groupBoxFileVideoInfo;
        private System.Windows.Forms.GroupBox groupBoxFileAudioInfo;
        private System.Windows.Forms.TextBox textBoxMediaInfoVideoBitrate;
        private System.Windows.Forms.Label labelMediaInfoVideoBitrate;
        private System.Windows.Forms.TextBox textBoxMediaInfoVideoFrameRate;
        private System.Windows.Forms.Label labelMediaInfoVideoFrameRate;
        private System.Windows.Forms.TextBox textBoxMediainfoVideoCodec;
        private System.Windows.Forms.Label labelFileInfoVideoCodec;
        private System.Windows.Forms.TextBox textBoxMediaInfoVideoHeight;
        private System.Windows.Forms.Label labelMediaInfoX;
        private System.Windows.Forms.TextBox textBoxMediaInfoVideoWidth;
        private System.Windows.Forms.Label labelDimention;
        private System.Windows.Forms.TextBox textBoxMediaInfoAudioCodec;
        private System.Windows.Forms.Label labelMediaInfoAudioCodec;
        private System.Windows.Forms.Label labelMediaInfoAudioBitrate;
        private System.Windows.Forms.TextBox textBoxMediaInfoAudioBitrate;
        private System.Windows.Forms.Label labelMediaInfoAudioChannels;
        private System.Windows.Forms.TextBox textBoxMediaInfoAudioChannels;
        private System.Windows.Forms.Label labelMediaInfoAudioSampleRate;
        private System.Windows.Forms.TextBox textBoxMediaInfoAudioSampleRate;
    }
}
