/*
 * Draws a stack of up to five rounded cards, one per entry in Pages, each turned by the item's
 * Rotation, with the card at CurrentIndex on top. OnPaint fills the background, then DrawPages
 * lays the cards out back to front, using the rectangles from CreatePaintStyle and the turn from
 * CreateRotationMatrix. Only the two topmost cards paint their own content, while every drawn card
 * gets a page-number pill. Mouse input goes to a TouchGestureHandler, whose drag totals shift the
 * top card until release; ShowNext and ShowPrevious move CurrentIndex with wraparound and repaint.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Drawing.Text;
using Localization;

namespace Dialogs
{
    internal class CarouselPanel : Panel
    {
        #region 属性

        /// <summary>
        /// The list is handed out directly through Pages, so callers add and remove items on it;
        /// nothing here repaints when it changes.
        /// </summary>
        protected List<JitteredItem> PageList = new List<JitteredItem>();

        public List<JitteredItem> Pages
        {
            get
            {
                return this.PageList;
            }
        }

        private Color backgroundColor = Color.LightGray;

        public Color BackgroundColor
        {
            get
            {
                return this.backgroundColor;
            }
            set
            {
                this.backgroundColor = value;
            }
        }

        private Color cardColor = Color.White;

        public Color CardColor
        {
            get
            {
                return this.cardColor;
            }
            set
            {
                this.cardColor = value;
            }
        }

        private Color shadowColor = Color.DarkGray;

        public Color ShadowColor
        {
            get
            {
                return this.shadowColor;
            }
            set
            {
                this.shadowColor = value;
            }
        }

        private int padding = 50;

        /// <summary>
        /// Hides the inherited Control.Padding with a plain pixel count; the card is inset by it on
        /// every side, so its size is the client size minus twice this value in each direction.
        /// </summary>
        public new int Padding
        {
            get
            {
                return this.padding;
            }
            set
            {
                this.padding = value;
            }
        }

        private int cornerRadius = 8;

        public int CornerRadius
        {
            get
            {
                return this.cornerRadius;
            }
            set
            {
                this.cornerRadius = value;
            }
        }

        private int shadowOffset = 2;

        public int ShadowOffset
        {
            get
            {
                return this.shadowOffset;
            }
            set
            {
                this.shadowOffset = value;
            }
        }

        private int textPadding = 8;

        public int TextPadding
        {
            get
            {
                return this.textPadding;
            }
            set
            {
                this.textPadding = value;
            }
        }

        /// <summary>
        /// Not checked when set; DrawPages paints only the background when it is at or past
        /// Pages.Count, and ShowNext and ShowPrevious wrap it back into range while the list is not
        /// empty.
        /// </summary>
        private int currentIndex;

        public int CurrentIndex
        {
            get
            {
                return this.currentIndex;
            }
            set
            {
                this.currentIndex = value;
            }
        }

        #endregion

        #region 方法

        public CarouselPanel() : base()
        {
            this.InitializeGestures();
        }

        protected void InitializeGestures()
        {
            // UserPaint with AllPaintingInWmPaint and OptimizedDoubleBuffer lets OnPaint draw the
            // whole surface into a buffer, and ResizeRedraw repaints on resize because all
            // geometry is taken from ClientSize.
            this.SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            this.gestureHandler = new TouchGestureHandler();
            this.gestureHandler.Dragged += this.OnDragged;
            this.gestureHandler.Released += this.OnReleased;
        }

        #endregion

        #region 实现

        private Font labelFont;

        /// <summary>
        /// Builds the card rectangle by insetting the client area by Padding, and a clip rectangle
        /// inset further by TextPadding; for a 400 by 300 client with Padding 50 and TextPadding 8
        /// the bounds are (50, 50, 300, 200) and the clip is (58, 58, 284, 184).
        /// </summary>
        private PaintStyle CreatePaintStyle()
        {
            Rectangle bounds = new Rectangle(
                this.Padding,
                this.Padding,
                this.ClientSize.Width - this.Padding * 2,
                this.ClientSize.Height - this.Padding * 2
            );
            PaintStyle style = new PaintStyle();
            style.TextFont = this.Font;
            style.Bounds = bounds;
            style.Color = this.ForeColor;
            style.Thickness = this.TextPadding;
            style.ClipBounds = new Rectangle(bounds.X + this.TextPadding, bounds.Y + this.TextPadding, bounds.Width - this.TextPadding * 2, bounds.Height - this.TextPadding * 2);
            return style;
        }

        #endregion

        #region 实现-高质量

        private static void ApplyHighQuality(Graphics graphics)
        {
            graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBilinear;
            graphics.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
            graphics.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
        }

        #endregion

        #region 实现-绘制

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            CarouselPanel.ApplyHighQuality(e.Graphics);
            this.DrawPages(e.Graphics);
        }

        private void DrawPages(Graphics graphics)
        {
            int width = this.ClientSize.Width;
            int height = this.ClientSize.Height;
            int margin = this.Padding * 2;
            // Skips painting when twice the padding leaves no positive card width or height, which
            // keeps the card rectangles below from going empty or negative.
            if (margin >= width || margin >= height)
            {
                return;
            }
            // Built before the loop because DrawPageNumber reads this field for every card.
            this.labelFont = new Font(this.Font.FontFamily, Math.Max(this.Font.Size * 2f / 4f, 7.0f), FontStyle.Regular);//页码字体缩小一半但最低7号字
            PaintStyle style = this.CreatePaintStyle();
            int count = this.Pages.Count;
            SolidBrush backgroundBrush = new SolidBrush(this.BackgroundColor);
            graphics.FillRectangle(backgroundBrush, this.ClientRectangle);
            backgroundBrush.Dispose();
            // Also covers an empty Pages list, where both values are zero, so the loop and its
            // modulo are not reached with a zero count.
            if (this.CurrentIndex >= count)
            {
                return;//当前进度超出总进度，保险起见，退出
            }
            int offset = this.ShadowOffset;
            SolidBrush cardBrush = new SolidBrush(this.CardColor);
            System.Drawing.Drawing2D.GraphicsPath cardPath = CustomGraphics.RoundRectangle(
                style.Bounds.X,
                style.Bounds.Y,
                style.Bounds.Width,
                style.Bounds.Height,
                this.CornerRadius,
                this.CornerRadius
            );
            // The shadow path is the card path grown by ShadowOffset on every side and is filled
            // first in translucent ShadowColor, so only a rim of it shows around each card.
            System.Drawing.Drawing2D.GraphicsPath shadowPath = CustomGraphics.RoundRectangle(
                style.Bounds.X - offset,
                style.Bounds.Y - offset,
                style.Bounds.Width + offset * 2,
                style.Bounds.Height + offset * 2,
                this.CornerRadius,
                this.CornerRadius
            );
            SolidBrush shadowBrush = new SolidBrush(Color.FromArgb(180, this.ShadowColor));
            int visible = Math.Min(5, this.Pages.Count);
            for (int i = 0; i < visible; ++i)
            {
                // i runs from the farthest card to the nearest: with 10 pages, CurrentIndex 3 and
                // five visible, index takes 7, 6, 5, 4, 3, so the current page is painted last and
                // sits on top; with 3 pages and CurrentIndex 2 the order is 1, 0, 2.
                int index = this.CurrentIndex + visible - 1 - i;
                index %= count;
                JitteredItem page = this.Pages[index];
                System.Drawing.Drawing2D.Matrix matrix = this.CreateRotationMatrix(style.Bounds, page.Rotation);
                // Only the top card follows the drag; Translate prepends by default, so the shift
                // is applied to points before the card's rotation about its center.
                if (index == this.CurrentIndex)
                {
                    matrix.Translate(this.dragOffsetX, this.dragOffsetY);
                }
                graphics.Transform = matrix;
                graphics.FillPath(shadowBrush, shadowPath);
                graphics.FillPath(cardBrush, cardPath);
                // Page content is drawn only in the last two iterations, for the current page and
                // the one just beneath it; deeper cards show just their shape and page number.
                if (i >= visible - 2)
                {
                    page.Draw(index, graphics, style);
                }
                this.DrawPageNumber(index, graphics, style);
                matrix.Dispose();
            }
            cardBrush.Dispose();
            shadowPath.Dispose();
            cardPath.Dispose();
            shadowBrush.Dispose();
        }

        /// <summary>
        /// Formats the one-based page index and the page total with the localized pattern, then
        /// outlines a pill at the card's top-left corner inset by TextPadding. The pill is sized to
        /// the measured text, and its corner radius of half the height rounds its ends. It is drawn
        /// under the card's current transform, so it turns with the card.
        /// </summary>
        private void DrawPageNumber(int index, Graphics graphics, PaintStyle style)
        {
            string text = string.Format(StringTable.PageNumberFormat(), index + 1, this.Pages.Count);
            SizeF size = CustomGraphics.TextSize(text, this.labelFont, 20, 4);
            Rectangle rect = new Rectangle(
                this.TextPadding + style.Bounds.X,
                this.TextPadding + style.Bounds.Y,
                (int)size.Width,
                (int)size.Height
            );
            System.Drawing.Drawing2D.GraphicsPath path = CustomGraphics.RoundRectangle(
                rect.X,
                rect.Y,
                rect.Width,
                rect.Height,
                rect.Height / 2,
                rect.Height / 2
            );
            using (Pen pen = new Pen(this.ForeColor))
            {
                pen.Width = 1.0f;
                graphics.DrawPath(pen, path);
                using (StringFormat format = new StringFormat())
                {
                    using (Brush brush = new SolidBrush(this.ForeColor))
                    {
                        format.Alignment = StringAlignment.Center;
                        format.LineAlignment = StringAlignment.Center;
                        graphics.DrawString(text, this.labelFont, brush, rect, format);
                    }
                }
            }
        }

        #endregion

        #region 实现-坐标

        /// <summary>
        /// Moves the card center to the origin, rotates by angle degrees and moves it back, so the
        /// card turns about its own center; since each call prepends, points pass through the last
        /// Translate first.
        /// </summary>
        private System.Drawing.Drawing2D.Matrix CreateRotationMatrix(Rectangle bounds, float angle)
        {
            System.Drawing.Drawing2D.Matrix matrix = new System.Drawing.Drawing2D.Matrix();
            matrix.Translate(bounds.X + bounds.Width / 2.0f, bounds.Y + bounds.Height / 2.0f);
            matrix.Rotate(angle);
            matrix.Translate(- (bounds.X + bounds.Width / 2.0f), - (bounds.Y + bounds.Height / 2.0f));
            return matrix;
        }

        #endregion

        #region 进度

        /// <summary>
        /// Advances with wraparound, so with 4 pages index 3 becomes 0; an empty list leaves the
        /// index untouched.
        /// </summary>
        public void ShowNext()
        {
            if (this.Pages.Count == 0)
            {
                return;
            }
            this.CurrentIndex = this.CurrentIndex + 1;
            this.CurrentIndex = this.CurrentIndex % this.Pages.Count;
            this.Invalidate();
        }

        /// <summary>
        /// Steps back, wrapping from the first page to the last; an empty list leaves the index
        /// untouched.
        /// </summary>
        public void ShowPrevious()
        {
            if (this.Pages.Count == 0)
            {
                return;
            }
            this.CurrentIndex = this.CurrentIndex - 1;
            if (this.CurrentIndex < 0)
            {
                this.CurrentIndex = this.Pages.Count - 1;
            }
            this.Invalidate();
        }

        #endregion

        #region 响应

        private TouchGestureHandler gestureHandler;

        /// <summary>
        /// Each mouse override runs the base handler first, then feeds the event to gestureHandler,
        /// whose Dragged and Released events are wired to the handlers below.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            this.gestureHandler.HandleMotion(e, TouchGestureHandler.MotionEventAction.Down);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            this.gestureHandler.HandleMotion(e, TouchGestureHandler.MotionEventAction.Up);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            this.gestureHandler.HandleMotion(e, TouchGestureHandler.MotionEventAction.Move);
        }

        private int dragOffsetX;
        private int dragOffsetY;

        /// <summary>
        /// Copies the handler's TotalDeltaX and TotalDeltaY into the offsets that DrawPages applies
        /// to the current card, rather than using the event arguments.
        /// </summary>
        private void OnDragged(float x, float y)
        {
            this.dragOffsetX = (int)this.gestureHandler.TotalDeltaX;
            this.dragOffsetY = (int)this.gestureHandler.TotalDeltaY;
            this.Invalidate();
        }

        /// <summary>
        /// Clearing the offsets puts the top card back in place; releasing does not change
        /// CurrentIndex.
        /// </summary>
        private void OnReleased(float x, float y)
        {
            this.dragOffsetX = 0;
            this.dragOffsetY = 0;
            this.Invalidate();
        }

        #endregion
    }
}
