using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Adapters;
using Editor;
using Lib;
using NiceViews;

namespace App.Search
{
    /// <summary>
    /// A dialog built in code: a header with the title and a close glyph, a body that lays the added
    /// controls out in rows by their share of the body width, and a bar with the buttons. Controls
    /// added with a key give their values to GetValues; fields with rules are checked by
    /// ValidateInputs.
    /// </summary>
    class ModalDialog : Form
    {
        private const int HeaderHeight = 48;
        private const int BarHeight = 60;
        private const int BodyPadding = 16;
        private const int Spacing = 8;
        private const int FieldHeight = 80;

        private class Entry
        {
            public Control Control;
            public float Width;
            public float Height;
            public bool NewLine;
            public string Key;
            public Label AutoHeightLabel;
        }

        private readonly List<Entry> entries = new List<Entry>();
        private readonly List<Control> leftButtons = new List<Control>();
        private readonly List<Control> rightButtons = new List<Control>();
        private readonly Panel header;
        private readonly Label titleLabel;
        private readonly Label closeGlyph;
        private readonly Panel body;
        private readonly Panel bar;
        private Button cancelButton;
        private ModalSize width = ModalSize.MEDIUM;
        private ModalSize height = ModalSize.MEDIUM;
        private int headerSeparation = 10;
        private Point dragStart;

        /// <summary>
        /// When set, dragging the header moves the dialog.
        /// </summary>
        public bool MOVABLE = true;

        public ModalDialog()
        {
            FormBorderStyle = FormBorderStyle.Sizable;
            ControlBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "";

            body = new Panel { Dock = DockStyle.Fill, AutoScroll = true, BackColor = Color.White };
            header = new Panel { Dock = DockStyle.Top, Height = HeaderHeight };
            bar = new Panel { Dock = DockStyle.Bottom, Height = BarHeight };
            titleLabel = new Label
            {
                Dock = DockStyle.Fill,
                AutoSize = false,
                TextAlign = ContentAlignment.MiddleLeft,
                Padding = new Padding(BodyPadding, 0, 0, 0),
                Font = AppFonts.BodyBoldFont
            };
            closeGlyph = new Label { Dock = DockStyle.Right, Width = HeaderHeight, Cursor = Cursors.Hand };
            closeGlyph.Paint += PaintCloseGlyph;
            closeGlyph.Click += (sender, e) => Close();
            header.Controls.Add(titleLabel);
            header.Controls.Add(closeGlyph);
            header.MouseDown += StartDrag;
            header.MouseMove += Drag;
            titleLabel.MouseDown += StartDrag;
            titleLabel.MouseMove += Drag;

            // The body is added first so that the docked header and bar take their space before it.
            Controls.Add(body);
            Controls.Add(header);
            Controls.Add(bar);
            body.Resize += (sender, e) => LayoutBody();
            bar.Resize += (sender, e) => LayoutBar();
            ApplySize();
        }

        public ModalSize WIDTH
        {
            get { return width; }
            set { width = value; ApplySize(); }
        }

        public ModalSize HEIGHT
        {
            get { return height; }
            set { height = value; ApplySize(); }
        }

        public Color MODAL_BACKCOLOR
        {
            get { return header.BackColor; }
            set
            {
                header.BackColor = value;
                titleLabel.ForeColor = ReadableOn(value);
                closeGlyph.Invalidate();
            }
        }

        public Color BAR_BACKCOLOR
        {
            get { return bar.BackColor; }
            set { bar.BackColor = value; }
        }

        /// <summary>
        /// Space between the header and the first row of the body.
        /// </summary>
        public int HEADERSEPARATION
        {
            get { return headerSeparation; }
            set { headerSeparation = value; LayoutBody(); }
        }

        private void ApplySize()
        {
            Rectangle area = Screen.PrimaryScreen.WorkingArea;
            ClientSize = new Size(Math.Min(area.Width, SizeOf(width, 320, 480, 720, 960, area.Width, ClientSize.Width)),
                Math.Min(area.Height, SizeOf(height, 240, 360, 540, 720, area.Height, ClientSize.Height)));
        }

