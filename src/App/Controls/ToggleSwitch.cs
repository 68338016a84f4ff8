/*
 * Draws a labelled on/off switch on a bare WinForms Control it creates: optional text on the left,
 * then a pill-shaped track whose thumb and caption follow the _Switch state. Clicking calls the
 * overridden Toggle, which flips _Switch and then runs the base Toggle; setting IsOn stores the
 * value and runs only the base Toggle. Each render computes the layout, resizes the control, fills
 * the background, draws the text, and hands the track rectangle to renderSwitch. Track and thumb
 * colors and the on and off captions default from StringTable entries and can be replaced through
 * the properties.
 */
using Adapters;
using Labels = Localization.StringTable;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using Button = System.Windows.Forms.Button;
using Control = System.Windows.Forms.Control;

namespace App.Controls
{
    internal class ToggleSwitch : BarItem
    {
        private Color OffBackgroundColor;
        private Color OnBackgroundColor;
        private Color SwitchColor;
        private string _OnLabel;
        private string _OffLabel;
        private int _SwitchPadding;
        private bool _Switch;

        /// <summary>
        /// Gap in pixels between the thumb and the track edge, read on each render; it defaults to
        /// 6.
        /// </summary>
        public int ThumbInset
        {
            get { return _SwitchPadding; }
            set { this._SwitchPadding = value; }
        }

        public string OnText
        {
            get { return _OnLabel; }
            set { this._OnLabel = value; }
        }

        public string OffText
        {
            get { return _OffLabel; }
            set { this._OffLabel = value; }
        }

        public Color OffTrackColor
        {
            get { return this.OffBackgroundColor; }
            set { this.OffBackgroundColor = value; }
        }

        public Color OnTrackColor
        {
            get { return this.OnBackgroundColor; }
            set { this.OnBackgroundColor = value; }
        }

        public Color ThumbColor
        {
            get { return this.SwitchColor; }
            set { this.SwitchColor = value; }
        }

        public bool IsOn
        {
            get { return this._Switch; }
            set
            {
                this._Switch = value;
                // Calls base.Toggle directly rather than the override, so the assigned value is
                // not flipped back.
                base.Toggle();
            }
        }

