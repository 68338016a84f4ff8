/*
 * Builds WinForms controls and modal dialogs with the app's fonts and theme colors, so callers get
 * matching widgets placed by left and top arguments. Several builders measure their text and add a
 * padding constant, keeping the larger of that and the size the caller asked for. Collapsible
 * sections link a header's arrow to the control it hides through the arrow's Tag, and
 * ToggleSectionVisibility reads that link back on each click. WebView2 controls share one static
 * CoreWebView2Environment in the temp folder, which the first CreateWebView2 call starts creating
 * and later calls reuse once it is set. The dialog helpers start from CreateModal, add labels,
 * controls and an optional action button, and then either show the dialog or return it.
 */
using NiceViews;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.WinForms;
using ContentEditor;
using Localization;
using App.Search;
using Adapters;
using Action = System.Action;
using Color = System.Drawing.Color;
using Control = System.Windows.Forms.Control;
using ListView = System.Windows.Forms.ListView;
using TextBox = System.Windows.Forms.TextBox;
using ToolTip = System.Windows.Forms.ToolTip;

namespace Editor
{
    /// <summary>
    /// All members are static, so the constants, colors, shared tooltip and WebView2 environment
    /// below are shared by every control this class builds.
    /// </summary>
    class ControlFactory
    {
        public const int ShadowOffset = 1;
        /// <summary>
        /// Fixed height of line labels and of section header panels.
        /// </summary>
        public const int LineHeight = 25;
        public const int FocusBorderWidth = 1;
        private const int LINE_SPACING = 4;
        private const int GRID_ROW_HEIGHT = 20;
        /// <summary>
        /// Pixels added to the measured text width of buttons (and to the height in CreateButton),
        /// so text does not touch the edges.
        /// </summary>
        private const int TEXT_PADDING = 10;
        /// <summary>
        /// Pixels added to the measured text width in CreateLabel and AutoWidthLabel.
        /// </summary>
        private const int LABEL_PADDING = 15;
        /// <summary>
        /// Left margin of the browser in a collapsible browser section, which indents it under its
        /// header row.
        /// </summary>
        private const int REMARK_PADDING = 20;
        private const int SPINNER_PADDING = 7;
        private const int BUTTON_PADDING = 10;
        private const int NUMBER_WIDTH = 0;

        /// <summary>
        /// One balloon tooltip serves every collapsible-section arrow. SetToolTip replaces the text
        /// for that one control only, so each arrow keeps its own text.
        /// </summary>
        public static ToolTip SharedToolTip = new ToolTip { IsBalloon = true };

        /// <summary>
        /// Parsed once from an HTML color string when the class is first used. CreateButton uses it
        /// as the back color.
        /// </summary>
        static Color PrimaryColor = ColorTranslator.FromHtml(StringTable.PrimaryColorHtml());
        static Color WhiteColor = Color.White;
        /// <summary>
        /// Fully opaque, with red 192 and green and blue at 255. It is the text color of section
        /// headers.
        /// </summary>
        static Color LightTextColor = Color.FromArgb(0xFF, 192, 0xFF, 0xFF);
        public static Color DividerColor = ColorTranslator.FromHtml(StringTable.DividerColorHtml());

        /// <summary>
        /// Outer margin of the panel built by CreateCollapsibleBrowserSection.
        /// </summary>
        static Padding LabelMargin = new Padding(20, 5, 20, 0);

        /// <summary>
        /// Height is always LineHeight (25). Width comes from the caller and is not measured from
        /// the text.
        /// </summary>
        public static LineLabel CreateLineLabel(string text, int width, int top = 0, int left = 0)
        {
            return new LineLabel
            {
                Font = AppFonts.BodyBoldFont,
                ForeColor = ThemeColors.DarkGrayShade,
                LineColor = ThemeColors.AccentBackColor,
                Text = text,
                Width = width,
                Height = LineHeight,
                Left = left,
                Top = top
            };
        }

        /// <summary>
        /// Builds a pill-shaped button. Radius is half the height, so the default height of 40
        /// gives a radius of 20 and full round ends.
        /// </summary>
        public static RoundButton CreateRoundButton(string text, int width = 0, int height = 40, int left = 0, int top = 0, Color? customColor = null, Image image = null)
        {
            // With no custom color, the fill is ActiveColor. The text color is then derived from
            // that fill, so text and fill contrast.
            var fillColor = customColor ?? ThemeColors.ActiveColor;
            // The width is the larger of the requested width and the measured text plus 10. For
            // example, width 0 with text measuring 58 gives 68, while a requested 100 stays 100.
            var wid = Math.Max(width, TextRenderer.MeasureText(text, AppFonts.BodyFont).Width + TEXT_PADDING);
            var btn = new RoundButton
            {
                Left = left,
                Top = top,
                Height = height,
                Radius = height / 2,
                Width = wid,
                Text = text,
                FillColor = fillColor,
                Font = AppFonts.BodyFont,
                ForeColor = CustomGraphics.ForeColorFromBackColor(fillColor),
                Cursor = Cursors.Hand,
                TextAlign = ContentAlignment.MiddleLeft,
                ImageAlign = ContentAlignment.MiddleLeft,
                ImagePad = 6,
                TextPad = 2,
                AnchorTextToImage = true
            };
            // The icon is tinted with the same fore color as the text, so icon and label match on
            // any fill.
            if (image != null)
                btn.Image = CustomGraphics.Tint(image, btn.ForeColor);
            else
            {
                // Without an image, the left-aligned, image-anchored layout set above has nothing
                // to anchor to, so the text is centered instead.
                btn.TextAlign = ContentAlignment.MiddleCenter;
                btn.AnchorTextToImage = false;
            }
            return btn;
        }

