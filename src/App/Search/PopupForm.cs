using System.Drawing;
using System.Windows.Forms;

namespace App.Search
{
    /// <summary>
    /// A panel that floats over its parent, framed by a border of the given width and colour.
    /// </summary>
    class PopupForm : Panel
    {
        private int borderWidth = 1;
        private Color borderColor = Color.Gray;

        public PopupForm()
        {
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
        }

        public void SetBorderWidth(int value)
        {
            borderWidth = value;
            Invalidate();
        }

        public void SetBorderColor(Color value)
        {
            borderColor = value;
            Invalidate();
        }

        public void SetContentPadding(int value)
        {
            Padding = new Padding(value);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (borderWidth > 0)
            {
                using (Pen pen = new Pen(borderColor, borderWidth))
                {
                    pen.Alignment = System.Drawing.Drawing2D.PenAlignment.Inset;
                    e.Graphics.DrawRectangle(pen, 0, 0, Width - 1, Height - 1);
                }
            }
        }
    }
}
