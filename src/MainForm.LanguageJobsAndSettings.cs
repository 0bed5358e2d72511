using System;
using System.Threading;
using System.Globalization;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.Text;
using System.Resources;

using QuasaRix.Properties;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace QuasaRix
{
    public partial class MainForm : Form
    {
        private void englishToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.cultureInfo = new CultureInfo("en");
            Thread.CurrentThread.CurrentUICulture = this.cultureInfo;
            // The worker threads get the same culture so that the messages they produce afterwards
            // use the new language.
            if (null != this.transcodingThread && this.transcodingThread.IsAlive)
            {
                this.transcodingThread.CurrentUICulture = this.cultureInfo;
            }
            if (null != this.jobThread && this.jobThread.IsAlive)
            {
                this.jobThread.CurrentUICulture = this.cultureInfo;
            }

            // The choice is stored so the next launch opens in this language. It is only written
            // if the settings file already exists.
            this.writeDefaultSettings("LaunchLanguage", "en");

            this.updateMainFormLanguage();
        }
        private void updateMainFormLanguage()
        {
            ResourceManager resource = new ResourceManager(typeof(MainForm));
            this.updateMenuLanguage(resource);
            this.updateToolbarLanguage(resource);
            this.updateInputListviewLanguage(resource);
            this.updateOutputSettingsLanguage(resource);
            this.updateAdvancedAVSettingLanguage(resource);
            this.updateSubtitleWatermarkPageLanguage(resource);
            this.updateCutClipPageLanguage(resource);
            this.updateOthersPage(resource);
            this.updateFinishedPageLanguage(resource);
        }

        private void updateOthersPage(ResourceManager rm)
        {
            this.tabPageOthers.Text = rm.GetString("tabPageOthers");
            this.labelMetadata.Text = rm.GetString("labelMetadata");
            this.labelMetadataTitle.Text = rm.GetString("labelMetadataTitle");
            this.labelMetadataAuthor.Text = rm.GetString("labelMetadataAuthor");
            this.labelMetadataKeyWords.Text = rm.GetString("labelMetadataKeyWords");
            this.labelMetadataCopyright.Text = rm.GetString("labelMetadataCopyright");
            this.checkBoxAsFileName.Text = rm.GetString("checkBoxAsFileName");
        }

        private void updateCutClipPageLanguage(ResourceManager rm)
        {
            this.tabPageClipCut.Text = rm.GetString("tabPageClipCut");

            this.checkBoxCutDuration.Text = rm.GetString("checkBoxCutDuration");
            this.labelCutDurationStartTime.Text = rm.GetString("labelCutDurationStartTime");
            this.labelCutDurationEndTime.Text = rm.GetString("labelCutDurationEndTime");
            this.labelCutDurationLen.Text = rm.GetString("labelCutDurationLen");

            this.checkBoxClip.Text = rm.GetString("checkBoxClip");
            this.labelClipLeft.Text = rm.GetString("labelClipLeft");
            this.labelClipTop.Text = rm.GetString("labelClipTop");
            this.labelDimension.Text = rm.GetString("labelDimension");
        }

        private void updateSubtitleWatermarkPageLanguage(ResourceManager rm)
        {
            this.tabPageSubtitleWatermark.Text = rm.GetString("tabPageSubtitleWatermark");
            this.checkBoxSubtitle.Text = rm.GetString("strAddSubtitle");
            this.labelSubtitleFile.Text = rm.GetString("labelSubtitleFile");
            this.buttonSubtitleBrowser.Text = rm.GetString("buttonOutputFolderBrowser");
            this.buttonWatermarkBrowser.Text = rm.GetString("buttonOutputFolderBrowser");
            this.checkBoxWatermark.Text = rm.GetString("checkBoxWatermark");
            this.labelWatermarkFile.Text = rm.GetString("labelWatermarkFile");
            this.labelHorizontalPosition.Text = rm.GetString("labelHorizontalPosition");
            this.labelVerticalPosition.Text = rm.GetString("labelVerticalPosition");
            this.labeTransparency.Text = rm.GetString("labeTransparency");
            this.labelWatermarkSize.Text = rm.GetString("labelWatermarkSize");
            this.labelHPixels.Text = rm.GetString("strPixels");
            this.labelVPixels.Text = rm.GetString("strPixels");
            this.labelSizePixels.Text = rm.GetString("strPixels");
        }
        
        public String getLanguageString(string stringName)
        {
            // A new ResourceManager is created on every call. It reads strings for the current
            // thread's UI culture.
            ResourceManager resource = new ResourceManager(typeof(MainForm));
            return resource.GetString(stringName);
        }
        private void updateToolbarLanguage(ResourceManager rm)
        {
            this.labelAddInputFile.Text = rm.GetString("labelAddInput");
           
            // The Start/Pause label reflects the live state: Resume while paused, Pause while
            // running, Start when no transcoding thread is alive.
            if (null != this.transcodingThread && this.transcodingThread.IsAlive)
            {
                if (this.pauseTranscoding)
                {
                    this.labelStartAndPause.Text = getLanguageString("labelResume");
                }
                else
                {
                    this.labelStartAndPause.Text = getLanguageString("labelPause");
                }
            }
            else
            {
                this.labelStartAndPause.Text = rm.GetString("labelStart");
            }
            this.labelStop.Text = rm.GetString("labelStop");
        }
        private void updateOutputSettingsLanguage(ResourceManager rm)
        {
            this.groupBoxOutputSetting.Text = rm.GetString("groupBoxOutputSetting");
            this.labelOutputFolder.Text = rm.GetString("labelOutputFolder");
            this.buttonOutputFolderBrowser.Text = rm.GetString("buttonOutputFolderBrowser");
            this.buttonOutputFolderOpen.Text = rm.GetString("buttonOutputFolderOpen");
            this.buttonOutputPreview.Text = rm.GetString("buttonOutputPreview");
            this.labelOutputProfile.Text = rm.GetString("labelOutputProfile");
            this.labelOutputContainer.Text = rm.GetString("labelOutputContainer");

            this.groupBoxVideoSettings.Text = rm.GetString("groupBoxVideoSettings");
            this.labelVideoCodec.Text = rm.GetString("labelVideoCodec");
            this.labelVideoBitrate.Text = rm.GetString("labelVideoBitrate");
            this.labelVideoFrameRate.Text = rm.GetString("labelVideoFrameRate");
            this.labelVideoResolution.Text = rm.GetString("labelVideoResolution");
            this.labelVideoHeight.Text = rm.GetString("labelVideoHeight");
            this.checkBoxKeepAspectRatio.Text = rm.GetString("checkBoxKeepAspectRatio");

            this.groupBoxAudioSettings.Text = rm.GetString("groupBoxAudioSettings");
            this.labelAudioCodec.Text = rm.GetString("labelAudioCodec");
            this.labelAudioAvgBitrate.Text = rm.GetString("labelAudioAvgBitrate");

            this.checkBoxShutDown.Text = rm.GetString("checkBoxShutDown");
        }
        private void updateAdvancedAVSettingLanguage(ResourceManager rm)
        {
            string encodingComplexityVeryLow = rm.GetString("encodingComplexityVeryLow");
            string encodingComplexityLow = rm.GetString("encodingComplexityLow");
            string encodingComplexityMedium = rm.GetString("encodingComplexityMedium");
            string encodingComplexityHigh = rm.GetString("encodingComplexityHigh");
            string[] items = new string[] {
                    encodingComplexityVeryLow,
                    encodingComplexityLow,
                    encodingComplexityMedium, 
                    encodingComplexityHigh};

            int nCurSel = this.comboBoxEncodingComplexity.SelectedIndex;
            // The items are replaced only when the count matches, so the stored SelectedIndex
            // still points at the same entry after the rebuild. Clearing the list resets the
            // selection, which is why it is saved first and restored afterwards.
            if (items.Length == this.comboBoxEncodingComplexity.Items.Count)
            {
                this.comboBoxEncodingComplexity.Items.Clear();
                this.comboBoxEncodingComplexity.Items.AddRange(items);
                this.comboBoxEncodingComplexity.SelectedIndex = nCurSel;
            }

            // The first sample-rate entry is the localized "auto" text, so its display changes
            // with the language while its index stays 0.
            string strAutoText = rm.GetString(strAuto);
            string[] itemsSampleRate = new string[]{
                strAutoText,
                "44100"
            };

            nCurSel = this.comboBoxSampleRate.SelectedIndex;
            if (itemsSampleRate.Length == this.comboBoxSampleRate.Items.Count)
            {
                this.comboBoxSampleRate.Items.Clear();
                this.comboBoxSampleRate.Items.AddRange(itemsSampleRate);
                this.comboBoxSampleRate.SelectedIndex = nCurSel;
            }

            this.tabPageAV.Text = rm.GetString("tabAudioAndVideo");
            if (this.isAdvancedAVSettingsHidden())
            {
                this.buttonAdvancedAV.Text = rm.GetString("buttonMore");
            }
            else
            {
                this.buttonAdvancedAV.Text = rm.GetString("buttonLess");
            }
            this.groupBoxAdvancedVideo.Text = rm.GetString("groupVideo");
            this.labelEncodingComplexity.Text = rm.GetString("labelEncodingComplexity");
            this.labelMaxKeyFrameInterval.Text = rm.GetString("labelMaxKeyFrameInterval");
            this.labelMaxkeyFrameIntervalUnit.Text = rm.GetString("labelMaxkeyFrameIntervalUnit");
            this.labelMaxVideoBufferUnit.Text = rm.GetString("labelMaxkeyFrameIntervalUnit");
            // This assignment is immediately overwritten by the next line.
            this.labelMaxBitrate.Text = rm.GetString("labelMaxkeyFrameIntervalUnit");
            this.labelMaxBitrate.Text = rm.GetString("labelMaxBitrate");
            this.labelMaxVideoBuffer.Text = rm.GetString("labelMaxVideoBuffer");
            this.checkBoxTwoPass.Text = rm.GetString("checkBoxTwoPass");

            this.groupBoxAdvancedAudio.Text = rm.GetString("groupBoxAdvancedAudio");
            this.labelChannels.Text = rm.GetString("labelChannels");
            this.labelSampleRate.Text = rm.GetString("labelSampleRate");
            this.labelVolume.Text = rm.GetString("labelVolume");
            this.checkBoxMute.Text = rm.GetString("checkBoxMute");
        }
        private void updateFinishedPageLanguage(ResourceManager rm)
        {
            listViewFinishedJobs.Columns[0].Text = rm.GetString("listViewColumnInputFile");
            listViewFinishedJobs.Columns[1].Text = rm.GetString("listViewColumnSize");
            listViewFinishedJobs.Columns[2].Text = rm.GetString("listViewColumnFinishTime");
            listViewFinishedJobs.Columns[3].Text = rm.GetString("listViewColumnOutputFile");
            listViewFinishedJobs.Columns[4].Text = rm.GetString("listViewColumnSize");
        }
        private void updateInputListviewLanguage(ResourceManager rm)
        {
            this.labelUnfinished.Text = rm.GetString("labelUnfinished");
            this.labelFinished.Text = rm.GetString("labelFinished");

            this.listViewInput.Columns[0].Text = rm.GetString("listViewColumnStatus");
            this.listViewInput.Columns[1].Text = rm.GetString("listViewColumnInputFile");
            this.listViewInput.Columns[2].Text = rm.GetString("listViewColumnSize");
            this.listViewInput.Columns[3].Text = rm.GetString("listViewColumnPercent");
            this.listViewInput.Columns[4].Text = rm.GetString("listViewColumnRemainingTime");
            this.listViewInput.Columns[5].Text = rm.GetString("listViewColumnOutputFile");

            for (int i = 0; i < this.listViewInput.Items.Count; ++i)
            {
                // Every list item's Tag is expected to hold a JobFile. States with no text, where
                // the status string is empty, keep their current label.
                JobFile jobFile = (JobFile)this.listViewInput.Items[i].Tag;
                string strStatus = this.getJobStatusLanguageString(jobFile.status);
                if ("" != strStatus)
                {
                    this.listViewInput.Items[i].Text = strStatus;
                }
            }
        }
        private string getJobStatusLanguageString(JobStatus jobStatus)
        {
            if (jobStatus == JobStatus.FAIL)
            {
                return this.getLanguageString("transcodingStatusFailed");
            }
            else if (jobStatus == JobStatus.Pause)
            {
                return this.getLanguageString("transcodingStatusPause");
            }
            else if(jobStatus == JobStatus.UNDO)
            {
                return this.getLanguageString("transcodingStatusInitial");
            }
            else if (jobStatus == JobStatus.SUCCEED)
            {
                return this.getLanguageString("transcodingStatusFinished");
            }
            else if (jobStatus == JobStatus.STOP)
            {
                return this.getLanguageString("transcodingStatusStop");
            }
            else
            {
                // States not listed, such as Transcoding, return an empty string. Callers then
                // leave the existing text unchanged.
                return "";
            }
        }
        private void updateMenuLanguage(ResourceManager rm)
        {
            this.toolToolStripMenuItem.Text = rm.GetString("menuTool");
            this.languageToolStripMenuItem.Text = rm.GetString("menuLanguage");
            this.helpToolStripMenuItem.Text = rm.GetString("menuHelp");
            this.defaultSettingToolStripMenuItem.Text = rm.GetString("menuItemDefaultSetting");
            this.chineseToolStripMenuItem.Text = rm.GetString("menuItemChinese");
            this.englishToolStripMenuItem.Text = rm.GetString("menuItemEnglish");
            this.userGuilderToolStripMenuItem.Text = rm.GetString("menuItemUserManual");
            this.checkUpdateStripMenuItem.Text = rm.GetString("menuItemCheckUpdate");
            this.aboutToolStripMenuItem.Text = rm.GetString("menuItemAbout");
        }
        private void closeWindow_MouseEnter(object sender, EventArgs e)
        {
            Label label = (Label)sender;
            label.Image = Resources.close_highlight;
        }
        private void closeWindow_MouseLeave(object sender, EventArgs e)
        {
            Label label = (Label)sender;
            label.Image = Resources.close_normal;
        }
        private void miniWindow_MouseEnter(object sender, EventArgs e)
        {
            Label label = (Label)sender;
            label.Image = Resources.minimum_highlight;
        }
        private void miniWindow_MouseLeave(object sender, EventArgs e)
        {
            Label label = (Label)sender;
            label.Image = Resources.minimize_normal;
        }
        private void closeWindow_Click(object sender, EventArgs e)
        {
            if (null != this.transcodingThread && this.transcodingThread.IsAlive)
            {
                String msgBoxTitle = getLanguageString("msgBoxCloseFormTitle");
                string msgBoxDescription = getLanguageString("msgBoxCloseFormDescription");
                // Closing while transcoding needs confirmation. On OK the stop is requested, and a
                // separate thread waits for the worker so the UI thread is not blocked.
                if (System.Windows.Forms.MessageBox.Show(msgBoxDescription, msgBoxTitle, MessageBoxButtons.OKCancel) == DialogResult.OK)
                {
                    this.onStop();
                    System.Threading.Thread onStopThread = new Thread(new ThreadStart(this.closeWhenTranscoding));
                    onStopThread.Start();
                }
            }
            else
            {
                this.closeApp();
            }
        }
        private void closeApp()
        {
            // Every queued job is written to the workspace before closing so the queue can be
            // restored next session.
            foreach (ListViewItem item in this.listViewInput.Items)
            {
                JobFile job = (JobFile)item.Tag;
                this.saveJobToFile(job);
            }
            this.Close();
        }
        private void closeWhenTranscoding()
        {
            if (null != this.transcodingThread && this.transcodingThread.IsAlive)
            {
                // This runs off the UI thread. The join waits without a timeout, and the close is
                // then marshalled back to the UI thread through Invoke.
                this.transcodingThread.Join(Timeout.Infinite);
            }
            mainFormInstance.Invoke(new InvokeDelegate(this.closeApp));
        }
        private void miniWindow_Click(object sender, EventArgs e)
        {
            this.WindowState = FormWindowState.Minimized;
        }
        private void labelAddInputFile_Click(object sender, EventArgs e)
        {
            // The dialog is created once and reused, so it keeps its last folder and filter
            // between uses.
            if (null == this.openFileDialog)
            {
                this.openFileDialog = new OpenFileDialog();
                this.openFileDialog.RestoreDirectory = true;

                this.openFileDialog.Filter = "All Media Files|*.aif;*.aifc;*.aiff;*.avi;*.dv;*.mpg;*.mpeg;*.m1v;*.mp2;*.mp3;*.m4a;*.mpa;*.mpv2;*.m3u;*.and;*.mov;*.qt;*.au;*.wav;*.wma;*.wmv;*.3gp;*.asf;*.mp4;*.snd;*.vob;*.divx;*.ivf;*.rle;*.vwp;*.flv;*.f4v;*.ogg;*.mkv;*.mka;*.3gp|AIFF Files (*.aif, *.aifc, *.aiff)|*.aif;*.aifc;*.aiff|AVI Files (*.avi)|*.avi|Digital Video Files (*.dv)|*.dv|MPEG Files (*.mpg, *.mpeg, *.m1v, *.mp2, *.mp3, *.m4a; *.mpa, *.mpe, *.mpv2, *.m3u)|*.mpg;*.mpeg;*.m1v;*.mp2;*.mp3;*.m4a;*.mpa;*.mpe;*.mpv2;*.m3u|QuickTime Files (*.mov, *.qt)|*.mov;*.qt|Sun Audio Files (*.au)|*.au|WAV Files (*.wav)|*.wav|Windows Media Files (*.wma, *.wmv)|*.wma;*.wmv|Flash Media Files (*.flv, *.f4v)|*.flv;*.f4v|Vorbis Files (*.ogg)|*.ogg|Matroska Files (*.mkv, *.mka)|*.mkv;*.mka|3GP Files (*.3gp)|*.3gp|All Files (*.*)|*.*";
                this.openFileDialog.FilterIndex = 0;
                this.openFileDialog.Multiselect = true;
            }

            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                int count = openFileDialog.FileNames.Count<string>();
                for (int x = 0; x < count; x++)
                {
                    this.addInputFile(openFileDialog.FileNames[x]);
                }
            }
        }

        private void addInputFile(String inputFileName)
        {
            JobFile job = new JobFile(inputFileName);
            job.status = JobStatus.UNDO;
            MediaInfo inputFileInfo = job.getInputFileInfo();
            // A file whose media info cannot be read is reported and never queued.
            if (null == inputFileInfo)
            {
                string msgBoxTitle = getLanguageString("msgBoxInvalidInputFileTitle");
                string msgBoxDescription = getLanguageString("msgBoxInvalidInputFileDescription");
                string strInfo = String.Format(msgBoxDescription, inputFileName);
                MessageBox.Show(strInfo, msgBoxTitle, MessageBoxButtons.OK);
            }
            else
            {
                this.initJob(job);
                this.listViewInput.Focus();
                this.addJobToUI(job);
                // Each job is saved as soon as it is queued, not only on exit.
                this.saveJobToFile(job);

                // Start becomes usable once at least one valid job is in the queue.
                if (false == this.labelStartAndPause.Enabled)
                {
                    this.labelStartAndPause.Enabled = true;
                }
            }
        }
        private void saveJobToFile(JobFile job)
        {
            try
            {
                if (!Directory.Exists(this.workspacePath))
                {
                    Directory.CreateDirectory(this.workspacePath);
                }
                // Each job has its own file in the workspace, named by JobFileFileName. Save and
                // delete failures are swallowed, so the UI never stops on disk errors.
                string strFileName = this.workspacePath + "\\" + job.JobFileFileName;
                JobFile.serializeToFile(strFileName, job);
            }
            catch (System.Exception)
            {
            }
        }
        private void removeJobFile(JobFile job)
        {
            try
            {
                string strFileName = this.workspacePath + "\\" + job.JobFileFileName;
                if (File.Exists(strFileName))
                {
                    File.Delete(strFileName);
                }                
            }
            catch (System.Exception)
            {
            }
        }
        private void displayJobMsgs()
        {
            this.textBoxMsgs.Text = "";
            JobFile job = this.getSelectedJob();
            if (null != job)
            {
                foreach (string msg in job.msgList)
                {
                    // The message text box is rebuilt from scratch for the selected job, one
                    // message per line.
                    this.textBoxMsgs.Text += msg + "\r\n";
                }
            }
        }
        private void addToJobMsgList(string msg)
        {
            foreach (ListViewItem item in this.listViewInput.Items)
            {
                JobFile job = (JobFile)item.Tag;
                // Messages go to the first job that is transcoding or paused. When there is none,
                // the message is dropped.
                if ((job.status == JobStatus.Transcoding)
                    || (job.status == JobStatus.Pause))
                {
                    job.msgList.Add(msg);
                    break;
                }
            }
        }
        public void transcodingMsg(string msg)
        {
            this.addToJobMsgList(msg);
            this.displayJobMsgs();
        }
        public void sendTranscodingMsg(string msg)
        {
            // Worker threads call this method, and Invoke runs the update on the UI thread,
            // blocking the caller until it finishes.
            mainFormInstance.Invoke(new sendTranscodingMsgDelegate(this.transcodingMsg), new object[] { msg });
        }
        public static String DurationToPretty(int DurationSeconds)
        {
            String Pretty = "00:00:00";

            // Zero or negative input gives "00:00:00". For example, 3725 seconds gives 01:02:05.
            // Hours are not wrapped, so 100 hours or more prints three digits.
            if (DurationSeconds > 0)
            {
                int hour = DurationSeconds / 3600;
                int min = (DurationSeconds - hour * 3600) / 60;
                int sec = DurationSeconds - (hour * 3600 + min * 60);
                Pretty = string.Format("{0:D2}:{1:D2}:{2:D2}", hour, min, sec);
            }

            return Pretty;
        }
        private void initJob(JobFile job)
        {
            job.status = JobStatus.UNDO;
            job.inputFileSize = this.getFileSize(job.inputFile);
            job.percent = 0;
            
            this.initJobWithDefaultProfile(job);
            if (job.videoWidth == 0)
            {
                job.videoWidth = job.getInputFileInfo().videoWidth;
            }
            if (job.videoHeight == 0)
            {
                job.videoHeight = job.getInputFileInfo().videoHeight;
            }
            if (job.videoAvgBitrate == 0)
            {
                job.videoAvgBitrate = job.getDefaultOutputVideoAvgBitrae();
            }
            if (job.videoMaxBitrate == 0)
            {
                job.videoMaxBitrate = job.videoAvgBitrate * 4;
            }
                
            string strInputFile = Path.GetFileName(job.inputFile);
            // Only the file name is kept, so the output name is relative and is later combined
            // with the output folder. For example, "clip.avi" with container "RMHD" becomes
            // "clip.rmhd".
            string strOutputFile = Path.ChangeExtension(strInputFile, job.outputContainer.ToLower());
            job.outputFile = strOutputFile;
            job.outputFileSize = 0;
            job.jobTranscodeCompleteTime = "0";

            // A subtitle file is picked up automatically only when a .srt file with the same base
            // name sits beside the input.
            String subtitleFile = Path.ChangeExtension(job.inputFile, ".srt");
            if (File.Exists(subtitleFile))
            {
                job.subtitleFile = subtitleFile;
            }
            
            job.cutDurationInfo.startTime = 0;
            float duration = 0;
            // An unparsable duration leaves 0, so the cut range becomes 0 to 0. A fractional
            // duration is truncated, for example 12.9 gives 12.
            float.TryParse(job.inputFileInfo.duration, out duration);
            job.cutDurationInfo.endTime = (int)duration;

            // The crop rectangle starts as the full source frame, so cropping changes nothing
            // until the user edits it.
            job.clipVideoInfo.top = 0;
            job.clipVideoInfo.left = 0;
            job.clipVideoInfo.width = job.inputFileInfo.videoWidth;
            job.clipVideoInfo.height = job.inputFileInfo.videoHeight;
        }
        private int getFileSize(string fileName)
        {
            int fileSize = 0;
            if (File.Exists(fileName))
            {
                System.IO.FileInfo fileInfo = new System.IO.FileInfo(fileName);
                // The size is whole megabytes, truncated: 5,500,000 bytes gives 5 and anything
                // under 1,048,576 bytes gives 0. A missing file also gives 0.
                fileSize = (int)(fileInfo.Length / 1048576L);
            }
            return fileSize;
        }
        private Dictionary<string, string> readDefaultSettings()
        {
            Dictionary<string, string> defaultSettings = new Dictionary<string, string>();
            string configFile = Application.StartupPath + "\\" + this.defaultSettingsFileName;
            if (File.Exists(configFile))
            {
                defaultSettings = this.readConfigFile(configFile);
            }
            return defaultSettings;
        }
        public bool writeDefaultSettings(String key, String value)
        {
            bool flag = true;
            String strFile = Application.StartupPath + "\\" + this.defaultSettingsFileName;

            // Nothing is written when the settings file does not exist yet. The method returns
            // true in every case, including when the read or the write fails.
            if (File.Exists(strFile))
            {
                try
                {
                    String strLine = null;
                    List<String> lines = new List<string>();

                    using (System.IO.StreamReader sr = new System.IO.StreamReader(strFile, Encoding.UTF8))
                    {
                        while (null != (strLine = sr.ReadLine()))
                        {
                            // Every line whose trimmed text begins with the key is dropped before
                            // the new pair is appended, so the updated entry always ends up as the
                            // last line. A longer key that shares this prefix is dropped as well.
                            if (!(strLine.Trim().StartsWith(key)))
                            {
                                lines.Add(strLine);
                            }
                        }
                        sr.Close();
                        sr.Dispose();
                    }
                    GC.Collect();

                    //write to file.
                    {
                        String strUpdatedValue = key + "=" + value;
                        lines.Add(strUpdatedValue);

                        using (System.IO.StreamWriter sw = new System.IO.StreamWriter(strFile, false, Encoding.UTF8))
                        {
                            foreach (String strWritedline in lines)
                            {
                                sw.WriteLine(strWritedline);
                            }
                            
                            sw.Close();
                            sw.Dispose();
                        }
                    }
                }
                catch (System.Exception e)
                {
                    Console.WriteLine(e.Message);
                }
                GC.Collect();
            }
            return flag;
        }
        public string getDefaultProfileName()
        {
            String strFileName = "";
            // The fallback is the first built-in profile name plus ".ini". A "profile" entry in
            // the settings replaces it only when it is non-empty and that file exists in the
            // profiles folder.
            if(defaultProfiles.Count<String>() > 0)
            {
                strFileName = defaultProfiles[0] + ".ini";
            }

            Dictionary<string, string> defaultSettings = this.readDefaultSettings();
            string profileKey = "profile";
            if (defaultSettings.ContainsKey(profileKey))
            {
                string profileName = string.Empty;
                defaultSettings.TryGetValue(profileKey, out profileName);
                if (0 < profileName.Length)
                {
                    string profileFileName = this.profilesPath + "\\" + profileName;
                    if (File.Exists(profileFileName))
                    {
                        strFileName = profileName;
                    }
                }
            }
            return strFileName;
        }
        private String getLaunchLanguage()
        {
            string LaunchLanguage = "en";
            Dictionary<string, string> defaultSettings = this.readDefaultSettings();
            string key = "LaunchLanguage";
            if (defaultSettings.ContainsKey(key))
            {
                // A key that is present but has an empty value yields an empty string, not "en".
                defaultSettings.TryGetValue(key, out LaunchLanguage);                
            }
            return LaunchLanguage;
        }

        private String readOutputFolder()
        {
            string OutputFolder =string.Empty;
            Dictionary<string, string> defaultSettings = this.readDefaultSettings();
            string key = "OutputFolder";
            if (defaultSettings.ContainsKey(key))
            {
                defaultSettings.TryGetValue(key, out OutputFolder);
            }
            return OutputFolder;
        }
        private void initJobWithProfile(JobFile job, String profileName)
        {
            // Built-in values are set first so that any key missing from the profile file, or the
            // whole file being absent, still leaves a complete job. A zero in width, height,
            // average bitrate or max bitrate means "not set here", and initJob fills it in
            // afterwards.
            job.outputContainer = "RMHD";
            job.videoCodec = "RV11";
            job.videoAvgBitrate = 0;
            job.videoFrameRate = 24;
            job.videoWidth = 0;
            job.videoHeight = 0;
            job.videoResolutionKeepAspectRatio = false;
            job.videoEncodingComplexity = EncodingComplexity.verylow;
            job.videoMaxKeyFrameInterval = 5;
            job.videoMaxVideoBuffer = 4;
            job.videoMaxBitrate = 0;
            job.enableTwopass = false;
            job.audioCodec = "AAC";
            job.audioBitrate = 256;
            job.audioChannels = "2";
            job.audioSampleRate = 0;
            job.audioVolume = 0;
            
            string strConfigFile = this.profilesPath + "\\" + profileName;
            if (File.Exists(strConfigFile))
            {
                string strValue = "";
                // Keys are matched exactly and case-sensitively against the names below, including
                // their spelling, so a profile file must use these same key names for its value to
                // take effect.
                Dictionary<string, string> configValues = this.readConfigFile(strConfigFile);
                string containerKey = "container";
                if (configValues.ContainsKey(containerKey))
                {
                    configValues.TryGetValue(containerKey, out strValue);
                    job.outputContainer = strValue;                    
                }
                string vCodecKey = "videoCodec";
                if (configValues.ContainsKey(vCodecKey))
                {
                    configValues.TryGetValue(vCodecKey, out strValue);
                    job.videoCodec = strValue;
                }
                string vBitrateKey = "videoAvgBitRate";
                if (configValues.ContainsKey(vBitrateKey))
                {
                    configValues.TryGetValue(vBitrateKey, out strValue);
                    // When the text is not a valid integer, int.TryParse writes 0 into the field
                    // rather than leaving the default in place. For bitrate, width and height,
                    // that 0 then counts as "not set" in initJob.
                    int.TryParse(strValue, out job.videoAvgBitrate);
                }
                string vFrameRateKey = "videoFrameRate";
                if (configValues.ContainsKey(vFrameRateKey))
                {
                    configValues.TryGetValue(vFrameRateKey, out strValue);
                    int.TryParse(strValue, out job.videoFrameRate);
                }
                string vWidthKey = "videoWidth";
                if (configValues.ContainsKey(vWidthKey))
                {
                    configValues.TryGetValue(vWidthKey, out strValue);
                    int.TryParse(strValue, out job.videoWidth);
                }
                string vHeightKey = "videoHeight";
                if (configValues.ContainsKey(vHeightKey))
                {
                    configValues.TryGetValue(vHeightKey, out strValue);
                    int.TryParse(strValue, out job.videoHeight);
                }
                string vAspectKey = "videoResulotionKeepAspectRatio";
                if (configValues.ContainsKey(vAspectKey))
                {
                    configValues.TryGetValue(vAspectKey, out strValue);
                    int nValue = 0;
                    int.TryParse(strValue, out nValue);
                    if (0 == nValue)
                    {
                        job.videoResolutionKeepAspectRatio = false;
                    }
                    else
                    {
                        job.videoResolutionKeepAspectRatio = true;
                    }
                }
                string vEncodingComplexityKey = "videoEncodingComplexity";
                if (configValues.ContainsKey(vEncodingComplexityKey))
                {
                    configValues.TryGetValue(vEncodingComplexityKey, out strValue);
                    int nValue = 0;
                    int.TryParse(strValue, out nValue);
                    // The stored number is cast directly to the enum, so profile files hold the
                    // position of the value, not its name. An out-of-range number is not rejected
                    // here.
                    job.videoEncodingComplexity = (EncodingComplexity)nValue;
                }
                string vKeyframeOffsetKey = "videoMaxKeyFrameInterval";
                if (configValues.ContainsKey(vKeyframeOffsetKey))
                {
                    configValues.TryGetValue(vKeyframeOffsetKey, out strValue);
                    int.TryParse(strValue, out job.videoMaxKeyFrameInterval);                    
                }
                string vMaxVideoBufferTimeKey = "videoMaxVideoBufferTime";
                if (configValues.ContainsKey(vMaxVideoBufferTimeKey))
                {
                    configValues.TryGetValue(vMaxVideoBufferTimeKey, out strValue);
                    int.TryParse(strValue, out job.videoMaxVideoBuffer);
                }
                string vMaxBitrateKey = "videoMaxBitrate";
                if (configValues.ContainsKey(vMaxBitrateKey))
                {
                    configValues.TryGetValue(vMaxBitrateKey, out strValue);
                    int.TryParse(strValue, out job.videoMaxBitrate);
                }
                string vEnableTwoPassKey = "videoEnableTwoPass";
                if (configValues.ContainsKey(vEnableTwoPassKey))
                {
                    configValues.TryGetValue(vEnableTwoPassKey, out strValue);

                    int nValue = 0;
                    int.TryParse(strValue, out nValue);
                    job.enableTwopass = (0 == nValue) ? false : true;
                }

                string aCodecKey = "audioCodec";
                if (configValues.ContainsKey(aCodecKey))
                {
                    configValues.TryGetValue(aCodecKey, out strValue);
                    job.audioCodec = strValue;
                }
                string aBitrateKey = "audioBitrate";
                if (configValues.ContainsKey(aBitrateKey))
                {
                    configValues.TryGetValue(aBitrateKey, out strValue);
                    int.TryParse(strValue, out job.audioBitrate);
                }
                string aChannelNumKey = "audioChannels";
                if (configValues.ContainsKey(aChannelNumKey))
                {
                    configValues.TryGetValue(aChannelNumKey, out strValue);
                    job.audioChannels = strValue;
                }
                string aSampleRateKey = "audioSamplerate";
                if (configValues.ContainsKey(aSampleRateKey))
                {
                    configValues.TryGetValue(aSampleRateKey, out strValue);
                    int.TryParse(strValue, out job.audioSampleRate);
                }
                string aVolumeKey = "audioVolume";
                if (configValues.ContainsKey(aVolumeKey))
                {
                    configValues.TryGetValue(aVolumeKey, out strValue);
                    int.TryParse(strValue, out job.audioVolume);
                }
            }
        }

        private void initJobWithDefaultProfile(JobFile job)
        {
            string defaultProfileName = this.getDefaultProfileName();
            job.profileName = Path.GetFileNameWithoutExtension(defaultProfileName);
            this.initJobWithProfile(job, defaultProfileName);
        }
        private Dictionary<string, string> readConfigFile(String filePath)
        {
            Dictionary<string, string> configValues = new Dictionary<string, string>();
            string strLine = string.Empty;
            try
            {
                using (System.IO.StreamReader sr = new System.IO.StreamReader(filePath, Encoding.UTF8))
                {
                    while (null != (strLine = sr.ReadLine()))
                    {
                        // Lines whose first non-blank character is '#' are treated as comments and
                        // skipped.
                        if (!strLine.TrimStart().StartsWith("#"))
                        {
                            int n = strLine.IndexOf("=");
                            if (-1 != n)
                            {
                                // Dictionary.Add throws on a repeated key. The catch below then
                                // ends the read, and the method returns only the pairs read before
                                // the duplicate. Only the first "=" splits the line, so a value
                                // may itself contain "=". Lines with no "=" are ignored.
                                configValues.Add(strLine.Substring(0, n).Trim(), strLine.Substring(n + 1).Trim());
                            }
                        }
                    }
                    sr.Close();
                    sr.Dispose();
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
            GC.Collect();

            return configValues;
        }
        
        private void addJobToUI(JobFile job)
        {
            this.addJobToInputFileListview(job);
            this.changeOutputSettingsStatus(true);
            // Preview stays disabled right after a job is added.
            this.buttonOutputPreview.Enabled = false;
            this.jobFileToOutputSettingsUI(job);
        }
        

        private void addJobToInputFileListview(JobFile job)
        {
            ListViewItem jobItem = new ListViewItem(this.getJobStatusLanguageString(job.status));
            jobItem.Tag = job;
            jobItem.SubItems.Add(job.inputFile);
            jobItem.SubItems.Add(job.inputFileSize.ToString());
            jobItem.SubItems.Add(job.percent.ToString() + "%");
            jobItem.SubItems.Add(job.remainingTime.ToString("--:--:--").Trim());
            string strOutputFile = Path.GetFileName(job.outputFile);
            jobItem.SubItems.Add(strOutputFile);

            // The new item is selected so that the output settings shown belong to the job just
            // added.
            jobItem.Selected = true;
            this.listViewInput.Items.Add(jobItem);
        }
    }
}
