/*
 * Runs a batch AI analysis over a set of pages, in either level mode or keywords mode. It shows
 * progress and difference counts, and it renders in a WebView2 a comparison of the current and AI
 * values for the editor's current page. The constructor copies the pages, wires the AiBatchRunner
 * callbacks and builds the layout. When the web view reports ready, the pane registers itself and
 * starts analysis. Runner callbacks then call context.RefreshViews, which in turn drives Refresh
 * to recompute the summary and HTML. Menu actions apply or clear AI results for one page or for
 * the whole batch. The static Open method reuses an already registered pane instead of creating a
 * second one.
 */
using App.Controls;
using App.Core;
using App.Dialogs;
using App.Localization;
using App.Shapes;
using App.Views;
using ContentEditor.Properties;
using Lib;
using Microsoft.Web.WebView2.WinForms;
using System;
using System.Collections.Generic;
using System.Net;
using System.Windows.Forms;

namespace App.Rendering
{
    class PageEditorPanel : ViewBase
    {
        /// <summary>
        /// Shared application context; it gives access to the editor's current document and page,
        /// the pane registry and view refreshes.
        /// </summary>
        private IAppContext context;
        private Panel layoutPanel;
        private WebView2 webView;
        private Label analysedLabel;
        private Label differencesLabel;
        private AiBatchRunner runner;
        private Toolbar toolbar;
        private Button menuButton;
        private Button runButton;
        /// <summary>
        /// analysedCount and differenceCount are rebuilt from scratch by each UpdateSummary call.
        /// </summary>
        private int analysedCount;
        private int differenceCount;
        /// <summary>
        /// Batch pages, held as a private copy so later changes to the caller's list do not alter
        /// the batch.
        /// </summary>
        private List<PageItem> pages = new List<PageItem>();
        /// <summary>
        /// Id of the document the batch came from. It is set only when not read-only, and Refresh
        /// compares it with the current document to decide whether to reload pages.
        /// </summary>
        private string documentId = Labels.Empty();
        /// <summary>
        /// true means the panel compares page levels; false means it compares keywords. Every
        /// HasAiResult, ApplyAi and ClearAi call passes this flag.
        /// </summary>
        private bool levelMode;
        private string modeName = Labels.KeywordsName();
        private bool readOnly;

        public bool GetReadOnly()
        {
            return readOnly;
        }
        public void SetReadOnly(bool value)
        {
            readOnly = value;
        }

        /// <summary>
        /// SetReadOnly runs before SetPages because SetPages reads the flag to decide whether to
        /// record documentId.
        /// </summary>
        public PageEditorPanel(IAppContext context, List<PageItem> pages, bool levelMode, bool readOnly = false)
        {
            this.context = context;
            SetReadOnly(readOnly);
            // The runner is created after SetPages. The web view's ready callback, set up in
            // BuildLayout, later starts the analysis on these pages.
            SetPages(pages, levelMode);
            runner = new AiBatchRunner();
            runner.OnItemsProcessed(OnItemsProcessed);
            runner.OnBatchCompleted(OnBatchCompleted);
            runner.OnStopped(OnStopped);
            runner.OnError(OnError);
            BuildLayout();
        }

        public void SetPages(List<PageItem> pages, bool levelMode)
        {
            // The mode and its display name are updated even when the list is empty. An empty list
            // then returns early, keeping the previous pages and documentId.
            this.levelMode = levelMode;
            modeName = levelMode ? Labels.LevelName() : Labels.KeywordsName();
            if (pages.Count == 0)
                return;
            if (!GetReadOnly())
                documentId = pages[0].GetDocument().GetId();
            this.pages = new List<PageItem>();
            foreach (PageItem page in pages)
                this.pages.Add(page);
        }