        private static int SizeOf(ModalSize size, int tiny, int small, int medium, int large, int full, int current)
        {
            switch (size)
            {
                case ModalSize.TINY: return tiny;
                case ModalSize.SMALL: return small;
                case ModalSize.MEDIUM: return medium;
                case ModalSize.LARGE: return large;
                case ModalSize.FULL: return full;
                default: return current;
            }
        }

        public void SetTitle(string title)
        {
            titleLabel.Text = title;
        }

        public void SetResizable(bool value)
        {
            FormBorderStyle = value ? FormBorderStyle.Sizable : FormBorderStyle.FixedSingle;
        }

        /// <summary>
        /// Shows or hides the close glyph in the header.
        /// </summary>
        public void SetClosable(bool value)
        {
            closeGlyph.Visible = value;
        }

        /// <summary>
        /// Adds a text line. A height share above 0 stretches the label to that share of the body,
        /// otherwise it is as high as its text; multiLine wraps the text at the label width.
        /// </summary>
        public Label AddLabel(string text, bool multiLine = false, ContentAlignment alignment = ContentAlignment.TopLeft,
            float height = 0f, float width = 1f, bool newLine = false, string key = "", Color? color = null)
        {
            Label label = new Label
            {
                Text = text,
                AutoSize = false,
                TextAlign = alignment,
                AutoEllipsis = !multiLine
            };
            if (color.HasValue)
            {
                label.ForeColor = color.Value;
            }
            Add(label, width, height, newLine, key, height > 0f ? null : label);
            return label;
        }

        /// <summary>
        /// Adds a control at its own height, or at a share of the body height.
        /// </summary>
        public void AddControl(Control control, float width = 1f, bool newLine = false, string key = "")
        {
            Add(control, width, 0f, newLine, key);
        }

        public void AddControl(Control control, float width, float height, bool newLine, string key = "")
        {
            Add(control, width, height, newLine, key);
        }

        /// <summary>
        /// Adds a control under a caption; the hint shows under it.
        /// </summary>
        public void AddControl(string label, Control control, float width = 1f, string hint = "", bool newLine = false,
            string key = "", BindingSource rules = null)
        {
            ModalField field = new ModalField(label, control, 100, FieldHeight, 4);
            field.SetHint(hint);
            field.SetRules(rules);
            Add(field, width, 0f, newLine, key);
        }

        public TextInput AddTextField(string label, float width, string text, bool newLine = false, string key = "",
            BindingSource rules = null)
        {
            TextInput field = new TextInput(label, 100, FieldHeight, 4);
            field.GetTextBox().Text = text;
            field.SetRules(rules);
            Add(field, width, 0f, newLine, key);
            return field;
        }

        public TextInput AddPasswordField(string label, float width, string text, bool newLine = false, string key = "",
            BindingSource rules = null)
        {
            TextInput field = AddTextField(label, width, text, newLine, key, rules);
            field.GetTextBox().UseSystemPasswordChar = true;
            return field;
        }

        public ComboField AddComboField(string label, IEnumerable<string> items, float width, string selected,
            bool newLine = false, string key = "", BindingSource rules = null)
        {
            ComboField field = new ComboField(label, 100, FieldHeight, 4);
            ComboBox combo = field.GetComboBox();
            combo.Items.AddRange(items.ToArray());
            combo.SelectedIndex = combo.Items.IndexOf(selected);
            field.SetRules(rules);
            Add(field, width, 0f, newLine, key);
            return field;
        }

        private void Add(Control control, float width, float height, bool newLine, string key, Label autoHeightLabel = null)
        {
            entries.Add(new Entry { Control = control, Width = width, Height = height, NewLine = newLine, Key = key, AutoHeightLabel = autoHeightLabel });
            body.Controls.Add(control);
            LayoutBody();
        }

