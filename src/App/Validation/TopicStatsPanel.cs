/*
 * Counts how many cards in the current notebook and how many questions in the current set carry
 * the selected topic, shows both in badges, and highlights rows whose question has that topic. The
 * topic picker is refilled from the notebook's card tags whenever the notebook name changes, and
 * choosing a topic recounts and saves. lastNotebookName and lastSetName let InitializeContent skip
 * work when neither changed. Having no web view, the panel registers itself straight from init.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using App.Search;
using Dialogs;
using Editor;
using Expressions;
using Localization;

namespace App.Validation
{
    /// <summary>
    /// 题目主题统计窗口
    /// </summary>
    internal partial class TopicStatsPanel : FloatingPanelBase
    {
        #region 构造

        public TopicStatsPanel( IWorkspaceView view )
        {
            lastSetName = StringTable.CachedText54();
            lastNotebookName = StringTable.CachedText54();
            selectedTopic = StringTable.CachedText54();
            this.view = view;
            init();
        }

        /// <summary>
        /// 打开或刷新统计窗口
        /// </summary>
        public static void OpenTopicStats( IWorkspaceView view )
        {
            if ( view.IsSectionVisible( StringTable.TopicStatsSectionKey() ) )
            {
                view.FindSection( StringTable.TopicStatsSectionKey() ).InitializeContent();
                return;
            }
            new TopicStatsPanel( view );
        }

        #endregion

        #region 初始化

        private void init()
        {
            container = new Panel();
            int padding = 4;

            topicField = ComboFactory.CreateComboField( StringTable.TopicLabel(), 260, 80, 4 );
            topicField.Left = padding;
            topicField.Top = padding;
            container.Controls.Add( topicField );

            notebookLabel = ControlFactory.CreateBadge( StringTable.NotebookCountLabel(), ThemeColors.TabColor, null );
            notebookLabel.Left = padding;
            notebookLabel.Top = topicField.Bottom + padding;
            notebookLabel.AutoSize = true;
            notebookLabel.Padding = new Padding( 8 );
            container.Controls.Add( notebookLabel );

            setLabel = ControlFactory.CreateBadge( StringTable.SetCountLabel(), ThemeColors.TabColor, null );
            setLabel.Left = padding;
            setLabel.AutoSize = true;
            setLabel.Padding = new Padding( 8 );
            setLabel.Top = notebookLabel.Bottom + padding;
            container.Controls.Add( setLabel );

            // The handler is attached before InitializeContent can select a first topic, so that
            // selection also produces the counts.
            topicField.GetComboBox().SelectedIndexChanged += onTopicChanged;
            updateTitle();
            registerSection();
            view.SaveChanges();

            SetContent( container );
            UpdateLayout();
            AddHandler( () => disposeView() );

            // 界面变化时...
            container.Resize += toResize;
            UpdateLayout();
        }

        #endregion

        #region 处理器

        /// <summary>
        /// 选择了某主题
        /// </summary>
        private void onTopicChanged( object sender, EventArgs e )
        {
            // Selecting index 0 in InitializeContent also lands here, which is how a new notebook
            // gets its first counts.
            selectedTopic = topicField.GetValue();
            countTopics();
            view.SaveChanges();
        }

        private void toResize( object sender, EventArgs e )
        {
            // All three controls stretch to the container width minus the left margin on both
            // sides.
            topicField.Width = container.Width - topicField.Left * 2;
            setLabel.Width = container.Width - setLabel.Left * 2;
            notebookLabel.Width = container.Width - notebookLabel.Left * 2;
        }

        #endregion

        #region 方法

        private void registerSection()
        {
            view.ShowActionPrompt( InitializeContent, StringTable.TopicStatsSectionKey() );
            view.ShowDeferredAction( InitializeContent, StringTable.TopicStatsSectionKey() );
            view.OpenSection( StringTable.TopicStatsSectionKey(), this );
        }

        public override void InitializeContent()
        {
            QuestionSet set = view.GetActivePanel().CurrentItemData();
            Notebook notebook = set.Workspace;
            string name = notebook.GetName();
            // A new notebook name refills the picker with all card tags and selects the first,
            // which counts through onTopicChanged, so the early return skips a second count; with
            // no tags nothing is counted and the labels keep their old text.
            if ( !lastNotebookName.Equals( name ) )
            {
                lastNotebookName = notebook.GetName();
                lastSetName = set.Name();
                topicField.GetComboBox().Items.Clear();
                ComboBox.ObjectCollection items = topicField.GetComboBox().Items;
                object[] tags = notebook.GetAllCardTags().ToArray();
                items.AddRange( tags );
                if ( topicField.GetComboBox().Items.Count > 0 )
                {
                    topicField.GetComboBox().SelectedIndex = 0;
                    return;
                }
            }
            else if ( !set.Name().Equals( lastSetName ) )
            {
                lastSetName = set.Name();
                countTopics();
            }
        }

        private void updateTitle()
        {
            popupForm.Text = StringTable.TopicStatsTitle();
        }

        private void countTopics()
        {
            QuestionSet set = view.GetActivePanel().CurrentItemData();
            Notebook notebook = set.Workspace;
            string name = notebook.GetName();

            // Both totals compare selectedTopic with each item's Topic using Equals, so only an
            // exact match counts; e.g. 3 matching cards and 1 matching question fill the two
            // formats with 3 and 1.
            notebookCount = 0;
            notebook.ForEachCard( question =>
            {
                if ( selectedTopic.Equals( question.Topic ) )
                {
                    notebookCount++;
                }
            } );
            notebookLabel.Text = string.Format( StringTable.NotebookTopicCountFormat(), name, notebookCount );

            setCount = 0;
            set.ForEachQuestion( question =>
            {
                if ( selectedTopic.Equals( question.Topic ) )
                {
                    setCount++;
                }
            } );
            setLabel.Text = string.Format( StringTable.SetTopicCountFormat(), set.Name(), setCount );
        }

        public override DisplayOptions CreateModel( int index )
        {
            QuizQuestion question = view.GetActivePanel().CurrentItemData().Questions()[index];
            // A row is highlighted when its question's topic equals the selected topic, with no
            // count text.
            return new DisplayOptions( selectedTopic.Equals( question.Topic ), true, StringTable.CachedText54() );
        }

        private void disposeView()
        {
            popupForm.Dispose();
        }

        #endregion
    }
}