        private void BuildLayout()
        {
            // Controls are placed left to right on one row, each one's Left set from the previous
            // control's Right plus a 4 pixel margin. The web view sits below the analysed label.
            layoutPanel = new Panel();
            int margin = 4;
            menuButton = UiFactory.CreateMenuButton(0, 0);
            menuButton.Left = margin;
            layoutPanel.Controls.Add(menuButton);
            analysedLabel = UiFactory.CreateLabel(Labels.AnalysedPlaceholder(), Palette.Primary, null);
            analysedLabel.Left = menuButton.Right + margin;
            analysedLabel.Padding = new Padding(8);
            analysedLabel.AutoSize = true;
            layoutPanel.Controls.Add(analysedLabel);
            differencesLabel = UiFactory.CreateLabel(Labels.DifferencesPlaceholder(), Palette.Warning, null);
            differencesLabel.Left = analysedLabel.Right + margin;
            differencesLabel.Padding = new Padding(8);
            differencesLabel.AutoSize = true;
            layoutPanel.Controls.Add(differencesLabel);
            int buttonWidth = 90;
            int buttonHeight = 32;
            // The run button starts with the Stop text. UpdateSummary later switches it to
            // Continue when the runner is idle and some pages are still unanalysed.
            runButton = UiFactory.CreateButton(Labels.Stop(), buttonWidth, buttonHeight, differencesLabel.Right + margin, 0, Palette.Accent, null);
            layoutPanel.Controls.Add(runButton);
            // OnWebViewReady is the point where the pane registers itself and starts analysis;
            // none of that happens in the constructor.
            webView = UiFactory.CreateWebView(OnWebViewReady);
            webView.Left = margin;
            webView.Top = analysedLabel.Bottom;
            layoutPanel.Controls.Add(webView);
            SetContent(layoutPanel);
            layoutPanel.Resize += OnPanelResize;
            InitializePane();
            SetClosedHandler(OnClosed);
            toolbar = new Toolbar();
            toolbar.AddItem(Labels.ApplyCurrentPage(), Resources.apply, ApplyCurrentPage, Keys.None);
            toolbar.AddItem(Labels.ApplyAllPages(), Resources.apply, ApplyAllPages, Keys.None);
            toolbar.AddItem(Labels.ClearCurrentPage(), Resources.clear, ClearCurrentPage, Keys.None);
            toolbar.AddItem(Labels.ClearAllPages(), Resources.clear, ClearAllPages, Keys.None);
            toolbar.AddItem(Labels.ApplyBoth(), Resources.apply, ApplyBoth, Keys.None);
            menuButton.Click += OnMenuButtonClick;
            runButton.Click += OnRunButtonClick;
        }

        private void ApplyCurrentPage()
        {
            string title = Labels.ApplyTitlePrefix() + modeName + Labels.CurrentPageSuffix();
            PageItem page = context.GetEditor().CurrentPage();
            // The page comes from the editor and need not be in the batch. When it has no AI
            // result for the current mode, an informational dialog with no callback is shown
            // instead.
            if (!page.HasAiResult(levelMode))
            {
                UiFactory.ShowDialog(Labels.NoResultPrefix() + modeName, title, Labels.Empty(), null, null);
                return;
            }
            UiFactory.ShowDialog(
                Labels.ApplyCurrentConfirmStart() + modeName + Labels.ApplyCurrentConfirmMiddle() + modeName + Labels.ApplyCurrentConfirmEnd(),
                title,
                Labels.Confirm(),
                reply =>
                {
                    // Runs only on confirmation, applying the AI value for the current mode and
                    // refreshing every view.
                    page.ApplyAi(levelMode);
                    context.RefreshViews();
                },
                null);
        }

        private void ApplyAllPages()
        {
            int count = pages.Count;
            string title = Labels.ApplyTitlePrefix() + modeName + Labels.ApplyAllSuffix();
            if (count == 0)
            {
                UiFactory.ShowDialog(Labels.NoPages(), title, Labels.Empty(), null, null);
                return;
            }
            // The plural suffix is used only when more than one page is affected. With count 1 it
            // is empty, so the format receives modeName, "", 1, "".
            string plural = count > 1 ? Labels.PluralSuffix() : Labels.Empty();
            // Confirmation calls OnApplyAllConfirmed, which applies to every batch page without
            // checking HasAiResult first.
            UiFactory.ShowDialog(string.Format(Labels.ApplyAllConfirmFormat(), modeName, plural, count, plural), title, Labels.Confirm(), OnApplyAllConfirmed, null);
        }

