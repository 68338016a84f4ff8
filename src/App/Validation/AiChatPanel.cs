/*
 * Hosts a floating AI tutoring chat for one lecture item. A WebView2 page shows the conversation,
 * a multiline box and a round button send user text, and a ChatSession carries the exchange. For a
 * test entry a combo box lists its question numbers; picking one resets the session with a
 * solution prompt for that question and shows the question text. A file entry instead resets the
 * session with a question prompt. Sending disables input until the session's answered or failed
 * callback re-enables it, and the panel registers as the view's chat section only after WebView2
 * initialisation succeeds.
 */
using System;
using System.Drawing;
using System.Net;
using System.Windows.Forms;
using Adapters;
using ContentEditor.Properties;
using Dialogs;
using Editor;
using Expressions;
using Localization;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.WinForms;

namespace App.Validation
{
    /// <summary>
    /// AI 辅导聊天窗口
    /// </summary>
    internal partial class AiChatPanel : FloatingPanelBase
    {
        #region 构造

        public AiChatPanel( IMainView view, LectureItem lecture )
        {
            dataFolder = StringTable.CachedText54();
            this.view = view;
            dataFolder = AppEnvironment.dataDirectory;
            // The session starts with a question prompt built from the lecture; replies and errors
            // come back through onAnswered and onFailed, which both re-enable input.
            chat = new ChatSession( PromptBuilder.BuildQuestionPrompt( lecture ) );
            chat.AddAnswered( onAnswered );
            chat.AddFailed( onFailed );
            this.lecture = lecture;
            // init must run before SetCurrentEntry, because SetCurrentEntry fills sectionBox, and
            // init creates that picker only for non-file entries.
            init();
            SetCurrentEntry( lecture );
        }

        /// <summary>
        /// 打开或激活 AI 聊天窗口
        /// </summary>
        public static void OpenAiChat( IMainView view, LectureItem lecture )
        {
            // A visible chat section is reused and reinitialised when it has a question picker
            // exactly when the lecture needs one; otherwise the new panel replaces it when it opens,
            // so at most one chat panel exists per view.
            AiChatPanel openPanel = view.IsSectionVisible( StringTable.AiChatSectionKey() ) ? view.FindSection( StringTable.AiChatSectionKey() ) as AiChatPanel : null;
            if ( openPanel != null && ( openPanel.sectionBox == null ) == lecture.IsFile() )
            {
                // Switching the entry refills the picker, and InitializeContent then resyncs the
                // selected question; for a file entry InitializeContent does nothing, so only the
                // reset inside SetCurrentEntry applies.
                openPanel.SetCurrentEntry( lecture );
                openPanel.InitializeContent();
                return;
            }
            // The new panel is not stored here; it opens itself as the chat section once its
            // WebView2 reports ready.
            new AiChatPanel( view, lecture );
        }

        #endregion

        #region UI 初始化

