using System.Windows.Forms;
using Adapters;
using Editor;
using NiceViews;

namespace App.Validation
{
    /// <summary>
    /// The state of the topic statistics panel.
    /// </summary>
    internal partial class TopicStatsPanel
    {
        private IWorkspaceView view;
        private Panel container;
        private ComboField topicField;
        private StatusIcon notebookLabel;
        private StatusIcon setLabel;
        private string lastSetName;
        private string lastNotebookName;
        private string selectedTopic;
        private int notebookCount;
        private int setCount;
    }
}
