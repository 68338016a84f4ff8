/*
 * Checks the questions of the active set against an InspectionChecklist and shows the current
 * question's issues in a floating panel. A badge holds the set's total issue count, and
 * CreateModel gives each question its own count. InitializeContent starts a refresh through
 * TaskRunner.Run: BuildChecklistHtml updates checklistCache and issueCount under a lock on the
 * cache, and ShowChecklistHtml shows the result. The isRefreshing and refreshPending flags allow
 * one refresh at a time, and requests made meanwhile collapse into one follow-up refresh. The
 * settings dialog changes the checklist options and clears the cache, so the next refresh checks
 * everything again.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using App.Search;
using Content;
using ContentEditor.Properties;
using Dialogs;
using Editor;
using Localization;
using Microsoft.Web.WebView2.WinForms;
using NiceViews;
using Expressions;

namespace App.Validation
{
    internal class ChecklistView : FloatingPanelBase
    {
        private IWorkspaceView host;
        private Panel actionPanel;
        private Control statusLabel;
        private WebView2 previewBrowser;
        /// <summary>
        /// Name of the set the cache was built for; BuildChecklistHtml recounts everything when the
        /// active set's name differs.
        /// </summary>
        private string lastAnswerKey = StringTable.CachedText54();
        /// <summary>
        /// Total issues in the active set, recomputed or adjusted for one question by
        /// BuildChecklistHtml.
        /// </summary>
        private int issueCount;
        /// <summary>
        /// True from the start of a refresh until ShowChecklistHtml finishes; a request made
        /// meanwhile only sets refreshPending.
        /// </summary>
        private bool isRefreshing;
        private bool refreshPending;
        /// <summary>
        /// Issues per question from the last check; CountAllIssues clears and rebuilds it,
        /// CreateModel reads it and checks missing entries without caching them.
        /// </summary>
        private Dictionary<QuizQuestion, QuestionIssues> checklistCache = new Dictionary<QuizQuestion, QuestionIssues>();
        private ActionMenu toolbar;
        private Control selectAllBox;
        /// <summary>
        /// Check settings used for every question. CompletionChecklist is set from the workspace
        /// before checks run in BuildChecklistHtml and in the uncached path of CreateModel.
        /// </summary>
        private InspectionChecklist checklist = new InspectionChecklist();

        public ChecklistView(IWorkspaceView host)
        {
            this.host = host;
            this.InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.actionPanel = new Panel();
            int tmpH = 4;
            this.selectAllBox = ControlFactory.CreateAnchoredArrowButton(0, 0);
            this.selectAllBox.Left = tmpH;
            this.actionPanel.Controls.Add(this.selectAllBox);

            this.statusLabel = ControlFactory.CreateBadge(StringTable.IssueCountText(), ThemeColors.TabColor, null);
            this.statusLabel.Left = this.selectAllBox.Right + tmpH;
            this.statusLabel.Padding = new Padding(8);
            this.statusLabel.AutoSize = true;
            this.actionPanel.Controls.Add(this.statusLabel);

            this.previewBrowser = ControlFactory.CreateWebView2(new Action<WebView2, bool>(this.LoadBrowser));
            this.previewBrowser.Left = tmpH;
            this.previewBrowser.Top = this.statusLabel.Bottom;
            this.actionPanel.Controls.Add(this.previewBrowser);

            this.SetContent(this.actionPanel);
            this.actionPanel.Resize += new EventHandler(this.CheckBrowserSize);
            this.UpdateLayout();
            this.AddHandler(new Action(this.OnClosed));
            this.toolbar = new ActionMenu();
            this.toolbar.AddItem(StringTable.ChecklistSettingsText(), Resources.checklist, new Action(this.OnChecklistSettingsClick), Keys.None);
            this.selectAllBox.Click += new EventHandler(this.OnSelectAllClick);
        }

        private void OnChecklistSettingsClick()
        {
            ShowChecklistDialog(this.checklist, new Action(this.OnChecklistChanged));
        }

        /// <summary>
        /// Public and static, so any checklist can be edited. The boxes start from the checklist's
        /// current values, and only OK writes them back and then calls onConfirm if one is given.
        /// Cancel changes nothing.
        /// </summary>
        public static void ShowChecklistDialog(InspectionChecklist checklist, Action onConfirm)
        {
            ChecklistDialogContext context = new ChecklistDialogContext();
            context.checklist = checklist;
            context.onConfirm = onConfirm;
            context.dialog = ControlFactory.CreateModal(ModalSize.SMALL, ModalSize.MEDIUM);
            context.missingImageBox = ControlFactory.CreateCheckBox(StringTable.CheckMissingImageText(), 120, 0, 0, context.checklist.CheckMissingImage);
            context.repeatedOptionsBox = ControlFactory.CreateCheckBox(StringTable.CheckRepeatedOptionsText(), 120, 0, 0, context.checklist.CheckRepeatedOptions);
            context.dialog.AddControl(context.missingImageBox, 1f, false, StringTable.CachedText54());
            context.dialog.AddControl(context.repeatedOptionsBox, 1f, false, StringTable.CachedText54());
            context.dialog.SetCancelText(StringTable.CachedText207());
            context.dialog.SetResizable(false);
            context.dialog.AddButton(StringTable.OkText(), null, new EventHandler(context.OnOkClick),
                StringTable.CachedText54(), StringTable.CachedText54());
            context.dialog.SetTitle(StringTable.ChecklistSettingsText());
            context.dialog.ShowDialog();
        }

        /// <summary>
        /// Hands InitializeContent to the host both as the action prompt and as the deferred action
        /// for the section, then opens the section.
        /// </summary>
        private void OpenSections()
        {
            this.host.ShowActionPrompt(new Action(this.InitializeContent), StringTable.ChecklistSection());
            this.host.ShowDeferredAction(new Action(this.InitializeContent), StringTable.ChecklistSection());
            this.host.OpenSection(StringTable.ChecklistSection(), this);
        }

        /// <summary>
        /// The context captures the set and the current question at request time, so the build
        /// works on them even if the selection changes later. Several requests made during a
        /// refresh lead to a single follow-up refresh.
        /// </summary>
        public override void InitializeContent()
        {
            ChecklistRefreshContext context = new ChecklistRefreshContext();
            context.owner = this;
            if (this.isRefreshing)
            {
                this.refreshPending = true;
                return;
            }

            this.isRefreshing = true;
            context.currentState = this.host.GetActivePanel().CurrentItemData();
            context.currentItem = context.currentState.CurrentQuestion();
            // A waiting message shows until ShowChecklistHtml replaces it.
            this.previewBrowser.CoreWebView2.NavigateToString(QuestionFormatter.WrapWithClass(
                QuestionFormatter.FormatPadded(StringTable.CheckingMessage(), 24), StringTable.CachedText54()));
            this.UpdateTitle(context.currentItem);
            TaskRunner.Run<string>(new Func<string>(context.BuildChecklistHtml), new Action<string>(context.ShowChecklistHtml));
        }

        private void UpdateTitle(QuizQuestion question)
        {
            this.popupForm.Text = string.Concat(StringTable.ChecklistTitlePrefix(), question.GetPathOrNumber());
        }

        /// <summary>
        /// Rebuilds the whole cache: clears it, checks and caches every question, and sums their
        /// message counts. It is called from BuildChecklistHtml while the cache lock is held.
        /// </summary>
        private int CountAllIssues()
        {
            int total = 0;
            QuestionSet questionSet = this.host.GetActivePanel().CurrentItemData();
            this.checklistCache.Clear();
            foreach (QuizQuestion question in questionSet.Questions())
            {
                total += this.CheckQuestion(question, true).Messages.Count;
            }

            return total;
        }

        /// <summary>
        /// Builds a new QuestionIssues on every call; cache only decides whether the result also
        /// replaces the cached entry.
        /// </summary>
        private QuestionIssues CheckQuestion(QuizQuestion question, bool cache = true)
        {
            QuestionIssues issues = new QuestionIssues(question, this.checklist);
            if (cache)
            {
                this.checklistCache[question] = issues;
            }

            return issues;
        }

        /// <summary>
        /// Cached issues are used when present. Otherwise the question is checked without caching,
        /// so the entry count that BuildChecklistHtml compares with QuestionCount is unchanged.
        /// Counts above 999 show ManyIssuesText: 1000 shows that text, 12 shows "12".
        /// </summary>
        public override DisplayOptions CreateModel(int index)
        {
            QuestionSet questionSet = this.host.GetActivePanel().CurrentItemData();
            QuizQuestion question = questionSet.Questions()[index];
            QuestionIssues issues;
            lock (this.checklistCache)
            {
                if (this.checklistCache.ContainsKey(question))
                {
                    issues = this.checklistCache[question];
                }
                else
                {
                    this.checklist.CompletionChecklist = questionSet.Workspace.Workspace.Checklist();
                    issues = this.CheckQuestion(question, false);
                }
            }

            if (issues.Messages.Count == 0)
            {
                return new DisplayOptions();
            }

            string badge = issues.Messages.Count > 999 ? StringTable.ManyIssuesText() : issues.Messages.Count.ToString();
            return new DisplayOptions(true, false, badge);
        }

        private void DisposeView()
        {
            this.previewBrowser.Dispose();
            this.popupForm.Dispose();
        }

        /// <summary>
        /// An open section is refreshed in place instead of a second view being opened.
        /// </summary>
        public static void Show(IWorkspaceView host)
        {
            if (host.IsSectionVisible(StringTable.ChecklistSection()))
            {
                host.FindSection(StringTable.ChecklistSection()).InitializeContent();
                return;
            }

            new ChecklistView(host);
        }

        /// <summary>
        /// If the WebView2 failed to start, only an error is shown and the section is never opened.
        /// </summary>
        private void LoadBrowser(WebView2 browser, bool ready)
        {
            if (!ready)
            {
                ControlFactory.ShowMessageDialog(StringTable.BrowserErrorMessage(), StringTable.BrowserErrorTitle(), StringTable.CachedText54(), null, null);
                return;
            }

            this.OpenSections();
            this.host.SaveChanges();
        }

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

        private void OnChecklistChanged()
        {
            // Issues cached under the old settings are dropped, so the refresh checks every question.
            lock (this.checklistCache)
            {
                this.checklistCache.Clear();
            }

            this.host.SaveChanges();
        }

        private sealed class ChecklistDialogContext
        {
            public ModalDialog dialog;
            public InspectionChecklist checklist;
            public CheckBox missingImageBox;
            public CheckBox repeatedOptionsBox;
            public Action onConfirm;

            internal void OnOkClick(object sender, EventArgs e)
            {
                this.dialog.CloseDialog();
                this.checklist.CheckMissingImage = this.missingImageBox.Checked;
                this.checklist.CheckRepeatedOptions = this.repeatedOptionsBox.Checked;
                this.onConfirm?.Invoke();
            }
        }

        private sealed class ChecklistRefreshContext
        {
            public ChecklistView owner;
            public QuestionSet currentState;
            public QuizQuestion currentItem;

            internal string BuildChecklistHtml()
            {
                QuestionIssues issues;
                lock (this.owner.checklistCache)
                {
                    this.owner.checklist.CompletionChecklist = this.currentState.Workspace.Workspace.Checklist();
                    // A full recount runs when the set's name changed, when the cache size differs
                    // from the set's question count (for example after the settings dialog cleared
                    // it), or when the current question has no entry.
                    if (!this.owner.lastAnswerKey.Equals(this.currentState.Name()) ||
                        this.owner.checklistCache.Count != this.currentState.QuestionCount() ||
                        !this.owner.checklistCache.ContainsKey(this.currentItem))
                    {
                        this.owner.issueCount = this.owner.CountAllIssues();
                    }
                    else
                    {
                        // Otherwise only the current question is checked again and the total
                        // adjusted: total 10, old count 3 and new count 1 give 10 - 3 + 1 = 8.
                        this.owner.issueCount = this.owner.issueCount - this.owner.checklistCache[this.currentItem].Messages.Count;
                        this.owner.CheckQuestion(this.currentItem, true);
                        this.owner.issueCount = this.owner.issueCount + this.owner.checklistCache[this.currentItem].Messages.Count;
                    }

                    this.owner.lastAnswerKey = this.currentState.Name();
                    issues = this.owner.checklistCache[this.currentItem];
                }
                if (issues.Messages.Count > 0)
                {
                    return QuestionFormatter.FormatListItems(issues.Messages);
                }

                return QuestionFormatter.FormatPadded(StringTable.NoIssuesMessage(), 24);
            }

            internal void ShowChecklistHtml(string html)
            {
                // A panel closed while the check ran has disposed its browser; nothing is shown then.
                if (this.owner.previewBrowser.IsDisposed)
                {
                    return;
                }

                this.owner.previewBrowser.CoreWebView2.NavigateToString(QuestionFormatter.WrapWithClass(html, StringTable.CachedText54()));
                this.owner.statusLabel.Text = string.Format(StringTable.IssueCountFormat(), this.owner.issueCount);
                this.owner.UpdateTitle(this.currentItem);
                // The refresh is marked done only after the result is shown; a pending request
                // then starts exactly one more refresh.
                this.owner.isRefreshing = false;
                if (this.owner.refreshPending)
                {
                    this.owner.refreshPending = false;
                    this.owner.InitializeContent();
                }
            }
        }
    }
}
