using System;
using System.Drawing;
using System.Windows.Forms;
using App.Search;
using Editor;
using BindingSource = App.Search.BindingSource;

namespace Adapters
{
    /// <summary>
    /// One field of a form: a caption, the input control and a message line under it. The field
    /// checks its value against its rules and shows the message of the first rule that fails; with
    /// no error the line shows the hint.
    /// </summary>
    class ModalField : Panel
    {
        private readonly Label caption;
        private readonly Label message;
        private readonly Control input;
        private readonly int spacing;
        private BindingSource rules;
        private string hint = "";
        private string errorText = "";
        private bool errorVisible;

        public ModalField(string label, Control input, int width, int height, int spacing)
        {
            this.input = input;
            this.spacing = spacing;
            caption = new Label
            {
                Text = label,
                AutoSize = false,
                Font = AppFonts.BodyFont,
                ForeColor = ThemeColors.DefaultTextColor
            };
            message = new Label
            {
                AutoSize = false,
                Font = AppFonts.SmallFont,
                ForeColor = Color.Gray
            };
            input.Font = AppFonts.BodyFont;
            Controls.Add(caption);
            Controls.Add(input);
            Controls.Add(message);
            Width = width;
            // The field is never lower than its caption, input and one message line need.
            Height = Math.Max(height, NeededHeight());
        }

        private int NeededHeight()
        {
            int captionHeight = caption.Visible ? caption.PreferredHeight + spacing : 0;
            return captionHeight + input.Height + spacing + message.PreferredHeight;
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            int width = ClientSize.Width;
            int top = 0;
            if (caption.Visible)
            {
                caption.SetBounds(0, 0, width, caption.PreferredHeight);
                top = caption.Bottom + spacing;
            }
            input.SetBounds(0, top, width, input.Height);
            message.SetBounds(0, input.Bottom + spacing, width, Math.Max(message.PreferredHeight, ClientSize.Height - input.Bottom - spacing));
        }

        public TextBox GetTextBox()
        {
            return input as TextBox;
        }

        public ComboBox GetComboBox()
        {
            return input as ComboBox;
        }

        public string GetValue()
        {
            return input.Text;
        }

        public void SetRules(BindingSource value)
        {
            rules = value;
        }

        public void SetLabelVisible(bool value)
        {
            caption.Visible = value;
            PerformLayout();
        }

        public void SetHint(string value)
        {
            hint = value;
            ShowMessage();
        }

        public void SetErrorText(string value)
        {
            errorText = value;
            ShowMessage();
        }

        public void SetErrorVisible(bool value)
        {
            errorVisible = value;
            ShowMessage();
        }

        /// <summary>
        /// Checks the value against the rules (a field without rules is always valid) and shows or
        /// clears the error.
        /// </summary>
        public bool IsValid()
        {
            bool valid = rules == null || rules.IsValid(GetValue());
            errorText = valid ? "" : rules.Description();
            errorVisible = !valid;
            ShowMessage();
            return valid;
        }

        private void ShowMessage()
        {
            message.Text = errorVisible ? errorText : hint;
            message.ForeColor = errorVisible ? Color.Red : Color.Gray;
        }
    }
}
