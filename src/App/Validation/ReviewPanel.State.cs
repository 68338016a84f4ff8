using System.Collections.Generic;
using System.Windows.Forms;
using Adapters;
using Dialogs;
using Editor;
using Microsoft.Web.WebView2.WinForms;
using NiceViews;

namespace App.Validation
{
    /// <summary>
    /// The state of the review panel: the questions under review and the tagging worker.
    /// </summary>
    internal partial class ReviewPanel
    {
        private IWorkspaceView workspace;
        private List<QuizQuestion> items;
        private string currentPath;
        private string labelPrefix;
        /// <summary>
        /// Read-only flag, see IsReadOnly.
        /// </summary>
        private bool isPreview;
        private bool isAiMode;
        private QuestionTagger taskRunner;
        private Panel panel;
        private RoundButton checkBox;
        private StatusIcon summaryLabel;
        private StatusIcon detailLabel;
        private RoundButton reviewButton;
        private WebView2 webView;
        private ActionMenu toolbar;
        private int reviewedCount;
        private int changedCount;
    }
}
