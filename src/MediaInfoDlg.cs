/*
 * Fills a read-only dialog with the duration, size, video and audio details of one job's input
 * file, taking every caption from MainForm.mainFormInstance.getLanguageString. Numeric strings are
 * parsed with TryParse and fall back to 0, so missing or malformed values show as zero instead of
 * throwing. With a null job, the dialog keeps its designer captions and empty boxes.
 */
using DirectShowLib;
using System;
using System.IO;
using System.Windows.Forms;

namespace QuasaRix
{
    public partial class MediaInfoDlg : System.Windows.Forms.Form
    {
        public MediaInfoDlg(JobFile job)
        {
            InitializeComponent();

            if (job != null)
            {
                this.Text = job.inputFile;

                labelFileDuration.Text = MainForm.mainFormInstance.getLanguageString("labelFileDuration");
                labelFileSize.Text = MainForm.mainFormInstance.getLanguageString("labelFileSize");
                groupBoxFileVideoInfo.Text = MainForm.mainFormInstance.getLanguageString("groupBoxVideoSettings");
                labelFileInfoVideoCodec.Text = MainForm.mainFormInstance.getLanguageString("labelVideoCodec");
                labelMediaInfoVideoFrameRate.Text = MainForm.mainFormInstance.getLanguageString("labelVideoFrameRate");
                labelMediaInfoVideoBitrate.Text = MainForm.mainFormInstance.getLanguageString("labelVideoBitrate");
                labelDimention.Text = MainForm.mainFormInstance.getLanguageString("labelDimension");
                groupBoxFileAudioInfo.Text = MainForm.mainFormInstance.getLanguageString("groupBoxAudioSettings");
                labelMediaInfoAudioCodec.Text = MainForm.mainFormInstance.getLanguageString("labelAudioCodec");
                labelMediaInfoAudioSampleRate.Text = MainForm.mainFormInstance.getLanguageString("labelSampleRate");
                labelMediaInfoAudioChannels.Text = MainForm.mainFormInstance.getLanguageString("labelChannels");
                labelMediaInfoAudioBitrate.Text = MainForm.mainFormInstance.getLanguageString("labelAudioAvgBitrate"); 

                Single duration = 0;
                // TryParse leaves duration at 0 when the string is null or not a number. The cast
                // to int then drops the fraction, so 95.7 seconds is passed on as 95.
                Single.TryParse(job.inputFileInfo.duration, out duration);
                textBoxFileDuration.Text = MainForm.DurationToPretty((int)duration);
                Int64 fileSize = 0;
                Int64.TryParse(job.inputFileInfo.size, out fileSize);
                // Integer division by 1048576 (1024*1024) rounds down to whole units, so 5242879
                // bytes shows as 4 MB and any file under 1048576 bytes shows as 0 MB.
                textBoxFileSize.Text = (fileSize / 1048576L).ToString() + " MB";

                // Video Stream
                textBoxMediainfoVideoCodec.Text = job.inputFileInfo.vidoeCodec;
                // These values are shown with their default ToString. The video bitrate gets "
                // kbps" appended with no scaling, unlike the audio bitrate below.
                textBoxMediaInfoVideoFrameRate.Text = job.inputFileInfo.videoFrameRate.ToString();
                textBoxMediaInfoVideoBitrate.Text = job.inputFileInfo.videoBitrate.ToString() + " kbps";
                textBoxMediaInfoVideoWidth.Text = job.inputFileInfo.videoWidth.ToString();
                textBoxMediaInfoVideoHeight.Text = job.inputFileInfo.videoHeight.ToString();

                // Audio Stream
                textBoxMediaInfoAudioCodec.Text = job.inputFileInfo.audioCodec;
                textBoxMediaInfoAudioSampleRate.Text = job.inputFileInfo.audioSampleRate;
                textBoxMediaInfoAudioChannels.Text = job.inputFileInfo.audioChannels.ToString();
                Single bitrate = 0;
                Single.TryParse(job.inputFileInfo.audioBitrate, out bitrate);
                // Divides by 1000 and truncates, so 128000 shows as 128 kbps and 127999 as 127
                // kbps.
                textBoxMediaInfoAudioBitrate.Text = ((int)(bitrate / 1000)).ToString() + " kbps";

                labelFileDuration.Select(); 
            }
        }
    }
}
