using System.Drawing;
using System.Windows.Forms;

namespace App.Search
{
    /// <summary>
    /// A text box inside a thin border, inset by TextPadding and centred in height. The owner given
    /// to the constructor becomes its parent.
    /// </summary>
    class BorderedTextBox : Panel
    {
        private readonly TextBox box = new TextBox { BorderStyle = BorderStyle.None, AutoSize = false };
        private int fieldHeight = 20;
        private int textPadding = 4;

        public Color BorderColor { get; set; } = Color.Gray;

        public BorderedTextBox(Control owner)
        {
            SetStyle(ControlStyles.ResizeRedraw, true);
            Controls.Add(box);
            Parent = owner;
        }

        /// <summary>
        /// Height of the text area.
        /// </summary>
        public int FieldHeight
        {
            get { return fieldHeight; }
            set { fieldHeight = value; PerformLayout(); }
        }

        public int TextPadding
        {
            get { return textPadding; }
            set { textPadding = value; PerformLayout(); }
        }

        public override string Text
        {
            get { return box.Text; }
            set { box.Text = value; }
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            box.SetBounds(textPadding, (Height - fieldHeight) / 2, Width - 2 * textPadding, fieldHeight);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            using (Pen pen = new Pen(BorderColor))
            {
                e.Graphics.DrawRectangle(pen, 0, 0, Width - 1, Height - 1);
            }
        }
    }
}
