using System.Collections.Generic;
using System.Windows.Forms;
using Dialogs;
using Editor;
using Microsoft.Web.WebView2.WinForms;
using NiceViews;

namespace App.Validation
{
    /// <summary>
    /// The state of the summary panel: the issues found per lecture of the current module.
    /// </summary>
    internal partial class SummaryPanel
    {
        private IMainView view;
        private Panel container;
        private StatusIcon summaryLabel;
        private WebView2 webView;
        private Dictionary<LectureItem, QuestionIssues> issues;
        private string lastModuleName;
        private int issueCount;
        private bool isRefreshing;
        private bool refreshPending;
    }
}
