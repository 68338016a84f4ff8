/*
 * The popup is built in the constructor and laid out again on every resize, with the content
 * fitted below the close label. Subclasses add their control with SetContent and must implement
 * InitializeContent. Closing does nothing by itself beyond running the registered handlers.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using App.Search;
using Dialogs;
using Editor;
using Localization;

namespace Expressions
{
	/// <summary>
	/// Base for a floating panel held in a PopupForm with a close label at the top right. Close
	/// clicks and Close run the same handler list.
	/// </summary>
	abstract class FloatingPanelBase : ControlBase
    {
        protected PopupForm popupForm;
        private Label closeLabel;
        private Action handlers;
        protected Control contentControl;

        /// <summary>
        /// BuildPopup reads these sizes. Field initializers run before the constructor body, so
        /// they are already set when it runs.
        /// </summary>
        private const int CloseLabelHeight = 30;
        private int padding = 4; // panel padding
        private int minHeight = 300; // min panel height
        private int minWidth = 400; // min panel width
        private int borderWidth = 2;
        private const int EdgeOffset = 6;

		public FloatingPanelBase()
		{
            BuildPopup();
        }

		private void BuildPopup()
        {
            // The popup starts at a third of the working area's width and half its height, never
            // below 400 by 300. For example, a 1920 by 1040 area gives 640 by 520, and a 1024-wide
            // area is raised to 400 wide.
            popupForm = new PopupForm()
            {
                Width = Math.Max(minWidth, LayoutMetrics.GetScreenWidth() / 3),
                Height = Math.Max(minHeight, LayoutMetrics.GetScreenHeight() / 2)
            };
            popupForm.SetBorderWidth(borderWidth);
            popupForm.SetBorderColor(ThemeColors.ActiveColor);
            popupForm.MinimumSize = new Size(minWidth, minHeight);
            popupForm.SetContentPadding(padding); // panel padding
            popupForm.Text = StringTable.CachedText54();
            popupForm.Font = AppFonts.BodyBoldFont;
            popupForm.ForeColor = ThemeColors.TooltipColor;
            closeLabel = ControlFactory.CreateLabel(StringTable.CachedText120(), EdgeOffset, 0, 45, CloseLabelHeight, AppFonts.LargeBoldFont);
            closeLabel.TextAlign = ContentAlignment.MiddleCenter;
            closeLabel.Cursor = Cursors.Hand;
            popupForm.Controls.Add(closeLabel);
            popupForm.Resize += OnPopupResize;
            closeLabel.Click += OnCloseClicked;
            popupForm.ParentChanged += PositionOnParent;
            UpdateLayout();
        }

        /// <summary>
        /// Places the popup against the parent's lower right using the parent's size at the moment
        /// the parent changes. Resizing the parent later does not move it.
        /// </summary>
        protected void PositionOnParent(object sender, EventArgs e)
        {
            if (popupForm == null || popupForm.Parent == null)
            {
                return;
            }
            int w = popupForm.Width + padding * 2;
            int h = popupForm.Height - padding * 2;
            int pw = popupForm.Parent.Width;
            int ph = popupForm.Parent.Height;
            popupForm.Left = pw - w;
            popupForm.Top = ph - h;
        }

        /// <summary>
        /// Does not call UpdateLayout, so the control gets its bounds on the next resize.
        /// </summary>
        protected void SetContent(Control control)
        {
            popupForm.Controls.Add(control);
            contentControl = control;
        }

        protected void InvokeHandlers() => handlers?.Invoke();

        protected void AddHandler(Action action)
        {  // multicast delegate
            // Adding the same action twice makes it run twice, and RemoveHandler drops one
            // occurrence per call.
            handlers = (Action)Delegate.Combine(handlers, action);
        }

        protected void RemoveHandler(Action action)
        {
            handlers = (Action)Delegate.Remove(handlers, action);
        }

        public Control GetControl() => popupForm;

        /// <summary>
        /// When the right or bottom edge plus padding passes the limit, the popup moves left or up
        /// so it ends padding short of the limit, but no closer than padding to 0. For example,
        /// Left 500, width 640 and maxRight 1000 move Left to 356.
        /// </summary>
        public void SetBounds(int tx, int ty, int maxRight, int maxBottom)
        {
            int w = popupForm.Width + padding * 2;
            int h = popupForm.Height - padding * 2;
            if (popupForm.Right + padding > maxRight)
            {
                popupForm.Left = Math.Max(padding, maxRight - popupForm.Width - padding);
            }
            if (w < maxRight && popupForm.Right + padding > maxRight)
            {
                popupForm.Width = Math.Max(popupForm.MinimumSize.Width, maxRight - popupForm.Left - padding);
            }
            if (popupForm.Bottom + padding > maxBottom)
            {
                popupForm.Top = Math.Max(padding, maxBottom - popupForm.Height - padding);
            }
            if (h < maxBottom && popupForm.Bottom + padding > maxBottom)
            {
                popupForm.Height = Math.Max(popupForm.MinimumSize.Height, maxBottom - popupForm.Top - padding);
            }
        }

        public abstract void InitializeContent();

        protected void UpdateLayout()
        {
            int clientWidth = popupForm.Width;
            int clientHeight = popupForm.Height;
            closeLabel.Left = clientWidth - closeLabel.Width - EdgeOffset;
            if (contentControl != null)
            {
                Rectangle rect = GetContentBounds();
                contentControl.Location = rect.Location;
                contentControl.ClientSize = rect.Size;
            }
        }

        /// <summary>
        /// With the close label's bottom at 30, the content starts 8 from the left and 36 from the
        /// top, leaving 8 on the right and 6 at the bottom. For example, a 640 by 520 popup gives
        /// (8, 36, 624, 478).
        /// </summary>
        public Rectangle GetContentBounds()
        {
            int left = borderWidth + EdgeOffset;
            int top = closeLabel.Bottom + EdgeOffset;
            return new Rectangle(left, top, popupForm.Width - 2 * left, popupForm.Height - top - EdgeOffset);
        }

        public void AddCloseHandler(Action click)
        {
            AddHandler(click);
        }

        public void Close()
        {
            InvokeHandlers();
        }

        public virtual DisplayOptions CreateModel(int width) => new DisplayOptions();

        private void OnPopupResize(object sender, EventArgs e)
        {
            UpdateLayout();
        }

        private void OnCloseClicked(object sender, EventArgs e)
        {
            InvokeHandlers();
        }
    }

}
