/*
 * Shows AI-generated answers and explanations for a list of quiz questions in a floating panel,
 * and lets the user apply or clear them for one question, for the whole list, or for a filtered
 * subset. The constructor filters the questions, wires the SolutionGenerator events and builds the
 * controls. Once the WebView2 reports ready, LoadBrowser opens the section and starts generation
 * for visible questions that still lack an explanation. InitializeContent renders the current
 * question as HTML and refreshes the count badges, while CreateModel supplies a badge for each
 * question. Dialog callbacks go through small context classes that carry the question or dialog
 * fields they need, and each apply or clear callback ends with host.SaveChanges.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Adapters;
using App.Search;
using ContentEditor.Properties;
using Dialogs;
using Editor;
using Lib;
using Localization;
using Microsoft.Web.WebView2.WinForms;
using NiceViews;
using Expressions;

namespace App.Validation
{
    internal class AnswerReviewView : FloatingPanelBase
    {
        /// <summary>
        /// Workspace that supplies the active question set and the current question; its
        /// SaveChanges is called after each edit and after each generated batch.
        /// </summary>
        private IWorkspaceView host;
        private Panel actionPanel;
        private WebView2 previewBrowser;
        private Control scoreLabel;
        private Control pendingLabel;
        /// <summary>
        /// Generates AI answers for the questions queued by StartGeneration. Its IsRunning flag
        /// blocks list reloads and ShowReview updates, and StopRequested is set from the AI button
        /// and when the panel closes.
        /// </summary>
        private SolutionGenerator worker;
        private ActionMenu toolbar;
        private Control selectAllBox;
        private Control aiButton;
        /// <summary>
        /// Number of visible questions that have an AI explanation, recomputed by UpdateCounts; the
        /// AI button is shown only while this is below the visible count.
        /// </summary>
        private int correctCount;
        /// <summary>
        /// Number of visible questions for which AgreesWithAI returns false, recomputed by
        /// UpdateCounts.
        /// </summary>
        private int pendingCount;
        /// <summary>
        /// Questions shown by this panel and acted on by the bulk commands; SetVisibleAnswers
        /// rebuilds it from only those that pass IsValid(false).
        /// </summary>
        private List<QuizQuestion> visibleAnswers = new List<QuizQuestion>();
        /// <summary>
        /// Name of the question set whose questions are listed; InitializeContent reloads the list when
        /// the active set's name differs from this, except in preview mode or while generation
        /// runs.
        /// </summary>
        private string lastAnswerKey = StringTable.CachedText54();
        /// <summary>
        /// When set, SetVisibleAnswers leaves lastAnswerKey alone and InitializeContent never
        /// reloads the list from the active set, so a list handed in from outside stays in place.
        /// </summary>
        private bool previewMode;

        public bool GetPreviewMode()
        {
            return this.previewMode;
        }

        public void SetPreviewMode(bool value)
        {
            this.previewMode = value;
        }

        public AnswerReviewView(IWorkspaceView host, List<QuizQuestion> questions, bool previewMode = false)
        {
            this.host = host;
            this.SetPreviewMode(previewMode);
            this.SetVisibleAnswers(questions);
            // The generator receives the value HasPendingChanges returns at construction time;
            // later changes of that state are not passed on to it.
            this.worker = new SolutionGenerator(host.HasPendingChanges(), StringTable.CachedText54());
            // Each solved batch is saved at once. Completion also removes the status item, a stop
            // re-enables the AI button and redraws the panel, and a failure shows a notification.
            this.worker.BatchSolved += new Action<List<QuizQuestion>>(this.OnBatchCompleted);
            this.worker.Finished += new Action<List<QuizQuestion>>(this.OnGenerationFinished);
            this.worker.Stopped += new Action(this.OnGenerationStopped);
            this.worker.Failed += new Action<string>(this.OnGenerationMessage);
            // Controls are built last; the WebView2 created there calls LoadBrowser, which opens
            // the section and starts generation with the list set above.
            this.InitializeComponent();
        }

        public void SetVisibleAnswers(List<QuizQuestion> questions)
        {
            // An empty list is ignored, so the previous list and lastAnswerKey stay as they were.
            if (questions.Count == 0)
            {
                return;
            }

            if (!this.GetPreviewMode())
            {
                // The first question's document name stands for the whole list, so
                // InitializeContent can tell when the active set has changed.
                this.lastAnswerKey = questions[0].GetDocument().Name();
            }

            // A new list is built rather than the old one cleared; questions failing
            // IsValid(false) are dropped, so visibleAnswers may be shorter than the input.
            this.visibleAnswers = new List<QuizQuestion>();
            foreach (QuizQuestion question in questions)
            {
                if (question.IsValid(false))
                {
                    this.visibleAnswers.Add(question);
                }
            }
        }

        /// <summary>
        /// Lays out one row: the menu button, the answered-count badge, the pending badge and the
        /// AI button, each placed 4 pixels right of the one before. The browser sits below the
        /// score badge, and CheckBrowserSize sizes it. The menu button opens the toolbar of apply
        /// and clear commands.
        /// </summary>
        private void InitializeComponent()
        {
            this.actionPanel = new Panel();
            int tmpH = 4;
            this.selectAllBox = ControlFactory.CreateAnchoredArrowButton(0, 0);
            this.selectAllBox.Left = tmpH;
            this.actionPanel.Controls.Add(this.selectAllBox);

            this.scoreLabel = ControlFactory.CreateBadge(StringTable.AnswerCountText(), ThemeColors.LightBorderColor, null);
            this.scoreLabel.Left = this.selectAllBox.Right + tmpH;
            this.scoreLabel.Padding = new Padding(8);
            this.scoreLabel.AutoSize = true;
            this.actionPanel.Controls.Add(this.scoreLabel);

            this.pendingLabel = ControlFactory.CreateBadge(StringTable.PendingCountText(), ThemeColors.TabColor, null);
            this.pendingLabel.Left = this.scoreLabel.Right + tmpH;
            this.pendingLabel.Padding = new Padding(8);
            this.pendingLabel.AutoSize = true;
            this.actionPanel.Controls.Add(this.pendingLabel);

            int tmpW = 90;
            int tmpH1 = 32;
            this.aiButton = ControlFactory.CreateRoundButton(StringTable.CachedText207(), tmpW, tmpH1, this.pendingLabel.Right + tmpH, 0, ThemeColors.HoverColor, null);
            this.actionPanel.Controls.Add(this.aiButton);

            this.previewBrowser = ControlFactory.CreateWebView2(new Action<WebView2, bool>(this.LoadBrowser));
            this.previewBrowser.Left = tmpH; //宽度设置在resize事件
            this.previewBrowser.Top = this.scoreLabel.Bottom;
            this.actionPanel.Controls.Add(this.previewBrowser);

            this.SetContent(this.actionPanel);
            this.actionPanel.Resize += new EventHandler(this.CheckBrowserSize);
            this.UpdateLayout();
            this.AddHandler(new Action(this.OnClosed));
            this.toolbar = new ActionMenu();
            this.toolbar.AddItem(StringTable.ApplyAnswerText(), Resources.apply, new Action(this.ApplyAnswer), Keys.None);
            this.toolbar.AddItem(StringTable.ApplyAllAnswersText(), Resources.apply, new Action(this.ApplyAllAnswers), Keys.None);
            this.toolbar.AddItem(StringTable.ApplySelectedAnswersText(), Resources.apply, new Action(this.ApplySelectedAnswers), Keys.None);
            this.toolbar.AddItem(StringTable.ClearAnswerText(), Resources.clear, new Action(this.ClearAnswer), Keys.None);
            this.toolbar.AddItem(StringTable.CachedText163(), Resources.clear, new Action(this.ClearAllAnswers), Keys.None);

            this.selectAllBox.Click += new EventHandler(this.OnSelectAllClick);
            this.aiButton.Click += new EventHandler(this.OnAIButtonClick);
        }

        /// <summary>
        /// Works on the host's current question, not on visibleAnswers. A question without an AI
        /// explanation gets a message and nothing is applied. The context keeps the question, so
        /// the confirm callback applies to the one chosen here even if the selection moves while
        /// the dialog is open.
        /// </summary>
        private void ApplyAnswer() //点击应用答案事件
        {
            ApplyAnswerContext context = new ApplyAnswerContext();
            context.owner = this;
            string title = StringTable.ApplyAnswerTitle();
            context.answer = this.host.GetActivePanel().CurrentItemContent();
            if (!context.answer.HasAIExplanation())
            {
                ControlFactory.ShowMessageDialog(StringTable.NoAIAnswerMessage(), title, StringTable.CachedText54(), null, null);
                return;
            }

            ControlFactory.ShowMessageDialog(StringTable.ApplyAnswerConfirm(), title, StringTable.OkText(),
                new Action<ModalDialog>(context.OnApplyConfirmed), null);
        }

        /// <summary>
        /// Asks for confirmation before OnApplyAllConfirmed applies to every visible question; an
        /// empty list only shows a message.
        /// </summary>
        private void ApplyAllAnswers()
        {
            int count = this.visibleAnswers.Count;
            string title = StringTable.ApplyAllTitle();
            if (count == 0)
            {
                ControlFactory.ShowMessageDialog(StringTable.NoQuestionsMessage(), title, StringTable.CachedText54(), null, null);
                return;
            }

            // For a count of 1 CachedText54 is used, and for 2 or more CachedText101. The same
            // string fills both slots around the count in the confirmation text.
            string tmpStr = count > 1 ? StringTable.CachedText101() : StringTable.CachedText54();
            ControlFactory.ShowMessageDialog(string.Format(StringTable.ApplyAllConfirmFormat(), tmpStr, count, tmpStr),
                title, StringTable.OkText(), new Action<ModalDialog>(this.OnApplyAllConfirmed), null);
        }

        /// <summary>
        /// Opens a dialog with an answer filter (all, matching, different) and an explanation
        /// length limit. BulkApplyContext.OnBulkApplyClick does the selection and asks for
        /// confirmation.
        /// </summary>
        private void ApplySelectedAnswers()
        {
            BulkApplyContext context = new BulkApplyContext();
            context.owner = this;
            int count = this.visibleAnswers.Count;
            context.dialogTitle = StringTable.ApplySelectedTitle();
            if (count == 0)
            {
                ControlFactory.ShowMessageDialog(StringTable.NoQuestionsMessage(), context.dialogTitle, StringTable.CachedText54(), null, null);
                return;
            }

            context.dialog = ControlFactory.CreateModal(ModalSize.SMALL, ModalSize.MEDIUM);
            List<string> filters = new List<string>
            {
                StringTable.FilterAllText(), StringTable.FilterMatchingText(), StringTable.FilterDifferentText()
            };
            context.answerFilterBox = context.dialog.AddComboField(StringTable.AnswerFilterLabel(), filters, 1f, filters[0], false,
                StringTable.CachedText54(), null);
            // The limit field gets an integer rule with bounds 0 and 10000; OnBulkApplyClick
            // checks it through ValidateInputs before reading the value.
            context.explanationLimitBox = context.dialog.AddTextField(StringTable.ExplanationLimitLabel(), 1f, StringTable.CachedText169(), false,
                StringTable.CachedText54(), ValidationRules.CreateIntegerField(StringTable.IntegerFieldName(), 0, 10000));
            context.dialog.SetCancelText(StringTable.CachedText207());
            context.dialog.SetTitle(context.dialogTitle);
            context.dialog.SetResizable(false);
            context.dialog.AddButton(StringTable.ApplyAnswerText(), null, new EventHandler(context.OnBulkApplyClick),
                StringTable.CachedText54(), StringTable.CachedText54());
            context.dialog.ShowDialog();
        }

        /// <summary>
        /// Follows the same flow as ApplyAnswer, but the confirm callback clears the AI data of the
        /// current question instead.
        /// </summary>
        private void ClearAnswer()
        {
            ClearAnswerContext context = new ClearAnswerContext();
            context.owner = this;
            string title = StringTable.ClearAnswerTitle();
            context.answer = this.host.GetActivePanel().CurrentItemContent();
            if (!context.answer.HasAIExplanation())
            {
                ControlFactory.ShowMessageDialog(StringTable.NoAIAnswerMessage(), title, StringTable.CachedText54(), null, null);
                return;
            }

            ControlFactory.ShowMessageDialog(StringTable.ClearAnswerConfirm(), title, StringTable.OkText(),
                new Action<ModalDialog>(context.OnClearConfirmed), null);
        }

        /// <summary>
        /// Confirmation works as in ApplyAllAnswers; on OK, OnClearAllConfirmed clears every
        /// visible question.
        /// </summary>
        private void ClearAllAnswers()
        {
            string title = StringTable.ClearAllTitle();
            int count = this.visibleAnswers.Count;
            if (count == 0)
            {
                ControlFactory.ShowMessageDialog(StringTable.NoQuestionsMessage(), title, StringTable.CachedText54(), null, null);
                return;
            }

            string tmpStr = count > 1 ? StringTable.CachedText101() : StringTable.CachedText54();
            ControlFactory.ShowMessageDialog(string.Format(StringTable.ClearAllConfirmFormat(), tmpStr, count, tmpStr),
                title, StringTable.OkText(), new Action<ModalDialog>(this.OnClearAllConfirmed), null);
        }

        /// <summary>
        /// Hands InitializeContent to the host under the section name, then opens the section with
        /// this view. ShowReview also finds an open instance by this section name.
        /// </summary>
        private void OpenSections()
        {
            this.host.ShowActionPrompt(new Action(this.InitializeContent), StringTable.AnswerReviewSection());
            this.host.OpenSection(StringTable.AnswerReviewSection(), this);
        }

        /// <summary>
        /// Reloads the list only when preview mode is off, the active set's name differs from
        /// lastAnswerKey and no generation is running, so a running job keeps the list it started
        /// with. The current question then gets a message if it is not in the list or has no AI
        /// explanation; otherwise it gets HTML with the stored answer, the AI answer and the
        /// explanation.
        /// </summary>
        public override void InitializeContent()
        {
            if (!this.GetPreviewMode() && !this.lastAnswerKey.Equals(this.host.GetActivePanel().CurrentItemData().Name()) && !this.IsWorkerRunning())
            {
                this.SetVisibleAnswers(this.host.GetActivePanel().CurrentItemData().Questions());
            }

            this.UpdateCounts();
            QuizQuestion question = this.host.GetActivePanel().CurrentItemContent();
            this.UpdateTitle(question);
            if (!this.visibleAnswers.Contains(question))
            {
                this.previewBrowser.CoreWebView2.NavigateToString(QuestionFormatter.WrapWithClass(
                    QuestionFormatter.FormatPadded(StringTable.NotInListMessage(), 24), StringTable.CachedText54()));
                return;
            }

            if (!question.HasAIExplanation())
            {
                this.previewBrowser.CoreWebView2.NavigateToString(QuestionFormatter.WrapWithClass(
                    QuestionFormatter.FormatPadded(StringTable.NoExplanationMessage(), 24), StringTable.CachedText54()));
                return;
            }

            string html = StringTable.CachedText54();
            // Multiple-choice answers are numbers turned into letters by adding 64: 1 becomes 65,
            // "A", and 3 becomes 67, "C".
            if (question.IsMultipleChoice())
            {
                html += QuestionFormatter.WrapBlock(StringTable.AnswerHeading());
                if (!question.IsAnswerValid())
                {
                    html += StringTable.NoAnswerText();
                }
                else
                {
                    html = string.Concat(html, StringTable.ParagraphStart(), char.ConvertFromUtf32(question.GetAnswerNumber() + 64), StringTable.ParagraphEnd());
                }

                html += QuestionFormatter.WrapBlock(StringTable.AIAnswerHeading());
                // The unknown case is tested first, so it takes priority over HasAIAnswer.
                if (question.HasUnknownAIAnswer())
                {
                    html += StringTable.UnknownAnswerText();
                }
                else if (question.HasAIAnswer())
                {
                    html = string.Concat(html, StringTable.ParagraphStart(), char.ConvertFromUtf32(question.GetAIAnswerNumber() + 64), StringTable.ParagraphEnd());
                }
                else
                {
                    html += StringTable.NoAIAnswerText();
                }
            }
            else if (question.IsAnswerValid())
            {
                html += QuestionFormatter.WrapBlock(StringTable.AnswerHeading());
                html = string.Concat(html, StringTable.ParagraphStart(), question.Answer, StringTable.ParagraphEnd());
                html += QuestionFormatter.WrapBlock(StringTable.AIAnswerHeading());
                html = string.Concat(html, StringTable.ParagraphStart(), QuestionFormatter.FormatText(question.AIAnswer, null, true), StringTable.ParagraphEnd());
            }

            html += QuestionFormatter.WrapBlock(StringTable.ExplanationHeading());
            html = string.Concat(html, StringTable.ParagraphStart(), QuestionFormatter.FormatText(question.AIExplanation, null, true), StringTable.ParagraphEnd());
            html = QuestionFormatter.WrapWithClass(html, StringTable.CachedText54());
            this.previewBrowser.CoreWebView2.NavigateToString(html);
        }

        /// <summary>
        /// Queues only visible questions without an AI explanation. If the list is empty or none
        /// are pending, no status item is added and the worker is left untouched.
        /// </summary>
        private void StartGeneration()
        {
            if (this.visibleAnswers.Count == 0)
            {
                return;
            }

            List<QuizQuestion> pending = new List<QuizQuestion>();
            foreach (QuizQuestion question in this.visibleAnswers)
            {
                if (!question.HasAIExplanation())
                {
                    pending.Add(question);
                }
            }

            if (pending.Count == 0)
            {
                return;
            }

            StatusPanel.GetInstance().AddItem(StringTable.GeneratingStatusText(), Resources.ai, ItemAlignment.Center, StringTable.AnswerReviewSection());
            // The worker is reset before the new questions are added, and BatchSize is set to
            // AppSettings.pageLimit before Restart.
            this.worker.Reset();
            this.worker.Questions.AddRange(pending);
            this.worker.BatchSize = AppSettings.pageLimit;
            this.worker.Restart();
        }

        /// <summary>
        /// Saves as soon as each batch is solved, so stored results do not wait for the whole run.
        /// </summary>
        private void OnBatchCompleted(List<QuizQuestion> questions)
        {
            this.host.SaveChanges();
        }

        private void OnGenerationFinished(List<QuizQuestion> questions)
        {
            StatusPanel.GetInstance().RemoveItem(StringTable.AnswerReviewSection());
            this.host.SaveChanges();
        }

        /// <summary>
        /// Re-enables the AI button that OnAIButtonClick disabled when the stop was requested, and
        /// redraws the current question.
        /// </summary>
        private void OnGenerationStopped()
        {
            this.aiButton.Enabled = true;
            StatusPanel.GetInstance().RemoveItem(StringTable.AnswerReviewSection());
            this.InitializeContent();
        }

        private void OnGenerationMessage(string message)
        {
            NotificationHelper.ShowNotification(StringTable.GenerationErrorTitle(), message, null);
        }

        /// <summary>
        /// Example: 10 visible questions, 7 with an explanation and 2 disagreeing with the AI. The
        /// score badge gets 7 and 10, the pending badge gets 2, and the AI button stays visible.
        /// While the worker runs, the button shows the CachedText207 text. Once all 10 questions
        /// have explanations, the button is hidden.
        /// </summary>
        private void UpdateCounts()
        {
            this.correctCount = 0;
            this.pendingCount = 0;
            foreach (QuizQuestion question in this.visibleAnswers)
            {
                if (question.HasAIExplanation())
                {
                    this.correctCount++;
                }

                if (!question.AgreesWithAI())
                {
                    this.pendingCount++;
                }
            }

            this.scoreLabel.Text = string.Format(StringTable.AnsweredCountFormat(), this.correctCount, this.visibleAnswers.Count);
            this.pendingLabel.Text = string.Format(StringTable.PendingCountFormat(), this.pendingCount);
            this.aiButton.Visible = this.correctCount < this.visibleAnswers.Count;
            if (this.worker.IsRunning)
            {
                this.aiButton.Text = StringTable.CachedText207();
                return;
            }

            if (this.correctCount != this.visibleAnswers.Count)
            {
                this.aiButton.Text = StringTable.GenerateRemainingText();
            }
        }

        private void UpdateTitle(QuizQuestion question)
        {
            this.popupForm.Text = string.Concat(StringTable.AnswerReviewTitlePrefix(), question.GetPathOrNumber());
        }

        /// <summary>
        /// index refers to the active set's full question list, not to visibleAnswers. With pending
        /// changes, the badge pairs the letters: stored answer 2 and AI answer 3 give "B", then
        /// CachedText285, then "C". An invalid stored answer leaves only "C", and no AI answer
        /// leaves NoAnswerMark. Without pending changes, ReadyMark is shown.
        /// </summary>
        public override DisplayOptions CreateModel(int index)
        {
            QuizQuestion question = this.host.GetActivePanel().CurrentItemData().Questions()[index];
            if (!question.HasAIExplanation())
            {
                return new DisplayOptions();
            }

            if (this.host.HasPendingChanges())
            {
                string badge = StringTable.NoAnswerMark();
                if (question.HasAIAnswer())
                {
                    if (question.IsAnswerValid())
                    {
                        badge = string.Concat(char.ConvertFromUtf32(question.GetAnswerNumber() + 64), StringTable.CachedText285());
                    }

                    badge += char.ConvertFromUtf32(question.GetAIAnswerNumber() + 64);
                }

                return new DisplayOptions(true, question.AgreesWithAI(), badge);
            }

            return new DisplayOptions(true, true, StringTable.ReadyMark());
        }

        public bool IsWorkerRunning()
        {
            return this.worker.IsRunning;
        }

        /// <summary>
        /// The stop flag is set before the browser and form are disposed; the generator is only
        /// asked to stop and is not waited for.
        /// </summary>
        private void DisposeView()
        {
            this.worker.StopRequested = true;
            this.previewBrowser.Dispose();
            this.popupForm.Dispose();
        }

        /// <summary>
        /// An open section is reused. While it generates, the request is ignored. Otherwise it
        /// takes the new mode and then the list, so SetVisibleAnswers sees the new mode, and
        /// SaveChanges is called. With no open section, a new view is created, and it opens itself
        /// once its browser is ready.
        /// </summary>
        public static void ShowReview(IWorkspaceView host, List<QuizQuestion> questions, bool previewMode = false)
        {
            if (host.IsSectionVisible(StringTable.AnswerReviewSection()))
            {
                AnswerReviewView view = host.FindSection(StringTable.AnswerReviewSection()) as AnswerReviewView;
                if (view.IsWorkerRunning())
                {
                    return;
                }

                view.SetPreviewMode(previewMode);
                view.SetVisibleAnswers(questions);
                host.SaveChanges();
                return;
            }

            new AnswerReviewView(host, questions, previewMode);
        }

        /// <summary>
        /// If the WebView2 failed to start, only an error is shown; the section is never opened and
        /// generation never starts.
        /// </summary>
        private void LoadBrowser(WebView2 browser, bool ready)
        {
            if (!ready)
            {
                ControlFactory.ShowMessageDialog(StringTable.BrowserErrorMessage(), StringTable.BrowserErrorTitle(), StringTable.CachedText54(), null, null);
                return;
            }

            this.OpenSections();
            this.StartGeneration();
            this.host.SaveChanges();
        }

        /// <summary>
        /// Keeps an equal margin on both sides and fills the height below the badges: with Left 4
        /// and a panel 400 wide, the browser is 392 wide.
        /// </summary>
        private void CheckBrowserSize(object sender, EventArgs e)
        {
            this.previewBrowser.Width = this.actionPanel.Width - this.previewBrowser.Left * 2;
            this.previewBrowser.Height = this.actionPanel.Height - this.previewBrowser.Top;
        }

        private void OnClosed()
        {
            this.DisposeView();
        }

        private void OnSelectAllClick(object sender, EventArgs e)
        {
            this.toolbar.ShowBelow(this.selectAllBox, true);
        }

        /// <summary>
        /// Toggles generation. A click while running only requests a stop and disables the button
        /// until OnGenerationStopped runs; otherwise generation starts and the counts and button
        /// text are refreshed.
        /// </summary>
        private void OnAIButtonClick(object sender, EventArgs e)
        {
            if (this.worker.IsRunning)
            {
                this.worker.StopRequested = true;
                this.aiButton.Enabled = false;
                return;
            }

            this.StartGeneration();
            this.UpdateCounts();
        }

        /// <summary>
        /// Applies to each visible question, then saves once.
        /// </summary>
        private void OnApplyAllConfirmed(ModalDialog dialog)
        {
            foreach (QuizQuestion question in this.visibleAnswers)
            {
                question.ApplyAIExplanation();
            }

            this.host.SaveChanges();
        }

        private void OnClearAllConfirmed(ModalDialog dialog)
        {
            foreach (QuizQuestion question in this.visibleAnswers)
            {
                question.ClearAI();
            }

            this.host.SaveChanges();
        }

        /// <summary>
        /// Holds the question chosen in ApplyAnswer and the owning view for the confirm callback.
        /// </summary>
        private sealed class ApplyAnswerContext
        {
            public QuizQuestion answer;
            public AnswerReviewView owner;

            internal void OnApplyConfirmed(ModalDialog dialog)
            {
                this.answer.ApplyAIExplanation();
                this.owner.host.SaveChanges();
            }
        }

        private sealed class BulkApplyContext
        {
            public ModalDialog dialog;
            public ModalField answerFilterBox;
            public ModalField explanationLimitBox;
            public AnswerReviewView owner;
            public string dialogTitle;

            /// <summary>
            /// Filter index 0 keeps all questions, 1 only those whose answer equals the AI answer,
            /// and 2 only those that differ, following the order of the combo items. Questions
            /// lacking an AI answer or an AI explanation are skipped in every case.
            /// </summary>
            internal void OnBulkApplyClick(object sender, EventArgs e)
            {
                SelectedAnswersContext selection = new SelectedAnswersContext();
                selection.context = this;
                if (!this.dialog.ValidateInputs())
                {
                    return;
                }

                int filter = this.answerFilterBox.GetComboBox().SelectedIndex;
                int limit = Convert.ToInt32(this.explanationLimitBox.GetValue());
                selection.matchingAnswers = new List<QuizQuestion>();
                foreach (QuizQuestion question in this.owner.visibleAnswers)
                {
                    if (!question.HasAIAnswer() || !question.HasAIExplanation())
                    {
                        continue;
                    }

                    if (filter == 1 && !question.Answer.Equals(question.AIAnswer))
                    {
                        continue;
                    }

                    if (filter == 2 && question.Answer.Equals(question.AIAnswer))
                    {
                        continue;
                    }

                    // A question passes when the limit is 0, when it has no explanation of its
                    // own, or when its explanation is shorter than both the limit and the AI
                    // explanation (&& binds before ||). With limit 100, an own explanation of 40
                    // chars and an AI one of 80 passes; 40 and 30 fails; 150 fails.
                    if (limit <= 0 || string.IsNullOrEmpty(question.Explanation) ||
                        question.Explanation.Length < limit && question.Explanation.Length < question.AIExplanation.Length)
                    {
                        selection.matchingAnswers.Add(question);
                    }
                }

                // The filter dialog closes before the result message or the confirmation opens.
                this.dialog.CloseDialog();
                if (selection.matchingAnswers.Count == 0)
                {
                    ControlFactory.ShowMessageDialog(StringTable.NoMatchingAnswersMessage(), this.dialogTitle, StringTable.CachedText54(), null, null);
                    return;
                }

                int count = selection.matchingAnswers.Count;
                string tmpStr = count > 1 ? StringTable.CachedText101() : StringTable.CachedText54();
                ControlFactory.ShowMessageDialog(string.Format(StringTable.ApplyAllConfirmFormat(), tmpStr, count, tmpStr),
                    this.dialogTitle, StringTable.OkText(), new Action<ModalDialog>(selection.OnBulkConfirmed), null);
            }
        }

        /// <summary>
        /// Keeps the list filtered at click time, so the confirmation applies exactly those
        /// questions.
        /// </summary>
        private sealed class SelectedAnswersContext
        {
            public List<QuizQuestion> matchingAnswers;
            public BulkApplyContext context;

            internal void OnBulkConfirmed(ModalDialog dialog)
            {
                foreach (QuizQuestion question in this.matchingAnswers)
                {
                    question.ApplyAIExplanation();
                }

                this.context.owner.host.SaveChanges();
            }
        }

        private sealed class ClearAnswerContext
        {
            public QuizQuestion answer;
            public AnswerReviewView owner;

            internal void OnClearConfirmed(ModalDialog dialog)
            {
                this.answer.ClearAI();
                this.owner.host.SaveChanges();
            }
        }
    }
}