        /// <summary>
        /// Stacks an optional label and picker row at the top, the web view below it, and the input
        /// box with the send button at the bottom; the Resize handler keeps the input at the bottom
        /// and gives the web view the remaining height.
        /// </summary>
        private void init()
        {
            int padding = 4;
            container = new Panel();

            // t is the web view's top edge: 0 for a file entry, or 10 pixels below the picker for
            // a test entry.
            int t = 0;
            int h;
            if ( !lecture.IsFile() )
            {
                Label l = ControlFactory.CreateLabel( StringTable.QuestionLabel(), 0, padding, 0, 0, null );
                container.Controls.Add( l );

                sectionBox = ControlFactory.CreateComboBox( 100, 0, l.Right + 10, null );
                container.Controls.Add( sectionBox );
                t = sectionBox.Bottom + 10;

                sectionBox.SelectedIndexChanged += syncSection;
            }

            // WebView2 initialisation finishes asynchronously and reports through onWebViewReady,
            // so the web view cannot run scripts until then.
            webView = ControlFactory.CreateWebView2( onWebViewReady );
            webView.Height = 100;
            webView.Left = padding;
            webView.Top = t;
            container.Controls.Add( webView );

            inputBox = ControlFactory.CreateTextBox( 100, 60, padding, 0 );
            inputBox.Multiline = true;
            inputBox.MaxLength = 100000;
            h = inputBox.Height;
            container.Controls.Add( inputBox );

            sendButton = ControlFactory.CreateRoundButton( StringTable.CachedText54(), 80, 40, 0, 0, ThemeColors.DisabledColor, Resources.send );
            sendButton.ImageAlign = ContentAlignment.MiddleCenter;
            sendButton.Radius = sendButton.Height / 2;
            // The image padding scales with the input height; for example a 60-pixel-high box
            // gives 60 / 8 = 7 with integer division.
            sendButton.ImagePad = h / 8;
            container.Controls.Add( sendButton );

            SetContent( container );

            // 界面变化时...
            container.Resize += ( sender, e ) =>
            {
                // Example: a 400 by 300 container gives width 392; with an 80-pixel button the
                // input is 392 - 80 - 4 = 308 wide, the button sits 4 pixels to its right, and the
                // web view ends 4 pixels above the input.
                int width = container.Width - padding * 2;
                inputBox.Width = width - sendButton.Width - padding;
                sendButton.Left = inputBox.Right + padding;
                inputBox.Top = container.Height - inputBox.Height;
                sendButton.Top = inputBox.Top;
                webView.Width = width;
                webView.Height = inputBox.Top - webView.Top - padding;
            };

            UpdateLayout();
            AddHandler( disposeView );

            sendButton.Click += ( sender, e ) => sendMessage();
            inputBox.KeyDown += triggerSend;
        }

        #endregion

        #region 处理器

        /// <summary>
        /// 回答到达
        /// </summary>
        private void onAnswered( string answer )
        {
            // Input is re-enabled before the answer is appended, so focus returns to the box.
            setInputEnabled( true );
            appendMessage( answer, true );
        }

        /// <summary>
        /// 请求失败
        /// </summary>
        private void onFailed( string message )
        {
            // A failure only unlocks input and shows a notification; the user's text already
            // appended stays on the page.
            setInputEnabled( true );
            NotificationHelper.ShowNotification( StringTable.AiChatErrorTitle(), message, null );
        }

        /// <summary>
        /// 同步选中的题目
        /// </summary>
        private void syncSection( object sender, EventArgs e )
        {
            // SetCurrentEntry leaves the picker at -1, and that can raise this handler, so an
            // unselected picker is ignored.
            if ( sectionBox.SelectedIndex < 0 )
            {
                return;
            }

            // The question set is looked up by the test's objective flag, subject and season. The
            // picker index maps directly to set.Questions, because the picker lists
            // 1..QuestionCount() in order.
            QuestionSet set = view.GetPanel( lecture.GetTest().IsObjective ).FindItem( lecture.GetTest().Subject ).FindCategory( lecture.GetTest().Season );
            QuizQuestion question = set.Questions()[sectionBox.SelectedIndex];
            string text = QuestionFormatter.FormatText( question.ToTextBlock( StringTable.CachedText148() ), null, true );
            // The session is reset before the page is cleared and the question appended, so the
            // prompt and the shown conversation always describe the same question.
            chat.ResetWithPrompt( PromptBuilder.BuildSolutionPrompt( lecture, question ) );
            clearMessages();
            appendMessage( text, false );
        }

        /// <summary>
        /// 触发发送消息
        /// </summary>
        private void triggerSend( object sender, KeyEventArgs e )
        {
            // Only a bare Enter sends; with a modifier such as Shift the key reaches the multiline
            // box and inserts a line break, while Handled and SuppressKeyPress stop the sending
            // Enter from also adding one.
            if ( e.KeyCode == Keys.Return && e.Modifiers == Keys.None )
            {
                sendMessage();
                e.Handled = true;
                e.SuppressKeyPress = true;
            }
        }

        /// <summary>
        /// 页面加载完成时的处理器
        /// </summary>
        private void setWebView( object sender, CoreWebView2NavigationCompletedEventArgs e )
        {
            InitializeContent();
        }