        /// <summary>
        /// Sizes a flat button from its text. The control is created first because the measuring
        /// Graphics comes from the button itself.
        /// </summary>
        public static Button CreateButton(string text, int width = 0, int height = 0, int top = 0, int left = 0)
        {
            var font = AppFonts.BodyFont;
            var btn = new Button
            {
                Text = text,
                Cursor = Cursors.Hand,
                Top = top,
                Left = left,
                FlatStyle = FlatStyle.Popup,
                BackColor = PrimaryColor,
                ForeColor = WhiteColor,
                Font = font
            };
            var gfx = btn.CreateGraphics();
            // MeasureString returns floats, and Convert.ToInt32 rounds them to the nearest
            // integer. A measure of 47.6 × 18.2 becomes 48 × 18, then 58 × 28 after the padding.
            var size = gfx.MeasureString(text, AppFonts.BodyFont);
            var wid = Convert.ToInt32(size.Width) + TEXT_PADDING;
            var hei = Convert.ToInt32(size.Height) + TEXT_PADDING;
            // A requested size only wins when it is larger than the measured text plus padding.
            // The default of 0 always yields the measured size.
            width = Math.Max(width, wid);
            height = Math.Max(height, hei);
            btn.Width = width;
            btn.Height = height;
            return btn;
        }

        /// <summary>
        /// AutoSize is turned off so that the computed width and height stick instead of being
        /// replaced by the label's own sizing.
        /// </summary>
        public static Label CreateLabel(
            string text, 
            int top = 0,
            int left = 0,
            int width = 0,
            int height = 0,
            Font font = null
            )
        {
            font = GetFont(font);
                
            var label = new Label
            {
                Text = text,
                Top = top,
                Left = left,
                AutoSize = false,
                Font = font,
                ForeColor = ThemeColors.DefaultTextColor,
                TextAlign = ContentAlignment.MiddleLeft
            };
            
            // Measuring only happens when at least one size is 0, and a non-zero size from the
            // caller is kept. For example, width 0 and height 30 with text measuring 80.3 wide
            // gives width 95 and height 30.
            if (width == 0 || height == 0)
            {
                var size = label.CreateGraphics().MeasureString(text, font);
                width = width == 0 ? Convert.ToInt32(size.Width) + LABEL_PADDING : width;
                // Measured heights get 4 pixels of padding, not LABEL_PADDING.
                height = height == 0 ? Convert.ToInt32(size.Height) + 4 : height;
            }
            label.Width = width;
            label.Height = height;
            return label;
        }

        /// <summary>
        /// Resets only the width, from the label's current text and font. Call it after changing
        /// Text or Font, because the height is left as it is.
        /// </summary>
        public static void AutoWidthLabel(Label label)
        {
            var size = label.CreateGraphics().MeasureString(label.Text, label.Font);
            label.Width = Convert.ToInt32(size.Width) + LABEL_PADDING;
        }

        /// <summary>
        /// Substitutes the body font for null, so every builder that takes an optional font shares
        /// the same default.
        /// </summary>
        static Font GetFont(Font font)
        {
            if (font == null)
                font = AppFonts.BodyFont;
            return font;
        }

        public static ComboBox CreateComboBox(
            int width,
            int top = 0,
            int left = 0,
            Font font = null)
        {
            // DropDownList lets the user pick only from the items. Typing free text is not
            // possible, so callers must fill Items before a choice can be made.
            font = GetFont(font);
            var field = new ComboBox
            {
                Width = width,
                Top = top,
                Left = left,
                Font = font,
                DropDownStyle = ComboBoxStyle.DropDownList,
                Margin = new Padding(0)
            };
            return field;
        }

        /// <summary>
        /// Builds a centered caption with a 1-pixel divider on each side, inside a panel that is
        /// LineHeight tall.
        /// </summary>
        public static Panel CreateSectionHeader(string text, int width, int top = 0, int left = 0)
        {
            var height = LineHeight;
            var lbl = CreateLabel(text, font: AppFonts.BodyFont);
            lbl.TextAlign = ContentAlignment.MiddleCenter;
            lbl.ForeColor = LightTextColor;

            // Each side line takes half of the width the label leaves free. With width 300 and
            // label width 100, each line is 100 and the label sits at 100..200. Integer division
            // drops an odd pixel, so width 301 leaves the last pixel empty.
            var sideWidth = (width - lbl.Width) / 2;
            // The lines sit one pixel above the label's vertical middle. A label 22 pixels high
            // puts them at 10.
            var lineTop = (lbl.Height / 2) - 1;
            lbl.Left = sideWidth;
            lbl.Top = 0;            
            
            var panel = new Panel
            {
                Width = width,
                Height = height,
                Top = top,
                Left = left
            };
            
            var leftLine = new Label { Height = 1, BackColor = DividerColor, Width = sideWidth, Left = 0, Top = lineTop };
            // The right line starts where the label ends, so the two lines and the label cover the
            // width without overlap.
            var rightLine = new Label { Height = 1, BackColor = DividerColor, Width = sideWidth, Left = lbl.Right, Top = lineTop };
            
            panel.Controls.Add(lbl);                    
            panel.Controls.Add(leftLine);
            panel.Controls.Add(rightLine);
            return panel;
        }

