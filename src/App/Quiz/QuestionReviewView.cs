/*
 * Counts the words on each page of the deck through the active AppSettings filter, shows the
 * selected page as HTML in a WebView2, and shows the deck total in a label. Counts and the matched
 * words are cached per page in wordCounts and wordLists under cacheLock. This is needed because
 * counting runs in the first delegate given to AsyncRunner.ckz, while jah and the toolbar handlers
 * also read the caches. A refresh that arrives during another refresh sets a flag, and one more
 * refresh runs when the current one finishes. Changing the filter or saving either word list
 * clears wordCounts and asks the context to refresh. The view registers with the context only
 * after the WebView2 reports that it is ready.
 */
using a;
using b;
using c;
using d;
using App.Shapes;
using g;
using Microsoft.Web.WebView2.WinForms;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace App.Quiz
{
    internal class QuestionReviewView : ViewBase
    {
        /// <summary>
        /// If the context already has a view under Labels.nfs(), that view is refreshed. Otherwise
        /// a new one is built, and it registers itself once its WebView2 is ready.
        /// </summary>
        public static void OpenOrCreate(IAppContext editor)
        {
            if (editor.__n52971bcba71a75792dbd36ac(Labels.nfs()))
                editor.__n21c067dc6baf8054608a6d16(Labels.nfs()).__n52971bcba71a75792dbd36ac();
            else
                new QuestionReviewView(editor);
        }
        public QuestionReviewView(IAppContext editor)
        {
            // lastDeck starts as Labels.kch(), and the first refresh compares deck.fcv() against
            // it.
            this.lastDeck = Labels.kch();
            this.wordCounts = new Dictionary<PageItem, int>();
            this.wordLists = new Dictionary<PageItem, List<string>>();
            context = editor;
            InitializeView();
        }

        /// <summary>
        /// Lays out the controls from left to right with a 4-pixel gap: search box, count label,
        /// caption label and case toggle. The web view goes below the count label. The filter
        /// starts as fkz().
        /// </summary>
        void InitializeView()
        {
            this.panel = new Panel();
            int l = 4;

            this.searchBox = UiFactory.jqa(0, 0);
            this.searchBox.Left = l;

            this.panel.Controls.Add(this.searchBox);

            this.countLabel = UiFactory.jpw(Labels.nee(), Palette.ibw, null);
            this.countLabel.Left = this.searchBox.Right + l;
            this.countLabel.Padding = new Padding(8);
            this.countLabel.AutoSize = true;
            this.panel.Controls.Add(this.countLabel);

            System.Windows.Forms.Label label_template = UiFactory.jpw(Labels.nfk(), 0, this.countLabel.Right + l, 0, 0, null);
            this.panel.Controls.Add(label_template);
            this.caseToggle = UiFactory.jqb(64, 32);
            this.caseToggle.Left = label_template.Right;
            this.caseToggle.Checked = false;
            this.panel.Controls.Add(this.caseToggle);

            this.filter = AppSettings.fli().fkz();
            this.webView = UiFactory.jpw(this.OnWebViewReady);
            this.webView.Left = l;
            this.webView.Top = this.countLabel.Bottom;
            this.panel.Controls.Add(this.webView);

            this.gtf(this.panel);
            this.panel.Resize += this.OnPanelResize;
            this.gth();
            this.gtc(this.OnClosed);

            this.toolbar = new Toolbar();
            this.toolbar.itn(Labels.nfl(), ContentEditor.Properties.Resources.add, this.AddPageWords, Keys.None);
            this.toolbar.itn(Labels.nfm(), ContentEditor.Properties.Resources.delete, this.EditSecondaryList, Keys.None);

            this.searchBox.Click += this.OnSearchClick;
            this.caseToggle.Click += this.OnFilterToggled;
        }

        /// <summary>
        /// If fle() is false, shows a message and stops. Otherwise it joins fld() with Labels.mch()
        /// into the text of the edit dialog, whose result goes to SaveSecondaryList.
        /// </summary>
        void EditSecondaryList()
        {
            AppSettings template_manager = AppSettings.fli();
            if (!template_manager.fle())
            {
                UiFactory.jpw(Labels.nfn(), Labels.nfm(), Labels.kch(), null);
                return;
            }
            String[] tmp = new List<String>(template_manager.fld()).ToArray();
            String definition = String.Join(Labels.mch(), tmp);

            UiFactory.jpw(Labels.nfm(), Labels.nfo(), definition, Labels.nfp(), this.SaveSecondaryList);
            return;
        }

        /// <summary>
        /// Reads the cached word list for the page returned by fdj() and stops silently if that
        /// page has not been counted yet.
        /// </summary>
        void AddPageWords()
        {
            PageItem question = this.context.__n5b09f1760f9afd982528ff0e().ezu().fdj();

            List<String> tmp;
            lock (this.cacheLock)
            {
                if (!this.wordLists.ContainsKey(question))
                    return;
                tmp = this.wordLists[question];
            }

            // No New Characters
            HashSet<string> char_set = new HashSet<string>(tmp.Select(_ => _.ToLower()));
            if (char_set.Count == 0)
            {
                UiFactory.jpw(Labels.nfq(), Labels.nfl(), Labels.kch(), null);
                return;
            }

            String definition = String.Join(Labels.mch(), char_set);

            UiFactory.jpw(Labels.nfl(), Labels.nfr(), definition, Labels.kzs(), this.SavePrimaryList);
        }

        void RegisterHandlers()
        {
            this.context.__n52971bcba71a75792dbd36ac(this.gtc, Labels.nfs());
            this.context.__n21c067dc6baf8054608a6d16(this.gtc, Labels.nfs());
            this.context.__n52971bcba71a75792dbd36ac(Labels.nfs(), this);
        }

        #region Group: Event Handlers

        public override void __n52971bcba71a75792dbd36ac()
        {
            this.__n52971bcba71a75792dbd36ac(null);
        }

        /// <summary>
        /// If a refresh is already running, this one only sets refreshQueued. A loading page is
        /// shown at once, before the count finishes.
        /// </summary>
        public void __n52971bcba71a75792dbd36ac(Action callback)
        {
            if (this.isRefreshing)
            {
                this.refreshQueued = true;
                return;
            }
            this.isRefreshing = true;
            PageDeck deck = this.context.__n5b09f1760f9afd982528ff0e().ezu();
            PageItem question = deck.fdj();

            wvr_preview_loading:
            this.webView.CoreWebView2.NavigateToString(TextUtil.gkx(TextUtil.gkx(Labels.nej(), 24), Labels.kch()));
            this.ShowPageStatus(question);

            AsyncRunner.ckz(() => {
                lock (this.cacheLock)
                {
                // Recounts the whole deck when deck.fcv() has changed, when the number of cached
                // pages differs from fcx(), or when this page has no entry. Otherwise only this
                // page is recounted: with a total of 120 and a page going from 10 to 14 words, the
                // total becomes 124.
                if (!this.lastDeck.Equals(deck.fcv()) || this.wordCounts.Count != deck.fcx() || !this.wordCounts.ContainsKey(question))
                    this.totalWords = this.CountAll();
                else
                {
                    this.totalWords -= this.wordCounts[question];
                    this.CountWords(question, true);
                    this.totalWords += this.wordCounts[question];
                }
                this.lastDeck = deck.fcv();

                // A page with no counted words gets the Labels.ngf() text instead of its rendered
                // HTML.
                if (this.wordCounts[question] > 0)
                    return this.BuildHtml(question);

                return TextUtil.gkx(Labels.ngf(), 24);
                }
            }, (html) => {
                this.webView.CoreWebView2.NavigateToString(TextUtil.gkx(html, Labels.kch()));
                this.countLabel.Text = String.Format(Labels.ngg(), this.totalWords);
                this.ShowPageStatus(question);

                // isRefreshing is cleared before the queued check so the follow-up call gets past
                // the guard. The callback is handed to that call and runs only at the end of the
                // chain.
                this.isRefreshing = false;
                if (this.refreshQueued)
                {
                    this.refreshQueued = false;
                    this.__n52971bcba71a75792dbd36ac(callback);
                }
                else
                {
                    callback?.Invoke();
                }
            });
        }

        #endregion

        #region Group: Methods

        void ShowPageStatus(PageItem question)
        {
            this.statusLabel.Text = Labels.nft() + question.fbq();
        }

        String BuildHtml(PageItem question)
        {
            return TextUtil.gkx(question, this.filter.fkr);
        }

        int CountAll()
        {
            // Clears wordCounts first, so pages no longer in the deck drop out of the cache.
            int total_char_count = 0;
            PageDeck editing_question_paper = this.context.__n5b09f1760f9afd982528ff0e().ezu();
            this.wordCounts.Clear();
            foreach (PageItem question in editing_question_paper.fcw())
                total_char_count += this.CountWords(question, true);

            return total_char_count;
        }

        /// <summary>
        /// Each text is passed to filter.fkr with an action that collects the keys it reports. The
        /// counts from the question, each option and the explanation are added together. jah passes
        /// false so that reading metadata does not write to the caches.
        /// </summary>
        int CountWords(PageItem question, bool update_cache = true)
        {
            List<string> added_keys = new List<string>();
            int count = 0;
            Action<string> nt = key => added_keys.Add(key);
            count += filter.fkr(question.Question, nt);
            foreach (String option in question.Options)
            {
                count += filter.fkr(option, nt);
            }
            count += filter.fkr(question.Explanation, nt);
            if (update_cache)
            {
                this.wordCounts[question] = count;
                this.wordLists[question] = added_keys;
            }
            return count;
        }

        /// <summary>
        /// Uses the cached count if there is one and counts without caching if not. A count of zero
        /// gives a default ItemMetadata, and counts above 999 show Labels.nel() instead of the
        /// number, so 1500 does not appear as digits.
        /// </summary>
        public override ItemMetadata jah(int index)
        {
            PageItem question = context.__n5b09f1760f9afd982528ff0e().ezu().fcw()[index];
            int total_count = 0;
            lock (this.cacheLock)
            {
            if (this.wordCounts.ContainsKey(question))
            {
                total_count = this.wordCounts[question];
            }
            else
            {
                total_count = this.CountWords(question, false);
            }
            }
            if (total_count == 0)
                return new ItemMetadata();

            String display_tag = total_count > 999 ? Labels.nel() : total_count.ToString();
            return new ItemMetadata(true, false, display_tag);
        }

        private void DisposeView()
        {
            this.webView.Dispose();
            this.statusLabel.Dispose();
        }

        /// <summary>
        /// If the WebView2 fails to load, a message is shown and the view never registers with the
        /// context. On success it registers and then triggers a refresh.
        /// </summary>
        private void OnWebViewReady(WebView2 txtPreview, bool is_ready)
        {
            if (!is_ready)
            {
                UiFactory.jpw(Labels.nda(), Labels.kgv(), Labels.kch(), null);
                return;
            }
            this.RegisterHandlers();
            this.context.__n16de91ec16b843f75f48de99();
        }

        private void OnPanelResize(object sender, System.EventArgs e)
        {
            // The web view keeps a margin equal to its Left on both sides, so an 800-pixel panel
            // gives a 792-pixel view.
            this.webView.Width = this.panel.Width - this.webView.Left * 2;
            this.webView.Height = this.panel.Height - this.webView.Top;
        }

        private void OnClosed()
        {
            this.DisposeView();
        }

        private void OnSearchClick(object sender, EventArgs e)
        {
            this.toolbar.itn(this.searchBox, true);
        }

        /// <summary>
        /// Unchecked selects the fkz() filter and checked selects fla(). Clearing wordCounts makes
        /// its count differ from the page count, which forces a full recount on the next refresh.
        /// </summary>
        void OnFilterToggled(object _, EventArgs __)
        {
            if (!this.caseToggle.Checked)
                filter = AppSettings.fli().fkz();
            else
                filter = AppSettings.fli().fla();
            lock (this.cacheLock)
                this.wordCounts.Clear();
            this.context.__n16de91ec16b843f75f48de99();
        }

        /// <summary>
        /// Trims and lowercases the text, removes Labels.kcy(), then splits on Labels.mch() or
        /// Labels.kfx() and drops empty parts. Text that is empty after this is rejected by
        /// returning false.
        /// </summary>
        bool SaveSecondaryList(string _)
        {
            _ = _.Trim().ToLower().Replace(Labels.kcy(), Labels.kch());
            if (_.Length == 0)
            {
                return false;
            }
            AppSettings.fli().fla(_.Split(new String[] { Labels.mch(), Labels.kfx() }, StringSplitOptions.RemoveEmptyEntries));
            lock (this.cacheLock)
                this.wordCounts.Clear();
            context.__n16de91ec16b843f75f48de99();
            return true;
        }

        /// <summary>
        /// Cleans the text like SaveSecondaryList but keeps its case, then stores it with fkz().
        /// </summary>
        bool SavePrimaryList(String _)
        {
            _ = _.Trim().Replace(Labels.kcy(), Labels.kch());
            if (_.Length == 0)
            {
                return false;
            }
            AppSettings.fli().fkz(_.Split(new String[] { Labels.mch(), Labels.kfx() }, StringSplitOptions.RemoveEmptyEntries));
            lock (this.cacheLock)
                this.wordCounts.Clear();
            context.__n16de91ec16b843f75f48de99();
            return true;
        }

        #endregion

        #region Group: Fields

        readonly IAppContext context;
        Panel panel;
        Label countLabel;
        WebView2 webView;
        Control searchBox;
        CheckBox caseToggle;
        Toolbar toolbar;

        private AppSettings filter;

        /// <summary>
        /// The deck.fcv() value seen at the last count, used to decide whether a full recount is
        /// needed.
        /// </summary>
        String lastDeck;
        int totalWords;
        bool isRefreshing;
        bool refreshQueued;

        readonly Dictionary<PageItem, int> wordCounts;
        readonly Dictionary<PageItem, List<String>> wordLists;
        /// <summary>
        /// Guards wordCounts, wordLists and totalWords between the counting delegate and the
        /// UI-side readers.
        /// </summary>
        readonly object cacheLock = new object();

        #endregion
    }
}