        /// <summary>
        /// WebView 初始化完成
        /// </summary>
        private void onWebViewReady( WebView2 control, bool success )
        {
            // On failure a dialog is shown and the panel never registers as a section.
            if ( !success )
            {
                ControlFactory.ShowMessageDialog( StringTable.WebViewErrorTitle(), StringTable.WebViewErrorMessage(), StringTable.CachedText54(), null, null );
                return;
            }
            // NavigationCompleted is hooked before navigating, so loading the chat page runs
            // InitializeContent once the page can take scripts.
            webView.CoreWebView2.NavigationCompleted += setWebView;
            // Maps a virtual host name to dataFolder so the page can load local files from that
            // folder.
            webView.CoreWebView2.SetVirtualHostNameToFolderMapping( StringTable.VirtualHostName(), dataFolder, CoreWebView2HostResourceAccessKind.Allow );
            webView.CoreWebView2.NavigateToString( Resources.ai_chat_html );
            registerSection();
            webViewReady = true;
        }

        #endregion

        #region 方法

        private void registerSection()
        {
            view.OpenSection( StringTable.AiChatSectionKey(), this );
        }

        /// <summary>
        /// 切换当前条目
        /// </summary>
        public void SetCurrentEntry( LectureItem entry )
        {
            // For a test entry the picker is refilled with 1..QuestionCount() and left unselected
            // (five questions give items 1 to 5), so the session keeps its prompt until a question
            // is chosen; a file entry resets the session and clears the page at once.
            lecture = entry;
            if ( !entry.IsFile() )
            {
                QuestionSet set = view.GetPanel( entry.GetTest().IsObjective ).FindItem( entry.GetTest().Subject ).FindCategory( entry.GetTest().Season );
                sectionBox.Items.Clear();
                for ( int i = 0; i < set.QuestionCount(); i++ )
                {
                    sectionBox.Items.Add( ( 1 + i ).ToString() );
                }
                sectionBox.SelectedIndex = -1;
            }
            else
            {
                chat.ResetWithPrompt( PromptBuilder.BuildQuestionPrompt( entry ) );
                clearMessages();
            }
            updateTitle();
        }

        public override void InitializeContent()
        {
            // For a test entry this reruns syncSection on the current selection, which does
            // nothing while nothing is selected.
            if ( !lecture.IsFile() )
            {
                syncSection( sectionBox, null );
            }
        }

        private void appendMessage( string text, bool isAnswer )
        {
            // Answers and user text get different wrappers; non-answer text also has its line
            // breaks turned into HTML breaks, and the result is URL-encoded so quotes and newlines
            // cannot break the string literal in the script call.
            string html = isAnswer ? QuestionFormatter.WrapStrikethrough( text ) : QuestionFormatter.WrapUnderline( text.Replace( StringTable.CachedText148(), StringTable.HtmlLineBreak() ) );
            html = WebUtility.UrlEncode( html );
            // Before WebView2 is ready CoreWebView2 is null and the message is dropped, not
            // queued.
            if ( webView != null && webView.CoreWebView2 != null )
            {
                webView.CoreWebView2.ExecuteScriptAsync( string.Concat( StringTable.AppendMessageScript(), html, StringTable.ScriptEnd() ) );
            }
        }

        private void clearMessages()
        {
            if ( webView != null && webView.CoreWebView2 != null )
            {
                webView.CoreWebView2.ExecuteScriptAsync( StringTable.ClearMessagesScript() );
            }
        }

        private void sendMessage()
        {
            // Whitespace-only input is ignored; otherwise the text is shown and added to the
            // session before Send, and input stays disabled until onAnswered or onFailed.
            string text = inputBox.Text.Trim();
            if ( string.IsNullOrEmpty( text ) )
            {
                return;
            }
            appendMessage( text, false );
            chat.AddUserEntry( text );
            inputBox.Text = StringTable.CachedText54();
            setInputEnabled( false );
            chat.Send();
        }

        private void setInputEnabled( bool enabled )
        {
            inputBox.Enabled = enabled;
            sendButton.Enabled = enabled;
            if ( enabled )
            {
                inputBox.Focus();
            }
        }

        private void updateTitle()
        {
            popupForm.Text = string.Concat( StringTable.AiChatTitlePrefix(), lecture.GetRelativePath() );
        }

        private void disposeView()
        {
            webView.Dispose();
            popupForm.Dispose();
        }

        #endregion
    }
}
