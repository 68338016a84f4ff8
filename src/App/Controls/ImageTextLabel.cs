/*
 * Draws an optional image followed by optional text on a bare WinForms Control it creates, with no
 * background fill, and sizes the control to the content on each render. The constructor stores
 * text, height and image and clears the checked state. It then routes Paint to rendering and Click
 * to Toggle. Mouse enter and leave change the hover flag and cursor only while get_ShowFocusFrame
 * returns true; otherwise hovering leaves the label untouched.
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
    internal class ImageTextLabel : BarItem
    {
        public ImageTextLabel(string text = null, Image img = null, int height = 26)
        {
            Set_Text(text);
            Set_Height(height);
            Set_Img(img);
            Set_Checked(false);
            this.control = new Control()
            {
                Height = Get_Height(),
                Margin = new System.Windows.Forms.Padding(0),
                Padding = new System.Windows.Forms.Padding(0)
            };
            this.control.Paint += new PaintEventHandler(this.Control_Paint);
            this.control.MouseEnter += new EventHandler(this.html_Hover);
            this.control.MouseLeave += new EventHandler(this.html_Leave);
            // Click reaches the EventArgs overload of Control_Paint, which calls Toggle.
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
            // With the focus frame off, the hover flag and cursor keep their values and leaving
            // does not redraw.
            if (!get_ShowFocusFrame())
            {
                return;
            }
            base._isHover = false;
            this.control.Cursor = Cursors.Default;
            Redraw();
        }

        private void html_Hover(object sender, EventArgs e)
        {
            if (!get_ShowFocusFrame())
            {
                return;
            }
            base._isHover = true;
            this.control.Cursor = Cursors.Hand;
            Redraw();
        }

        private void renderRect(Graphics g)
        {
            g.SmoothingMode = SmoothingMode.HighQuality;
            g.InterpolationMode = InterpolationMode.HighQualityBicubic;
            UpdateGraphicsColor();
            int xLocation = left;
            int height = Get_Height();
            int width = left;
            //图片
            if (this.img != null)
            {
                width += img.Width;
            }
            //文本宽度
            int TextWidth = 0;
            if (!string.IsNullOrEmpty(Text))
            {
                TextWidth = Convert.ToInt32(TextRenderer.MeasureText(Text, font).Width);
                width += TextWidth;
            }
            // Width is the left margin plus the image width plus the measured text width plus a
            // second left margin, the same as in ImageTextButton; for example, left 6, image 16
            // and text 40 give 68.
            width += left;

            if (this.img != null)
            {
                // Images lacking alpha are tinted with the foreground color, and the image is
                // centered vertically; for example, a 16 pixel image in a 26 pixel row starts at y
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
            // The control takes its size from this computed layout each time it renders.
            control.Width = width;
            control.Height = height;
        }

        public override void Redraw()
        {
            control.Invalidate();
            // Invalidate schedules a regular repaint, and the CreateGraphics pass redraws
            // immediately.
            using (Graphics g = control.CreateGraphics())
            {
                renderRect(g);
            }
        }
    }
}