        /// <summary>
        /// Adds a button to the bar; it goes right of the buttons already there. backColor and
        /// foreColor are HTML colours; an empty text keeps the theme colours.
        /// </summary>
        public void AddButton(string text, Image image, EventHandler click, string backColor = "", string foreColor = "")
        {
            AddBarButton(text, image, click, ColorOf(backColor) ?? ThemeColors.ActiveColor, foreColor);
        }

        public void AddSecondaryButton(string text, Image image, EventHandler click, string backColor = "", string foreColor = "")
        {
            AddBarButton(text, image, click, ColorOf(backColor) ?? ThemeColors.DarkGrayShade, foreColor);
        }

        /// <summary>
        /// Adds a control of the caller's own to the left or right end of the bar.
        /// </summary>
        public void AddButton(Control button, ItemAlignment alignment)
        {
            (alignment == ItemAlignment.Left ? leftButtons : rightButtons).Add(button);
            bar.Controls.Add(button);
            LayoutBar();
        }

        private void AddBarButton(string text, Image image, EventHandler click, Color back, string foreColor)
        {
            RoundButton button = ControlFactory.CreateRoundButton(text, 0, 40, 0, 0, back, image);
            Color? fore = ColorOf(foreColor);
            if (fore.HasValue)
            {
                button.ForeColor = fore.Value;
            }
            button.Click += click;
            AddButton(button, ItemAlignment.Right);
        }

        /// <summary>
        /// Sets the text of the button that closes the dialog without an action; the button is made
        /// on the first call and stands left of the other buttons. Escape presses it.
        /// </summary>
        public void SetCancelText(string text)
        {
            if (cancelButton == null)
            {
                cancelButton = ControlFactory.CreateRoundButton(text, 0, 40, 0, 0, ThemeColors.DarkGrayShade, null);
                cancelButton.Click += (sender, e) => Close();
                rightButtons.Insert(0, cancelButton);
                bar.Controls.Add(cancelButton);
                CancelButton = cancelButton;
            }
            cancelButton.Text = text;
            cancelButton.Width = Math.Max(cancelButton.Width, TextRenderer.MeasureText(text, cancelButton.Font).Width + 10);
            LayoutBar();
        }

        public void CloseDialog()
        {
            Close();
        }

        /// <summary>
        /// Checks every field that has rules and shows each field's error; true when all pass.
        /// </summary>
        public bool ValidateInputs()
        {
            bool valid = true;
            foreach (Entry entry in entries)
            {
                ModalField field = entry.Control as ModalField;
                if (field != null && !field.IsValid())
                {
                    valid = false;
                }
            }
            return valid;
        }

        /// <summary>
        /// The values of the controls added with a key: a field's text, a check box's state as
        /// "True" or "False", any other control's Text.
        /// </summary>
        public Dictionary<string, string> GetValues()
        {
            Dictionary<string, string> values = new Dictionary<string, string>();
            foreach (Entry entry in entries)
            {
                if (string.IsNullOrEmpty(entry.Key))
                {
                    continue;
                }
                Control control = entry.Control;
                if (control is ModalField)
                {
                    values[entry.Key] = ((ModalField)control).GetValue();
                }
                else if (control is CheckBox)
                {
                    values[entry.Key] = ((CheckBox)control).Checked.ToString();
                }
                else if (control is RadioButton)
                {
                    values[entry.Key] = ((RadioButton)control).Checked.ToString();
                }
                else
                {
                    values[entry.Key] = control.Text;
                }
            }
            return values;
        }

        /// <summary>
        /// The height left in the body below the rows added so far.
        /// </summary>
        public int GetChildHeight()
        {
            return Math.Max(0, BodyHeight() - BodyPadding - LayoutBody());
        }

        private int BodyHeight()
        {
            return ClientSize.Height - HeaderHeight - BarHeight;
        }

        /// <summary>
        /// Places the entries in rows and returns the bottom of the last row. A row ends where the
        /// next entry no longer fits, and an entry with newLine stands on a row of its own.
        /// </summary>
        private int LayoutBody()
        {
            int bodyHeight = BodyHeight();
            int contentHeight = Math.Max(0, bodyHeight - headerSeparation - BodyPadding);
            int bottom = Place(ClientSize.Width - 2 * BodyPadding, contentHeight);
            if (bottom > bodyHeight)
            {
                bottom = Place(ClientSize.Width - 2 * BodyPadding - SystemInformation.VerticalScrollBarWidth, contentHeight);
            }
            return bottom;
        }