        /// <summary>
        /// A 1-pixel-high label used as a horizontal rule. With no custom color it uses
        /// DividerColor.
        /// </summary>
        public static Label CreateDivider(int width, int top = 0, int left = 0, Color? customColor = null)
        {
            var color = customColor ?? DividerColor;
            return new Label { Height = 1, BackColor = color, Width = width, Left = left, Top = top };
        }

        public static DateTimePicker CreateDatePicker(
            int width = 0,
            int top = 0,
            int left = 0)
        {
            // A spin-button picker using the custom format from StringTable. Its starting value is
            // set through Text from StringTable.TimeNow(), so that string must suit the format.
            // Width defaults to 0, so callers normally pass one.
            return new DateTimePicker
            {
                Width = width,
                Left = left,
                Top = top,
                Font = AppFonts.BodyFont,
                Format = DateTimePickerFormat.Custom,
                CustomFormat = StringTable.TimeFormat(),
                ShowUpDown = true,
                Text = StringTable.TimeNow()
            };
        }

        /// <summary>
        /// Builds a top-down panel with a collapsible header row above a WebBrowser. The browser is
        /// handed back through the out parameter so the caller can load it, and clicking the header
        /// arrow hides or shows it.
        /// </summary>
        public static FlowLayoutPanel CreateCollapsibleBrowserSection(string title, out WebBrowser webBrowser, Label descriptionLabel = null, bool isVisible = true, int top = 0)
        {
            var panel = new FlowLayoutPanel
            {
                Left = 0,
                Top = top,
                FlowDirection = FlowDirection.TopDown,
                AutoSize = true,
                AutoSizeMode = AutoSizeMode.GrowAndShrink,
                Visible = isVisible,
                Margin = LabelMargin
            };
            // Resize handling comes from ResizeHandler and is attached to the outer panel, which
            // grows and shrinks with its content.
            panel.Resize += ResizeHandler.StretchLastMinWidth_Resize;

            // Drops, shortcuts, the context menu and script error prompts are turned off. The
            // browser starts 30 pixels high.
            webBrowser = new WebBrowser()
            {
                AllowWebBrowserDrop = false,
                Margin = new Padding(REMARK_PADDING, 0, 0, 0),
                Left = 0,
                ScrollBarsEnabled = false,
                ScriptErrorsSuppressed = true,
                WebBrowserShortcutsEnabled = false,
                IsWebBrowserContextMenuEnabled = false,
                Height = 30
            };

            // The header gets the browser as its toggled control. It is added before the browser,
            // so the top-down flow places it above.
            var flowPanel = CreateCollapsibleSection(title, webBrowser, descriptionLabel);

            panel.Controls.Add(flowPanel);
            // The DocumentCompleted handler from ResizeHandler runs each time a document finishes
            // loading in this browser.
            webBrowser.DocumentCompleted += ResizeHandler.WebBrowser_DocumentCompleted;
            panel.Controls.Add(webBrowser);

            return panel;
        }

        /// <summary>
        /// Builds only the header row: arrow, bold title and optional description. The toggled
        /// control is not added here; the caller must place it, as CreateCollapsibleBrowserSection
        /// does.
        /// </summary>
        public static FlowLayoutPanel CreateCollapsibleSection(
            string title,
            Control control,
            Label descriptionLabel = null
            )
        {
            var flowMain = new FlowLayoutPanel { FlowDirection = FlowDirection.LeftToRight, AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink };
            

            var pictureBox = new PictureBox
            {
                SizeMode = PictureBoxSizeMode.Zoom,
                Width = 20,
                Height = 20,
                Cursor = Cursors.Hand
            };            
            // The header starts in the expanded state, so it gets the down arrow and the tooltip
            // that ToggleSectionVisibility pairs with that state.
            SharedToolTip.SetToolTip(pictureBox, StringTable.PageSettings_U());   
            pictureBox.Image = ContentEditor.Properties.Resources.arrow_down;
            
            var label = new Label
            {
                Text = title,
                AutoSize = true,
                Font = AppFonts.BodyBoldFont,
                ForeColor = Color.Black
            };

            pictureBox.Click += ToggleSectionVisibility;
            flowMain.Controls.Add(pictureBox);
            flowMain.Controls.Add(label);
            

            // This Tag is the only link between the arrow and its section. ToggleSectionVisibility
            // reads it back, so it must stay a Control.
            pictureBox.Tag = control;

            if (descriptionLabel != null)
                flowMain.Controls.Add(descriptionLabel);

            return flowMain;
        }

        /// <summary>
        /// Expects a PictureBox sender whose Tag holds a Control, as set up by
        /// CreateCollapsibleSection. Any other sender or Tag leaves a null here and throws.
        /// </summary>
        public static void ToggleSectionVisibility(object sender, EventArgs e)
        {
            var section = (sender as Control).Tag as Control;
            // The old visibility is read before flipping it, and the branch below depends on it. A
            // section that was visible becomes hidden and gets the right arrow and tooltip V. A
            // hidden section becomes visible and gets the down arrow and tooltip U.
            var vis = section.Visible;

            section.Visible = !vis;
            var arrow = sender as PictureBox;
            if (vis)
            {
                arrow.Image = ContentEditor.Properties.Resources.arrow_right;
                SharedToolTip.SetToolTip(arrow, StringTable.PageSettings_V());
            }
            else
            {
                arrow.Image = ContentEditor.Properties.Resources.arrow_down;
                SharedToolTip.SetToolTip(arrow, StringTable.PageSettings_U());
            }
        }

