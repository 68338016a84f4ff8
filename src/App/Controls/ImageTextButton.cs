/*
 * Draws a clickable rounded shape holding an optional image followed by optional text, on a bare
 * WinForms Control that the class creates. The constructor stores text, height and image, then
 * builds the control and routes its events. Paint renders, mouse enter and leave switch the hover
 * flag and cursor and then redraw, and Click toggles. Rendering measures the content, fills the
 * background, draws the image and then the text from left to right, and finally sizes the control
 * to fit, so the control's width follows its content only after a render.
 */
using Adapters;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Button = System.Windows.Forms.Button;
using Control = System.Windows.Forms.Control;

namespace App.Controls
{
    internal class ImageTextButton : BarItem
    {
        public ImageTextButton(string text = null, Image img = null, int height = 26)
        {
            Set_Text(text);
            // Height must be stored before the control is built, because the control's initial
            // Height is read back through Get_Height.
            Set_Height(height);
            Set_Img(img);
            this.control = new Control()
            {
                Height = Get_Height(),
                Margin = new System.Windows.Forms.Padding(0),
                Padding = new System.Windows.Forms.Padding(0)
            };
            this.control.Paint += new PaintEventHandler(this.Control_Paint);
            this.control.MouseEnter += new EventHandler(this.html_Hover);
            this.control.MouseLeave += new EventHandler(this.html_Leave);
            // Click goes to the EventArgs overload named Control_Paint, which toggles rather than
            // paints.
            this.control.Click += new EventHandler(this.Control_Paint);
            this.btnForeColor = base._textColor;
            this.btnInnerColor = _innerColor;
        }

        private void Control_Paint(object sender, PaintEventArgs e)
        {
            renderRect(e.Graphics);
        }

        private void Control_Paint(object sender, EventArgs e)
        {
            Toggle();
        }

        private void html_Leave(object sender, EventArgs e)
        {
            base._isHover = false;
            this.control.Cursor = Cursors.Default;
            Redraw();
        }

        private void html_Hover(object sender, EventArgs e)
        {
            base._isHover = true;
            this.control.Cursor = Cursors.Hand;
            Redraw();
        }

        public override void Redraw()
        {
            if (control == null || control.IsDisposed)
            {
                return;
            }
            // Invalidate queues a normal repaint, while the CreateGraphics pass draws at once, so
            // a hover change shows without waiting for the paint message.
            control.Invalidate();
            using (Graphics g = control.CreateGraphics())
            {
                renderRect(g);
            }
        }

        private void renderRect(Graphics g)
        {
            g.SmoothingMode = SmoothingMode.HighQuality;
            g.InterpolationMode = InterpolationMode.HighQualityBicubic;
            UpdateGraphicsColor();
            int xLocation = left;
            int height = Get_Height();
            // Width adds up the left margin, the image width, the measured text width and another
            // left margin; for example, left 6, a 16 pixel image and 40 pixel text give 68.
            int width = left;
            if (this.img != null)
            {
                width += img.Width;
            }
            int TextWidth = 0;
            if (!string.IsNullOrEmpty(Text))
            {
                TextWidth = Convert.ToInt32(TextRenderer.MeasureText(Text, font).Width);
                width += TextWidth;
            }
            width += left;
            System.Drawing.Drawing2D.GraphicsPath path = CustomGraphics.RoundRectangle(0, 0, width - 1, height - 1, radius, radius);
            System.Drawing.Brush brush = GetBrush();
            g.FillPath(brush, path);

            if (img != null)
            {
                // Images without alpha are tinted with the foreground color, and the y offset
                // centers the image vertically, so a 16 pixel image in a 26 pixel row starts at y
                // 5.
                g.DrawImage((!imgHasAlpha) ? CustomGraphics.Tint(img, btnForeColor) : img, new PointF(xLocation, (height - img.Height) / 2));
                xLocation += img.Width;
            }
            if (!string.IsNullOrEmpty(Text))
            {
                //绘制文字在中间
                var TextRenderRect = new Rectangle(xLocation, 0, TextWidth, height);

                TextRenderer.DrawText(g, Text, font, TextRenderRect, btnForeColor, Color.Transparent,
                        TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
            }
            control.Width = width;
            control.Height = height;
            brush.Dispose();
        }
    }
}
