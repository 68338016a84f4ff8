/*
 * Hosts a chat pane for one editor entry. The constructor seeds a chat session with a prompt for
 * the entry and lays out a web view transcript, an input box and a send button. For entries that
 * aren't exam-only it also adds a selector of the deck's item numbers. Sending a message appends
 * it to the page, adds it to the session and disables input until NoteReply or NoteError
 * re-enables it. Picking an item rebuilds the session context from the entry and that item, clears
 * the transcript and shows the item text.
 */
using System;
using System.Drawing;
using System.Net;
using System.Windows.Forms;
using App.Controls;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.WinForms;

namespace App.Rendering {
  class ChatPanel : g.ViewBase {
    private d.IEditorHost dataStore;
    private Panel rootPanel;
    private WebView2 webView;
    private TextBox inputBox;
    private Button sendButton;
    private ComboBox itemSelector;
    private d.ChatSession chatSession;
    private bool isWebViewReady;
    private d.IEntry currentItem;
    private string hostFolder = a.Labels.Empty();

    /// <summary>
    /// Order matters here. currentItem and hostFolder must be set before ChatBox, which checks
    /// IsExamOnly and whose web view callback maps hostFolder. SetItem must run after ChatBox
    /// because it fills itemSelector.
    /// </summary>
    public ChatPanel(d.IEditorHost host, d.IEntry entry) : base() {
      dataStore = host;
      hostFolder = d.ResourceFolders.WebAssets;
      chatSession = new d.ChatSession(PromptBuilder.Build(entry));
      chatSession.OnReply(NoteReply);
      chatSession.OnError(NoteError);
      currentItem = entry;
      ChatBox();
      SetItem(entry);
    }

    private void NoteError(string error) {
      SetInputEnabled(true);
      d.ErrorLog.Write(a.Labels.ChatErrorLog(), error, null);
    }

    private void NoteReply(string message) {
      SetInputEnabled(true);
      NoteSend(message, true);
    }

    private void ChatBox() {
      int margin = 4;
      rootPanel = new Panel();
      int top = 0;
      // itemSelector is created only in this branch, so each later use of it sits behind the same
      // IsExamOnly check. For exam-only entries the web view starts at the top.
      if (!currentItem.IsExamOnly()) {
        Label itemLabel = d.UiFactory.CreateLabel(a.Labels.ChatItemLabel(), 0, margin, 0, 0, null);
        rootPanel.Controls.Add(itemLabel);

        itemSelector = d.UiFactory.CreateComboBox(100, 0, itemLabel.Right + 10, null);
        rootPanel.Controls.Add(itemSelector);
        top = itemSelector.Bottom + 10;

        itemSelector.SelectedIndexChanged += ListSelectedIndexChanged;
      }

      // Runs when web view creation finishes. On failure it shows an error and returns, leaving
      // the pane unregistered and isWebViewReady false.
      webView = d.UiFactory.CreateWebView((view, ready) => {
        if (!ready) {
          d.UiFactory.ShowMessage(a.Labels.WebViewErrorTitle(), a.Labels.WebViewErrorMessage(), a.Labels.Empty(), null, null);
          return;
        }
        webView.CoreWebView2.NavigationCompleted += OnNavigationCompleted;
        // Maps the chat host name to hostFolder so the embedded page can load files from that
        // folder.
        webView.CoreWebView2.SetVirtualHostNameToFolderMapping(a.Labels.ChatHostName(), hostFolder, CoreWebView2HostResourceAccessKind.Allow);
        webView.CoreWebView2.NavigateToString(ContentEditor.Properties.Resources.ai_chat_html);
        PageInit();
        isWebViewReady = true;
      });
      webView.Height = 100;
      webView.Left = margin;
      webView.Top = top;
      rootPanel.Controls.Add(webView);

      inputBox = d.UiFactory.CreateTextBox(100, 60, margin, 0);
      inputBox.Multiline = true;
      inputBox.MaxLength = 100000;
      rootPanel.Controls.Add(inputBox);

      sendButton = d.UiFactory.CreateButton(a.Labels.Empty(), 80, 40, 0, 0, d.Palette.Accent, ContentEditor.Properties.Resources.send);
      sendButton.ImageAlign = ContentAlignment.MiddleCenter;
      sendButton.SetCornerRadius(sendButton.Height / 2);
      sendButton.SetImagePadding(inputBox.Height / 8);
      rootPanel.Controls.Add(sendButton);

      SetContent(rootPanel);
      // With a 500-pixel panel and an 80-pixel button, width is 492, the input box gets 408 and
      // the button sits margin pixels to its right. The input row is pinned to the bottom and the
      // web view fills the space above it.
      rootPanel.Resize += (sender, e) => {
        int width = rootPanel.Width - margin * 2;
        inputBox.Width = width - sendButton.Width - margin;
        sendButton.Left = inputBox.Right + margin;
        inputBox.Top = rootPanel.Height - inputBox.Height;
        sendButton.Top = inputBox.Top;
        webView.Width = width;
        webView.Height = inputBox.Top - webView.Top - margin;
      };
      browserSize();
      OnClosed(Clear);

      sendButton.Click += (sender, e) => SendClick();
      inputBox.KeyDown += BoxPreviewKeyDown;
    }

