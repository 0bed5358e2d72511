/*
 * Hosts a DirectShow video preview with a play/pause button, a clickable progress bar and a time
 * label. CreateInstance builds one shared instance, and setInputJob stores a job and resets the
 * player to INIT. The first play press builds the filter graph from the job's input file; later
 * presses switch between Run and Pause. initPlayer loads four filters, renders each source pin,
 * takes the control, event, position, window and seeking interfaces from the same graph, and
 * parents the video window into panelPlayer. Graph events reach WndProc as a private window
 * message, where completion rewinds playback. A 200 ms timer advances the progress bar and
 * refreshes the time label.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using DirectShowLib;
using System.Runtime.InteropServices;

namespace QuasaRix
{
    public class UserControlPlayer : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Set by CreateInstance; the public constructor can still make further instances.
        /// </summary>
        public static UserControlPlayer Instance = null;

        #region DirectShow Interfaces
        IGraphBuilder m_FilterGraphManager;
        IMediaControl m_MediaControl;
        IMediaEventEx m_MediaEventEx;
        IVideoWindow m_VideoWindow;
        IBasicAudio m_BasicAudio;
        IBasicVideo m_BasicVideo;
        IMediaPosition m_MediaPosition;
        IMediaSeeking m_MediaSeeking;
        /// <summary>
        /// INIT means no graph exists for the current job; the play button builds one only in this
        /// state.
        /// </summary>
        private enum MediaStatus { INIT, PLAYING, PAUSED, STOPPED };
        private MediaStatus playerStatus = MediaStatus.INIT;

        #endregion

        /// <summary>
        /// Its inputFile is opened on the first play press. While it is null, that press does
        /// nothing.
        /// </summary>
        private JobFile currentJob;

        private System.Windows.Forms.Timer playerTimer;
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Panel panelPlayer;
        private System.Windows.Forms.Panel panelPlayerController;
        private System.Windows.Forms.Button buttonPlayPause;
        private System.Windows.Forms.ProgressBar progressBarPlayProgress;
        private System.Windows.Forms.Label labelDuration;


        /// <summary>
        /// Returns early once an instance exists, so the layout values below are applied only on
        /// the first call.
        /// </summary>
        public static void CreateInstance()
        {
            if (Instance != null) 
            {
                return;
            }

            Instance = new UserControlPlayer();
            Instance.Anchor = System.Windows.Forms.AnchorStyles.Top
                                | System.Windows.Forms.AnchorStyles.Bottom
                                | System.Windows.Forms.AnchorStyles.Left
                                | System.Windows.Forms.AnchorStyles.Right;

            Instance.Location = new System.Drawing.Point(0, 0);
            Instance.Margin = new System.Windows.Forms.Padding(0);
            Instance.Name = "UserControlPlayer";
            Instance.Size = new System.Drawing.Size(362, 257);
            Instance.TabIndex = 0;

        }

        public UserControlPlayer()
        {
            InitializeComponent();
            // This timer is not added to components, so Dispose disposes it explicitly.
            this.playerTimer = new System.Windows.Forms.Timer();
            // The interval also sets the progress scale: initPlayer and the seek handler divide by
            // it, so one bar step equals one tick.
            this.playerTimer.Interval = 200;
            this.playerTimer.Tick += new System.EventHandler(this.playerTimer_Tick);
        }

        /// <summary>
        /// Each tick adds one step; because Maximum is duration * 1000 / Interval, the bar fills at
        /// the end of the media.
        /// </summary>
        private void playerTimer_Tick(object sender, System.EventArgs e)
        {
            if (this.progressBarPlayProgress.Value < this.progressBarPlayProgress.Maximum)
            {
                this.progressBarPlayProgress.Value = this.progressBarPlayProgress.Value + 1;
            }

            if (this.m_MediaPosition != null)
            {
                double p = 0;
                // IMediaPosition reports seconds as a double, which is truncated to whole seconds
                // here.
                this.m_MediaPosition.get_Duration(out p);
                int duration = (int)p;

                // For 3725 seconds, hour 1, minute (3725 - 3600) / 60 = 2 and second 3725 - 3720 =
                // 5, shown as 01:02:05.
                int duration_hour = duration / 3600;
                int duration_min = (duration - duration_hour * 3600) / 60;
                int duration_sec = duration - (duration_hour * 3600 + duration_min * 60);

                double cp = 0;
                this.m_MediaPosition.get_CurrentPosition(out cp);
                int position = (int)cp;

                int position_hour = position / 3600;
                int position_min = (position - position_hour * 3600) / 60;
                int position_sec = position - (position_hour * 3600 + position_min * 60);

                // D2 pads each field to two digits; hours above 99 print more digits.
                this.labelDuration.Text = String.Format("{0:D2}:{1:D2}:{2:D2}/{3:D2}:{4:D2}:{5:D2}",
                                                            position_hour, position_min, position_sec,
                                                            duration_hour, duration_min, duration_sec);
            }
        }

        #region MediaPlayer functions 

        /// <summary>
        /// WM_APP opens the Windows range of application-defined messages. initPlayer registers
        /// WM_GRAPHNOTIFY with the graph through SetNotifyWindow.
        /// </summary>
        const int WM_APP = 0x8000;
        const int WM_GRAPHNOTIFY = WM_APP + 1;
        
        /// <summary>
        /// The graph message is handled here and not passed to the base WndProc. Exceptions are
        /// swallowed, which ends processing of that message.
        /// </summary>
        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            if (WM_GRAPHNOTIFY == m.Msg)
            {
                try
                {
                    EventCode evCode;
                    IntPtr evParam1, evParam2;

                    // With a zero timeout, GetEvent fails once the queue is empty, so one message
                    // drains every pending event.
                    while (this.m_MediaEventEx.GetEvent(out evCode, out evParam1, out evParam2, 0)
                            >= 0)
                    {
                        if (evCode == EventCode.Complete)
                        {
                            // Playback reaching its end stops and rewinds to zero through onStop
                            // but keeps the graph.
                            onStop();
                        }
                      
                        // Every event fetched, including Complete, must have its parameters freed.
                        this.m_MediaEventEx.FreeEventParams(evCode, evParam1, evParam2);
                    }
                }
                catch (System.Exception)
                {

                }
            }
            else
            {
                base.WndProc(ref m);
            }
        }

        public void setInputJob(JobFile jobFile)
        {
            this.currentJob = jobFile;

            setPlayerToInit();
        }

        /// <summary>
        /// Releases any graph so the next play press rebuilds it from currentJob.
        /// </summary>
        public void setPlayerToInit()
        {
            if (m_FilterGraphManager != null)
            {
                closePlayer();
            }

            this.playerTimer.Stop();
            this.playerStatus = MediaStatus.INIT;
            this.buttonPlayPause.Image = QuasaRix.Properties.Resources.Start_highlight;
            this.progressBarPlayProgress.Value = 0;
            this.progressBarPlayProgress.Enabled = false;
            this.labelDuration.Text = "00:00:00/00:00:00";
        }

        /// <summary>
        /// Unlike setPlayerToInit it keeps the graph, so a later play press only calls Run. It
        /// needs an initialized graph, because m_MediaControl and m_MediaSeeking are used
        /// unchecked.
        /// </summary>
        public void onStop()
        {
            this.m_MediaControl.Stop();
            this.playerTimer.Stop();  
            this.playerStatus = MediaStatus.STOPPED;
            this.buttonPlayPause.Image = QuasaRix.Properties.Resources.Start_highlight;
            this.progressBarPlayProgress.Value = 0;
            this.progressBarPlayProgress.Enabled = false;
            this.labelDuration.Text = "00:00:00/00:00:00";

            // Seeks the current position to absolute 0 and leaves the stop position unchanged.
            DsLong start = new DsLong(0L);

            m_MediaSeeking.SetPositions(
                                        start,
                                        AMSeekingSeekingFlags.AbsolutePositioning,
                                        null,
                                        AMSeekingSeekingFlags.NoPositioning);
        }

        /// <summary>
        /// Only pauses the graph; playerStatus, the timer and the button image are left as they
        /// are.
        /// </summary>
        public void puasePlayer()
        {
            if (m_MediaControl != null)
            {
                this.m_MediaControl.Pause();
            }
        }

        /// <summary>
        /// Clean up DirectShow interfaces
        /// </summary>
        public void closePlayer()
        {
            // Steps run in a fixed order: stop, detach event notification, hide and unparent the
            // video window, then release the graph. Every interface field is a cast of the same
            // graph object, so only the graph is passed to ReleaseComObject.
            try
            {
                if (this.m_MediaControl != null)
                {
                    this.m_MediaControl.StopWhenReady();
                    this.m_MediaControl = null;
                }

                if (this.m_MediaEventEx != null)
                {
                    // Clearing the notify window prevents further WM_GRAPHNOTIFY messages from
                    // reaching WndProc after m_MediaEventEx is nulled.
                    this.m_MediaEventEx.SetNotifyWindow(IntPtr.Zero, WM_GRAPHNOTIFY, IntPtr.Zero);
                    this.m_MediaEventEx = null;
                }

                if (this.m_VideoWindow != null)
                {
                    // Detaches the video window from panelPlayer before the graph is released.
                    this.m_VideoWindow.put_Visible(OABool.False);
                    this.m_VideoWindow.put_Owner(IntPtr.Zero);
                    this.m_VideoWindow = null;
                }

                if (this.m_MediaPosition != null)
                {
                    this.m_MediaPosition = null;
                }

                if (this.m_BasicVideo != null)
                {
                    this.m_BasicVideo = null;
                }

                if (this.m_BasicAudio != null)
                {
                    this.m_BasicAudio = null;
                }

                if (this.m_FilterGraphManager != null)
                {
                    Marshal.ReleaseComObject(this.m_FilterGraphManager);
                    this.m_FilterGraphManager = null;
                }
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Returns false if the source lacks IFileSourceFilter or Load fails. Any exception shows
        /// the localized missing-filter warning and also returns false.
        /// </summary>
        public bool initPlayer(string fileName)
        {
            try
            {
                // A graph left by an earlier start that failed is released first.
                if (this.m_FilterGraphManager != null)
                {
                    closePlayer();
                }
                // 实例化 FilterGraph 组件
                this.m_FilterGraphManager = new FilterGraph() as IGraphBuilder;

                //Load the filter form the dll
                IBaseFilter fileSourceFilter = PreviewForm.LoadFilterFromDll("sourcefilter.dll", "CC02F9E5-1F43-410b-B673-F026B7DB4BD7");
                // The source filter and both decoders come from sourcefilter.dll and the renderer
                // from rmhdrender.dll, each chosen by a CLSID string.
                IBaseFilter videoDecodeFilter = PreviewForm.LoadFilterFromDll("sourcefilter.dll", "3F669FF3-2FFA-4198-9711-BDBB1D4683E6");
                IBaseFilter audioDecodeFilter = PreviewForm.LoadFilterFromDll("sourcefilter.dll", "ED02404B-E29F-424e-AAEF-1C0CFD52E797");
                IBaseFilter videoRenderFilter = PreviewForm.LoadFilterFromDll("rmhdrender.dll", "0A03E123-A038-43e2-99C4-7860A6C716B0");

                // Add the filter to the graph with the name
                this.m_FilterGraphManager.AddFilter(fileSourceFilter, "DirectShow Source Filter");
                this.m_FilterGraphManager.AddFilter(videoDecodeFilter, "DirectShow Video Decode Filter");
                this.m_FilterGraphManager.AddFilter(audioDecodeFilter, "DirectShow Audio Decode Filter");
                this.m_FilterGraphManager.AddFilter(videoRenderFilter, "RMHD DS Video Renderer");

                // Get source interface to set source file
                IFileSourceFilter fsf = fileSourceFilter as IFileSourceFilter;
                if (null == fsf)
                    return false;

                // Load the media file
                int hr = fsf.Load(fileName, null);

                // Any non-zero HRESULT, including success codes other than S_OK, counts as failure
                // here.
                if (0 != hr)
                    return false;

                // Render the file in the media file
                IEnumPins enumPins;
                hr = fileSourceFilter.EnumPins(out enumPins);
                // Buffer for the fetched-pin count required by IEnumPins.Next; it is freed after
                // the loop.
                IntPtr fetched = Marshal.AllocCoTaskMem(4);
                IPin[] pins = new IPin[1];
                // Next returns 0 while a pin is fetched. Render connects each pin downstream, and
                // the pin reference is released every pass.
                while (0 == enumPins.Next(1, pins, fetched))
                {
                    this.m_FilterGraphManager.Render(pins[0]);
                    Marshal.ReleaseComObject(pins[0]);
                }
                Marshal.ReleaseComObject(enumPins);
                Marshal.FreeCoTaskMem(fetched);

                // Get a series of interfaces
                this.m_MediaControl = this.m_FilterGraphManager as IMediaControl;
                this.m_MediaEventEx = this.m_FilterGraphManager as IMediaEventEx;
                this.m_MediaPosition = this.m_FilterGraphManager as IMediaPosition;
                this.m_VideoWindow = this.m_FilterGraphManager as IVideoWindow;
                this.m_BasicVideo = this.m_FilterGraphManager as IBasicVideo;
                this.m_BasicAudio = this.m_FilterGraphManager as IBasicAudio;
                this.m_MediaSeeking = this.m_FilterGraphManager as IMediaSeeking;

                // Graph events now go to this control's window handle, which is created here if it
                // does not exist yet.
                this.m_MediaEventEx.SetNotifyWindow(this.Handle, WM_GRAPHNOTIFY, IntPtr.Zero);

                // Child style keeps the video inside the panel, and SetWindowPosition fills the
                // panel's client area as it is now.
                this.m_VideoWindow.put_Owner(this.panelPlayer.Handle);
                this.m_VideoWindow.put_WindowStyle(WindowStyle.Child | WindowStyle.ClipSiblings | WindowStyle.ClipChildren);

                System.Drawing.Rectangle rect = this.panelPlayer.ClientRectangle;
                this.m_VideoWindow.SetWindowPosition(rect.Left, rect.Top, rect.Width, rect.Height);

                if (this.playerTimer != null && this.m_MediaPosition != null)
                {
                    double p = 0;
                    this.m_MediaPosition.get_Duration(out p);
                    int duration = (int)p;
                    this.progressBarPlayProgress.Value = 0;
                    // A 90-second file gives 90000 / 200 = 450 steps; a duration under one second
                    // gives 0.
                    this.progressBarPlayProgress.Maximum = duration * 1000 / this.playerTimer.Interval;
                }

                return true;
            }
            catch (System.Exception)
            {
                if (MainForm.mainFormInstance != null)
                {
                    String message = MainForm.mainFormInstance.getLanguageString("msgBoxMissDirectshowFiltersDescription");
                    MessageBox.Show(this, message, "Warning",
                                    MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }

                return false;
            }
        }

        #endregion

        private void buttonPlayPause_Click(object sender, System.EventArgs e)
        {
            if (this.playerStatus == MediaStatus.INIT)
            {
                if (currentJob == null)
                {
                    return;
                }

                // Only this INIT branch opens the file, using the stored job's inputFile.
                bool initPreviewSuccess = this.initPlayer(currentJob.inputFile);

                if (initPreviewSuccess)
                {
                    // Complete the Run() method asynchronously
                    int hr = m_MediaControl.Run();
                    // A negative HRESULT leaves the status at INIT, so the next press calls
                    // initPlayer again, which first releases this graph.
                    if (hr < 0)
                    {
                        return;
                    }

                    this.progressBarPlayProgress.Enabled = true;
                    this.playerTimer.Start();
                    this.playerStatus = MediaStatus.PLAYING;
                    this.buttonPlayPause.Image = QuasaRix.Properties.Resources.Pause_highlight;
                }
            }
            else if (this.playerStatus == MediaStatus.PLAYING)
            {
                // Stopping the timer freezes the progress bar along with the video.
                this.m_MediaControl.Pause();
                this.playerTimer.Stop();
                this.playerStatus = MediaStatus.PAUSED;
                this.buttonPlayPause.Image = QuasaRix.Properties.Resources.Start_highlight;
            }
            else if (this.playerStatus == MediaStatus.PAUSED ||
                this.playerStatus == MediaStatus.STOPPED)
            {
                // Both PAUSED and STOPPED resume with Run on the existing graph; after onStop, the
                // position and bar are already at zero.
                this.m_MediaControl.Run();
                this.progressBarPlayProgress.Enabled = true;
                this.playerTimer.Start();
                this.playerStatus = MediaStatus.PLAYING;
                this.buttonPlayPause.Image = QuasaRix.Properties.Resources.Pause_highlight;
            }
        }

        /// <summary>
        /// Maps the click's X to a time. Width 216, a click at 54 and duration 120 give 54 / 216 *
        /// 120 = 30 seconds.
        /// </summary>
        private void progressBarPlayProgress_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (this.m_MediaPosition == null)
            {
                return;
            }
            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                int length = this.progressBarPlayProgress.Width;
                int value = e.X;

                // Caps the click position at the bar width so the seek cannot pass the end.
                if (value > length)
                {
                    value = length;
                }

                double p = 0;
                this.m_MediaPosition.get_Duration(out p);
                int total_seconds = (int)p;

                long start_seconds = (int)((float)value / length * total_seconds);

                DsLong start = new DsLong(start_seconds);
                // SetPositions takes 100-nanosecond units, so seconds are multiplied by
                // 10,000,000.
                m_MediaSeeking.SetPositions(start * 10000000L, AMSeekingSeekingFlags.AbsolutePositioning, 0L, AMSeekingSeekingFlags.NoPositioning);

                // For 30 seconds this is 30 * 1000 / 200 + 1 = 151, capped at Maximum.
                int progressValue = (int)(start_seconds * 1000 / this.playerTimer.Interval) + 1;
                if (progressValue > this.progressBarPlayProgress.Maximum)
                {
                    progressValue = this.progressBarPlayProgress.Maximum;
                }
                this.progressBarPlayProgress.Value = progressValue;
                // Setting the value one step too high and then lowering it makes the ProgressBar
                // draw the new value at once instead of animating toward it. The example ends at
                // 150.
                this.progressBarPlayProgress.Value = Math.Max(progressValue - 1, 0);
            }
        }

        /// <summary>
        /// closePlayer releases the graph and the timer is disposed separately, since neither is
        /// held by components.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (disposing)
            {
                closePlayer();
                playerTimer.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: panelPlayer fills the top 224 pixels as the video host, and a 33-pixel
        /// strip below holds the button, the progress bar (disabled until play) and the label.
        /// </summary>
        private void InitializeComponent()
        {
            this.panelPlayerController = new System.Windows.Forms.Panel();
            this.labelDuration = new System.Windows.Forms.Label();
            this.progressBarPlayProgress = new System.Windows.Forms.ProgressBar();
            this.buttonPlayPause = new System.Windows.Forms.Button();
            this.panelPlayer = new System.Windows.Forms.Panel();
            this.panelPlayerController.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelPlayerController
            // 
            this.panelPlayerController.Anchor = System.Windows.Forms.AnchorStyles.Bottom
                                                | System.Windows.Forms.AnchorStyles.Left
                                                | System.Windows.Forms.AnchorStyles.Right;
            this.panelPlayerController.Controls.Add(this.labelDuration);
            this.panelPlayerController.Controls.Add(this.progressBarPlayProgress);
            this.panelPlayerController.Controls.Add(this.buttonPlayPause);
            this.panelPlayerController.Location = new System.Drawing.Point(0, 224);
            this.panelPlayerController.Name = "panelPlayerController";
            this.panelPlayerController.Size = new System.Drawing.Size(362, 33);
            this.panelPlayerController.TabIndex = 1;
            // 
            // labelDuration
            // 
            this.labelDuration.Anchor = System.Windows.Forms.AnchorStyles.Top
                                        | System.Windows.Forms.AnchorStyles.Bottom
                                        | System.Windows.Forms.AnchorStyles.Right;
            this.labelDuration.Location = new System.Drawing.Point(261, 5);
            this.labelDuration.Name = "labelDuration";
            this.labelDuration.Size = new System.Drawing.Size(100, 23);
            this.labelDuration.TabIndex = 2;
            this.labelDuration.Text = "00:00:00/00:00:00";
            this.labelDuration.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // progressBarPlayProgress
            // 
            this.progressBarPlayProgress.Anchor = System.Windows.Forms.AnchorStyles.Left
                                                  | System.Windows.Forms.AnchorStyles.Right;
            this.progressBarPlayProgress.Cursor = System.Windows.Forms.Cursors.Hand;
            this.progressBarPlayProgress.Enabled = false;
            this.progressBarPlayProgress.Location = new System.Drawing.Point(41, 12);
            this.progressBarPlayProgress.Name = "progressBarPlayProgress";
            this.progressBarPlayProgress.Size = new System.Drawing.Size(216, 10);
            this.progressBarPlayProgress.TabIndex = 1;
            this.progressBarPlayProgress.MouseClick += new System.Windows.Forms.MouseEventHandler(this.progressBarPlayProgress_MouseClick);
            // 
            // buttonPlayPause
            // 
            this.buttonPlayPause.Image = QuasaRix.Properties.Resources.Start_highlight;
            this.buttonPlayPause.Location = new System.Drawing.Point(0, 0);
            this.buttonPlayPause.Name = "buttonPlayPause";
            this.buttonPlayPause.Size = new System.Drawing.Size(33, 33);
            this.buttonPlayPause.TabIndex = 0;
            this.buttonPlayPause.UseVisualStyleBackColor = true;
            this.buttonPlayPause.Click += new System.EventHandler(this.buttonPlayPause_Click);
            // 
            // panelPlayer
            // 
            this.panelPlayer.Anchor = System.Windows.Forms.AnchorStyles.Top
                                      | System.Windows.Forms.AnchorStyles.Bottom
                                      | System.Windows.Forms.AnchorStyles.Left
                                      | System.Windows.Forms.AnchorStyles.Right;
            this.panelPlayer.BackColor = System.Drawing.Color.Black;
            this.panelPlayer.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.panelPlayer.ImeMode = System.Windows.Forms.ImeMode.Close;
            this.panelPlayer.Location = new System.Drawing.Point(0, 0);
            this.panelPlayer.Name = "panelPlayer";
            this.panelPlayer.Size = new System.Drawing.Size(362, 224);
            this.panelPlayer.TabIndex = 0;
            // 
            // UserControlPlayer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.panelPlayerController);
            this.Controls.Add(this.panelPlayer);
            this.Name = "UserControlPlayer";
            this.Size = new System.Drawing.Size(362, 257);
            this.panelPlayerController.ResumeLayout(false);
            this.ResumeLayout(false);
        }

    }
}
