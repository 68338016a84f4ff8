/*
 * Edits the grading fields of the current item: a response-type combo whose hint comes from a
 * fixed type-to-hint dictionary, an answer text box, and a button that opens an editable table
 * dialog. The combo and the text box write straight to the active panel's item on each committed
 * choice or key release, and each write shows a status message. OverriddenLoadQuestion, handed to
 * the workspace with ShowActionPrompt, fills the controls from the item. The answer box and the
 * table button appear only for particular response types.
 */
using Adapters;
using App.Search;
using Editor;
using Localization;
using NiceViews;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using static System.Linq.Enumerable;
using static System.Windows.Forms.FlowDirection;

namespace Expressions {
    class GradingPanel : ViewBase {
        private const string overrideLabel = "grading_container_load_question";

        private Control contains;
        private FlowLayoutPanel _controls;
        private ComboField typeChooser;
        private TextInput answerField;
        /// <summary>
        /// Keys are the response-type labels listed in the combo; values are the hints shown for
        /// them. Assigning through the indexer means a repeated key replaces its earlier hint
        /// instead of throwing.
        /// </summary>
        private readonly Dictionary<string, string> mapper;
        private RoundButton seeRealTable;

        private IWorkspaceView form;
        public GradingPanel(IWorkspaceView form) {
            this.form = form;

            this.mapper = new Dictionary<string, string>();
            mapper[StringTable.mnb()]
                = StringTable.okt();
            mapper[StringTable.mix()]
                = StringTable.oku();
            mapper[StringTable.miz()]
                = StringTable.okv();
            mapper[StringTable.okw()]
                = StringTable.okx();
            mapper[StringTable.mkn()]
                = StringTable.oky();
            mapper[StringTable.okz()]
                = StringTable.ola();
            mapper[StringTable.mko()]
                = StringTable.olb();
            mapper[StringTable.olc()]
                = StringTable.old();
            // InitLayout needs the dictionary filled first, because it lists the keys and looks up
            // the hint for the first one.
            InitLayout();
            form.ShowActionPrompt(OverriddenLoadQuestion, StringTable.ole());
        }

        private void InitLayout() {
            var margin = 16;
            this.contains = new Panel { Width = 100, AutoSize = true };

            var dimen = 200;
            // The heading label sits at the margin, and the flow panel below it is placed at the
            // label's bottom edge.
            var label = ControlFactory.CreateLabel(StringTable.olf(), margin, margin, 0, 0, AppFonts.BodyBoldFont);
            this.contains.Controls.Add(label);

            this._controls = new FlowLayoutPanel
            {
                FlowDirection = LeftToRight,
                AutoSize = true,
                AutoSizeMode = AutoSizeMode.GrowAndShrink,
                Padding = new Padding(margin, 0, margin, margin),
                Top = label.Bottom,
                MinimumSize = new Size(0, 100),
                Left = 0,
            };
            this.contains.Controls.Add(_controls);

            var padding = new Padding(0, margin, margin, 0);
            this.typeChooser = ComboFactory.CreateComboField(StringTable.olg(), 500, 80, 4);
            this.typeChooser.Margin = padding;
            // Keys enter the combo in the dictionary's enumeration order. Selecting index 0 gives
            // GetValue a key, so the hint lookup that follows finds an entry.
            var content = mapper.Keys.ToArray();
            this.typeChooser.GetComboBox().Items.AddRange(content);
            this.typeChooser.GetComboBox().SelectedIndex = 0;
            this.typeChooser.SetHint(mapper[this.typeChooser.GetValue()]);
            _controls.Controls.Add(this.typeChooser);

            this.answerField = ComboFactory.CreateTextInput(StringTable.olh(), dimen, 80, 4);
            this.answerField.Margin = padding;
            _controls.Controls.Add(this.answerField);
            // Stays hidden until a response type that uses an answer is chosen or loaded.
            this.answerField.Visible = false;
            // KeyUp is a KeyEventHandler, so this binds the KeyEventArgs overload of UpdateAnswer,
            // which stores the trimmed answer text.
            this.answerField.GetTextBox().KeyUp += UpdateAnswer;

            this.seeRealTable = ControlFactory.CreateRoundButton(StringTable.oli(), 120, 32,
                0, 0, null, ContentEditor.Properties.Resources.table);
            this.seeRealTable.Visible = false;
            _controls.Controls.Add(this.seeRealTable);
            // SelectionChangeCommitted is a plain EventHandler, so this binds the EventArgs
            // overload, which stores the response type.
            this.typeChooser.GetComboBox().SelectionChangeCommitted += UpdateAnswer;
            this.seeRealTable.Click += OnSeeRealTable;
        }

