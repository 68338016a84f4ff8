/*
 * Edits the mark and the difficulty level of the current item with a validated text box and a
 * four-entry combo. Each key release or committed selection writes to the active panel's item and
 * shows a status message. OverriddenLoadQuestion, handed to the workspace with ShowActionPrompt,
 * copies both values back into the controls.
 */
using Adapters;
using App.Search;
using Dialogs;
using Editor;
using Localization;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using static System.Linq.Enumerable;
using static System.Windows.Forms.FlowDirection;

namespace Expressions {
    class MiscPanel : ViewBase {
        private const string overrideLabel = "misc_container_load_question";

        private FlowLayoutPanel contains;
        private TextInput markBox;
        private ComboField difficultyCombo;
        private readonly IWorkspaceView form;

        public MiscPanel(IWorkspaceView form) {
            this.form = form;
            InitLayout();
            form.ShowActionPrompt(OverriddenLoadQuestion, StringTable.oln());
        }

        private void InitLayout() {
            var margin = 16;
            this.contains = new FlowLayoutPanel
            {
                FlowDirection = LeftToRight,
                AutoSize = true,
                AutoSizeMode = AutoSizeMode.GrowAndShrink,
                Padding = new Padding(margin, 0, margin, margin)
            };
            var dimen = 150;
            var padding = new Padding(0, margin, margin, 0);
            this.markBox = ComboFactory.CreateTextInput(StringTable.olo(), dimen, 80, 4);
            this.markBox.Margin = padding;
            // Only values the float rule accepts between 0 and 1000 are stored; the KeyUp handler
            // checks this before writing.
            this.markBox.SetRules(ValidationRules.CreateFloatField(StringTable.msp(), 0f, 1000f));
            this.contains.Controls.Add(this.markBox);

            // The first entry comes from StringTable; the other three are one StringTable prefix
            // followed by 1, 2 and 3. The stored level is the combo index, 0 to 3.
            var options = new List<string>();
            options.Add(StringTable.mnb());
            for (var i = 0; i < 3; i++) {
                options.Add(StringTable.olp() + (i + 1));
            }
            this.difficultyCombo = ComboFactory.CreateComboField(StringTable.olq(), dimen, 80, 4);
            this.difficultyCombo.Margin = padding;
            this.difficultyCombo.GetComboBox().Items.AddRange(options.ToArray());
            this.difficultyCombo.GetComboBox().SelectedIndex = 0;
            this.contains.Controls.Add(this.difficultyCombo);

            // Both handlers are named OnMarkUpdate. KeyUp binds the KeyEventArgs overload, which
            // stores the mark; SelectionChangeCommitted binds the EventArgs overload, which stores
            // the difficulty.
            this.markBox.GetTextBox().KeyUp += OnMarkUpdate;
            this.difficultyCombo.GetComboBox().SelectionChangeCommitted += OnMarkUpdate;
        }

        private void OnMarkUpdate(object a, EventArgs e) {
            var r = this.form.GetActivePanel().CurrentItemContent();
            if (r == null) {
                return;
            }
            // Level holds the entry's position in the combo, not its text.
            r.Level = this.difficultyCombo.GetComboBox().SelectedIndex;
            this.form.ShowMessage(StringTable.olm());
        }

        private void OnMarkUpdate(object sender, KeyEventArgs e) {
            // Invalid input is skipped without notice, so the item keeps the last valid mark.
            if (!this.markBox.IsValid()) {
                return;
            }
            var r = this.form.GetActivePanel().CurrentItemContent();
            if (r == null) {
                return;
            }
            // The mark is stored as the box's text, with no conversion.
            r.Mark = this.markBox.GetValue();
            this.form.ShowMessage(StringTable.olm());
        }

        #region Delegates

        public Control GetControl() => this.contains;
        public void ResizeLayout(int width, int height) {
            // Removes the 16-pixel margin on both sides, so 400 becomes 368; zero height means no
            // height limit.
            width -= 16 * 2;
            this.contains.MaximumSize = new Size(width, 0);
        }

        private void OverriddenLoadQuestion() {
            var question = this.form.GetActivePanel().CurrentItemContent();
            if (question == null) {
                return;
            }
            this.markBox.GetTextBox().Text = question.Mark;
            // A level at or past the item count leaves the previous selection in place instead of
            // throwing.
            if (question.Level < this.difficultyCombo.GetComboBox().Items.Count) {
                this.difficultyCombo.GetComboBox().SelectedIndex = question.Level;
            }
        }

        #endregion
    }
}
