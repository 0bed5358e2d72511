/*
 * Draws a horizontal timeline bar from bitmap resources: a tiled background, a track with left and
 * right end caps, and a lime fill between StartPosition and EndPosition. Setting either position
 * invalidates the control and repaints it at once. The control draws everything itself,
 * double-buffered, and the Opaque style stops the system from erasing it first, so DrawBackground
 * has to cover the whole client area.
 */
using System.Drawing;
using System.Windows.Forms;

namespace QuasaRix
{
    public partial class TimelineBarControl : UserControl
    {
        Image BackgroundBody = QuasaRix.Properties.Resources.file_title_bg;
        Image BarHead = QuasaRix.Properties.Resources.progress_bg_lh_endcap;
        Image BarBody = QuasaRix.Properties.Resources.progress_bg_chunk;
        Image BarTail = QuasaRix.Properties.Resources.progress_bg_rh_endcap;
        Image BarBodyFilled = QuasaRix.Properties.Resources.progress_lime_chunk;

        public Rectangle ThumbRect = new Rectangle();
        public int StartPosition
        {
            get { return (_StartPosition); }
            set { _StartPosition = value; ForceRepaint(); }
        }
        public int EndPosition
        {
            get { return (_EndPosition); }
            set { _EndPosition = value; ForceRepaint(); }
        }
        private int _StartPosition = 100;
        private int _EndPosition = 300;

        public TimelineBarControl()
        {
            this.SetStyle(ControlStyles.UserPaint | ControlStyles.Opaque | ControlStyles.AllPaintingInWmPaint |
                ControlStyles.OptimizedDoubleBuffer, true);

            InitializeComponent();

            ForceRepaint();
        }

        /// <summary>
        /// Draws the head at the left edge, then the body in slices up to one body-width wide, then
        /// the tail flush with the right edge. Body slices copy from the body image starting at row
        /// ySourceOrigin. Example: a rectangle 100 wide with head and tail 5 wide and body 40: the
        /// head is drawn at 0, slices of 40, 40 and 10, and the tail at 95.
        /// </summary>
        private void DrawTiled(Graphics g, Rectangle rc,
            Image _head, Image _body, Image _tail, int ySourceOrigin)
        {
            int i = rc.Left, top = rc.Top,
                iend = rc.Right, bottom = rc.Bottom;

            // A zero-width or inverted rectangle draws nothing.
            if (iend <= i)
            {
                return;
            }

            if (_head != null)
            {
                g.DrawImage(_head, i, top, _head.Width, _head.Height);
                i += _head.Width;
            }

            // Reserving the tail's width before the loop keeps body slices from running under the
            // tail.
            if (_tail != null)
            {
                iend -= _tail.Width;
            }

            while (i < iend)
            {
                int width = iend - i;
                // The last slice is cut to the remaining width and copied from the body's left
                // edge, not stretched.
                if (width > _body.Width)
                {
                    width = _body.Width;
                }

                g.DrawImage(_body,
                    new Rectangle(i, top, width, _body.Height),
                    new Rectangle(0, ySourceOrigin, width, _body.Height),
                    GraphicsUnit.Pixel);

                i += width;
            }

            if (_tail != null)
            {
                g.DrawImage(_tail, iend, top, _tail.Width, _tail.Height);
            }
        }

        private void DrawBackground(Graphics g)
        {
            DrawTiled(g, this.ClientRectangle, null, BackgroundBody, null, 10);
        }

        private void DrawBar(Graphics g)
        {
            // The track is inset 2 pixels on every side. The fill begins after the head cap, so
            // with the defaults and a head 5 wide it spans x 107 to 307. If EndPosition is not
            // greater than StartPosition, the fill's width is zero or negative and DrawTiled skips
            // it.
            Rectangle rc = new Rectangle(2, 2, this.ClientRectangle.Width - 4, this.ClientRectangle.Height - 4);
            Rectangle rc2 = new Rectangle(2 + BarHead.Width + StartPosition, 2, EndPosition - StartPosition, this.ClientRectangle.Height - 4);
            DrawTiled(g, rc, BarHead, BarBody, BarTail, 0);
            DrawTiled(g, rc2, null, BarBodyFilled, null, 0);
        }

        private void TimelineBarControl_Paint(object sender, PaintEventArgs e)
        {
            // The background goes first so the bar lands on top; with Opaque set, nothing else
            // clears the control.
            DrawBackground(e.Graphics);
            DrawBar(e.Graphics);
        }

        private void ForceRepaint()
        {
            this.Invalidate();
            // Update runs the pending paint now instead of waiting for the message queue.
            this.Update();
        }
    }
}
