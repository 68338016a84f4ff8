/*
 * Lets the user pick a topic of the current deck and reports how many items carry it. Refresh
 * reloads the topic list only when the deck's topic-set name changes; otherwise it recounts when
 * the deck name changes. Choosing a topic stores it in selectedTopic, recounts, and refreshes the
 * item list so GetItemInfo can flag items whose Topic equals it. Clear only disposes super_text.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using App.Shapes;

namespace App.Rendering {
  class TopicPanel : g.ViewBase {
    private d.IAppContext host;
    private Panel rootPanel;
    private b.ComboField topicSelector;
    private Label statusLabel;
    private Label countLabel;
    private string currentKey;
    private string currentTitle;
    private int otherCount;
    private int matchingCount;
    private string selectedTopic;

    public TopicPanel(d.IAppContext context) : base() {
      currentKey = a.Labels.Empty();
      currentTitle = a.Labels.Empty();
      selectedTopic = a.Labels.Empty();
      host = context;
      basePageInit();
    }

    /// <summary>
    /// Registration and the first item-list refresh happen here during construction, with no ready
    /// callback to wait for.
    /// </summary>
    private void basePageInit() {
      rootPanel = new Panel();
      int margin = 4;

      topicSelector = b.Fields.CreateCombo(a.Labels.TopicLabel(), 260, 80, 4);
      topicSelector.Left = margin;
      topicSelector.Top = margin;
      rootPanel.Controls.Add(topicSelector);

      statusLabel = d.UiFactory.CreateLabel(a.Labels.TopicStatus(), d.Palette.Text, null);
      statusLabel.Left = margin;
      statusLabel.Top = topicSelector.Bottom + margin;
      statusLabel.AutoSize = true;
      statusLabel.Padding = new Padding(8);
      rootPanel.Controls.Add(statusLabel);

      countLabel = d.UiFactory.CreateLabel(a.Labels.TopicCount(), d.Palette.Text, null);
      countLabel.Left = margin;
      countLabel.AutoSize = true;
      countLabel.Padding = new Padding(8);
      countLabel.Top = statusLabel.Bottom + margin;
      rootPanel.Controls.Add(countLabel);

      topicSelector.Combo().SelectedIndexChanged += ComboBoxSelectedIndexChanged;
      Title();
      PageInit();
      host.RefreshItemList();
      SetContent(rootPanel);
      browserSize();

      OnClosed(Clear);
      rootPanel.Resize += ResizeChange;
      browserSize();
    }

    private void ComboBoxSelectedIndexChanged(object sender, EventArgs e) {
      selectedTopic = topicSelector.GetValue();
      UpdateCounts();
      host.RefreshItemList();
    }

    private void PageInit() {
      host.AddItemListener(RequestUpdate, a.Labels.TopicPaneKey());
      host.AddDeckListener(RequestUpdate, a.Labels.TopicPaneKey());
      host.RegisterPane(a.Labels.TopicPaneKey(), this);
    }

    public override void Refresh() {
      d.PageDeck deck = host.GetWorkspace().GetDeck();
      TopicSet topics = deck.Topics;
      string name = topics.GetName();
      // A new topic-set name repopulates the selector. Selecting index 0 raises
      // SelectedIndexChanged, which sets selectedTopic and recounts. With no topics nothing is
      // selected and selectedTopic keeps its previous value. currentKey is updated too, so a later
      // deck change under the same topic set still triggers UpdateCounts.
      if (!currentTitle.Equals(name)) {
        currentTitle = topics.GetName();
        currentKey = deck.GetName();
        topicSelector.Combo().Items.Clear();
        topicSelector.Combo().Items.AddRange(
          topics.GetTopics().ToArray()
        );
        if (topicSelector.Combo().Items.Count > 0) {
          topicSelector.Combo().SelectedIndex = 0;
        }
      } else {
        if (!deck.GetName().Equals(currentKey)) {
          currentKey = deck.GetName();
          UpdateCounts();
        }
      }
    }

    private void Title() {
      super_text.Text = a.Labels.TopicTitle();
    }

    /// <summary>
    /// matchingCount and otherCount are shared accumulators, each reset just before the ForEach
    /// whose callback increments it. The first counts items visited through the topic set, the
    /// second items of the deck, both comparing Topic with selectedTopic.
    /// </summary>
    private void UpdateCounts() {
      d.PageDeck deck = host.GetWorkspace().GetDeck();
      TopicSet topics = deck.Topics;
      string name = topics.GetName();
      matchingCount = 0;
      topics.ForEach(CountMatching);
      statusLabel.Text = string.Format(a.Labels.TopicStatusFormat(), name, matchingCount);
      otherCount = 0;
      deck.ForEach(CountOther);
      countLabel.Text = string.Format(a.Labels.TopicCountFormat(), deck.GetName(), otherCount);
    }

    /// <summary>
    /// The first flag is true only for items whose Topic equals selectedTopic, and the label is
    /// always empty.
    /// </summary>
    public override d.ItemMetadata GetItemInfo(int index) {
      d.PageItem item = host.GetWorkspace().GetDeck().GetItems()[index];
      return new d.ItemMetadata(selectedTopic.Equals(item.Topic), true, a.Labels.Empty());
    }

    private void Clear() {
      super_text.Dispose();
    }

    public static void Show(d.IAppContext context) {
      if (context.HasPane(a.Labels.TopicPaneKey())) {
        context.GetPane(a.Labels.TopicPaneKey()).Refresh();
        return;
      }
      new TopicPanel(context);
    }

    /// <summary>
    /// Each control spans the panel width less its left offset on both sides.
    /// </summary>
    private void ResizeChange(object sender, EventArgs e) {
      topicSelector.Width = rootPanel.Width - topicSelector.Left * 2;
      countLabel.Width = rootPanel.Width - countLabel.Left * 2;
      statusLabel.Width = rootPanel.Width - statusLabel.Left * 2;
    }

    private void CountMatching(d.PageItem item) {
      if (selectedTopic.Equals(item.Topic)) {
        matchingCount++;
      }
    }

    private void CountOther(d.PageItem item) {
      if (selectedTopic.Equals(item.Topic)) {
        otherCount++;
      }
    }
  }
}
