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
            int radius = (int)(Math.Min(Height, Width) * Radius);
            using (SolidBrush brush = new SolidBrush(FillColor))
            {
                if (radius < 1)
                {
                    e.Graphics.FillRectangle(brush, ClientRectangle);
                }
                else
                {
                    using (GraphicsPath path = CustomGraphics.RoundRectangle(0, 0, Width - 1, Height - 1, radius, radius))
                    {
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
