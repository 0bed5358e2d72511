/*
 * Main borderless window of a video transcoding tool. The constructor makes native DLLs loadable
 * from the "filters" folder, chooses an output folder and fills the container, codec, bitrate and
 * profile pickers. It then shows default settings through a placeholder job, applies the saved UI
 * language, reloads saved jobs from the workspace folder and starts autoUpgradeEntry on its own
 * thread. getMediaInfo runs ffprobe and copies stream and format properties into a MediaInfo. The
 * static mainFormInstance lets static helpers such as getOutputFolder read this form's controls.
 * The menu-strip handlers move the window by dragging and switch the menu text colours on hover.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Management;
using System.Linq;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Globalization;

namespace QuasaRix
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Win32 call that adds a folder to the DLL search path for this process; the constructor
        /// uses it so native libraries in the "filters" folder can be found when they are loaded
        /// later.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        static extern bool SetDllDirectory(string lpPathName);

        /// <summary>
        /// Adjusts the window styles used when the native handle is created, so the change holds
        /// even though the constructor sets FormBorderStyle to None.
        /// </summary>
        protected override System.Windows.Forms.CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                // ORs one extra window style bit into whatever the base form would create; every
                // other style from the base is kept.
                cp.Style |= 0x00020000;
                return cp;
            }
        }

        # region move window
        /// <summary>
        /// Values sent together by menuStrip1_MouseDown: WM_SYSCOMMAND with SC_MOVE + HTCAPTION
        /// makes Windows run its normal title-bar drag loop on a window that has no title bar.
        /// </summary>
        public const int WM_SYSCOMMAND = 0x0112;
        public const int SC_MOVE = 0xF010;
        public const int HTCAPTION = 0x0002;
        /// <summary>
        /// ReleaseCapture must come before SendMessage so the mouse capture held by the clicked
        /// control does not block the system move loop.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern bool ReleaseCapture();
        [DllImport("user32.dll")]
        public static extern bool SendMessage(IntPtr hwnd, int wMsg, int wParam, int lParam);
        #endregion


        /// <summary>
        /// Fixed key strings; they are compared or looked up as literal text, so changing a value
        /// changes what it matches.
        /// </summary>
        const string strAuto = "strAuto";
        const string transcodingStatus = "Status";
        const string transcodingPercent = "Percent";
        const string transcodingOutputSize = "OutputSize";
        const string transcodingRemainingTime = "RemainingTime";
        const string statusTranscoding = "Transcoding";

        const int socketDatalength = 2048;
        public const int Min_Msg_Length = 16;

        const int httpRequestTimeout = 5000;
        /// <summary>
        /// 14 * 24 * 60 * 60 = 1,209,600 seconds.
        /// </summary>
        const int twoWeeksTimeInSeconds = 14*24*60*60;  //time in seconds of 2 week

        const string VERSION = "VERSION";
        const string TYPE = "TYPE";
        const string LANGUAGE = "LANGUAGE";
        const string INSTALLERURL = "INSTALLERURL";
        const string RELEASENOTEURL = "RELEASENOTEURL";
        /// <summary>
        /// Registry subkey paths relative to a hive root, written with verbatim strings so the
        /// backslashes stay as path separators.
        /// </summary>
        const string skipVerRegkey = @"Software\QuasaRix HD\UpgradeSkipVersion";
        const string laterRemindRegkey = @"Software\QuasaRix HD\UpgradeLaterRemind";
        /// <summary>
        /// Absolute path with a fixed folder and file name; the folder part is not created here.
        /// </summary>
        const string upgradeInstallerFileName = @"C:\temp\QuasaRixHD_Upgrade_Setup.exe";
        OpenFileDialog openFileDialog;
        /// <summary>
        /// 1024 * 1024 * 1024 bytes.
        /// </summary>
        public const long minFreeSpace = 1073741824; // 1GB

        private ListViewItem currentSelectedItem = null;
        private Thread transcodingThread = null;
        private Thread jobThread = null;
        private CultureInfo cultureInfo=null;
        /// <summary>
        /// Opaque (alpha 255) versions of the RGB colours; whiteColor is the resting menu text
        /// colour and blackColor the hover colour in the menu handlers below.
        /// </summary>
        private Color whiteColor = Color.FromArgb(255, Color.FromArgb(219, 234, 242));
        private Color blackColor = Color.FromArgb(255, Color.FromArgb(82, 94, 103));
        private string defaultSettingsFileName = "defaultSettings.ini";
        private string outputFolder = "";
        /// <summary>
        /// Marked volatile so that a write made on one thread is seen by reads on another thread
        /// without a lock.
        /// </summary>
        private volatile bool stopTranscoding = false;
        private volatile bool pauseTranscoding = false;
        /// <summary>
        /// Built once at field initialisation from the executable's folder, so profiles are always
        /// looked up next to the program, whatever the working directory.
        /// </summary>
        private string profilesPath = Application.StartupPath + "\\profiles";
        /// <summary>
        /// Placeholder job with no input file, filled from the default profile so the settings
        /// panel shows values before any real job exists.
        /// </summary>
        private JobFile dummyJob;
        private string rmhdContainer = "RMHD";
        private string rmvbContainer = "RMVB";

        /// <summary>
        /// Holds the id of this process, set once in the constructor.
        /// </summary>
        private int currentProcessID = -1;
        private bool isShowUnfinishedJobsPage = true;
        private System.Net.Sockets.Socket clientSocket;

        private bool isShutDownAfterFinishJobs = false;
        private string workspacePath = "";
        public int thumbnailTimeSecs=0;

        // update
      private Thread downloadThread;
      private NewVersionInfo newVersionInfoDlg;
      private DownloadScreen downloadScreen;
      private string upgradeType = "Unknown";

        private System.ComponentModel.IContainer components;
        private MenuStrip menuStrip1;
        private ToolStripLabel productIcon;
        private ToolStripMenuItem languageToolStripMenuItem;
        private ToolStripMenuItem helpToolStripMenuItem;
        private ToolStripMenuItem userGuilderToolStripMenuItem;
        private ToolStripMenuItem checkUpdateStripMenuItem;
        private ToolStripMenuItem aboutToolStripMenuItem;
        private ToolStripMenuItem toolToolStripMenuItem;
        private ToolStripMenuItem defaultSettingToolStripMenuItem;
        private ToolStripMenuItem chineseToolStripMenuItem;
        private ToolStripMenuItem englishToolStripMenuItem;
        private Label miniWindow;
        private Label closeWindow;
        private Panel panel;
        private Label labelAddInputFile;
        private Label labelStartAndPause;
        private Label labelStop;
        private ListViewEx listViewInput;
        private ColumnHeader columnInpuFile;
        private ColumnHeader columnInputFileSize;
        private ColumnHeader columnStatus;
        private ColumnHeader columnRemainingTime;
        private Panel panel1;
        private GroupBox groupBoxOutputSetting;
        private Button buttonOutputFolderBrowser;
        private TextBox textBoxOutputFolder;
        private Label labelOutputFolder;
        private GroupBox groupBoxVideoSettings;
        private ComboBox comboBoxVideoCodec;
        private Label labelVideoCodec;
        private Label labelVideoBitrate;
        private Label labelVideoHeight;
        private Label labelVideoWidth;
        private Label labelVideoResolution;
        private NumericUpDown numericUpDownVideoFrameRate;
        private Label labelVideoFrameRate;
        private GroupBox groupBoxAudioSettings;
        private ComboBox comboBoxAudioBitrate;
        private Label labelAudioAvgBitrate;
        private ComboBox comboBoxAudioCodec;
        private Label labelAudioCodec;
        private Label labelAudiokbps;
        private Button buttonOutputPreview;
        private ComboBox comboBoxOutputContainer;
        private TextBox textBoxVideoHeight;
        private TextBox textBoxVideoWidth;
        private CheckBox checkBoxKeepAspectRatio;
        private TextBox textBoxVideoAvgBitrate;
        private ComboBox comboBoxOutputProfile;
        private CheckBox checkBoxShutDown;
        private Label labelOutputContainer;
        private Label labelOutputProfile;
        private Button buttonOutputFolderOpen;
        private Label labelVideokbps;
        private Label labelVideofps;
        private ColumnHeader columnHeaderPercent;
        private PictureBox pictureBoxDeleteAll;
        private PictureBox pictureBoxDeleteOne;
        private ContextMenuStrip contextMenuStripInputListView;
        private ToolStripMenuItem toolStripMenuItemStartAndPause;
        private ToolStripMenuItem toolStripMenuItemStop;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem toolStripMenuItemOpenInputFileFolder;
        private ToolStripMenuItem toolStripMenuItemOpenOutputFolder;
        private Button buttonOutputProfileSave;
        private ColumnHeader columnHeaderOutputFile;
        private PictureBox pictureBoxMoveUp;
        private PictureBox pictureBoxMoveDown;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripMenuItem ToolStripMenuItemDeleteJob;
        private ToolStripMenuItem ToolStripMenuItemDeleteAllJobs;
        private ToolStripSeparator toolStripSeparator4;
        private ToolStripMenuItem ToolStripMenuItemInputFileInfo;
        private ToolTip toolTip;
        private TextBox textBoxMsgs;
        private Label labelUnfinished;
        private Label labelFinished;
        private ListView listViewFinishedJobs;
        private ColumnHeader columnHeaderInputFile;
        private ColumnHeader columnHeaderInputFileSize;
        private ColumnHeader columnHeaderFinishTime;
        private ColumnHeader columnHeaderOutputFileName;
        private ColumnHeader columnHeaderOutputFileSize;
        private TabControl tabControlEncoderSettings;
        private TabPage tabPageAV;
        private Panel panelAVSettings;
        private TabPage tabPageSubtitleWatermark;
        private TabPage tabPageOthers;
        private Panel panelPlayer;
        private Panel panelAdvancedAVSettings;
        private Button buttonAdvancedAV;
        private GroupBox groupBoxAdvancedVideo;
        private CheckBox checkBoxTwoPass;
        private Label labelMaxVideoBuffer;
        private TextBox textBoxMaxBitrate;
        private Label labelMaxBitrate;
        private Label labelMaxKeyFrameInterval;
        private ComboBox comboBoxEncodingComplexity;
        private Label labelEncodingComplexity;
        private GroupBox groupBoxAdvancedAudio;
        private CheckBox checkBoxMute;
        private TrackBar trackBarAudioVolume;
        private ComboBox comboBoxSampleRate;
        private ComboBox comboBoxChannels;
        private Label labelVolume;
        private Label labelSampleRate;
        private Label labelChannels;
        private Label labelMaxkeyFrameIntervalUnit;
        private NumericUpDown numericUpDownMaxkeyFrameInterval;
        private Label labelMaxVideoBufferUnit;
        private NumericUpDown numericUpDownMaxVideoBuffer;
        private Label labelMaxBitrateUnit;
        private Label labelHz;
        private NumericUpDown numericUpDownAudioVolume;
        private Label labelSubtitleFile;
        private Button buttonSubtitleBrowser;
        private TextBox textBoxSubtitle;
        private CheckBox checkBoxWatermark;
        private CheckBox checkBoxSubtitle;
        private Button buttonWatermarkBrowser;
        private TextBox textBoxWatermark;
        private Label labelWatermarkFile;
        private TrackBar trackBarHorizontalPosition;
        private Label labelHorizontalPosition;
        private Label labelSizePixels;
        private NumericUpDown numericUpDownWatermarkHeight;
        private Label labelX;
        private NumericUpDown numericUpDownWatermarkWidth;
        private Label labelWatermarkSize;
        private Label labelPercent;
        private NumericUpDown numericUpDownTransparency;
        private TrackBar trackBarTransparency;
        private Label labeTransparency;
        private Label labelVPixels;
        private NumericUpDown numericUpDownVerticalPosition;
        private TrackBar trackBarVerticalPosition;
        private Label labelVerticalPosition;
        private Label labelHPixels;
        private NumericUpDown numericUpDownHorizontalPosition;
        private CheckBox checkBoxAsFileName;
        private TextBox textBoxMetadataCopyright;
        private Label labelMetadataCopyright;
        private TextBox textBoxMetadataKeyWords;
        private Label labelMetadataKeyWords;
        private TextBox textBoxMetadataAuthor;
        private Label labelMetadataAuthor;
        private TextBox textBoxMatadataTitle;
        private Label labelMetadataTitle;
        private Label labelMetadata;
        private TabPage tabPageClipCut;
        private Label labelClilpX;
        private NumericUpDown numericUpDownClipHeight;
        private NumericUpDown numericUpDownClipWidth;
        private Label labelDimension;
        private NumericUpDown numericUpDownTop;
        private Label labelClipTop;
        private NumericUpDown numericUpDownClipLeft;
        private Label labelClipLeft;
        private CheckBox checkBoxClip;
        private Label labelCutDurationLen;
        private Label labelCutDurationEndTime;
        private Label labelCutDurationStartTime;
        private CheckBox checkBoxCutDuration;
        private MaskedTextBox maskedTextBoxCutDurationStartTime;
        private MaskedTextBox maskedTextBoxCutLen;
        private MaskedTextBox maskedTextBoxCutDurationEndTime;
        private PictureBox pictureBoxPreview;
        private TimelineUserControl timelineUserControl;



        /// <summary>
        /// Order matters: controls must exist (InitializeComponent) before they are sized or
        /// filled, and the UI culture must be set before the language update and job loading.
        /// </summary>
        public MainForm()
          {
            InitializeComponent();
            
            this.FormBorderStyle = FormBorderStyle.None;
            string dllPath = Application.StartupPath;
            string filtersPath = dllPath + "\\filters";
            // Called before anything that loads a native library from that folder; the return
            // value is not checked, so a failure here only shows up later as a missing DLL.
            SetDllDirectory(filtersPath);
            

            // load workspace
            workspacePath = Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) + @"\QuasaRixWorkspace";

            // Publishes this instance for static helpers such as getOutputFolder; they return ""
            // until this line has run.
            mainFormInstance = this;
            // Sets the height so the finished-jobs list ends at the same bottom edge as the output
            // settings group: groupBox.Y + groupBox.Height - list.Y, e.g. group at Y=300 with
            // height 200 and list at Y=100 gives 400.
            listViewFinishedJobs.Height = groupBoxOutputSetting.Location.Y - listViewFinishedJobs.Location.Y + groupBoxOutputSetting.Size.Height;
            // Shrinks the advanced settings panel to a 25-pixel strip, so only its top part shows
            // at start.
            panelAdvancedAVSettings.Height = 25;

            // get default output folder
            outputFolder = readOutputFolder();
            // With no saved output folder, the ready drive with the most free space is used; if no
            // drive is ready, the default is the root of C:.
            if (outputFolder.Length == 0)
            {
                DriveInfo[] allDrives = DriveInfo.GetDrives();
                int i = 0;
                string driveName = "C:\\";
                long space = 0;
                // Strict > means that on equal free space the earlier drive in the list is kept,
                // and drives with zero free space are never chosen.
                for (; i < allDrives.Length; ++i)
                {
                    if (allDrives[i].IsReady && allDrives[i].TotalFreeSpace > space)
                    {
                        driveName = allDrives[i].Name;
                        space = allDrives[i].TotalFreeSpace;
                    }
                }
                // DriveInfo.Name already ends with a backslash, e.g. "D:\", so joining gives
                // "D:\QuasaRix_Outputs".
                outputFolder = driveName  + "QuasaRix_Outputs";
            }

            textBoxOutputFolder.Text = outputFolder;

            // The profile list is filled before the placeholder job is applied, so
            // jobFileToOutputSettingsUI can select an existing entry.
            initProfileComboBox();

            List<string> containers = this.getContainers();
            comboBoxOutputContainer.Items.AddRange(containers.ToArray());


            List<string> audioCodecs = this.getAudioCodec();
            comboBoxAudioCodec.Items.AddRange(audioCodecs.ToArray());

            List<string> audioBitrates = this.getAudioBitrates();
            comboBoxAudioBitrate.Items.AddRange(audioBitrates.ToArray());

            // These LostFocus handlers put default values back when the user leaves a box empty.
            textBoxVideoAvgBitrate.LostFocus += this.textBoxVideoAvgBitrate_LostFocus;
            textBoxVideoWidth.LostFocus += this.textBox_LostFocus;
            textBoxVideoHeight.LostFocus += this.textBox_LostFocus;


            labelAddInputFile.MouseEnter += labelAddInputFile_MouseEnter;
            labelAddInputFile.MouseLeave += labelAddInputFile_MouseLeave;
            labelStartAndPause.MouseEnter += labelStartAndPause_MouseEnter;
            labelStartAndPause.MouseLeave += labelStartAndPause_MouseLeave;
            labelStop.MouseEnter += labelStop_MouseEnter;
            labelStop.MouseLeave += labelStop_MouseLeave;

            // A JobFile with no input path; it only supplies default-profile values for the
            // settings panel.
            dummyJob = new JobFile(null);
            initJobWithDefaultProfile(dummyJob);
            jobFileToOutputSettingsUI(dummyJob);

            // Settings stay disabled here; loadJobs turns them on if it restores an unfinished
            // job.
            changeOutputSettingsStatus(false);

            buttonOutputPreview.Enabled = false;

            string launchLanguage = getLaunchLanguage();
            cultureInfo = new System.Globalization.CultureInfo(launchLanguage);
            // Set on the UI thread before updateMainFormLanguage, so resource lookups made
            // afterwards on this thread use the saved launch language.
            System.Threading.Thread.CurrentThread.CurrentUICulture = cultureInfo;
            updateMainFormLanguage();
            changeButtonsToStartStatus();
            currentProcessID = System.Diagnostics.Process.GetCurrentProcess().Id;

            // Runs after the defaults are shown, so a restored unfinished job replaces the
            // placeholder values in the panel.
            loadJobs();
            listViewInput.DragDrop += listViewInput_DragDrop;
            listViewInput.DragEnter += listViewInput_DragEnter;

            // MixPanel track
            Dictionary<string, string> properties = new Dictionary<string, string>();

            // Sends a "Launch" event with an empty property set.
            Mixpanel.getInstance().track("Launch", properties);

            // schedul upgrade
            Thread submitLaunchTh = new Thread(autoUpgradeEntry);
            // Started as a foreground thread (IsBackground is left false), so the process does not
            // exit until autoUpgradeEntry returns.
            submitLaunchTh.Start();
        }

        /// <summary>
        /// Adds each dropped path through addInputFile in the order Windows supplies them.
        /// </summary>
        public void listViewInput_DragDrop(object sender, DragEventArgs e)
        {
            try
            {
                // Retrieve the  files name(s) from e.Data.
                Array droppedFiles = (Array)e.Data.GetData(DataFormats.FileDrop);
                // GetData returns null when the drag carries no file list, so drops of text or
                // other data are ignored.
                if (droppedFiles != null)
                {
                    for (Int32 i = 0; i < droppedFiles.Length; i++)
                    {
                        // One try wraps the whole loop: if adding any file throws, the files after
                        // it are not added and the error is silently discarded.
                        string filePath = droppedFiles.GetValue(i).ToString();
                        addInputFile(filePath);
                    }
                }
            }
            catch (System.Exception)
            { 
                // ignore;
            }
        }

        /// <summary>
        /// Accepts every drag as a copy; the drop handler filters out anything that is not a file
        /// list.
        /// </summary>
        private void listViewInput_DragEnter(object sender, DragEventArgs e)
        {
            e.Effect = DragDropEffects.Copy;
        }

        /// <summary>
        /// Rebuilds both job lists from the *.ini files in the workspace folder; a missing folder
        /// means nothing was saved yet.
        /// </summary>
        private void loadJobs()
        {
            if (!Directory.Exists(workspacePath))
            {
                return;
            }

            string[] files = System.IO.Directory.GetFiles(workspacePath, "*.ini");
            JobFile selectedJob = null;
            JobFile job;
            foreach (string file in files)
            {
                // Files that fail to deserialize come back as null and are skipped, so one damaged
                // file does not stop the others from loading.
                job = JobFile.DeSerializeFromFile(file);
                if (job == null)
                {
                    continue;
                }

                // Jobs that finished successfully go to the finished page; every other status
                // stays in the input list so it can be run again.
                if (job.status == JobStatus.SUCCEED)
                {
                    addJobToFinishedPage(job);
                }
                else
                {
                    // A job still saved as Transcoding cannot be running in this new process, so
                    // it is shown as FAIL.
                    if (job.status == JobStatus.Transcoding)
                    {
                        job.status = JobStatus.FAIL;
                    }
                    // Each unfinished job overwrites this, so the last one in GetFiles order is
                    // shown in the settings panel; that order is not guaranteed to be
                    // alphabetical.
                    selectedJob = job;
                    addJobToInputFileListview(job);
                }
            }

            // Runs only when at least one unfinished job was restored: settings become editable,
            // preview stays off and Start is enabled.
            if (selectedJob != null)
            {
                changeOutputSettingsStatus(true);
                buttonOutputPreview.Enabled = false;
                jobFileToOutputSettingsUI(selectedJob);
                if (!labelStartAndPause.Enabled)
                {
                    labelStartAndPause.Enabled = true;
                }
            }
        }

        private void labelAddInputFile_MouseEnter(object sender, EventArgs e)
        {
            Label label = (Label)sender;
            label.Image = QuasaRix.Properties.Resources.InputHighlight;
        }

        private void labelAddInputFile_MouseLeave(object sender, EventArgs e)
        {
            Label label = (Label)sender;
            label.Image = QuasaRix.Properties.Resources.InputIcon;
        }

        private void labelStartAndPause_MouseEnter(object sender, EventArgs e)
        {
            Label label = (Label)sender;
            // The label's current text decides the icon: when it reads the localized "labelPause"
            // string the pause image is used, otherwise the start image.
            if (label.Text == getLanguageString("labelPause"))
            {
                label.Image = QuasaRix.Properties.Resources.Pause_highlight;
            }
            else
            {
                label.Image = QuasaRix.Properties.Resources.Start_highlight;
            }
        }

        private void labelStartAndPause_MouseLeave(object sender, EventArgs e)
        {
            Label label = (Label)sender;
            if (label.Text == getLanguageString("labelPause"))
            {
                label.Image = QuasaRix.Properties.Resources.PauseIcon;
            }
            else
            {
                label.Image = QuasaRix.Properties.Resources.StartIcon;
            }
        }

        private void labelStop_MouseEnter(object sender, EventArgs e)
        {
            Label label = (Label)sender;
            label.Image = QuasaRix.Properties.Resources.Stop_highlight;
        }

        private void labelStop_MouseLeave(object sender, EventArgs e)
        {
            Label label = (Label)sender;
            label.Image = QuasaRix.Properties.Resources.Stop_normal;
        }

        /// <summary>
        /// Shared by the width and height boxes: leaving either one empty resets both to the input
        /// file's own dimensions.
        /// </summary>
        private void textBox_LostFocus(object sender, EventArgs e)
        {
            TextBox textBox = (TextBox)sender;
            // Only an empty box triggers the reset; a non-numeric value is left as is.
            if (textBox.Text == "")
            {
                JobFile job = getSelectedJob();
                if (job != null)
                {
                    MediaInfo media = job.getInputFileInfo();
                    // Values come from a fresh probe of the input file, so any rotation swap done
                    // by getMediaInfo is already applied.
                    job.videoWidth = media.videoWidth;
                    job.videoHeight = media.videoHeight;
                    textBoxVideoWidth.Text = job.videoWidth.ToString();
                    textBoxVideoHeight.Text = job.videoHeight.ToString();
                }
            }
        }

        /// <summary>
        /// Leaving the bitrate box empty puts back the job's computed default bitrate; with no
        /// selected job nothing changes.
        /// </summary>
        private void textBoxVideoAvgBitrate_LostFocus(object sender, EventArgs e)
        {
            TextBox textBox = (TextBox)sender;
            if (textBox.Text == "")
            {
                JobFile job = getSelectedJob();
                if (job != null)
                {
                    job.videoAvgBitrate = job.getDefaultOutputVideoAvgBitrae();
                    textBoxVideoAvgBitrate.Text = job.videoAvgBitrate.ToString();
                }
            }
        }


        private List<string> getContainers()
        {
            List<string> supportedContainers = new List<string>() { rmhdContainer, rmvbContainer };
            return supportedContainers;
        }

        /// <summary>
        /// Maps a container name to its allowed video codecs: "RMHD" gives RV11, "RMVB" gives RV10
        /// then RV9.
        /// </summary>
        private List<string> getVideoCodecByContainer(string containerType)
        {
            List<string> videoCodec = new List<string>();

            // Equals is an ordinal, case-sensitive comparison, so "rmhd" matches neither branch; a
            // null containerType throws here.
            if (containerType.Equals(rmhdContainer))
            {
                videoCodec.Add("RV11");
            }
            else if (containerType.Equals(rmvbContainer))
            {
                videoCodec.Add("RV10");
                videoCodec.Add("RV9");
            }
            // An unknown container returns an empty list rather than null.
            return videoCodec;
        }

        /// <summary>
        /// Bitrate choices as strings, highest first; the combo box shows them in this order.
        /// </summary>
        private List<string> getAudioBitrates()
        {
            List<string> supportedAudioBitrates = new List<string>() { "320", "256", "192", "160", "128" };
            return supportedAudioBitrates;
        }

        private List<string> getAudioCodec()
        {
            List<string> supportedAudioCodecs = new List<string>();
            supportedAudioCodecs.Add("AAC");
            return supportedAudioCodecs;
        }


        private void initProfileComboBox()
        {
            List<string> profiles = this.getProfiles();
            comboBoxOutputProfile.Items.AddRange(profiles.ToArray());
        }

        /// <summary>
        /// Returns profile names (file names without ".ini") with the entries from defaultProfiles
        /// first, in that list's order, followed by any others in directory order.
        /// </summary>
        public List<string> getProfiles()
        {
            List<string> profiles = new List<string>();
            // With no profiles folder, only defaults could match and none are found, so the result
            // is empty.
            if (Directory.Exists(profilesPath))
            {
                string[] files = Directory.GetFiles(profilesPath, "*.ini");
                foreach (string file in files)
                {
                    profiles.Add(Path.GetFileNameWithoutExtension(file));
                }
            }

            // sort by default profiles
            List<string> newProfiles = new List<string>();
            // Example: files A, Custom, B and defaultProfiles B, A give B, A, Custom; a default
            // with no file is skipped.
            foreach (string defaultProfile in defaultProfiles)
            {
                if (profiles.Contains(defaultProfile))
                {
                    newProfiles.Add(defaultProfile);
                    // Removing matched names stops a default profile from appearing twice when the
                    // rest are appended.
                    profiles.Remove(defaultProfile);
                }
            }

            newProfiles.AddRange(profiles);

            return newProfiles;
        }

        /// <summary>
        /// Static so code without a form reference can read the folder currently typed in the
        /// output box.
        /// </summary>
        public static string getOutputFolder()
        {
            if (null != mainFormInstance)
            {
                return mainFormInstance.textBoxOutputFolder.Text;
            }
            // Reached only before the constructor has set mainFormInstance.
            return "";
        }


        /// <summary>
        /// Fills mediaInfo from ffprobe's JSON for file; returns false for the listed non-media
        /// extensions, for JSON without streams or for any exception, and true otherwise.
        /// </summary>
        public static bool getMediaInfo(string file, MediaInfo mediaInfo)
        {
            string fileExt = System.IO.Path.GetExtension(file);
            // Extension check is case-insensitive through ToLower, so ".JPG" is rejected too; a
            // file with no extension goes on to ffprobe.
            if (fileExt.ToLower() == ".txt" || fileExt.ToLower() == ".jpg" || fileExt.ToLower() == ".png" ||
                fileExt.ToLower() == ".bmp" || fileExt.ToLower() == ".log" || fileExt.ToLower() == ".jpeg" ||
                fileExt.ToLower() == ".jpg")
            {
                return false;
            }

            // Collects ffprobe's standard output into one string to be parsed as a single JSON
            // object.
            var output = new StringBuilder();
            try
            {
                Process p = new Process();
                p.StartInfo.UseShellExecute = false;
                p.StartInfo.FileName = Application.StartupPath + "\\ffmpeg\\ffprobe.exe";
                // The path is wrapped in quotes so paths containing spaces reach ffprobe as one
                // argument.
                p.StartInfo.Arguments = "-v quiet -print_format json -show_format -show_streams -i \"" + file + "\"";
                p.StartInfo.CreateNoWindow = true;
                p.StartInfo.RedirectStandardOutput = true;
                p.Start();
                string line = string.Empty;
                // Standard output is read to the end before WaitForExit, so ffprobe can never
                // block on a full output pipe while this method waits for it.
                while ((line = p.StandardOutput.ReadLine()) != null)
                {
                    // Every line containing the "filename" key is left out, so that entry never
                    // reaches the parser.
                    if (line.IndexOf("\"filename\":") == -1)
                    {
                        output.Append(line);
                    }
                }
                p.WaitForExit();
                p.Close();

                // When ffprobe prints nothing, parsing is skipped and the method still returns
                // true with mediaInfo unchanged.
                if (output.Length > 0)
                {
                    JObject details = JObject.Parse(output.ToString());
                    // Without a "streams" array there is nothing to read, so the file is reported
                    // as not media.
                    if (details["streams"] == null)
                        return false;

                   
                    // If several streams share a type, each later one overwrites the earlier
                    // values, so the last video and last audio stream win.
                    foreach (JToken stream in details["streams"])
                    {
                        string codec_type = (string)stream["codec_type"];
                        if (codec_type == "video")
                        {
                            mediaInfo.vidoeCodec = (string)stream["codec_name"];
                            string r_frame_rate = (string)stream["r_frame_rate"];
                            // r_frame_rate is a fraction such as "30000/1001"; parts that are not
                            // two numbers leave videoFrameRate unchanged.
                            String[] frameRateArray = r_frame_rate.Split('/');
                            if (frameRateArray.Length == 2)
                            {
                                int nominator = 0;

                                Int32.TryParse(frameRateArray[0], out nominator);

                                int denominator = 0;
                                Int32.TryParse(frameRateArray[1], out denominator);
                                if (nominator != 0 && denominator != 0)
                                {
                                    // Integer division truncates: 30000/1001 gives 29 and 25/1
                                    // gives 25; a zero or unparsable part skips the assignment.
                                    mediaInfo.videoFrameRate = nominator / denominator;
                                }
                            }
                            mediaInfo.videoWidth = (int)stream["width"];
                            mediaInfo.videoHeight = (int)stream["height"];
                            // A rotate tag of ±90 or ±270 swaps width and height so they describe
                            // the picture as shown; 0 or 180 keeps them.
                            if (stream["tags"]!=null && stream["tags"]["rotate"] != null)
                            {
                                // Math.Abs folds negative angles, so -90 is handled like 90.
                                int degree = Math.Abs((int)stream["tags"]["rotate"]);
                                if(degree==90 || degree == 270)
                                {
                                      int temp = mediaInfo.videoWidth;
                                      mediaInfo.videoWidth = mediaInfo.videoHeight;
                                      mediaInfo.videoHeight = temp;
                                }

                            }
                            int bitrate = 0;
                            Int32.TryParse((string)stream["bit_rate"], out bitrate);
                            // ffprobe gives bits per second; a missing or non-numeric value parses
                            // to 0, and 2500000 becomes 2500.
                            mediaInfo.videoBitrate = bitrate/1000;

                        }
                        else if (codec_type == "audio")
                        {
                            // Audio sample rate and bitrate are kept as the raw strings from
                            // ffprobe; channels is cast to int and throws if absent.
                            mediaInfo.audioCodec = (string)stream["codec_name"];
                            mediaInfo.audioSampleRate = (string)stream["sample_rate"];
                            mediaInfo.audioChannels = (int)stream["channels"];
                            mediaInfo.audioBitrate = (string)stream["bit_rate"];
                        }
                    }

                    {
                        // A missing "format" object throws on the next line and the catch returns
                        // false; values already written to mediaInfo stay set.
                        JToken format = details["format"];
                        mediaInfo.duration = (string)format["duration"] ;
                        mediaInfo.size = (string)format["size"];
                    }
                }
            }
            catch (System.Exception)
            {
                return false;
            }

            // Also reached after an empty ffprobe output, as noted above.
            return true;
        }

        /// <summary>
        /// Lets the user drag the borderless window by the menu strip; any exception from the
        /// native calls is ignored.
        /// </summary>
        private void menuStrip1_MouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                ReleaseCapture();
                // SC_MOVE + HTCAPTION combines the move command with the caption hit-test value,
                // so Windows moves the window as though its title bar were dragged.
                SendMessage(this.Handle, WM_SYSCOMMAND, SC_MOVE + HTCAPTION, 0);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Hover shows dark text; MouseLeave restores light text unless the drop-down is open.
        /// </summary>
        private void toolToolStripMenuItem_MouseEnter(object sender, EventArgs e)
        {
            ToolStripMenuItem item = (ToolStripMenuItem)sender;
            item.ForeColor = blackColor;
        }

        private void toolToolStripMenuItem_MouseLeave(object sender, EventArgs e)
        {
            ToolStripMenuItem item = (ToolStripMenuItem)sender;
            // While the menu is pressed its drop-down is open, so the dark hover colour is kept;
            // DropDownClosed resets it.
            if (!toolToolStripMenuItem.Pressed)
            {
                item.ForeColor = whiteColor;
            }
        }

        /// <summary>
        /// Needed because MouseLeave skips the reset while the drop-down is open, which would
        /// otherwise leave the text dark.
        /// </summary>
        private void toolToolStripMenuItem_DropDownClosed(object sender, EventArgs e)
        {
            toolToolStripMenuItem.ForeColor = whiteColor;
        }

        private void languageToolStripMenuItem_MouseEnter(object sender, EventArgs e)
        {
            ToolStripMenuItem item = (ToolStripMenuItem)sender;
            item.ForeColor = blackColor;
        }

        private void languageToolStripMenuItem_MouseLeave(object sender, EventArgs e)
        {
            ToolStripMenuItem item = (ToolStripMenuItem)sender;
            if (!languageToolStripMenuItem.Pressed)
            {
                item.ForeColor = whiteColor;
            }
        }

        private void languageToolStripMenuItem_DropDownClosed(object sender, EventArgs e)
        {
            languageToolStripMenuItem.ForeColor = whiteColor;
        }

        private void helpToolStripMenuItem_MouseEnter(object sender, EventArgs e)
        {
            ToolStripMenuItem item = (ToolStripMenuItem)sender;
            item.ForeColor = blackColor;
        }

        private void helpToolStripMenuItem_MouseLeave(object sender, EventArgs e)
        {
            ToolStripMenuItem item = (ToolStripMenuItem)sender;
            if (!helpToolStripMenuItem.Pressed)
            {
                item.ForeColor = whiteColor;
            }
        }

        private void helpToolStripMenuItem_DropDownClosed(object sender, EventArgs e)
        {
            helpToolStripMenuItem.ForeColor = whiteColor;
        }

        /// <summary>
        /// Switches to Simplified Chinese ("zh-CHS") at once and saves the choice under
        /// "LaunchLanguage".
        /// </summary>
        private void chineseToolStripMenuItem_Click(object sender, EventArgs e)
        {
            cultureInfo = new System.Globalization.CultureInfo("zh-CHS");
            System.Threading.Thread.CurrentThread.CurrentUICulture = cultureInfo;
            // Live worker threads get the same UI culture so resource strings they look up
            // afterwards match the new language; finished or missing threads are skipped.
            if (transcodingThread != null && transcodingThread.IsAlive)
            {
                transcodingThread.CurrentUICulture = cultureInfo;
            }
            if (jobThread != null && jobThread.IsAlive)
            {
                jobThread.CurrentUICulture = cultureInfo;
            }
            // The setting is written before the on-screen text is updated, so it is saved even if
            // updating the form fails.
            writeDefaultSettings("LaunchLanguage", "zh-CHS");
            updateMainFormLanguage();
        }

    }
}