        private void ApplyBoth()
        {
            int count = pages.Count;
            string title = Labels.ApplyBothTitle();
            if (count == 0)
            {
                UiFactory.ShowDialog(Labels.NoPages(), title, Labels.Empty(), null, null);
                return;
            }
            string plural = count > 1 ? Labels.PluralSuffix() : Labels.Empty();
            // Unlike the single-mode actions, the format here receives no mode name, because both
            // modes are applied.
            UiFactory.ShowDialog(string.Format(Labels.ApplyBothConfirmFormat(), plural, plural, count, plural), title, Labels.Confirm(), OnApplyBothConfirmed, null);
        }

        private void ClearCurrentPage()
        {
            string title = Labels.ClearTitlePrefix() + modeName + Labels.CurrentPageSuffix();
            PageItem page = context.GetEditor().CurrentPage();
            if (!page.HasAiResult(levelMode))
            {
                UiFactory.ShowDialog(Labels.NoResultPrefix() + modeName, title, Labels.Empty(), null, null);
                return;
            }
            UiFactory.ShowDialog(
                Labels.ClearCurrentConfirmStart() + modeName + Labels.ClearCurrentConfirmEnd(),
                title,
                Labels.Confirm(),
                reply =>
                {
                    page.ClearAi(levelMode);
                    context.RefreshViews();
                },
                null);
        }

        private void ClearAllPages()
        {
            string title = Labels.ClearTitlePrefix() + modeName + Labels.ClearAllSuffix();
            int count = pages.Count;
            if (count == 0)
            {
                UiFactory.ShowDialog(Labels.NoPages(), title, Labels.Empty(), null, null);
                return;
            }
            string plural = count > 1 ? Labels.PluralSuffix() : Labels.Empty();
            UiFactory.ShowDialog(string.Format(Labels.ClearAllConfirmFormat(), modeName, plural, count, plural), title, Labels.Confirm(), OnClearAllConfirmed, null);
        }

        /// <summary>
        /// The activator and the pane share the same key; Open finds an existing instance by that
        /// key through HasPane and GetPane.
        /// </summary>
        private void RegisterPane()
        {
            context.RegisterActivator(ShowPane, Labels.PaneKey());
            context.RegisterPane(Labels.PaneKey(), this);
        }

        public override void Refresh()
        {
            // A different current document reloads the batch from that document's pages, but only
            // when the panel is editable and the runner is idle. A running batch therefore keeps
            // its pages.
            if (!GetReadOnly() && !documentId.Equals(context.GetEditor().CurrentDocument().GetId()) && !IsBusy())
                SetPages(context.GetEditor().CurrentDocument().GetPages(), levelMode);
            UpdateSummary();
            PageItem page = context.GetEditor().CurrentPage();
            UpdateTitle(page);
            // Three outcomes follow: a message for a page outside the batch, a message for an
            // unanalysed page, or the comparison HTML.
            if (!pages.Contains(page))
            {
                webView.CoreWebView2.NavigateToString(TextUtil.WrapHtml(TextUtil.WrapFontSize(Labels.PageNotInBatch(), 24), Labels.Empty()));
                return;
            }
            if (!page.HasAiResult(levelMode))
            {
                webView.CoreWebView2.NavigateToString(TextUtil.WrapHtml(TextUtil.WrapFontSize(Labels.PageNotAnalysed(), 24), Labels.Empty()));
                return;
            }
            string html = Labels.Empty();
            html += TextUtil.SectionTitle(Labels.CurrentPrefix() + modeName);
            if (levelMode)
            {
                // A level of 0 is shown as the "none" value, for both the current and the AI
                // level.
                if (page.Level == 0)
                    html += Labels.NoneValue();
                else
                    html += string.Format(Labels.LevelFormat(), page.Level);
                html += TextUtil.SectionTitle(Labels.AiPrefix() + modeName);
                if (page.AILevel == 0)
                    html += Labels.NoneValue();
                else
                    html += string.Format(Labels.LevelFormat(), page.AILevel);
            }
            else
            {
                string[] keywords = page.GetKeywords(false);
                if (keywords.Length == 0)
                    html += Labels.NoneParagraph();
                else
                    html = html + Labels.ListStart() + string.Join(Labels.ListSeparator(), Array.ConvertAll(keywords, WebUtility.HtmlEncode)) + Labels.ListEnd();
                html += TextUtil.SectionTitle(Labels.AiPrefix() + modeName);
                string[] aiKeywords = page.GetAiKeywords();
                if (aiKeywords.Length == 0)
                    html += Labels.NoneParagraph();
                else
                    html = html + Labels.ListStart() + string.Join(Labels.ListSeparator(), Array.ConvertAll(aiKeywords, WebUtility.HtmlEncode)) + Labels.ListEnd();
            }
            html = TextUtil.WrapHtml(html, Labels.Empty());
            webView.CoreWebView2.NavigateToString(html);
        }

