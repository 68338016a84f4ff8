/*
 * Counts keyword matches across the questions of the active question set and shows the current
 * question, with its matches highlighted, in a WebView2 panel. RefreshView keeps a per-question
 * cache of match counts and matched words plus a running total. It recounts the whole set when the
 * document or the cache no longer lines up, and otherwise recounts only the current question.
 * CreateModel reads the same cache to label question tiles with their counts. The arrow menu adds
 * matched words to the shared word dictionary or removes custom words from it, and every
 * dictionary or matcher change clears the count cache so the next render recounts from scratch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Web.WebView2.WinForms;
using App.Search;
using Dialogs;
using Editor;
using Expressions;
using Localization;

namespace App.Validation
{
    internal class KeywordPage : FloatingPanelBase
    {
        private readonly IWorkspaceView workspace;
        /// <summary>
        /// Per-question match totals. This dictionary is also the lock object guarding
        /// matchedWords, totalCount and lastDocumentName during counting.
        /// </summary>
        private readonly Dictionary<QuizQuestion, int> matchCounts;
        /// <summary>
        /// Words found in each question, collected during counting and offered to the user by
        /// AddMatchedWords.
        /// </summary>
        private readonly Dictionary<QuizQuestion, List<string>> matchedWords;
        /// <summary>
        /// Name of the question set the cache was built for; a different name forces a full
        /// recount.
        /// </summary>
        private string lastDocumentName;
        /// <summary>
        /// Sum of the cached counts over the whole set, shown in the badge after each render.
        /// </summary>
        private int totalCount;
        private bool isRendering;
        private bool refreshPending;
        private Panel container;
        private Control arrowButton;
        private Control countBadge;
        private CheckBox baseWordsToggle;
        private WebView2 webView;
        private TermHighlighter wordMatcher;
        private ActionMenu menu;

        public KeywordPage(IWorkspaceView pWorkspace)
        {
            lastDocumentName = StringTable.CachedText54();
            matchCounts = new Dictionary<QuizQuestion, int>();
            matchedWords = new Dictionary<QuizQuestion, List<string>>();
            workspace = pWorkspace;
            CreateControls();
        }

        private void CreateControls()
        {
            container = new Panel();
            // Controls are laid out left to right with this gap (arrow, badge, label, toggle),
            // with the web view placed below the badge.
            int spacing = 4;
            arrowButton = ControlFactory.CreateAnchoredArrowButton(0, 0);
            arrowButton.Left = spacing;
            container.Controls.Add(arrowButton);
            countBadge = ControlFactory.CreateBadge(StringTable.KeywordBadgeText(), ThemeColors.TabColor, null);
            countBadge.Left = arrowButton.Right + spacing;
            countBadge.Padding = new Padding(8);
            countBadge.AutoSize = true;
            container.Controls.Add(countBadge);
            Label baseWordsLabel = ControlFactory.CreateLabel(StringTable.BaseWordsLabel(), 0, countBadge.Right + spacing, 0, 0, null);
            container.Controls.Add(baseWordsLabel);
            baseWordsToggle = ControlFactory.CreateStatusItem(64, 32);
            baseWordsToggle.Left = baseWordsLabel.Right;
            baseWordsToggle.Checked = false;
            container.Controls.Add(baseWordsToggle);
            // The toggle starts unchecked, which matches this full-word matcher;
            // OnBaseWordsToggled switches between full and base words.
            wordMatcher = WordDictionary.GetInstance().GetAllWords();
            webView = ControlFactory.CreateWebView2(new Action<WebView2, bool>(OnWebViewInitialized));
            webView.Left = spacing;
            webView.Top = countBadge.Bottom;
            container.Controls.Add(webView);
            SetContent(container);
            container.Resize += OnContainerResize;
            UpdateLayout();
            AddHandler(new Action(OnClosed));
            menu = new ActionMenu();
            menu.AddItem(StringTable.AddKeywordsText(), ContentEditor.Properties.Resources.@add, new Action(AddMatchedWords), Keys.None);
            menu.AddItem(StringTable.RemoveKeywordsText(), ContentEditor.Properties.Resources.delete, new Action(RemoveCustomWords), Keys.None);
            arrowButton.Click += OnArrowClick;
            baseWordsToggle.Click += OnBaseWordsToggled;
        }

        private void RemoveCustomWords()
        {
            var dictionary = WordDictionary.GetInstance();
            // With no custom words there is nothing to remove, so an information message is shown
            // instead of the dialog.
            if (!dictionary.HasCustomWords())
            {
                ControlFactory.ShowMessageDialog(StringTable.NoCustomKeywordsText(), StringTable.RemoveKeywordsText(), StringTable.CachedText54(), null, null);
                return;
            }
            // The dialog is pre-filled with all custom words, and the submitted text goes to
            // RemoveWords, which removes every word it contains.
            string words = string.Join(StringTable.WordSeparator(), dictionary.GetCustomWords());
            ControlFactory.ShowTextInputDialog(StringTable.RemoveKeywordsText(), StringTable.RemoveKeywordsPrompt(), words, StringTable.RemoveButtonText(), new Func<string, bool>(RemoveWords));
        }

        private void AddMatchedWords()
        {
            var question = workspace.GetActivePanel().CurrentItemData().CurrentQuestion();
            HashSet<string> words;
            // This is the same lock the counting work holds, so the copy never sees a half-updated
            // entry; a question that was never counted returns without any message.
            lock (matchCounts)
            {
                if (!matchedWords.ContainsKey(question))
                {
                    return;
                }
                // Words are lowercased into a set, so "Cell" and "cell" found in the same question
                // are offered once.
                words = new HashSet<string>(matchedWords[question].Select(word => word.ToLower()));
            }
            if (words.Count == 0)
            {
                ControlFactory.ShowMessageDialog(StringTable.NoMatchedWordsText(), StringTable.AddKeywordsText(), StringTable.CachedText54(), null, null);
                return;
            }
            string text = string.Join(StringTable.WordSeparator(), words);
            ControlFactory.ShowTextInputDialog(StringTable.AddKeywordsText(), StringTable.AddKeywordsPrompt(), text, StringTable.AddButtonText(), new Func<string, bool>(AddWords));
        }

        private void Register()
        {
            workspace.ShowActionPrompt(new Action(InitializeContent), StringTable.KeywordPageKey());
            workspace.ShowDeferredAction(new Action(InitializeContent), StringTable.KeywordPageKey());
            workspace.OpenSection(StringTable.KeywordPageKey(), this);
        }

        public override void InitializeContent()
        {
            RefreshView(null);
        }

        public void RefreshView(Action pOnRendered)
        {
            // A request made during a render is only flagged; the completion callback then runs
            // one more render.
            if (isRendering)
            {
                refreshPending = true;
                return;
            }
            isRendering = true;
            QuestionSet questionSet = workspace.GetActivePanel().CurrentItemData();
            QuizQuestion question = questionSet.CurrentQuestion();
            // A loading placeholder is shown straight away while counting runs.
            webView.CoreWebView2.NavigateToString(QuestionFormatter.WrapWithClass(QuestionFormatter.FormatPadded(StringTable.LoadingText(), 24), StringTable.CachedText54()));
            UpdateTitle(question);
            TaskRunner.Run<string>(() =>
            {
                lock (matchCounts)
                {
                    // A full recount runs when the set has changed, when the cache size differs
                    // from the question count (for example after the cache was cleared or a
                    // question was added), or when the current question has no entry.
                    if (!lastDocumentName.Equals(questionSet.Name()) || matchCounts.Count != questionSet.QuestionCount() || !matchCounts.ContainsKey(question))
                    {
                        totalCount = CountAll();
                    }
                    else
                    {
                        // Otherwise only the current question is recounted and the total is
                        // adjusted by the difference. For example, a total of 10 with this
                        // question at 3, which now has 5, becomes 10 - 3 + 5 = 12.
                        totalCount -= matchCounts[question];
                        CountQuestionMatches(question, true);
                        totalCount += matchCounts[question];
                    }
                    lastDocumentName = questionSet.Name();
                    // Questions with matches show their highlighted texts; others show a padded
                    // no-keywords message.
                    if (matchCounts[question] > 0)
                    {
                        return HighlightQuestion(question);
                    }
                    return QuestionFormatter.FormatPadded(StringTable.NoKeywordsText(), 24);
                }
            }, html =>
            {
                webView.CoreWebView2.NavigateToString(QuestionFormatter.WrapWithClass(html, StringTable.CachedText54()));
                countBadge.Text = string.Format(StringTable.KeywordCountFormat(), totalCount);
                UpdateTitle(question);
                isRendering = false;
                // If another request arrived meanwhile, pOnRendered is handed to that render
                // instead of running now, so the callback fires once, after the last render.
                if (refreshPending)
                {
                    refreshPending = false;
                    RefreshView(pOnRendered);
                    return;
                }
                pOnRendered?.Invoke();
            });
        }

        private void UpdateTitle(QuizQuestion pQuestion)
        {
            popupForm.Text = string.Concat(StringTable.KeywordTitlePrefix(), pQuestion.GetPathOrNumber());
        }

        /// <summary>
        /// Passes the current matcher's Highlight to the formatter, so switching to base words also
        /// changes what is highlighted.
        /// </summary>
        private string HighlightQuestion(QuizQuestion pQuestion)
        {
            return QuestionFormatter.GetChangedTexts(pQuestion, new Func<string, string>(wordMatcher.Highlight));
        }

        private int CountAll()
        {
            int total = 0;
            QuestionSet questionSet = workspace.GetActivePanel().CurrentItemData();
            // Clearing first drops entries for questions no longer in the set; every question is
            // then counted and stored.
            matchCounts.Clear();
            foreach (QuizQuestion question in questionSet.Questions())
            {
                total += CountQuestionMatches(question, true);
            }
            return total;
        }

        /// <summary>
        /// Counts matches in the question text, in each option and in the explanation, collecting
        /// each matched word through the callback. With pStore set, the count and words replace the
        /// cached entries. For example, 2 matches in the question, 1 in each of three options and 0
        /// in the explanation give 5.
        /// </summary>
        private int CountQuestionMatches(QuizQuestion pQuestion, bool pStore = true)
        {
            var words = new List<string>();
            int count = 0;
            Action<string> collect = words.Add;
            count += wordMatcher.CountMatches(pQuestion.Question, collect);
            foreach (string option in pQuestion.Options)
            {
                count += wordMatcher.CountMatches(option, collect);
            }
            count += wordMatcher.CountMatches(pQuestion.Explanation, collect);
            if (pStore)
            {
                matchCounts[pQuestion] = count;
                matchedWords[pQuestion] = words;
            }
            return count;
        }

        public override DisplayOptions CreateModel(int pIndex)
        {
            // Uses the cached count when one exists; otherwise it counts without storing, so
            // labelling tiles never adds to the cache that RefreshView checks for completeness.
            QuizQuestion question = workspace.GetActivePanel().CurrentItemData().Questions()[pIndex];
            int count = 0;
            lock (matchCounts)
            {
                if (matchCounts.ContainsKey(question))
                {
                    count = matchCounts[question];
                }
                else
                {
                    count = CountQuestionMatches(question, false);
                }
            }
            // A question with no matches gets default display options.
            if (count == 0)
            {
                return new DisplayOptions();
            }
            // Counts above 999 show the many-count text instead of the number: 1000 shows that
            // text, while 42 shows "42".
            string label = count > 999 ? StringTable.ManyCountText() : count.ToString();
            return new DisplayOptions(true, false, label);
        }

        private void DisposeControls()
        {
            webView.Dispose();
            popupForm.Dispose();
        }

        public static void Open(IWorkspaceView pWorkspace)
        {
            if (pWorkspace.IsSectionVisible(StringTable.KeywordPageKey()))
            {
                pWorkspace.FindSection(StringTable.KeywordPageKey()).InitializeContent();
                return;
            }
            new KeywordPage(pWorkspace);
        }

        private void OnWebViewInitialized(WebView2 pWebView, bool pInitializeSucceeded)
        {
            // Without an initialized CoreWebView2 the panel shows an error and does not register.
            if (!pInitializeSucceeded)
            {
                ControlFactory.ShowMessageDialog(StringTable.WebViewErrorTitle(), StringTable.WebViewErrorMessage(), StringTable.CachedText54(), null, null);
                return;
            }
            Register();
            workspace.SaveChanges();
        }

        private void OnContainerResize(object sender, EventArgs e)
        {
            // Keeps the web view inset by its left offset on both sides and below the header row;
            // a container 800 wide gives 800 - 4 * 2 = 792.
            webView.Width = container.Width - webView.Left * 2;
            webView.Height = container.Height - webView.Top;
        }

        private void OnClosed()
        {
            DisposeControls();
        }

        private void OnArrowClick(object sender, EventArgs e)
        {
            menu.ShowBelow(arrowButton, true);
        }

        private void OnBaseWordsToggled(object sender, EventArgs e)
        {
            // Unchecked uses all words and checked uses only base words. The cache is cleared
            // because counts from the old matcher no longer apply, which sends the next render
            // down the full recount path.
            if (!baseWordsToggle.Checked)
            {
                wordMatcher = WordDictionary.GetInstance().GetAllWords();
            }
            else
            {
                wordMatcher = WordDictionary.GetInstance().GetBaseWords();
            }
            lock (matchCounts)
            {
                matchCounts.Clear();
            }
            workspace.SaveChanges();
        }

        private bool RemoveWords(string pText)
        {
            // Words are lowercased before removal, while AddWords keeps the case entered; blank
            // input returns false and changes nothing.
            pText = pText.Trim().ToLower().Replace(StringTable.CachedText71(), StringTable.CachedText54());
            if (pText.Length == 0)
            {
                return false;
            }
            // Splits on the word separator and a second separator, dropping empty pieces so that
            // repeated separators produce no empty words.
            WordDictionary.GetInstance().RemoveWords(pText.Split(new string[] { StringTable.WordSeparator(), StringTable.CachedText148() }, StringSplitOptions.RemoveEmptyEntries));
            // The cache is cleared because the removed words no longer count.
            lock (matchCounts)
            {
                matchCounts.Clear();
            }
            workspace.SaveChanges();
            return true;
        }

        private bool AddWords(string pText)
        {
            pText = pText.Trim().Replace(StringTable.CachedText71(), StringTable.CachedText54());
            if (pText.Length == 0)
            {
                return false;
            }
            // Splits the same way as RemoveWords.
            WordDictionary.GetInstance().AddWords(pText.Split(new string[] { StringTable.WordSeparator(), StringTable.CachedText148() }, StringSplitOptions.RemoveEmptyEntries));
            // Adding words changes the match counts, so the cache is cleared. RemoveWords also
            // clears it.
            lock (matchCounts)
            {
                matchCounts.Clear();
            }
            workspace.SaveChanges();
            return true;
        }
    }
}
