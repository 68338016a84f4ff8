using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace NiceViews
{
    /// <summary>
    /// Button painted as a filled rounded rectangle. The image is fitted into the height less
    /// ImagePad on each side and placed by ImageAlign; the text is placed by TextAlign, either in
    /// the whole button or, with AnchorTextToImage, in the space right of the image.
    /// </summary>
    internal class RoundButton : Button
    {
        private bool hover;
        private bool pressed;

        public int Radius { get; set; } = 8;
        public Color FillColor { get; set; } = Color.SteelBlue;
        public int ImagePad { get; set; }
        public int TextPad { get; set; }
        public bool AnchorTextToImage { get; set; }

        public RoundButton()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer
                | ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor, true);
            BackColor = Color.Transparent;
            FlatStyle = FlatStyle.Flat;
            FlatAppearance.BorderSize = 0;
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            hover = true;
            Invalidate();
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            hover = false;
            pressed = false;
            Invalidate();
            base.OnMouseLeave(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            pressed = true;
            Invalidate();
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            pressed = false;
            Invalidate();
            base.OnMouseUp(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            base.OnPaintBackground(e);
            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.InterpolationMode = InterpolationMode.HighQualityBicubic;

            Color fill = FillColor;
            if (!Enabled)
            {
                fill = ControlPaint.Light(FillColor, 0.6f);
            }
            else if (pressed)
            {
                fill = ControlPaint.Dark(FillColor, 0.1f);
            }
            else if (hover)
            {
                fill = ControlPaint.Light(FillColor, 0.2f);
            }
            using (GraphicsPath path = CustomGraphics.RoundRectangle(0, 0, Width - 1, Height - 1, Radius, Radius))
            using (SolidBrush brush = new SolidBrush(fill))
            {
                g.FillPath(brush, path);
            }

            Rectangle textArea = new Rectangle(TextPad, 0, Math.Max(0, Width - 2 * TextPad), Height);
            if (Image != null)
            {
                int side = Math.Max(1, Height - 2 * ImagePad);
                int w = Math.Max(1, Image.Width * side / Math.Max(1, Image.Height));
                Rectangle area = new Rectangle(ImagePad, ImagePad, Math.Max(0, Width - 2 * ImagePad), side);
                int x;
                switch (ImageAlign)
                {
                    case ContentAlignment.TopCenter:
                    case ContentAlignment.MiddleCenter:
                    case ContentAlignment.BottomCenter:
                        x = area.Left + (area.Width - w) / 2;
                        break;
                    case ContentAlignment.TopRight:
                    case ContentAlignment.MiddleRight:
                    case ContentAlignment.BottomRight:
                        x = area.Right - w;
                        break;
                    default:
                        x = area.Left;
                        break;
                }
                Rectangle imageRect = new Rectangle(x, area.Top, w, side);
                g.DrawImage(Image, imageRect);
                if (AnchorTextToImage)
                {
                    int textLeft = imageRect.Right + TextPad;
                    textArea = new Rectangle(textLeft, 0, Math.Max(0, Width - textLeft - TextPad), Height);
                }
            }

            if (!string.IsNullOrEmpty(Text))
            {
                Color textColor = Enabled ? ForeColor : ControlPaint.Light(ForeColor, 0.6f);
                TextRenderer.DrawText(g, Text, Font, textArea, textColor, TextFlags(TextAlign));
            }
        }

        private static TextFormatFlags TextFlags(ContentAlignment align)
        {
            TextFormatFlags flags = TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis;
            switch (align)
            {
                case ContentAlignment.TopLeft: return flags | TextFormatFlags.Top | TextFormatFlags.Left;
                case ContentAlignment.TopCenter: return flags | TextFormatFlags.Top | TextFormatFlags.HorizontalCenter;
                case ContentAlignment.TopRight: return flags | TextFormatFlags.Top | TextFormatFlags.Right;
                case ContentAlignment.MiddleLeft: return flags | TextFormatFlags.VerticalCenter | TextFormatFlags.Left;
                case ContentAlignment.MiddleRight: return flags | TextFormatFlags.VerticalCenter | TextFormatFlags.Right;
                case ContentAlignment.BottomLeft: return flags | TextFormatFlags.Bottom | TextFormatFlags.Left;
                case ContentAlignment.BottomCenter: return flags | TextFormatFlags.Bottom | TextFormatFlags.HorizontalCenter;
                case ContentAlignment.BottomRight: return flags | TextFormatFlags.Bottom | TextFormatFlags.Right;
                default: return flags | TextFormatFlags.VerticalCenter | TextFormatFlags.HorizontalCenter;
            }
        }
    }
}
