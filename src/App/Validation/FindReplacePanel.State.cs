using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Adapters;
using Dialogs;
using Editor;
using Microsoft.Web.WebView2.WinForms;
using NiceViews;

namespace App.Validation
{
    /// <summary>
    /// The state of the find and replace panel.
    /// </summary>
    internal partial class FindReplacePanel
    {
        private IWorkspaceView view;
        private Panel container;
        private TextInput findField;
        private ComboField modeField;
        private TextInput replaceField;
        private RoundButton findButton;
        private RoundButton replaceButton;
        private RoundButton replaceAllButton;
        private StatusIcon statusLabel;
        private WebView2 webView;
        private Dictionary<QuizQuestion, int> matchCounts;
        private string lastSetName;
        private int matchCount;
        /// <summary>
        /// Null while the find text is blank; every use checks for null.
        /// </summary>
        private Regex pattern;
        private bool isRefreshing;
        private bool refreshPending;
    }
}