        private void StartAnalysis()
        {
            // Only pages without a result for the current mode are sent to the runner. With an
            // empty batch, or when all pages are done, nothing starts and no overlay appears.
            if (pages.Count == 0)
                return;
            List<PageItem> pending = new List<PageItem>();
            foreach (PageItem page in pages)
            {
                if (!page.HasAiResult(levelMode))
                    pending.Add(page);
            }
            if (pending.Count == 0)
                return;
            // The overlay is keyed by the pane key; OnBatchCompleted and OnStopped hide it with
            // that same key.
            ProgressOverlay.Instance().Show(Labels.AnalysingPrefix() + modeName, Resources.ai, ItemAlignment.Center, Labels.PaneKey());
            runner.Reset();
            // Language and category are taken from the first pending page's document settings and
            // applied to the whole batch.
            DocumentSettings settings = pending[0].GetDocument().Settings;
            runner.SetItems(pending, settings.GetLanguage(), settings.GetCategory());
            runner.SetKind(AnalysisKind.Default);
            runner.Start();
        }

        private void OnItemsProcessed(List<PageItem> processed)
        {
            // Called as items finish, so the counts and the current page view update while the
            // batch is still running.
            context.RefreshViews();
        }

        private void OnBatchCompleted(List<PageItem> processed)
        {
            ProgressOverlay.Instance().Hide(Labels.PaneKey());
            context.RefreshViews();
        }

        private void OnStopped()
        {
            // Re-enables the run button that OnRunButtonClick disabled while the stop request was
            // pending.
            runButton.Enabled = true;
            ProgressOverlay.Instance().Hide(Labels.PaneKey());
            ShowPane();
        }

        private void OnError(string message)
        {
            TextViewer.Show(Labels.AiPrefix() + modeName + Labels.ErrorSuffix(), message, null);
        }

        private void UpdateSummary()
        {
            analysedCount = 0;
            differenceCount = 0;
            foreach (PageItem page in pages)
            {
                // Only analysed pages count toward differences. A page differs when its level and
                // AI level are unequal in level mode, or when KeywordsMatch is false in keywords
                // mode.
                if (page.HasAiResult(levelMode))
                {
                    analysedCount++;
                    if (levelMode)
                    {
                        if (page.Level != page.AILevel)
                            differenceCount++;
                    }
                    else if (!page.KeywordsMatch())
                        differenceCount++;
                }
            }
            // Example: 10 pages with 7 analysed, 2 of them differing, gives the counts 7 and 10 to
            // the progress format and 2 to the differences format.
            analysedLabel.Text = string.Format(Labels.ProgressFormat(), analysedCount, pages.Count);
            differencesLabel.Text = string.Format(Labels.DifferencesFormat(), differenceCount);
            // The run button is hidden once every page is analysed. While it is visible, its text
            // is Stop during a run and Continue otherwise.
            runButton.Visible = analysedCount < pages.Count;
            if (runner.IsRunning())
            {
                runButton.Text = Labels.Stop();
                return;
            }
            if (analysedCount != pages.Count)
                runButton.Text = Labels.Continue();
        }

