/*
 * Shows progress for the active question set as a label above a paged strip of question tiles, and
 * offers a checklist menu. Two owner callbacks under the quick-view key keep it current.
 * update_all_questions recomputes page count, selection and progress, while update_question
 * refreshes only the current question's tile and recomputes progress when its completion state
 * changed. The checklist menu opens either a settings dialog, which edits the active panel's
 * checklist and then refreshes everything, or the checklist view. clone_size sets both the page
 * size and the tile indexing.
 */
using System;
using System.Windows.Forms;
using App.Validation;
using App.Search;
using Dialogs;
using Adapters;
using ContentEditor;
using Editor;
using Localization;
using NiceViews;

namespace Expressions {
	partial class QuickView : ViewBase {
		private const string error_load_question = "quick_view_handler_load_question";
		private int clone_size = 50;
		private Control container;
		private Label label;
		private string current = StringTable.QuickViewDefaultText();
		private FlowPanel dcontainer;
		private QuestionStrip strip;
		private IWorkspaceView owner;
		private RoundButton checklist;
		private ActionMenu clist_mgr;
		
		public string QuestionText() {
			return current;
		}
		
		/// <summary>
		/// Keeps the cached text and the label in step; the label exists only after init_panel,
		/// which the constructor runs first.
		/// </summary>
		public void SetQuestionText(string value) {
			this.current = value;
			label.Text = value;
		}
		
		public QuickView (IWorkspaceView owner, int size = 50) {
			this.owner = owner;
			clone_size = size;
			init_panel ();
			owner.ShowActionPrompt(update_all_questions, StringTable.QuickViewHandlerKey());
			owner.ShowConfirmation(StringTable.QuestionUpdated(), update_question, StringTable.QuickViewHandlerKey());
		}
		
		private void init_panel() {
			var margin = 16;
			container = new Panel { Width = 100, Height = 40 };
			checklist = ControlFactory.CreateAnchoredArrowButton(margin, margin);
			container.Controls.Add(checklist);
			label = ControlFactory.CreateLabel(current, margin, margin + checklist.Right, 0, 0, AppFonts.BodyBoldFont);
			container.Controls.Add(label);
			this.dcontainer = new FlowPanel {
				Width = 100, Height = 50,
				Top = label.Bottom + 8, Left = 0};
			dcontainer.SetDirection(FlowDirection.LeftToRight);
			strip = new QuestionStrip(clone_size, owner);
			dcontainer.SetPageSize(clone_size);
			dcontainer.SetSource(strip);
			container.Controls.Add(dcontainer);
			
			clist_mgr = new ActionMenu();
			clist_mgr.AddItem(StringTable.ShowChecklist(), ContentEditor.Properties.Resources.checklist, show_checklist, Keys.None);
			clist_mgr.AddItem(StringTable.CheckQuestions(), ContentEditor.Properties.Resources.check_file, preview_in_new_board, Keys.None);
			checklist.Click += checklist_clicked;
		}
		
		public Control GetControl() {
			return container;
		}
		
		public void ResizeLayout(int width, int height) {
			container.Width = width;
			container.Height = height;
			dcontainer.Width = width - dcontainer.Left * 2;
			dcontainer.Height = height - dcontainer.Top - 16;
			label.Width = width - label.Left;
		}
		
		public void ShowPage (int index) {
			strip.SetSelectedIndex (index);
		}
		
		private void update_all_questions () {
			var db = owner.GetActivePanel().CurrentItemData();
			if (db == null) return;
			
			// Page count comes from the current index: index 120 with 50 per page gives 120 / 50 +
			// 1 = 3 by integer division.
			var total = db.CurrentIndex() / clone_size + 1;
			strip.SetSelectedIndex(db.QuestionCount());
			dcontainer.SetPageCount(total);
			update_progress(db);
		}
		
		private void update_progress (QuestionSet db) {
			SetQuestionText (string.Format(StringTable.ProgressFormat(), db.CountAnswered(), db.QuestionCount()));
		}
		
