using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Editor;

namespace App.Search
{
    /// <summary>
    /// Numbered tile of a page strip. It shows its number in the middle, its label in the
    /// bottom-left corner while hints are shown, a dot in the top-right corner once complete and
    /// a bar along the bottom while answers are shown; the selected tile takes the highlight
    /// colour.
    /// </summary>
    internal class ChecklistItem : Control
    {
        private int number;
        private string label;
        private bool selected;
        private bool complete;
        private bool showHints;
        private bool showAnswers;
        private int cornerRadius;
        private Color fillColor = Color.WhiteSmoke;
        private Color borderColor = Color.LightGray;
        private Color highlightColor = Color.LightSteelBlue;
        private Font labelFont = AppFonts.TinyFont;

        public ChecklistItem()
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

        public int GetNumber()
        {
            return number;
        }

        public void SetLabel(string value)
        {
            label = value;
            Invalidate();
        }

        public void SetSelected(bool value)
        {
            selected = value;
            Invalidate();
        }

        public void SetComplete(bool value)
        {
            complete = value;
            Invalidate();
        }

        public bool IsComplete()
        {
            return complete;
        }

        public void SetShowHints(bool value)
        {
            showHints = value;
            Invalidate();
        }

        public void SetShowAnswers(bool value)
        {
            showAnswers = value;
            Invalidate();
        }

        public void SetCornerRadius(int value)
        {
            cornerRadius = value;
            Invalidate();
        }

        public void SetFillColor(Color value)
        {
            fillColor = value;
            Invalidate();
        }

        public void SetBorderColor(Color value)
        {
            borderColor = value;
            Invalidate();
        }

        public void SetHighlightColor(Color value)
        {
            highlightColor = value;
            Invalidate();
        }

        public void SetLabelFont(Font value)
        {
            labelFont = value;
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            Rectangle r = new Rectangle(0, 0, Width - 1, Height - 1);
            using (GraphicsPath path = CustomGraphics.RoundRectangle(r.X, r.Y, r.Width, r.Height, cornerRadius, cornerRadius))
            {
                using (SolidBrush fill = new SolidBrush(selected ? highlightColor : fillColor))
                using (Pen border = new Pen(borderColor))
                {
                    g.FillPath(fill, path);
                    g.DrawPath(border, path);
                }
            }

            TextRenderer.DrawText(g, number.ToString(), Font, r, ForeColor,
                TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine);

            int dot = Math.Max(4, Height / 8);
            if (complete)
            {
                using (SolidBrush brush = new SolidBrush(ThemeColors.ActiveColor))
                {
                    g.FillEllipse(brush, r.Right - dot - 3, r.Top + 3, dot, dot);
                }
            }
            if (showHints && !string.IsNullOrEmpty(label))
            {
                Rectangle labelRect = new Rectangle(r.Left + 3, r.Top, r.Width - 6, r.Height - 2);
                TextRenderer.DrawText(g, label, labelFont, labelRect, ForeColor,
                    TextFormatFlags.Left | TextFormatFlags.Bottom | TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis);
            }
            if (showAnswers)
            {
                using (SolidBrush brush = new SolidBrush(ForeColor))
                {
                    g.FillRectangle(brush, r.Left + cornerRadius, r.Bottom - 3, r.Width - 2 * cornerRadius, 2);
                }
            }
        }
    }
}
