/*
 * Shows validation issues for the lectures of the navigator's current topic. A QuestionIssues
 * result per lecture is cached in issues, built from the lecture and either the objective or the
 * non-objective content folder. InitializeContent recomputes on a background task and lists the
 * selected lecture's messages, while CreateModel draws a per-lecture issue-count badge. Refreshes
 * that arrive mid-run are folded into one rerun after it finishes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using App.Search;
using Dialogs;
using Editor;
using Expressions;
using Localization;
using Microsoft.Web.WebView2.WinForms;

namespace App.Validation
{
    /// <summary>
    /// 问题汇总窗口
    /// </summary>
    internal partial class SummaryPanel : FloatingPanelBase
    {
        #region 构造

        public SummaryPanel( IMainView view )
        {
            lastModuleName = StringTable.CachedText54();
            // issues maps each lecture to its last collected result and is also the lock for its
            // own updates.
            issues = new Dictionary<LectureItem, QuestionIssues>();
            this.view = view;
            init();
        }

        /// <summary>
        /// 打开或刷新汇总窗口
        /// </summary>
        public static void OpenSummary( IMainView view )
        {
            // A visible panel is refreshed instead of a second one being created.
            if ( view.IsSectionVisible( StringTable.SummarySectionKey() ) )
            {
                view.FindSection( StringTable.SummarySectionKey() ).InitializeContent();
                return;
            }
            new SummaryPanel( view );
        }

        #endregion

        #region UI 初始化

        private void init()
        {
            container = new Panel();
            int padding = 4;

            summaryLabel = ControlFactory.CreateBadge( StringTable.StatusLabelText(), ThemeColors.TabColor, null );
            summaryLabel.Left = padding;
            summaryLabel.Padding = new Padding( 8 );
            summaryLabel.AutoSize = true;
            container.Controls.Add( summaryLabel );

            webView = ControlFactory.CreateWebView2( onWebViewReady );
            webView.Left = padding;
            webView.Top = summaryLabel.Bottom;
            container.Controls.Add( webView );

            SetContent( container );

            // 界面变化时...
            container.Resize += toResizeChat;

            UpdateLayout();
            AddHandler( () => disposeView() );
        }

        #endregion

        #region 处理器

        private void onWebViewReady( WebView2 control, bool success )
        {
            if ( !success )
            {
                ControlFactory.ShowMessageDialog( StringTable.WebViewErrorTitle(), StringTable.WebViewErrorMessage(), StringTable.CachedText54(), null, null );
                return;
            }
            // Registration comes first, then the view is asked to refresh.
            registerSection();
            view.RefreshView();
        }

        /// <summary>
        /// 窗口尺寸变化
        /// </summary>
        private void toResizeChat( object sender, EventArgs e )
        {
            webView.Width = container.Width - webView.Left * 2;
            webView.Height = container.Height - webView.Top;
        }

        #endregion

        #region 方法

        private void registerSection()
        {
            view.ShowActionPrompt( InitializeContent, StringTable.SummarySectionKey() );
            view.OpenSection( StringTable.SummarySectionKey(), this );
        }

        public override void InitializeContent()
        {
            // A call during a running refresh only sets refreshPending, and the finished run
            // triggers one more.
            if ( isRefreshing )
            {
                refreshPending = true;
                return;
            }
            isRefreshing = true;

            CourseTopic module = view.GetNavigator().CurrentTopic();
            LectureItem lecture = module.GetSelectedLecture();
            webView.CoreWebView2.NavigateToString( QuestionFormatter.WrapWithClass( QuestionFormatter.FormatPadded( StringTable.LoadingMessage(), 24 ), StringTable.CachedText54() ) );
            updateTitle( lecture );

            TaskRunner.Run<string>( () =>
            {
                // The whole topic is recollected when its name changed, the cache size differs
                // from LectureCount, or the selected lecture is uncached; otherwise only that
                // lecture is recollected, e.g. 10 total with 2 for it, now 4, gives 10 - 2 + 4 =
                // 12.
                if ( !lastModuleName.Equals( module.Name ) || issues.Count != module.LectureCount || !issues.ContainsKey( lecture ) )
                {
                    issueCount = countIssues();
                }
                else
                {
                    issueCount = issueCount - issues[lecture].Messages.Count;
                    collectIssues( lecture, true );
                    issueCount = issueCount + issues[lecture].Messages.Count;
                }
                lastModuleName = module.Name;
                // Both branches have just stored the selected lecture, so the lookup finds it.
                if ( issues[lecture].Messages.Count > 0 )
                {
                    return QuestionFormatter.FormatListItems( issues[lecture].Messages );
                }
                return QuestionFormatter.FormatPadded( StringTable.NoIssuesText(), 24 );
            }, html =>
            {
                webView.CoreWebView2.NavigateToString( QuestionFormatter.WrapWithClass( html, StringTable.CachedText54() ) );
                summaryLabel.Text = string.Format( StringTable.CountFormat(), issueCount );
                updateTitle( lecture );
                // isRefreshing is cleared before checking refreshPending so the rerun is not
                // itself deferred.
                isRefreshing = false;
                if ( refreshPending )
                {
                    refreshPending = false;
                    InitializeContent();
                }
            } );
        }

        private void updateTitle( LectureItem lecture )
        {
            popupForm.Text = string.Concat( StringTable.SummaryTitlePrefix(), lecture.GetRelativePath() );
        }

        private int countIssues()
        {
            int total = 0;
            CourseTopic module = view.GetNavigator().CurrentTopic();
            lock ( issues )
            {
                // The cache is emptied before every lecture of the topic is collected and stored
                // again.
                issues.Clear();
            }
            foreach ( LectureItem lecture in module.Lectures )
            {
                total += collectIssues( lecture, true ).Messages.Count;
            }
            return total;
        }

        private QuestionIssues collectIssues( LectureItem lecture, bool store = true )
        {
            // Test lectures that are not objective are checked against GetPanel(false); every
            // other lecture against GetPanel(true).
            ContentFolder folder = view.GetPanel( true );
            if ( lecture.IsTest() && !lecture.GetTest().IsObjective )
            {
                folder = view.GetPanel( false );
            }
            QuestionIssues result = new QuestionIssues( lecture, folder );
            if ( store )
            {
                lock ( issues )
                {
                    issues[lecture] = result;
                }
            }
            return result;
        }

        public override DisplayOptions CreateModel( int index )
        {
            LectureItem lecture = view.GetNavigator().CurrentTopic().Lectures[index];
            QuestionIssues found;
            bool cached;
            lock ( issues )
            {
                cached = issues.TryGetValue( lecture, out found );
            }
            if ( !cached )
            {
                // Lectures that are not cached are evaluated without being stored, so drawing a
                // badge does not change the cache that InitializeContent compares against.
                found = collectIssues( lecture, false );
            }
            // Zero messages returns default options with no badge; above 999 shows ManyCountText,
            // so 1500 shows that text and 7 shows "7".
            if ( found.Messages.Count == 0 )
            {
                return new DisplayOptions();
            }
            string text = found.Messages.Count > 999 ? StringTable.ManyCountText() : found.Messages.Count.ToString();
            return new DisplayOptions( true, false, text );
        }

        private void disposeView()
        {
            webView.Dispose();
            popupForm.Dispose();
        }

        #endregion
    }
}
