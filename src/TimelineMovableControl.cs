/*
 * A small draggable marker for the timeline. Its position is PositionX, the X of its hotspot in
 * parent coordinates, clamped to MinX..MaxX. Mouse drags and arrow keys move the control, 10
 * pixels per key press with Shift held, and MovableDraggedEvent reports the clamped position only
 * when it changes. Painting draws a background strip and then one of three images, chosen by
 * enabled and hover state. Background erase is answered in WndProc so the system does not clear
 * the control before Paint.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace QuasaRix
{
    public partial class TimelineMovableControl : UserControl
    {
        /// <summary>
        /// The Windows erase-background message; WndProc returns 1 for it so the system erases
        /// nothing and Paint covers the area.
        /// </summary>
        public const int WM_ERASEBKGND = 20;
        /// <summary>
        /// The same resource TimelineBarControl tiles as its background, redrawn behind the marker
        /// images.
        /// </summary>
        Image TriangleBackground = QuasaRix.Properties.Resources.file_title_bg;

        private Image _NormalImage;
        private Image _HilightedImage;
        private Image _DisabledImage;
        private int _MinX;
        private int _MaxX;
        private int _HotspotX;
        /// <summary>
        /// MouseOnImage tracks hover for the choice of image; DragOnImage is true from MouseDown to
        /// MouseUp.
        /// </summary>
        private bool MouseOnImage;
        private bool DragOnImage;
        /// <summary>
        /// MousePosFixup is the X inside the control where a drag began; LastKnownPositionX is the
        /// last position sent through the event.
        /// </summary>
        private int MousePosFixup;
        private int LastKnownPositionX;
        
        /// <summary>
        /// Hides base.Enabled so that toggling it repaints at once and switches to or from
        /// DisabledImage. Code that holds the control as a plain Control bypasses this setter.
        /// </summary>
        public new bool Enabled
        {
            get { return base.Enabled; }
            set
            {
                base.Enabled = value;
                ForceRepaint();
            }
        }
        /// <summary>
        /// Setting any of the three images causes no repaint; the change shows on the next paint.
        /// </summary>
        public Image DisabledImage
        {
            get { return (_DisabledImage); }
            set { _DisabledImage = value; }
        }
        public Image NormalImage
        {
            get { return (_NormalImage); }
            set { _NormalImage = value; }
        }
        public Image HilightedImage
        {
            get { return (_HilightedImage); }
            set { _HilightedImage = value; }
        }
        /// <summary>
        /// Converts between the hotspot and Location. Example: MinX 0, MaxX 500, HotspotX 6, value
        /// 600: the value clamps to 500 and the control's left edge goes to 494.
        /// </summary>
        public int PositionX
        {
            get { return (Location.X + HotspotX); }
            set
            {
                if (value < MinX)
                {
                    value = MinX;
                }
                else if (value > MaxX)
                {
                    value = MaxX;
                }
                Location = new Point(value - HotspotX, Location.Y);
            }
        }
        public int MinX
        {
            get { return (_MinX); }
            // Assigning PositionX to itself re-applies the clamp, so the control moves inside a
            // new bound at once without raising the event.
            set { _MinX = value; PositionX = PositionX; }
        }
        public int MaxX
        {
            get { return (_MaxX); }
            set { _MaxX = value; PositionX = PositionX; }
        }
        public int HotspotX
        {
            get { return (_HotspotX); }
            // Changing the hotspot does not move the control, so PositionX shifts by the
            // difference.
            set { _HotspotX = value; }
        }
        /// <summary>
        /// Raised only from drags and key moves, through SetPosAndSendEvent; assigning PositionX
        /// directly does not raise it.
        /// </summary>
        public delegate void MovableDraggedEventHandler(int newPosition);
        public event MovableDraggedEventHandler MovableDraggedEvent;

        public TimelineMovableControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Left and Right, also with Shift, are claimed as input so KeyDown receives them instead
        /// of focus navigation. Up and Down are not claimed here.
        /// </summary>
        protected override bool IsInputKey(Keys keyData)
        {
            if ((keyData & ~Keys.Shift) == Keys.Left || (keyData & ~Keys.Shift) == Keys.Right)
            {
                return true;
            }
            return false;
        }

        protected override void WndProc(ref Message m)
        {
            if (m.Msg == WM_ERASEBKGND)
            {
                m.Result = (IntPtr)1; return;
            }
            base.WndProc(ref m);
        }

        /// <summary>
        /// The event and LastKnownPositionX get the position after clamping to MinX..MaxX, so a
        /// move past a bound reports the bound once.
        /// </summary>
        private void SetPosAndSendEvent(int pos)
        {
            PositionX = pos;
            // Example: with MaxX 500, a request for 520 reports 500, and a later request for 530
            // also clamps to 500 and reports nothing.
            pos = PositionX;
            if (pos != LastKnownPositionX)
            {
                LastKnownPositionX = pos;
                if (MovableDraggedEvent != null)
                {
                    MovableDraggedEvent(pos);
                }
            }
        }
        
        private void TimelineMovableControl_Paint(object sender, PaintEventArgs e)
        {
            Rectangle rcSource;
            // DrawImage takes the destination first, then the source: background rows starting at
            // the control's own Y are copied to the control's top-left corner.
            Rectangle rcbg = new Rectangle(0, Location.Y, TriangleBackground.Width, TriangleBackground.Height);
            rcSource = new Rectangle(0, 0, TriangleBackground.Width, TriangleBackground.Height);
            e.Graphics.DrawImage(TriangleBackground, rcSource, rcbg, GraphicsUnit.Pixel); //get rid of bg
            
            // When disabled without a DisabledImage, this falls through and draws HilightedImage,
            // because the hover test below also requires Enabled.
            if (!Enabled && DisabledImage != null)
            {
                e.Graphics.DrawImage(DisabledImage, 0, 0, DisabledImage.Width, DisabledImage.Height);
                return;
            }

            // Hover while enabled draws NormalImage, otherwise HilightedImage; both must be set
            // before the control first paints.
            if (MouseOnImage && Enabled)
            {
                e.Graphics.DrawImage(NormalImage, 0, 0, NormalImage.Width, NormalImage.Height);
            }
            else
            {
                e.Graphics.DrawImage(HilightedImage, 0, 0, HilightedImage.Width, HilightedImage.Height);
            }
        }

        private void ForceRepaint()
        {
            this.Invalidate();
            this.Update();
        }

        private void TimelineMovableControl_MouseEnter(object sender, EventArgs e)
        {
            // Hover is recorded only while enabled, but MouseLeave clears it either way.
            if (Enabled)
            {
                MouseOnImage = true;
                ForceRepaint();
            }
        }

        private void TimelineMovableControl_MouseLeave(object sender, EventArgs e)
        {
            MouseOnImage = false;
            ForceRepaint();
        }

        private void TimelineMovableControl_MouseDown(object sender, MouseEventArgs e)
        {
            if (Enabled)
            {
                // Capture keeps MouseMove and MouseUp arriving even when the pointer leaves this
                // small control during a drag.
                this.Capture = true;
                DragOnImage = true;
                MousePosFixup = e.X;
            }
        }

        private void TimelineMovableControl_MouseUp(object sender, MouseEventArgs e)
        {
            DragOnImage = false;
            this.Capture = false;
        }

        private void TimelineMovableControl_MouseMove(object sender, MouseEventArgs e)
        {
            if (DragOnImage)
            {
                // Keeps the grab point under the pointer. Example: Location.X 100, grabbed at X 4,
                // pointer now at X 9, HotspotX 6: the new position is 111 and the control moves 5
                // pixels right.
                SetPosAndSendEvent(Location.X + e.X - MousePosFixup + HotspotX);
            }
        }

        private void TimelineMovableControl_KeyDown(object sender, KeyEventArgs e)
        {
            // Left and Down step back, Right and Up step forward, by 1 or by 10 with Shift. The
            // repaint at the end runs for every key, handled or not.
            int nDelta = 1;

            if (e.Shift)
            {
                nDelta = 10;
            }

            if (e.KeyCode == Keys.Left ||
                e.KeyCode == Keys.Down)
            {
                SetPosAndSendEvent(PositionX - nDelta);
            }
            else if (e.KeyCode == Keys.Right ||
                e.KeyCode == Keys.Up)
            {
                SetPosAndSendEvent(PositionX + nDelta);
            }
            ForceRepaint();
        }
    }
}
