// Replacement for Ionic.WinForms.RichTextBoxEx: a RichTextBox with a strip of line numbers on its left; not the original control.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Ionic.WinForms
{
    public class RichTextBoxEx : RichTextBox
    {
        private readonly NumberStrip strip;
        private bool showLineNumbers;
        private Font numberFont;
        private Color numberColor = Color.DimGray;
        private Color numberBackground1 = Color.WhiteSmoke;
        private Color numberBackground2 = Color.Gainsboro;
        private int numberBorderThickness = 1;
        private int numberPadding = 4;

        public RichTextBoxEx()
        {
            strip = new NumberStrip(this) { Dock = DockStyle.Left, Visible = false };
            Controls.Add(strip);
        }

        public bool ShowLineNumbers
        {
            get { return showLineNumbers; }
            set { showLineNumbers = value; UpdateStrip(); }
        }

        public Font NumberFont
        {
            get { return numberFont ?? Font; }
            set { numberFont = value; UpdateStrip(); }
        }

        public Color NumberColor
        {
            get { return numberColor; }
            set { numberColor = value; strip.Invalidate(); }
        }

        /// <summary>Colour at the top of the strip's background; it fades into NumberBackground2.</summary>
        public Color NumberBackground1
        {
            get { return numberBackground1; }
            set { numberBackground1 = value; strip.Invalidate(); }
        }

        public Color NumberBackground2
        {
            get { return numberBackground2; }
            set { numberBackground2 = value; strip.Invalidate(); }
        }

        /// <summary>Width of the line between the numbers and the text; 0 draws none.</summary>
        public int NumberBorderThickness
        {
            get { return numberBorderThickness; }
            set { numberBorderThickness = value; UpdateStrip(); }
        }

        /// <summary>Space on each side of the numbers.</summary>
        public int NumberPadding
        {
            get { return numberPadding; }
            set { numberPadding = value; UpdateStrip(); }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            UpdateStrip();
        }

        protected override void OnVScroll(EventArgs e)
        {
            base.OnVScroll(e);
            strip.Invalidate();
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            UpdateStrip();
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            SetLeftMargin(strip.Visible ? strip.Width : 0);
        }

        /// <summary>Sizes the strip to the widest number and moves the text clear of it.</summary>
        private void UpdateStrip()
        {
            int lines = 1;
            foreach (char c in Text)
            {
                if (c == '\n')
                    lines++;
            }
            int digits = Math.Max(2, lines.ToString().Length);
            int width = TextRenderer.MeasureText(new string('9', digits), NumberFont).Width + numberPadding * 2 + numberBorderThickness;
            strip.Width = width;
            strip.Visible = showLineNumbers;
            SetLeftMargin(showLineNumbers ? width : 0);
            strip.Invalidate();
        }

        [DllImport("user32.dll")]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        private const int EM_SETMARGINS = 0xD3;
        private const int EC_LEFTMARGIN = 0x1;

        /// <summary>
        /// RichTextBox has no left margin of its own: Windows takes EM_SETMARGINS; Mono's text box
        /// keeps the margin in its document.
        /// </summary>
        private void SetLeftMargin(int width)
        {
            if (Type.GetType("Mono.Runtime") != null)
            {
                var flags = BindingFlags.Instance | BindingFlags.NonPublic;
                object document = typeof(TextBoxBase).GetField("document", flags)?.GetValue(this);
                FieldInfo margin = document?.GetType().GetField("left_margin", flags);
                if (margin != null && (int)margin.GetValue(document) != width + 2)
                {
                    margin.SetValue(document, width + 2);
                    Invalidate();
                }
            }
            else if (IsHandleCreated)
            {
                SendMessage(Handle, EM_SETMARGINS, (IntPtr)EC_LEFTMARGIN, (IntPtr)width);
            }
        }

        private class NumberStrip : Control
        {
            private readonly RichTextBoxEx box;

            public NumberStrip(RichTextBoxEx box)
            {
                this.box = box;
                Cursor = Cursors.Arrow;
                SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint, true);
            }

            protected override void OnPaint(PaintEventArgs e)
            {
                Rectangle area = ClientRectangle;
                if (area.Width <= 0 || area.Height <= 0)
                    return;
                using (var background = new LinearGradientBrush(area, box.NumberBackground1, box.NumberBackground2, LinearGradientMode.Vertical))
                    e.Graphics.FillRectangle(background, area);

                int thickness = box.NumberBorderThickness;
                if (thickness > 0)
                {
                    using (var pen = new Pen(box.NumberColor, thickness))
                        e.Graphics.DrawLine(pen, area.Right - (thickness + 1) / 2, 0, area.Right - (thickness + 1) / 2, area.Bottom);
                }

                // Numbers count the text's own lines; a line wrapped on screen keeps one number.
                string text = box.Text;
                int start = Math.Max(0, box.GetCharIndexFromPosition(new Point(area.Width + 1, 1)));
                int lineStart = start == 0 ? 0 : text.LastIndexOf('\n', Math.Min(start, text.Length) - 1) + 1;
                int number = 1;
                for (int i = 0; i < lineStart; i++)
                {
                    if (text[i] == '\n')
                        number++;
                }
                var numberArea = new Rectangle(0, 0, area.Width - thickness - box.NumberPadding, box.NumberFont.Height);
                int lastY = int.MinValue;
                while (true)
                {
                    int y = box.GetPositionFromCharIndex(lineStart).Y;
                    if (y > area.Bottom || y < lastY)
                        break;
                    numberArea.Y = y;
                    TextRenderer.DrawText(e.Graphics, number.ToString(), box.NumberFont, numberArea, box.NumberColor,
                        TextFormatFlags.Right | TextFormatFlags.Top | TextFormatFlags.NoPadding | TextFormatFlags.NoPrefix);
                    int next = text.IndexOf('\n', lineStart);
                    if (next < 0)
                        break;
                    lineStart = next + 1;
                    lastY = y;
                    number++;
                }
            }
        }
    }
}