        /// <summary>
        /// Each opening builds a new six-column DataTable with one empty row and binds it to an
        /// editable grid in a large modal. The call blocks until the dialog is closed by its button
        /// or by cancel.
        /// </summary>
        private void SeeRealTable() {
            var window = ControlFactory.CreateModal(ModalSize.LARGE,
                ModalSize.LARGE);
            var dataGrid = ControlFactory.CreateDataGrid(200, 400);
            dataGrid.AllowUserToAddRows = true;
            dataGrid.AllowUserToResizeRows = true;
            dataGrid.AllowUserToOrderColumns = true;
            dataGrid.AllowUserToDeleteRows = true;
            dataGrid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGrid.ReadOnly = false;
            var dataTable = new System.Data.DataTable();
            dataTable.Columns.Add(StringTable.oad());
            dataTable.Columns.Add(StringTable.nez());
            dataTable.Columns.Add(StringTable.CachedText116());
            dataTable.Columns.Add(StringTable.CachedText114());
            dataTable.Columns.Add(StringTable.olj());
            dataTable.Columns.Add(StringTable.olk());
            dataTable.Rows.Add();
            dataGrid.DataSource = dataTable;
            window.AddControl(dataGrid, 1f, 1f, false, StringTable.CachedText54());
            window.SetTitle(StringTable.oll());
            window.SetCancelText(StringTable.CachedText207());
            window.AddButton(StringTable.mwm(), null, (a, b) => window.CloseDialog(),
                StringTable.CachedText54(), StringTable.CachedText54());
            window.ShowDialog();
        }

        private void UpdateAnswer(object sender, KeyEventArgs e) {
            var q = this.form.GetActivePanel().CurrentItemContent();
            if (q == null) {
                return;
            }
            // Trim removes leading and trailing whitespace, so an answer typed as " 42 " is stored
            // as 42.
            q.Answer = answerField.GetValue().Trim();
            this.form.ShowMessage(StringTable.olm());
        }

        private void UpdateAnswer(object sender, EventArgs e) {
            var q = this.form.GetActivePanel().CurrentItemContent();
            if (q == null) {
                return;
            }
            var type = typeChooser.GetValue();
            q.ResponseType = type;
            // Visibility follows the chosen type: the answer box shows for two of the types, and
            // the table button for only one of those two.
            typeChooser.SetHint(mapper[type]);
            answerField.Visible = type.Equals(StringTable.mix())
                || type.Equals(StringTable.okw());
            seeRealTable.Visible = type.Equals(StringTable.okw());
            this.form.ShowMessage(StringTable.olm());
        }

        #region Delegates

        public Control GetControl() => this.contains;
        public void ResizeLayout(int width, int height) {
            // Removes the 16-pixel margin on each side, so a width of 600 caps the flow panel at
            // 568. A zero height in MaximumSize leaves the height unbounded.
            var width2 = width - 16 * 2;
            this._controls.MaximumSize = new Size(width2, 0);
        }

        private void OverriddenLoadQuestion() {
            var q = this.form.GetActivePanel().CurrentItemContent();
            if (q == null) {
                return;
            }
            var mappedType = q.ResponseType;
            // Assigning Text in code raises neither KeyUp nor SelectionChangeCommitted, so loading
            // does not write the values straight back to the item.
            this.answerField.GetTextBox().Text = q.Answer;
            // The stored type is set as the combo's text rather than by index. The hint is updated
            // only when the type is a known key, so an unknown type keeps the previous hint.
            this.typeChooser.GetComboBox().Text = mappedType;
            if (mapper.ContainsKey(mappedType)) {
                this.typeChooser.SetHint(mapper[mappedType]);
            }
            // On load the answer box and table button follow the same rule used when the type is
            // changed.
            this.answerField.Visible 
                = q.ResponseType.Equals(StringTable.mix())
                || q.ResponseType.Equals(StringTable.okw());
            this.seeRealTable.Visible = q.ResponseType.Equals(StringTable.okw());
        }

        private void OnSeeRealTable(object sender, EventArgs e) {
            SeeRealTable();
        }

        #endregion
    }
}