        /// <summary>
        /// Builds an image list item. The object id rides in Tag (empty by default) for callers to
        /// read back, the height is fixed at 36, and Init runs last, after every property is
        /// assigned.
        /// </summary>
        public static ButtonItem CreateListItem(string text, Image image, Lib.ItemAlignment alignment, string objectId = "", int imageSize = 26)
        {
            var item = new ButtonItem(text, image, imageSize)
            {
                TextColor = ThemeColors.TertiaryBackColor,
                LineColor = ThemeColors.AccentBackColor,
                ShadowColor = Color.WhiteSmoke,
                ActiveBackgroundColor = Color.White,
                Font = AppFonts.BodyBoldFont
            };
            item.Alignment = alignment;
            item.Tag = objectId;
            item.SetHeight(36);
            item.Init();
            return item;
        }

        /// <summary>
        /// Same pattern as CreateListItem, but the text and line colors are swapped and no height
        /// is set, so the ToolItem keeps its own.
        /// </summary>
        public static ToolItem CreateIconListItem(string text, Image image, Lib.ItemAlignment alignment, string objectId = "", int imageSize = 26)
        {
            var item = new ToolItem(text, image, imageSize)
            {
                TextColor = ThemeColors.AccentBackColor,
                LineColor = ThemeColors.TertiaryBackColor,
                ShadowColor = Color.WhiteSmoke,
                ActiveBackgroundColor = Color.White,
                Font = AppFonts.BodyBoldFont,
            };
            item.Alignment = alignment;
            item.Tag = objectId;
            item.Init();
            return item;
        }

        /// <summary>
        /// Text-only variant of the list items. imageSize is still passed on to the TextItem
        /// constructor.
        /// </summary>
        public static TextItem CreateSimpleListItem(string text, Lib.ItemAlignment alignment, string objectId = "", int imageSize = 26)
        {
            var item = new TextItem(text, imageSize);
            item.TextColor = ThemeColors.AccentBackColor;
            item.LineColor = ThemeColors.TertiaryBackColor;
            item.ShadowColor = Color.WhiteSmoke;
            item.ActiveBackgroundColor = Color.White;
            item.Font = AppFonts.BodyBoldFont;
            item.Alignment = alignment;
            item.Tag = objectId;            
            item.Init();
            return item;
        }

        /// <summary>
        /// WIDTH and HEIGHT are ModalSize steps, not pixels. Every dialog helper in this class
        /// starts from this method, so changing the colors or icon here changes all of them.
        /// </summary>
        public static ModalDialog CreateModal(
            ModalSize WIDTH = ModalSize.MEDIUM,
            ModalSize HEIGHT = ModalSize.MEDIUM
            )
        {
            var modal = new ModalDialog
            {
                Font = AppFonts.BodyFont
            };
            modal.WIDTH = WIDTH;
            modal.HEIGHT = HEIGHT;

            modal.MODAL_BACKCOLOR = ThemeColors.HeaderBackColor;
            modal.BAR_BACKCOLOR = ThemeColors.SecondaryBackColor;
            
            modal.Icon = AppImages.GetLogoIcon();
            return modal;
        }

        /// <summary>
        /// FieldHeight takes the caller's height, while the control's own Height is fixed at 36.
        /// The owner control is passed to the BorderedTextBox constructor.
        /// </summary>
        public static BorderedTextBox CreateTextField(
            Control owner,
            string text,
            int width,
            int height,            
            int left = 0)
        {
            BorderedTextBox field = new BorderedTextBox(owner);
            field.FieldHeight = height;
            field.Text = text;
            field.Font = AppFonts.BodyFont;
            field.ForeColor = Color.Black;
            field.Width = width;
            field.Height = 36;
            field.TextPadding = 10;
            field.BorderColor = ThemeColors.HighlightBaseColor;
            field.Margin = new Padding(4);
            field.Left = left;
            return field;
        }

        /// <summary>
        /// The pattern is compiled once per call and checked on each change. IsMatch succeeds if
        /// any part of the text matches, so the pattern must be anchored with ^ and $ to check the
        /// whole text. With the pattern \d, "a1" passes.
        /// </summary>
        public static void AddRegexInputFilter(TextInput inputBox, string pattern, string msg = "Invalid Input")
        {
            var rx = new System.Text.RegularExpressions.Regex(pattern);

            // TextChanged fires after each change of the text, typed, deleted or pasted, so the
            // check sees the text as it now is.
            inputBox.GetTextBox().TextChanged += (sender, e) =>
            {
                var text = inputBox.GetTextBox().Text;

                // On a mismatch the error shows with msg. On a match it is hidden and its text
                // reset to StringTable.CachedText54(), so a fix clears the previous message.
                if (!rx.IsMatch(text))
                {
                    inputBox.SetErrorVisible(true);
                    inputBox.SetErrorText(msg);
                }
                else
                {                    
                    inputBox.SetErrorVisible(false);
                    inputBox.SetErrorText(StringTable.CachedText54());
                }
            };
        }

        /// <summary>
        /// Builds a three-item import menu. The callback gets the clicked item's display text, so
        /// callers must compare it with the same StringTable strings used here. A null callback
        /// makes clicks do nothing.
        /// </summary>
        public static ContextMenuStrip CreateImportMenu(Action<string> act)
        {
            var mnuFormat = new ContextMenuStrip
            {
                Items = {
                    { StringTable.Linked_BToolstrip_LPage(), ContentEditor.Properties.Resources.xls_import },
                    {StringTable.Linked_BToolstrip_LCsv(), ContentEditor.Properties.Resources.csv_import},
                    { StringTable.Linked_BToolstrip_Llink(), ContentEditor.Properties.Resources.link }
                }
            };
            mnuFormat.ItemClicked += (sender, e) =>
            {
                act?.Invoke(e.ClickedItem.Text);                
            };
            mnuFormat.Cursor = Cursors.Hand;
            return mnuFormat;
        }

