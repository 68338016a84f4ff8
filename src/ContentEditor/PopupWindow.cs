/*
 * A small tool window that runs in one of two modes on the same scrolling panel: a style picker
 * that previews text in a web browser control, or a symbol picker that lists characters by group.
 * LoadStyle and LoadSymbols each clear the panel, build that mode's controls and store the
 * caller's callback in OnEditDone. In style mode, clicking a label toggles a style on a
 * StyledText, redraws the preview and passes the wrapped text back. In symbol mode, choosing a
 * group rebuilds one label per code point, and clicking a label passes its character back.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using Editor;
using Localization;
using System.Drawing;

namespace ContentEditor
{
    public class PopupWindow : Form
    {
        /// <summary>
        /// Holds an inclusive start and end code point for each combo-box entry, in the same order
        /// as the entries, so SelectedIndex indexes straight into this list.
        /// </summary>
        private List<int[]> symbolRanges;
        Font normalFont;
        Font boldFont;
        Font comboBoxFont;
        private FlowLayoutPanel symbolPanel;
        private FlowLayoutPanel optionsPanel;
        private WebBrowser webBrowser;
        private StyledText styleText;
        private Panel panel;
        /// <summary>
        /// Replaced by every LoadStyle or LoadSymbols call. It receives the wrapped styled text in
        /// style mode and a single character in symbol mode.
        /// </summary>
        public Action<string> OnEditDone;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public PopupWindow()
        {
            InitializeComponent();
            normalFont = new Font(StringTable.StyleFontName(), 14, FontStyle.Regular);
            boldFont = new Font(StringTable.StyleFontName(), 14, FontStyle.Bold);
            comboBoxFont = new Font(StringTable.ComboFontName(), 15, FontStyle.Bold);
        }

        private void Documents_Load(object sender, EventArgs e)
        {

        }

        public void LoadStyle(string selectedText, Action<string> onEditStyle)
        {
            OnEditDone = onEditStyle;

            styleText = new StyledText(selectedText);

            // A zero height in a WinForms MaximumSize means no height limit, so the flow panels
            // are capped at the host panel's width and wrap their labels onto new rows.
            Size size = new Size(panel.Size.Width, 0);
            webBrowser = new WebBrowser
            {
                Width = size.Width,
                Height = 50,
                AllowWebBrowserDrop = false,
                WebBrowserShortcutsEnabled = false,
                ScriptErrorsSuppressed = true,
                ScrollBarsEnabled = false
            };

            optionsPanel = new FlowLayoutPanel
            {
                AutoSize = true,
                FlowDirection = FlowDirection.LeftToRight,
                MaximumSize = size,
                Left = 0,
                Padding = new Padding(0)
            };

            // A click passes the label's own text to _Click(string), so each label's text is also
            // the key handed to ToggleStyle.
            var bold = Createlab(new Font(normalFont, FontStyle.Bold), StringTable.nez(), _Click);
            var italic = Createlab(new Font(normalFont, FontStyle.Italic), StringTable.CachedText124(), _Click);
            var underline = Createlab(new Font(normalFont, FontStyle.Underline), StringTable.nfa(), _Click);
            var overline = Createlab(new Font(normalFont, FontStyle.Regular), StringTable.CachedText362() + char.ConvertFromUtf32(773), _Click);
            var strinkethru = Createlab(new Font(normalFont, FontStyle.Strikeout), StringTable.muk(), _Click);
            var red = Createlab(new Font(normalFont, FontStyle.Regular), StringTable.nfb(), _Click);
            red.ForeColor = Color.Red;
            var yellow = Createlab(new Font(normalFont, FontStyle.Regular), StringTable.nfc(), _Click);
            yellow.BackColor = Color.Yellow;

            optionsPanel.Controls.Add(bold);
            optionsPanel.Controls.Add(italic);
            optionsPanel.Controls.Add(underline);
            optionsPanel.Controls.Add(overline);
            optionsPanel.Controls.Add(strinkethru);
            optionsPanel.Controls.Add(red);
            optionsPanel.Controls.Add(yellow);

            panel.Controls.Clear();
            panel.Controls.Add(webBrowser);
            panel.Controls.Add(optionsPanel);
            // This runs after both controls are added, so the options sit directly below the
            // preview's fixed 50-pixel height.
            optionsPanel.Top = webBrowser.Bottom;
            Text = StringTable.StyleWindowTitle();

            // Renders the selected text before any style is toggled, so the preview is not blank
            // when the window opens.
            _Click();
        }

        /// <summary>
        /// The style is toggled first, then the preview is redrawn from the updated state, and only
        /// then does the caller get the text wrapped with the current styles.
        /// </summary>
        private void _Click(string str)
        {
            styleText.ToggleStyle(str);
            _Click();
            OnEditDone?.Invoke(styleText.Wrap(styleText.Text));
        }

        private void _Click()
        {
            string html = styleText.ToMarkup();
            // Assigning DocumentText reloads the browser, so every toggle redraws the whole
            // preview page.
            webBrowser.DocumentText = string.Format(StringTable.PreviewHtmlFormat(), html);
        }

        public void LoadSymbols(Action<string> onClick)
        {
            OnEditDone = onClick;
            _ = NotationToHTMLClass.replaceTag;

            var size = new Size(panel.Size.Width, 0);
            var comboBox = new ComboBox()
            {
                Top = 0,
                DropDownStyle = ComboBoxStyle.DropDownList,
                Width = size.Width,
                Font = boldFont
            };
            comboBox.Items.Add(StringTable.SymbolGroupMath());
            comboBox.Items.Add(StringTable.SymbolGroupGreek());
            comboBox.Items.Add(StringTable.SymbolGroupCurrency());
            comboBox.Items.Add(StringTable.SymbolGroupArrows());
            comboBox.Items.Add(StringTable.SymbolGroupDiacritics());
            comboBox.Items.Add(StringTable.SymbolGroupArabic());

            symbolRanges = new List<int[]>
            {
                new int[]{ 8704, 8959 },    // Mathematical Operators
                new int[]{ 880, 1023 },     // Greek and Coptic
                new int[]{ 8352, 8377 },    // Currency Symbols
                new int[]{ 8592, 8703 },    // Arrows
                new int[]{ 768, 879 },      // Combining Diacritical Marks
                new int[]{ 1535, 1791 },    // Arabic
            };

            comboBox.SelectedIndexChanged += new EventHandler(_SelectedIndexChanged);
            symbolPanel = new FlowLayoutPanel
            {
                AutoSize = true,
                FlowDirection = FlowDirection.LeftToRight,
                MaximumSize = size,
                Left = 0,
                Padding = new Padding(0)
            };

            panel.Controls.Clear();
            panel.Controls.Add(comboBox);
            panel.Controls.Add(symbolPanel);
            symbolPanel.Top = comboBox.Bottom + 20;
            // This is set only after the handler is attached and the symbol panel exists, so the
            // change event fills the panel with the first group straight away.
            comboBox.SelectedIndex = 0;
            Text = StringTable.SymbolWindowTitle();
        }

        private void _SelectedIndexChanged(object sender, EventArgs e)
        {
            ComboBox comboBox = (ComboBox)sender;
            int[] range = symbolRanges[comboBox.SelectedIndex];
            // For the second entry the range is 880 to 1023, which gives 144 labels.
            _Click(range[0], range[1]);
        }

        /// <summary>
        /// Builds a fixed 30 by 30 clickable label. A click reports the label's current Text, and
        /// nothing happens when onClick is null.
        /// </summary>
        private Label Createlab(Font font, string text = "", Action<string> onClick = null)
        {
            var label = new Label
            {
                Text = text,
                BorderStyle = BorderStyle.FixedSingle,
                Width = 30,
                Height = 30,
                AutoSize = false,
                TextAlign = ContentAlignment.MiddleCenter,
                Font = font,
                Margin = new Padding(3),
                Cursor = Cursors.Hand
            };
            label.Click += (o, e) =>
            {
                onClick?.Invoke(((Label)o).Text);
            };
            return label;
        }

        private void _Click(int start, int end)
        {
            // The old labels are copied out before Clear so they can still be disposed, because
            // Clear only detaches controls from the panel.
            var oldLabels = new Control[symbolPanel.Controls.Count];
            symbolPanel.Controls.CopyTo(oldLabels, 0);
            symbolPanel.Controls.Clear();
            foreach (var oldLabel in oldLabels)
            {
                oldLabel.Dispose();
            }
            for (int i = start; i <= end; i++)
            {
                // OnEditDone is read while the labels are built, so each label keeps the callback
                // that was current when its group was shown.
                var symbolLabel = Createlab(normalFont, char.ConvertFromUtf32(i), OnEditDone);
                symbolPanel.Controls.Add(symbolLabel);
            }
        }

        private void Panel_Paint(object sender, PaintEventArgs e)
        {

        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.panel = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // panel
            // 
            this.panel.AutoScroll = true;
            this.panel.Location = new System.Drawing.Point(3, 2);
            this.panel.Name = StringTable.PanelName();
            this.panel.Size = new System.Drawing.Size(654, 342);
            this.panel.TabIndex = 0;
            this.panel.Paint += new System.Windows.Forms.PaintEventHandler(this.Panel_Paint);
            // 
            // PopupWindow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(657, 345);
            this.Controls.Add(this.panel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = StringTable.PopupWindowName();
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = StringTable.PopupWindowName();
            this.Load += new System.EventHandler(this.Documents_Load);
            this.ResumeLayout(false);
        }
    }
}
