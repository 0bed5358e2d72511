/*
 * Downloads an upgrade installer on a worker thread and accepts it only if it arrived whole and
 * carries a valid signature from the same publisher as the running program. The result is then
 * posted to the UI thread, which launches the installer, stops any transcoding and starts the
 * shutdown. The new-version dialog handler records Skip or Later choices in the current user's
 * registry, or starts the download, and reports the chosen option. The rest of the file handles
 * quick actions on the job lists. These include tooltips, the Delete key, switching between the
 * queue and finished pages, context-menu state, preview and saving defaults.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Newtonsoft.Json;
using System.IO;
using Microsoft.Win32;
using System.Threading;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Management;
using System.Net;
using System.Security.Cryptography.X509Certificates;


namespace QuasaRix
{
    /// <summary>
    /// Main form of the application
    /// </summary>
    public partial class MainForm : System.Windows.Forms.Form
    {
        #region Upgrade Handling

        /// <summary>
        /// The URL arrives as an object and is cast to string when the request is built. The method
        /// streams the response into upgradeInstallerFileName. Success or failure, it ends by
        /// posting the outcome to finishDownloadInstaller on the main form.
        /// </summary>
        private void downloadInstaller(object installerURL)
        {
            bool retVal = false;
            // The folder is created first, because opening the FileStream fails if the installer's
            // directory does not exist.
            string directoryName = Path.GetDirectoryName(upgradeInstallerFileName);
            if (!Directory.Exists(directoryName))
            {
                Directory.CreateDirectory(directoryName);
            }
            // Each read fills at most this 1 MB buffer and may return fewer bytes, so only
            // singleReadBytes are written each time.
            const int blockSize = 1024 * 1024;     //1MB
            byte[] buffer = new byte[blockSize];
            long downloadedBytes = 0;
            long totolBytes = 0;
            BinaryWriter bw = null;
            HttpWebResponse webResponse = null;
            try
            {
                // FileMode.Create truncates an existing file, so a leftover installer from an
                // earlier attempt is overwritten rather than appended to.
                bw = new BinaryWriter(new FileStream(upgradeInstallerFileName, FileMode.Create));
                HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create((string)installerURL);
                webRequest.Timeout = httpRequestTimeout;
                webResponse = (HttpWebResponse)webRequest.GetResponse();
                // ContentLength is the size the server announced, and it is compared with the
                // bytes actually received after the loop.
                totolBytes = webResponse.ContentLength;

                Stream responseStream = webResponse.GetResponseStream();
                if (responseStream != null)
                {
                    int singleReadBytes = 0;
                    // This 30-second limit applies to each read of the body. The request's own
                    // Timeout only covers getting the response.
                    responseStream.ReadTimeout = 30 * 1000;
                    while ((singleReadBytes = responseStream.Read(buffer, 0, blockSize)) > 0)
                    {
                        bw.Write(buffer, 0, singleReadBytes);
                        downloadedBytes += singleReadBytes;
                        if (downloadScreen != null)
                        {
                            // Example: after 3 MB of a 12 MB file, 3/12 = 0.25, which gives 25 and
                            // the text "25%". BeginInvoke hands the update to the UI thread
                            // without making the download wait for it.
                            float progressValue = (float)downloadedBytes / totolBytes;
                            int progressPercent = (int)(progressValue * 100);
                            mainFormInstance.BeginInvoke(new MsgDelegate(downloadScreen.updateDownloadPercent), progressPercent + "%");
                        }
                    }
                    responseStream.Close();
                    responseStream.Dispose();
                }
            }
            catch (Exception)
            {
                // Any failure resets the count, so the final check rejects the file even if part
                // of it was already written to disk.
                downloadedBytes = 0;
            }
            finally
            {
                // Both objects are closed on success and on failure. Closing the writer flushes
                // the file before the signature check reads it.
                if (webResponse != null)
                {
                    webResponse.Close();
                }
                if (bw != null)
                {
                    bw.Close();
                }
            }
            // Only a whole installer signed by this program's publisher counts as downloaded.
            if (downloadedBytes > 0 && totolBytes == downloadedBytes && isInstallerSigned(upgradeInstallerFileName))
            {
                retVal = true;
            }

            // False here covers a failed request, a short download, and an unsigned or
            // foreign-signed file alike.
            mainFormInstance.BeginInvoke(new finishDownloadDelegate(finishDownloadInstaller), retVal);
        }
        
        /// <summary>
        /// Callback from download file thread entry when download installer operation completes
        /// </summary>
        public void finishDownloadInstaller(bool downloadResult)
        {
            // The download screen is hidden whatever the outcome, before any message box appears.
            if (downloadScreen != null)
            {
                downloadScreen.Hide();
            }
            if (downloadResult == false)
            {
                MessageBox.Show(getLanguageString("upgradeDownloadPkgFailedContent"), getLanguageString("upgradeFailedCaption"), MessageBoxButtons.OK);
                return;
            }
            try
            {
                // Starting the downloaded file runs the installer. If this throws, the error is
                // shown and the program stays open without stopping jobs.
                Process.Start(upgradeInstallerFileName);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                MessageBox.Show(ex.Message, getLanguageString("upgradeFailedCaption"), MessageBoxButtons.OK);
                return;
            }

            // A running transcoding is stopped first. closeWhenTranscoding then runs on its own
            // thread, so this UI callback returns instead of waiting on it.
            if(this.transcodingThread != null &&  this.transcodingThread.IsAlive)
            {
                onStop();
            }
            Thread closeThread = new Thread(new ThreadStart(this.closeWhenTranscoding));
            closeThread.Start();
        }

        /// <summary>
        /// This is callback function invoked from NewVersionInfo Dialog
        /// Two button are handled in this function: LATER and SKIP. When button in those two got pressed, corresponding registry value gets updated
        /// The setting is then used when showing the startup page to check if new version available
        /// If Update button got pressed, a downloadScreen is popped up to show the download status
        /// After download completed, the installer is launched and the downloadScreen is closed
        /// </summary>
        /// <param name="buttonID">pressed button id</param>
        /// <param name="newVersion">new version string</param>
        public void newVersionInfoDlgHandler(string buttonID, string newVersion, string installerURL)
        {
            // The dialog is hidden first for every button, including unrecognised IDs.
            if (newVersionInfoDlg != null)
            {
                newVersionInfoDlg.Hide();
            }
            string actionStr = "Unkonwn";
            if (buttonID.Equals(NewVersionInfo.buttonSkipVersionID))
            {
                // The skipped version becomes the key's default value. setRegistryValue writes
                // nothing if the key does not already exist.
                setRegistryValue(skipVerRegkey, newVersion);
                actionStr = "SkipThisVersion";
            }
            else if (buttonID.Equals(NewVersionInfo.buttonLaterRemindID))
            {
                // The stored value is the version, a semicolon and the current time in the current
                // culture's format, for example "2.1.0;" followed by that time text.
                string tmpValue = newVersion + ";" + DateTime.Now.ToString();
                setRegistryValue(laterRemindRegkey, tmpValue);
                actionStr = "RemindMeLater";
            }
            else if (buttonID.Equals(NewVersionInfo.buttonUpdateID))
            {
                // The action is reported as Download when the download starts, not when it
                // finishes.
                downloadInstallerEntry(installerURL);
                actionStr = "Download";
            }
            else if (buttonID.Equals(NewVersionInfo.buttonCancelID))
            {
                actionStr = "Cancel";
            }
            // An event is reported for every button. An unmatched ID still sends its placeholder
            // option with the upgrade type.
            Dictionary<string, string> tmpPropertyList = new Dictionary<string, string>();
            tmpPropertyList.Add("Type", upgradeType);
            tmpPropertyList.Add("Option", actionStr);
            Mixpanel.getInstance().track("Upgrade", tmpPropertyList);
        }

        /// <summary>
        /// True when Windows finds the file's Authenticode signature valid and the file is signed
        /// by the publisher that signed this program; an unsigned or altered file is not trusted.
        /// </summary>
        private static bool isInstallerSigned(string fileName)
        {
            // The pointer starts at zero so that the finally block frees unmanaged memory only if
            // it was allocated.
            IntPtr fileInfo = IntPtr.Zero;
            try
            {
                // CreateFromSignedFile throws when a file has no signature, which lands in the
                // catch and returns false. Matching subjects alone does not prove the signature is
                // intact, so WinVerifyTrust checks the file next.
                if (X509Certificate.CreateFromSignedFile(fileName).Subject != X509Certificate.CreateFromSignedFile(Application.ExecutablePath).Subject)
                {
                    return false;
                }
                // WINTRUST_DATA holds only a pointer to the file info, so that struct is
                // marshalled into unmanaged memory. DestroyStructure later frees the marshalled
                // path string before the block itself is freed.
                WINTRUST_FILE_INFO file = new WINTRUST_FILE_INFO();
                file.cbStruct = Marshal.SizeOf(typeof(WINTRUST_FILE_INFO));
                file.pcwszFilePath = fileName;
                fileInfo = Marshal.AllocHGlobal(file.cbStruct);
                Marshal.StructureToPtr(file, fileInfo, false);
                WINTRUST_DATA data = new WINTRUST_DATA();
                data.cbStruct = Marshal.SizeOf(typeof(WINTRUST_DATA));
                // No UI is shown and the union holds a file. Revocation checks, state action and
                // provider flags stay 0, so no state handle needs closing afterwards.
                data.dwUIChoice = 2;        // WTD_UI_NONE
                data.dwUnionChoice = 1;     // WTD_CHOICE_FILE
                data.pFile = fileInfo;
                Guid verifyV2 = new Guid("00AAC56B-CD44-11d0-8CC2-00C04FC295EE");    // WINTRUST_ACTION_GENERIC_VERIFY_V2
                // WinVerifyTrust returns 0 only when the signature verifies, and any other value
                // counts as untrusted.
                return WinVerifyTrust(IntPtr.Zero, ref verifyV2, ref data) == 0;
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                if (fileInfo != IntPtr.Zero)
                {
                    Marshal.DestroyStructure(fileInfo, typeof(WINTRUST_FILE_INFO));
                    Marshal.FreeHGlobal(fileInfo);
                }
            }
        }

        /// <summary>
        /// Fields follow the native struct order. The Unicode charset marshals the path as a wide
        /// string, as pcwszFilePath expects.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct WINTRUST_FILE_INFO
        {
            public int cbStruct;
            public string pcwszFilePath;
            public IntPtr hFile;
            public IntPtr pgKnownSubject;
        }

        /// <summary>
        /// Field order and types must match the native layout, and cbStruct is filled from
        /// Marshal.SizeOf of this struct.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct WINTRUST_DATA
        {
            public int cbStruct;
            public IntPtr pPolicyCallbackData;
            public IntPtr pSIPClientData;
            public int dwUIChoice;
            public int fdwRevocationChecks;
            public int dwUnionChoice;
            public IntPtr pFile;
            public int dwStateAction;
            public IntPtr hWVTStateData;
            public IntPtr pwszURLReference;
            public int dwProvFlags;
            public int dwUIContext;
        }

        /// <summary>
        /// Called with a zero window handle. With the UI choice set to none, no dialog is shown.
        /// </summary>
        [DllImport("wintrust.dll")]
        private static extern int WinVerifyTrust(IntPtr hwnd, ref Guid pgActionID, ref WINTRUST_DATA pWVTData);

        //update registry value
        private bool setRegistryValue(string keyStr, string newValue)
        {
            // Opens a subkey of HKEY_CURRENT_USER for writing but never creates it. A missing key
            // gives false, and the callers here ignore the result.
            Microsoft.Win32.RegistryKey userKey = Microsoft.Win32.Registry.CurrentUser;
            Microsoft.Win32.RegistryKey subKey = userKey.OpenSubKey(keyStr, true);
            if (subKey != null)
            {
                subKey.SetValue("", newValue);
                subKey.Close();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Check the language used, if it's Simplified Chinese, return cn; otherwise, return en
        /// </summary>
        private string changeLangForUpgrade()
        {
            // Only the exact text "zh-CHS" yields "cn". Every other value, including null, yields
            // "en".
            string langStr = getLaunchLanguage();
            if ("zh-CHS" == langStr)
            {
                return "cn";
            }
            return "en";
        }
        
        #endregion Upgrade Handling        

        private void userGuilderToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The manual's address is built from producerVersion and the launch language and
            // opened in Internet Explorer. A failure to start it is shown as a message.
            string urlStr = "http://docs.example/software/ReleaseDoc/" + producerVersion + "_" + getLaunchLanguage() + "_quasarixhdusermanual.pdf";
            try
            {
                Process.Start("IExplore.exe", urlStr);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        #region Quick Actions

        private void pictureBoxMoveUp_MouseEnter(object sender, EventArgs e)
        {
            // The tooltip is placed 20 pixels right of and below the icon's top-left corner. Each
            // icon below follows the same pattern, and MouseLeave hides the tooltip again.
            string tooltipStr = getLanguageString("tooltipMoveUp");
            toolTip.Show(tooltipStr, pictureBoxMoveUp, new Point(20, 20));
        }

        private void pictureBoxMoveUp_MouseLeave(object sender, EventArgs e)
        {
            toolTip.Hide(pictureBoxMoveUp);
        }

        private void pictureBoxMoveDown_MouseEnter(object sender, EventArgs e)
        {
            string tooltipStr = getLanguageString("tooltipMoveDown");
            toolTip.Show(tooltipStr, pictureBoxMoveDown, new Point(20, 20));
        }

        private void pictureBoxMoveDown_MouseLeave(object sender, EventArgs e)
        {
            toolTip.Hide(pictureBoxMoveDown);
        }

        private void textBoxOutputFolder_TextChanged(object sender, EventArgs e)
        {
            // The setting is saved on every change of the text, so each keystroke rewrites it.
            writeDefaultSettings("OutputFolder", textBoxOutputFolder.Text);
        }

        private void listViewFinishedJobs_KeyDown(object sender, KeyEventArgs e)
        {
            // Delete reuses the delete-one click handler, passing null for sender and arguments.
            // Focus then returns to the list so the user can press Delete again.
            if (e.KeyCode == Keys.Delete)
            {
                pictureBoxDeleteOne_Click(null, null);
                this.listViewFinishedJobs.Focus();
            }
        }

        private void listViewInput_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete)
            {
                pictureBoxDeleteOne_Click(null, null);
                this.listViewInput.Focus();
            }
        }

        private void pictureBoxDeleteOne_MouseEnter(object sender, EventArgs e)
        {
            string tooltipStr = getLanguageString("tooltipDeleteOne");
            toolTip.Show(tooltipStr, pictureBoxDeleteOne, new Point(20, 20));
        }

        private void pictureBoxDeleteOne_MouseLeave(object sender, EventArgs e)
        {
            toolTip.Hide(pictureBoxDeleteOne);
        }

        private void pictureBoxDeleteAll_MouseEnter(object sender, EventArgs e)
        {
            string tooltipStr = getLanguageString("tooltipDeleteAll");
            toolTip.Show(tooltipStr, pictureBoxDeleteAll, new Point(20, 20));
        }

        private void pictureBoxDeleteAll_MouseLeave(object sender, EventArgs e)
        {
            toolTip.Hide(pictureBoxDeleteAll);
        }

        /// <summary>
        /// On the finished-jobs page this deletes every finished job. Otherwise it removes every
        /// queued job that is not running or paused.
        /// </summary>
        private void pictureBoxDeleteAll_Click(object sender, EventArgs e)
        {
            if (!isShowUnfinishedJobsPage)
            {
                deleteAllFinishedjobs();
                return;
            }
            // The items are copied to a list first, so the loop is unaffected if removeJob removes
            // items from listViewInput. Each item's Tag is cast to JobFile.
            foreach (ListViewItem item in listViewInput.Items.Cast<ListViewItem>().ToList())
            {
                JobFile job = (JobFile)item.Tag;
                // Running and paused jobs are kept. Every other status goes to removeJob with
                // true.
                if (job.status != JobStatus.Transcoding && job.status != JobStatus.Pause)
                {
                    removeJob(job, true);
                }
            }
        }

        private void labelUnfinished_Click(object sender, EventArgs e)
        {
            showJobsPage(true);
        }

        private void labelFinished_Click(object sender, EventArgs e)
        {
            showJobsPage(false);
        }

        /// <summary>
        /// Shows the queue or the finished jobs; the label of the page shown is DodgerBlue.
        /// </summary>
        private void showJobsPage(bool isUnfinishedPage)
        {
            // This flag also decides what Delete All does and which page label reacts to hovering.
            isShowUnfinishedJobsPage = isUnfinishedPage;
            listViewInput.Visible = isUnfinishedPage;
            listViewFinishedJobs.Visible = !isUnfinishedPage;
            labelUnfinished.BackColor = isUnfinishedPage ? Color.DodgerBlue : Color.Transparent;
            labelFinished.BackColor = isUnfinishedPage ? Color.Transparent : Color.DodgerBlue;
        }

        private void labelUnfinished_MouseEnter(object sender, EventArgs e)
        {
            // The unfinished label counts as inactive when the finished page is shown. There,
            // hovering turns it SteelBlue and leaving makes it transparent, while the active label
            // keeps DodgerBlue.
            highlightInactivePageLabel(labelUnfinished, !isShowUnfinishedJobsPage, Color.SteelBlue);
        }

        private void labelUnfinished_MouseLeave(object sender, EventArgs e)
        {
            highlightInactivePageLabel(labelUnfinished, !isShowUnfinishedJobsPage, Color.Transparent);
        }

        private void labelFinished_MouseEnter(object sender, EventArgs e)
        {
            highlightInactivePageLabel(labelFinished, isShowUnfinishedJobsPage, Color.SteelBlue);
        }

        private void labelFinished_MouseLeave(object sender, EventArgs e)
        {
            highlightInactivePageLabel(labelFinished, isShowUnfinishedJobsPage, Color.Transparent);
        }

        /// <summary>
        /// Only the label of the page not shown follows the mouse.
        /// </summary>
        private void highlightInactivePageLabel(Label label, bool isInactive, Color color)
        {
            if (isInactive)
            {
                label.BackColor = color;
            }
        }

        /// <summary>
        /// The Start/Pause and Stop items follow the toolbar labels; the job items need a selected
        /// job.
        /// </summary>
        private void contextMenuStripInputListView_Opened(object sender, EventArgs e)
        {
            toolStripMenuItemStartAndPause.Text = labelStartAndPause.Text;
            toolStripMenuItemStartAndPause.Enabled = labelStartAndPause.Enabled;
            toolStripMenuItemStop.Text = labelStop.Text;
            toolStripMenuItemStop.Enabled = labelStop.Enabled;
            // With no selected job, the open-folder, delete and info items are disabled.
            bool isJobSelected = getSelectedJob() != null;
            toolStripMenuItemOpenInputFileFolder.Enabled = isJobSelected;
            ToolStripMenuItemDeleteJob.Enabled = isJobSelected;
            ToolStripMenuItemInputFileInfo.Enabled = isJobSelected;
            // Delete All is enabled whenever the queue has items, even if every job is running or
            // paused and none would be removed.
            ToolStripMenuItemDeleteAllJobs.Enabled = listViewInput.Items.Count > 0;
        }

        private void buttonOutputPreview_Click(object sender, EventArgs e)
        {
            JobFile job = getSelectedJob();
            if (job != null)
            {
                // The preview opens as a modal dialog owned by this form. Without a selection,
                // nothing happens.
                new PreviewForm(job.previewFileName, job.previewableDuration).ShowDialog(this);
            }
        }

        private void checkBoxShutDown_CheckedChanged(object sender, EventArgs e)
        {
            // The checkbox only sets this flag, which is read elsewhere.
            isShutDownAfterFinishJobs = checkBoxShutDown.Checked;
        }

        /// <summary>
        /// New jobs start with the profile chosen now (see getDefaultProfileName).
        /// </summary>
        private void defaultSettingToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The profile is stored as the combo box text plus ".ini".
            writeDefaultSettings("profile", comboBoxOutputProfile.Text + ".ini");
        }

        protected override void Dispose(bool disposing)
        {
            // Designer components are disposed only on an explicit Dispose, not during
            // finalization.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        #endregion Quick Actions
    }
}
