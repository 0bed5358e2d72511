using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace QuasaRix.Tests
{
    /// <summary>
    /// Each test gets its own Workplace from WindowTest, so the saved queue, settings and output
    /// folder start empty.
    /// </summary>
    public class MainWindowTests : WindowTest
    {
        [Fact]
        public void WindowOpensWithQueueToolbarSettingsAndMenus()
        {
            MainForm form = place.Open();

            Assert.Equal("Start", Get<Label>(form, "labelStartAndPause").Text);
            Assert.False(Get<Label>(form, "labelStartAndPause").Enabled);
            Assert.False(Get<Label>(form, "labelStop").Enabled);
            Assert.Equal("Input file", Get<ListView>(form, "listViewInput").Columns[1].Text);
            Assert.True(Get<ListView>(form, "listViewInput").Visible);
            Assert.Equal(new[] { "Audio / Video", "Subtitle / Watermark", "Cut / Crop", "Metadata" },
                Get<TabControl>(form, "tabControlEncoderSettings").TabPages.Cast<TabPage>().Select(p => p.Text));
            Assert.Equal(MainForm.defaultProfiles, Get<ComboBox>(form, "comboBoxOutputProfile").Items.Cast<string>());
            Assert.Equal(new[] { "Tool", "Language", "Help" }, new[] { "toolToolStripMenuItem", "languageToolStripMenuItem", "helpToolStripMenuItem" }.Select(m => Get<ToolStripMenuItem>(form, m).Text));
            // A height of 25 is the collapsed advanced panel; the settings test expects it above
            // 100 after the More button.
            Assert.Equal(25, Get<Panel>(form, "panelAdvancedAVSettings").Height);
        }

        [Fact]
        public void AddedVideoIsProbedAndQueuedWhileATextFileIsRefused()
        {
            MainForm form = place.Open();
            // a.mp4 is made at 320x240 and 10 s, so the probe values below come from that file;
            // the output keeps the base name with the .rmhd extension.
            JobFile job = place.Add(form, Workplace.Media("a.mp4"));

            Assert.Equal(320, job.inputFileInfo.videoWidth);
            Assert.Equal("h264", job.inputFileInfo.vidoeCodec);
            Assert.Equal("Default", job.profileName);
            Assert.Equal("a.rmhd", job.outputFile);
            // With no cut set, the end time is the whole length, 10 s.
            Assert.Equal(10, job.cutDurationInfo.endTime);
            Assert.Equal("Waiting", Get<ListView>(form, "listViewInput").Items[0].Text);
            Assert.True(Get<Label>(form, "labelStartAndPause").Enabled);
            // The job is written to the workspace as soon as it is queued, before anything is
            // started.
            Assert.True(File.Exists(Path.Combine(place.folder, "QuasaRixWorkspace", job.JobFileFileName)));

            // The refusal comes as one message box, and the queue still holds only the video.
            var dialogs = UI.AnswerDialogs(() => place.Add(form, Workplace.Media("notes.txt")));
            Assert.Contains("notes.txt is not a media file", Assert.Single(dialogs));
            Assert.Single(Workplace.Jobs(form));
        }

        [Fact]
        public void EveryOutputSettingLandsInTheJobAndSurvivesARestart()
        {
            MainForm form = place.Open();
            JobFile job = place.Add(form, Workplace.Media("a.mp4"));
            Get<ComboBox>(form, "comboBoxOutputContainer").SelectedItem = "RMVB";
            Get<ComboBox>(form, "comboBoxVideoCodec").SelectedItem = "RV9";
            Get<TextBox>(form, "textBoxVideoAvgBitrate").Text = "900";
            Get<NumericUpDown>(form, "numericUpDownVideoFrameRate").Value = 30;
            Get<CheckBox>(form, "checkBoxKeepAspectRatio").Checked = true;
            // Focus goes to the height box first so the change is taken as the user's edit. With
            // the aspect ratio kept, the width follows the 320x240 input: 120 × 320 / 240 = 160.
            Get<TextBox>(form, "textBoxVideoHeight").Focus();
            Get<TextBox>(form, "textBoxVideoHeight").Text = "120";
            Get<ComboBox>(form, "comboBoxAudioBitrate").SelectedItem = "128";
            // Handlers are invoked by name with a null sender, as UI.Click does.
            UI.Click(form, "buttonAdvancedAV_Click");
            Assert.True(Get<Panel>(form, "panelAdvancedAVSettings").Height > 100);
            Assert.Equal("Less <<", Get<Button>(form, "buttonAdvancedAV").Text);
            Get<ComboBox>(form, "comboBoxEncodingComplexity").SelectedIndex = 2;
            Get<NumericUpDown>(form, "numericUpDownMaxkeyFrameInterval").Value = 7;
            Get<TextBox>(form, "textBoxMaxBitrate").Text = "5000";
            Get<NumericUpDown>(form, "numericUpDownMaxVideoBuffer").Value = 6;
            Get<CheckBox>(form, "checkBoxTwoPass").Checked = true;
            Get<ComboBox>(form, "comboBoxSampleRate").SelectedIndex = 1;
            Get<TrackBar>(form, "trackBarAudioVolume").Value = 5;
            // Setting Value from code does not raise Scroll, so the handler is called directly;
            // the same holds for the transparency bar below.
            UI.Click(form, "trackBarAudioVolume_Scroll");
            Get<CheckBox>(form, "checkBoxMute").Checked = true;
            Get<CheckBox>(form, "checkBoxSubtitle").Checked = true;
            Get<TextBox>(form, "textBoxSubtitle").Text = Workplace.Media("sub.srt");
            Get<CheckBox>(form, "checkBoxWatermark").Checked = true;
            Get<TextBox>(form, "textBoxWatermark").Text = Workplace.Media("wm.png");
            Get<NumericUpDown>(form, "numericUpDownWatermarkWidth").Value = 64;
            Get<TabControl>(form, "tabControlEncoderSettings").SelectedIndex = 1;
            Get<TrackBar>(form, "trackBarTransparency").Focus();
            Get<TrackBar>(form, "trackBarTransparency").Value = 40;
            UI.Click(form, "trackBarTransparency_Scroll");
            Get<CheckBox>(form, "checkBoxCutDuration").Checked = true;
            // A cut from 2 s to 8 s is stored as seconds and shown back as a length of 00:00:06
            // after the restart.
            Get<MaskedTextBox>(form, "maskedTextBoxCutDurationStartTime").Text = "00:00:02";
            Get<MaskedTextBox>(form, "maskedTextBoxCutDurationEndTime").Text = "00:00:08";
            Get<CheckBox>(form, "checkBoxClip").Checked = true;
            Get<NumericUpDown>(form, "numericUpDownClipLeft").Value = 10;
            Get<NumericUpDown>(form, "numericUpDownClipWidth").Value = 200;
            Get<TextBox>(form, "textBoxMetadataAuthor").Text = "Me";
            // Title as file name makes the title the output base name, "a", and disables the title
            // box.
            Get<CheckBox>(form, "checkBoxAsFileName").Checked = true;

            // Closing saves the queue and reopening reads it back, so everything below checks the
            // reloaded job rather than the edited object.
            UI.Click(form, "closeWindow_Click");
            Assert.True(form.IsDisposed);
            form = place.Open();
            job = Assert.Single(Workplace.Jobs(form));

            // Choosing RMVB changes the output extension.
            Assert.Equal("a.rmvb", job.outputFile);
            Assert.Equal("RV9", job.videoCodec);
            Assert.Equal(new[] { 900, 30, 160, 120, 128 }, new[] { job.videoAvgBitrate, job.videoFrameRate, job.videoWidth, job.videoHeight, job.audioBitrate });
            Assert.Equal(EncodingComplexity.medium, job.videoEncodingComplexity);
            // Sample rate index 1 is read back as 44100.
            Assert.Equal(new[] { 7, 5000, 6, 44100, 5 }, new[] { job.videoMaxKeyFrameInterval, job.videoMaxBitrate, job.videoMaxVideoBuffer, job.audioSampleRate, job.audioVolume });
            Assert.True(job.enableTwopass && job.isMuteAudio && job.isAddSubtitle && job.isAddWatermark && job.isCutDuration && job.isClipVideo);
            Assert.Equal(Workplace.Media("sub.srt"), job.subtitleFile);
            Assert.Equal(Workplace.Media("wm.png"), job.watermarkInfo.watermarkFile);
            Assert.Equal(new[] { 64, 40 }, new[] { job.watermarkInfo.watermarkWidth, job.watermarkInfo.transparency });
            Assert.Equal(new[] { 2, 8, 10, 200 }, new[] { job.cutDurationInfo.startTime, job.cutDurationInfo.endTime, job.clipVideoInfo.left, job.clipVideoInfo.width });
            Assert.Equal(new[] { "Me", "a" }, new[] { job.metadataInfo.author, job.metadataInfo.title });
            Assert.True(job.metadataInfo.isTitleSameAsOutputFileName);
            Assert.Equal("00:00:06", Get<MaskedTextBox>(form, "maskedTextBoxCutLen").Text);
            Assert.False(Get<TextBox>(form, "textBoxMatadataTitle").Enabled);
        }
    
        /// <summary>
        /// Answers the save-profile dialog by filling its fields and running its OK handler.
        /// Returning true tells AnswerDialogs the window was dealt with, so it does not also close
        /// it with OK.
        /// </summary>
        static void AnswerSaveProfileDialog(MainForm form, bool save, string name, bool delete, string deleted)
        {
            UI.AnswerDialogs(() => UI.Click(form, "buttonOutputProfileSave_Click"), DialogResult.OK, dialog =>
            {
                if (dialog is SaveProfileDlg)
                {
                    UI.Get<CheckBox>(dialog, "checkBoxSaveProfile").Checked = save;
                    UI.Get<TextBox>(dialog, "textBoxNewProfileName").Text = name;
                    UI.Get<CheckBox>(dialog, "checkBoxDeleteProfile").Checked = delete;
                    UI.Get<ComboBox>(dialog, "comboBoxDeleteProfile").Text = deleted;
                    UI.Click(dialog, "buttonSaveProfileDlgOk_Click");
                }
                return true;
            });
        }

        [Fact]
        public void ProfilesAreChosenSavedDeletedAndMadeTheDefault()
        {
            MainForm form = place.Open();
            JobFile job = place.Add(form, Workplace.Media("a.mp4"));
            ComboBox profiles = Get<ComboBox>(form, "comboBoxOutputProfile");
            profiles.SelectedItem = "720p";
            // Picking a profile rewrites the job at once: 720p gives 1280x720 at 3000.
            Assert.Equal(new[] { 1280, 720, 3000 }, new[] { job.videoWidth, job.videoHeight, job.videoAvgBitrate });
            Assert.Equal("720p", job.profileName);

            Get<TextBox>(form, "textBoxVideoAvgBitrate").Text = "1234";
            AnswerSaveProfileDialog(form, true, "mine", false, "");
            // User profiles are files named <name>.ini under the program's profiles folder;
            // Workplace removes all but the defaults before each test.
            string mine = Path.Combine(Application.StartupPath, "profiles", "mine.ini");
            Assert.Contains("videoAvgBitRate=1234", File.ReadAllText(mine));
            Assert.Single(profiles.Items.Cast<string>(), "mine");

            // Names are checked: one that exists (in any case) or holds a bad character is refused.
            var refused = UI.AnswerDialogs(() =>
            {
                // The dialog is built directly with the current names so each refused name can be
                // tried in turn. Every refusal is a message box that AnswerDialogs closes.
                SaveProfileDlg dialog = new SaveProfileDlg(form, profiles.Items.Cast<string>().ToList());
                UI.Get<CheckBox>(dialog, "checkBoxSaveProfile").Checked = true;
                foreach (string name in new[] { "MINE", "a/b", "  " })
                {
                    UI.Get<TextBox>(dialog, "textBoxNewProfileName").Text = name;
                    UI.Click(dialog, "buttonSaveProfileDlgOk_Click");
                }
            });
            // "MINE" matches the saved "mine" ignoring case; a slash and a blank name both fall
            // under bad characters.
            Assert.Equal(3, refused.Count);
            Assert.Contains("already exists", refused[0]);
            Assert.All(refused.Skip(1), text => Assert.Contains("characters a file name cannot hold", text));

            // Delete only: save is unchecked and "mine" is chosen in the delete box. Its file and
            // its list entry both go.
            AnswerSaveProfileDialog(form, false, "", true, "mine");
            Assert.False(File.Exists(mine));
            Assert.DoesNotContain("mine", profiles.Items.Cast<string>());

            profiles.SelectedItem = "480p";
            // The default setting applies to jobs added afterwards; 480p gives width 854.
            UI.Click(form, "defaultSettingToolStripMenuItem_Click");
            JobFile next = place.Add(form, Workplace.Media("b.mp4"));
            Assert.Equal("480p", next.profileName);
            Assert.Equal(854, next.videoWidth);
        }

        [Fact]
        public void QueueIsManagedFromTheToolbarKeysAndMenus()
        {
            // Explorer and IExplore are replaced by shell scripts first on PATH that log their
            // arguments, so folder and manual opens can be checked.
            string explorer = place.FakeProgram("Explorer.exe");
            string browser = place.FakeProgram("IExplore.exe");
            MainForm form = place.Open();
            JobFile first = place.Add(form, Workplace.Media("a.mp4"));
            JobFile second = place.Add(form, Workplace.Media("b.mp4"));

            // The last added job is the selected one, so moving up puts it first and moving down
            // puts it back.
            UI.Click(form, "pictureBoxMoveUp_Click");
            Assert.Equal(new[] { second, first }, Workplace.Jobs(form));
            UI.Click(form, "pictureBoxMoveDown_Click");
            Assert.Equal(new[] { first, second }, Workplace.Jobs(form));

            // Menu item states are set when the menu opens; nothing is running, so Stop stays
            // disabled.
            UI.Click(form, "contextMenuStripInputListView_Opened");
            Assert.True(Get<ToolStripMenuItem>(form, "ToolStripMenuItemDeleteJob").Enabled);
            Assert.False(Get<ToolStripMenuItem>(form, "toolStripMenuItemStop").Enabled);
            Assert.Equal("Start", Get<ToolStripMenuItem>(form, "toolStripMenuItemStartAndPause").Text);

            var info = UI.AnswerDialogs(() => UI.Click(form, "ToolStripMenuItemInputFileInfo_Click"));
            Assert.Contains("h264", Assert.Single(info));
            var about = UI.AnswerDialogs(() => UI.Click(form, "aboutToolStripMenuItem_click"));
            Assert.Contains("QuasaRix HD 16.1.0.1", Assert.Single(about));

            UI.Click(form, "toolStripMenuItemOpenOutputFolder_Click");
            UI.Click(form, "toolStripMenuItemOpenInputFileFolder_Click");
            UI.Click(form, "userGuilderToolStripMenuItem_Click");
            // The programs start asynchronously; wait until both folder opens are logged and the
            // browser has run.
            UI.Pump(() => File.Exists(explorer) && File.ReadAllLines(explorer).Length == 2 && File.Exists(browser));
            Assert.True(Directory.Exists(place.OutputFolder));
            // The two folders may be opened in either order, so both lists are sorted.
            Assert.Equal(new[] { Path.GetDirectoryName(Workplace.Media("a.mp4")), place.OutputFolder }.OrderBy(p => p), File.ReadAllLines(explorer).OrderBy(p => p));
            Assert.Contains("16.1.0.1_en_quasarixhdusermanual.pdf", File.ReadAllText(browser));

            // Delete removes the selected job, here the second, together with its file in the
            // workspace.
            UI.Call(form, "listViewInput_KeyDown", null, new KeyEventArgs(Keys.Delete));
            Assert.Equal(new[] { first }, Workplace.Jobs(form));
            Assert.False(File.Exists(Path.Combine(place.folder, "QuasaRixWorkspace", second.JobFileFileName)));

            UI.Click(form, "labelFinished_Click");
            Assert.True(Get<ListView>(form, "listViewFinishedJobs").Visible);
            Assert.False(Get<ListView>(form, "listViewInput").Visible);
            Assert.Equal(System.Drawing.Color.DodgerBlue, Get<Label>(form, "labelFinished").BackColor);
            UI.Click(form, "labelUnfinished_Click");
            Assert.True(Get<ListView>(form, "listViewInput").Visible);

            // With the queue empty, Start and Delete all are disabled.
            UI.Click(form, "pictureBoxDeleteAll_Click");
            Assert.Empty(Workplace.Jobs(form));
            Assert.False(Get<Label>(form, "labelStartAndPause").Enabled);
            UI.Click(form, "contextMenuStripInputListView_Opened");
            Assert.False(Get<ToolStripMenuItem>(form, "ToolStripMenuItemDeleteAllJobs").Enabled);
        }

        [Fact]
        public void LanguageSwitchesEveryTextAndIsRememberedAtTheNextStart()
        {
            MainForm form = place.Open();
            place.Add(form, Workplace.Media("a.mp4"));
            UI.Click(form, "chineseToolStripMenuItem_Click");
            Assert.Equal("开始", Get<Label>(form, "labelStartAndPause").Text);
            Assert.Equal("语言", Get<ToolStripMenuItem>(form, "languageToolStripMenuItem").Text);
            // Status text of rows already queued is translated too, not only text on new rows.
            Assert.Equal("等待", Get<ListView>(form, "listViewInput").Items[0].Text);
            Assert.Equal("很低", Get<ComboBox>(form, "comboBoxEncodingComplexity").Items[0]);

            // The chosen language is saved on close and used at the next start.
            UI.Click(form, "closeWindow_Click");
            form = place.Open();
            Assert.Equal("音视频", Get<TabControl>(form, "tabControlEncoderSettings").TabPages[0].Text);
            UI.Click(form, "englishToolStripMenuItem_Click");
            Assert.Equal("Audio / Video", Get<TabControl>(form, "tabControlEncoderSettings").TabPages[0].Text);
            Assert.Equal("Waiting", Get<ListView>(form, "listViewInput").Items[0].Text);
        }

        [Fact]
        public void CloseSavesTheQueueTheNextStartRestoresItAndMinimizeWorks()
        {
            MainForm form = place.Open();
            place.Add(form, Workplace.Media("a.mp4"));
            place.Add(form, Workplace.Media("b.mp4"));
            UI.Click(form, "miniWindow_Click");
            // Minimizing is applied through the message loop, so the loop is pumped for up to 5 s.
            UI.Pump(() => form.WindowState == FormWindowState.Minimized, 5);

            UI.Click(form, "closeWindow_Click");
            Assert.True(form.IsDisposed);
            form = place.Open();
            // Only the set of jobs is checked, so the names are sorted.
            Assert.Equal(new[] { "a.mp4", "b.mp4" }, Workplace.Jobs(form).Select(j => Path.GetFileName(j.inputFile)).OrderBy(n => n));
            Assert.True(Get<Label>(form, "labelStartAndPause").Enabled);
        }
    }
}
