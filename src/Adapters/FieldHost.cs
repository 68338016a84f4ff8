using System.Windows.Forms;
using Editor;

namespace Adapters
{
    /// <summary>
    /// A caption over a control given later with SetContent, laid out like the other form fields.
    /// </summary>
    class FieldHost : Panel
    {
        private readonly Label caption;
        private readonly int spacing;
        private Control content;

        public FieldHost(string label, int width, int height, int spacing)
        {
            this.spacing = spacing;
            caption = new Label
            {
                Text = label,
                AutoSize = false,
                Font = AppFonts.BodyFont,
                ForeColor = ThemeColors.DefaultTextColor
            };
            Controls.Add(caption);
            Width = width;
            Height = height;
        }

        public void SetContent(Control control)
        {
            if (content != null)
            {
                Controls.Remove(content);
            }
            content = control;
            Controls.Add(control);
            PerformLayout();
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            caption.SetBounds(0, 0, ClientSize.Width, caption.PreferredHeight);
            if (content != null)
            {
                content.SetBounds(0, caption.Bottom + spacing, ClientSize.Width, content.Height);
            }
        }
    }
}
