/*
 * Shows suggestion-review results for a list of deck items and lets the user apply or revert them.
 * Unreviewed items are queued on a TimedRequestManager as a review batch. The manager's callbacks
 * refresh the parent view, hide the progress notice and re-enable the start/cancel button. For the
 * selected item, RefreshView renders the answer, the suggested answer and the explanation as HTML
 * in an embedded browser, and GetRowStatus gives each row a badge. Toolbar actions save or revert
 * suggestions for the current item, every listed item, or a filtered subset, each after a
 * confirmation. The Busy flag pins the list so that RefreshView does not reload it when the deck
 * changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using App.Controls;
using Microsoft.Web.WebView2.WinForms;
using Microsoft.Web.WebView2.Core;

namespace App.Rendering {
	/***********************************************************************************************/
	internal class ReviewPanel : ViewBase {
		IAppContext ParentForm;
		System.Windows.Forms.Panel FormPanel;
		WebView2 WebContainer;
		Label CompletedQuestions;
		Label PendingQuestions;
		TimedRequestManager RequestManager;
		Toolbar OptionsHolder;
		Button QuestionFilter;
		Button QuestionProcessor;
		/// <summary>
		/// Number of listed items already reviewed; RefreshCounters recomputes it.
		/// </summary>
		int RequestedCount;
		/// <summary>
		/// Counts listed items for which IsRated returns false; the count is shown in the pending
		/// label.
		/// </summary>
		int RatedCount;
		/// <summary>
		/// Holds only the items that passed IsAvailable(false) in SetItems. Every action and
		/// counter works on this list.
		/// </summary>
		List<PageItem> AllQuestions;
		/// <summary>
		/// Title of the deck the list came from. RefreshView reloads the list when the current
		/// deck's title differs.
		/// </summary>
		string DeckTitle;
		/// <summary>
		/// While this is set, SetItems keeps DeckTitle and RefreshView keeps the current list.
		/// </summary>
		bool Busy;
		/*********************************/
		public bool GetBusy() {
			return Busy;
		}
		public void SetBusy(bool Busy) {
			this.Busy = Busy;
		}
		/// <summary>
		/// SetItems runs before the request manager is created. The manager is then created with
		/// the parent's API setting and wired to its callbacks before the controls are built.
		/// </summary>
		public ReviewPanel(IAppContext ParentForm, List<PageItem> AllQuestions, bool Busy = false) {
			this.AllQuestions = new List<PageItem>();
			DeckTitle = Labels.Empty();
			this.ParentForm = ParentForm;
			this.SetBusy(Busy);
			this.SetItems(AllQuestions);
			RequestManager = new TimedRequestManager(ParentForm.ApiEnabled(), Labels.Empty());
			RequestManager.OnCompleted(new Action<List<PageItem>>(SaveQuestions));
			RequestManager.OnFailed(new Action<List<PageItem>>(RequestFailed));
			RequestManager.OnFinished(new Action(RequestsFinished));
			RequestManager.OnError(new Action<string>(SetStatus));
			InitComponents();
		}
		public void SetItems(List<PageItem> AllQuestions) {
			// An empty list is ignored, so the previous items and title stay in place.
			if (AllQuestions.Count == 0) { return; }
			if (!GetBusy()) {
				DeckTitle = AllQuestions[0].GetDeck().GetTitle();
			}
			// The list is rebuilt as a new list, so the caller's list is not modified.
			this.AllQuestions = new List<PageItem>();
			foreach (PageItem Question in AllQuestions) {
				if (Question.IsAvailable(false)) {
					this.AllQuestions.Add(Question);
				}
			}
		}
		/// <summary>
		/// Lays out the filter button, the reviewed and pending labels, and the start/cancel button
		/// from left to right with 4 pixel gaps, with the browser below the labels. GotoLink runs
		/// once the browser has initialised.
		/// </summary>
		void InitComponents() {
			FormPanel = new System.Windows.Forms.Panel();
			int Space = 4;
			QuestionFilter = UiFactory.GetCurrentFormCheck(0, 0);
			QuestionFilter.Left = Space;
			FormPanel.Controls.Add(QuestionFilter);
			CompletedQuestions = UiFactory.GetLabel(Labels.ReviewedPlaceholder(), Palette.MidTextColor, null);
			CompletedQuestions.Left = QuestionFilter.Right + Space;
			CompletedQuestions.Padding = new System.Windows.Forms.Padding(8);
			CompletedQuestions.AutoSize = true;
			FormPanel.Controls.Add(CompletedQuestions);
			PendingQuestions = UiFactory.GetLabel(Labels.PendingPlaceholder(), Palette.DangerTextColor, null);
			PendingQuestions.Left = CompletedQuestions.Right + Space;
			PendingQuestions.Padding = new System.Windows.Forms.Padding(8);
			PendingQuestions.AutoSize = true;
			FormPanel.Controls.Add(PendingQuestions);
			int ButtonWidth = 90;
			int ButtonHeight = 32;
			QuestionProcessor = UiFactory.GetButton(Labels.Cancel(), ButtonWidth, ButtonHeight, PendingQuestions.Right + Space, 0, Palette.LightTextColor, null);
			FormPanel.Controls.Add(QuestionProcessor);
			WebContainer = UiFactory.GetWebContainer(new Action<WebView2, bool>(GotoLink));
			WebContainer.Left = Space;
			WebContainer.Top = CompletedQuestions.Bottom;
			FormPanel.Controls.Add(WebContainer);
			InitPanel(FormPanel);
			FormPanel.Resize += new EventHandler(Resizing);
			ShowPanel();
			OnClosed(new Action(OnPanelClosed));
			OptionsHolder = new Toolbar();
			OptionsHolder.AddOption(Labels.Apply(), ContentEditor.Properties.Resources.apply, new Action(RequestQuestion), Keys.None);
			OptionsHolder.AddOption(Labels.ApplyAll(), ContentEditor.Properties.Resources.apply, new Action(RequestAll), Keys.None);
			OptionsHolder.AddOption(Labels.ApplyFiltered(), ContentEditor.Properties.Resources.apply, new Action(RequestFiltered), Keys.None);
			OptionsHolder.AddOption(Labels.Clear(), ContentEditor.Properties.Resources.clear, new Action(RemoveRequested), Keys.None);
			OptionsHolder.AddOption(Labels.ClearAll(), ContentEditor.Properties.Resources.clear, new Action(RemoveAll), Keys.None);
			QuestionFilter.Click += new EventHandler(SelectFilter);
			QuestionProcessor.Click += new EventHandler(ShowQuestions);
		}
		/// <summary>
		/// Saves the suggestion for the editor's current item after confirmation. An item that has
		/// not been reviewed only gets a message.
		/// </summary>
		void RequestQuestion() {
			string ButtonText = Labels.ApplyTitle();
			PageItem EditedQuestion = ParentForm.GetFormManager().CurrentForm();
			if (!EditedQuestion.IsReviewed()) {
				UiFactory.ShowMessage(Labels.ItemNotReviewed(), ButtonText, Labels.Empty(), null, null);
				return;
			}
			UiFactory.ShowMessage(Labels.ApplyItemPrompt(), ButtonText, Labels.Confirm(), (Alert ConfirmRequest) => {
				EditedQuestion.SaveQuestion();
				ParentForm.RefreshView();
			}, null);
		}
		void RequestAll() {
			int QuestionCount = AllQuestions.Count;
			string ButtonText = Labels.ApplyAllTitle();
			if (QuestionCount == 0) {
				UiFactory.ShowMessage(Labels.NoItems(), ButtonText, Labels.Empty(), null, null);
				return;
			}
			// The plural suffix is passed twice into the prompt format and is empty for a single
			// item: 1 item gives no suffix, while 3 items give it.
			string Plural = QuestionCount > 1 ? Labels.PluralSuffix() : Labels.Empty();
			UiFactory.ShowMessage(String.Format(Labels.ApplyAllPrompt(), Plural, QuestionCount, Plural), ButtonText, Labels.Confirm(), new Action<Alert>(ApplyAll), null);
		}
		/// <summary>
		/// Asks for a filter and a minimum explanation length. After a second confirmation, it
		/// saves suggestions for the reviewed items that have a suggested position and pass both
		/// tests.
		/// </summary>
		void RequestFiltered() {
			int QuestionCount = AllQuestions.Count;
			string ButtonText = Labels.ApplyFilteredTitle();
			if (QuestionCount == 0) {
				UiFactory.ShowMessage(Labels.NoItems(), ButtonText, Labels.Empty(), null, null);
				return;
			}
			CustomAlertForm Form = UiFactory.CustomForm(NiceViews.ModalSize.SMALL, NiceViews.ModalSize.MEDIUM);
			List<string> Options = new List<string>() { Labels.FilterAll(), Labels.FilterMatching(), Labels.FilterDiffering() };
			SelectField OptionsSelect = Form.AddSelectField(Labels.FindItems(), Options, 1.0f, Options[0], false, Labels.Empty(), null);
			NumberField LengthField = Form.AddNumberField(Labels.MinimumExplanationLength(), 1.0f, Labels.ShortExplanationsHint(), false, Labels.Empty(), NumberFieldAttributes.Create(Labels.NumberUnit(), 0, 10000));
			Form.SetCancel(Labels.Cancel());
			Form.SetTitle(ButtonText);
			Form.SetAutoClose(false);
			Form.AddButton(Labels.Apply(), null, (object sender, EventArgs e) => {
				// An invalid form returns before CloseAlert, so the dialog stays open for
				// correction.
				if (!Form.IsValid()) { return; }
				// Index 0 keeps all items, index 1 keeps only items whose answer equals the
				// suggested answer, and index 2 keeps only items whose answer differs.
				int SelectedFilter = OptionsSelect.GetComboBox().SelectedIndex;
				int LengthLimit = Convert.ToInt32(LengthField.GetCurrentValue());
				List<PageItem> ApiRequests = new List<PageItem>();
				foreach (PageItem Question in AllQuestions) {
					if (Question.HasAIPosition() && Question.IsReviewed()) {
						if (SelectedFilter == 1 && !Question.Answer.Equals(Question.AIAnswer)) { continue; }
						if (SelectedFilter == 2 && Question.Answer.Equals(Question.AIAnswer)) { continue; }
						// A limit of 0 disables this test, and an empty explanation always passes.
						// Otherwise an item is skipped when its explanation reaches the limit or
						// is at least as long as the suggested one. With a limit of 50 and an
						// 80-character suggested explanation, a 30-character explanation passes
						// and a 60-character one is skipped.
						if (LengthLimit > 0 && !String.IsNullOrEmpty(Question.Explanation) && (Question.Explanation.Length >= LengthLimit || Question.Explanation.Length >= Question.AIExplanation.Length)) { continue; }
						ApiRequests.Add(Question);
					}
				}
				// The filter dialog closes before either the count prompt or the no-match message
				// is shown.
				Form.CloseAlert();
				if (ApiRequests.Count == 0) {
					UiFactory.ShowMessage(Labels.NoMatchingItems(), ButtonText, Labels.Empty(), null, null);
					return;
				}
				int RequestCount = ApiRequests.Count;
				string Plural = RequestCount > 1 ? Labels.PluralSuffix() : Labels.Empty();
				// Confirmation saves exactly the items selected here, then refreshes the parent
				// once.
				UiFactory.ShowMessage(String.Format(Labels.ApplyAllPrompt(), Plural, RequestCount, Plural), ButtonText, Labels.Confirm(), (Alert ConfirmRequest) => {
					foreach (PageItem Question in ApiRequests) {
						Question.SaveQuestion();
					}
					ParentForm.RefreshView();
				}, null);
			}, Labels.Empty(), Labels.Empty());
			Form.ShowDialog();
		}
		/// <summary>
		/// Reverts the editor's current item after confirmation. Like RequestQuestion, it refuses
		/// items that have not been reviewed.
		/// </summary>
		void RemoveRequested() {
			string ButtonText = Labels.ClearTitle();
			PageItem EditedQuestion = ParentForm.GetFormManager().CurrentForm();
			if (!EditedQuestion.IsReviewed()) {
				UiFactory.ShowMessage(Labels.ItemNotReviewed(), ButtonText, Labels.Empty(), null, null);
				return;
			}
			UiFactory.ShowMessage(Labels.ClearItemPrompt(), ButtonText, Labels.Confirm(), (Alert ConfirmRequest) => {
				EditedQuestion.RevertQuestion();
				ParentForm.RefreshView();
			}, null);
		}
		/// <summary>
		/// Confirmation reverts every listed item through RevertAll.
		/// </summary>
		void RemoveAll() {
			string ButtonText = Labels.ClearAllTitle();
			int QuestionCount = AllQuestions.Count;
			if (QuestionCount == 0) {
				UiFactory.ShowMessage(Labels.NoItems(), ButtonText, Labels.Empty(), null, null);
				return;
			}
			string Plural = QuestionCount > 1 ? Labels.PluralSuffix() : Labels.Empty();
			UiFactory.ShowMessage(String.Format(Labels.ClearAllPrompt(), Plural, QuestionCount, Plural), ButtonText, Labels.Confirm(), new Action<Alert>(RevertAll), null);
		}
		/// <summary>
		/// Registers the pane under the review key and asks for Redraw when questions are
		/// requested.
		/// </summary>
		void ShowMessages() {
			ParentForm.OnRequestedQuestions(new Action(Redraw), Labels.ReviewPaneKey());
			ParentForm.RegisterPane(Labels.ReviewPaneKey(), this);
		}
		public override void RefreshView() {
			// The list is reloaded from the current deck only when the panel is not busy, no batch
			// is running and the deck title has changed, so a running batch keeps its list.
			if (!GetBusy() && !DeckTitle.Equals(ParentForm.GetFormManager().CurrentDeck().GetTitle()) && !IsLoading()) {
				this.SetItems(ParentForm.GetFormManager().CurrentDeck().GetItems());
			}
			RefreshCounters();
			PageItem CurrentQuestion = ParentForm.GetFormManager().CurrentForm();
			SetStatus(CurrentQuestion);
			// An item outside the list, or one not yet reviewed, gets a centred message instead of
			// results.
			if (!AllQuestions.Contains(CurrentQuestion)) {
				WebContainer.CoreWebView2.NavigateToString(TextUtil.WrapHtml(TextUtil.CenteredMessage(Labels.ItemNotInList(), 24), Labels.Empty()));
				return;
			}
			if (!CurrentQuestion.IsReviewed()) {
				WebContainer.CoreWebView2.NavigateToString(TextUtil.WrapHtml(TextUtil.CenteredMessage(Labels.NoReviewYet(), 24), Labels.Empty()));
				return;
			}
			string Html = Labels.Empty();
			// Multiple-choice positions are shown as letters through the Unicode code point 64 +
			// position: position 1 becomes A and position 3 becomes C.
			if (CurrentQuestion.IsMultipleChoice()) {
				Html += TextUtil.Heading(Labels.AnswerHeading());
				if (!CurrentQuestion.HasAnswer()) {
					Html += Labels.NoAnswer();
				} else {
					Html = String.Concat(Html, Labels.ParagraphStart(), char.ConvertFromUtf32(CurrentQuestion.Position() + 64), Labels.ParagraphEnd());
				}
				Html += TextUtil.Heading(Labels.SuggestionHeading());
				// AIKeepsAnswer is checked before HasAIPosition, so a kept answer shows the
				// confirmation text instead of a letter.
				if (CurrentQuestion.AIKeepsAnswer()) {
					Html += Labels.AnswerConfirmed();
				} else if (CurrentQuestion.HasAIPosition()) {
					Html = String.Concat(Html, Labels.ParagraphStart(), char.ConvertFromUtf32(CurrentQuestion.AIPosition() + 64), Labels.ParagraphEnd());
				} else {
					Html += Labels.NoSuggestion();
				}
			} else if (CurrentQuestion.HasAnswer()) {
				// Other item kinds show their answer text and the suggested answer only when they
				// have an answer. Without an answer, only the explanation follows.
				Html += TextUtil.Heading(Labels.AnswerHeading());
				Html = String.Concat(Html, Labels.ParagraphStart(), CurrentQuestion.Answer, Labels.ParagraphEnd());
				Html += TextUtil.Heading(Labels.SuggestionHeading());
				Html = String.Concat(Html, Labels.ParagraphStart(), TextUtil.ToHtml(CurrentQuestion.AIAnswer, null, true), Labels.ParagraphEnd());
			}
			// The explanation is appended for every reviewed listed item, whatever its kind.
			Html += TextUtil.Heading(Labels.ExplanationHeading());
			Html = String.Concat(Html, Labels.ParagraphStart(), TextUtil.ToHtml(CurrentQuestion.AIExplanation, null, true), Labels.ParagraphEnd());
			Html = TextUtil.WrapHtml(Html, Labels.Empty());
			WebContainer.CoreWebView2.NavigateToString(Html);
		}
		/// <summary>
		/// Queues only the unreviewed listed items. If there are none, no notice is shown and the
		/// manager is not started.
		/// </summary>
		void StartRequests() {
			if (AllQuestions.Count == 0) { return; }
			List<PageItem> ApiRequests = new List<PageItem>();
			foreach (PageItem Question in AllQuestions) {
				if (!Question.IsReviewed()) {
					ApiRequests.Add(Question);
				}
			}
			if (ApiRequests.Count == 0) { return; }
			NotificationCenter.Current().Show(Labels.ReviewInProgress(), ContentEditor.Properties.Resources.ai, Lib.ItemAlignment.Center, Labels.ReviewPaneKey());
			// The queue is cleared first so that items from an earlier batch are not sent again.
			RequestManager.ClearQueue();
			RequestManager.GetQueue().AddRange(ApiRequests);
			RequestManager.SetKind(RequestKind.Review);
			RequestManager.Start();
		}
		/***********************************************/
		void SaveQuestions(List<PageItem> Questions) {
			ParentForm.RefreshView();
		}
		/// <summary>
		/// A failed batch hides the progress notice here, just as RequestsFinished does.
		/// </summary>
		void RequestFailed(List<PageItem> Questions) {
			NotificationCenter.Current().Hide(Labels.ReviewPaneKey());
			ParentForm.RefreshView();
		}
		/// <summary>
		/// Re-enables the button that ShowQuestions disabled on cancel.
		/// </summary>
		void RequestsFinished() {
			QuestionProcessor.Enabled = true;
			NotificationCenter.Current().Hide(Labels.ReviewPaneKey());
			Redraw();
		}
		void SetStatus(string Message) {
			TextNotification.SetActive(Labels.ReviewErrorTitle(), Message, null);
		}
		/// <summary>
		/// Recounts reviewed and unrated items, then updates both labels and the start/cancel
		/// button.
		/// </summary>
		void RefreshCounters() {
			RequestedCount = 0;
			RatedCount = 0;
			foreach (PageItem Question in AllQuestions) {
				if (Question.IsReviewed()) { RequestedCount++; }
				if (!Question.IsRated()) { RatedCount++; }
			}
			CompletedQuestions.Text = String.Format(Labels.ReviewedCount(), RequestedCount, AllQuestions.Count);
			PendingQuestions.Text = String.Format(Labels.PendingCount(), RatedCount);
			// The button shows only while some item is unreviewed. It reads Cancel during a batch
			// and RetryNow otherwise. When all items are reviewed, its text is left as it was but
			// the button is hidden.
			QuestionProcessor.Visible = RequestedCount < AllQuestions.Count;
			if (RequestManager.IsRunning()) {
				QuestionProcessor.Text = Labels.Cancel();
			} else if (RequestedCount != AllQuestions.Count) {
				QuestionProcessor.Text = Labels.RetryNow();
			}
		}
		void SetStatus(PageItem CurrentQuestion) {
			Status.Text = String.Concat(Labels.ReviewStatusPrefix(), CurrentQuestion.GetQuestionStatus());
		}
		/// <summary>
		/// Unreviewed rows get an empty badge. With the API enabled, the badge shows the item's
		/// position letter, an arrow and the suggested letter, for example B, arrow, C for
		/// positions 2 and 3. An item with a suggestion but no answer shows only the suggested
		/// letter, and an item with no suggestion shows the no-choice label.
		/// </summary>
		public override ItemMetadata GetRowStatus(int Index) {
			PageItem CurrentQuestion = ParentForm.GetFormManager().CurrentDeck().GetItems()[Index];
			if (!CurrentQuestion.IsReviewed()) {
				return new ItemMetadata();
			}
			if (ParentForm.ApiEnabled()) {
				string Text = Labels.NoChoice();
				if (CurrentQuestion.HasAIPosition()) {
					if (CurrentQuestion.HasAnswer()) {
						Text = char.ConvertFromUtf32(CurrentQuestion.Position() + 64) + Labels.ChoiceArrow();
					}
					Text = Text + char.ConvertFromUtf32(CurrentQuestion.AIPosition() + 64);
				}
				return new ItemMetadata(true, CurrentQuestion.IsRated(), Text);
			}
			// Without the API, every reviewed row gets the not-applicable label.
			return new ItemMetadata(true, true, Labels.NotApplicable());
		}
		public bool IsLoading() {
			return RequestManager.IsRunning();
		}
		/// <summary>
		/// The running batch is cancelled before the browser and the status control are disposed.
		/// </summary>
		void OnDestroy() {
			RequestManager.Cancel(true);
			WebContainer.Dispose();
			Status.Dispose();
		}
		/// <summary>
		/// An open review pane takes the new items and busy state and triggers a parent refresh.
		/// While its batch is running, the call is ignored.
		/// </summary>
		public static void Open(IAppContext ParentForm, List<PageItem> Questions, bool Busy = false) {
			if (ParentForm.FormIsOpen(Labels.ReviewPaneKey())) {
				ReviewPanel OpenedForm = ParentForm.GetForm(Labels.ReviewPaneKey()) as ReviewPanel;
				if (OpenedForm.IsLoading()) { return; }
				OpenedForm.SetBusy(Busy);
				OpenedForm.SetItems(Questions);
				ParentForm.RefreshView();
				return;
			}
			new ReviewPanel(ParentForm, Questions, Busy);
		}
		/// <summary>
		/// After browser initialisation, the pane registers itself, starts a review batch for
		/// unreviewed items and asks for a refresh. On failure, only a warning is shown.
		/// </summary>
		void GotoLink(WebView2 WebView, bool Success) {
			if (!Success) {
				UiFactory.ShowMessage(Labels.BrowserError(), Labels.Warning(), Labels.Empty(), null, null);
				return;
			}
			ShowMessages();
			StartRequests();
			ParentForm.RefreshView();
		}
		void Resizing(object sender, EventArgs e) {
			WebContainer.Width = FormPanel.Width - (WebContainer.Left * 2);
			WebContainer.Height = FormPanel.Height - WebContainer.Top;
		}
		void OnPanelClosed() {
			OnDestroy();
		}
		void SelectFilter(object sender, EventArgs e) {
			OptionsHolder.ShowForControl(QuestionFilter, true);
		}
		/// <summary>
		/// The same button either cancels a running batch or starts a new one.
		/// </summary>
		void ShowQuestions(object sender, EventArgs e) {
			if (RequestManager.IsRunning()) {
				RequestManager.Cancel(true);
				// The button stays disabled until RequestsFinished enables it, so a further click
				// cannot start a batch while the cancel completes.
				QuestionProcessor.Enabled = false;
				return;
			}
			StartRequests();
			// Counters are refreshed after the start, so the button text follows the manager's new
			// state.
			RefreshCounters();
		}
		/// <summary>
		/// Saves every listed item; unlike RequestQuestion, it does not check whether each item was
		/// reviewed.
		/// </summary>
		void ApplyAll(Alert ConfirmRequest) {
			foreach (PageItem Question in AllQuestions) {
				Question.SaveQuestion();
			}
			ParentForm.RefreshView();
		}
		/// <summary>
		/// Reverts every listed item, whether reviewed or not.
		/// </summary>
		void RevertAll(Alert ConfirmRequest) {
			foreach (PageItem Question in AllQuestions) {
				Question.RevertQuestion();
			}
			ParentForm.RefreshView();
		}
	}
}
