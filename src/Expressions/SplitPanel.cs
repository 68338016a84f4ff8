/*
 * Abstract panel with a question tree on the left and, on the right, a nested splitter holding a
 * question editor and a quick-view pane. Section pages can be opened by id over the right side. It
 * pre-registers two event types in the inherited callback registry. SaveChanges updates the
 * toolbar title and editor visibility for the current question, then runs the action-event
 * callbacks. Loading, saving, merging and resetting go through the ContentFolder in viewModel, and
 * the subclass's HasPendingChanges drives IsReadOnly and how a delete is handled.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using App.Validation;
using Dialogs;
using Editor;
using Localization;


namespace Expressions
{
    abstract class SplitPanel : PanelBase, IWorkspaceView
    {
        /// <summary>
        /// Nothing in this class assigns it, yet most methods here dereference it, so it must be
        /// set before they run.
        /// </summary>
        protected ContentFolder viewModel;
        protected QuestionTreePanel sidebar;
        protected SplitContainer splitter;
        protected QuestionEditorPanel toolPane;
        protected QuickViewHost contentPane;

        public abstract bool HasPendingChanges();

        public ContentFolder ViewModel()
        {
            return viewModel;
        }

        protected KeyValuePair<string, Func<QuizQuestion, DisplayOptions>> defaultHandler = new KeyValuePair<string, Func<QuizQuestion, DisplayOptions>>(StringTable.CachedText54(), null);

        public SplitPanel(string name, Image image, string key, ContentPackage package) : base(name, image, key, package)
        {
            // Both inner dictionaries exist from construction, so ShowActionPrompt and
            // ShowDeferredAction can index them directly without a key check.
            this.actionsByEvent[StringTable.ActionEventKey()] = new Dictionary<string, Action>();
            this.actionsByEvent[StringTable.NavigationEventKey()] = new Dictionary<string, Action>();
        }

        public bool IsReadOnly()
        {
            // Read-only exactly when there are no pending changes.
            return !HasPendingChanges();
        }

        protected override Control CreateControl()
        {
            SplitContainer container = ControlFactory.CreateSplitContainer();
            int width = LayoutMetrics.GetScreenWidth();
            container.Width = width;
            // The sidebar is 20% of the screen width but at least 250. A width of 1920 gives 384,
            // and 1000 gives 200, so 250 is used.
            container.SplitterDistance = Math.Max(250, width * 20 / 100);
            container.Panel2.BackColor = ThemeColors.SecondaryBackColor;

            this.sidebar = new QuestionTreePanel(this);
            container.Panel1.Controls.Add(this.sidebar.PanelControl);

            this.splitter = new SplitContainer();
            this.splitter.IsSplitterFixed = false;
            this.splitter.SplitterWidth = 8;
            this.splitter.Width = container.Panel2.Width;
            int splitterWidth = this.splitter.Width;
            this.splitter.Panel1.BackColor = ThemeColors.PrimaryBackColor;
            this.splitter.Panel2.BackColor = ThemeColors.PrimaryBackColor;
            this.splitter.FixedPanel = FixedPanel.Panel2;
            // With FixedPanel.Panel2 the right pane keeps its width when the panel resizes. It
            // starts at 30% but at least 250: width 1500 gives distance 1050, and width 700 gives
            // 450.
            this.splitter.SplitterDistance = splitterWidth - Math.Max(250, splitterWidth * 30 / 100);
            container.Panel2.Controls.Add(this.splitter);
            this.splitter.Dock = DockStyle.Fill;

            this.toolPane = new QuestionEditorPanel(this);
            this.contentPane = new QuickViewHost(this);
            this.splitter.Panel1.Controls.Add(this.toolPane.GetControl());
            this.splitter.Panel2.Controls.Add(this.contentPane.GetControl());

            // Moving either splitter re-runs LayoutControl so the child panes follow the new
            // sizes.
            container.SplitterMoved += (o, e) =>
            {
                this.LayoutControl();
            };

            this.splitter.SplitterMoved += (o, e) =>
            {
                this.LayoutControl();
            };

            return container;
        }

        /// <summary>
        /// Needs the control from CreateControl. Each open section page is sized to the bounds of
        /// the outer container's right panel.
        /// </summary>
        protected override void LayoutControl()
        {
            SplitContainer container = this.control as SplitContainer;
            this.sidebar.ResizeLayout(container.Panel1.Width, container.Panel1.Height);
            this.toolPane.ResizeLayout(this.splitter.Panel1.Width, this.splitter.Panel1.Height);
            this.contentPane.ResizeLayout(this.splitter.Panel2.Width, this.splitter.Panel2.Height);

            foreach (object page in this.pagesByKey.Values)
            {
                ((ControlBase)page).SetBounds(container.Panel2.Left, container.Panel2.Top, container.Panel2.Width, container.Panel2.Height);
            }
        }

        public void ShowActionPrompt(Action action, string id)
        {
            this.actionsByEvent[StringTable.ActionEventKey()][id] = action;
        }

        public void ShowDeferredAction(Action action, string id)
        {
            this.actionsByEvent[StringTable.NavigationEventKey()][id] = action;
        }

        public ContentFolder GetActivePanel()
        {
            return this.viewModel;
        }

        public QuestionTreePanel GetSummary()
        {
            return this.sidebar;
        }

        public void SaveChanges()
        {
            QuizQuestion question = this.viewModel.CurrentItemContent();

            // With no current question the editor splitter is hidden, the title is reset and no
            // callbacks run.
            if (question == null)
            {
                this.splitter.Visible = false;
                MainToolbar.GetInstance().TitleItem.SetText(StringTable.CachedText54());
                return;
            }

            this.splitter.Visible = true;
            MainToolbar.GetInstance().TitleItem.SetText(question.GetFullPath());
            // Only action-event callbacks run here; navigation-event callbacks are not triggered
            // by this method.
            ShowMessage(StringTable.ActionEventKey());
        }

        public void SetItemVisibility(QuizQuestion question, bool refresh)
        {
            // && binds tighter than ||, so a multiple-choice question is skipped only when its
            // document holds exactly one question.
            if (question == null || question.IsOrphaned() || question.IsMultipleChoice() && question.GetDocument().QuestionCount() == 1)
            {
                return;
            }

            // With pending changes, a question whose document reports zero questions is also left
            // alone.
            if (HasPendingChanges() && question.GetDocument().QuestionCount() == 0)
            {
                return;
            }

            ControlFactory.ShowMessageDialog(string.Format(StringTable.DeleteConfirmFormat(), question.GetFullPath()), StringTable.DeleteText(), StringTable.CancelText(), (dialog) =>
            {
                // IsReadOnly is read when the dialog callback runs, not when the dialog opened.
                // With no pending changes only the tree node is removed; otherwise Remove2 is
                // called on the question.
                if (IsReadOnly())
                {
                    this.sidebar.RemoveNode(question);
                }
                else
                {
                    question.Remove2();
                }

                if (refresh)
                {
                    SaveChanges();
                }
            }, null);
        }

        public void SelectItem(QuizQuestion question)
        {
            // The question argument is not used; the preview opens for this panel.
            HtmlPreviewPanel.Open(this);
        }

        public void OpenItem(QuestionSet set)
        {
        }

        public override void Activate()
        {
            base.Activate();
            SaveChanges();
        }

        public override void Commit()
        {
            this.viewModel.ResetAllItems();
        }

        public override Dictionary<string, object> GetSettings()
        {
            return this.viewModel.ToSettingsMap();
        }

        public override bool Load(ContentPackage package, Dictionary<string, object> value)
        {
            return this.viewModel.LoadFromSettings(package.DataDirectory(), value);
        }

        public override void Refresh()
        {
            // Before the control exists sidebar is null, so refreshing at that point does nothing.
            if (!HasControl())
            {
                return;
            }

            this.sidebar.RebuildTree();
            SaveChanges();
        }

        public override void ApplyObject(object value)
        {
            // A value that is not a ContentFolder reaches MergeFrom as null.
            ContentFolder folder = value as ContentFolder;
            this.viewModel.MergeFrom(folder);
        }

        public override void ApplyItem(ContentPackage package)
        {
            this.viewModel.ResetTo(package.DataDirectory());
        }

        public void ApplyValues(string name, Dictionary<string, string> value)
        {
            this.viewModel.LoadFromSettings(name, value);
        }

        public void OpenSection(string id, ControlBase page)
        {
            // Reopening the same page under its id does nothing; a different page under that id
            // first closes the old one.
            if (this.pagesByKey.Contains(id))
            {
                ControlBase existing = this.pagesByKey[id] as ControlBase;

                if (existing == page)
                {
                    return;
                }

                existing.Close();
            }

            SplitContainer container = this.control as SplitContainer;
            this.pagesByKey[id] = page;
            container.Panel2.Controls.Add(page.GetControl());
            page.GetControl().BringToFront();

            this.LayoutControl();
            // The close handler undoes the registration. It drops the id from pagesByKey, detaches
            // the control, removes callbacks registered under the same id from every event type,
            // and refreshes through SaveChanges.
            page.AddCloseHandler(new Action(() =>
            {
                this.pagesByKey.Remove(id);
                container.Panel2.Controls.Remove(page.GetControl());
                ShowStatusText(id);
                SaveChanges();
            }));
        }

        public void SetSectionTitle(string title, string text)
        {
            // HasPendingChanges is passed through as the first argument of the checklist entry.
            EditorView.Current().GetMaterialChecklist().SetEntry(HasPendingChanges(), title, text);
        }

        public void ShowDialog(string title, string text, string detail)
        {
            EditorView.Current().GetMaterialChecklist().SetEntry(HasPendingChanges(), title, text, detail);
        }
    }
}
