using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace NiceViews
{
    /// <summary>
    /// Round chip showing a number that is checked or not; a click flips the state before the
    /// Click handlers run. Checked: filled with the back colour, number in the fore colour.
    /// Unchecked: outlined in the border colour, filled with the hover colour under the mouse.
    /// </summary>
    internal class CounterChip : Control
    {
        private int number;
        private bool isChecked;
        private bool hover;
        private Color backColor = Color.SteelBlue;
        private Color foreColor = Color.White;
        private Color borderColor = Color.SteelBlue;
        private Color hoverColor = Color.LightSteelBlue;

        public CounterChip()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer
                | ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor, true);
            BackColor = Color.Transparent;
        }

        public void SetNumber(int value)
        {
            number = value;
            Invalidate();
        }

        public void SetChecked(bool value)
        {
            isChecked = value;
            Invalidate();
        }

        public bool IsChecked()
        {
            return isChecked;
        }

        public void SetBackColor(Color value)
        {
            backColor = value;
            Invalidate();
        }

        public void SetForeColor(Color value)
        {
            foreColor = value;
            Invalidate();
        }

        public void SetBorderColor(Color value)
        {
            borderColor = value;
            Invalidate();
        }

        public void SetHoverColor(Color value)
        {
            hoverColor = value;
            Invalidate();
        }

        protected override void OnClick(EventArgs e)
        {
            isChecked = !isChecked;
            Invalidate();
            base.OnClick(e);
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
            Invalidate();
            base.OnMouseLeave(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            int side = Math.Min(Width, Height) - 2;
            Rectangle circle = new Rectangle((Width - side) / 2, (Height - side) / 2, side, side);
            Color textColor;
            if (isChecked)
            {
                using (SolidBrush brush = new SolidBrush(backColor))
                {
                    g.FillEllipse(brush, circle);
                }
                textColor = foreColor;
            }
            else
            {
                if (hover)
                {
                    using (SolidBrush brush = new SolidBrush(hoverColor))
                    {
                        g.FillEllipse(brush, circle);
                    }
                }
                using (Pen pen = new Pen(borderColor, 1.5f))
                {
                    g.DrawEllipse(pen, circle);
                }
                textColor = borderColor;
            }
            TextRenderer.DrawText(g, number.ToString(), Font, circle, textColor,
                TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine);
        }
    }
}
