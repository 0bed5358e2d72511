/*
 * Links the job selected in the input list to the output settings controls and keeps the two in
 * step. Selecting an item copies its JobFile into the controls through jobFileToOutputSettingsUI
 * and the page helpers, then enables or locks the whole settings area according to the job's
 * status. The change handlers write each edited value back to the job returned by getSelectedJob,
 * so a value always lands on whichever item is currently selected. The enable helpers make each
 * group's detail controls follow the state of its checkbox. The rest saves and deletes profile
 * .ini files under profilesPath, reorders and removes list items, and restores a selection after
 * each change.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Diagnostics;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Resources;
using QuasaRix.Properties;

namespace QuasaRix
{
    public partial class MainForm : Form
    {

        /// <summary>
        /// Fills every output control from job in a fixed order. The container is set and the
        /// output file name updated first, and only then is the codec list rebuilt from
        /// comboBoxOutputContainer.Text. This lets addValueToComboBox check the job's codec against
        /// the codecs of the container now shown, and fall back to the first one if it is not
        /// there.
        /// </summary>
        private void jobFileToOutputSettingsUI(JobFile job)
        {
            comboBoxOutputProfile.Text = job.profileName;
            // A container that is not in the list is not shown; the first container in the list is
            // selected instead.
            addValueToComboBox(comboBoxOutputContainer, job.outputContainer);
            // The rmhdContainer format has no max video buffer setting, so its controls are greyed
            // out, following the same rule as comboBoxOutputContainer_SelectedIndexChanged.
            if (job.outputContainer == rmhdContainer)
            {
                enableMaxVideoBufferElements(false);
            }
            else
            {
                enableMaxVideoBufferElements(true);
            }

            // update output file
            updateOutputFileName();

            // The codec list is always rebuilt here, even when it is unchanged, unlike
            // updateVideoCodecByContainer, which returns early for an identical list.
            comboBoxVideoCodec.Items.Clear();
            List<string> codecs = getVideoCodecByContainer(comboBoxOutputContainer.Text);
            comboBoxVideoCodec.Items.AddRange(codecs.ToArray());
            addValueToComboBox(comboBoxVideoCodec, job.videoCodec);

            addValueToTextBox(textBoxVideoAvgBitrate, job.videoAvgBitrate);
            // Setting NumericUpDown.Value outside its Minimum..Maximum throws
            // ArgumentOutOfRangeException, so the stored job values must fit the ranges of these
            // controls.
            numericUpDownVideoFrameRate.Value = job.videoFrameRate;
            addValueToTextBox(textBoxVideoWidth, job.videoWidth);
            addValueToTextBox(textBoxVideoHeight, job.videoHeight);

            addValueToComboBox(comboBoxAudioCodec, job.audioCodec);
            // The stored int is matched against the item text, so 128 must appear exactly as the
            // item "128"; any other value selects the first bitrate.
            addValueToComboBox(comboBoxAudioBitrate, job.audioBitrate.ToString());

            checkBoxKeepAspectRatio.Checked = job.videoResolutionKeepAspectRatio;
            // The enum value is used directly as the list index, so the enum order must match the
            // order of the combo items.
            comboBoxEncodingComplexity.SelectedIndex = (int)job.videoEncodingComplexity;

            numericUpDownMaxkeyFrameInterval.Value = job.videoMaxKeyFrameInterval;
            textBoxMaxBitrate.Text = job.videoMaxBitrate.ToString();

            numericUpDownMaxVideoBuffer.Value = job.videoMaxVideoBuffer;

            checkBoxTwoPass.Checked = job.enableTwopass;

            comboBoxChannels.Text = job.audioChannels;
            // A stored sample rate of 0 selects the first list entry rather than writing "0" into
            // the box.
            if(job.audioSampleRate == 0)
            {
                comboBoxSampleRate.SelectedIndex = 0;
            }
            else
            {
                comboBoxSampleRate.Text = job.audioSampleRate.ToString();
            }

           
            // The slider and the numeric box show the same volume and must both accept its range.
            trackBarAudioVolume.Value = job.audioVolume;
            numericUpDownAudioVolume.Value = job.audioVolume;

            // Muting only disables the volume controls; the stored volume is still loaded, so
            // unmuting brings back the previous level.
            if (job.isMuteAudio)
            {
                trackBarAudioVolume.Enabled = false;
                numericUpDownAudioVolume.Enabled = false;
                checkBoxMute.Checked = true;
            }
            else
            {
                checkBoxMute.Checked = false;
                trackBarAudioVolume.Enabled = true;
                numericUpDownAudioVolume.Enabled = true;
            }
           
            // jobfile to subtitle watermark page
            jobfileToSubtitleWatermarkPage(job);
            // jobfile to cut clip page
            jobfileToCutClipPage(job);
            // jobfile to others page
            jobfileToOthersPage(job);
            // jobfile to timeline user control 
            jobfileToTimelineUserControl(job);
        }

        /// <summary>
        /// Nothing changes when the job has no input file info, so the timeline keeps its previous
        /// values. The duration text is parsed as a float and truncated, so "125.8" gives a maximum
        /// of 125 seconds, and text that cannot be parsed gives 0.
        /// </summary>
        private void jobfileToTimelineUserControl(JobFile job)
        {
            if (job.inputFileInfo != null)
            {
                float durationFloat = 0;
                float.TryParse(job.inputFileInfo.duration, out durationFloat);
                timelineUserControl.MaxSeconds = (int)durationFloat;
                timelineUserControl.StartSeconds = job.cutDurationInfo.startTime;
                timelineUserControl.EndSeconds = job.cutDurationInfo.endTime;
                // The playhead is reset to the start for each newly loaded job.
                timelineUserControl.CurrentSeconds = 0;
                // The start and end positions are always copied; the flag only controls whether
                // their markers are shown.
                if (job.isCutDuration)
                {
                    timelineUserControl.showStartAndEndPositioin(true);
                }
                else
                {
                    timelineUserControl.showStartAndEndPositioin(false);
                }

            }
        }

        /// <summary>
        /// Loads the metadata fields. When the title follows the output file name, the title box
        /// still gets the stored text but is locked.
        /// </summary>
        private void jobfileToOthersPage(JobFile job)
        {
            textBoxMatadataTitle.Text = job.metadataInfo.title;
            checkBoxAsFileName.Checked = job.metadataInfo.isTitleSameAsOutputFileName;
            if (checkBoxAsFileName.Checked)
            {
                textBoxMatadataTitle.Enabled = false;
            }
            else
            {
                textBoxMatadataTitle.Enabled = true;
            }

            textBoxMetadataAuthor.Text = job.metadataInfo.author;
            textBoxMetadataKeyWords.Text = job.metadataInfo.keyWords;
            textBoxMetadataCopyright.Text = job.metadataInfo.copyright;
        }

        /// <summary>
        /// Loads the cut and clip settings. The cut length is derived as end minus start, so a
        /// start of 30 and an end of 90 show a length of DurationToPretty(60).
        /// </summary>
        private void jobfileToCutClipPage(JobFile job)
        {
            checkBoxCutDuration.Checked = job.isCutDuration;
            maskedTextBoxCutDurationStartTime.Text = DurationToPretty(job.cutDurationInfo.startTime);
            maskedTextBoxCutDurationEndTime.Text = DurationToPretty(job.cutDurationInfo.endTime);
            maskedTextBoxCutLen.Text = DurationToPretty(job.cutDurationInfo.endTime - job.cutDurationInfo.startTime);
            if (job.isCutDuration)
            {
                enableCutDurationElements(true);
            }
            else
            {
                enableCutDurationElements(false);
            }

            // The clip maximums are set to the input frame size before the values are assigned
            // below, so a stored clip that fits the frame is accepted. Without input info the
            // maximums keep their previous values.
            if (job.inputFileInfo != null)
            {
                numericUpDownClipLeft.Maximum = job.inputFileInfo.videoWidth;
                numericUpDownTop.Maximum = job.inputFileInfo.videoHeight;
                numericUpDownClipWidth.Maximum = job.inputFileInfo.videoWidth;
                numericUpDownClipHeight.Maximum = job.inputFileInfo.videoHeight;
            }
            checkBoxClip.Checked = job.isClipVideo;
            numericUpDownClipLeft.Value = job.clipVideoInfo.left;
            numericUpDownTop.Value = job.clipVideoInfo.top;
            numericUpDownClipWidth.Value = job.clipVideoInfo.width;
            numericUpDownClipHeight.Value = job.clipVideoInfo.height;
            if (job.isClipVideo)
            {
                enableClipVideoElements(true);
            }
            else
            {
                enableClipVideoElements(false);
            }
        }

        /// <summary>
        /// Enables or disables the clip detail controls and their labels; checkBoxClip itself is
        /// handled by the callers.
        /// </summary>
        private void enableClipVideoElements(bool enabled)
        {
            numericUpDownClipLeft.Enabled = enabled;
            numericUpDownTop.Enabled = enabled;
            numericUpDownClipWidth.Enabled = enabled;
            numericUpDownClipHeight.Enabled = enabled;
            labelClipLeft.Enabled = enabled;
            labelClipTop.Enabled = enabled;
            labelDimension.Enabled = enabled;
            labelClilpX.Enabled = enabled;
        }

        /// <summary>
        /// Enables or disables the cut time boxes and their labels; checkBoxCutDuration itself is
        /// left as it is.
        /// </summary>
        private void enableCutDurationElements(bool enabled)
        {
            labelCutDurationStartTime.Enabled = enabled;
            maskedTextBoxCutDurationStartTime.Enabled = enabled;
            labelCutDurationEndTime.Enabled = enabled;
            maskedTextBoxCutDurationEndTime.Enabled = enabled;
            labelCutDurationLen.Enabled = enabled;
            maskedTextBoxCutLen.Enabled = enabled;
        }        

        /// <summary>
        /// Loads the subtitle and watermark settings. The subtitle path is shown even when the
        /// subtitle option is off, so turning it on again brings back the same file.
        /// </summary>
        private void jobfileToSubtitleWatermarkPage(JobFile job)
        {
            checkBoxSubtitle.Checked = job.isAddSubtitle;
            textBoxSubtitle.Text = job.subtitleFile;
            if (job.isAddSubtitle)
            {
                enableSubtitleElements(true);
            }
            else
            {
                enableSubtitleElements(false);
            }

            // The position maximums follow the input frame size and are set before the watermark
            // values, so a position up to the full width or height is accepted.
            if (job.inputFileInfo != null)
            {
                trackBarHorizontalPosition.Maximum = job.inputFileInfo.videoWidth;
                numericUpDownHorizontalPosition.Maximum = job.inputFileInfo.videoWidth;
                trackBarVerticalPosition.Maximum = job.inputFileInfo.videoHeight;
                numericUpDownVerticalPosition.Maximum = job.inputFileInfo.videoHeight;
            }

            checkBoxWatermark.Checked = job.isAddWatermark;
            // With no watermark info the watermark controls keep whatever values they already
            // showed; only the checkbox and the enabled state are updated.
            if (job.watermarkInfo != null)
            {
                textBoxWatermark.Text = job.watermarkInfo.watermarkFile;
                trackBarHorizontalPosition.Value = job.watermarkInfo.horizontalPosition;
                trackBarVerticalPosition.Value = job.watermarkInfo.verticalPosition;
                numericUpDownHorizontalPosition.Value = job.watermarkInfo.horizontalPosition;
                numericUpDownVerticalPosition.Value = job.watermarkInfo.verticalPosition;
                trackBarTransparency.Value = job.watermarkInfo.transparency;
                numericUpDownTransparency.Value = job.watermarkInfo.transparency;
                numericUpDownWatermarkWidth.Value = job.watermarkInfo.watermarkWidth;
                numericUpDownWatermarkHeight.Value = job.watermarkInfo.watermarkHeight;
            }           

            if (job.isAddWatermark)
            {
                enableWatermarkElements(true);
            }
            else
            {
                enableWatermarkElements(false);
            }

        }

        /// <summary>
        /// Enables or disables every watermark detail control, including the browse button and the
        /// unit labels, but not checkBoxWatermark.
        /// </summary>
        private void enableWatermarkElements(bool enabled)
        {
            textBoxWatermark.Enabled = enabled;
            trackBarHorizontalPosition.Enabled = enabled;
            trackBarVerticalPosition.Enabled = enabled;
            trackBarHorizontalPosition.Enabled = enabled;
            trackBarVerticalPosition.Enabled = enabled;
            numericUpDownHorizontalPosition.Enabled = enabled;
            numericUpDownVerticalPosition.Enabled = enabled;
            trackBarTransparency.Enabled = enabled;
            numericUpDownTransparency.Enabled = enabled;
            numericUpDownWatermarkWidth.Enabled = enabled;
            numericUpDownWatermarkHeight.Enabled = enabled;

            labelWatermarkFile.Enabled = enabled;
            buttonWatermarkBrowser.Enabled = enabled;
            labelHorizontalPosition.Enabled = enabled;
            labelHPixels.Enabled = enabled;
            labelVerticalPosition.Enabled = enabled;
            labelVPixels.Enabled = enabled;
            labeTransparency.Enabled = enabled;
            labelPercent.Enabled = enabled;
            labelWatermarkSize.Enabled = enabled;
            labelSizePixels.Enabled = enabled;
            labelX.Enabled = enabled;
        }

        /// <summary>
        /// Enables or disables the subtitle file label, text box and browse button together.
        /// </summary>
        private void enableSubtitleElements(bool enabled)
        {
            labelSubtitleFile.Enabled = enabled;
            textBoxSubtitle.Enabled = enabled;
            buttonSubtitleBrowser.Enabled = enabled;
        }

        /// <summary>
        /// Shows value only if it is already one of the items; strings match by value. Otherwise
        /// index 0 is selected, so the combo must hold at least one item or setting the index
        /// throws.
        /// </summary>
        private void addValueToComboBox(ComboBox comboBox, string value)
        {
            if (comboBox.Items.Contains(value))
            {
                comboBox.Text = value;
            }
            else
            {
                comboBox.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Writes the int in its plain decimal form, so 0 appears as "0" rather than as an empty
        /// box.
        /// </summary>
        private void addValueToTextBox(TextBox textBox, int value)
        {
            textBox.Text = value.ToString();
        }

        /// <summary>
        /// Locks or unlocks the settings area. With status false every group and its detail
        /// controls are disabled. With status true each group's detail controls follow its checkbox
        /// again, so re-enabling never turns on controls whose option is off.
        /// </summary>
        private void changeOutputSettingsStatus(bool status)
        {
            labelOutputProfile.Enabled = status;
            comboBoxOutputProfile.Enabled = status;
            buttonOutputProfileSave.Enabled = status;
            labelOutputContainer.Enabled = status;
            comboBoxOutputContainer.Enabled = status;
            groupBoxVideoSettings.Enabled = status;
            groupBoxAudioSettings.Enabled = status;
            groupBoxAdvancedVideo.Enabled = status;
            groupBoxAdvancedAudio.Enabled = status;
            checkBoxSubtitle.Enabled = status;
            if (!status)
            {
                enableSubtitleElements(false);
            }
            else
            {
                if (checkBoxSubtitle.Checked)
                {
                    enableSubtitleElements(true);
                }
                else
                {
                    enableSubtitleElements(false);
                }
            }

            checkBoxWatermark.Enabled = status;
            if (!status)
            {
                enableWatermarkElements(false);
            }
            else
            {
                if (checkBoxWatermark.Checked)
                {
                    enableWatermarkElements(true);
                }
                else
                {
                    enableWatermarkElements(false);
                }
            }

            checkBoxCutDuration.Enabled = status;
            if (!status)
            {
                enableCutDurationElements(false);
            }
            else
            {
                if (checkBoxCutDuration.Checked)
                {
                    enableCutDurationElements(true);
                }
                else
                {
                    enableCutDurationElements(false);
                }
            }

            checkBoxClip.Enabled = status;
            if (!status)
            {
                enableClipVideoElements(false);
            }
            else
            {
                if (checkBoxClip.Checked)
                {
                    enableClipVideoElements(true);
                }
                else
                {
                    enableClipVideoElements(false);
                }
            }
            // When enabled, the title box still follows checkBoxAsFileName, as it does in
            // jobfileToOthersPage.
            if (!status)
            {
                // others page
                textBoxMetadataAuthor.Enabled = false;
                textBoxMetadataKeyWords.Enabled = false;
                textBoxMetadataCopyright.Enabled = false;
                checkBoxAsFileName.Enabled = false;
                textBoxMatadataTitle.Enabled = false;
                labelMetadata.Enabled = false;
                labelMetadataTitle.Enabled = false;
                labelMetadataAuthor.Enabled = false;
                labelMetadataKeyWords.Enabled = false;
                labelMetadataCopyright.Enabled = false;
            }
            else
            {
                labelMetadata.Enabled = true;
                labelMetadataTitle.Enabled = true;
                labelMetadataAuthor.Enabled = true;
                labelMetadataKeyWords.Enabled = true;
                labelMetadataCopyright.Enabled = true;
                textBoxMetadataAuthor.Enabled = true;
                textBoxMetadataKeyWords.Enabled = true;
                textBoxMetadataCopyright.Enabled = true;
                checkBoxAsFileName.Enabled = true;
                if (checkBoxAsFileName.Checked)
                {
                    textBoxMatadataTitle.Enabled = false;
                }
                else
                {
                    textBoxMatadataTitle.Enabled = true;
                }
            }

            timelineUserControl.Enabled = status;
            // This runs for either status: with no selected job the preview goes back to the logo
            // and the timeline is cleared to zero, with its start and end markers hidden.
            JobFile job = getSelectedJob();
            if (job == null)
            {
                pictureBoxPreview.Image = QuasaRix.Properties.Resources.preview_logo;
                timelineUserControl.StartSeconds = 0;
                timelineUserControl.MaxSeconds = 0;
                timelineUserControl.CurrentSeconds = 0;
                timelineUserControl.hideStartAndEndMovebleControl();
            }

        }

        /// <summary>
        /// Only column 1 can be resized. For any other column the drag is cancelled and NewWidth is
        /// reset to the current width, so the column does not move.
        /// </summary>
        private void listViewInput_ColumnWidthChanging(object sender, ColumnWidthChangingEventArgs e)
        {
            if (e.ColumnIndex == 1)
            {
                return;
            }
            e.Cancel = true;
            e.NewWidth = listViewInput.Columns[e.ColumnIndex].Width;
        }



        /// <summary>
        /// Clears the colors of every item and paints only the selected one with the highlight
        /// colors. It then loads the job into the controls and sets the preview button and the lock
        /// state. When the selection becomes empty, nothing below runs and the controls keep the
        /// last job's values.
        /// </summary>
        private void listViewInput_SelectedIndexChanged(object sender, EventArgs e)
        {
            foreach (ListViewItem item in listViewInput.Items)
            {
                item.ForeColor = Color.Black;
                item.BackColor = SystemColors.Window;
            }
            if (listViewInput.SelectedIndices.Count > 0)
            {
                int index = listViewInput.SelectedIndices[0];
                listViewInput.Items[index].BackColor = SystemColors.Highlight;
                listViewInput.Items[index].ForeColor = SystemColors.HighlightText;
                // Remembered so that listViewInput_MouseUp can restore this selection after a
                // click on empty space.
                currentSelectedItem = listViewInput.SelectedItems[0];
                JobFile job = (JobFile)listViewInput.Items[index].Tag;
                jobFileToOutputSettingsUI(job);
                // Preview is offered only when a preview file exists for the job with a non-zero
                // previewable duration.
                if (job.previewableDuration != 0 && job.previewFileName != "")
                {
                    buttonOutputPreview.Enabled = true;
                }
                else
                {
                    buttonOutputPreview.Enabled = false;
                }
                // This is applied after the controls are filled, so that with status true the
                // detail controls follow the checkboxes of the job just loaded. Transcoding and
                // paused jobs cannot be edited.
                if (job.status == JobStatus.Transcoding || job.status == JobStatus.Pause)
                {
                    changeOutputSettingsStatus(false);
                }
                else
                {
                    changeOutputSettingsStatus(true);
                }
                displayJobMsgs();
            }
        }

        /// <summary>
        /// Returns the JobFile stored in the Tag of the first selected item, or null when nothing
        /// is selected. Every change handler writes through this method.
        /// </summary>
        private JobFile getSelectedJob()
        {
            if (listViewInput.SelectedIndices.Count > 0)
            {
                return (JobFile)listViewInput.SelectedItems[0].Tag;
            }
            return null;
        }

        private void comboBoxOutputProfile_SelectedIndexChanged(object sender, EventArgs e)
        {
            // SelectedItem is null while no item is selected, e.g. while the selected profile is
            // being deleted; there is nothing to apply then.
            if (comboBoxOutputProfile.SelectedItem == null) return;
            // For example, choosing "HD" loads "HD.ini" into the job.
            string selectedProfile = comboBoxOutputProfile.SelectedItem.ToString();
            JobFile job = getSelectedJob();
            if (job != null)
            {
                // jobFileToOutputSettingsUI sets comboBoxOutputProfile.Text, which can raise this
                // event again. The name check stops the profile from being reapplied over the
                // job's current values.
                if (selectedProfile == job.profileName) return;
                job.profileName = selectedProfile;
                initJobWithProfile(job, selectedProfile + ".ini");
                // adjust the resolution to inputfile width and height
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
                jobFileToOutputSettingsUI(job);
            }
        }

        /// <summary>
        /// A click on empty space in the list clears the selection. When the mouse is released away
        /// from any item, the last selected item is selected again, so a job stays selected.
        /// </summary>
        private void listViewInput_MouseUp(object sender, MouseEventArgs e)
        {

            if (listViewInput.SelectedItems.Count <= 0 && currentSelectedItem != null)
            {
                ListViewItem item = listViewInput.GetItemAt(e.X, e.Y);
                if (item == null)
                {
                    currentSelectedItem.Selected = true;
                }
            }
        }

        private void comboBoxOutputContainer_SelectedIndexChanged(object sender, EventArgs e)
        {
            string selectedContainer = comboBoxOutputContainer.SelectedItem.ToString();
            JobFile job = getSelectedJob();
            if (job != null)
            {
                // Reselecting the current container does nothing. Otherwise the file extension is
                // updated before the codec list, and the max buffer controls follow the
                // rmhdContainer rule.
                if (selectedContainer == job.outputContainer) return;
                job.outputContainer = selectedContainer;
                updateOutputFileName();
                updateVideoCodecByContainer(selectedContainer);
                if (selectedContainer == rmhdContainer)
                {
                    enableMaxVideoBufferElements(false);
                }
                else
                {
                    enableMaxVideoBufferElements(true);
                }

            }

        }

        private void enableMaxVideoBufferElements(bool isEnabled)
        {
            labelMaxVideoBuffer.Enabled = isEnabled;
            numericUpDownMaxVideoBuffer.Enabled = isEnabled;
            labelMaxVideoBufferUnit.Enabled = isEnabled;
        }

        /// <summary>
        /// Replaces the extension of the output path with the lowercased container name, so
        /// "movie.avi" with container "MP4" becomes "movie.mp4". It then shows only the file name
        /// in the output column of the selected row.
        /// </summary>
        private void updateOutputFileName()
        {
            JobFile job = getSelectedJob();
            if (job != null)
            {
                job.outputFile = Path.ChangeExtension(job.outputFile, job.outputContainer.ToLower());
                // update listview 
                if (listViewInput.SelectedIndices.Count > 0)
                {
                    int index = listViewInput.SelectedIndices[0];
                    ListViewItem item = listViewInput.Items[index];
                    item.SubItems[columnHeaderOutputFile.Index].Text = Path.GetFileName(job.outputFile);
                }
            }
        }

        /// <summary>
        /// Rebuilds the codec list for container only when its contents differ, item by item and in
        /// order, so an unchanged list keeps the user's codec choice. After a rebuild the first
        /// codec is selected, and codecs must then hold at least one item.
        /// </summary>
        private void updateVideoCodecByContainer(string container)
        {
            List<string> codecs = getVideoCodecByContainer(container);
            // check whether the codecs are changed or not
            // skip operation if no changed for codecs
            if (codecs.Count == comboBoxVideoCodec.Items.Count)
            {
                // isUnchanged is true while every listed item still matches, so a list that matches
                // in full makes the method return early.
                bool isUnchanged = true;
                for (int i = 0; i < codecs.Count; i++)
                {
                    if (codecs.ElementAt(i) != comboBoxVideoCodec.Items[i].ToString())
                    {
                        isUnchanged = false;
                        break;
                    }
                }
                if (isUnchanged) return;
            }

            comboBoxVideoCodec.Items.Clear();
            comboBoxVideoCodec.Items.AddRange(codecs.ToArray());
            comboBoxVideoCodec.SelectedIndex = 0;
        }

        private void comboBoxVideoCodec_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The selected codec name is stored unchanged on the selected job; with no job it is
            // only shown.
            string codec = comboBoxVideoCodec.SelectedItem.ToString();
            JobFile job = getSelectedJob();
            if (job != null)
            {
                job.videoCodec = codec;
            }
        }

        private void textBoxVideoAvgBitrate_KeyPress(object sender, KeyPressEventArgs e)
        {
            // The bitrate, width and height boxes share one filter that allows only digits.
            textBoxInputNumberOnlyCheck(e);
        }

        private void textBoxInputNumberOnlyCheck(KeyPressEventArgs e)
        {
            char ch = e.KeyChar;
            // Character 8 is backspace, which is let through so digits can be deleted. Marking any
            // other key as handled drops it before it reaches the box.
            if (!Char.IsDigit(ch) && ch != 8)
            {
                e.Handled = true;
            }
        }

        private void textBoxVideoWidth_KeyPress(object sender, KeyPressEventArgs e)
        {
            textBoxInputNumberOnlyCheck(e);
        }

        private void textBoxVideoHeight_KeyPress(object sender, KeyPressEventArgs e)
        {
            textBoxInputNumberOnlyCheck(e);
        }

        /// <summary>
        /// Text that is empty or not a number is stored as 0.
        /// </summary>
        private void textBoxVideoAvgBitrate_TextChanged(object sender, EventArgs e)
        {
            JobFile job = getSelectedJob();
            if (job != null)
            {
                int value = 0;
                int.TryParse(textBoxVideoAvgBitrate.Text, out value);
                job.videoAvgBitrate = value;
            }
        }

        private void textBoxVideoWidth_TextChanged(object sender, EventArgs e)
        {
            // Only typing by the user (the box has focus) updates the job. Text set from code,
            // such as by the height handler or by jobFileToOutputSettingsUI, is ignored, so the
            // width and height handlers cannot keep updating each other.
            if (!textBoxVideoWidth.Focused)
            {
                // focus will only on in format video width textbox
                return;
            }
            JobFile job = getSelectedJob();
            if (job != null)
            {
                int value = 0;
                int.TryParse(textBoxVideoWidth.Text, out value);
                job.videoWidth = value;
                // With the aspect ratio kept, a 1920x1080 input and a new width of 1280 give a
                // height of 1080*1280/1920 = 720, which is written to both the box and the job.
                if (job.videoResolutionKeepAspectRatio)
                {
                    int aspectRatioHeight = getAspectRatioHeight(job);
                    if (aspectRatioHeight != 0 && aspectRatioHeight != job.videoHeight)
                    {
                        textBoxVideoHeight.Text = aspectRatioHeight.ToString();
                        job.videoHeight = aspectRatioHeight;
                    }

                }
            }
        }

        private void textBoxVideoHeight_TextChanged(object sender, EventArgs e)
        {
            // Mirrors the width handler. A 1920x1080 input with a typed height of 480 gives a
            // width of 1920*480/1080 = 853 after integer division.
            if (!textBoxVideoHeight.Focused)
            {
                return;
            }
            JobFile job = getSelectedJob();
            if (job != null)
            {
                int value = 0;
                int.TryParse(textBoxVideoHeight.Text, out value);
                job.videoHeight = value;
                if (job.videoResolutionKeepAspectRatio)
                {
                    int aspectRatioWidth = getAspectRatioWidth(job);
                    if (aspectRatioWidth != 0 && aspectRatioWidth != job.videoWidth)
                    {
                        textBoxVideoWidth.Text = aspectRatioWidth.ToString();
                        job.videoWidth = aspectRatioWidth;
                    }
                }
            }
        }

        /// <summary>
        /// Stores the flag. Turning it on recomputes the width from the current height, and the
        /// height stays as it is; turning it off changes no size.
        /// </summary>
        private void checkBoxKeepAspectRatio_CheckedChanged(object sender, EventArgs e)
        {
            JobFile job = getSelectedJob();
            if (job != null)
            {
                job.videoResolutionKeepAspectRatio = checkBoxKeepAspectRatio.Checked;
                if (checkBoxKeepAspectRatio.Checked)
                {
                    int aspectRatioWidth = getAspectRatioWidth(job);
                    if (aspectRatioWidth != 0 && aspectRatioWidth != job.videoWidth)
                    {
                        textBoxVideoWidth.Text = aspectRatioWidth.ToString();
                        job.videoWidth = aspectRatioWidth;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the width that keeps the input's aspect ratio at the job's height. Integer
        /// division truncates, and 0 is returned when either input dimension or the job height is
        /// 0. The callers take 0 to mean no change.
        /// </summary>
        private int getAspectRatioWidth(JobFile job)
        {
            MediaInfo inputFileInfo = job.getInputFileInfo();
            if (inputFileInfo.videoHeight != 0 && inputFileInfo.videoWidth != 0 && job.videoHeight != 0)
            {
                return inputFileInfo.videoWidth * job.videoHeight / inputFileInfo.videoHeight;
            }
            return 0;
        }

        /// <summary>
        /// Works the same way as getAspectRatioWidth, with the roles swapped: the height comes from
        /// the job width and the input's height-to-width ratio.
        /// </summary>
        private int getAspectRatioHeight(JobFile job)
        {
            MediaInfo inputFileInfo = job.getInputFileInfo();
            if (inputFileInfo.videoHeight != 0 && inputFileInfo.videoWidth != 0 && job.videoWidth != 0)
            {
                return inputFileInfo.videoHeight * job.videoWidth / inputFileInfo.videoWidth;
            }
            return 0;
        }

        private void comboBoxAudioCodec_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The selected name is stored as the job's audio codec without further checks.
            string audioCodec = comboBoxAudioCodec.SelectedItem.ToString();
            JobFile job = getSelectedJob();
            if (job != null)
            {
                job.audioCodec = audioCodec;
            }
        }

        private void comboBoxAudioBitrate_SelectedIndexChanged(object sender, EventArgs e)
        {
            string audioBitrate = comboBoxAudioBitrate.SelectedItem.ToString();
            JobFile job = getSelectedJob();
            if (job != null)
            {
                // The result is written straight into the job field; text that does not parse sets
                // the bitrate to 0.
                int.TryParse(audioBitrate, out job.audioBitrate);
            }
        }

        /// <summary>
        /// Only copies the chosen folder into textBoxOutputFolder. Cancelling leaves the box
        /// unchanged, and no folder is created here.
        /// </summary>
        private void buttonOutputFolderBrowser_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog dlg = new FolderBrowserDialog();
            dlg.ShowNewFolderButton = true;
            DialogResult result = dlg.ShowDialog();
            if (result == DialogResult.OK)
            {
                string path = dlg.SelectedPath;
                textBoxOutputFolder.Text = path;
            }
        }

        /// <summary>
        /// Creates the folder first if it is missing. If that fails, it shows a localized message
        /// formatted with the typed path and stops. Quotes are stripped from the path and the whole
        /// path is wrapped in quotes, so a path with spaces reaches Explorer as one argument.
        /// </summary>
        private void buttonOutputFolderOpen_Click(object sender, EventArgs e)
        {
            if (!Directory.Exists(textBoxOutputFolder.Text))
            {
                try
                {
                    Directory.CreateDirectory(textBoxOutputFolder.Text);
                }
                catch (Exception)
                {
                    string title = getLanguageString("strFailToCreateFolderTitle");
                    string description = getLanguageString("strFailToCreateFolderDescription");
                    string msg = String.Format(description, textBoxOutputFolder.Text);
                    MessageBox.Show(msg, title, MessageBoxButtons.OK);
                    return;
                }
            }
            Process.Start("Explorer.exe", "\"" + textBoxOutputFolder.Text.Replace("\"", "") + "\"");
        }

        private void buttonOutputProfileSave_Click(object sender, EventArgs e)
        {
            // The dialog gets this form and the names of all listed profiles. It is shown modally
            // and disposed once it closes.
            List<string> profileNames = new List<string>();
            foreach (var profile in comboBoxOutputProfile.Items)
            {
                profileNames.Add(profile.ToString());
            }
            SaveProfileDlg dlg = new SaveProfileDlg(this, profileNames);
            dlg.ShowDialog(this);
            dlg.Dispose();
        }


        /// <summary>
        /// Writes the values shown in the controls, not the job's fields, as key=value lines to
        /// &lt;profilesPath&gt;\&lt;profileName&gt;.ini in UTF-8. A file with the same name is
        /// overwritten. The key spellings written here, including videoResulotionKeepAspectRatio,
        /// are the text stored in the file.
        /// </summary>
        public void saveCustomizedProfile(string profileName)
        {
            string profileFile = profilesPath + "\\" + profileName + ".ini";
            try
            {
                StreamWriter streamWriter = new StreamWriter(profileFile, false, Encoding.UTF8);
                string container = "container=" + comboBoxOutputContainer.Text;
                streamWriter.WriteLine(container);

                string videoCodec = "videoCodec=" + comboBoxVideoCodec.Text;
                streamWriter.WriteLine(videoCodec);

                string videoFrameRate = "videoFrameRate=" + numericUpDownVideoFrameRate.Value;
                streamWriter.WriteLine(videoFrameRate);

                string videoAvgBitrate = "videoAvgBitRate=" + textBoxVideoAvgBitrate.Text;
                streamWriter.WriteLine(videoAvgBitrate);

                string videoWidth = "videoWidth=" + textBoxVideoWidth.Text;
                streamWriter.WriteLine(videoWidth);

                string videoHeight = "videoHeight=" + textBoxVideoHeight.Text;
                streamWriter.WriteLine(videoHeight);

                // Booleans are stored as "1" or "0"; the encoding complexity is stored as its list
                // index.
                string videoResolutionKeepsAspectRatio = "videoResulotionKeepAspectRatio=" + (checkBoxKeepAspectRatio.Checked ? "1" : "0");
                streamWriter.WriteLine(videoResolutionKeepsAspectRatio);

                string videoEncodingComplexity = "videoEncodingComplexity=" + comboBoxEncodingComplexity.SelectedIndex;
                streamWriter.WriteLine(videoEncodingComplexity);

                string videoMaxKeyFrameInterval = "videoMaxKeyFrameInterval=" + numericUpDownMaxkeyFrameInterval.Value;
                streamWriter.WriteLine(videoMaxKeyFrameInterval);

                string videoMaxVideoBuffer = "videoMaxVideoBufferTime=" + numericUpDownMaxVideoBuffer.Value;
                streamWriter.WriteLine(videoMaxVideoBuffer);

                string videoMaxBitrate = "videoMaxBitrate=" + textBoxMaxBitrate.Text;
                streamWriter.WriteLine(videoMaxBitrate);

                string videoEnableTwoPass = "videoEnableTwoPass=" + (checkBoxTwoPass.Checked ? "1" : "0");
                streamWriter.WriteLine(videoEnableTwoPass);

                string audioCodec = "audioCodec=" + comboBoxAudioCodec.Text;
                streamWriter.WriteLine(audioCodec);

                string audioBitrate = "audioBitrate=" + comboBoxAudioBitrate.Text;
                streamWriter.WriteLine(audioBitrate);

                string audioChannels = "audioChannels=" + comboBoxChannels.Text;
                streamWriter.WriteLine(audioChannels);

                string audioSamplerate = "audioSamplerate=" + comboBoxSampleRate.Text;
                streamWriter.WriteLine(audioSamplerate);

                string audioVolumeStr = "audioVolume=" + numericUpDownAudioVolume.Value;
                streamWriter.WriteLine(audioVolumeStr);

                // The list is updated only after the file is written. Any failure skips this step
                // and is shown in a message.
                streamWriter.Close();
                // A name already listed is not added again.
                if (!comboBoxOutputProfile.Items.Contains(profileName))
                {
                    comboBoxOutputProfile.Items.Add(profileName);
                }
                // Setting Text makes the saved profile the one shown in the profile list.
                comboBoxOutputProfile.Text = profileName;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Deletes the profile file if it exists and removes the first list entry with the same
        /// name. If the profile text is then empty, the first default profile is shown. Any
        /// exception is ignored, so a failed delete can leave the file or the entry in place.
        /// </summary>
        public void deleteCustomizedProfile(string profileName)
        {
            try
            {
                string profileFile = profilesPath + "\\" + profileName + ".ini";
                if (File.Exists(profileFile))
                {
                    File.Delete(profileFile);
                }
                foreach (var profile in comboBoxOutputProfile.Items)
                {
                    if (profile.ToString() == profileName)
                    {
                        comboBoxOutputProfile.Items.Remove(profile);
                        // Leaving the loop right after Remove is needed, because continuing to
                        // enumerate a collection after changing it throws.
                        break;
                    }
                }
                // The fallback applies only when at least one default profile exists; otherwise
                // the text stays empty.
                if (comboBoxOutputProfile.Text.Length <= 0 && defaultProfiles.Count() > 0)
                {
                    comboBoxOutputProfile.Text = defaultProfiles[0];
                }

            }
            catch (Exception)
            {

            }
        }

        private void numericUpDownVideoFrameRate_ValueChanged(object sender, EventArgs e)
        {
            JobFile job = getSelectedJob();
            if (job != null)
            {
                // The cast truncates, so a fractional value such as 29.97 would be stored as 29.
                job.videoFrameRate = (int)numericUpDownVideoFrameRate.Value;
            }
        }

        private void pictureBoxMoveUp_Click(object sender, EventArgs e)
        {
            // Focus moves to the button image before the list changes. Moving the top item up does
            // nothing; otherwise the item is removed, reinserted one place higher and selected
            // again.
            pictureBoxMoveUp.Focus();
            if (listViewInput.SelectedIndices.Count <= 0) return;
            int index = listViewInput.SelectedIndices[0];
            if (index == 0) return;
            ListViewItem item = listViewInput.Items[index];
            listViewInput.Items.RemoveAt(index);
            listViewInput.Items.Insert(index - 1, item);
            listViewInput.Items[index - 1].Selected = true;
        }

        private void pictureBoxMoveDown_Click(object sender, EventArgs e)
        {
            // Mirrors the move up, and moving the last item down does nothing.
            pictureBoxMoveDown.Focus();
            if (listViewInput.SelectedIndices.Count <= 0) return;
            int index = listViewInput.SelectedIndices[0];
            if (index == listViewInput.Items.Count - 1) return;
            ListViewItem item = listViewInput.Items[index];
            listViewInput.Items.RemoveAt(index);
            listViewInput.Items.Insert(index + 1, item);
            listViewInput.Items[index + 1].Selected = true;
        }

        /// <summary>
        /// On the finished jobs page this deletes the selected finished job. On the unfinished page
        /// a transcoding or paused job is not removed and a localized message is shown; any other
        /// job is removed along with its job file and preview.
        /// </summary>
        private void pictureBoxDeleteOne_Click(object sender, EventArgs e)
        {
            pictureBoxDeleteOne.Focus();
            if (!isShowUnfinishedJobsPage)
            {
                deleteSeletedFinishedJob();
                return;
            }

            if (listViewInput.SelectedIndices.Count <= 0) return;
            int index = listViewInput.SelectedIndices[0];
            ListViewItem item = listViewInput.Items[index];
            JobFile job = (JobFile)item.Tag;
            if (job.status == JobStatus.Transcoding || job.status == JobStatus.Pause)
            {
                string title = getLanguageString("msgBoxDeleteTranscodingJobTitle");
                string description = getLanguageString("msgBoxDeleteTranscodingJobDescription");
                MessageBox.Show(description, title, MessageBoxButtons.OK);
            }
            else
            {
                removeJob(job, true);               
            }
        }

        /// <summary>
        /// Removes the job file and the row, then selects the same index, or the last row if that
        /// index is now past the end. Deleting row 4 of 5 selects row 3. An empty list selects
        /// nothing.
        /// </summary>
        private void deleteSeletedFinishedJob()
        {
            if (listViewFinishedJobs.SelectedIndices.Count <= 0) return;
            int index = listViewFinishedJobs.SelectedIndices[0];
            JobFile job = (JobFile)listViewFinishedJobs.SelectedItems[0].Tag;
            removeJobFile(job);
            listViewFinishedJobs.Items.RemoveAt(index);
            int selectItem = index;
            if (selectItem > listViewFinishedJobs.Items.Count - 1)
            {
                selectItem = listViewFinishedJobs.Items.Count - 1;
            }
            if (selectItem >= 0 && selectItem < listViewFinishedJobs.Items.Count)
            {
                listViewFinishedJobs.Items[selectItem].Selected = true;
                listViewFinishedJobs.Focus();
            }
        }

        /// <summary>
        /// Removes the job file of each finished job before clearing all rows.
        /// </summary>
        private void deleteAllFinishedjobs()
        {
            foreach (ListViewItem item in listViewFinishedJobs.Items)
            {
                JobFile job = (JobFile)item.Tag;
                removeJobFile(job);
            }
            listViewFinishedJobs.Items.Clear();
        }

        private void addJobToFinishedPage(JobFile job)
        {
            // The columns are, in order: input file, input size, completion time, output file name
            // and output size. The JobFile is kept in Tag for later lookups.
            ListViewItem jobItem = new ListViewItem(job.inputFile);
            jobItem.Tag = job;
            jobItem.SubItems.Add(job.inputFileSize.ToString());
            jobItem.SubItems.Add(job.jobTranscodeCompleteTime);
            jobItem.SubItems.Add(Path.GetFileName(job.outputFile));
            jobItem.SubItems.Add(job.outputFileSize.ToString());
            listViewFinishedJobs.Items.Add(jobItem);
        }

        private bool isUISelectedJob(JobFile job)
        {
            // Compares references, so only the same JobFile object counts as selected.
            return getSelectedJob() == job;
        }

        /// <summary>
        /// Deletes the job's preview file if it exists; failures are ignored.
        /// </summary>
        private void deleteJobPreviewFile(JobFile job)
        {
            try
            {
                if (File.Exists(job.previewFileName))
                {
                    File.Delete(job.previewFileName);
                }
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Removes the list row whose Tag is job. When job was the selected one, the row at the
        /// same index is selected next, or the last row if the index is past the end. Removing a
        /// job that is not selected leaves the current selection as it is.
        /// </summary>
        private void removeJob(JobFile job, bool isRemoveJobFile)
        {
            int selectItem = -1;
            int curIndex = -1;
            if (listViewInput.SelectedIndices.Count > 0)
            {
                curIndex = listViewInput.SelectedIndices[0];
            }

            if (isUISelectedJob(job))
            {
                selectItem = curIndex;
            }
            // With isRemoveJobFile false, the job file and the preview stay on disk and only the
            // row goes.
            if (isRemoveJobFile)
            {
                removeJobFile(job);
                deleteJobPreviewFile(job);
            }

            foreach (ListViewItem item in listViewInput.Items)
            {
                JobFile jobItem = (JobFile)item.Tag;
                if (jobItem == job)
                {
                    listViewInput.Items.Remove(item);
                    break;
                }
            }
            if (selectItem > listViewInput.Items.Count - 1)
            {
                selectItem = listViewInput.Items.Count - 1;
            }
            if (selectItem >= 0 && selectItem < listViewInput.Items.Count)
            {
                listViewInput.Items[selectItem].Selected = true;
            }
            // Once the list is empty, the settings, preview and start/pause controls are disabled
            // and the job messages are refreshed.
            if(listViewInput.Items.Count == 0)
            {
                changeOutputSettingsStatus(false);
                buttonOutputPreview.Enabled = false;
                labelStartAndPause.Enabled = false;
                displayJobMsgs();
            }
        }
        
    }

}