        private void UpdateTitle(PageItem page)
        {
            PaneHost.Text = Labels.AiPrefix() + modeName + Labels.TitleSeparator() + page.GetTitle();
        }

        public override ItemMetadata GetStatus(int index)
        {
            // index refers to the editor's current document pages, not to the batch list.
            PageItem page = context.GetEditor().CurrentDocument().GetPages()[index];
            if (!page.HasAiResult(levelMode))
                return new ItemMetadata();
            if (levelMode)
                return new ItemMetadata(true, page.Level == page.AILevel, string.Format(Labels.LevelComparisonFormat(), page.Level, page.AILevel));
            return new ItemMetadata(true, page.KeywordsMatch(), Labels.Empty());
        }

        public bool IsBusy()
        {
            return runner.IsRunning();
        }

        private void ReleaseResources()
        {
            // Stops the runner before the web view and pane host are disposed, so runner callbacks
            // do not reach disposed controls.
            runner.Stop(true);
            webView.Dispose();
            PaneHost.Dispose();
        }

        public static void Open(IAppContext context, List<PageItem> pages, bool levelMode, bool readOnly = false)
        {
            // An existing pane is reused. If it is busy, the call returns without changing its
            // pages or read-only flag.
            if (context.HasPane(Labels.PaneKey()))
            {
                PageEditorPanel panel = context.GetPane(Labels.PaneKey()) as PageEditorPanel;
                if (panel.IsBusy())
                    return;
                panel.SetReadOnly(readOnly);
                panel.SetPages(pages, levelMode);
                context.RefreshViews();
                return;
            }
            // The new instance is not stored here; it becomes reachable through the registry once
            // OnWebViewReady calls RegisterPane.
            new PageEditorPanel(context, pages, levelMode, readOnly);
        }

        private void OnWebViewReady(WebView2 view, bool success)
        {
            // If the web view fails to initialize, an error dialog is shown and the pane is
            // neither registered nor started.
            if (!success)
            {
                UiFactory.ShowDialog(Labels.WebViewUnavailable(), Labels.ErrorTitle(), Labels.Empty(), null, null);
                return;
            }
            RegisterPane();
            StartAnalysis();
            context.RefreshViews();
        }

        private void OnPanelResize(object sender, EventArgs e)
        {
            // The web view keeps its left offset on both sides and fills the height below its top.
            // For example, an 800 pixel wide panel with Left 4 gives a width of 792.
            webView.Width = layoutPanel.Width - webView.Left * 2;
            webView.Height = layoutPanel.Height - webView.Top;
        }

        private void OnClosed()
        {
            ReleaseResources();
        }

        private void OnMenuButtonClick(object sender, EventArgs e)
        {
            toolbar.ShowMenu(menuButton, true);
        }

        private void OnRunButtonClick(object sender, EventArgs e)
        {
            // While running, a click requests a stop and disables the button until OnStopped
            // re-enables it.
            if (runner.IsRunning())
            {
                runner.Stop(true);
                runButton.Enabled = false;
                return;
            }
            StartAnalysis();
            // The summary is updated right away so the button shows Stop once the runner is
            // running.
            UpdateSummary();
        }

        private void OnApplyAllConfirmed(DialogReply reply)
        {
            foreach (PageItem page in pages)
                page.ApplyAi(levelMode);
            context.RefreshViews();
        }

        private void OnApplyBothConfirmed(DialogReply reply)
        {
            foreach (PageItem page in pages)
            {
                page.ApplyAi(levelMode);
                // Also applies the AI result of the other mode, so both level and keywords are
                // applied for every page.
                page.ApplyAi(!levelMode);
            }
            context.RefreshViews();
        }

        private void OnClearAllConfirmed(DialogReply reply)
        {
            foreach (PageItem page in pages)
                page.ClearAi(levelMode);
            context.RefreshViews();
        }
    }
}
