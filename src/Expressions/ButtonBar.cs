/*
 * Builds a navigation bar with a menu button, a Previous button and a Next button, and moves the
 * active question set's current index backward or forward. Each arrow click first raises the
 * handlers registered through the Add/Remove methods, then runs PreviousQuestion or NextQuestion.
 * Those methods change the index on the active panel's data and call owner.SaveChanges. The menu
 * button opens an ActionMenu whose items act on the current question: preview, keywords,
 * find-and-replace, reviews, text import, checklist, topic statistics and delete. UpdateButtons,
 * reached through update_question, enables or disables the arrows from the current question's
 * position.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using Editor;
using Adapters;
using ContentEditor;
using App.Validation;
using App.Search;
using Dialogs;
using Localization;
using NiceViews;

namespace Expressions {
	class ButtonBar : ViewBase {
		private const string error_load_question = "button_container_load_question";
		private Control control;
		private RoundButton new_;
		private RoundButton prev;
		private RoundButton next;
		/// <summary>
		/// Multicast delegates raised by next_clicked and prev_clicked; they stay null until a
		/// handler is added, which is why the raisers check for null first.
		/// </summary>
		private event Action next_handler;
		private event Action prev_handler;
		private IWorkspaceView owner;
		private ActionMenu toolbarmgr;
		
		public RoundButton MenuButton () {
			return new_;
		}
		
		public void AddNextClicked(Action action) {
			next_handler += action;
		}
		
		public void RemoveNextClicked(Action action) {
			next_handler -= action;
		}
		
		public void AddPreviousClicked(Action action) {
			prev_handler += action;
		}
		
		public void RemovePreviousClicked(Action action) {
			prev_handler -= action;
		}
		
		private int margin = 16;
		
		public ButtonBar (IWorkspaceView owner) {
			this.owner = owner;
			init_panel ();
			// update_question is handed to the owner together with the navigation key, the same
			// pattern QuestionPanel and QuickView use with their own keys.
			owner.ShowActionPrompt (update_question, StringTable.NavigationHandlerKey());
		}
		
		private void init_panel() {
			var margin = this.margin;
			new_ = ControlFactory.CreateAnchoredArrowButton(0, 0);
			var width = 120;
			var height = 32;
			// Height leaves one margin above and below the 32-pixel buttons: 32 + 16 * 2 = 64. The
			// width of 100 is only a start value that ResizeLayout replaces.
			control = new Panel { Width = 100, Height = height + margin * 2 };
			new_.Left = margin;
			new_.Top = margin;
			// All three buttons start at the same origin; their final left positions are left to
			// ResizeHandler.StackHorizontally once all of them are added.
			prev = ControlFactory.CreateRoundButton(StringTable.CachedText360(), width, height, margin, margin, 
				new Nullable<System.Drawing.Color>(ThemeColors.ActiveColor),
				ContentEditor.Properties.Resources.arrow_left);
			prev.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			prev.AnchorTextToImage = true;
			prev.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			next = ControlFactory.CreateRoundButton(StringTable.CachedText361(), width, height, margin, margin,
				new Nullable<System.Drawing.Color>(ThemeColors.SelectionColor),
				ContentEditor.Properties.Resources.arrow_right1);
			next.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			next.AnchorTextToImage = false;
			next.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
			// These subscriptions are made before go_previous and go_next below, so on one click
			// the externally registered handlers run before the index moves.
			prev.Click += prev_clicked;
			next.Click += next_clicked;
			control.Controls.Add(new_);
			control.Controls.Add(prev);
			control.Controls.Add(next);
			ResizeHandler.StackHorizontally(control, true);
			prev.Click += go_previous;
			next.Click += go_next;
			toolbarmgr = new ActionMenu();
			toolbarmgr.AddItem(StringTable.PreviewLabel(), ContentEditor.Properties.Resources.file_preview, preview_question, Keys.None);
			toolbarmgr.AddItem(StringTable.KeywordsLabel(), ContentEditor.Properties.Resources.dictionary, load_dict, Keys.None);
			toolbarmgr.AddItem(StringTable.FindReplaceLabel(), ContentEditor.Properties.Resources.find_and_replace, load_regexp_mod, Keys.None);
			toolbarmgr.AddSeparator();
			toolbarmgr.AddItem(StringTable.AnswerReviewLabel(), ContentEditor.Properties.Resources.ai, review_answers, Keys.None);
			toolbarmgr.AddItem(StringTable.TextImportLabel(), ContentEditor.Properties.Resources.ai, import_text, Keys.None);
			toolbarmgr.AddItem(StringTable.AiReviewLabel(), ContentEditor.Properties.Resources.ai, request_ai_review, Keys.None);
			toolbarmgr.AddItem(StringTable.AiStructureReviewLabel(), ContentEditor.Properties.Resources.ai, request_ai_structure_review, Keys.None);
			toolbarmgr.AddSeparator();
			toolbarmgr.AddItem(StringTable.CheckQuestions(), ContentEditor.Properties.Resources.check_file, check_question, Keys.None);
			toolbarmgr.AddSeparator();
			toolbarmgr.AddItem(StringTable.TopicStatsLabel(), ContentEditor.Properties.Resources.find, search_question, Keys.None);
			toolbarmgr.AddSeparator();
			toolbarmgr.AddItem(StringTable.DeleteLabel(), ContentEditor.Properties.Resources.delete, empty_question, Keys.None);
			new_.Click += show_menu;
		}
		
		private void empty_question () {
			var q_test = owner.GetActivePanel().CurrentItemContent();
			owner.SetItemVisibility(q_test, true);
		}
		
		public Control GetControl () {
			return control;
		}
		
		public void ResizeLayout (int width, int height) {
			control.Width = width;
		}
		
		/// <summary>
		/// Stops when there is no current question or it is already the first, so the index never
		/// steps below the first question; otherwise it steps back one and saves.
		/// </summary>
		public void PreviousQuestion() {
			var db = owner.GetActivePanel().CurrentItemData();
			var que=owner.GetActivePanel().CurrentItemContent();
			if (que==null||que.IsFirst())
				return;
			db.CurrentIndex(db.CurrentIndex() - 1);
			owner.SaveChanges();
		}
		
		/// <summary>
		/// On the last question of the document, a writable workspace appends a new question with
		/// as many options as the current one before advancing, so Next lands on an existing item;
		/// a read-only workspace stops there instead. For example, on the last of 10 questions with
		/// 4 options, an eleventh question with 4 options is added and the index moves up by one
		/// onto it.
		/// </summary>
		public void NextQuestion () {
			var db = owner.GetActivePanel().CurrentItemData();
			var que=owner.GetActivePanel().CurrentItemContent();
			if (que==null)
				return;
			var last = que.IsLastInDocument();
			if (owner.IsReadOnly() && last)
				return;
			if (last)
				db.AddQuestion().SetOptionCount(que.Options.Count);
			db.CurrentIndex(db.CurrentIndex() + 1);
			owner.SaveChanges();
		}
		
		/// <summary>
		/// Previous is off on the first question. On the last question Next follows
		/// owner.HasPendingChanges(); elsewhere it is always on. The argument must be non-null,
		/// which update_question checks before calling.
		/// </summary>
		public void UpdateButtons (QuizQuestion test) {
			prev.Enabled=!test.IsFirst();
			if(test.IsLastInDocument()==true)
				next.Enabled=owner.HasPendingChanges();
			else 
				next.Enabled=true;
		}
		
		private void update_question () {
			var test = owner.GetActivePanel().CurrentItemContent();
			if (test==null)
				return;
			UpdateButtons(test);
		}
		
		private void next_clicked(Object sender, EventArgs args) {
			if (next_handler != null)
				next_handler ();
		}
		
		private void prev_clicked (Object sender, EventArgs args) {
			if (prev_handler != null)
				prev_handler ();
		}
		
		private void show_menu (Object sender, EventArgs args) {
			toolbarmgr.ShowBelow(new_, true);
		}
		
		private void preview_question () {
			var test = owner.GetActivePanel().CurrentItemContent();
			owner.SelectItem(test);
		}
		
		private void check_question () {
			ChecklistView.Show(owner);
		}
		
		private void load_dict () {
			KeywordPage.Open(owner);
		}
		
		private void search_question () {
			TopicStatsPanel.OpenTopicStats(owner);
		}
		
		private void load_regexp_mod () {
			FindReplacePanel.OpenFindReplace(owner);
		}
		
		private void review_answers () {
			var desv = owner.GetActivePanel().CurrentItemContent();
			AnswerReviewView.ShowReview(owner, new List<QuizQuestion>{desv}, false);
		}
		
		private void import_text () {
			var desv = owner.GetActivePanel().CurrentItemContent();
			// The callback passed to the controller adds topic nodes for the question's document
			// to the summary and then saves.
			var import = new TextImportController(desv.GetDocument(), () => {
				owner.GetSummary().AddTopicNodes(desv.GetDocument());
				owner.SaveChanges();
			});
			import.Show();
		}
		
		/// <summary>
		/// Same call as request_ai_structure_review except for the third argument, which is false
		/// here and true there.
		/// </summary>
		private void request_ai_review () {
			var desv = owner.GetActivePanel().CurrentItemContent();
			ReviewPanel.Show(owner, new List<QuizQuestion>{desv}, false, false);
		}
		
		private void request_ai_structure_review () {
			var desv = owner.GetActivePanel().CurrentItemContent();
			ReviewPanel.Show(owner, new List<QuizQuestion>{desv}, true, false);
		}
		
		private void go_previous(Object sender, EventArgs evt){
			PreviousQuestion();
		}

		private void go_next(Object sender, EventArgs evt){
			NextQuestion();
		}
	}
}