        /// <summary>
        /// The title argument becomes the centered body label, and msg is passed to SetTitle. With
        /// no button text no button is added, and the dialog closes only through its close control.
        /// </summary>
        public static void ShowMessageDialog(string title, string msg, string buttonText = "", Action<ModalDialog> action = null, Form form = null)
        {
            ModalDialog box = CreateModal(ModalSize.SMALL, ModalSize.MEDIUM);            
            box.AddLabel(title, false, ContentAlignment.MiddleCenter);
            box.HEADERSEPARATION = 20;

            if (!string.IsNullOrEmpty(buttonText))
            {
                // The dialog closes before the callback runs, and the callback gets the closed
                // box.
                box.AddButton(buttonText, null, (sender,e) => {
                    box.CloseDialog();
                    action?.Invoke(box);
                });
            }            

            box.SetTitle(msg);
            box.SetClosable(true);
            box.MOVABLE = true;

            // An owner form is used when given. Either way ShowDialog does not return until the
            // dialog closes.
            if (form != null)
            {                
                box.ShowDialog(form);
            }
            else
            {
                box.ShowDialog();
            }
        }

        /// <summary>
        /// Unlike CreateDatePicker, no custom format is set, so the picker keeps its default format
        /// and starts at its default value.
        /// </summary>
        public static DateTimePicker CreateTimePicker(int width = 100, int left = 0, int top = 0)
        {
            var picker = new DateTimePicker
            {
                Font = AppFonts.BodyFont,
                Width = width,
                Left = left,
                Top = top
            };
            return picker;
        }

        /// <summary>
        /// The width defaults to 30 pixels and covers the whole control, box and text together, so
        /// callers with longer text pass a wider value.
        /// </summary>
        public static CheckBox CreateCheckBox(string text, int width = 30, int left = 0, int top = 0, bool isChecked = false)
        {         
             return new CheckBox
             {
                 Text = text,
                 Width = width,
                 Left = left,
                 Top = top,
                 Font = AppFonts.BodyFont,
                 ForeColor = ThemeColors.DefaultTextColor,
                 Checked = isChecked
             };
        }

        /// <summary>
        /// A read-only grid with no user row adding, deleting or column reordering. Its header is
        /// fixed at 32 pixels, columns size to all cells, and rows alternate WhiteSmoke and White.
        /// </summary>
        public static DataGridView CreateDataGrid(int width = 200, int height = 400)
        {
            return new DataGridView
            {
                Width = width,
                Height = height,
                Font = AppFonts.BodyFont,
                BorderStyle = BorderStyle.None,
                ColumnHeadersHeight = 32,
                ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing,
                BackgroundColor = Color.White,
                AllowUserToDeleteRows = false,
                AllowUserToAddRows = false,
                AllowUserToOrderColumns = false,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells,
                ReadOnly = true,
                ForeColor = Color.Black,
                RowsDefaultCellStyle =
                {
                    BackColor = Color.WhiteSmoke
                },
                AlternatingRowsDefaultCellStyle =
                {
                    BackColor = Color.White
                },
                ColumnHeadersDefaultCellStyle =
                {
                    Font = AppFonts.BodyBoldFont,
                    ForeColor = Color.Black
                }
            };
        }

        /// <summary>
        /// Uses the same settings as CreateDataGrid for DataGridViewEx. A style change in one
        /// should be made in the other to keep the grids alike.
        /// </summary>
        public static DataGridViewEx CreateDataGridEx(int width = 200, int height = 400)
        {
            return new DataGridViewEx
            {
                Width = width,
                Height = height,
                Font = AppFonts.BodyFont,
                BorderStyle = BorderStyle.None,
                ColumnHeadersHeight = 32,
                ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing,
                BackgroundColor = Color.White,
                AllowUserToDeleteRows = false,
                AllowUserToAddRows = false,
                AllowUserToOrderColumns = false,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells,
                ReadOnly = true,
                ForeColor = Color.Black,
                RowsDefaultCellStyle =
                {
                    BackColor = Color.WhiteSmoke
                },
                AlternatingRowsDefaultCellStyle =
                {
                    BackColor = Color.White
                },
                ColumnHeadersDefaultCellStyle =
                {
                    Font = AppFonts.BodyBoldFont,
                    ForeColor = Color.Black
                }
            };
        }

        /// <summary>
        /// Handles only the menu's top-level items; items in nested dropdowns are left unchanged.
        /// Running it again tints and resizes images that were already tinted.
        /// </summary>
        public static void ApplyMenuIconTint(ContextMenuStrip menu)
        {
            foreach (ToolStripItem item in menu.Items)
            {                
                if (item.Image != null)
                {
                    // Each image is tinted with the accent color and resized to 28×28. Items
                    // without an image still get the scaling setting below.
                    item.Image = CustomGraphics.ResizeImage(CustomGraphics.Tint(item.Image, ThemeColors.AccentBackColor), new Size(28, 28), true);
                }
                // With scaling off, the 28×28 icons are drawn at that size rather than being
                // fitted to the strip's default image size.
                item.ImageScaling = ToolStripItemImageScaling.None;
            }
        }

