using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace QuasaRix.Tests
{
    public class TranscodingTests : WindowTest
    {
        /// <summary>
        /// The worker thread is null until the first start.
        /// </summary>
        static bool Running(MainForm form)
        {
            Thread worker = Get<Thread>(form, "transcodingThread");
            return worker != null && worker.IsAlive;
        }

        static ListViewItem Row(MainForm form, JobFile job)
        {
            return Get<ListView>(form, "listViewInput").Items.Cast<ListViewItem>().Single(i => i.Tag == job);
        }

        /// <summary>
        /// Starts a job on the long 720p input, slow enough to be paused and stopped while it
        /// runs, and waits until it is under way.
        /// </summary>
        JobFile StartSlowJob(MainForm form)
        {
            // High complexity is what slows the 60 s 720p encode.
            JobFile job = place.Add(form, Workplace.Media("long.mp4"));
            job.videoEncodingComplexity = EncodingComplexity.high;
            UI.Click(form, "labelStartAndPause_Click");
            // Waits for real progress, not just for the start click.
            UI.Pump(() => job.percent > 0);
            return job;
        }

        /// <summary>
        /// Samples every fourth pixel both ways; b must be at least the size of a.
        /// </summary>
        static bool Differs(Bitmap a, Bitmap b)
        {
            return Enumerable.Range(0, a.Width / 4).Any(x => Enumerable.Range(0, a.Height / 4).Any(y => a.GetPixel(x * 4, y * 4) != b.GetPixel(x * 4, y * 4)));
        }

        [Fact]
        public void ThumbnailIsRedrawnByTheEncoderForTimeCropWatermarkAndSubtitles()
        {
            MainForm form = place.Open();
            place.Add(form, Workplace.Media("a.mp4"));
            PictureBox preview = Get<PictureBox>(form, "pictureBoxPreview");
            // A copy, so a picture taken earlier is not changed by later redraws.
            Func<Bitmap> picture = () => new Bitmap(preview.Image);

            // Each setting change makes the encoder redraw the thumbnail; here it first shows the
            // frame at 1 s.
            Get<CheckBox>(form, "checkBoxCutDuration").Checked = true;
            Get<MaskedTextBox>(form, "maskedTextBoxCutDurationStartTime").Text = "00:00:01";
            Bitmap atOne = picture();
            Assert.Equal(new Size(320, 240), atOne.Size);
            Get<MaskedTextBox>(form, "maskedTextBoxCutDurationEndTime").Text = "00:00:06";
            Assert.True(Differs(atOne, picture()));

            Bitmap atEnd = picture();
            // Dragging the thumb to position 0 redraws at the start.
            UI.Call(Get<TimelineUserControl>(form, "timelineUserControl"), "timelineMovableControlThumbnail_MovableDraggedEvent", 0);
            Assert.True(Differs(atEnd, picture()));

            // Shift with an arrow key is taken by the thumb, not by focus navigation, and moves it
            // ten pixels.
            TimelineMovableControl thumb = UI.Get<TimelineMovableControl>(Get<TimelineUserControl>(form, "timelineUserControl"), "timelineMovableControlThumbnail");
            // IsInputKey returning true keeps Shift+Right from moving focus.
            Assert.True((bool)UI.Call(thumb, "IsInputKey", Keys.Shift | Keys.Right));
            int x = thumb.PositionX;
            UI.Call(thumb, "TimelineMovableControl_KeyDown", null, new KeyEventArgs(Keys.Shift | Keys.Right));
            Assert.Equal(x + 10, thumb.PositionX);

            // The time is fixed at 1 s so the watermark is checked on a known frame.
            form.thumbnailTimeSecs = 1;
            Get<CheckBox>(form, "checkBoxWatermark").Checked = true;
            Get<NumericUpDown>(form, "numericUpDownWatermarkWidth").Value = 64;
            Get<NumericUpDown>(form, "numericUpDownWatermarkHeight").Value = 32;
            Get<TextBox>(form, "textBoxWatermark").Text = Workplace.Media("wm.png");
            // (30, 15) lies inside the 64x32 red watermark at the top left, so red must be high
            // and green low.
            Color marked = picture().GetPixel(30, 15);
            Assert.True(marked.R > 150 && marked.G < 130, marked.ToString());

            Get<CheckBox>(form, "checkBoxSubtitle").Checked = true;
            Bitmap before = picture();
            Get<TextBox>(form, "textBoxSubtitle").Text = Workplace.Media("sub.srt");
            Assert.True(Differs(before, picture()));

            Get<CheckBox>(form, "checkBoxClip").Checked = true;
            Get<NumericUpDown>(form, "numericUpDownClipWidth").Value = 200;
            Get<NumericUpDown>(form, "numericUpDownClipHeight").Value = 100;
            // Cropping makes the thumbnail the size of the crop.
            Assert.Equal(new Size(200, 100), picture().Size);
        }

        [Fact]
        public void QueuedJobsAreConvertedOneAfterAnotherToTheFinishedPage()
        {
            MainForm form = place.Open();
            // Settings apply to the job just added, so only a.mp4 is cut, 2 s to 7 s, giving the 5
            // s output checked below.
            JobFile cut = place.Add(form, Workplace.Media("a.mp4"));
            Get<CheckBox>(form, "checkBoxCutDuration").Checked = true;
            Get<MaskedTextBox>(form, "maskedTextBoxCutDurationStartTime").Text = "00:00:02";
            Get<MaskedTextBox>(form, "maskedTextBoxCutDurationEndTime").Text = "00:00:07";
            JobFile whole = place.Add(form, Workplace.Media("b.mp4"));
            // Progress and remaining-time columns are gathered while the queue runs; the finished
            // row must be seen at 100% with 00:00:00 left.
            HashSet<string> percents = new HashSet<string>();

            UI.Click(form, "labelStartAndPause_Click");
            Assert.Equal("Pause", Get<Label>(form, "labelStartAndPause").Text);
            Assert.True(Get<Label>(form, "labelStop").Enabled);
            UI.Pump(() =>
            {
                Workplace.Jobs(form).ForEach(j => percents.Add(Row(form, j).SubItems[3].Text + " " + Row(form, j).SubItems[4].Text));
                return !Running(form);
            });

            Assert.Contains("100% 00:00:00", percents);
            // Finished jobs leave the queue and appear in order on the finished page.
            Assert.Empty(Workplace.Jobs(form));
            Assert.Equal(new[] { cut, whole }, Workplace.Jobs(form, "listViewFinishedJobs"));
            Assert.All(new[] { cut, whole }, job => Assert.Equal(JobStatus.SUCCEED, job.status));
            Assert.Contains("duration=5.0", Workplace.Probe(Path.Combine(place.OutputFolder, "a.rmhd"), "format=duration"));
            Assert.Contains("duration=6.0", Workplace.Probe(Path.Combine(place.OutputFolder, "b.rmhd"), "format=duration"));
            Assert.Contains("codec_name=h264", Workplace.Probe(Path.Combine(place.OutputFolder, "b.rmhd"), "stream=codec_name"));
            // The temp output is gone once the job succeeds.
            Assert.False(File.Exists(cut.tempOutputFileName));
            Assert.Equal("Start", Get<Label>(form, "labelStartAndPause").Text);
            Assert.False(Get<Label>(form, "labelStop").Enabled);
        }

        [Fact]
        public void PauseAndResumeContinueTheJobAndStopEndsItWithoutATempFile()
        {
            MainForm form = place.Open();
            JobFile job = StartSlowJob(form);

            UI.Click(form, "labelStartAndPause_Click");
            Assert.Equal("Resume", Get<Label>(form, "labelStartAndPause").Text);
            Assert.Equal("Paused", Row(form, job).Text);
            // Sleep, then pump so updates posted before the pause are taken in. Progress and temp
            // file size must then hold still for 2 s.
            Thread.Sleep(1000);
            UI.Pump(() => true);
            int pausedAt = job.percent;
            long pausedSize = new FileInfo(job.tempOutputFileName).Length;
            Thread.Sleep(2000);
            UI.Pump(() => true);
            Assert.Equal(pausedAt, job.percent);
            Assert.Equal(pausedSize, new FileInfo(job.tempOutputFileName).Length);

            UI.Click(form, "labelStartAndPause_Click");
            Assert.Equal("Pause", Get<Label>(form, "labelStartAndPause").Text);
            Assert.Equal(JobStatus.Transcoding, job.status);
            UI.Pump(() => job.percent > pausedAt);

            UI.Click(form, "labelStop_Click");
            UI.Pump(() => !Running(form));
            Assert.Equal(JobStatus.STOP, job.status);
            Assert.Equal("Stopped", Row(form, job).Text);
            // Stop deletes the temp output and logs a message.
            Assert.False(File.Exists(job.tempOutputFileName));
            Assert.Contains(job.msgList, msg => msg.Contains("was stopped"));

            // A stopped job can be started again.
            UI.Click(form, "labelStartAndPause_Click");
            UI.Pump(() => job.status == JobStatus.Transcoding);
        }

        [Fact]
        public void ExistingOutputNameGetsASuffixAndAVanishedInputFailsWithoutStoppingTheQueue()
        {
            MainForm form = place.Open();
            // a.rmhd already exists, so the job for a.mp4 must write a_1.rmhd.
            Directory.CreateDirectory(place.OutputFolder);
            File.WriteAllText(Path.Combine(place.OutputFolder, "a.rmhd"), "taken");
            string vanishing = Path.Combine(place.folder, "gone.mp4");
            File.Copy(Workplace.Media("b.mp4"), vanishing);
            JobFile gone = place.Add(form, vanishing);
            JobFile renamed = place.Add(form, Workplace.Media("a.mp4"));
            // The input is probed while present and removed before the start, so its job fails;
            // the queue still goes on to the next job.
            File.Delete(vanishing);

            UI.Click(form, "labelStartAndPause_Click");
            UI.Pump(() => !Running(form));

            Assert.Equal(JobStatus.FAIL, gone.status);
            Assert.Equal("Failed", Row(form, gone).Text);
            Assert.Contains(gone.msgList, msg => msg.Contains("gone.mp4 failed"));
            Assert.Equal(JobStatus.SUCCEED, renamed.status);
            Assert.Contains(renamed.msgList, msg => msg.Contains("already exists, so the output is written to") && msg.Contains("a_1.rmhd"));
            Assert.Contains("codec_name=h264", Workplace.Probe(Path.Combine(place.OutputFolder, "a_1.rmhd"), "stream=codec_name"));
        }

        [Fact]
        public void PreviewIsOfferedOnceTheEncoderReportsAPreviewFile()
        {
            MainForm form = place.Open();
            Button preview = Get<Button>(form, "buttonOutputPreview");
            JobFile job = StartSlowJob(form);
            // The button is enabled only once a preview file is reported.
            UI.Pump(() => preview.Enabled);
            Assert.True(File.Exists(job.previewFileName));
            Assert.True(job.previewableDuration >= 5);
            Assert.Contains("codec_name=h264", Workplace.Probe(job.previewFileName, "stream=codec_name"));

            var dialogs = UI.AnswerDialogs(() => UI.Click(form, "buttonOutputPreview_Click"));
            // When the DirectShow filters cannot be loaded, the preview ends in an error dialog.
            Assert.Contains(dialogs, text => text.Contains("DirectShow filters needed for the preview could not be loaded"));
        }

        [Fact]
        public void ClosingWhileConvertingStopsWaitsAndCloses()
        {
            MainForm form = place.Open();
            JobFile job = StartSlowJob(form);

            // The one confirmation is answered OK; pump until the form has stopped the job and
            // disposed itself.
            var asked = UI.AnswerDialogs(() =>
            {
                UI.Click(form, "closeWindow_Click");
                UI.Pump(() => form.IsDisposed);
            });
            Assert.Contains("Stop them and close?", Assert.Single(asked));
            Assert.Equal(JobStatus.STOP, job.status);
            Assert.False(File.Exists(job.tempOutputFileName));
        }

        [Fact]
        public void ComputerIsShutDownWhenTheQueueIsDoneButNotAfterStop()
        {
            // The fake shutdown.exe logs only if it runs, so its log file existing means shutdown
            // was called.
            string shutdown = place.FakeProgram("shutdown.exe");
            MainForm form = place.Open();
            Get<CheckBox>(form, "checkBoxShutDown").Checked = true;
            StartSlowJob(form);
            UI.Click(form, "labelStop_Click");
            UI.Pump(() => !Running(form));
            // Gives any late call a moment before checking that none happened.
            Thread.Sleep(500);
            Assert.False(File.Exists(shutdown));

            UI.Click(form, "pictureBoxDeleteAll_Click");
            place.Add(form, Workplace.Media("b.mp4"));
            UI.Click(form, "labelStartAndPause_Click");
            // After a queue that ends by itself, shutdown is called with -s.
            UI.Pump(() => !Running(form) && File.Exists(shutdown));
            Assert.Equal("-s", File.ReadAllText(shutdown).Trim());
        }
    }
}