        public ToggleSwitch(string text = null, int height = 26)
        {
            this.OffBackgroundColor = ColorTranslator.FromHtml(Labels.kng());
            this.OnBackgroundColor = ColorTranslator.FromHtml(Labels.kkp());
            this.SwitchColor = ColorTranslator.FromHtml(Labels.kni());
            this._OnLabel = Labels.knj();
            this._OffLabel = Labels.knk();
            this._SwitchPadding = 6;
            Set_Text(text);
            Set_Height(height);
            this.control = new Control()
            {
                Height = Get_Height(),
                Margin = new System.Windows.Forms.Padding(0),
                Padding = new System.Windows.Forms.Padding(0)
            };
            this.control.Paint += new PaintEventHandler(this.Control_Paint);
            this.control.MouseEnter += new EventHandler(this.html_Hover);
            this.control.MouseLeave += new EventHandler(this.html_Leave);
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

        public override void Toggle()
        {
            this._Switch = !this._Switch;
            base.Toggle();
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

        private void renderRect(Graphics g)
        {
            g.SmoothingMode = SmoothingMode.HighQuality;
            g.InterpolationMode = InterpolationMode.HighQualityBicubic;
            UpdateGraphicsColor();
            int xLocation = left;
            int height = Get_Height(); //控件高度
            int width = left;

            // The track is 2.2 diameters wide and one diameter high, so a diameter of 20 gives a
            // 44 by 20 track.
            int switchWidth = (int)(Get_switchDiameter() * 2.2);
            int switchHeight = Get_switchDiameter();
            width += switchWidth; //控件值等于了初始左边距+开关外形直径
                                  //文本宽度
            int TextWidth = 0;
            if (!string.IsNullOrEmpty(Text))
            {
                TextWidth = Convert.ToInt32(TextRenderer.MeasureText(Text, font).Width); //控件宽度等于初始左边距+开关外形直径+文本宽度
                width += TextWidth;
            }
            // With left 6, a 44 pixel track and 50 pixel text, the control is 6 + 44 + 50 + 6 =
            // 106 pixels wide.
            width += left; //控件宽度等于初始左边距+开关外形直径+文本宽度+开关按钮右边边距（与左边边距等长）

            System.Drawing.Drawing2D.GraphicsPath path = CustomGraphics.RoundRectangle(0, 0, width - 1, height - 1, radius, radius);
            control.Width = width;
            control.Height = height;
            //设置控件底色
            System.Drawing.Brush brush = GetBrush();
            g.FillPath(brush, path);

            if (!string.IsNullOrEmpty(Text))
            {
                //绘制文字在中间
                var TextRenderRect = new Rectangle(xLocation, 0, TextWidth, height);

                TextRenderer.DrawText(g, Text, font, TextRenderRect, btnForeColor, Color.Transparent,
                        TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
                xLocation += TextWidth;
            }
            // The track starts right after the text, and its top offset reuses left, so its
            // vertical position comes from the margin rather than from the row height.
            var switchRect = new Rectangle(xLocation, left, switchWidth, switchHeight);
            renderSwitch(g, switchRect);

            path.Dispose();
            brush.Dispose();
        }

        private void renderSwitch(Graphics g, Rectangle switchRect)
        {//绘制开关位置圆角为高度的一半
            // Using half the height as the corner radius gives the track round ends.
            int switchRadius = switchRect.Height / 2;
            System.Drawing.Drawing2D.GraphicsPath backgroundPath = CustomGraphics.RoundRectangle(switchRect.X, switchRect.Y, switchRect.Width, switchRect.Height, switchRadius, switchRadius);
            var backgroundBrush = new SolidBrush(_Switch ? OnBackgroundColor : OffBackgroundColor);
            g.FillPath(backgroundBrush, backgroundPath);

            //根据设置的数值
            int switchInnerPadding = _SwitchPadding;
            int switchOuterPadding = _SwitchPadding;
            // The thumb diameter is the track height less the padding on both sides, with a
            // minimum of 4: height 20 with padding 6 gives 8, and height 10 with padding 6 would
            // give -2, which is raised to 4.
            int switchInnerDiameter = Math.Max(4, switchRect.Height - 2 * switchInnerPadding);
            int switchInnerRadius = switchInnerDiameter / 2;
            // When on, the thumb sits against the right end: width 44, padding 6 and diameter 8
            // put it 30 pixels in; when off, it sits 6 pixels from the left.
            int switchInnerLeft = _Switch ? switchRect.Width - switchOuterPadding - switchInnerDiameter : switchOuterPadding;
            System.Drawing.Drawing2D.GraphicsPath path1 = CustomGraphics.RoundRectangle(switchInnerLeft + switchRect.X, switchInnerPadding + switchRect.Y, switchInnerDiameter, switchInnerDiameter, switchInnerRadius, switchInnerRadius);
            var switchBrush = new SolidBrush(SwitchColor);
            g.FillPath(switchBrush, path1);
            switchBrush.Dispose();
            path1.Dispose();
            backgroundBrush.Dispose();
            backgroundPath.Dispose();
            //绘制ON OFF位置
            string countLabel = _Switch ? _OnLabel : _OffLabel;
            // The caption is drawn after the thumb, so it paints over the thumb where they
            // overlap; an empty caption is skipped.
            if (countLabel.Length > 0)
            {
                int paddingLeft = Math.Min(6, switchRect.Height / 2);
                // The caption sits on the side away from the thumb. When on, it starts paddingLeft
                // in and is left aligned; when off, it starts at the track edge, ends paddingLeft
                // short of the right end and is right aligned. paddingLeft is half the height
                // capped at 6, so a height of 20 gives 6.
                var countRect = new Rectangle(_Switch ? paddingLeft + switchRect.X : switchRect.X,
                                               switchRect.Y,
                                               switchRect.Width - paddingLeft,
                                               switchRect.Height);
                TextRenderer.DrawText(g, countLabel, get_switchFont(), countRect, btnForeColor, Color.Transparent, (_Switch ? TextFormatFlags.Left : TextFormatFlags.Right) | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding | TextFormatFlags.EndEllipsis);
            }
        }

        public override void Redraw()
        {
            // Returns early when the control is missing or disposed, because Invalidate and
            // CreateGraphics both need a live control.
            if (control == null || control.IsDisposed)
            {
                return;
            }
            control.Invalidate();
            using (Graphics g = control.CreateGraphics())
            {
                renderRect(g);
            }
        }
    }
}