        public static TextLabel CreateCaptionBox(string text, int width = 400, int height = 40, int fontSize = 30)
        {
            TextLabel field = new TextLabel();
            field.SetText(text);
            field.Width = width;
            field.Height = height;
            field.BorderColor = ThemeColors.HighlightBaseColor;
            field.TextColor = Color.Black;
            field.BackgroundColor = ThemeColors.PanelColor;
            field.FocusBorderColor = Color.Black;
            field.FontSize = fontSize;
            field.Font = AppFonts.BodyFont;
            // The border thickness is a quarter of the height, so the default 40 gives 10.
            field.BorderThickness = height / 4;
            return field;
        }
        /// <summary>
        /// A picker with only the body font set. The date range helpers below use it for both of
        /// their pickers.
        /// </summary>
        public static DateTimePicker CreateDefaultDatePicker() {
            DateTimePicker picker = new DateTimePicker();
            picker.Font = AppFonts.BodyFont;
            return picker;
        }

        /// <summary>
        /// Returns the dialog without showing it, so the caller must show it. Generate closes it
        /// and calls action with a title, the start and end as seconds, and the two raw FILETIME
        /// values.
        /// </summary>
        public static ModalDialog ShowDateRangeDialog(string prefix, Action<string, int, int, long, long> action)
        {
            ModalDialog box = CreateModal(ModalSize.SMALL, ModalSize.SMALL);
            var fromPicker = CreateDefaultDatePicker();
            var toPicker = CreateDefaultDatePicker();
            
            box.AddLabel(StringTable.Calendar_Fry(), false, ContentAlignment.TopLeft, 0.0f, 0.3f, false);
            box.AddControl(fromPicker, 0.7f, false);

            box.AddLabel(StringTable.Calendar_To(), false, ContentAlignment.TopLeft, 0.0f, 0.3f, false);
            box.AddControl(toPicker, 0.7f, false);

            box.SetTitle(StringTable.Calendar_Search());
            box.HEADERSEPARATION = 20;
            box.AddButton(StringTable.Report_Generate_U(), null, new EventHandler((sender, e) =>
            {
                box.CloseDialog();

                // Each picker value goes through FILETIME and Common.CSharpToPhPTime and is then
                // cast to int.
                var fromSeconds = (int)Common.CSharpToPhPTime(fromPicker.Value.ToFileTime());
                var toSeconds = (int)Common.CSharpToPhPTime(toPicker.Value.ToFileTime());
                // Integer division rounds the start down to a multiple of 86400, and the end goes
                // to the last second of its 86400 block. For example, 1000000 gives a start of
                // 950400, and as an end it gives 1036799. Both days are included whole.
                fromSeconds = fromSeconds / 86400 * 86400;
                toSeconds = toSeconds / 86400 * 86400 + 86399;

                // The title joins localized fragments with the caller's prefix and both dates,
                // each converted with ToLocalTime and the report date format.
                var title = string.Concat(
                    StringTable.ReportRangeTitle(),
                    prefix,
                    StringTable.ReportRangeFrom(),
                    fromPicker.Value.ToLocalTime().ToString(StringTable.ReportDateFormat()),
                    StringTable.ReportRangeTo(),
                    toPicker.Value.ToLocalTime().ToString(StringTable.ReportDateFormat()));

                action?.Invoke(title, fromSeconds, toSeconds, fromPicker.Value.ToFileTime(), toPicker.Value.ToFileTime());
            }));

            return box;
        }
        
         /// <summary>
         /// Adds the same labeled from and to pickers as ShowDateRangeDialog to a dialog the caller
         /// already has, with no button. It returns them in the order from, then to.
         /// </summary>
         public static DateTimePicker[] CreateDateRangePickers(ModalDialog box)
        {
            var fromPicker = CreateDefaultDatePicker();
            var toPicker = CreateDefaultDatePicker();

            box.AddLabel(StringTable.Calendar_Fry(), false, ContentAlignment.TopLeft, 0.0f, 0.3f, false);
            box.AddControl(fromPicker, 0.7f, false);

            box.AddLabel(StringTable.Calendar_To(), false, ContentAlignment.TopLeft, 0.0f, 0.3f, false);
            box.AddControl(toPicker, 0.7f, false);

            return new []{fromPicker, toPicker};
        }

        /// <summary>
        /// A plain browser with drops, shortcuts, the context menu, scroll bars and script error
        /// prompts turned off.
        /// </summary>
        public static WebBrowser CreateWebBrowser(int left = 0, int top = 0, int width = 100, int height = 50)
        {
            return new WebBrowser
            {
                Left = left,
                Top = top,
                Height = height,
                Width = width,
                AllowWebBrowserDrop = false,
                ScrollBarsEnabled = false,
                ScriptErrorsSuppressed = true,
                WebBrowserShortcutsEnabled = false,
                IsWebBrowserContextMenuEnabled = false
            };
        }

        /// <summary>
        /// Despite its name, forecolor sets the badge's fill, with HighlightColor as the default.
        /// The text color is derived from that fill.
        /// </summary>
        public static StatusIcon CreateBadge(string text, Color? forecolor = null, Font font = null)
        {
            font = font == null ? AppFonts.BodyFont : font;
            var backcolor = forecolor ?? ThemeColors.HighlightColor;
            var foreColor = CustomGraphics.ForeColorFromBackColor(backcolor);
            var size = CustomGraphics.TextSize(text, font, 0, 0);

            // The width is the text width plus twice the text height, and the height is the text
            // height plus 8. Text measuring 40×16 gives a 72×24 badge.
            return new StatusIcon
            {
                Text = text,
                ForeColor = foreColor,
                FillColor = backcolor,
                Font = font,
                Width = Convert.ToInt32((size.Width + size.Height * 2)),
                Height = Convert.ToInt32(size.Height) + 8,
                TextAlign = ContentAlignment.MiddleCenter
            };
        }

