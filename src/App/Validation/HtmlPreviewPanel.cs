/*
 * Shows the active question as rendered HTML inside a WebView2 floating panel. Open either
 * re-renders a panel that is already visible or builds a new one. The new panel's web-view
 * initialization callback registers it with the workspace and renders for the first time.
 * Rendering maps the question set's content folder and the data directory to virtual host names,
 * then formats the question with keyword highlighting and navigates to the resulting string. The
 * isRendering and refreshPending flags merge requests that arrive during a render into one
 * follow-up render.
 */
using System;
using System.Collections.Generic;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.WinForms;
using App.Search;
using Dialogs;
using Editor;
using Expressions;
using Localization;

namespace App.Validation
{
    internal class HtmlPreviewPanel : FloatingPanelBase
    {
        private readonly List<string> mappedHosts;
        private readonly IWorkspaceView workspace;
        private readonly TermHighlighter wordMatcher;
        private WebView2 webView;
        /// <summary>
        /// True from the start of a render until its HTML has been shown; requests that arrive
        /// meanwhile only set refreshPending.
        /// </summary>
        private bool isRendering;
        private bool refreshPending;

        public HtmlPreviewPanel(IWorkspaceView pWorkspace)
        {
            mappedHosts = new List<string>();
            workspace = pWorkspace;
            // Highlighter over the full word list; its Highlight method is passed to the formatter
            // to mark keywords in the generated HTML.
            wordMatcher = WordDictionary.GetInstance().GetAllWords();
            CreateControls();
        }

        private void CreateControls()
        {
            webView = ControlFactory.CreateWebView2(new Action<WebView2, bool>(OnWebViewInitialized));
            SetContent(webView);
            UpdateLayout();
            AddHandler(new Action(OnClosed));
        }

        private void Register()
        {
            // InitializeContent is registered under the panel key through both workspace hooks, so
            // workspace notifications re-render the preview; OpenSection then places the panel in
            // the workspace.
            workspace.ShowActionPrompt(new Action(InitializeContent), StringTable.HtmlPreviewKey());
            workspace.ShowDeferredAction(new Action(InitializeContent), StringTable.HtmlPreviewKey());
            workspace.OpenSection(StringTable.HtmlPreviewKey(), this);
        }

        public override void InitializeContent()
        {
            if (isRendering)
            {
                refreshPending = true;
                return;
            }
            isRendering = true;
            var question = workspace.GetActivePanel().CurrentItemContent();
            QuestionSet questionSet = question.GetDocument();
            if (!mappedHosts.Contains(questionSet.Name()))
            {
                mappedHosts.Add(questionSet.ContentPath());
                // The virtual host mappings let the navigated string refer to files in the
                // question set's content folder and in the application data directory by host name
                // rather than by file path.
                webView.CoreWebView2.SetVirtualHostNameToFolderMapping(questionSet.Name().Replace(StringTable.CachedText71(), StringTable.CachedText54()), questionSet.ContentPath(), CoreWebView2HostResourceAccessKind.Allow);
                webView.CoreWebView2.SetVirtualHostNameToFolderMapping(StringTable.DataHostName(), AppEnvironment.dataDirectory, CoreWebView2HostResourceAccessKind.Allow);
            }
            // The first delegate builds the highlighted HTML and the second displays it, sets the
            // title and clears isRendering. A pending refresh then runs one more render, so three
            // requests made during one render cause a single re-render.
            TaskRunner.Run<string>(
                () => QuestionFormatter.FormatQuestionHtml(question, new Func<string, string>(wordMatcher.Highlight), true, StringTable.PreviewStyle()),
                html =>
                {
                    webView.CoreWebView2.NavigateToString(html);
                    popupForm.Text = string.Concat(StringTable.GetTooltipText(), question.GetPathOrNumber());
                    isRendering = false;
                    if (refreshPending)
                    {
                        refreshPending = false;
                        InitializeContent();
                    }
                });
        }

        private void DisposeControls()
        {
            webView.Dispose();
            popupForm.Dispose();
        }

        public static void Open(IWorkspaceView pWorkspace)
        {
            // A visible preview is reused and re-rendered instead of stacking a second panel under
            // the same key.
            if (pWorkspace.IsSectionVisible(StringTable.HtmlPreviewKey()))
            {
                (pWorkspace.FindSection(StringTable.HtmlPreviewKey()) as HtmlPreviewPanel).InitializeContent();
                return;
            }
            new HtmlPreviewPanel(pWorkspace);
        }

        private void OnWebViewInitialized(WebView2 pWebView, bool pInitializeSucceeded)
        {
            // CoreWebView2 is usable only after successful initialization, so on failure the panel
            // shows an error and never registers or renders.
            if (!pInitializeSucceeded)
            {
                ControlFactory.ShowMessageDialog(StringTable.WebViewErrorTitle(), StringTable.WebViewErrorMessage(), StringTable.CachedText54(), null, null);
                return;
            }
            Register();
            InitializeContent();
        }

        private void OnClosed()
        {
            DisposeControls();
        }
    }
}
