/*
 * Provides find and replace over the questions of the active panel's current set, matching each
 * question's text, every option and the explanation. The find text and the mode build one shared
 * case-insensitive Regex. Per-question match counts are cached in matchCounts under a lock,
 * because RefreshAsync computes them on a background task while CreateModel reads them to draw
 * count badges. RefreshAsync shows the current question with matches highlighted and folds calls
 * that arrive mid-run into one follow-up run. Replace edits the current question and Replace All
 * every question in the set; both then clear the counts and save.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using App.Search;
using ContentEditor.Properties;
using Dialogs;
using Editor;
using Expressions;
using Localization;
using Microsoft.Web.WebView2.WinForms;

namespace App.Validation
{
    /// <summary>
    /// 查找替换窗口
    /// </summary>
    internal partial class FindReplacePanel : FloatingPanelBase
    {
        #region 构造

        public FindReplacePanel( IWorkspaceView view )
        {
            lastSetName = StringTable.CachedText54();
            // matchCounts is keyed by question object and is also the lock guarding itself and
            // matchCount.
            matchCounts = new Dictionary<QuizQuestion, int>();
            this.view = view;
            init();
        }

        /// <summary>
        /// 打开或刷新查找替换窗口
        /// </summary>
        public static void OpenFindReplace( IWorkspaceView view )
        {
            // A visible panel is refreshed instead of a second one being created.
            if ( view.IsSectionVisible( StringTable.FindReplaceSectionKey() ) )
            {
                view.FindSection( StringTable.FindReplaceSectionKey() ).InitializeContent();
                return;
            }
            new FindReplacePanel( view );
        }

        #endregion

        #region 初始化

        private void init()
        {
            container = new Panel();
            int padding = 4;
            int fieldWidth = 200;
            int fieldHeight = 64;

            findField = ComboFactory.CreateTextInput( StringTable.FindText(), fieldWidth, fieldHeight, 4 );
            findField.SetLabelVisible( false );
            findField.Left = padding;
            container.Controls.Add( findField );

            modeField = ComboFactory.CreateComboField( StringTable.ModeLabel(), fieldWidth, fieldHeight, 4 );
            modeField.SetLabelVisible( false );
            modeField.Left = findField.Right + padding;
            container.Controls.Add( modeField );

            ComboBox.ObjectCollection modes = modeField.GetComboBox().Items;
            object[] modeNames = new string[] { StringTable.PlainTextMode(), StringTable.RegexMode() };
            modes.AddRange( modeNames );
            // Index 0 is plain text and index 1 is regex; buildPattern and replaceMatches both
            // rely on this order.
            modeField.GetComboBox().SelectedIndex = 0;

            replaceField = ComboFactory.CreateTextInput( StringTable.ReplaceText(), fieldWidth, fieldHeight, 4 );
            replaceField.SetLabelVisible( false );
            replaceField.Left = padding;
            replaceField.Top = findField.Bottom + padding;
            container.Controls.Add( replaceField );

            int buttonWidth = 120;
            int buttonHeight = 32;

            findButton = ControlFactory.CreateRoundButton( StringTable.FindText(), buttonWidth, buttonHeight, padding, replaceField.Bottom + padding, ThemeColors.SelectionColor, Resources.find );
            container.Controls.Add( findButton );

            replaceButton = ControlFactory.CreateRoundButton( StringTable.ReplaceText(), buttonWidth, buttonHeight, padding + findButton.Right, replaceField.Bottom + padding, ThemeColors.ActiveColor, Resources.replace );
            container.Controls.Add( replaceButton );

            replaceAllButton = ControlFactory.CreateRoundButton( StringTable.ReplaceAllText(), buttonWidth, buttonHeight, padding + replaceButton.Right, replaceField.Bottom + padding, ThemeColors.HoverColor, Resources.replace_all );
            container.Controls.Add( replaceAllButton );

            statusLabel = ControlFactory.CreateBadge( StringTable.StatusLabelText(), ThemeColors.TabColor, null );
            statusLabel.Left = padding;
            statusLabel.Top = findButton.Bottom + padding;
            statusLabel.Text = StringTable.FindHintText();
            statusLabel.Padding = new Padding( 8 );
            statusLabel.AutoSize = true;
            container.Controls.Add( statusLabel );

            webView = ControlFactory.CreateWebView2( onWebViewReady );
            webView.Left = padding;
            webView.Top = statusLabel.Bottom;
            container.Controls.Add( webView );

            SetContent( container );

            // 界面变化时...
            container.Resize += ( sender, e ) =>
            {
                // Example: a 600 by 500 container with the web view at left 4 gives width 592; the
                // find field takes 592 minus the mode width minus 4, and the web view fills from
                // its top to the bottom.
                int width = container.Width - webView.Left * 2;
                int height = container.Height - webView.Top;
                findField.Width = width - modeField.Width - padding;
                modeField.Left = findField.Right + padding;
                replaceField.Width = width;
                webView.Width = width;
                webView.Height = height;
            };

            UpdateLayout();
            AddHandler( disposeView );

            // Any edit of the find text or mode rebuilds the pattern and clears the cache, so the
            // next refresh recounts every question.
            findField.GetTextBox().TextChanged += ( sender, e ) => buildPattern();
            findButton.Click += ( sender, e ) =>
            {
                // Find does no search itself: it empties the cache, which makes the next refresh
                // recount the whole set, and then saves.
                resetCounts();
                view.SaveChanges();
            };
            modeField.GetComboBox().SelectedIndexChanged += ( sender, e ) => buildPattern();
            replaceButton.Click += ( sender, e ) =>
            {
                // Replace works only on the active panel's current question content, while Replace
                // All walks every question of the current set.
                replaceIn( view.GetActivePanel().CurrentItemContent() );
                resetCounts();
                view.SaveChanges();
            };
            replaceAllButton.Click += ( sender, e ) =>
            {
                replaceAll( view.GetActivePanel().CurrentItemData() );
                resetCounts();
                view.SaveChanges();
            };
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
            // The section is registered before counts are reset and the title set from the current
            // question.
            registerSection();
            resetCounts();
            updateTitle( view.GetActivePanel().CurrentItemContent() );
        }

        #endregion

        #region 方法

        /// <summary>
        /// An empty cache fails the ContainsKey check for the current question in RefreshAsync, so
        /// clearing forces a full recount.
        /// </summary>
        private void resetCounts()
        {
            lock ( matchCounts )
            {
                matchCounts.Clear();
                matchCount = 0;
            }
        }

        private void buildPattern()
        {
            resetCounts();
            string text = findField.GetValue();
            int mode = modeField.GetComboBox().SelectedIndex;
            // Blank or whitespace-only find text leaves no pattern, so every count is zero and
            // replacing changes nothing.
            if ( string.IsNullOrWhiteSpace( text ) )
            {
                pattern = null;
                return;
            }
            // Plain-text mode escapes the text, so characters like '.' or '*' match literally.
            if ( mode == 0 )
            {
                pattern = new Regex( Regex.Escape( text ), RegexOptions.IgnoreCase );
                return;
            }
            try
            {
                // A StringTable token is swapped for StringTable.RegexLineBreak() before
                // compiling; an invalid expression falls back to the escaped literal, so an
                // unbalanced '(' is searched for as a plain character.
                pattern = new Regex( text.Replace( StringTable.CachedText71(), StringTable.RegexLineBreak() ), RegexOptions.IgnoreCase );
            }
            catch
            {
                pattern = new Regex( Regex.Escape( text ), RegexOptions.IgnoreCase );
            }
        }

        private void registerSection()
        {
            // Hands InitializeContent to the view's action prompt and deferred action under the
            // section key, then opens this panel as that section.
            view.ShowActionPrompt( InitializeContent, StringTable.FindReplaceSectionKey() );
            view.ShowDeferredAction( InitializeContent, StringTable.FindReplaceSectionKey() );
            view.OpenSection( StringTable.FindReplaceSectionKey(), this );
        }

        public override void InitializeContent()
        {
            RefreshAsync( null );
        }

        public void RefreshAsync( Action done )
        {
            // A call during a running refresh only sets refreshPending; the finished run then
            // restarts once with the first call's done, so a done passed to a folded call is not
            // invoked.
            if ( isRefreshing )
            {
                refreshPending = true;
                return;
            }
            isRefreshing = true;

            QuestionSet set = view.GetActivePanel().CurrentItemData();
            QuizQuestion current = set.CurrentQuestion();
            // A loading page shows at once while counting runs on the background task.
            webView.CoreWebView2.NavigateToString( QuestionFormatter.WrapWithClass( QuestionFormatter.FormatPadded( StringTable.LoadingMessage(), 24 ), StringTable.CachedText54() ) );
            updateTitle( current );

            TaskRunner.Run<string>( () =>
            {
                int currentCount;
                lock ( matchCounts )
                {
                    // The whole set is recounted when the set name changed, the cache size differs
                    // from the question count, or the current question is uncached; otherwise only
                    // the current question is recounted and swapped into the total, e.g. total 12
                    // with 3 cached for a question that now has 5 gives 12 - 3 + 5 = 14.
                    if ( !lastSetName.Equals( set.Name() ) || matchCounts.Count != set.QuestionCount() || !matchCounts.ContainsKey( current ) )
                    {
                        matchCount = countAll();
                    }
                    else
                    {
                        matchCount = matchCount - matchCounts[current];
                        countMatches( current, true );
                        matchCount = matchCount + matchCounts[current];
                    }
                    lastSetName = set.Name();
                    // Either branch has just stored the current question's count, so this lookup
                    // is read inside the same lock.
                    currentCount = matchCounts[current];
                }
                // A question without matches shows a caption instead of its highlighted text.
                if ( currentCount > 0 )
                {
                    return highlight( current );
                }
                return QuestionFormatter.FormatPadded( StringTable.GetCaptionText(), 24 );
            }, html =>
            {
                // This continuation updates the page, status count and title, and clears
                // isRefreshing before checking refreshPending so the rerun is not itself deferred.
                webView.CoreWebView2.NavigateToString( QuestionFormatter.WrapWithClass( html, StringTable.CachedText54() ) );
                statusLabel.Text = string.Format( StringTable.CountFormat(), matchCount );
                updateTitle( current );
                isRefreshing = false;
                if ( refreshPending )
                {
                    refreshPending = false;
                    RefreshAsync( done );
                    return;
                }
                done?.Invoke();
            } );
        }

        private void updateTitle( QuizQuestion question )
        {
            popupForm.Text = string.Concat( StringTable.FindTitlePrefix(), question.GetPathOrNumber() );
        }

        private string highlight( QuizQuestion question )
        {
            // highlightMatches is passed in as the transform applied to the question's texts.
            return QuestionFormatter.GetChangedTexts( question, highlightMatches );
        }

        private int countAll()
        {
            // Called from RefreshAsync inside the lock; it clears matchCounts and stores a fresh
            // count for every question of the current set.
            int total = 0;
            QuestionSet set = view.GetActivePanel().CurrentItemData();
            matchCounts.Clear();
            foreach ( QuizQuestion question in set.Questions() )
            {
                total += countMatches( question, true );
            }
            return total;
        }

        private int countMatches( QuizQuestion question, bool store = true )
        {
            // Sums matches over the question text, each option and the explanation; with store
            // false the count is returned but not cached.
            int count = 0;
            count += countMatches( question.Question );
            foreach ( string option in question.Options )
            {
                count += countMatches( option );
            }
            count += countMatches( question.Explanation );
            if ( store )
            {
                matchCounts[question] = count;
            }
            return count;
        }

        private int countMatches( string text )
        {
            // With no pattern every text counts as zero.
            if ( pattern == null )
            {
                return 0;
            }
            return pattern.Matches( text ).Count;
        }

        private void replaceAll( QuestionSet set )
        {
            foreach ( QuizQuestion question in set.Questions() )
            {
                replaceIn( question );
            }
        }

        private void replaceIn( QuizQuestion question )
        {
            // Without a pattern nothing is changed; options are rewritten in place by index.
            if ( pattern == null )
            {
                return;
            }
            question.Question = replaceMatches( question.Question );
            for ( int i = 0; i < question.Options.Count; i++ )
            {
                question.Options[i] = replaceMatches( question.Options[i] );
            }
            question.Explanation = replaceMatches( question.Explanation );
        }

        private string replaceMatches( string text )
        {
            string replacement = replaceField.GetValue();
            int mode = modeField.GetComboBox().SelectedIndex;
            // A MatchEvaluator is used, so Regex's own $ substitutions do not apply; in regex mode
            // each group index i is put into the StringTable.GetSubtitleText() format and that
            // marker is replaced by match.Groups[i].Value, so the marker for 0 becomes the whole
            // match.
            return pattern.Replace( text, match =>
            {
                string result = replacement;
                if ( mode == 1 )
                {
                    for ( int count = match.Groups.Count, i = 0; i < count; i++ )
                    {
                        result = result.Replace( string.Format( StringTable.GetSubtitleText(), i ), match.Groups[i].Value );
                    }
                }
                return result;
            } );
        }

        public override DisplayOptions CreateModel( int index )
        {
            // Reads a cached count when present, otherwise counts without storing so badge drawing
            // leaves the cache untouched; the lock guards against the background refresh writing
            // at the same time.
            QuizQuestion question = view.GetActivePanel().CurrentItemData().Questions()[index];
            int count = 0;
            lock ( matchCounts )
            {
                if ( matchCounts.ContainsKey( question ) )
                {
                    count = matchCounts[question];
                }
                else
                {
                    count = countMatches( question, false );
                }
            }
            if ( count == 0 )
            {
                return new DisplayOptions();
            }
            // Zero returns default options with no badge; counts above 999 show ManyCountText, so
            // 1500 shows that text and 42 shows "42".
            string text = count > 999 ? StringTable.ManyCountText() : count.ToString();
            return new DisplayOptions( true, false, text );
        }

        private void disposeView()
        {
            webView.Dispose();
            popupForm.Dispose();
        }

        private string highlightMatches( string text )
        {
            // Each match is wrapped with WrapSubheading; with no pattern the text is returned
            // unchanged.
            if ( pattern == null )
            {
                return text;
            }
            return pattern.Replace( text, match => QuestionFormatter.WrapSubheading( match.Value ) );
        }

        #endregion
    }
}
