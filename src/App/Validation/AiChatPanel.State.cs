using System.Windows.Forms;
using Dialogs;
using Editor;
using Microsoft.Web.WebView2.WinForms;
using NiceViews;

namespace App.Validation
{
    /// <summary>
    /// The state of the tutor chat panel.
    /// </summary>
    internal partial class AiChatPanel
    {
        private IMainView view;
        private LectureItem lecture;
        private ChatSession chat;
        private string dataFolder;
        private Panel container;
        /// <summary>
        /// The question picker; null for file lectures.
        /// </summary>
        private ComboBox sectionBox;
        private WebView2 webView;
        private TextBox inputBox;
        private RoundButton sendButton;
        private bool webViewReady;
    }
}