		private void update_question () {
			var db = owner.GetActivePanel().CurrentItemData();
			if (db == null) return;

			var des_test = db.CurrentQuestion();
			var des_q = des_test.GetPosition();
			// Tiles are reused per page, so the slot is the position modulo the page size:
			// position 123 with 50 per page uses tile 23.
			var des_lc = strip.GetTiles()[des_q % clone_size];
			if (des_lc == null) return;
			var des_tmp = owner.GetItemAt(des_q);
			des_lc.SetShowHints(des_tmp.ShowHints());
			des_lc.SetLabel(des_tmp.Label());
			des_lc.SetShowAnswers(des_tmp.ShowAnswers());
			// Progress text is rebuilt only when the tile's completion flag differs from the
			// question's.
			if (des_lc.IsComplete() != des_test.IsComplete()) {
				des_lc.SetComplete(des_test.IsComplete());
				update_progress (db);
			}
		}
		
		private void show_settings_dialog(){
			var checklist = owner.GetActivePanel().Checklist();
			var dlg = ControlFactory.CreateModal(ModalSize.SMALL, ModalSize.MEDIUM);
			// The explanation length is validated as an integer from 0 to 10000 and options per
			// question from 0 to 20; the mark accepts a float from 0 to 100000.
			var lep = dlg.AddTextField(StringTable.ExplanationLengthLabel(), 1.0f, checklist.ExplanationLength.ToString(), false, StringTable.CachedText54(), ValidationRules.CreateIntegerField(StringTable.IntegerRuleName(), 0, 10000));
			var check_topic = add_check_box(dlg, StringTable.CheckTopicLabel(), checklist.CheckTopic);
			var check_level = add_check_box(dlg, StringTable.CheckLevelLabel(), checklist.CheckLevel);
			var nchoice = dlg.AddTextField(StringTable.OptionsPerQuestionLabel(), 1.0f, checklist.OptionPerQuestion.ToString(), false, StringTable.CachedText54(), ValidationRules.CreateIntegerField(StringTable.IntegerRuleName(), 0, 20));
			nchoice.SetHint(StringTable.FieldHint());
			var mark = dlg.AddTextField(StringTable.MarkLabel(), 1.0f, checklist.Mark.ToString(), false, StringTable.CachedText54(), ValidationRules.CreateFloatField(StringTable.IntegerRuleName(), 0.0f, 100000.0f));
			mark.SetHint(StringTable.FieldHint());
			dlg.SetTitle(StringTable.ShowChecklist());
			dlg.SetCancelText(StringTable.CachedText207());
			dlg.AddButton(StringTable.ApplyLabel(), null, delegate(Object sender, EventArgs evt) {
				// Nothing is written to the checklist unless every input validates, and the dialog
				// closes before the values are applied.
				if (!dlg.ValidateInputs()) return;
				dlg.CloseDialog();
				
				checklist.ExplanationLength = Convert.ToInt32(lep.GetValue());
				checklist.CheckTopic = check_topic.Checked;
				checklist.CheckLevel = check_level.Checked;
				checklist.OptionPerQuestion = Convert.ToInt32(nchoice.GetValue());
				// Mark is parsed with the invariant culture, so a dot is the decimal separator,
				// and Convert.ToInt32 then rounds half to even: 2.5 becomes 2 and 3.7 becomes 4.
				checklist.Mark = Convert.ToInt32(Convert.ToDouble(mark.GetValue(), System.Globalization.CultureInfo.InvariantCulture));
				
				// Redraws page count, selection and progress after the settings change.
				update_all_questions();
			}, StringTable.CachedText54(), StringTable.CachedText54());
			dlg.ShowDialog();
		}
		
		/// <summary>
		/// Adds a check box to the dialog and returns it so Apply can read its Checked state.
		/// </summary>
		private CheckBox add_check_box(ModalDialog dlg, string str, bool is_checked){
			var ret = ControlFactory.CreateCheckBox(str, 200, 0, 0, is_checked);
			dlg.AddControl(ret, 1.0f, false, StringTable.CachedText54());
			return ret;
		}
		
		private void show_checklist () {
			show_settings_dialog();
		}
		
		private void preview_in_new_board () {
			ChecklistView.Show(owner);
		}
		
		private void checklist_clicked(Object sender, EventArgs evt){
			clist_mgr.ShowBelow(checklist, true);
		}
	}
}
