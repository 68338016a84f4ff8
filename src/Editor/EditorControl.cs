/*
 * Turns a RichTextBox into a content editor. EditorInputBinder hooks the control's key,
 * drag-and-drop and context-menu events and inserts clipboard images, dropped or chosen files,
 * symbols, styles, tables and captured or edited equations at the selection. Every edit works the
 * same way: it reads the current text and selection into a TextSegments, changes that, writes the
 * whole text back, reselects the middle segment and calls the onChanged callback. Files are handed
 * to the storeFile callback under a random name and are referenced in the text only when it
 * returns true. EditorPanel lays out a titled editor, creates the binder and passes it a callback
 * that raises its own TextChanged event with the full text.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using App.Search;
using Dialogs;
using Expressions;
using Localization;

namespace Editor
{
    /// <summary>
    /// Keeps no text of its own: each action rebuilds a TextSegments from the control's current
    /// text and selection and writes the result straight back.
    /// </summary>
    internal class EditorInputBinder
    {
        private const string Marker = "*#";
        private RichTextBox editor;
        private ActionMenu menu;
        private Action onChanged;
        /// <summary>
        /// Called with the source path and the generated name. Only a true result causes a
        /// reference to be written into the text.
        /// </summary>
        private Func<string, string, bool> storeFile;
        /// <summary>
        /// Subscribes to the control's events and replaces its ContextMenuStrip. A second binder on
        /// the same control would attach a second set of handlers.
        /// </summary>
        public EditorInputBinder(RichTextBox editor, Action changed, Func<string, string, bool> storeFile)
        {
            this.editor = editor;
            onChanged = changed;
            this.storeFile = storeFile;
            editor.KeyDown += new KeyEventHandler(OnKeyDown);
            editor.KeyUp += new KeyEventHandler(OnKeyUp);
            editor.AllowDrop = true;
            editor.DragEnter += new DragEventHandler(OnDragEnter);
            editor.DragDrop += new DragEventHandler(OnDragDrop);
            BuildContextMenu();
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            // Images and file lists are pasted on key release, so the built-in paste is held back here.
            if (e.Control && e.KeyCode == Keys.V && (Clipboard.ContainsImage() || Clipboard.ContainsFileDropList()))
            {
                // Setting both flags stops the RichTextBox from running its own paste on the key
                // press. Clipboard content that is neither an image nor a file list falls through
                // to the default paste.
                e.Handled = true;
                e.SuppressKeyPress = true;
            }
        }
        private void OnKeyUp(object sender, KeyEventArgs e)
        {
            if (e.Control)
            {
                if (e.KeyCode.Equals(Keys.V))
                {
                    // PasteFromClipboard returns false for any other clipboard content, which
                    // leaves Handled false.
                    e.Handled = PasteFromClipboard();
                }
            }
            // Runs on every key release, not only after a paste, so listeners are also told about
            // ordinary typing.
            onChanged?.Invoke();
        }
        /// <summary>
        /// Images win when the clipboard holds both an image and a file list. For a file list, only
        /// the first file with a supported extension is inserted. True is returned even when none
        /// matched, so the key event is marked handled either way.
        /// </summary>
        private bool PasteFromClipboard()
        {
            if (Clipboard.ContainsImage())
            {
                Image image = Clipboard.GetImage();
                InsertImage(image);
                return true;
            }
            else if (Clipboard.ContainsFileDropList())
            {
                foreach (string file in Clipboard.GetFileDropList())
                {
                    if (IsSupportedFile(file))
                    {
                        TryInsertFile(file);
                        break;
                    }
                }
                return true;
            }
            return false;
        }
        /// <summary>
        /// Saves the image as PNG, hands that path to TryInsertFile, then disposes the image and
        /// deletes both files. storeFile must be finished with the PNG by the time it returns, and
        /// the caller's bitmap cannot be used afterwards.
        /// </summary>
        private void InsertImage(Image image)
        {
            string tempFile = System.IO.Path.GetTempFileName();
            // Appending a suffix to the temp name gives a second path, which is why both this path
            // and tempFile are deleted below.
            string imagePath = tempFile + StringTable.CachedText141();
            image.Save(imagePath, System.Drawing.Imaging.ImageFormat.Png);
            TryInsertFile(imagePath);
            image.Dispose();
            System.IO.File.Delete(imagePath);
            System.IO.File.Delete(tempFile);
        }
        /// <summary>
        /// The menu runs Insert submenu, superscript and subscript, clipboard actions, style, then
        /// the Capture and Selected text submenus, with separators between groups. Copy, cut, paste
        /// and select all call the RichTextBox methods directly, so they skip the Ctrl+V image and
        /// file handling and do not call onChanged.
        /// </summary>
        private void BuildContextMenu()
        {
            menu = new ActionMenu();
            editor.ContextMenuStrip = menu.Menu();
            AddInsertMenu();
            menu.AddSeparator();
            menu.AddItem(StringTable.SuperscriptMenuText(), ContentEditor.Properties.Resources.superscript, new Action(ApplySuperscript), Keys.None);
            menu.AddItem(StringTable.SubscriptMenuText(), ContentEditor.Properties.Resources.subscript, new Action(ApplySubscript), Keys.None);
            menu.AddSeparator();
            menu.AddItem(StringTable.CopyMenuText(), ContentEditor.Properties.Resources.copy, new Action(editor.Copy), Keys.None);
            menu.AddItem(StringTable.CutMenuText(), ContentEditor.Properties.Resources.cut, new Action(editor.Cut), Keys.None);
            menu.AddItem(StringTable.PasteMenuText(), ContentEditor.Properties.Resources.paste, new Action(editor.Paste), Keys.None);
            menu.AddItem(StringTable.SelectAllMenuText(), ContentEditor.Properties.Resources.select_all, new Action(editor.SelectAll), Keys.None);
            menu.AddSeparator();
            menu.AddItem(StringTable.StyleMenuText(), ContentEditor.Properties.Resources.style, new Action(ApplyStyle), Keys.None);
            menu.AddSeparator();
            AddCaptureMenu();
            AddSelectionMenu();
        }

        /// <summary>
        /// Only a drop of exactly one file with a supported extension shows the copy effect.
        /// Several files, or any other kind of data, get None.
        /// </summary>
        private void OnDragEnter(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                var dataObject = (string[])e.Data.GetData(DataFormats.FileDrop);
                if (dataObject.Length == 1 && IsSupportedFile(dataObject[0]))
                {
                    e.Effect = DragDropEffects.Copy; // allow dropping
                }
                else
                {
                    e.Effect = DragDropEffects.None;
                }
            }
            else
            {
                e.Effect = DragDropEffects.None;
            }
        }
        private void OnDragDrop(object sender, DragEventArgs e)
        {
            // The cast assumes a file-drop payload, which DragEnter only accepts as one supported
            // file. Like the paste path, the loop inserts just the first supported entry.
            var dataObject = (string[])e.Data.GetData(DataFormats.FileDrop);
            foreach (string file in dataObject)
            {
                if (IsSupportedFile(file))
                {
                    TryInsertFile(file);
                    break;
                }
            }
        }
        /// <summary>
        /// Submenu entries are keyed by their display text. OnInsertItem compares the clicked text
        /// against the same StringTable calls, so a label change must be made on both sides.
        /// </summary>
        private void AddInsertMenu()
        {
            var items = new Dictionary<string, Image>();
            items[StringTable.InsertSymbolText()] = ContentEditor.Properties.Resources.symbol;
            items[StringTable.InsertFileText()] = ContentEditor.Properties.Resources.file;
            items[StringTable.MathText()] = ContentEditor.Properties.Resources.math;
            items[StringTable.TableText()] = ContentEditor.Properties.Resources.table;
            menu.AddItemWithSubmenu(StringTable.InsertText(), ContentEditor.Properties.Resources.insert, items, new Action<string>(OnInsertItem));
        }
        /// <summary>
        /// The clicked text is routed to OnCaptureItem. Math appears here and in the other two
        /// submenus, but each submenu has its own handler.
        /// </summary>
        private void AddCaptureMenu()
        {
            var items = new Dictionary<string, Image>();
            items[StringTable.CaptureImageText()] = ContentEditor.Properties.Resources.image_file;
            items[StringTable.MathText()] = ContentEditor.Properties.Resources.math;
            menu.AddItemWithSubmenu(StringTable.CaptureMenuText(), ContentEditor.Properties.Resources.insert, items, new Action<string>(OnCaptureItem));
        }
        /// <summary>
        /// These entries wrap the current selection in tags through WrapSelection, each with its
        /// own normalizer.
        /// </summary>
        private void AddSelectionMenu()
        {
            var items = new Dictionary<string, Image>();
            items[StringTable.MathText()] = ContentEditor.Properties.Resources.math;
            items[StringTable.PercentageText()] = ContentEditor.Properties.Resources.percentage;
            items[StringTable.TableText()] = ContentEditor.Properties.Resources.table;
            items[StringTable.MatrixText()] = ContentEditor.Properties.Resources.matrix;
            menu.AddItemWithSubmenu(StringTable.SelectedTextMenuText(), ContentEditor.Properties.Resources.selected_text, items, new Action<string>(OnSelectionItem));
        }
        /// <summary>
        /// A single-file picker; cancelling inserts nothing.
        /// </summary>
        private void InsertFileFromDialog()
        {
            var dialog = new System.Windows.Forms.OpenFileDialog();
            dialog.Filter = StringTable.InsertFileFilter();
            dialog.Title = StringTable.InsertFileDialogTitle();
            dialog.Multiselect = false;
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                string fileNameWithFullPath = dialog.FileName;
                TryInsertFile(fileNameWithFullPath);
            }
        }
        /// <summary>
        /// Matched against the lower-cased result of Path.GetExtension, which includes the leading
        /// dot. Entries must therefore have a dot and be lower case to match.
        /// </summary>
        public static string[] SupportedExtensions = new string[] {
  StringTable.CachedText141(),
  StringTable.ExtensionText2(),
  StringTable.CachedText143(),
  StringTable.CachedText142(),
  StringTable.CachedText141(),
  StringTable.ExtensionText2(),
  StringTable.CachedText143(),
  StringTable.ExtensionText8(),
  StringTable.ExtensionText9(),
  StringTable.ExtensionText10(),
        };
        /// <summary>
        /// Opens the separate equation editor with the base template and the data directory as a
        /// filter. The lines it submits through ColorsSubmitted are inserted by
        /// InsertEquationLines.
        /// </summary>
        private void InsertMathFromEditor()
        {
            var filters = new Dictionary<string, string>();
            filters[StringTable.DataDirectoryFilterKey()] = AppEnvironment.dataDirectory;
            var template = AppEnvironment.ReadBaseTemplate();
            var editorForm = new EditorForm(AppEnvironment.GetDataStore(), template, filters);
            editorForm.Form().Icon = AppImages.GetLogoIcon();
            editorForm.ColorsSubmitted += new Action<List<string>>(InsertEquationLines);
            editorForm.ShowEditor();
        }
        /// <summary>
        /// The stored name is a code from Common.GetRandomCode(6) plus the source extension in
        /// lower case, so "Photo.JPG" is stored as that code followed by ".jpg". On success the
        /// name is appended between two file-reference delimiters. When storeFile returns false,
        /// the editor is not touched and false is returned.
        /// </summary>
        public bool TryInsertFile(string path)
        {
            string fileExtension = System.IO.Path.GetExtension(path).ToLower();
            string randomFileName = Common.GetRandomCode(6) + fileExtension;
            if (storeFile(path, randomFileName))
            {
                var segments = CurrentSegments();
                segments.Append(StringTable.FileReferenceDelimiter() + randomFileName + StringTable.FileReferenceDelimiter());
                // Replacing Text resets the selection, so the Select call that follows restores it
                // to the middle segment. Every edit in this class uses this same write-then-select
                // pair.
                editor.Text = segments.GetFullText();
                editor.Select(segments.GetPrefixLength(), segments.GetMiddleLength());
                onChanged?.Invoke();
                return true;
            }
            return false;
        }
        /// <summary>
        /// Path.GetExtension returns only the last dot-suffix, so "a.tar.gz" is tested as ".gz".
        /// Lower-casing first makes the check case-insensitive.
        /// </summary>
        public bool IsSupportedFile(string path)
        {

            string fileExtension = System.IO.Path.GetExtension(path).ToLower();
            return SupportedExtensions.Contains(fileExtension);
        }
        private void InsertSymbol()
        {
            // The snapshot is taken before the popup opens, so the chosen symbol is applied to the
            // text and selection as they were when the menu item was clicked.
            var segments = CurrentSegments();
            var popup = new ContentEditor.PopupWindow(); popup.Icon = AppImages.GetLogoIcon();
            popup.LoadSymbols(symbol =>
            {
                segments.Append(symbol);
                editor.Text = segments.GetFullText();
                editor.Select(segments.GetPrefixLength(), segments.GetMiddleLength());
                onChanged?.Invoke();
            });
            popup.ShowDialog();
        }
        private void ApplySuperscript()
        {
            // SurroundSelection has no empty-selection check, so this call goes ahead even when
            // nothing is selected.
            SurroundSelection(StringTable.CachedText244(), StringTable.CachedText243(), true);
        }
        private void ApplySubscript()
        {
            // Uses its own opening marker but shares the closing marker with superscript.
            SurroundSelection(StringTable.CachedText245(), StringTable.CachedText243(), true);
        }
        private void ApplyStyle()
        {
            var segments = CurrentSegments();
            // Returns without opening the popup when nothing is selected. Otherwise the popup gets
            // the selected text, and its callback replaces only that middle part.
            if (segments.GetMiddleLength() == 0)
            {
                return;
            }
            var popup = new ContentEditor.PopupWindow(); popup.Icon = AppImages.GetLogoIcon();
            popup.LoadStyle(segments.GetMiddle(), styled =>
            {
                segments.SetMiddle(styled);
                editor.Text = segments.GetFullText();
                editor.Select(segments.GetPrefixLength(), segments.GetMiddleLength());
                onChanged?.Invoke();
            });
            popup.ShowDialog();
        }
        /// <summary>
        /// The normalizer runs on the selected text before the open and close tags are placed
        /// around it. An empty selection returns early, so no bare tag pair is inserted.
        /// </summary>
        private void WrapSelection(string open, string close, Func<string, string> normalize, bool commit)
        {
            var segments = CurrentSegments();
            if (segments.GetMiddleLength() == 0)
            {
                return;
            }
            segments.SetMiddle(normalize.Invoke(segments.GetMiddle()));
            segments.Surround(open, close, false);
            if (commit)
            {
                segments.Commit(true);
            }
            editor.Text = segments.GetFullText();
            editor.Select(segments.GetPrefixLength(), segments.GetMiddleLength());
            onChanged?.Invoke();
        }
        private void SurroundSelection(string open, string close, bool commit)
        {
            var segments = CurrentSegments();
            segments.Surround(open, close, false);
            if (commit)
            {
                segments.Commit(true);
            }
            editor.Text = segments.GetFullText();
            editor.Select(segments.GetPrefixLength(), segments.GetMiddleLength());
            onChanged?.Invoke();
        }
        /// <summary>
        /// Returns a new snapshot on each call. Changes to it reach the control only when its full
        /// text is written back.
        /// </summary>
        private TextSegments CurrentSegments()
        {
            return new TextSegments(editor.Text, editor.SelectionStart, editor.SelectionLength);
        }
        private string NormalizeMath(string text)
        {
            // Trims, then applies two string-table replacements. NormalizeMatrix shares the first
            // replacement with this method and the second with NormalizeTable.
            return text.Trim().Replace(StringTable.CachedText71(), StringTable.CachedText233()).Replace(StringTable.CachedText92(), StringTable.MathNewLineReplacement());
        }
        private string NormalizeTable(string text)
        {
            return text.Trim().Replace(StringTable.CachedText80(), StringTable.CachedText233()).Replace(StringTable.CachedText148(), StringTable.TableNewLineReplacement());
        }
        private string NormalizeMatrix(string text)
        {
            return text.Trim().Replace(StringTable.CachedText71(), StringTable.CachedText233()).Replace(StringTable.CachedText148(), StringTable.TableNewLineReplacement());
        }
        /// <summary>
        /// Unlike the other three normalizers, this does not trim, so leading and trailing
        /// whitespace in the selection is kept.
        /// </summary>
        private string NormalizePercentage(string text)
        {
            return text.Replace(StringTable.CachedText92(), StringTable.PercentNewLineReplacement());
        }
        private void OnInsertItem(string item)
        {
            // Dispatches on the clicked item's display text; text that matches no branch is
            // ignored.
            if (item.Equals(StringTable.InsertSymbolText()))
            {
                InsertSymbol();
            }
            else if (item.Equals(StringTable.InsertFileText()))
            {
                InsertFileFromDialog();
            }
            else if (item.Equals(StringTable.MathText()))
            {
                InsertMathFromEditor();
            }
            else if (item.Equals(StringTable.TableText()))
            {
                ShowTableDialog();
            }
        }
        private void OnCaptureItem(string item)
        {
            // Both branches start a screen capture. The selected area arrives later through the
            // snipper's callback.
            if (item.Equals(StringTable.CaptureImageText()))
            {
                CaptureImage();
            }
            else if (item.Equals(StringTable.MathText()))
            {
                CaptureEquation();
            }
        }
        private void OnSelectionItem(string item)
        {
            if (item.Equals(StringTable.MathText()))
            {
                // Each branch pairs an open and close tag with its normalizer, and each commits
                // the segments after wrapping.
                WrapSelection(StringTable.MathOpenTag(), StringTable.MathCloseTag(), NormalizeMath, true);
            }
            else if (item.Equals(StringTable.PercentageText()))
            {
                WrapSelection(StringTable.PercentOpenTag(), StringTable.PercentCloseTag(), NormalizePercentage, true);
            }
            else if (item.Equals(StringTable.TableText()))
            {
                WrapSelection(StringTable.TableOpenTag(), StringTable.TableCloseTag(), NormalizeTable, true);
            }
            else if (item.Equals(StringTable.MatrixText()))
            {
                WrapSelection(StringTable.MatrixOpenTag(), StringTable.MatrixCloseTag(), NormalizeMatrix, true);
            }
        }
        private void InsertEquationLines(List<string> lines)
        {
            // For example, lines ["a", "b"] become prefix + "a" + separator + "b" + suffix. An
            // empty list still inserts the prefix and suffix.
            string equation = StringTable.EquationPrefix() + string.Join(StringTable.EquationSeparator(), lines) + StringTable.EquationSuffix();
            var segments = CurrentSegments();
            // The segments are committed before appending, and the equation goes on its own line
            // after a line break.
            segments.Commit(true);
            segments.Append(StringTable.LineBreak() + equation);
            editor.Text = segments.GetFullText();
            editor.Select(segments.GetPrefixLength(), segments.GetMiddleLength());
            onChanged?.Invoke();
        }
        private void CaptureImage()
        {
            // The captured bitmap takes the same temp-file path as a pasted image, and InsertImage
            // disposes it.
            var snipper = new ScreenSnipper(new Action<Bitmap>(OnImageCaptured));
            snipper.BeginCapture();
        }
        private void OnImageCaptured(Bitmap image)
        {
            InsertImage(image);
        }
        private void CaptureEquation()
        {
            var snipper = new ScreenSnipper(new Action<Bitmap>(OnEquationCaptured)); snipper.OverlayForm.Icon = AppImages.GetLogoIcon();
            snipper.BeginCapture();
        }
        private void OnEquationCaptured(Bitmap image)
        {
            // A status item stays visible while the data store recognizes the equation. It is
            // removed inside the callback, after the editor has been updated.
            var service = AppEnvironment.GetDataStore();
            string statusKey = StatusPanel.GetInstance().AddItem(StringTable.RecognizingEquationText(), ContentEditor.Properties.Resources.insert_equation, Lib.ItemAlignment.Center, null);
            service.RecognizeEquation(image, text =>
            {
                var expression = new Expression(MathConverter.Convert(text));
                // The recognized text is converted by MathConverter, parsed into an Expression and
                // re-serialized before being wrapped like a submitted equation.
                text = StringTable.EquationPrefix() + expression.ToString() + StringTable.EquationSuffix();
                // The segments are read inside the callback, so the insertion uses the text and
                // selection as they are when recognition finishes, not when the capture was taken.
                var segments = CurrentSegments();
                segments.Commit(true);
                segments.Append(StringTable.LineBreak() + text);
                editor.Text = segments.GetFullText();
                editor.Select(segments.GetPrefixLength(), segments.GetMiddleLength());
                StatusPanel.GetInstance().RemoveItem(statusKey);
                onChanged?.Invoke();
            });
        }
        private void ShowTableDialog()
        {
            // The grid opens with six columns named A to F, because 65 is the code of 'A', and
            // twenty empty rows.
            var grid = ControlFactory.CreateDataGrid(200, 400);
            grid.AllowUserToAddRows = true;
            grid.AllowUserToDeleteRows = true;
            grid.AllowUserToOrderColumns = true;
            grid.AllowUserToResizeColumns = true;
            grid.ReadOnly = false;
            grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
            for (int i = 0; i < 6; i++)
            {
                string columnName = char.ConvertFromUtf32(i + 65);
                grid.Columns.Add(columnName, columnName);
            }
            for (int i = 0; i < 20; i++)
            {
                grid.Rows.Add(new DataGridViewRow[6]);
            };
            var dialog = ControlFactory.CreateModal(NiceViews.ModalSize.MEDIUM, NiceViews.ModalSize.LARGE);
            dialog.SetTitle(StringTable.TableDialogTitle());
            dialog.AddControl(grid, 1f, 1f, false, StringTable.CachedText54());
            dialog.SetCancelText(StringTable.CachedText207());
            dialog.SetResizable(false);
            var addColumnButton = ControlFactory.CreateRoundButton(StringTable.AddColumnText(), 120, 40, 0, 0, null, null);
            addColumnButton.Click += new EventHandler((object sender, EventArgs args) =>
            {
                // New column names follow from the current count: with six columns, the next one
                // is 6 + 65, named G.
                string columnName = char.ConvertFromUtf32(grid.Columns.Count + 65);
                grid.Columns.Add(columnName, columnName);
            });
            dialog.AddButton(addColumnButton, Lib.ItemAlignment.Left);
            // Insert builds the table from the grid and then closes the dialog. Cancelling leaves
            // the editor unchanged.
            dialog.AddButton(StringTable.InsertText(), null, new EventHandler((object sender, EventArgs args) =>
            {
                this.InsertTable(grid);
                dialog.CloseDialog();
            }), StringTable.CachedText54(), StringTable.CachedText54());
            dialog.ShowDialog();
        }
        private void InsertTable(DataGridView grid)
        {
            // The first pass finds the box of filled cells. rowCount ends one past the last row
            // with a non-empty cell, and columnCount one past the rightmost non-empty column in
            // any row. For example, values only at row 0, column 1 and row 2, column 0 give 3 rows
            // and 2 columns.
            int rowCount = 0;
            int columnCount = 0;
            for (int i = 0; i < grid.Rows.Count; i++)
            {
                for (int j = 0; j < grid.Columns.Count; j++)
                {
                    var cellValue = grid.Rows[i].Cells[j].Value;
                    if (cellValue != null && !string.IsNullOrEmpty(cellValue.ToString()))
                    {
                        rowCount = i + 1;
                        columnCount = Math.Max(j + 1, columnCount);
                    }
                }
            }
            var rows = new List<List<string>>();
            for (int i = 0; i < rowCount; i++)
            {
                var row = new List<string>();
                for (int j = 0; j < columnCount; j++)
                {
                    var cellValue = grid.Rows[i].Cells[j].Value;
                    // Cells inside the box that are empty or null become the string-table filler,
                    // so every row has exactly columnCount entries.
                    if (cellValue != null && !string.IsNullOrEmpty(cellValue.ToString()))
                    {
                        row.Add(cellValue.ToString());
                    }
                    else
                    {
                        row.Add(StringTable.CachedText54());
                    }
                }
                rows.Add(row);
            }
            // A grid with no filled cells inserts nothing.
            if (rows.Count == 0)
            {
                return;
            }
            var segments = CurrentSegments();
            segments.Commit(true);
            // Each row becomes its cells joined by a separator between a row prefix and suffix.
            // Rows are joined with line breaks, and the block start and end markers surround the
            // whole table.
            string table = StringTable.TableBlockStart() + string.Join(StringTable.LineBreak(), rows.Select(cells => StringTable.CachedText234() + string.Join(StringTable.CachedText233(), cells) + StringTable.CachedText235())) + StringTable.TableBlockEnd();
            segments.Append(table);
            editor.Text = segments.GetFullText();
            editor.Select(segments.GetPrefixLength(), segments.GetMiddleLength());
            onChanged?.Invoke();
        }
    }



    /// <summary>
    /// Holds a bold title label above a line-numbered editor. Its binder reports each change
    /// through RaiseTextChanged, which forwards the editor's full text to TextChanged subscribers.
    /// </summary>
    internal class EditorPanel
    {
        private Control container;
        private Label titleLabel;
        private RichTextBox editor;
        public RichTextBox Editor
        {
            get { return editor; }
        }
        private string title = StringTable.CachedText54();
        /// <summary>
        /// The setter also updates the label, which exists once the constructor has run.
        /// </summary>
        public string Title
        {
            get { return title; }
            set
            {
                title = value;
                titleLabel.Text = value;
            }
        }
        public event Action<string> TextChanged;
        private EditorInputBinder inputBinder;
        private Func<string, string, bool> storeFile;
        private System.Collections.Generic.Stack<string> history = new System.Collections.Generic.Stack<string>();
        private bool updating = false;

        public EditorPanel(string initialText, Func<string, string, bool> storeFile)
        {
            // title is set before BuildLayout because the label is created from it.
            title = initialText;
            this.storeFile = storeFile;
            BuildLayout();
        }
        private void BuildLayout()
        {
            int padding = 16;
            container = new Panel { Margin = new Padding(padding, padding, 0, 0) };
            titleLabel = ControlFactory.CreateLabel(title, 0, 0, 0, 0, AppFonts.BodyBoldFont);
            container.Controls.Add(titleLabel);
            // The editor sits at the label's bottom edge, and the container's height is the
            // editor's bottom plus the padding.
            editor = ControlFactory.CreateLineNumberedEditor(100, 140, 0, titleLabel.Bottom);
            container.Controls.Add(editor);
            container.Height = editor.Bottom + padding;
            // Created last, after the editor exists, because the binder hooks the editor's events
            // in its constructor.
            inputBinder = new EditorInputBinder(editor, RaiseTextChanged, storeFile);
        }
        public Control GetPanel()
        {
            return container;
        }
        /// <summary>
        /// Only widths change; height is ignored. The editor is one padding narrower than the
        /// container: a width of 500 gives a 484 container and a 468 editor.
        /// </summary>
        public void Resize(int width, int height)
        {
            int padding = 16;
            container.Width = width - padding;
            editor.Width = width - (2 * padding);
        }
        /// <summary>
        /// Writing Text directly bypasses the binder, so this call does not raise this class's
        /// TextChanged.
        /// </summary>
        public void SetText(string text)
        {
            editor.Text = text;
        }
        private void RaiseTextChanged()
        {
            TextChanged?.Invoke(editor.Text);
        }
    }

}