        private int Place(int available, int contentHeight)
        {
            Point scroll = body.AutoScrollPosition;
            int x = 0;
            int y = headerSeparation;
            int rowHeight = 0;
            bool breakAfter = false;
            foreach (Entry entry in entries)
            {
                Control control = entry.Control;
                int w = entry.Width > 0f ? (int)((available + Spacing) * entry.Width) - Spacing : control.Width;
                w = Math.Max(1, Math.Min(w, available));
                if (x > 0 && (breakAfter || entry.NewLine || x + w > available + 2))
                {
                    y += rowHeight + Spacing;
                    x = 0;
                    rowHeight = 0;
                }
                int h = control.Height;
                if (entry.Height > 0f)
                {
                    h = (int)(contentHeight * entry.Height);
                }
                else if (entry.AutoHeightLabel != null)
                {
                    Label label = entry.AutoHeightLabel;
                    h = label.AutoEllipsis
                        ? label.Font.Height + 6
                        : TextRenderer.MeasureText(label.Text, label.Font, new Size(w, int.MaxValue), TextFormatFlags.WordBreak).Height + 6;
                }
                control.SetBounds(BodyPadding + x + scroll.X, y + scroll.Y, w, h);
                x += w + Spacing;
                rowHeight = Math.Max(rowHeight, h);
                breakAfter = entry.NewLine;
            }
            return y + rowHeight + Spacing;
        }

        private void LayoutBar()
        {
            int x = BodyPadding;
            foreach (Control button in leftButtons)
            {
                button.Location = new Point(x, (BarHeight - button.Height) / 2);
                x += button.Width + Spacing;
            }
            x = bar.ClientSize.Width - BodyPadding;
            for (int i = rightButtons.Count - 1; i >= 0; i--)
            {
                Control button = rightButtons[i];
                x -= button.Width;
                button.Location = new Point(x, (BarHeight - button.Height) / 2);
                x -= Spacing;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            LayoutBody();
            LayoutBar();
        }

        /// <summary>
        /// Callers end a dialog shown with ShowDialog by hiding it (SelectionDialog, among others).
        /// Hiding ends the modal loop, and giving it its result ends it as a close does, so the
        /// forms it disabled are enabled again.
        /// </summary>
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            if (!Visible && Modal)
            {
                DialogResult = DialogResult.Cancel;
            }
        }

        private void StartDrag(object sender, MouseEventArgs e)
        {
            dragStart = e.Location;
        }

        private void Drag(object sender, MouseEventArgs e)
        {
            if (MOVABLE && e.Button == MouseButtons.Left)
            {
                Location = new Point(Location.X + e.X - dragStart.X, Location.Y + e.Y - dragStart.Y);
            }
        }

        private void PaintCloseGlyph(object sender, PaintEventArgs e)
        {
            int size = 12;
            int left = (closeGlyph.Width - size) / 2;
            int top = (closeGlyph.Height - size) / 2;
            using (Pen pen = new Pen(titleLabel.ForeColor, 2))
            {
                e.Graphics.DrawLine(pen, left, top, left + size, top + size);
                e.Graphics.DrawLine(pen, left + size, top, left, top + size);
            }
        }

        private static Color ReadableOn(Color back)
        {
            return back.GetBrightness() > 0.5f ? Color.Black : Color.White;
        }

        /// <summary>
        /// An HTML colour (#RRGGBB or a colour name); any other text gives no colour.
        /// </summary>
        private static Color? ColorOf(string html)
        {
            if (string.IsNullOrEmpty(html) || !(html.StartsWith("#") || Color.FromName(html).IsKnownColor))
            {
                return null;
            }
            return ColorTranslator.FromHtml(html);
        }
    }
}
