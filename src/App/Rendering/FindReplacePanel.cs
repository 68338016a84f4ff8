/*
 * Finds and replaces text in the question, options and explanation of every item in the current
 * deck. Editing the find box or mode rebuilds searchPattern and empties the per-item count cache.
 * A refresh shows a loading page, then ComputeMatches produces the counts and the current item's
 * highlighted HTML, and ShowResult displays it with the deck total. matchCounts and totalMatches
 * are read and written under countLock, and GetItemInfo serves list badges from the same cache.
 * Replace actions rewrite item text in place, then clear the cache and refresh the item list.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Microsoft.Web.WebView2.WinForms;

namespace App.Rendering {
  class FindReplacePanel : g.ViewBase {
    private const int margin = 4;

    private d.IAppContext dataStore;
    private Panel rootPanel;
    private Label statusLabel;
    private WebView2 webView;
    private string lastSessionId;
    private int totalMatches;
    private bool isRendering;
    private bool refreshPending;
    /// <summary>
    /// Maps each item to its match count. ComputeMatches treats it as complete only when it holds
    /// one entry per deck item for the deck named in lastSessionId.
    /// </summary>
    private Dictionary<d.PageItem, int> matchCounts;
    private readonly object countLock = new object();
    private b.TextField findBox;
    private b.TextField replaceBox;
    private b.ComboField modeSelector;
    private Button findButton;
    private Button replaceButton;
    private Button replaceAllButton;
    private Regex searchPattern;

    public FindReplacePanel(d.IAppContext context) : base() {
      lastSessionId = a.Labels.Empty();
      matchCounts = new Dictionary<d.PageItem, int>();
      dataStore = context;
      BuildLayout();
    }

    private void BuildLayout() {
      rootPanel = new Panel();

      int fieldWidth = 200;
      int fieldHeight = 64;

      findBox = b.Fields.CreateText(a.Labels.Find(), fieldWidth, fieldHeight, 4);
      findBox.SetExpanded(false);
      findBox.Left = margin;
      rootPanel.Controls.Add(findBox);

      modeSelector = b.Fields.CreateCombo(a.Labels.Mode(), fieldWidth, fieldHeight, 4);
      modeSelector.SetExpanded(false);
      modeSelector.Left = findBox.Right + margin;
      rootPanel.Controls.Add(modeSelector);

      ComboBox.ObjectCollection items = modeSelector.Combo().Items;
      items.AddRange(new string[] { a.Labels.PlainText(), a.Labels.RegularExpression() });
      modeSelector.Combo().SelectedIndex = 0;

      replaceBox = b.Fields.CreateText(a.Labels.Replace(), fieldWidth, fieldHeight, 4);
      replaceBox.SetExpanded(false);
      replaceBox.Left = margin;
      replaceBox.Top = findBox.Bottom + margin;
      rootPanel.Controls.Add(replaceBox);

      int buttonWidth = 120;
      int buttonHeight = 32;

      findButton = d.UiFactory.CreateButton(a.Labels.Find(), buttonWidth, buttonHeight, margin, replaceBox.Bottom + margin, d.Palette.Info, ContentEditor.Properties.Resources.find);
      rootPanel.Controls.Add(findButton);

      replaceButton = d.UiFactory.CreateButton(a.Labels.Replace(), buttonWidth, buttonHeight, margin + findButton.Right, replaceBox.Bottom + margin, d.Palette.Warning, ContentEditor.Properties.Resources.replace);
      rootPanel.Controls.Add(replaceButton);

      replaceAllButton = d.UiFactory.CreateButton(a.Labels.ReplaceAll(), buttonWidth, buttonHeight, margin + replaceButton.Right, replaceBox.Bottom + margin, d.Palette.Danger, ContentEditor.Properties.Resources.replace_all);
      rootPanel.Controls.Add(replaceAllButton);

      statusLabel = d.UiFactory.CreateLabel(a.Labels.StatusPlaceholder(), d.Palette.Text, null);
      statusLabel.Left = margin;
      statusLabel.Top = findButton.Bottom + margin;
      statusLabel.Text = a.Labels.MatchesLabel();
      statusLabel.Padding = new Padding(8);
      statusLabel.AutoSize = true;
      rootPanel.Controls.Add(statusLabel);

      webView = d.UiFactory.CreateWebView(OnWebViewReady);
      webView.Left = margin;
      webView.Top = statusLabel.Bottom;
      rootPanel.Controls.Add(webView);

      SetContent(rootPanel);
      rootPanel.Resize += OnLayoutResized;
      browserSize();
      OnClosed(Clear);
      findBox.Input().TextChanged += OnFindTextChanged;
      findButton.Click += OnFindClicked;
      modeSelector.Combo().SelectedIndexChanged += OnModeChanged;
      replaceButton.Click += OnReplaceClicked;
      replaceAllButton.Click += OnReplaceAllClicked;
    }

    private void RegexClear() {
      lock (countLock) {
        matchCounts.Clear();
        totalMatches = 0;
      }
    }

    /// <summary>
    /// An empty or whitespace pattern sets searchPattern to null, so counting returns zero,
    /// highlighting returns text unchanged and replacing does nothing. Mode 0 searches the literal
    /// text. Mode 1 compiles a regular expression after swapping PatternToken, and falls back to
    /// the literal search if it fails to parse. Both ignore case.
    /// </summary>
    private void RegexInit() {
      string pattern = findBox.GetValue();
      int mode = modeSelector.Combo().SelectedIndex;
      if (string.IsNullOrWhiteSpace(pattern)) {
        searchPattern = null;
        return;
      }
      if (mode == 0) {
        searchPattern = new Regex(Regex.Escape(pattern), RegexOptions.IgnoreCase);
        return;
      }
      try {
        searchPattern = new Regex(pattern.Replace(a.Labels.PatternToken(), a.Labels.PatternReplacement()), RegexOptions.IgnoreCase);
      } catch {
        searchPattern = new Regex(Regex.Escape(pattern), RegexOptions.IgnoreCase);
      }
    }

    private void PageInit() {
      dataStore.AddItemListener(RequestUpdate, a.Labels.FindReplacePaneKey());
      dataStore.AddDeckListener(RequestUpdate, a.Labels.FindReplacePaneKey());
      dataStore.RegisterPane(a.Labels.FindReplacePaneKey(), this);
    }

    public override void Refresh() {
      RefreshWithCallback(null);
    }

    /// <summary>
    /// While a render is in flight, further requests only set refreshPending. Any number of them
    /// collapse into one rerun started from ShowResult, which reuses this call's callback.
    /// </summary>
    public void RefreshWithCallback(Action callback) {
      if (isRendering) {
        refreshPending = true;
        return;
      }
      isRendering = true;
      d.PageDeck deck = dataStore.GetWorkspace().GetDeck();
      d.PageItem item = deck.GetCurrentItem();
      webView.CoreWebView2.NavigateToString(d.TextUtil.Page(d.TextUtil.Message(a.Labels.Loading(), 24), a.Labels.Empty()));
      Title(item);
      c.Background.Run<string>(() => ComputeMatches(deck, item), html => ShowResult(html, item, callback));
    }

    private string ComputeMatches(d.PageDeck deck, d.PageItem item) {
      int itemCount;
      lock (countLock) {
        // A full recount runs when the deck name changed, the cache size differs from the deck's
        // item count, or the current item is missing. Otherwise only the current item is
        // recounted. Example: a total of 10, with the item previously 3 and now 5, gives 10 - 3 +
        // 5 = 12.
        if (!lastSessionId.Equals(deck.GetName()) || matchCounts.Count != deck.Count() || !matchCounts.ContainsKey(item)) {
          totalMatches = CountAll();
        } else {
          totalMatches -= matchCounts[item];
          CountMatches(item, true);
          totalMatches += matchCounts[item];
        }
        lastSessionId = deck.GetName();
        // Captured inside the lock; the render below then works from the item itself.
        itemCount = matchCounts[item];
      }
      if (itemCount > 0) {
        return RenderItem(item);
      }
      return d.TextUtil.Message(a.Labels.NoMatches(), 24);
    }

    /// <summary>
    /// isRendering is cleared before the pending check so the rerun isn't itself deferred. The
    /// callback runs only once no refresh is queued.
    /// </summary>
    private void ShowResult(string html, d.PageItem item, Action callback) {
      webView.CoreWebView2.NavigateToString(d.TextUtil.Page(html, a.Labels.Empty()));
      statusLabel.Text = string.Format(a.Labels.TotalFormat(), totalMatches);
      Title(item);
      isRendering = false;
      if (refreshPending) {
        refreshPending = false;
        RefreshWithCallback(callback);
        return;
      }
      callback?.Invoke();
    }

    private void Title(d.PageItem item) {
      super_text.Text = a.Labels.FindReplaceTitle() + item.GetNumber();
    }

    private string RenderItem(d.PageItem item) {
      return d.TextUtil.Render(item, HighlightMatches);
    }

    /// <summary>
    /// Clears the cache first so it ends up holding exactly the deck's current items.
    /// </summary>
    private int CountAll() {
      int count = 0;
      d.PageDeck deck = dataStore.GetWorkspace().GetDeck();
      matchCounts.Clear();
      foreach (d.PageItem item in deck.GetItems()) {
        count += CountMatches(item, true);
      }
      return count;
    }

    /// <summary>
    /// Sums matches across the question, each option and the explanation. GetItemInfo passes store
    /// false, so items counted only for a badge don't enter the cache and make it look complete to
    /// ComputeMatches.
    /// </summary>
    private int CountMatches(d.PageItem item, bool store = true) {
      int count = 0;
      count += CountMatches(item.Question);
      foreach (string option in item.Options) {
        count += CountMatches(option);
      }
      count += CountMatches(item.Explanation);
      if (store) {
        matchCounts[item] = count;
      }
      return count;
    }

    private int CountMatches(string text) {
      if (searchPattern == null) {
        return 0;
      }
      return searchPattern.Matches(text).Count;
    }

    private void ReplaceAll(d.PageDeck deck) {
      foreach (d.PageItem item in deck.GetItems()) {
        ReplaceQuestion(item);
      }
    }

    /// <summary>
    /// Rewrites each field in place. Options are replaced by index, so the list keeps its order and
    /// length.
    /// </summary>
    private void ReplaceQuestion(d.PageItem item) {
      if (searchPattern == null) {
        return;
      }
      item.Question = ReplaceText(item.Question);
      for (int i = 0; i < item.Options.Count; i++) {
        item.Options[i] = ReplaceText(item.Options[i]);
      }
      item.Explanation = ReplaceText(item.Explanation);
    }

    private string ReplaceText(string text) {
      string replacement = replaceBox.GetValue();
      int mode = modeSelector.Combo().SelectedIndex;
      // Because a MatchEvaluator is used, its result is inserted literally. Group substitution
      // happens only through ExpandGroupTokens.
      return searchPattern.Replace(text, match => ExpandGroupTokens(match, replacement, mode));
    }

    /// <summary>
    /// In regex mode, each group index i, including 0 for the whole match, has its formatted token
    /// replaced with that group's text. A pattern with two groups checks indexes 0 to 2. In plain
    /// mode the replacement is returned as typed.
    /// </summary>
    private static string ExpandGroupTokens(Match match, string replacement, int mode) {
      string result = replacement;
      if (mode == 1) {
        for (int i = 0, count = match.Groups.Count; i < count; i++) {
          result = result.Replace(string.Format(a.Labels.GroupTokenFormat(), i), match.Groups[i].Value);
        }
      }
      return result;
    }

    /// <summary>
    /// Uses the cached count when present, otherwise counts without storing. Zero yields default
    /// metadata. Counts above 999 show the Overflow label, so 1000 does and 999 shows "999".
    /// </summary>
    public override d.ItemMetadata GetItemInfo(int index) {
      d.PageItem item = dataStore.GetWorkspace().GetDeck().GetItems()[index];
      int count = 0;
      lock (countLock) {
        if (matchCounts.ContainsKey(item)) {
          count = matchCounts[item];
        } else {
          count = CountMatches(item, false);
        }
      }
      if (count == 0) {
        return new d.ItemMetadata();
      }
      string text = count > 999 ? a.Labels.Overflow() : count.ToString();
      return new d.ItemMetadata(true, false, text);
    }

    private void Clear() {
      webView.Dispose();
      super_text.Dispose();
    }

    public static void Show(d.IAppContext context) {
      if (context.HasPane(a.Labels.FindReplacePaneKey())) {
        context.GetPane(a.Labels.FindReplacePaneKey()).Refresh();
        return;
      }
      new FindReplacePanel(context);
    }

    private string HighlightMatches(string text) {
      if (searchPattern == null) {
        return text;
      }
      return searchPattern.Replace(text, match => d.TextUtil.Highlight(match.Value));
    }

    /// <summary>
    /// Refresh navigates the web view, so listeners and the pane are registered only once it is
    /// ready.
    /// </summary>
    private void OnWebViewReady(WebView2 view, bool ready) {
      if (!ready) {
        d.UiFactory.ShowMessage(a.Labels.WebViewErrorTitle(), a.Labels.WebViewErrorMessage(), a.Labels.Empty(), null, null);
        return;
      }
      PageInit();
      RegexClear();
      Title(dataStore.GetWorkspace().GetCurrentItem());
    }

    /// <summary>
    /// width leaves margin on both sides. The find box shrinks so the mode selector keeps its width
    /// at the right, and the web view takes the remaining height below the status label.
    /// </summary>
    private void OnLayoutResized(object sender, EventArgs e) {
      int width = rootPanel.Width - webView.Left * 2;
      int height = rootPanel.Height - webView.Top;
      findBox.Width = width - modeSelector.Width - margin;
      modeSelector.Left = findBox.Right + margin;
      replaceBox.Width = width;
      webView.Width = width;
      webView.Height = height;
    }

    /// <summary>
    /// Typing only rebuilds the pattern and empties the cache. The item list is refreshed when Find
    /// is clicked.
    /// </summary>
    private void OnFindTextChanged(object sender, EventArgs e) {
      RegexInit();
      RegexClear();
    }

    private void OnFindClicked(object sender, EventArgs e) {
      RegexClear();
      dataStore.RefreshItemList();
    }

    private void OnModeChanged(object sender, EventArgs e) {
      RegexInit();
      RegexClear();
    }

    /// <summary>
    /// Replaces in the current item only. The whole cache is cleared because the total changes too.
    /// </summary>
    private void OnReplaceClicked(object sender, EventArgs e) {
      ReplaceQuestion(dataStore.GetWorkspace().GetCurrentItem());
      RegexClear();
      dataStore.RefreshItemList();
    }

    private void OnReplaceAllClicked(object sender, EventArgs e) {
      ReplaceAll(dataStore.GetWorkspace().GetDeck());
      RegexClear();
      dataStore.RefreshItemList();
    }
  }
}
