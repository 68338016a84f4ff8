/*
 * Shows findings for the entries of the current session. Each entry gets an EntryStats built
 * against a catalog and cached in summaryCache, and totalCount holds the sum of findings. Refresh
 * shows a loading page, ComputeSummary recounts all entries or only the current one and renders
 * its findings, and ApplySummary displays the HTML and total. A refresh requested mid-render
 * becomes a single RequestUpdate afterwards. GetItemInfo supplies per-entry badges from the cache.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using App.Shapes;
using Microsoft.Web.WebView2.WinForms;

namespace App.Rendering {
  class SummaryPanel : g.ViewBase {
    private d.IEditorHost dataStore;
    private Panel rootPanel;
    private Label summaryLabel;
    private WebView2 webView;
    private string lastSessionId;
    private int totalCount;
    private bool isRendering;
    private bool refreshPending;
    private Dictionary<d.IEntry, d.EntryStats> summaryCache;

    public SummaryPanel(d.IEditorHost host) : base() {
      lastSessionId = a.Labels.Empty();
      summaryCache = new Dictionary<d.IEntry, d.EntryStats>();
      dataStore = host;
      BuildLayout();
    }

    private void BuildLayout() {
      rootPanel = new Panel();
      int margin = 4;

      summaryLabel = d.UiFactory.CreateLabel(a.Labels.StatusPlaceholder(), d.Palette.Text, null);
      summaryLabel.Left = margin;
      summaryLabel.Padding = new Padding(8);
      summaryLabel.AutoSize = true;

      rootPanel.Controls.Add(summaryLabel);

      webView = d.UiFactory.CreateWebView(OnWebViewReady);
      webView.Left = margin;
      webView.Top = summaryLabel.Bottom;
      rootPanel.Controls.Add(webView);

      SetContent(rootPanel);
      rootPanel.Resize += OnResized;
      browserSize();

      OnClosed(Clear);
    }

    private void PageInit() {
      dataStore.AddItemListener(RequestUpdate, a.Labels.SummaryPaneKey());
      dataStore.RegisterPane(a.Labels.SummaryPaneKey(), this);
    }

    public override void Refresh() {
      if (isRendering) {
        refreshPending = true;
        return;
      }
      isRendering = true;
      EntrySet entries = dataStore.GetSession().GetEntrySet();
      d.IEntry entry = entries.GetCurrentEntry();
      webView.CoreWebView2.NavigateToString(d.TextUtil.Page(d.TextUtil.Message(a.Labels.Loading(), 24), a.Labels.Empty()));
      Title(entry);
      c.Background.Run<string>(() => ComputeSummary(entries, entry), html => ApplySummary(html, entry));
    }

    private string ComputeSummary(EntrySet entries, d.IEntry entry) {
      // A full recount runs when the session id changed, the cache size differs from the entry
      // count, or the current entry is uncached. Otherwise the entry's old findings count is
      // swapped for the new one, e.g. 20 - 4 + 1 = 17.
      if (!lastSessionId.Equals(entries.GetSessionId()) || summaryCache.Count != entries.Count() || !summaryCache.ContainsKey(entry)) {
        totalCount = CountAll();
      } else {
        totalCount -= summaryCache[entry].GetFindings().Count;
        GetStats(entry, true);
        totalCount += summaryCache[entry].GetFindings().Count;
      }
      lastSessionId = entries.GetSessionId();
      if (summaryCache[entry].GetFindings().Count > 0) {
        return d.TextUtil.Render(summaryCache[entry].GetFindings());
      }
      return d.TextUtil.Message(a.Labels.NoSummary(), 24);
    }

    private void ApplySummary(string html, d.IEntry entry) {
      webView.CoreWebView2.NavigateToString(d.TextUtil.Page(html, a.Labels.Empty()));
      summaryLabel.Text = string.Format(a.Labels.TotalFormat(), totalCount);
      Title(entry);
      isRendering = false;
      // The queued refresh goes back through RequestUpdate rather than calling Refresh directly.
      if (refreshPending) {
        refreshPending = false;
        RequestUpdate();
      }
    }

    private void Title(d.IEntry entry) {
      super_text.Text = a.Labels.SummaryTitle() + entry.GetName();
    }

    private int CountAll() {
      int count = 0;
      EntrySet entries = dataStore.GetSession().GetEntrySet();
      lock (summaryCache) {
        summaryCache.Clear();
      }
      foreach (d.IEntry entry in entries.Entries) {
        count += GetStats(entry, true).GetFindings().Count;
      }
      return count;
    }

    /// <summary>
    /// GetCatalog(false) is used only for a mixed entry whose info isn't objective. Every other
    /// entry, mixed or not, uses GetCatalog(true). With store false, the stats are returned without
    /// entering the cache.
    /// </summary>
    private d.EntryStats GetStats(d.IEntry entry, bool store = true) {
      Catalog catalog = dataStore.GetCatalog(true);
      if (entry.IsMixed() && !entry.GetInfo().IsObjective) {
        catalog = dataStore.GetCatalog(false);
      }
      d.EntryStats stats = new d.EntryStats(entry, catalog);
      if (store) {
        lock (summaryCache) {
          summaryCache[entry] = stats;
        }
      }
      return stats;
    }

    /// <summary>
    /// Cached stats are looked up under the lock. Uncached entries are computed without storing, so
    /// they don't affect ComputeSummary's completeness check. More than 999 findings show the
    /// Overflow label.
    /// </summary>
    public override d.ItemMetadata GetItemInfo(int index) {
      d.IEntry entry = dataStore.GetSession().GetEntrySet().Entries[index];
      d.EntryStats stats;
      bool cached;
      lock (summaryCache) {
        cached = summaryCache.TryGetValue(entry, out stats);
      }
      if (!cached) {
        stats = GetStats(entry, false);
      }
      if (stats.GetFindings().Count == 0) {
        return new d.ItemMetadata();
      }
      string text = stats.GetFindings().Count > 999 ? a.Labels.Overflow() : stats.GetFindings().Count.ToString();
      return new d.ItemMetadata(true, false, text);
    }

    private void Clear() {
      webView.Dispose();
      super_text.Dispose();
    }

    public static void Show(d.IEditorHost host) {
      if (host.HasPane(a.Labels.SummaryPaneKey())) {
        host.GetPane(a.Labels.SummaryPaneKey()).Refresh();
        return;
      }
      new SummaryPanel(host);
    }

    private void OnWebViewReady(WebView2 view, bool ready) {
      if (!ready) {
        d.UiFactory.ShowMessage(a.Labels.WebViewErrorTitle(), a.Labels.WebViewErrorMessage(), a.Labels.Empty(), null, null);
        return;
      }
      // Refresh navigates the web view, so registration waits until it is ready. RefreshItems
      // follows.
      PageInit();
      dataStore.RefreshItems();
    }

    private void OnResized(object sender, EventArgs e) {
      webView.Width = rootPanel.Width - webView.Left * 2;
      webView.Height = rootPanel.Height - webView.Top;
    }
  }
}