    /// <summary>
    /// SetItem sets SelectedIndex to -1, which can raise this event, so a negative index is
    /// ignored. Selector positions match deck item indexes, so entry "3" is index 2.
    /// </summary>
    private void ListSelectedIndexChanged(object sender, EventArgs e) {
      if (itemSelector.SelectedIndex < 0) {
        return;
      }
      d.PageDeck deck = dataStore.GetCatalog(currentItem.GetInfo().IsObjective).GetSubject(currentItem.GetInfo().Subject).GetDeck(currentItem.GetInfo().Season);
      d.PageItem item = deck.GetItems()[itemSelector.SelectedIndex];
      string text = d.TextUtil.Markdown(item.GetText(a.Labels.LineSeparator()), null, true);
      chatSession.SetContext(PromptBuilder.Build(currentItem, item));
      ClearChat();
      NoteSend(text, false);
    }

    private void BoxPreviewKeyDown(object sender, KeyEventArgs e) {
      // Only a bare Enter sends. SuppressKeyPress keeps its newline out of the box, while
      // Shift+Enter and other combinations reach the text box unchanged.
      if (e.KeyCode == Keys.Return && e.Modifiers == Keys.None) {
        SendClick();
        e.Handled = true;
        e.SuppressKeyPress = true;
        return;
      }
    }

    private void OnNavigationCompleted(object sender, CoreWebView2NavigationCompletedEventArgs e) {
      RequestUpdate();
    }

    private void PageInit() {
      dataStore.RegisterPane(a.Labels.ChatPaneKey(), this);
    }

    public void SetItem(d.IEntry entry) {
      currentItem = entry;
      if (!entry.IsExamOnly()) {
        d.PageDeck deck = dataStore.GetCatalog(entry.GetInfo().IsObjective).GetSubject(entry.GetInfo().Subject).GetDeck(entry.GetInfo().Season);
        itemSelector.Items.Clear();
        for (int i = 0; i < deck.Count(); i++) {
          itemSelector.Items.Add((1 + i).ToString());
        }
        itemSelector.SelectedIndex = -1;
      } else {
        chatSession.SetContext(PromptBuilder.Build(entry));
        ClearChat();
      }
      Title();
    }

    /// <summary>
    /// Replays the current selection, which rebuilds the context and clears the transcript. The
    /// handler never reads its EventArgs, so passing null is fine.
    /// </summary>
    public override void RefreshView() {
      if (!currentItem.IsExamOnly()) {
        ListSelectedIndexChanged(itemSelector, null);
      }
    }

    protected void NoteSend(string message, bool formatted) {
      // Replies are converted as Markdown. User and item text first has its line separators turned
      // into their HTML form. The result is URL-encoded so quotes and line breaks can't end the
      // script string it is joined into. Nothing is sent before CoreWebView2 exists.
      string data = formatted ? d.TextUtil.MarkdownToHtml(message) : d.TextUtil.TextToHtml(message.Replace(a.Labels.LineSeparator(), a.Labels.LineSeparatorHtml()));
      data = WebUtility.UrlEncode(data);
      if (webView != null && webView.CoreWebView2 != null) {
        webView.CoreWebView2.ExecuteScriptAsync(a.Labels.AppendMessageScript() + data + a.Labels.ScriptEnd());
      }
    }

    private void ClearChat() {
      if (webView != null && webView.CoreWebView2 != null) {
        webView.CoreWebView2.ExecuteScriptAsync(a.Labels.ClearChatScript());
      }
    }

    private void SendClick() {
      // The message is shown before AddUserMessage and Send. Input stays disabled until a reply or
      // error handler calls SetInputEnabled(true).
      string msg = inputBox.Text.Trim();
      if (string.IsNullOrEmpty(msg)) {
        return;
      }
      NoteSend(msg, false);

      chatSession.AddUserMessage(msg);

      inputBox.Text = a.Labels.Empty();

      SetInputEnabled(false);
      chatSession.Send();
    }

    private void SetInputEnabled(bool state) {
      inputBox.Enabled = state;
      sendButton.Enabled = state;
      if (state) {
        inputBox.Focus();
      }
    }

    private void Title() {
      super_text.Text = a.Labels.ChatTitle() + currentItem.GetName();
    }

    private void Clear() {
      webView.Dispose();
      super_text.Dispose();
    }

    public static void Show(d.IEditorHost host, d.IEntry entry) {
      // If a chat pane is already registered, only that instance is asked to update and the entry
      // argument goes unused.
      if (host.HasPane(a.Labels.ChatPaneKey())) {
        (host.GetPane(a.Labels.ChatPaneKey()) as ChatPanel).RequestUpdate();
        return;
      }
      new ChatPanel(host, entry);
    }
  }
}
