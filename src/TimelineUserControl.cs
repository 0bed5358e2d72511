/*
 * Maps a duration in whole seconds onto a horizontal bar and places three draggable markers on it:
 * a start marker, an end marker and a playback thumb. Setting any seconds property clamps the
 * values and then converts seconds to pixels as barX + seconds * barWidth / MaxSeconds. Each drag
 * handler does the reverse: it turns the marker's pixel position back into seconds, keeps start
 * below end, and passes the new value to the shared MainForm instance. The start marker sits one
 * marker width left of its time point, and the thumb uses a 5-pixel shift, so both directions of
 * each conversion must use the same offset.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace QuasaRix
{
    public class TimelineUserControl : UserControl
    {
        /// <summary>
        /// Start of the cut range in seconds, kept below _EndSeconds by ConsistencyCheck and by the
        /// start drag handler.
        /// </summary>
        private int _StartSeconds;
        /// <summary>
        /// End of the cut range in seconds. ConsistencyCheck treats zero as unset and raises it to
        /// 1.
        /// </summary>
        private int _EndSeconds;
        /// <summary>
        /// Thumb time in seconds, clamped to MaxSeconds by UpdateControls and by the thumb drag
        /// handler.
        /// </summary>
        private int _CurrentSeconds;
        /// <summary>
        /// Total duration in seconds. When it is zero, markers are pinned to the bar edges so
        /// nothing divides by it.
        /// </summary>
        private int _MaxSeconds;

        private System.ComponentModel.IContainer components = null;
        private TimelineBarControl timelineBarControl;
        private System.Windows.Forms.Label labelDuration;
        private TimelineMovableControl timelineMovableControlThumbnail;
        private TimelineMovableControl timelineMovableControlStart;
        private TimelineMovableControl timelineMovableControlEnd;

        public TimelineUserControl()
        {
            InitializeComponent();

            _StartSeconds = 0;
            _EndSeconds = 0;
            _CurrentSeconds = 0;

            // Replaces the designer values 100 and 300 with 0 and the bar's pixel width.
            timelineBarControl.StartPosition = 0;
            timelineBarControl.EndPosition = getBarWidth();
        }

        public int StartSeconds 
        {
            get { return _StartSeconds; }
            set 
            {
                // The setter stores the raw value and UpdateControls may then clamp it, so the
                // getter can return something else. With Max 60 and End 50, setting Start to 55
                // leaves it at 49.
                _StartSeconds = value;
                UpdateControls();
            }
        }

        public int EndSeconds 
        {
            get { return _EndSeconds; }
            set 
            {
                // With Max 60, setting End to 90 passes ConsistencyCheck, and UpdateBarPosition
                // then lowers it to 60.
                _EndSeconds = value;
                UpdateControls();
            }
        }

        public int CurrentSeconds 
        {
            get { return _CurrentSeconds; }
            set 
            {
                // The label is refreshed after UpdateControls clamps the value, so it never
                // shows a time beyond MaxSeconds.
                _CurrentSeconds = value;

                UpdateControls();

                UpdateDurationLabel();

            }
        }

        public int MaxSeconds 
        {
            get { return _MaxSeconds; }
            set 
            {
                // The label is refreshed here as well because it shows the maximum.
                _MaxSeconds = value;
                UpdateControls();
                UpdateDurationLabel();
            }
        }

        /// <summary>
        /// Ensures Start &lt; End. End is raised from 0 to 1 first, so a fresh control with both
        /// values at zero ends up with Start 0 and End 1.
        /// </summary>
        private void ConsistencyCheck()
        {
            if (_EndSeconds == 0)
            {
                _EndSeconds = 1;
            }
            if (_StartSeconds >= _EndSeconds) 
            {
                _StartSeconds = _EndSeconds -1;
            }

        }


        /// <summary>
        /// Positions only the start and end markers; UpdateControls handles the thumb.
        /// </summary>
        private void UpdateBarPosition() 
        {
            int barBeginPosX = getBarPosX();  
            int barWidth = getBarWidth();  
            
            this.ConsistencyCheck();

            // These clamps run after ConsistencyCheck, so values above MaxSeconds are lowered
            // here.
            if (_StartSeconds > MaxSeconds)
            {
                _StartSeconds = MaxSeconds;
            }

            if (_EndSeconds > MaxSeconds)
            {
                _EndSeconds = MaxSeconds;
            }


            int startMarkerNewPosition;
            int endMarkerNewPosition;
            // A zero maximum pins both markers to the bar ends instead of dividing by zero.
            if (MaxSeconds == 0)
            {
                startMarkerNewPosition = barBeginPosX;
                endMarkerNewPosition = barBeginPosX + barWidth;
            }
            else
            {
                // Multiplying before dividing keeps pixel precision in integer math. With bar X 7,
                // width 348, Max 100 and Start 25, the start point is 7 + 8700/100 = 94.
                startMarkerNewPosition = barBeginPosX + (_StartSeconds * barWidth / MaxSeconds);
                endMarkerNewPosition = barBeginPosX + (_EndSeconds * barWidth / MaxSeconds);
            }


            // The start marker's right edge sits on the start point, so its PositionX is that
            // point minus its width. Its MaxX stops it one width before the end point.
            timelineMovableControlStart.MinX = barBeginPosX - timelineMovableControlStart.Width;  
            timelineMovableControlStart.MaxX = endMarkerNewPosition - timelineMovableControlStart.Width;  
            timelineMovableControlStart.PositionX = startMarkerNewPosition - timelineMovableControlStart.Width;  

            // The end marker's left edge sits on the end point. It is confined between the start
            // point and the bar's right end.
            timelineMovableControlEnd.MinX = startMarkerNewPosition; 
            timelineMovableControlEnd.MaxX = barBeginPosX + barWidth;  
            timelineMovableControlEnd.PositionX = endMarkerNewPosition;
        }

        public void hideStartAndEndMovebleControl() 
        {
            timelineMovableControlStart.Visible = false;
            timelineMovableControlEnd.Visible = false;
        }
        /// <summary>
        /// Runs ConsistencyCheck, repositions the range markers, and then clamps and places the
        /// thumb. With bar X 7 the thumb origin is 2, so Max 100, Current 50 and width 348 put the
        /// thumb at 2 + 174 = 176.
        /// </summary>
        public void UpdateControls()
        {
            // The thumb uses a 5-pixel shift left of the bar's origin; the thumb's drag handler
            // must use the same shift, or a position read back after a drag drifts by 5 px.
            int barBeginPosX = getBarPosX() - 5;  
            int barWidth = getBarWidth();  
              
            this.ConsistencyCheck();
            this.UpdateBarPosition();

            if (_CurrentSeconds > MaxSeconds) 
            {
                _CurrentSeconds = MaxSeconds;
            }

            int thumbNewPosition;
            // As for the range markers, a zero maximum puts the thumb at the origin.
            if (MaxSeconds == 0)
            {
                thumbNewPosition = barBeginPosX;
            }
            else 
            {
                thumbNewPosition = barBeginPosX + (_CurrentSeconds * barWidth / MaxSeconds);
            }

            // The thumb can travel the full bar width from the shifted origin.
            timelineMovableControlThumbnail.MinX = barBeginPosX; 
            timelineMovableControlThumbnail.MaxX = barBeginPosX + barWidth;  
            timelineMovableControlThumbnail.PositionX = thumbNewPosition;  
        }

        /// <summary>
        /// Bar position in this control's coordinates; every pixel/second conversion measures from
        /// it.
        /// </summary>
        public int getBarPosX()
        {
            return timelineBarControl.Location.X;
        }

        public int getBarWidth()
        {
            return timelineBarControl.Width;
        }

        /// <summary>
        /// Reads the marker's PositionX rather than newPosition, and inverts UpdateControls'
        /// mapping.
        /// </summary>
        private void timelineMovableControlThumbnail_MovableDraggedEvent(int newPosition)
        {
            int barBeginPosX = getBarPosX() - 5;  
            int barWidth = getBarWidth();   
                  
            // PositionX 176, origin 2, Max 100 and width 348 give 174 * 100 / 348 = 50 seconds.
            _CurrentSeconds = (timelineMovableControlThumbnail.PositionX - barBeginPosX) * MaxSeconds / barWidth;

            if (_CurrentSeconds > MaxSeconds) 
            {
                _CurrentSeconds = MaxSeconds;
            }

            UpdateDurationLabel();

            // Repaints the invalidated areas now, before previewJob runs.
            this.Update();

            // Nothing is forwarded while no MainForm instance is set; the value is still kept
            // locally.
            if (MainForm.mainFormInstance != null)
            {
                MainForm.mainFormInstance.thumbnailTimeSecs = _CurrentSeconds;
                MainForm.mainFormInstance.previewJob();


            }
            
        }

        /// <summary>
        /// Shows "current/maximum", with both values formatted by MainForm.DurationToPretty.
        /// </summary>
        private void UpdateDurationLabel()
        {
            string currentPrettyString = MainForm.DurationToPretty(_CurrentSeconds);
            string maximumPrettyString = MainForm.DurationToPretty(_MaxSeconds);

            labelDuration.Text = String.Format("{0}/{1}", currentPrettyString, maximumPrettyString);
        }

        /// <summary>
        /// Adds the marker width back because the start point is the marker's right edge. PositionX
        /// 85, width 9, bar X 7, Max 100 and width 348 give 87 * 100 / 348 = 25 seconds.
        /// </summary>
        private void timelineMovableControlStart_MovableDraggedEvent(int newPosition)
        {
            int barBeginPosX = getBarPosX();
            int barWidth = getBarWidth();   

            // Narrows the end marker's lower limit straight away. UpdateBarPosition below
            // recomputes both markers' limits from the resulting seconds.
            this.timelineMovableControlEnd.MinX = this.timelineMovableControlStart.PositionX;
            _StartSeconds = (timelineMovableControlStart.PositionX + timelineMovableControlStart.Width - barBeginPosX) * MaxSeconds / barWidth;

            // Keeps the range at least one second long.
            if (_StartSeconds >= _EndSeconds)
            {
                _StartSeconds = _EndSeconds - 1;
            }

            // Snaps the markers to the pixels of the whole-second values and applies the
            // MaxSeconds clamps.
            this.UpdateBarPosition();

            if (MainForm.mainFormInstance != null)
            {
                MainForm.mainFormInstance.updateCutDurationStartTime(_StartSeconds);
            }

            this.Update();        
        }

        /// <summary>
        /// No width correction is needed because the end marker's left edge is the end point.
        /// PositionX 268 gives (268 - 7) * 100 / 348 = 75 seconds.
        /// </summary>
        private void timelineMovableControlEnd_MovableDraggedEvent(int newPosition)
        {
            int barBeginPosX = getBarPosX();
            int barWidth = getBarWidth();   
            
            this.timelineMovableControlStart.MaxX = this.timelineMovableControlEnd.PositionX;
            _EndSeconds = (timelineMovableControlEnd.PositionX - barBeginPosX) * MaxSeconds / barWidth;

            // Keeps end at least one second past start.
            if (_EndSeconds <= _StartSeconds)
            {
                _EndSeconds = _StartSeconds + 1;
            }

            this.UpdateBarPosition();
             
            if (MainForm.mainFormInstance != null)
            {
                MainForm.mainFormInstance.updateCutDurationEndTime(_EndSeconds);
            }
            
            this.Update();        
        }

        /// <summary>
        /// The designer starts both range markers hidden; they are always shown or hidden together.
        /// </summary>
        public void showStartAndEndPositioin(bool isShow) 
        {
            timelineMovableControlStart.Visible = isShow;
            timelineMovableControlEnd.Visible = isShow;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: a 348-pixel bar at (7,0), three 9 by 14 markers, and a right-aligned
        /// duration label.
        /// </summary>
        private void InitializeComponent()
        {
            this.labelDuration = new System.Windows.Forms.Label();
            this.timelineMovableControlEnd = new TimelineMovableControl();
            this.timelineMovableControlStart = new TimelineMovableControl();
            this.timelineMovableControlThumbnail = new TimelineMovableControl();
            this.timelineBarControl = new TimelineBarControl();
            this.SuspendLayout();
            // 
            // labelDuration
            // 
            this.labelDuration.Anchor = System.Windows.Forms.AnchorStyles.Bottom
                                        | System.Windows.Forms.AnchorStyles.Left
                                        | System.Windows.Forms.AnchorStyles.Right;
            this.labelDuration.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.labelDuration.Location = new System.Drawing.Point(228, 14);
            this.labelDuration.Name = "labelDuration";
            this.labelDuration.Size = new System.Drawing.Size(131, 19);
            this.labelDuration.TabIndex = 1;
            this.labelDuration.Text = "00:00:00/01:59:59";
            this.labelDuration.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // timelineMovableControlEnd
            // 
            this.timelineMovableControlEnd.Anchor = System.Windows.Forms.AnchorStyles.Top
                                                    | System.Windows.Forms.AnchorStyles.Right;
            this.timelineMovableControlEnd.BackColor = System.Drawing.Color.FromArgb(66, 77, 86);
            this.timelineMovableControlEnd.DisabledImage = QuasaRix.Properties.Resources.rh_marker_gray;
            this.timelineMovableControlEnd.HilightedImage = QuasaRix.Properties.Resources.rh_marker_over;
            this.timelineMovableControlEnd.HotspotX = 0;
            this.timelineMovableControlEnd.Location = new System.Drawing.Point(0, 9);
            this.timelineMovableControlEnd.MaxX = 0;
            this.timelineMovableControlEnd.MinX = 0;
            this.timelineMovableControlEnd.Name = "timelineMovableControlEnd";
            this.timelineMovableControlEnd.NormalImage = QuasaRix.Properties.Resources.rh_marker_norm;
            this.timelineMovableControlEnd.PositionX = 0;
            this.timelineMovableControlEnd.Size = new System.Drawing.Size(9, 14);
            this.timelineMovableControlEnd.TabIndex = 4;
            this.timelineMovableControlEnd.Visible = false;
            this.timelineMovableControlEnd.MovableDraggedEvent += new TimelineMovableControl.MovableDraggedEventHandler(this.timelineMovableControlEnd_MovableDraggedEvent);
            // 
            // timelineMovableControlStart
            // 
            this.timelineMovableControlStart.DisabledImage = QuasaRix.Properties.Resources.lh_marker_gray;
            this.timelineMovableControlStart.HilightedImage = QuasaRix.Properties.Resources.lh_marker_over;
            this.timelineMovableControlStart.HotspotX = 0;
            this.timelineMovableControlStart.Location = new System.Drawing.Point(0, 9);
            this.timelineMovableControlStart.MaxX = 0;
            this.timelineMovableControlStart.MinX = 0;
            this.timelineMovableControlStart.Name = "timelineMovableControlStart";
            this.timelineMovableControlStart.NormalImage = QuasaRix.Properties.Resources.lh_marker_norm;
            this.timelineMovableControlStart.PositionX = 0;
            this.timelineMovableControlStart.Size = new System.Drawing.Size(9, 14);
            this.timelineMovableControlStart.TabIndex = 3;
            this.timelineMovableControlStart.Visible = false;
            this.timelineMovableControlStart.MovableDraggedEvent += new TimelineMovableControl.MovableDraggedEventHandler(this.timelineMovableControlStart_MovableDraggedEvent);
            // 
            // timelineMovableControlThumbnail
            // 
            this.timelineMovableControlThumbnail.DisabledImage = QuasaRix.Properties.Resources.postthumb_gray;
            this.timelineMovableControlThumbnail.HilightedImage = QuasaRix.Properties.Resources.postthumb_over;
            this.timelineMovableControlThumbnail.HotspotX = 0;
            this.timelineMovableControlThumbnail.Location = new System.Drawing.Point(0, -1);
            this.timelineMovableControlThumbnail.MaxX = 0;
            this.timelineMovableControlThumbnail.MinX = 0;
            this.timelineMovableControlThumbnail.Name = "timelineMovableControlThumbnail";
            this.timelineMovableControlThumbnail.NormalImage = QuasaRix.Properties.Resources.postthumb_norm;
            this.timelineMovableControlThumbnail.PositionX = 0;
            this.timelineMovableControlThumbnail.Size = new System.Drawing.Size(9, 14);
            this.timelineMovableControlThumbnail.TabIndex = 2;
            this.timelineMovableControlThumbnail.MovableDraggedEvent += new TimelineMovableControl.MovableDraggedEventHandler(this.timelineMovableControlThumbnail_MovableDraggedEvent);
            // 
            // timelineBarControl
            // 
            this.timelineBarControl.Anchor = System.Windows.Forms.AnchorStyles.Top
                                             | System.Windows.Forms.AnchorStyles.Left
                                             | System.Windows.Forms.AnchorStyles.Right;
            this.timelineBarControl.BackColor = System.Drawing.Color.Transparent;
            this.timelineBarControl.EndPosition = 300;
            this.timelineBarControl.Location = new System.Drawing.Point(7, 0);
            this.timelineBarControl.Name = "timelineBarControl";
            this.timelineBarControl.Size = new System.Drawing.Size(348, 10);
            this.timelineBarControl.StartPosition = 100;
            this.timelineBarControl.TabIndex = 0;
            // 
            // TimelineUserControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(66, 77, 86);
            this.Controls.Add(this.timelineMovableControlEnd);
            this.Controls.Add(this.timelineMovableControlStart);
            this.Controls.Add(this.timelineMovableControlThumbnail);
            this.Controls.Add(this.labelDuration);
            this.Controls.Add(this.timelineBarControl);
            this.Name = "TimelineUserControl";
            this.Size = new System.Drawing.Size(362, 35);
            this.ResumeLayout(false);
        }
    }
}
