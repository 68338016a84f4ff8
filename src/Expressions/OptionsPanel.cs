/*
 * Edits the answer options of the current item: a header row with a title, an add button and a
 * toggle, followed by one OptionEditor per option. The editor list, the item's Options and the
 * area's controls after the header stay in the same order, so editor i is option i in the item and
 * child i + 1 of the area. Add, remove and move requests update all three together. Answer toggles
 * write 1-based answer numbers to the item, then every chip is rechecked from the item's answer
 * set. One shared ActionMenu serves all editors and keeps its target editor in Tag.
 */
using App.Search;
using Editor;
using Localization;
using NiceViews;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Expressions {
    /// <summary>
    /// Panel for the options of a question
    /// </summary>
    class OptionsPanel : ViewBase {
        private const string overrideLabel = "option_container_load_question";

        /// <summary>
        /// Holds one editor per item option, in the same order. The header row is area control 0,
        /// so editor i is area control i + 1.
        /// </summary>
        private readonly List<OptionEditor> options = new List<OptionEditor>();

        private Control _area;
        private Label _lblOptionsText;
        private RoundButton _btnOptionAdd;
        private ToggleSwitch _cbOptionGuess;
        private ActionMenu _menu;
        private readonly IWorkspaceView form;

        private readonly string TITLE = StringTable.olr();
        private int margin = 16;
        /// <summary>
        /// Sets the initial number of editors, and the option count given to an item that has none
        /// when it is loaded.
        /// </summary>
        private int lessBy = 4;
        /// <summary>
        /// Keeps the last content width passed to ResizeLayout so that editors added later get the
        /// same width.
        /// </summary>
        private int width = 100;
        public OptionsPanel(IWorkspaceView form, int lessBy = 4) {
            this.form = form;
            this.lessBy = lessBy;
            InitLayout();
            // The panel starts with lessBy editors before any item is loaded.
            SetOptionCount(lessBy);
            form.ShowActionPrompt(OverriddenLoadQuestion, StringTable.ols());
        }

        private void InitLayout() {
            this._area = new FlowLayoutPanel
            {
                FlowDirection = FlowDirection.TopDown,
                AutoSize = true,
                AutoSizeMode = AutoSizeMode.GrowAndShrink,
                Padding = new Padding(margin, 0, margin, 0),
            };
            var b0 = 16;
            this._lblOptionsText = ControlFactory.CreateLabel(TITLE, 0, 0, 0, 0, AppFonts.BodyBoldFont);
            this._btnOptionAdd = ControlFactory.CreateRoundButton(StringTable.mal(), 90, 32, b0, 0,
                ThemeColors.ActiveColor, ContentEditor.Properties.Resources.add);
            this._btnOptionAdd.Margin = new Padding(b0, 0, 0, 0);
            var wormhole = ControlFactory.CreateLabel(StringTable.olt(), 0, 0, 0, 0, null);
            wormhole.Margin = this._btnOptionAdd.Margin;
            this._cbOptionGuess = ControlFactory.CreateStatusItem(60, 32);
            this._cbOptionGuess.Margin = new Padding(0);
            // The header row is added first so it stays at index 0 of the area's controls.
            var flow4 = new FlowLayoutPanel{FlowDirection = FlowDirection.LeftToRight,
                    AutoSize = true,
                    AutoSizeMode = AutoSizeMode.GrowAndShrink
                };
            flow4.Controls.Add(this._lblOptionsText);
            flow4.Controls.Add(this._btnOptionAdd);
            flow4.Controls.Add(wormhole);
            flow4.Controls.Add(this._cbOptionGuess);
            this._area.Controls.Add(flow4);
            this._btnOptionAdd.Click += OnRequestOptionAdd;
            this._cbOptionGuess.Click += OnChangeAlpha;

            this._menu = new ActionMenu();
            // Both menu entries act on the editor that OnRequestMore stored in the menu's Tag.
            SetUpSWAP();
            this._menu.AddItem(StringTable.maq(), ContentEditor.Properties.Resources.delete, OnRequestRemove, Keys.None);
        }

        private void SetUpSWAP() { 
            var host = new Dictionary<string, Image>();
            host[StringTable.olu()] = ContentEditor.Properties.Resources.move_node_up;
            host[StringTable.olv()] = ContentEditor.Properties.Resources.move_node_down;
            host[StringTable.CachedText172()] = ContentEditor.Properties.Resources.move_top;
            host[StringTable.lqi()] = ContentEditor.Properties.Resources.move_bottom;
            // Each submenu label is also the code that SwapPosition compares, so the labels here
            // and there must match.
            _menu.AddItemWithSubmenu(StringTable.olw(), ContentEditor.Properties.Resources.move, host, new Action<string>(SwapPosition));
        }

        /// <summary>
        /// Move an item to a new position
        /// the item is identified via its position in this.options
        /// the new position is one up, one down,
        /// the top or the bottom.
        /// </summary>
        /// <param name="x"></param>
        /// <param name="code"></param>
        private void SwapPosition(OptionEditor x, string code) {
            // Up and down move by one, top and bottom jump to the ends, and any other code keeps
            // the index. The result is clamped to the item's option range. With four options,
            // moving the first one up gives -1, which is clamped to 0, equals the current index,
            // and returns without change.
            if (this.options.Count <= 1) {
                return;
            }
            var indx = this.options.IndexOf(x);
            var q = this.form.GetActivePanel().CurrentItemContent();
            if (q == null) {
                return;
            }
            var newIndex = indx;
            int N = q.Options.Count;
            if (code.Equals(StringTable.olu())) {
                newIndex = indx - 1;
            } else if (code.Equals(StringTable.olv())) {
                newIndex = indx + 1;
            } else if (code.Equals(StringTable.CachedText172())) {
                newIndex = 0;
            } else if (code.Equals(StringTable.lqi())) {
                newIndex = N - 1;
            }
            newIndex = Math.Max(0, Math.Min(N - 1, newIndex));
            if (newIndex == indx) {
                return;
            }
            // The item, the editor list and the area's controls all get the same move; the control
            // index is shifted by one for the header row.
            q.MoveOption(indx, newIndex);
            var moved = options[indx];
            options.RemoveAt(indx);
            options.Insert(newIndex, moved);
            var control = _area.Controls[indx+1];
            _area.Controls.SetChildIndex(control, (newIndex+1));
            // Every editor is refreshed, because the positions between the old and new index have
            // all changed.
            foreach(var option in options) {
                option.RefreshChip();
            }
        }

        private void OnRequestRemove(OptionEditor option) {
            // At least one option always remains.
            if (options.Count <= 1) {
                return;
            }
            var indx = options.IndexOf(option);
            var q = this.form.GetActivePanel().CurrentItemContent();
            if (q == null) {
                return;
            }
            // Letter shown in the confirmation: index 0 gives A, index 2 gives C.
            var markup = char.ConvertFromUtf32(indx + 65);
            ControlFactory.ShowMessageDialog(string.Format(StringTable.olx(), markup), StringTable.oly(),
                StringTable.mrk(), a => {
                    // Uses the index captured before the dialog; the removal runs only in the
                    // confirmation callback.
                    q.RemoveOption(indx);
                    this.options.Remove(option);
                    option.Dispose();
                    //refresh the options that moved up
                    var N = options.Count;
                    // Editors before the removed one keep their positions, so only those from the
                    // removed index onward are refreshed.
                    for (var i = indx; i < N; i++) {
                        options[i].RefreshChip();
                    }
                    this.form.ShowMessage(StringTable.olm());
                }, null);
        }

        private void OnRequestOptionAdd(object _, EventArgs e) {
            var r = this.form.GetActivePanel().CurrentItemContent();
            if (r == null) {
                return;
            }
            // The item gets its new option first, so the editor added next lines up with it.
            r.Options.Add(StringTable.CachedText54());
            AddOption();
            this.form.ShowMessage(StringTable.olm());
        }

        /// <summary>
        /// When the toggle is off and several answers are marked,
        /// only the first answer is kept.
        /// </summary>
        private void OnChangeAlpha(object _, EventArgs e) {
            var q = this.form.GetActivePanel().CurrentItemContent();
            if (q == null) {
                return;
            }
            // Nothing changes while the toggle is on or while the item has at most one answer.
            if (IsRandomized() || !q.HasMultipleAnswers()) {
                return;
            }
            q.KeepFirstAnswer();
            var set = q.GetAnswerNumbers();
            for (var i = 0; i < options.Count; i++) {
                // Answer numbers are 1-based, so editor i is checked when the set contains i + 1.
                options[i].Chip.SetChecked(set.Contains(i + 1));
            }
        }


        private OptionEditor AddOption() {
            var container = new OptionEditor(this.form, this.GetOptionIndex);
            container.AddClickedHandler(OnAnswerToggled);
            // The editor is in the list before Initialize runs, so GetOptionIndex already returns
            // its position at that point. Its control is appended last, which keeps the area
            // offset of one.
            options.Add(container);
            container.Initialize();
            this._area.Controls.Add(container.GetControl());
            container.ResizeLayout(width, 0);
            // The number button opens the shared menu for this editor.
            container.NumberButton.Click += (x, e) => OnRequestMore(container);
            return container;
        }

        private void OnAnswerToggled(OptionEditor option) {
            var q = this.form.GetActivePanel().CurrentItemContent();
            if (q == null) {
                return;
            }
            var number = options.IndexOf(option) + 1;
            if (option.Chip.IsChecked()) {
                // The toggle's state is passed along to the item together with the answer number.
                q.AddAnswer(number, IsRandomized());
            } else {
                q.RemoveAnswer(number);
            }
            // Every chip is rechecked from the item's answer set, so the chips show whatever
            // answers the item holds after the change, not only the one clicked.
            var set = q.GetAnswerNumbers();
            for (var i = 0; i < options.Count; i++) {
                options[i].Chip.SetChecked(set.Contains(i + 1));
            }
            this.form.ShowMessage(StringTable.olm());
        }

        /// <returns>true if the toggle is on</returns>
        public bool IsRandomized() {
            return this._cbOptionGuess.Checked;
        }

        #region Delegates

        public Control GetControl() => _area;

        public void ResizeLayout(int width, int height) {
            // Removes the margin on both sides before passing the width to each editor.
            var w2 = width - 2 * margin;
            this.width = w2;
            foreach (var op in options) {
                op.ResizeLayout(w2, 0);
            }
        }

        private void OverriddenLoadQuestion() {
            var q = this.form.GetActivePanel().CurrentItemContent();
            if (q == null) {
                return;
            }
            // An item with no options is given lessBy of them before the editors are matched to
            // it.
            if (q.Options.Count == 0) {
                q.SetOptionCount(lessBy);
            }
            // Editors are added or dropped to match the item's option count; then each editor
            // loads its own option.
            SetOptionCount(q.Options.Count);
            this._cbOptionGuess.Checked = q.HasMultipleAnswers();
            foreach (var a in options) {
                a.LoadOption(q);
            }
        }

        #endregion

        #region Panel maintainance

        private int GetOptionIndex(OptionEditor t) {
            return options.IndexOf(t);
        }

        /// <summary>
        /// Adds editors for positions at or past the current count, or disposes the surplus editors
        /// from count onward and then removes them from the list. With 4 editors and a count of 2,
        /// editors 2 and 3 are disposed and dropped. The item's own options are not touched here.
        /// </summary>
        public void SetOptionCount(int count) {
            var existing = options.Count;
            for (var i = 0; i < count; i++) {
                if (i < existing) {
                    continue;
                }
                AddOption(); 
            }
            for (var i = count; i < existing; i++) {
                options[i].Dispose();
            }
            if (existing > count) {
                options.RemoveRange(count, existing - count);
            }
        }

        private void OnRequestRemove() {
            OnRequestRemove(this._menu.Tag as OptionEditor);
        }

        /// <summary>
        /// Move the option the menu was opened for
        /// </summary>
        /// <param name="code"></param>
        private void SwapPosition(string code) {
            SwapPosition(this._menu.Tag as OptionEditor, code);
        }

        private void OnRequestMore(OptionEditor option) {
            _menu.Tag = option;
            // With a single option the whole menu is disabled, matching the one-option guards in
            // remove and move.
            this._menu.Menu().Enabled = options.Count > 1;
            _menu.ShowAt(option.NumberButton, new Point(0, option.NumberButton.Height));
        }
        #endregion
    }
}