        public static RoundButton CreateArrowButton(int left = 0, int top = 0)
        {
            // Created at 0,0 and moved afterwards. Because an image is passed, CreateRoundButton
            // keeps the text anchored to the image, and the next line centers the image.
            var button = CreateRoundButton(StringTable.CachedText54(), 40, 32, 0, 0, new Color?(ThemeColors.ActiveColor), ContentEditor.Properties.Resources.arrow_down1);
            button.ImageAlign = ContentAlignment.MiddleCenter;
            button.Left = left;
            button.Top = top;
            return button;
        }

        /// <summary>
        /// Panel1 is fixed, so resizing the container changes only Panel2. Width is assigned before
        /// SplitterDistance, so the 300-pixel distance is applied within an 800-pixel container.
        /// </summary>
        public static SplitContainer CreateSplitContainer()
        {
            var splt = new SplitContainer
            {
                IsSplitterFixed = false,
                SplitterWidth = 8,
                Width = 800,
                Panel1 =
                {
                    BackColor = ThemeColors.PrimaryBackColor
                },
                Panel2 =
                {
                    BackColor = ThemeColors.PrimaryBackColor
                },
                SplitterDistance = 300,
                FixedPanel = FixedPanel.Panel1
            };

            return splt;
        }

        public static TreeView CreateTreeView(int left = 0, int top = 0)
        {            
            // Labels cannot be edited, and each row is 32 pixels high.
            var tree = new TreeView
            {
                Left = left,
                Top = top,
                Width = 100,
                Height = 200,
                ItemHeight = 32,
                Font = AppFonts.BodyFont,
                ForeColor = ThemeColors.DefaultTextColor,
                BorderStyle = BorderStyle.None,
                ShowPlusMinus = true,
                LabelEdit = false,
                Cursor = Cursors.Hand,
                BackColor = ThemeColors.PrimaryBackColor
            };

            // Image list
            System.Windows.Forms.ImageList imgList = new System.Windows.Forms.ImageList();
            // The node images are both 30×30. Index 0 is the right arrow, which ImageIndex sets as
            // the default, and index 1 is the down arrow.
            var imgSize = 30;
            Size size = new Size(imgSize, imgSize);
            imgList.ImageSize = size;
            imgList.Images.Add(CustomGraphics.ResizeImage(ContentEditor.Properties.Resources.arrow_right1, size, true));
            imgList.Images.Add(CustomGraphics.ResizeImage(ContentEditor.Properties.Resources.arrow_down1, size, true));
            tree.ImageList = imgList;
            tree.ImageIndex = 0;

            // The state images are index 0, an empty ring, and index 1, a filled circle tinted
            // with FooterColor. Nodes choose between them through StateImageIndex.
            System.Windows.Forms.ImageList stateimgList = new System.Windows.Forms.ImageList();
            stateimgList.Images.Add(CustomGraphics.ResizeImage(ContentEditor.Properties.Resources.ring_circle, size, true));
            stateimgList.Images.Add(CustomGraphics.Tint(CustomGraphics.ResizeImage(ContentEditor.Properties.Resources.filled_circle, size, true), ThemeColors.FooterColor));
            tree.StateImageList = stateimgList;

            return tree;
        }

        /// <summary>
        /// Both number backgrounds are the same color, so the line-number gutter is a single solid
        /// color with no border.
        /// </summary>
        public static Ionic.WinForms.RichTextBoxEx CreateLineNumberedEditor(int width = 100, int height = 50, int left = 0, int top = 0)
        {
            var tbox = new Ionic.WinForms.RichTextBoxEx
            {
                Left = left,
                Top = top,
                Width = width,
                Height = height,
                Font = AppFonts.BodyFont,
                NumberFont = AppFonts.BodyFont,
                NumberBackground1 = ThemeColors.HighlightColor,
                NumberBackground2 = ThemeColors.HighlightColor,
                NumberBorderThickness = 0, 
                NumberColor = ThemeColors.TooltipColor,
                ShowLineNumbers = true, 
                NumberPadding = 8
            };
            return tbox;
        }

        public static System.Windows.Forms.RichTextBox CreateRichTextBox(int width = 100, int height = 50, int left = 0, int top = 0)
        {
            var tbox = new System.Windows.Forms.RichTextBox
            {
                Left = left,
                Top = top,
                Width = width,
                Height = height,
                Font = AppFonts.BodyFont
            };
            return tbox;
        }

        public static System.Windows.Forms.TextBox CreateTextBox(int width = 100, int height = 50, int left = 0, int top = 0)
        {
            var tbox = new System.Windows.Forms.TextBox
            {
                Left = left,
                Top = top,
                Width = width,
                Height = height,
                Font = AppFonts.BodyFont
            };
            return tbox;
        }

        public static RoundButton CreateAnchoredArrowButton(int left = 0, int top = 0)
        {
            var button = CreateRoundButton(StringTable.CachedText54(), 40, 32, 0, 0, new Color?(ThemeColors.GridLineColor), ContentEditor.Properties.Resources.arrow_down1);
            button.ImagePad = 4;
            button.ImageAlign = ContentAlignment.MiddleCenter;
            button.Text = StringTable.CachedText54();
            button.AnchorTextToImage = true;
            button.Top = top;
            button.Left = left;
            return button;
        }

        public static ToggleSwitch CreateStatusItem(int width = 80, int height = 32)
        {
            var toggle = new ToggleSwitch();
            toggle.ValueMember = StringTable.CachedText338();
            toggle.DisplayMember = StringTable.CachedText339();
            toggle.Font = AppFonts.BodyFont;
            toggle.Width = width;
            toggle.Height = height;
            return toggle;
        }


