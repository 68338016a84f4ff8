using System.Drawing;
using System.Windows.Forms;

namespace App.Search
{
    /// <summary>
    /// A boxed, centred text. The text is drawn in the family of Font at FontSize percent of the
    /// control height; the border takes FocusBorderColor while the box has the focus.
    /// </summary>
    class TextLabel : Control
    {
        public Color TextColor { get; set; } = Color.Black;
        public Color BackgroundColor { get; set; } = Color.White;
        public Color BorderColor { get; set; } = Color.Gray;
        public Color FocusBorderColor { get; set; } = Color.Black;
        public int FontSize { get; set; } = 40;
        public int BorderThickness { get; set; } = 1;

        public TextLabel()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer
                | ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
        }

        public void SetText(string text)
        {
            Text = text;
            Invalidate();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            Focus();
            base.OnMouseDown(e);
        }

        protected override void OnGotFocus(System.EventArgs e)
        {
            Invalidate();
            base.OnGotFocus(e);
        }

        protected override void OnLostFocus(System.EventArgs e)
        {
            Invalidate();
            base.OnLostFocus(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.Clear(BackgroundColor);
            if (BorderThickness > 0)
            {
                using (Pen pen = new Pen(Focused ? FocusBorderColor : BorderColor, BorderThickness))
                {
                    pen.Alignment = System.Drawing.Drawing2D.PenAlignment.Inset;
                    e.Graphics.DrawRectangle(pen, 0, 0, Width - 1, Height - 1);
                }
            }
            float size = System.Math.Max(1f, Height * FontSize / 100f);
            using (Font font = new Font(Font.FontFamily, size, Font.Style, GraphicsUnit.Pixel))
            {
                TextRenderer.DrawText(e.Graphics, Text, font, ClientRectangle, TextColor,
                    TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
            }
        }
    }
}
