/*
 * Copies each audio, video, watermark, subtitle, cut, crop and metadata control of the settings
 * pages into the job returned by getSelectedJob, and renders a one-frame preview of that job by
 * running the encoder in the ffmpeg folder. Paired controls (track bar and number box) mirror each
 * other, and focus checks keep updates made in code from writing back or previewing again. The cut
 * start, end and length boxes check each other through the job's cutDurationInfo and the timeline
 * control. The upgrade check reads a server list address from defaultSettings.ini, downloads that
 * list, then downloads key=value info files until one has all required keys. It compares versions,
 * honours skip and remind-later registry entries, and sends its dialogs to the UI thread through
 * mainFormInstance.BeginInvoke.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Management;
using System.Windows.Forms;
using System.Threading;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using DirectShowLib;
using Microsoft.Win32;
using Newtonsoft.Json;
using System.Net;
using System.Text;

namespace QuasaRix
{
    public partial class MainForm : Form
    {
        private void checkBoxMute_CheckedChanged(object sender, System.EventArgs e)
        {
            // Every handler here starts this way: with no job selected, the control still changes
            // but nothing is stored.
            JobFile jobFile = getSelectedJob();
            if (jobFile != null)
            {
                // Muting only disables the volume controls; audioVolume keeps its value, so
                // unmuting brings back the earlier level.
                if (checkBoxMute.Checked)
                {
                    trackBarAudioVolume.Enabled = false;
                    numericUpDownAudioVolume.Enabled = false;
                    jobFile.isMuteAudio = true;
                }
                else
                {
                    trackBarAudioVolume.Enabled = true;
                    numericUpDownAudioVolume.Enabled = true;
                    jobFile.isMuteAudio = false;
                }
            }

        }

        // Handles the ValueChanged event of the numericUpDownAudioVolume control.
        private void numericUpDownAudioVolume_ValueChanged(object sender, System.EventArgs e)
        {
            JobFile jobFile = getSelectedJob();
            if (jobFile != null)
            {
                // Sets the track bar to match. Changing Value in code raises no Scroll event, so
                // trackBarAudioVolume_Scroll does not run again.
                jobFile.audioVolume = (int)numericUpDownAudioVolume.Value;
                trackBarAudioVolume.Value = (int)numericUpDownAudioVolume.Value;
            }
        }

        private void trackBarAudioVolume_Scroll(object sender, System.EventArgs e)
        {
            JobFile jobFile = getSelectedJob();
            if (jobFile != null)
            {
                // Setting the number box below raises its ValueChanged handler, which stores the
                // same volume again and sets the track bar to the value it already has, so the
                // loop ends after one step.
                jobFile.audioVolume = trackBarAudioVolume.Value;
                numericUpDownAudioVolume.Value = trackBarAudioVolume.Value;
            }
        }

        /// <summary>
        /// The first entry is the "auto" text and stores 0; the others are rates in Hz.
        /// </summary>
        private void comboBoxSampleRate_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            JobFile jobFile = getSelectedJob();
            if (jobFile != null && comboBoxSampleRate.SelectedIndex >= 0)
            {
                // Reset to 0 first, so the "auto" entry at index 0 leaves 0 stored. For a later
                // entry such as "44100" the parse stores 44100, and text that does not parse also
                // leaves 0.
                jobFile.audioSampleRate = 0;
                if (comboBoxSampleRate.SelectedIndex > 0)
                {
                    int.TryParse(comboBoxSampleRate.SelectedItem.ToString(), out jobFile.audioSampleRate);
                }
            }
        }

        private void comboBoxChannels_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            JobFile jobFile = getSelectedJob();
            if (jobFile != null && comboBoxChannels.SelectedIndex >= 0)
            {
                // The channel setting is stored as the text shown in the list, not as a number.
                jobFile.audioChannels = comboBoxChannels.SelectedItem.ToString();
            }
        }

        private void numericUpDownMaxVideoBuffer_ValueChanged(object sender, System.EventArgs e)
        {
            JobFile jobFile = getSelectedJob();
            if (jobFile != null)
            {
                // The decimal value of the box is cut to an int; the box's own Minimum and Maximum
                // set the range.
                jobFile.videoMaxVideoBuffer = (int)numericUpDownMaxVideoBuffer.Value;
            }
        }

        private void numericUpDownMaxkeyFrameInterval_ValueChanged(object sender, System.EventArgs e)
        {
            JobFile jobFile = getSelectedJob();
            if (jobFile != null)
            {
                jobFile.videoMaxKeyFrameInterval = (int)numericUpDownMaxkeyFrameInterval.Value;
            }
        }

        private void checkBoxTwoPass_CheckedChanged(object sender, System.EventArgs e)
        {
            JobFile jobFile = getSelectedJob();
            if (jobFile != null)
            {
                jobFile.enableTwopass = checkBoxTwoPass.Checked;
            }
        }

        private void textBoxMaxBitrate_TextChanged(object sender, System.EventArgs e)
        {
            JobFile jobFile = getSelectedJob();
            if (jobFile != null)
            {
                // TryParse writes straight into the job field, so empty text or text that does not
                // parse stores 0 and does not keep the old bitrate.
                int.TryParse(textBoxMaxBitrate.Text, out jobFile.videoMaxBitrate);
            }
        }

        private void textBoxMaxBitrate_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Rejects keys that are not digits, so the text usually parses in the TextChanged
            // handler above.
            textBoxInputNumberOnlyCheck(e);
        }

        /// <summary>
        /// The list index is the EncodingComplexity value.
        /// </summary>
        private void comboBoxEncodingComplexity_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            JobFile jobFile = getSelectedJob();
            if (jobFile != null && comboBoxEncodingComplexity.SelectedIndex >= 0)
            {
                // Casting the index only works while the list entries are in the same order as the
                // enum members; index 0 becomes the enum member whose value is 0.
                jobFile.videoEncodingComplexity = (EncodingComplexity)comboBoxEncodingComplexity.SelectedIndex;
            }
        }

        /// <summary>
        /// Folds the advanced audio and video settings away under their button, or opens them.
        /// </summary>
        private void buttonAdvancedAV_Click(object sender, System.EventArgs e)
        {
            if (isAdvancedAVSettingsHidden())
            {
                // Opening makes the panel tall enough for the lower of the two group boxes, so
                // both show in full.
                panelAdvancedAVSettings.Height = Math.Max(groupBoxAdvancedVideo.Bottom, groupBoxAdvancedAudio.Bottom);
                buttonAdvancedAV.Text = getLanguageString("buttonLess");
            }
            else
            {
                // 25 is the folded height, which leaves just the button row showing;
                // isAdvancedAVSettingsHidden tests against the same number, so the two values must
                // change together.
                panelAdvancedAVSettings.Height = 25;
                buttonAdvancedAV.Text = getLanguageString("buttonMore");
            }
        }

        private bool isAdvancedAVSettingsHidden()
        {
            // Uses <= so any height at or under the folded size counts as hidden, and the next
            // click opens the panel.
            return panelAdvancedAVSettings.Height <= 25;
        }

        /// <summary>
        /// Previews the watermark.
        /// </summary>
        private void previewWatermark()
        {
            JobFile jobFile = getSelectedJob();
            if (jobFile != null)
            {
                // Only previews when a watermark file is set and exists on disk; whether the
                // watermark is turned on is checked later in previewJob.
                if (jobFile.watermarkInfo.watermarkFile.Length > 0 && File.Exists(jobFile.watermarkInfo.watermarkFile))
                {
                    previewJob();
                }
            }
        }

        /// <summary>
        /// Handles the Scroll event of the trackBarHorizontalPosition control.
        /// </summary>
        private void trackBarHorizontalPosition_Scroll(object sender, System.EventArgs e)
        {
            //Only the user's dragging can cause Valuechanged
            if (!trackBarHorizontalPosition.Focused)
                return;

            // After the focus check, the steps match the number box handler below; each side sets
            // the other control and previews once.
            JobFile jobFile = getSelectedJob();
            if (jobFile != null)
            {
                jobFile.watermarkInfo.horizontalPosition = trackBarHorizontalPosition.Value;
                // The number box is not focused while the track bar is dragged, so its
                // ValueChanged handler returns at once and no second preview runs.
                numericUpDownHorizontalPosition.Value = trackBarHorizontalPosition.Value;
                previewWatermark();
            }
        }

        /// <summary>
        /// Handles the ValueChanged event of the numericUpDownHorizontalPosition control.
        /// </summary>
        private void numericUpDownHorizontalPosition_ValueChanged(object sender, System.EventArgs e)
        {
            // Values set in code, such as the mirror from the track bar or a job loading into the
            // page, are ignored here because the box has no focus.
            if (!numericUpDownHorizontalPosition.Focused)
                return;

            JobFile jobFile = getSelectedJob();
            if (jobFile != null)
            {
                jobFile.watermarkInfo.horizontalPosition = (int)numericUpDownHorizontalPosition.Value;
                trackBarHorizontalPosition.Value = (int)numericUpDownHorizontalPosition.Value;
                previewWatermark();
            }
        }

        /// <summary>
        /// Handles the CheckedChanged event of the checkBoxWatermark control.
        /// </summary>
        private void checkBoxWatermark_CheckedChanged(object sender, System.EventArgs e)
        {
            // The watermark controls are turned on or off even when no job is selected.
            if (checkBoxWatermark.Checked)
            {
                enableWatermarkElements(true);
            }
            else
            {
                enableWatermarkElements(false);
            }

            JobFile jobFile = getSelectedJob();
            if (jobFile != null)
            {
                jobFile.isAddWatermark = checkBoxWatermark.Checked;
                // Previews again after the flag changes; when unchecked, previewJob leaves the
                // watermark filter out, so the preview shows the frame without it.
                previewWatermark();
            }
        }

        /// <summary>
        /// Handles the Scroll event of the trackBarVerticalPosition control.
        /// </summary>
        private void trackBarVerticalPosition_Scroll(object sender, System.EventArgs e)
        {
            //Only the user's dragging can cause Valuechanged
            if (!trackBarVerticalPosition.Focused)
                return;

            // Same pattern as the horizontal position: store, mirror to the number box, preview.
            JobFile jobFile = getSelectedJob();
            if (jobFile != null)
            {
                jobFile.watermarkInfo.verticalPosition = trackBarVerticalPosition.Value;
                numericUpDownVerticalPosition.Value = trackBarVerticalPosition.Value;
                previewWatermark();
            }
        }

        /// <summary>
        /// Handles the ValueChanged event of the numericUpDownVerticalPosition control.
        /// </summary>
        private void numericUpDownVerticalPosition_ValueChanged(object sender, System.EventArgs e)
        {
            // Focus check as in the horizontal number box, so the track bar mirror does not store
            // or preview twice.
            if (!numericUpDownVerticalPosition.Focused)
                return;

            // The stored vertical position becomes the y offset of the overlay in previewJob.
            JobFile jobFile = getSelectedJob();
            if (jobFile != null)
            {
                jobFile.watermarkInfo.verticalPosition = (int)numericUpDownVerticalPosition.Value;
                trackBarVerticalPosition.Value = (int)numericUpDownVerticalPosition.Value;
                previewWatermark();
            }
        }

        /// <summary>
        /// Handles the Scroll event of the trackBarTransparency control.
        /// </summary>
        private void trackBarTransparency_Scroll(object sender, System.EventArgs e)
        {
            //Only the user's dragging can cause Valuechanged
            if (!trackBarTransparency.Focused)
                return;

            // Transparency is a percentage; previewJob turns it into an alpha factor of (100 -
            // transparency) / 100.
            JobFile jobFile = getSelectedJob();
            if (jobFile != null)
            {
                jobFile.watermarkInfo.transparency = trackBarTransparency.Value;
                numericUpDownTransparency.Value = trackBarTransparency.Value;
                previewWatermark();
            }
        }

        /// <summary>
        /// Handles the ValueChanged event of the numericUpDownTransparency control.
        /// </summary>
        private void numericUpDownTransparency_ValueChanged(object sender, System.EventArgs e)
        {
            if (!numericUpDownTransparency.Focused)
                return;

            // Same guard and mirror as the track bar; for example, typing 25 stores 25 and the
            // preview uses an alpha factor of 0.75.
            JobFile jobFile = getSelectedJob();
            if (jobFile != null)
            {
                jobFile.watermarkInfo.transparency = (int)numericUpDownTransparency.Value;
                trackBarTransparency.Value = (int)numericUpDownTransparency.Value;
                previewWatermark();
            }
        }

        /// <summary>
        /// Handles the Click event of the buttonWatermarkBrowser control.
        /// </summary>
        private void buttonWatermarkBrowser_Click(object sender, EventArgs e)
        {
            // Only one file can be picked. The picked path goes into the text box, and its
            // TextChanged handler stores and previews it.
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.RestoreDirectory = true;
            dlg.Filter = "All Picture Files|*.bmp;*.png;*.jpg|All Files (*.*)|*.*";
            dlg.FilterIndex = 0;
            dlg.Multiselect = false;

            if (DialogResult.OK == dlg.ShowDialog())
            {
                // With Multiselect off, a confirmed dialog gives one name; the count check only
                // makes sure index 0 exists.
                if (dlg.FileNames.Count() > 0)
                {
                    textBoxWatermark.Text = dlg.FileNames[0];
                }
            }
        }

        /// <summary>
        /// Handles the TextChanged event of the textBoxWatermark control.
        /// </summary>
        private void textBoxWatermark_TextChanged(object sender, EventArgs e)
        {
            string fileName = textBoxWatermark.Text;
            // Paths that do not exist on disk, such as text half typed, are ignored, so the job
            // keeps its last valid watermark file.
            if (File.Exists(fileName))
            {
                JobFile jobFile = getSelectedJob();
                if (jobFile != null)
                {
                    jobFile.watermarkInfo.watermarkFile = fileName;
                    previewWatermark();
                }
            }
        }

        /// <summary>
        /// Handles the CheckedChanged event of the checkBoxSubtitle control.
        /// </summary>
        private void checkBoxSubtitle_CheckedChanged(object sender, EventArgs e)
        {
            // The subtitle controls are turned on or off even when no job is selected; the job's
            // flag is set next.
            if (checkBoxSubtitle.Checked)
            {
                enableSubtitleElements(true);
            }
            else
            {
                enableSubtitleElements(false);
            }

            JobFile jobFile = getSelectedJob();
            if (jobFile != null)
            {
                jobFile.isAddSubtitle = checkBoxSubtitle.Checked;
            }
        }

        /// <summary>
        /// Handles the Click event of the buttonSubtitleBrowser control.
        /// </summary>
        private void buttonSubtitleBrowser_Click(object sender, EventArgs e)
        {
            // Same dialog setup as the watermark browser; the picked path goes through
            // textBoxSubtitle_TextChanged.
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.RestoreDirectory = true;
            dlg.Filter = "Subtitle Files|*.srt;*.ass|All Files (*.*)|*.*";
            dlg.FilterIndex = 0;
            dlg.Multiselect = false;

            if (DialogResult.OK == dlg.ShowDialog())
            {
                if (dlg.FileNames.Count() > 0)
                {
                    textBoxSubtitle.Text = dlg.FileNames[0];
                }
            }
        }

        /// <summary>
        /// Handles the TextChanged event of the textBoxSubtitle control.
        /// </summary>
        private void textBoxSubtitle_TextChanged(object sender, EventArgs e)
        {
            // Unlike the watermark box, any text is stored here, even a path that does not exist;
            // previewJob only adds the subtitle filter when the file exists and subtitles are on.
            string subtitleFile = textBoxSubtitle.Text;

            JobFile jobFile = getSelectedJob();
            if (jobFile != null)
            {
                jobFile.subtitleFile = subtitleFile;
                previewJob();
            }
        }

        /// <summary>
        /// Handles the CheckedChanged event of the checkBoxCutDuration control.
        /// </summary>
        private void checkBoxCutDuration_CheckedChanged(object sender, EventArgs e)
        {
            // The timeline also shows or hides its start and end markers, so it matches the cut
            // fields.
            if (checkBoxCutDuration.Checked)
            {
                enableCutDurationElements(true);
                timelineUserControl.showStartAndEndPositioin(true);
            }
            else
            {
                enableCutDurationElements(false);
                timelineUserControl.showStartAndEndPositioin(false);
            }

            JobFile jobFile = getSelectedJob();
            if (jobFile != null)
            {
                jobFile.isCutDuration = checkBoxCutDuration.Checked;
            }
        }

        static public int MaskedDurationToInt(string value)
        {
            int hrs = 0;
            int min = 0;
            int sec = 0;

            // Expects three parts separated by colons, e.g. "01:02:03" gives 3 + 2*60 + 1*3600 =
            // 3723 seconds. Any other count of parts returns -1.
            var timeArray = value.Split(':');
            if (timeArray.Count() != 3)
                return -1;

            // A part that does not parse counts as 0, so "01: x:10" gives 3610.
            int.TryParse(timeArray[0].Trim(), out hrs);
            int.TryParse(timeArray[1].Trim(), out min);
            int.TryParse(timeArray[2].Trim(), out sec);

            int durInSec = sec + min * 60 + hrs * 60 * 60;
            return durInSec;
        }

        /// <summary>
        /// Maskeds the text box cut duration start time_ text changed.
        /// </summary>
        private void maskedTextBoxCutDurationStartTime_TextChanged(object sender, EventArgs e)
        {
            JobFile jobFile = getSelectedJob();
            if (jobFile != null)
            {
                // Turns the masked text into seconds, then checks it against the stored end time
                // before any change is made.
                int startTime = MaskedDurationToInt(maskedTextBoxCutDurationStartTime.Text);

                // Rejects a start at or past the end. Putting back the stored start raises this
                // handler again with a valid value, which stores it and previews again.
                if (startTime >= jobFile.cutDurationInfo.endTime)
                {
                    MessageBox.Show(getLanguageString("msgInvalidStartTimeDes"), getLanguageString("msgInvalidStartTimeTitle"), MessageBoxButtons.OK);
                    maskedTextBoxCutDurationStartTime.Text = DurationToPretty(jobFile.cutDurationInfo.startTime);
                    return;
                }

                // The job and the timeline are both updated, so the start marker follows typed
                // input.
                jobFile.cutDurationInfo.startTime = startTime;
                timelineUserControl.StartSeconds = startTime;

                // The length box is always set here. Its own handler ignores this because it only
                // reacts when focused. For example, start 30 and end 90 show a length of 60
                // seconds.
                int durationSeconds = jobFile.cutDurationInfo.endTime - startTime;
                maskedTextBoxCutLen.Text = DurationToPretty(durationSeconds);

                // The preview seeks to the new start, so it shows the first frame of the cut.
                thumbnailTimeSecs = startTime;
                previewJob();
            }
        }

        public void updateCutDurationStartTime(int startTime)
        {
            // Writing the text raises maskedTextBoxCutDurationStartTime_TextChanged, which checks
            // and stores the value; this method only formats it.
            maskedTextBoxCutDurationStartTime.Text = DurationToPretty(startTime);
        }

        public void updateCutDurationEndTime(int endTime)
        {
            // Writing the text raises the end time handler, which checks and stores the value.
            maskedTextBoxCutDurationEndTime.Text = DurationToPretty(endTime);

            JobFile jobFile = getSelectedJob();
            if (jobFile != null)
            {
                // Length is set directly here because the end handler only updates it when the end
                // box has focus. This uses the stored start; for start 30 and end 75 it shows 45
                // seconds.
                maskedTextBoxCutLen.Text = DurationToPretty(endTime - jobFile.cutDurationInfo.startTime);
            }
        }

        /// <summary>
        /// Maskeds the text box cut duration end time_ text changed.
        /// </summary>
        private void maskedTextBoxCutDurationEndTime_TextChanged(object sender, EventArgs e)
        {
            JobFile jobFile = getSelectedJob();
            if (jobFile != null)
            {
                int endTime = MaskedDurationToInt(maskedTextBoxCutDurationEndTime.Text);

                float duration = 0.0f;//in seconds
                // The input duration is stored as text. If it does not parse, duration stays 0 and
                // any positive end time fails the check below.
                float.TryParse(jobFile.inputFileInfo.duration, out duration);

                // The end must be after the start and no later than the input's length. A rejected
                // value is replaced by the stored end, which raises this handler again and
                // previews that end.
                if ((endTime <= jobFile.cutDurationInfo.startTime) || (endTime > duration))
                {
                    MessageBox.Show(getLanguageString("msgInvalidEndTimeDes"), getLanguageString("msgInvalidEndTimeTitle"), MessageBoxButtons.OK);
                    maskedTextBoxCutDurationEndTime.Text = DurationToPretty(jobFile.cutDurationInfo.endTime);
                    return;
                }

                jobFile.cutDurationInfo.endTime = endTime;
                timelineUserControl.EndSeconds = endTime;

                // Previews the last whole second inside the cut: start 30 and end 90 preview
                // second 89. If end minus 1 would fall before the start, the end itself is used.
                thumbnailTimeSecs = (endTime - 1) >= jobFile.cutDurationInfo.startTime ? (endTime - 1) : endTime;
                previewJob();

                // Only typed end times update the length; when the length box set the end,
                // rewriting the length would change what the user is typing.
                if (maskedTextBoxCutDurationEndTime.Focused)
                {
                    int maskLen = endTime - jobFile.cutDurationInfo.startTime;
                    maskedTextBoxCutLen.Text = DurationToPretty(maskLen);
                }
            }
        }

        /// <summary>
        /// Maskeds the text box cut len_ text changed.
        /// </summary>
        private void maskedTextBoxCutLen_TextChanged(object sender, EventArgs e)
        {
            //Only the user's input can cause Valuechanged
            if (!maskedTextBoxCutLen.Focused) return;
            // A length change sets the end time as start + length. For example, start 30 and
            // length "00:01:00" give 90, written to the end box, whose handler checks it against
            // the start and the input duration.
            JobFile jobFile = getSelectedJob();
            if (jobFile != null)
            {
                int maskLen = MaskedDurationToInt(maskedTextBoxCutLen.Text);

                int endTime = jobFile.cutDurationInfo.startTime + maskLen;
                maskedTextBoxCutDurationEndTime.Text = DurationToPretty(endTime);
            }
        }

        /// <summary>
        /// Handles the CheckedChanged event of the checkBoxClip control.
        /// </summary>
        private void checkBoxClip_CheckedChanged(object sender, EventArgs e)
        {
            // The crop controls are turned on or off even when no job is selected; the preview
            // then adds or drops the crop filter.
            if (checkBoxClip.Checked)
            {
                enableClipVideoElements(true);
            }
            else
            {
                enableClipVideoElements(false);
            }

            JobFile jobFile = getSelectedJob();
            if (jobFile != null)
            {
                jobFile.isClipVideo = checkBoxClip.Checked;
                previewJob();
            }
        }

        /// <summary>
        /// Handles the ValueChanged event of the numericUpDownClipLeft control.
        /// </summary>
        private void numericUpDownClipLeft_ValueChanged(object sender, EventArgs e)
        {
            JobFile jobFile = getSelectedJob();
            if (jobFile != null)
            {
                // Moving the left edge limits the crop width to what remains of the frame: a 1920
                // wide input with left 200 allows at most 1720.
                jobFile.clipVideoInfo.left = (int)numericUpDownClipLeft.Value;

                //if the value of up/down clip left/top larger than the video width/height, we resest the
                //value of up/down clip width/height
                int maxClipWidth = jobFile.inputFileInfo.videoWidth - (int)numericUpDownClipLeft.Value;
                if ((int)numericUpDownClipWidth.Value > maxClipWidth)
                {
                    // Lowering the width raises numericUpDownClipWidth_ValueChanged, which stores
                    // the new width and previews once before this handler previews again.
                    numericUpDownClipWidth.Value = maxClipWidth;
                }

                // The maximum is set after the value is clamped, so the width box cannot go past
                // the right edge of the frame.
                numericUpDownClipWidth.Maximum = maxClipWidth;
                previewJob();
            }
        }

        /// <summary>
        /// Handles the ValueChanged event of the numericUpDownWatermarkWidth control.
        /// </summary>
        private void numericUpDownWatermarkWidth_ValueChanged(object sender, EventArgs e)
        {
            JobFile jobFile = getSelectedJob();
            if (jobFile != null)
            {
                // Watermark size becomes the scale step of the watermark filter; there is no focus
                // check, so values set in code also trigger a preview.
                jobFile.watermarkInfo.watermarkWidth = (int)numericUpDownWatermarkWidth.Value;
                previewWatermark();
            }
        }

        /// <summary>
        /// Handles the ValueChanged event of the numericUpDownWatermarkHeight control.
        /// </summary>
        private void numericUpDownWatermarkHeight_ValueChanged(object sender, EventArgs e)
        {
            JobFile jobFile = getSelectedJob();
            if (jobFile != null)
            {
                // Same as the width handler: store, then preview if a watermark file exists.
                jobFile.watermarkInfo.watermarkHeight = (int)numericUpDownWatermarkHeight.Value;
                previewWatermark();
            }
        }
        /// <summary>
        /// Handles the ValueChanged event of the numericUpDownTop control.
        /// </summary>
        private void numericUpDownTop_ValueChanged(object sender, EventArgs e)
        {
            JobFile jobFile = getSelectedJob();
            if (jobFile != null)
            {
                // Same as the left edge, but for height: a 1080 high input with top 100 allows at
                // most 980.
                jobFile.clipVideoInfo.top = (int)numericUpDownTop.Value;

                //if the value of up/down clip left/top larger than the video width/height, we resest the
                //value of up/down clip width/height
                int maxClipHeight = jobFile.inputFileInfo.videoHeight - (int)numericUpDownTop.Value;
                if ((int)numericUpDownClipHeight.Value > maxClipHeight)
                {
                    // Lowering the height raises its own handler, which stores the height and
                    // previews.
                    numericUpDownClipHeight.Value = maxClipHeight;
                }

                numericUpDownClipHeight.Maximum = maxClipHeight;
                previewJob();
            }

        }

        /// <summary>
        /// Handles the ValueChanged event of the numericUpDownClipWidth control.
        /// </summary>
        private void numericUpDownClipWidth_ValueChanged(object sender, EventArgs e)
        {
            JobFile jobFile = getSelectedJob();
            if (jobFile != null)
            {
                // Becomes the first value of the crop=width:height:left:top filter in previewJob.
                jobFile.clipVideoInfo.width = (int)numericUpDownClipWidth.Value;
                previewJob();
            }
        }

        /// <summary>
        /// Handles the ValueChanged event of the numericUpDownClipHeight control.
        /// </summary>
        private void numericUpDownClipHeight_ValueChanged(object sender, EventArgs e)
        {
            JobFile jobFile = getSelectedJob();
            if (jobFile != null)
            {
                // Becomes the second value of the crop filter.
                jobFile.clipVideoInfo.height = (int)numericUpDownClipHeight.Value;
                previewJob();
            }
        }

        /// <summary>
        /// Handles the TextChanged event of the textBoxMatadataTitle control.
        /// </summary>
        private void textBoxMatadataTitle_TextChanged(object sender, EventArgs e)
        {
            JobFile jobFile = getSelectedJob();
            if (jobFile != null)
            {
                // Title text is stored as typed; checkBoxAsFileName fills it in from the output
                // file name when checked.
                jobFile.metadataInfo.title = textBoxMatadataTitle.Text;
            }
        }

        /// <summary>
        /// Handles the TextChanged event of the textBoxMetadataAuthor control.
        /// </summary>
        private void textBoxMetadataAuthor_TextChanged(object sender, EventArgs e)
        {
            JobFile jobFile = getSelectedJob();
            if (jobFile != null)
            {
                // The metadata fields are stored as plain text; none of these handlers trims or
                // checks them.
                jobFile.metadataInfo.author = textBoxMetadataAuthor.Text;
            }
        }

        /// <summary>
        /// Handles the TextChanged event of the textBoxMetadataKeyWords control.
        /// </summary>
        private void textBoxMetadataKeyWords_TextChanged(object sender, EventArgs e)
        {
            JobFile jobFile = getSelectedJob();
            if (jobFile != null)
            {
                // Keywords are stored as one string as typed; nothing here splits them.
                jobFile.metadataInfo.keyWords = textBoxMetadataKeyWords.Text;
            }
        }

        /// <summary>
        /// Handles the TextChanged event of the textBoxMetadataCopyright control.
        /// </summary>
        private void textBoxMetadataCopyright_TextChanged(object sender, EventArgs e)
        {
            JobFile jobFile = getSelectedJob();
            if (jobFile != null)
            {
                // Stored as typed, like the other metadata fields.
                jobFile.metadataInfo.copyright = textBoxMetadataCopyright.Text;
            }
        }

        /// <summary>
        /// Handles the CheckedChanged event of the checkBoxAsFileName control.
        /// </summary>
        private void checkBoxAsFileName_CheckedChanged(object sender, EventArgs e)
        {
            if (checkBoxAsFileName.Checked)
            {
                textBoxMatadataTitle.Enabled = false;
                JobFile jobFile = getSelectedJob();
                if (jobFile != null)
                {
                    // Fills the title with the output file name without folder or extension, e.g.
                    // "C:\out\clip.mp4" gives "clip". Setting the text raises
                    // textBoxMatadataTitle_TextChanged, which stores it in metadataInfo.title.
                    textBoxMatadataTitle.Text = Path.GetFileNameWithoutExtension(jobFile.outputFile);
                }
            }
            else
            {
                // Unchecking only lets the user edit again; the title taken from the file name
                // stays in the box.
                textBoxMatadataTitle.Enabled = true;
            }
            JobFile job = getSelectedJob();
            if (job != null)
            {
                // The job is looked up again because the first lookup is only in the checked
                // branch.
                job.metadataInfo.isTitleSameAsOutputFileName = checkBoxAsFileName.Checked;
            }
        }

        /// <summary>
        /// preview the job
        /// </summary>
        public void previewJob()
        {
            JobFile jobFile = getSelectedJob();
            if (jobFile != null)
            {
                try
                {
                    // The preview image is always written to the same file in the user's
                    // application data folder, so each preview replaces the last.
                    string pictureFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "QuasaRix_preview.png");

                    Process myProcess = new Process();
                    myProcess.StartInfo.UseShellExecute = false;
                    myProcess.StartInfo.FileName = Application.StartupPath + @"\ffmpeg\RealEncoder.exe";
                    myProcess.StartInfo.WorkingDirectory = Application.StartupPath + @"\ffmpeg";
                    // -y overwrites the old preview image, and -ss placed before -i seeks the
                    // input to thumbnailTimeSecs before decoding.
                    myProcess.StartInfo.Arguments = " -y -ss " + thumbnailTimeSecs
                                                    + " -i \"" + jobFile.inputFile + "\"";

                    string filterComplexCollection = string.Empty;
                    if (jobFile.isClipVideo)
                    {
                        // The crop filter takes width:height:left:top from clipVideoInfo.
                        string filterClip = string.Format(@" crop={0}:{1}:{2}:{3}", jobFile.clipVideoInfo.width, jobFile.clipVideoInfo.height,
                                                            jobFile.clipVideoInfo.left, jobFile.clipVideoInfo.top);
                        filterComplexCollection += filterClip;
                    }

                    // The watermark is only drawn when it is on and its file exists, so a stale
                    // path is skipped and no error comes from the encoder.
                    if (jobFile.isAddWatermark && jobFile.watermarkInfo.watermarkFile.Length > 0 && File.Exists(jobFile.watermarkInfo.watermarkFile))
                    {
                        string cropout = "";
                        string inlabelMovie = "[in]";
                        // With a crop in front, the crop output is named [cropOut] and ends with
                        // ';' so the overlay takes the cropped frame; without a crop the overlay
                        // reads the plain [in] input.
                        if (jobFile.isClipVideo)
                        {
                            cropout = "[cropOut];";
                            inlabelMovie = "[cropOut]";
                        }
                        // The watermark image is scaled to the stored size, its alpha is
                        // multiplied by the opacity factor (transparency 30 gives val*0.7), and it
                        // is laid over the frame at the stored position.
                        string filterWatermark = string.Format(@"{0}movie=>{1}>,scale={2}:{3},lut=a=val*{4}[watermark];{5}[watermark]overlay={6}:{7}",
                                                    cropout, jobFile.watermarkInfo.watermarkFile, jobFile.watermarkInfo.watermarkWidth,
                                                    jobFile.watermarkInfo.watermarkHeight, (float)(100 - jobFile.watermarkInfo.transparency) / 100,
                                                    inlabelMovie,
                                                    jobFile.watermarkInfo.horizontalPosition, jobFile.watermarkInfo.verticalPosition);
                        filterComplexCollection += filterWatermark;
                    }

                    if (jobFile.isAddSubtitle && jobFile.subtitleFile.Length > 0 && File.Exists(jobFile.subtitleFile))
                    {
                        // A comma chains subtitles onto whatever filter text came before. With no
                        // other filter, the subtitle filter is the whole filter string.
                        if (filterComplexCollection.Length > 0)
                        {
                            filterComplexCollection += ",";
                        }

                        filterComplexCollection += @"subtitles=>" + jobFile.subtitleFile + ">";
                    }

                    // -vf is only passed when at least one filter was built, so a plain preview
                    // has no empty filter option.
                    if (filterComplexCollection.Length > 0)
                    {
                        myProcess.StartInfo.Arguments += " -vf \"" + filterComplexCollection + "\"";
                    }

                    // Asks for a single frame (-vframes 1) encoded with mjpeg into the preview
                    // file path.
                    myProcess.StartInfo.Arguments += " -r 1 -vframes 1 -vcodec mjpeg \"" + pictureFile + "\"";

                    myProcess.StartInfo.CreateNoWindow = true;
                    myProcess.Start();
                    // Waits for the encoder to exit, so the calling handler, usually on the UI
                    // thread, is blocked until the frame is written.
                    myProcess.WaitForExit();
                    myProcess.Close();

                    // If the encoder wrote no file, the picture box keeps its last image.
                    if (File.Exists(pictureFile))
                    {
                        pictureBoxPreview.Load(pictureFile);
                    }
                }
                catch (Exception ee)
                {
                    // Any failure while starting the encoder or loading the image is only written
                    // to the console; the preview stays as it was.
                    Console.WriteLine("Exception occurs in extracting preview picture.");
                }
            }
        }

        private void aboutToolStripMenuItem_click(object sender, EventArgs e)
        {
            // Shown modal with this form as owner.
            AboutBox aboutBoxDlg = new AboutBox();
            aboutBoxDlg.ShowDialog(this);
        }

        private void toolStripMenuItemStartAndPause_Click(object sender, EventArgs e)
        {
            // The menu item only acts when the start/pause label is enabled, so it follows the
            // same state as the label.
            if (labelStartAndPause.Enabled)
            {
                labelStartAndPause_Click(null, null);
            }
        }

        private void toolStripMenuItemStop_Click(object sender, EventArgs e)
        {
            // Same rule for stop: the menu only calls the label's handler when the label is
            // enabled.
            if (labelStop.Enabled)
            {
                labelStop_Click(null, null);
            }
        }

        private void toolStripMenuItemOpenInputFileFolder_Click(object sender, EventArgs e)
        {
            JobFile jobFile = getSelectedJob();
            if (jobFile != null)
            {
                // Opens Explorer on the folder of the input file, and only when that folder still
                // exists.
                string folderPath = Path.GetDirectoryName(jobFile.inputFile);
                if (Directory.Exists(folderPath))
                {
                    System.Diagnostics.Process.Start("Explorer.exe", folderPath);
                }
            }
        }

        private void toolStripMenuItemOpenOutputFolder_Click(object sender, EventArgs e)
        {
            // The menu items below pass on to existing click handlers with null arguments; those
            // handlers must not use sender or e.
            buttonOutputFolderOpen_Click(null, null);
        }

        private void ToolStripMenuItemDeleteJob_Click(object sender, EventArgs e)
        {
            // Deletes the selected job through the same path as the delete picture box.
            pictureBoxDeleteOne_Click(null, null);
        }

        private void ToolStripMenuItemDeleteAllJobs_Click(object sender, EventArgs e)
        {
            // Deletes all jobs through the same path as the delete-all picture box.
            pictureBoxDeleteAll_Click(null, null);
        }

        private void ToolStripMenuItemInputFileInfo_Click(object sender, EventArgs e)
        {
            JobFile jobFile = getSelectedJob();
            if (jobFile != null)
            {
                // The media info dialog is made from the selected job and shown modal.
                MediaInfoDlg mediaInfoDlg = new MediaInfoDlg(jobFile);
                mediaInfoDlg.ShowDialog(this);
            }
        }

        private void checkUpdateStripMenuItem_Click(object sender, EventArgs e)
        {
            // A manual check shows a message for each result, including "cannot connect" and
            // "already latest".
            upgrade(false);
        }

        //auto upgrade
        private void autoUpgradeEntry()
        {
            // Waits one second, then runs a silent check: in auto mode, failures and "already
            // latest" show no message.
            Thread.Sleep(1000);
            upgrade(true);
        }

        //upgrade entry
        private void upgrade(bool isAutoUpgrade)
        {
            //init comparing string
            if (isAutoUpgrade)
            {
                // upgradeType records whether this check was started by the user or runs
                // automatically.
                upgradeType = "Auto";
            }
            else
            {
                upgradeType = "Manual";
            }

            List<string> upgradeInfoUrlList = null;

            string upgradeServerUrls = getUpgradeServerURL();
            // An empty address, which includes a missing or unreadable defaultSettings.ini, ends
            // the check; only a manual check tells the user.
            if (upgradeServerUrls == null || upgradeServerUrls.Length == 0)
            {
                if (!isAutoUpgrade)
                {
                    MessageBox.Show(getLanguageString("upgradeCouldNotConnToServ"),
                        getLanguageString("upgradeServInvalidCaption"),
                        MessageBoxButtons.OK);
                }
                return;
            }

            // The address from the ini file points at a text file listing one info file URL per
            // line.
            upgradeInfoUrlList = getUpgradeServerList(upgradeServerUrls);
            if (upgradeInfoUrlList.Count == 0)
            {
                if (!isAutoUpgrade)
                {
                    MessageBox.Show(getLanguageString("upgradeCouldNotConnToServ"),
                        getLanguageString("upgradeFailedCaption"),
                        MessageBoxButtons.OK);
                }
                return;
            }

            bool isConnectToServer = false;
            bool hasNewerVersion = false;
            Dictionary<string, string> upgradeInfo;
            // URLs are tried in order. One that does not download, or lacks any of the four
            // required keys, is skipped; the first one that has them all decides the result,
            // because every path inside the if ends with break.
            foreach (string infoUrl in upgradeInfoUrlList)
            {
                upgradeInfo = getUpgradeInfo(infoUrl);

                if (upgradeInfo.ContainsKey(VERSION) &&
                    upgradeInfo.ContainsKey(TYPE) &&
                    upgradeInfo.ContainsKey(LANGUAGE) &&
                    upgradeInfo.ContainsKey(INSTALLERURL))
                {
                    isConnectToServer = true;

                    string content_language = "";
                    upgradeInfo.TryGetValue(LANGUAGE, out content_language);
                    // A language that does not match ends the check with isConnectToServer true
                    // and hasNewerVersion false, so a manual check reports the current version as
                    // the latest.
                    if (!content_language.ToLower().Equals(changeLangForUpgrade().ToLower()))
                    {
                        break;
                    }

                    string content_version = "";
                    upgradeInfo.TryGetValue(VERSION, out content_version);
                    //if current version is the latest, we stop auto request
                    //from the other server
                    if (!hasHigherVersion(content_version, MainForm.producerVersion))
                    {
                        break;
                    }

                    // Set before the force, skip and remind checks, so a manual check that ends at
                    // one of them shows no "latest" message.
                    hasNewerVersion = true;

                    string upgradeTypeServer = "";
                    upgradeInfo.TryGetValue(TYPE, out upgradeTypeServer);
                    // A forced upgrade skips the skip and remind-later checks below and goes
                    // straight to the forced prompt on the UI thread.
                    if (upgradeTypeServer.Equals("force"))
                    {
                        string installerURL = "";
                        upgradeInfo.TryGetValue(INSTALLERURL, out installerURL);
                        mainFormInstance.BeginInvoke(new MsgDelegate(forceUpgrade), new object[] { installerURL });
                        break;
                    }

                    if (isAutoUpgrade)
                    {
                        // Auto checks stay quiet when the user chose to skip this exact version,
                        // or asked to be reminded later within the set period.
                        string skip_version = getRegistryValue(skipVerRegkey);
                        if (skip_version.Equals(content_version))
                        {
                            break;
                        }
                        if (isLaterRemind(content_version))
                        {
                            break;
                        }
                    }

                    string installerURL1 = "";
                    upgradeInfo.TryGetValue(INSTALLERURL, out installerURL1);
                    string releaseNoteURL = "";
                    upgradeInfo.TryGetValue(RELEASENOTEURL, out releaseNoteURL);
                    // The release notes are downloaded here before the dialog opens; a missing
                    // RELEASENOTEURL key or a failed download gives empty notes.
                    string infoArg = readRemoteFile(releaseNoteURL);

                    // BeginInvoke runs the dialog on the form's UI thread and returns at once, so
                    // upgrade does not wait for the user.
                    mainFormInstance.BeginInvoke(new showNewVersionInfoDlgDelegate(showNewVersionInfoDlg),
                        new object[] { content_version, installerURL1, infoArg });
                    break;
                }
            }

            if (!isAutoUpgrade)
            {
                // Only a manual check reports failure, and only when no info file had all four
                // keys.
                if (!isConnectToServer)
                {
                    MessageBox.Show(getLanguageString("upgradeCouldNotConnToServ"),
                        getLanguageString("upgradeFailedCaption"),
                        MessageBoxButtons.OK);
                    return;
                }

                if (!hasNewerVersion)
                {
                    // current version is the latest one
                    MessageBox.Show(getLanguageString("upgradeIsLatestContent"),
                        getLanguageString("upgradeIsLatestCaption"),
                        MessageBoxButtons.OK);
                }
            }
        }

        private string getUpgradeServerURL()
        {
            string outputStr = string.Empty;
            string upgradeServerUrl = string.Empty;

            string iniFilePath = (Application.StartupPath + @"\defaultSettings.ini");
            try
            {
                // Reads defaultSettings.ini from the startup folder using the system's default
                // ANSI encoding.
                using (StreamReader r = new StreamReader(iniFilePath, Encoding.Default))
                {
                    while ((outputStr = r.ReadLine()) != null)
                    {
                        // The first line starting with "upgradeServer" ends the search; its value
                        // is everything after the first '=' with spaces trimmed. A matching line
                        // with no '=' also ends the search and leaves the result empty.
                        if (outputStr.StartsWith("upgradeServer"))
                        {
                            int sepIndex = outputStr.IndexOf("=");
                            if (sepIndex == -1)
                            {
                                break;
                            }
                            upgradeServerUrl = outputStr.Substring(sepIndex + 1).Trim();
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A missing or unreadable file is only logged, and the method returns an empty
                // string, which upgrade treats as no server.
                System.Console.WriteLine(ex.Message);
            }

            return upgradeServerUrl;
        }

        private List<string> getUpgradeServerList(string upgradeServerUrls)
        {
            List<string> upgradeServerUrlList = new List<string>();

            // An empty download gives an empty list, which upgrade reports as unable to connect.
            string fileResult = readRemoteFile(upgradeServerUrls);
            // Splitting on each of '\r' and '\n' with empty entries removed handles both Windows
            // and Unix line endings.
            string[] urlList = fileResult.Split(Environment.NewLine.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            foreach (string url in urlList)
            {
                if (url.Length > 0)
                {
                    upgradeServerUrlList.Add(url);
                }
            }

            return upgradeServerUrlList;
        }

        private Dictionary<string, string> getUpgradeInfo(string upgradeInfoUrl)
        {
            Dictionary<string, string> keyValue = new Dictionary<string, string>();
            string fileResult = string.Empty;

            // A failed download gives empty text and so an empty dictionary, which upgrade treats
            // as missing keys.
            fileResult = readRemoteFile(upgradeInfoUrl);

            string[] upgradeInfoLines = fileResult.Split(Environment.NewLine.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            foreach (string line in upgradeInfoLines)
            {
                // Splits at the first '=', so a value such as a URL with a query string keeps any
                // later '='. Keys and values are not trimmed, and lines without '=' are dropped.
                int sepIndex = line.IndexOf("=");
                if (sepIndex != -1)
                {
                    // Dictionary.Add throws ArgumentException on a repeated key, and nothing here
                    // catches it.
                    keyValue.Add(line.Substring(0, sepIndex), line.Substring(sepIndex + 1));
                }
            }

            return keyValue;
        }

        private string readRemoteFile(string fileURL)
        {
            string fileResult = string.Empty;
            // A null or empty URL returns empty text without any network request; callers treat
            // empty text as "nothing received".
            if (fileURL == null || fileURL.Length == 0)
            {
                return fileResult;
            }

            HttpWebResponse response = null;
            HttpWebRequest request;
            try
            {
                request = (HttpWebRequest)WebRequest.Create(fileURL);
                // HttpWebRequest.Timeout is in milliseconds and covers the wait for the response.
                request.Timeout = MainForm.httpRequestTimeout;

                // GetResponse throws WebException for an error status as well as for network
                // failures; both end in the catch below and an empty result.
                response = (HttpWebResponse)request.GetResponse();
            }
            catch (Exception e)
            {
                response = null;
            }

            if (response == null)
            {
                return fileResult;
            }

            Stream rsp = response.GetResponseStream();
            if (rsp != null)
            {
                // The response body is always decoded as UTF-8, whatever charset the server sends.
                StreamReader reader = new StreamReader(rsp, System.Text.Encoding.UTF8);
                fileResult = reader.ReadToEnd();

                reader.Close();
                reader.Dispose();

                rsp.Close();
                rsp.Dispose();
            }
            // The response is closed whether or not a body stream was returned.
            response.Close();

            return fileResult;
        }

        private bool hasHigherVersion(string remoteVersion, string current_version)
        {
            try
            {
                // Only a remote version of exactly four dot-separated parts is compared; anything
                // else returns false, so it never counts as newer.
                Regex r = new Regex(@"^\d*\.\d*\.\d*\.\d*$"); //for example: 6.1.0.344

                if (r.IsMatch(remoteVersion))
                {
                    // \d* allows empty parts such as "6..0.1"; Convert.ToInt32 then throws on the
                    // empty part, and the catch returns false.
                    string[] remote_version = remoteVersion.Split(new char[] { '.' });
                    string[] current_splitString = current_version.Split(new char[] { '.' });

                    if (Convert.ToInt32(remote_version[0]) > Convert.ToInt32(current_splitString[0]))
                    {
                        return true;
                    }
                    if ((Convert.ToInt32(remote_version[0]) == Convert.ToInt32(current_splitString[0])) &&
                        (Convert.ToInt32(remote_version[1]) > Convert.ToInt32(current_splitString[1])))
                    {
                        return true;
                    }
                    if ((Convert.ToInt32(remote_version[0]) == Convert.ToInt32(current_splitString[0])) &&
                        (Convert.ToInt32(remote_version[1]) == Convert.ToInt32(current_splitString[1])) &&
                        (Convert.ToInt32(remote_version[2]) > Convert.ToInt32(current_splitString[2])))
                    {
                        return true;
                    }
                    if ((Convert.ToInt32(remote_version[0]) == Convert.ToInt32(current_splitString[0])) &&
                             (Convert.ToInt32(remote_version[1]) == Convert.ToInt32(current_splitString[1])) &&
                             (Convert.ToInt32(remote_version[2]) == Convert.ToInt32(current_splitString[2])) &&
                              (Convert.ToInt32(remote_version[3]) > Convert.ToInt32(current_splitString[3])))
                    {
                        return true;
                    }
                    return false;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception E)
            {
                // Also covers a current version with fewer than four parts, where indexing past
                // the end throws.
                return false;
            }
        }

        private void forceUpgrade(string installerURL)
        {
            // OK starts downloading the installer; the method returns so the cancel path below
            // does not run.
            if (MessageBox.Show(getLanguageString("upgradeForceContent"), getLanguageString("upgradeForceCaption"), MessageBoxButtons.OKCancel) == DialogResult.OK)
            {
                downloadInstallerEntry(installerURL);
                return;
            }

            //cancel force upgrade
            if (this.transcodingThread != null)
            {
                if (this.transcodingThread.IsAlive)
                {
                    // Cancelling a forced upgrade first stops a running transcode.
                    this.onStop();
                }
            }
            // closeWhenTranscoding runs on its own thread, so this UI-thread handler returns
            // without waiting.
            Thread waitToClose = new Thread(new ThreadStart(closeWhenTranscoding));
            waitToClose.Start();
        }

        /// <summary>
        /// read registry
        /// </summary>
        private string getRegistryValue(string keyStr)
        {
            string outputValue = "";
            RegistryKey root = Registry.CurrentUser;
            // Keys are opened under HKEY_CURRENT_USER read-only; a missing key gives an empty
            // string.
            RegistryKey skipverSubKey = root.OpenSubKey(keyStr);
            if (skipverSubKey != null)
            {
                // Reads the key's default (unnamed) value, so the stored data must be in that
                // value and not in a named one.
                object openReg = skipverSubKey.GetValue("");
                if (openReg != null)
                {
                    outputValue = openReg.ToString();
                }
                skipverSubKey.Close();
            }

            return outputValue;

        }

        private bool isLaterRemind(string remoteVersion)
        {
            string keyValue = getRegistryValue(laterRemindRegkey);
            // The value is expected as "version;time". A missing key gives empty text, which
            // splits into one part and returns false.
            if (keyValue != "0")
            {
                string[] splitString = keyValue.Split(';');
                if (splitString.Length == 2)
                {
                    if (remoteVersion.Equals(splitString[0]))
                    {
                        // The reminder only applies to the same version and only while less than
                        // twoWeeksTimeInSeconds have passed since the stored time.
                        DateTime registerTime = DateTime.Parse(splitString[1]);
                        DateTime currentTime = DateTime.Now;
                        TimeSpan intervalTime = currentTime - registerTime;
                        if (intervalTime.TotalSeconds < twoWeeksTimeInSeconds)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        private void showNewVersionInfoDlg(string newVersion, string installerURL, string infoArg)
        {
            if (newVersionInfoDlg == null)
            {
                // One dialog instance is created lazily and reused; InitStrs refills its text
                // before each modal show.
                newVersionInfoDlg = new NewVersionInfo(this);
            }

            newVersionInfoDlg.InitStrs(newVersion, installerURL, infoArg);
            newVersionInfoDlg.ShowDialog(this);
        }

        private void downloadInstallerEntry(string installerURL)
        {
            // The download screen is shown on the UI thread, while the installer download runs on
            // its own thread with the URL as its argument.
            mainFormInstance.BeginInvoke(new InvokeDelegate(showDownloadScreen));

            downloadThread = new Thread(new ParameterizedThreadStart(downloadInstaller));
            downloadThread.Start(installerURL);
        }

        private void showDownloadScreen()
        {
            if (downloadScreen == null)
            {
                // The download screen is created on first use and reused after that; Show is not
                // modal, so the UI stays responsive during the download.
                downloadScreen = new DownloadScreen();
            }
            downloadScreen.Show();
        }
    }
}