        /// <summary>
        /// Returns null when no WebView2 runtime is installed, since that exception is caught and
        /// ret keeps its initial value.
        /// </summary>
        public static string GetWebView2Version()
        {
            string ret = null;
            try
            {
                ret = CoreWebView2Environment.GetAvailableBrowserVersionString();
            }
            catch (WebView2RuntimeNotFoundException)
            {
            }
            return ret;
        }
        
        /// <summary>
        /// Shared by every WebView2 built here, and null until the first CreateAsync finishes.
        /// </summary>
        private static CoreWebView2Environment env;
        /// <summary>
        /// This is async void, so callers cannot await it and it returns at the first await. Any
        /// failure is swallowed. If creating the environment fails, env stays null and the next
        /// CreateWebView2 tries again. While env is still null, each call starts its own creation,
        /// and env ends up as whichever finishes last.
        /// </summary>
        public static async void InitializeWebView2Async(WebView2 browser = null)
        {            
            try
            {
                // The user data folder is the system temp path.
                env = await CoreWebView2Environment.CreateAsync(userDataFolder: System.IO.Path.GetTempPath());

                if (browser != null)
                {
                    try {
                        await browser.EnsureCoreWebView2Async(env);                        
                    } catch { }
                }                
            }
            catch { }
        }
        
        /// <summary>
        /// The callback gets the browser and whether initialization succeeded, and it runs from
        /// CoreWebView2InitializationCompleted. The browser is returned before that happens, so the
        /// caller can add it to a form at once.
        /// </summary>
        public static WebView2 CreateWebView2(Action<WebView2, bool> act)
        {
            WebView2 browser = new WebView2();
            // The handler is attached before initialization starts, so the completion event cannot
            // fire before it is registered.
            browser.CoreWebView2InitializationCompleted += (sender, args) =>
            {                
                act?.Invoke(browser, args.IsSuccess);
            };
            if (env == null)
                InitializeWebView2Async(browser);
            else
                browser.EnsureCoreWebView2Async(env);
            return browser;
        }

        public static void ShowHtmlDialog(
            string content,
            string title, 
            ModalSize WIDTH = ModalSize.MEDIUM,
            ModalSize HEIGHT = ModalSize.LARGE,
            string buttonText = "",
            Action<ModalDialog> action = null,
            Form form = null)
        {
            // When initialization fails CoreWebView2 is null, so the dialog stays blank.
            Action<WebView2, bool> act = (browser, success) => {
                if (!success)
                    return;
                // The HTML string is loaded directly as the page, with no URL.
                browser.CoreWebView2.NavigateToString(content);
            };
            ShowWebDialog(act, title, WIDTH, HEIGHT, buttonText, action, form, true);
        }

        /// <summary>
        /// blockuntilclose picks ShowDialog, which waits for the dialog to close, or Show, which
        /// returns at once. The dialog cannot be moved; its close glyph closes it, also when no
        /// action button is given.
        /// </summary>
        public static void ShowWebDialog(
            Action<WebView2, bool> act,
            string title, 
            ModalSize WIDTH = ModalSize.MEDIUM, 
            ModalSize HEIGHT = ModalSize.LARGE,
            string buttonText = "", 
            Action<ModalDialog> action = null,
            Form form = null,
            bool blockuntilclose = true)
        {
            // The WebView2 is added before the title and button are set. Its content arrives
            // later, when act runs after initialization.
            ModalDialog box = CreateModal(WIDTH, HEIGHT);

            //Browser
            var browser = CreateWebView2(act);
            box.AddControl(browser, 1f, 1f, false);
            
            box.HEADERSEPARATION = 20;
            
            //Action button
            if (!string.IsNullOrEmpty(buttonText))
            {
                // As in ShowMessageDialog, the dialog closes first and the callback gets the
                // closed box.
                box.AddButton(buttonText, null, (sender,e) => {
                    box.CloseDialog();
                    action?.Invoke(box);
                });
            }

            //Title
            box.SetTitle(title);
            
            box.MOVABLE = false;
            if (form != null)
            {                
                if (blockuntilclose)
                    box.ShowDialog(form);
                else
                    box.Show(form);
            }
            else
            {
                if (blockuntilclose)
                    box.ShowDialog();
                else
                    box.Show();
            }

        }

        /// <summary>
        /// The dialog closes only when action returns true, so the caller can reject the text and
        /// keep the dialog open for another try. It is always shown with ShowDialog and no owner
        /// form.
        /// </summary>
        public static void ShowTextInputDialog(string title, string subTitle, string defaultText, string buttonText, Func<string, bool> action)
        {            
            ModalDialog modal = CreateModal(ModalSize.SMALL, ModalSize.LARGE);
            modal.AddLabel(subTitle, false, ContentAlignment.TopLeft, 0.0f);
            // The child height is read after the subtitle has been added, and the edit box takes
            // two thirds of it.
            var height = modal.GetChildHeight();
            var editBox = new TextBox
            {
                Font = AppFonts.BodyFont,
                Multiline = true,
                Height = height * 2 / 3,
                Text = defaultText,
                ScrollBars = ScrollBars.Vertical
            };
            modal.AddControl(editBox, 1f, false);
            modal.SetTitle(title);
            modal.HEADERSEPARATION = 20;
            modal.AddButton(buttonText, null, (sender, e) =>
            {
                if (action(editBox.Text))
                    modal.CloseDialog();                
            });
            modal.ShowDialog();
        }
    }
}
