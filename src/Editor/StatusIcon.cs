using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Editor
{
    /// <summary>
    /// A badge: the text on a filled rounded rectangle.
    /// </summary>
    class StatusIcon : Label
    {
        public Color FillColor { get; set; } = Color.LightGray;
        /// <summary>
        /// Corner radius as a share of the height: 0.5 gives round ends, 0 square corners.
        /// </summary>
        public float Radius { get; set; } = 0.5f;

        public StatusIcon()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer
                | ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor, true);
            BackColor = Color.Transparent;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            int diameter = (int)(Math.Min(Height, Width) * Radius * 2);
            using (SolidBrush brush = new SolidBrush(FillColor))
            {
                if (diameter < 2)
                {
                    e.Graphics.FillRectangle(brush, ClientRectangle);
                }
                else
                {
                    using (GraphicsPath path = new GraphicsPath())
                    {
                        Rectangle r = new Rectangle(0, 0, Width - 1, Height - 1);
                        path.AddArc(r.Left, r.Top, diameter, diameter, 180, 90);
                        path.AddArc(r.Right - diameter, r.Top, diameter, diameter, 270, 90);
                        path.AddArc(r.Right - diameter, r.Bottom - diameter, diameter, diameter, 0, 90);
                        path.AddArc(r.Left, r.Bottom - diameter, diameter, diameter, 90, 90);
                        path.CloseFigure();
                        e.Graphics.FillPath(brush, path);
                    }
                }
            }
            TextRenderer.DrawText(e.Graphics, Text, Font, ClientRectangle, ForeColor, FlagsOf(TextAlign) | TextFormatFlags.EndEllipsis);
        }

        private static TextFormatFlags FlagsOf(ContentAlignment alignment)
        {
            TextFormatFlags flags = TextFormatFlags.Left;
            if ((alignment & (ContentAlignment.TopCenter | ContentAlignment.MiddleCenter | ContentAlignment.BottomCenter)) != 0)
            {
                flags = TextFormatFlags.HorizontalCenter;
            }
            else if ((alignment & (ContentAlignment.TopRight | ContentAlignment.MiddleRight | ContentAlignment.BottomRight)) != 0)
            {
                flags = TextFormatFlags.Right;
            }
            if ((alignment & (ContentAlignment.MiddleLeft | ContentAlignment.MiddleCenter | ContentAlignment.MiddleRight)) != 0)
            {
                flags |= TextFormatFlags.VerticalCenter;
            }
            else if ((alignment & (ContentAlignment.BottomLeft | ContentAlignment.BottomCenter | ContentAlignment.BottomRight)) != 0)
            {
                flags |= TextFormatFlags.Bottom;
            }
            return flags;
        }
    }
}
