using System;
using System.Drawing;
using System.Windows.Forms;

namespace App.Search
{
    /// <summary>
    /// A label followed by a horizontal line to its right edge, drawn at mid height; without text
    /// the line runs the whole width.
    /// </summary>
    class LineLabel : Label
    {
        public Color LineColor { get; set; } = Color.Gray;
        public int LineThickness { get; set; } = 1;
        /// <summary>
        /// Gap between the text and the line.
        /// </summary>
        public int LinePad { get; set; } = 8;

        public LineLabel()
        {
            TextAlign = ContentAlignment.MiddleLeft;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            int start = string.IsNullOrEmpty(Text) ? 0 : TextRenderer.MeasureText(Text, Font).Width + LinePad;
            int top = Math.Max(0, (Height - LineThickness) / 2);
            using (SolidBrush brush = new SolidBrush(LineColor))
            {
                e.Graphics.FillRectangle(brush, start, top, Math.Max(0, Width - start), LineThickness);
            }
        }
    }
}
