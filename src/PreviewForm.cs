/*
 * Plays a time-limited preview of a media file inside this dialog through a DirectShow filter
 * graph. The constructor stores the file name and the previewable length in seconds, then builds
 * the graph from filters loaded out of DLLs, puts the video window inside the main panel and runs
 * it. A timer moves the progress bar, refreshes the time label and closes the form once playback
 * reaches the previewable length; a graph completion message also closes it. The play/pause button
 * and Space switch between playing and paused, while the close button, Escape and form closing
 * stop the graph and release its interfaces. WndProc makes the captionless form resizable at its
 * edges and draggable from anywhere inside it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using DirectShowLib;

namespace QuasaRix
{
    /// <summary>
    /// 预览视频对话框
    /// </summary>
    public partial class PreviewForm : Form
    {
        #region COM interfaces about preview media file

        /// <summary>
        /// All seven fields hold one filter graph object seen through different interfaces:
        /// InitDSCOMInterfaces fills them and CloseDSCOMInterfaces empties them. A null
        /// m_MediaPosition turns off the progress bar setup, the auto-close check and the time
        /// label.
        /// </summary>
        private IGraphBuilder m_FilterGraphManager         = null;
        private IMediaControl m_MediaControl               = null;
        private IMediaEventEx m_MediaEventEx               = null;
        private IVideoWindow m_VideoWindow                 = null;
        private IBasicAudio m_BasicAudio                   = null;
        private IBasicVideo m_BasicVideo                   = null;
        private IMediaPosition m_MediaPosition             = null;

        #endregion

        #region Private members in the PreviewForm
        private string clipFileName;
        /// <summary>
        /// Previewable length in seconds. It is compared with the graph position, which is also in
        /// seconds, and it sets the progress bar's maximum.
        /// </summary>
        private int clipLength;
        /// <summary>
        /// Only PLAYING and PAUSED are acted on by the play/pause toggle and the timer. INIT and
        /// STOPPED make the toggle do nothing.
        /// </summary>
        private MediaStatus m_CurrentStatus                = MediaStatus.INIT;
        private bool isInFullScreenMode                    = false;

        private enum MediaStatus
        {
            INIT,
            PLAYING,
            PAUSED,
            STOPPED,
            MediaStatusPlaceholder,
        }
        #endregion

        #region Windows statics, messages and CONSTS we may use
        // 用户自定义的窗口消息
        private const int WM_APP = 0x8000;
        // 图形状态改变, 窗口消息需要传递给应用
        private const int WM_GRAPHNOTIFY = 0x040D;
        // Media event codes
        const int EC_COMPLETE = 0x01;
        // 控件样式(标志控件为子窗口)
        const int WS_CHILD = 0x40000000;	// child window
        // 控件样式(探测与绘制相交的区域)
        const int WS_CLIPCHILDREN = 0x02000000;	// don't paint over it
        // 控件样式(探测与绘制相交的区域)
        const int WS_CLIPSIBLINGS = 0x04000000;	// don't paint over it
        // WM_NCHITTEST消息返回值(探测到窗口左边界)
        const int GUYING_HT_LEFT = 10;
        // WM_NCHITTEST消息返回值(探测到窗口右边界)
        const int GUYING_HT_RIGHT = 11;
        // WM_NCHITTEST消息返回值(探测到窗口上边界)
        const int GUYING_HT_TOP = 12;
        // WM_NCHITTEST消息返回值(探测到窗口左上角边框)
        const int GUYING_HT_TOPLEFT = 13;
        // WM_NCHITTEST消息返回值(探测到窗口右上角边框)
        const int GUYING_HT_TOPRIGHT = 14;
        // WM_NCHITTEST消息返回值(探测到窗口下边界边框)
        const int GUYING_HT_HT_BOTTOM = 15;
        // WM_NCHITTEST消息返回值(探测到窗口左下角边框)
        const int GUYING_HT_BOTTOMLEFT = 16;
        // WM_NCHITTEST消息返回值(探测到窗口右下角边框)
        const int GUYING_HT_BOTTOMRIGHT = 17;
        #endregion

        #region Codes about for refactorying resizing the windows
		/// <summary>
		/// Graph notifications are handled here and are not passed to the base class. Only two
		/// other messages are changed: the edge hit test and the left button press. Everything else
		/// goes to the base handler.
		/// </summary>
		protected override void WndProc(ref Message m)
		{
			bool isGraphEventReceived = false;
			// Handle the graph event if we got one
			if (WM_GRAPHNOTIFY == m.Msg)
			{
				try
				{
					// One event is taken per notification with a zero timeout, so the call never
					// blocks the UI thread. Its parameters are freed straight away because only
					// the event code is used.
					isGraphEventReceived = true;
					EventCode evCode;
					IntPtr param1 = IntPtr.Zero;
					IntPtr param2 = IntPtr.Zero;
					m_MediaEventEx.GetEvent(out evCode, out param1, out param2, 0);
					m_MediaEventEx.FreeEventParams(evCode, param1, param2);
					if (EventCode.Complete == evCode)
					{
                        // On completion the graph is stopped before the form closes. Any failure
                        // in this block is swallowed, so a broken graph cannot break message
                        // handling.
                        m_MediaControl.Stop();
						Close();
					}
				}
				catch (Exception)
				{
				}
			}
			else
			{
				switch (m.Msg)
				{
				case 0x0084:          // WM_NCHITTEST
					// The base handler runs first and sets the default result. Points that are not
					// within 5 pixels of an edge keep that result.
					base.WndProc(ref m);
					// LParam holds the pointer in screen coordinates: x in the low 16 bits, y in
					// the next 16, each signed, as left of or above the primary monitor they are
					// negative.
					Point p = new Point((short)((long)m.LParam & 0xffff), (short)((long)m.LParam >> 16 & 0xffff));
					// After conversion to client coordinates, the 5-pixel bands are measured
					// against ClientSize. For example, with a 624x442 client area, a point at
					// (620, 440) passes X >= 619 and Y >= 437 and gives bottom-right. A point at
					// (300, 2) gives top.
					p = PointToClient(p);

                    //鼠标指针发生变化(缩放窗体.鼠标变成两端箭头指针)
					if (p.X <= 5)
					{
						if (p.Y <= 5)
						{
							m.Result = (IntPtr)GUYING_HT_TOPLEFT;
						}
						else if (p.Y >= this.ClientSize.Height - 5)
						{
							m.Result = (IntPtr)GUYING_HT_BOTTOMLEFT;
						}
						else
						{
							m.Result = (IntPtr)GUYING_HT_LEFT;
						}
					}
					else if (p.X >= this.ClientSize.Width - 5)
					{
						if (p.Y <= 5)
						{
							m.Result = (IntPtr)GUYING_HT_TOPRIGHT;
						}
						else if (p.Y >= this.ClientSize.Height - 5)
						{
							m.Result = (IntPtr)GUYING_HT_BOTTOMRIGHT;
						}
						else
						{
							m.Result = (IntPtr)GUYING_HT_RIGHT;
						}
					}
					else
					{
						if (p.Y <= 5)
						{
							m.Result = (IntPtr)GUYING_HT_TOP;
						}
						else if (p.Y >= this.ClientSize.Height - 5)
						{
							m.Result = (IntPtr)GUYING_HT_HT_BOTTOM;
						}
					}
					break;
				case 0x0201:          // 如果是鼠标左键按下
					// A left-button press in the client area is resent as the non-client
					// left-button press with the caption hit code from MainForm. Windows then
					// drags the whole form as if its title bar were held.
					m.Msg = 0x00A1;
					m.LParam = IntPtr.Zero;
					m.WParam = new IntPtr(MainForm.HTCAPTION);
					base.WndProc(ref m);
					break;
				default:
					if (!isGraphEventReceived)
                    {
						base.WndProc(ref m);
                    }
					break;
				}
			}
		}
        #endregion

        /// <summary>
        /// Playback begins inside the constructor, so the graph is already running before the
        /// caller shows the form. Reading Handle in PlayPreview creates the window handle early for
        /// this.
        /// </summary>
        public PreviewForm(string fileName, int previewableLen)
        {
            InitializeComponent();

            this.clipFileName = fileName;
            this.clipLength = previewableLen;
            PlayPreview(this.clipFileName);
        }

        ~PreviewForm()
        {
        }

        #region Private method members

        /// <summary>
        /// 预览媒体文件
        /// </summary>
        /// <param name="fileName"></param>
        private void PlayPreview(string fileName)
        {
            // With ControlBox off and an empty Text, WinForms draws no title bar. Moving the form
            // then depends on the left-button handling in WndProc.
            ControlBox = false;
            Text = string.Empty;
            FormBorderStyle = FormBorderStyle.FixedSingle;

            // These styles paint everything in WM_PAINT into an off-screen buffer, which reduces
            // flicker around the video window.
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);

            try
            {
                // Any earlier graph is torn down first, so calling this again never leaves two
                // graphs alive.
                CloseDSCOMInterfaces();

                // On failure, InitDSCOMInterfaces has already reported the problem, so the method
                // just returns. The graph is not run, and the status stays at the INIT value left
                // by the teardown.
                if (!InitDSCOMInterfaces())
                {
                    return;
                }

                // 设置DS窗口消息处理程序
                m_MediaEventEx.SetNotifyWindow(Handle, WM_GRAPHNOTIFY, IntPtr.Zero);

                // 设置视频窗口为预览面板的孩子, 并设置视频窗口风格
                m_VideoWindow.put_Owner(previewMainPanel.Handle);
                // The video window becomes a child of the main panel. It clips its children and
                // siblings so it does not paint over the control bar.
                m_VideoWindow.put_WindowStyle((WindowStyle)(WS_CHILD | WS_CLIPCHILDREN | WS_CLIPSIBLINGS));
                ResizePreviewVideoWindow();

                m_MediaControl.Run();
                m_CurrentStatus = MediaStatus.PLAYING;
            }
            catch (Exception exp)
            {
                // Failures in setup or Run land here. The dialog stays open without playback, and
                // the progress bar is left unset.
                MessageBox.Show(this, "Could not play file\r\n" + exp.Message, "Warning", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }

            if (null != m_MediaPosition)
            {
                this.previewProgressBar.Value = 0;
                // The maximum counts timer ticks rather than seconds. For example, 30 seconds *
                // 1000 / 200 ms gives 150 ticks, and one tick is added every 200 ms while playing,
                // so the bar fills as the previewable length runs out.
                this.previewProgressBar.Maximum = this.clipLength * 1000 / this.previewTimer.Interval;
            }
        }
        /// <summary>
        /// 装载 COM 组件 DLL
        /// </summary>
        /// <param name="dllName"></param>
        /// <param name="filterPersistClass"></param>
        /// <returns></returns>
        public static IBaseFilter LoadFilterFromDll(string dllName, string filterPersistClass)
        {
            // A null factory from ComHelper gives a null filter here, not an exception.
            IClassFactory factory = ComHelper.GetClassFactory(dllName, filterPersistClass);
            if (factory == null)
            {
                return null;
            }

            Guid baseFilter = new Guid("56a86895-0ad4-11ce-b03a-0020af0ba770");     
            object source;
            // The instance is created with no aggregating outer object. The 'as' cast gives null
            // if the object does not support IBaseFilter.
            factory.CreateInstance(null, ref baseFilter, out source);
            return (source as IBaseFilter);        
        }
        /// <summary>
        /// 初始化 COM 组件接口
        /// </summary>
        /// <returns></returns>
        private bool InitDSCOMInterfaces()
        {
            try
            {
                // 获取 COM
                this.m_FilterGraphManager = (IGraphBuilder)new FilterGraph();
                // The source and both decoders come from one DLL and the renderer from another,
                // each picked by class ID. Any exception during graph building falls into the
                // catch below.
                IBaseFilter pSource = LoadFilterFromDll("sourcefilter.dll", "CC02F9E5-1F43-410b-B673-F026B7DB4BD7");
                IBaseFilter pVideoDecFilter = LoadFilterFromDll("sourcefilter.dll", "3F669FF3-2FFA-4198-9711-BDBB1D4683E6");
                IBaseFilter pAudioDecFilter = LoadFilterFromDll("sourcefilter.dll", "ED02404B-E29F-424e-AAEF-1C0CFD52E797");
                IBaseFilter pVideoRender = LoadFilterFromDll("rmhdrender.dll", "0A03E123-A038-43e2-99C4-7860A6C716B0");

                this.m_FilterGraphManager.AddFilter(pSource, "DirectShow Source Filter");
                this.m_FilterGraphManager.AddFilter(pVideoDecFilter, "DirectShow Video Decode Filter");
                this.m_FilterGraphManager.AddFilter(pAudioDecFilter, "DirectShow Audio Decode Filter");
                this.m_FilterGraphManager.AddFilter(pVideoRender, "RMHD DS Video Renderer");

                // Loading the file needs the source filter's file-loading interface. A missing
                // interface or a non-zero HRESULT from Load makes the method fail without running
                // the graph.
                IFileSourceFilter fileSourceFilter = (pSource as IFileSourceFilter);
                if (fileSourceFilter == null)
                {
                    return false;
                }
                int ret = fileSourceFilter.Load(this.clipFileName, null);
                if (ret != 0)
                {
                    return false;
                }

                IEnumPins emPins;
                ret = pSource.EnumPins(out emPins);
                // This buffer receives the count of pins that Next fetched.
                IntPtr fetched = Marshal.AllocCoTaskMem(4);
                IPin[] pins = new IPin[1];
                // Next returns 0 while it still fetches a pin. Each source output pin is rendered
                // in turn and released, then the enumerator and the fetched count.
                while (emPins.Next(1, pins, fetched) == 0)
                {
                    // Render connects each source output pin to whatever downstream filters the
                    // graph finds. Among these are the decoders and the renderer added above.
                    m_FilterGraphManager.Render(pins[0]);
                    Marshal.ReleaseComObject(pins[0]);
                }
                Marshal.ReleaseComObject(emPins);
                Marshal.FreeCoTaskMem(fetched);

                // 媒体控制、事件等接口
                this.m_MediaControl = (m_FilterGraphManager as IMediaControl);
                this.m_MediaEventEx = (m_FilterGraphManager as IMediaEventEx);
                this.m_MediaPosition = (m_FilterGraphManager as IMediaPosition);
                this.m_VideoWindow = (m_FilterGraphManager as IVideoWindow);
                // 音视频接口
                this.m_BasicVideo = (m_FilterGraphManager as IBasicVideo);
                this.m_BasicAudio = (m_FilterGraphManager as IBasicAudio);
                return true;
            }
            catch (Exception)
            {
                // The warning text comes from the main form's language table. With no main form
                // instance, the failure is silent and the method just returns false.
                if (MainForm.mainFormInstance != null)
                {
                    string v = MainForm.mainFormInstance.getLanguageString("msgBoxMissDirectshowFiltersDescription");
                    MessageBox.Show(this, v, "Warning", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
                return false;
            }
        }
        /// <summary>
        /// 调整视频窗口大小
        /// </summary>
        private void ResizePreviewVideoWindow()
        {
            if (null != m_VideoWindow)
            {
                // The video fills the main panel except for the control bar's height at the
                // bottom. For example, a 624x444 panel with a 39-pixel bar gives a 624x405 video
                // area.
                Rectangle rect = this.previewMainPanel.ClientRectangle;
                m_VideoWindow.SetWindowPosition(rect.Left, rect.Top, rect.Width, (rect.Height - this.previewCtrlBarPanel.ClientRectangle.Height));
            }
        }
      
        #endregion

        #region Controls about the panels in the Preview Form

        /// <summary>
        /// 播放暂停回调
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void playPausePreview_Click(object sender, EventArgs e)
        {
            playPauseButtonClick();
        }

        private void playPauseButtonClick()
        {
            if (null == m_MediaControl)
            {
                return;
            }

            // The toggle stops the timer while paused, so neither the progress bar nor the
            // auto-close check advances during a pause.
            switch (m_CurrentStatus)
            {
                case MediaStatus.PLAYING:
                    this.previewTimer.Stop();
                    m_MediaControl.Pause();
                    m_CurrentStatus = MediaStatus.PAUSED;
                    // After a pause the button shows the start image, and after resuming it shows
                    // the pause image.
                    this.playPausePreviewBtn.Image = Properties.Resources.Start_highlight;
                    break;
                case MediaStatus.PAUSED:
                    this.previewTimer.Start();
                    m_MediaControl.Run();
                    m_CurrentStatus = MediaStatus.PLAYING;
                    this.playPausePreviewBtn.Image = Properties.Resources.Pause_highlight;
                    break;
            }
        }
        /// <summary>
        /// 预览控制条定时回调
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void previewTimer_Tick(object sender, EventArgs e)
        {
            // 预览指定时长后自动关闭预览窗口
            if (null != m_MediaPosition)
            {
                double currentPosition = 0;
                // CurrentPosition is in seconds. Reaching clipLength closes the form, which is
                // what limits the preview to the previewable length.
                m_MediaPosition.get_CurrentPosition(out currentPosition);

                if(currentPosition >= this.clipLength)
                {
                    Close();
                    return;
                }
            }
                        
            // The label and bar move only while playing. The bar is capped at its maximum so that
            // adding to Value cannot go out of range.
            if (MediaStatus.PLAYING == m_CurrentStatus)
            {
                UpdatePreviewCtrlBar();

                if (this.previewProgressBar.Value < this.previewProgressBar.Maximum)
                {
                    this.previewProgressBar.Value += 1;
                }
            }
        }

        private void closePreviewManually_Click(object sender, EventArgs e)
        {
            closePreviewForm();            
        }

        /// <summary>
        /// 预览窗口关闭回调
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PreviewForm_Closed(object sender, FormClosedEventArgs e)
        {
            closePreviewForm();            
        }

        /// <summary>
        /// This is reached from the close button, Escape and the FormClosed event. It stops
        /// playback and the timer before releasing the graph, so no further tick or graph message
        /// uses a released interface.
        /// </summary>
        private void closePreviewForm()
        {
            if (null != m_MediaControl)
            {
                m_MediaControl.Stop();
            }
            m_CurrentStatus = MediaStatus.STOPPED;
            previewTimer.Stop();
            CloseDSCOMInterfaces();

            Close();
        }


        /// <summary>
        /// 预览视频全屏显示
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void fullscreenPreview_Click(object sender, EventArgs e)
        {
            // Fullscreen depends on the video window existing; without it the button does nothing.
            if (null == m_VideoWindow)
            {
                return;
            }

            if (null != m_VideoWindow)
            {
                if (false == isInFullScreenMode)
                {
                    // Entering fullscreen removes the border, maximizes the form and keeps it on
                    // top. The resulting size change calls ResizePreviewVideoWindow, so the video
                    // follows the form.
                    isInFullScreenMode = true;
                    this.fullscreenPreviewBtn.Image = Properties.Resources.ExitFullScreen;
                    this.FormBorderStyle = FormBorderStyle.None;
                    this.WindowState = FormWindowState.Maximized;
                    this.TopMost = true;
                }
                else
                {
                    // Leaving fullscreen restores the normal window state and turns off topmost.
                    // The border ends as FixedSingle, the same as PlayPreview sets.
                    isInFullScreenMode = false;
                    this.fullscreenPreviewBtn.Image = Properties.Resources.EnterFullScreen;
                    this.FormBorderStyle = FormBorderStyle.Sizable;
                    this.WindowState = FormWindowState.Normal ;
                    this.TopMost = false;
                    this.FormBorderStyle = FormBorderStyle.FixedSingle;
                }
            }
        }
        /// <summary>
        /// 预览窗口大小变更回调
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void previewForm_SizeChanged(object sender, EventArgs e)
        {
            ResizePreviewVideoWindow();
        }

        /// <summary>
        /// 更新预览控制条时间信息
        /// </summary>
        private void UpdatePreviewCtrlBar()
        {
            if (null != m_MediaPosition)
            {
                int totalLen = 0;
                int totHours = 0;
                int totMins = 0;
                int totSecs = 0;
                
                // Total and elapsed times are split the same way. For example, 3725 seconds gives
                // 1 hour, (3725 - 3600) / 60 = 2 minutes and 3725 - 3720 = 5 seconds, shown as
                // 01:02:05.
                totalLen = this.clipLength;
                totHours = totalLen / 3600;
                totMins = (totalLen - totHours * 3600) / 60;
                totSecs = totalLen - (totHours * 3600 + totMins * 60);

                double currentPosition = 0;
                m_MediaPosition.get_CurrentPosition(out currentPosition);
                // The position is truncated to whole seconds, so 12.9 seconds shows as 00:00:12.
                int current = (int)currentPosition;
                int hours = current / 3600;
                int mins = (current - hours * 3600) / 60;
                int secs = current - (hours * 3600 + mins * 60);
                this.previewElapsedTimeLabelBox.Text = string.Format("{0:D2}:{1:D2}:{2:D2}/{3:D2}:{4:D2}:{5:D2}", hours, mins, secs, totHours, totMins, totSecs);                
            }
            else
            {
                this.previewElapsedTimeLabelBox.Text = "00:00:00/00:00:00";
            }
        }

        /// <summary>
        /// 关闭所有COM接口
        /// </summary>
        private void CloseDSCOMInterfaces()
        {
            try
            {
                if (m_MediaControl != null)
                {
                    // Stopping comes first, then the notify window is cleared so the graph posts
                    // no more messages to this handle. The video window is hidden and detached
                    // from the panel before the graph itself is released.
                    m_MediaControl.Stop();
                    m_MediaControl = null;
                }
                m_CurrentStatus = MediaStatus.STOPPED;

                if (m_MediaEventEx != null)
                {
                    m_MediaEventEx.SetNotifyWindow(IntPtr.Zero, WM_GRAPHNOTIFY, IntPtr.Zero);
                    m_MediaEventEx = null;
                }

                if (m_VideoWindow != null)
                {
                    m_VideoWindow.put_Visible(OABool.False);
                    m_VideoWindow.put_Owner(IntPtr.Zero);
                    m_VideoWindow = null;
                }

                if (m_MediaPosition != null)
                {
                    // These fields are only dropped here, because they are the same object as the
                    // graph, whose wrapper is released below.
                    m_MediaPosition = null;
                }

                if (null != m_BasicVideo)
                {
                    m_BasicVideo = null;
                }

                if (null != m_BasicAudio)
                {
                    m_BasicAudio = null;
                }

                if (m_FilterGraphManager != null)
                {
                    Marshal.ReleaseComObject(m_FilterGraphManager); m_FilterGraphManager = null;
                }

                // After a clean teardown the status is INIT. If a call throws, the exception is
                // swallowed and the status stays at STOPPED.
                m_CurrentStatus = MediaStatus.INIT;
                GC.Collect();
           }
            catch (Exception)
            {
            }
        }

        private void PreviewForm_KeyUp(object sender, KeyEventArgs e)
        {
            // Space has the same effect as the play/pause button, and Escape has the same effect
            // as the close button.
            if (e.KeyCode == Keys.Space)
            {
                playPauseButtonClick();
            }
            else if (e.KeyCode == Keys.Escape)
            {
                closePreviewForm();
            }
        }

        #endregion

    }
}
