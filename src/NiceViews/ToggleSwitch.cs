using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Editor;

namespace NiceViews
{
    /// <summary>
    /// Check box drawn as an on/off switch: a pill-shaped track with a round thumb, at the right
    /// end when checked. The track shows ValueMember when checked and DisplayMember when not, on
    /// the side away from the thumb.
    /// </summary>
    internal class ToggleSwitch : CheckBox
    {
        public string ValueMember { get; set; }
        public string DisplayMember { get; set; }

        public ToggleSwitch()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer
                | ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor, true);
            BackColor = Color.Transparent;
            AutoSize = false;
            Cursor = Cursors.Hand;
        }

        protected override void OnCheckedChanged(EventArgs e)
        {
            Invalidate();
            base.OnCheckedChanged(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            base.OnPaintBackground(e);
            g.SmoothingMode = SmoothingMode.AntiAlias;

            Rectangle track = new Rectangle(0, 0, Width - 1, Height - 1);
            int d = track.Height;
            using (GraphicsPath path = CustomGraphics.RoundRectangle(track.X, track.Y, track.Width, track.Height, d / 2, d / 2))
            using (SolidBrush trackBrush = new SolidBrush(Checked ? ThemeColors.ActiveColor : ThemeColors.GridLineColor))
            {
                g.FillPath(trackBrush, path);
            }

            // The thumb is inset by a tenth of the height, at least 2 pixels.
            int inset = Math.Max(2, Height / 10);
            int thumb = d - 2 * inset;
            int thumbLeft = Checked ? track.Right - inset - thumb : track.Left + inset;
            using (SolidBrush thumbBrush = new SolidBrush(Color.White))
            {
                g.FillEllipse(thumbBrush, thumbLeft, track.Top + inset, thumb, thumb);
            }

            string caption = Checked ? ValueMember : DisplayMember;
            if (!string.IsNullOrEmpty(caption))
            {
                Rectangle textRect = Checked
                    ? new Rectangle(track.Left + inset, track.Top, thumbLeft - track.Left - inset, track.Height)
                    : new Rectangle(thumbLeft + thumb, track.Top, track.Right - inset - thumbLeft - thumb, track.Height);
                TextRenderer.DrawText(g, caption, Font, textRect, Checked ? Color.White : ThemeColors.DefaultTextColor,
                    TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis);
            }
        }
    }
}
