/*
 * Shows and edits the topic tags of the notebook in the active workspace panel. The root panel
 * holds an arrow button, a caption, an add button and a wrapping row of badges, one badge per
 * topic of the selected card. The add button lets the user pick which of the notebook's tags the
 * selected card carries. The arrow button opens a menu to add, rename, merge, remove unused, copy
 * or clear the notebook's tags. Each action reads the notebook afresh from recordForm when it
 * runs, and among the actions only picking, merging, or a rename that changes the card's Topic
 * rebuilds the badge row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms ;
using System.Drawing ;
using Ionic.WinForms;
using NiceViews;
using Editor;
using Localization;
using App.Search;
using Dialogs;

namespace Expressions
{
    /// <summary>
    /// 题目栏
    /// </summary>
    class TopicContainerPanel: ViewBase
    {
        private const string context  = "topic_container_load_question";

        private Control topicQueryPanel ;
        private FlowLayoutPanel topicQuery_topicPanel ;
        private NiceViews.RoundButton topicQuery_addBtn;
        private NiceViews.RoundButton topicQuery_collapse_show ;
        private ActionMenu notePanelAlterMenu ;

        /// <summary>
        /// The source of the active panel, notebook and card that each action works on; it is also
        /// used for prompts, messages and saving.
        /// </summary>
        private IWorkspaceView recordForm  ;

        public TopicContainerPanel( IWorkspaceView recordForm )
        {
            this.recordForm = recordForm;
            this.init();
            // Hands the parameterless reload to ShowActionPrompt together with a prompt text; when
            // that reload is called is up to the workspace view.
            recordForm.ShowActionPrompt(this.load_record_topic_container, StringTable.omy());
        }

        /// <summary>
        /// 题目栏
        /// </summary>
        private void init()
        {
            int pad = 16;

            this.topicQueryPanel = new Panel
            {

                Width = 100,
                Height = 50,
                AutoSize = true
            };

            this.topicQuery_collapse_show = ControlFactory.CreateAnchoredArrowButton(pad, pad);
            topicQueryPanel.Controls.Add(this.topicQuery_collapse_show);

            Label label_topicQuery = ControlFactory.CreateLabel(StringTable.mrf(), pad, pad + topicQuery_collapse_show.Right, 0, 0, AppFonts.BodyBoldFont);
            topicQueryPanel.Controls.Add(label_topicQuery);

            this.topicQuery_addBtn = ControlFactory.CreateRoundButton(StringTable.mws(), 90, 32, pad + label_topicQuery.Right, pad, ThemeColors.ActiveColor, ContentEditor.Properties.Resources.edit);
            topicQueryPanel.Controls.Add(topicQuery_addBtn);

            // Grows and shrinks with its badges but never drops below 100 pixels tall; its width
            // limit comes from ResizeLayout, which makes the badges wrap into rows.
            this.topicQuery_topicPanel = new FlowLayoutPanel
            {
                FlowDirection = FlowDirection.LeftToRight,
                AutoSize = true,
                AutoSizeMode = AutoSizeMode.GrowAndShrink,
                Padding = new Padding(pad, 0, pad, pad),
                Top = this.topicQuery_addBtn.Bottom,
                MinimumSize = new Size(0, 100)
            };
            topicQueryPanel.Controls.Add(this.topicQuery_topicPanel);

            topicQuery_addBtn.Click += new EventHandler(topicQuery_addBtn_Click);
            
            this.initNotePanelAlterMenu();
        }

      
        /// <summary>
        /// A null notebook means nothing is open, so the click does nothing. With no tags yet, the
        /// user is offered the add dialog instead, because there would be nothing to choose from.
        /// </summary>
        private void topicQuery_addBtn_Click(object sender, EventArgs e)
        {
            Notebook record = recordForm.GetActivePanel().CurrentItem();

            if (record == null)
            {
                return;
            }

            if (record.GetTags().Count == 0 )
            {
                ControlFactory.ShowMessageDialog(StringTable.omz(), StringTable.ona(), StringTable.mal(), (dialog) => this.add_topic_category(), null);

                return ;
            }

            QuizQuestion selectedCard = record.GetSelectedCard();

            // Confirming writes the chosen tags onto the selected card and redraws the badges
            // straight from that selection, without rereading the card.
            SelectionDialog mcp = new SelectionDialog(StringTable.ojm(), record.GetTags(), (selected) =>
            {
                selectedCard.SetTopics(selected);
                this.load_record_topic_container(selected);
            }, null);
            mcp.SetRowSpacing(1f);

            // Pre-ticks the card's current topics, so the dialog edits the existing choice rather
            // than starting empty.
            mcp.SetSelectedItems(selectedCard.GetTopics(false).ToList());

            mcp.ShowOptionsDialog(NiceViews.ModalSize.LARGE, NiceViews.ModalSize.LARGE);
        }

        /// <summary>
        /// Builds the arrow-button menu once. Each item calls one of the handlers below with no
        /// argument, and the clear-all item sits apart after a separator.
        /// </summary>
        private void initNotePanelAlterMenu()
        {
            this.notePanelAlterMenu = new ActionMenu();

            this.notePanelAlterMenu.AddItem(StringTable.onb(), ContentEditor.Properties.Resources.add, this.add_topic_category);

            this.notePanelAlterMenu.AddItem(StringTable.onc(), ContentEditor.Properties.Resources.edit, this.rename_topic_category);
            this.notePanelAlterMenu.AddItem(StringTable.ond(), ContentEditor.Properties.Resources.collapse, this.merge_topic_category);
            this.notePanelAlterMenu.AddItem(StringTable.one(), ContentEditor.Properties.Resources.delete, this.remove_unused_topic_category);
            this.notePanelAlterMenu.AddItem(StringTable.onf(), ContentEditor.Properties.Resources.copy, this.handle_categoryContentCopy);
            this.notePanelAlterMenu.AddSeparator();

            this.notePanelAlterMenu.AddItem(StringTable.ojq(), ContentEditor.Properties.Resources.delete, this.handle_clearAll);

            // Wired here, after the menu has been built, so a click always finds a menu to show.
            topicQuery_collapse_show.Click += new EventHandler(topicQuery_collapse_show_Click);
        }

        /// <summary>
        /// Parameterless form, used as a menu action and as the confirm action of the no-tags
        /// prompts.
        /// </summary>
        private void add_topic_category()
        {
            this.add_topic_category(null);
        }

        /// <summary>
        /// Each line of the editor is handed to AddTags as its own tag. Confirming with only
        /// whitespace returns early and leaves the dialog open. When a callback is given, it runs
        /// after the dialog closes and before the confirmation message.
        /// </summary>
        private void add_topic_category(Action callback)
        {
            Notebook record = recordForm.GetActivePanel().CurrentItem();

            ModalDialog result = ControlFactory.CreateModal(NiceViews.ModalSize.LARGE, NiceViews.ModalSize.MEDIUM);
            result.AddLabel(StringTable.ong(), false, ContentAlignment.TopLeft, 0f, 1f, false, StringTable.CachedText54(), null);

            RichTextBoxEx richTextBoxEx = ControlFactory.CreateLineNumberedEditor(100, 50, 0, 0);
            result.AddControl(richTextBoxEx, 1f, 1f, false, StringTable.CachedText54());

            result.SetTitle(StringTable.onb()); 
            result.SetCancelText(StringTable.CachedText207());
            result.AddButton(StringTable.mwm(), null, (sender, e) => {

                if (richTextBoxEx.Text.Trim().Length == 0)
                {
                    return;
                }
                string[] lines = richTextBoxEx.Lines;
                record.AddTags(lines);

                if (callback != null)
                {
                    result.SetResizable(false);
                }
                result.CloseDialog();
                callback?.Invoke();
                recordForm.ShowMessage(StringTable.olm());
            }, StringTable.CachedText54(), StringTable.CachedText54());
            result.ShowDialog();
        }

        private void rename_topic_category()
        {

            Notebook record = recordForm.GetActivePanel().CurrentItem();

            // Renames one existing tag. The combo starts on the first tag, and the name field's
            // validator is built from the current tag list.
            List<string> topicCategoryList = record.GetTags();

            if (topicCategoryList.Count == 0)
            {
                ControlFactory.ShowMessageDialog(StringTable.omz(), StringTable.onc(), StringTable.mal(), (dialog) => this.add_topic_category(), null);
                return;
            }

            ModalDialog result = ControlFactory.CreateModal(NiceViews.ModalSize.LARGE, NiceViews.ModalSize.MEDIUM);

            var new_topic_category_editor = result.AddComboField(StringTable.onh(), topicCategoryList, 1f, topicCategoryList[0], false, StringTable.CachedText54(), null);
            
            var nameEditor = result.AddTextField(StringTable.oju(), 1f, StringTable.CachedText54(), false, 
                StringTable.CachedText54(),
                 ValidationRules.CreateTopicField(StringTable.mrf(), topicCategoryList.ToArray()));

            // Picking a tag copies its name into the text field, so the user edits from the old
            // name.
            new_topic_category_editor.GetComboBox().SelectedIndexChanged += (sender, e) => {
                nameEditor.GetTextBox().Text = new_topic_category_editor.GetValue();
            };

            result.SetTitle(StringTable.onc());
            result.SetCancelText(StringTable.CachedText207());
            result.AddButton(StringTable.mrk(), null, (_, __) => {

                if (!result.ValidateInputs())
                {
                    return;
                }

                // The card's Topic is saved before the rename so that a change can be detected
                // afterwards.
                string selectedTopic = record.GetSelectedCard().Topic;
                string originalCategoryTitle = new_topic_category_editor.GetValue();
                // The new name is trimmed and upper-cased before use: " Geometry " becomes
                // "GEOMETRY".
                string newCategoryTitle = nameEditor.GetValue().Trim().ToUpper();

                record.RenameTag(originalCategoryTitle, newCategoryTitle);
                result.CloseDialog();
                // The badges are rebuilt only when the rename changed the selected card's Topic,
                // as compared by Equals.
                if (!record.GetSelectedCard().Topic.Equals(selectedTopic))
                {
                    load_record_topic_container( record.GetSelectedCard().GetTopics(false).ToList());
                }
            }, StringTable.CachedText54(), StringTable.CachedText54());
            result.ShowDialog();
        }

        /// <summary>
        /// Lets the user pick at least one tag (SetMinCount(1)) and then name the tag those tags
        /// are merged into.
        /// </summary>
        private void merge_topic_category()
        {
            Notebook record = recordForm.GetActivePanel().CurrentItem();
            List<string> topicCategoryList = record.GetTags();

            if (topicCategoryList.Count == 0)
            {
                ControlFactory.ShowMessageDialog(StringTable.oni(), StringTable.ond(), StringTable.CachedText54(), null, null);
                return;
            }

            SelectionDialog mcp = new SelectionDialog(StringTable.onj(), topicCategoryList,
                 (selected) => this.merge_topic_category(record, topicCategoryList, selected), null);

            mcp.SetMinCount(1);
            mcp.SetRowSpacing(1f);
            mcp.ShowOptionsDialog(NiceViews.ModalSize.LARGE, NiceViews.ModalSize.LARGE);
        }

        private void merge_topic_category(Notebook record, List<string> topicCategoryList, List<string> selected)
        {
            // Picks one of two cached texts depending on whether more than one tag was chosen; the
            // hint then shows the count followed by that text.
            string suffix = selected.Count > 1 ? StringTable.CachedText101() : StringTable.CachedText54();

            ModalDialog result = ControlFactory.CreateModal(NiceViews.ModalSize.MEDIUM, NiceViews.ModalSize.SMALL);
            var categoryEditor = result.AddComboField(StringTable.pgi(), topicCategoryList, 1f, topicCategoryList[0], false, StringTable.CachedText54(), ValidationRules.CreateTopicField(StringTable.mrf(), null));
            categoryEditor.SetHint(string.Format(StringTable.pgj(), selected.Count, suffix));
            // DropDown style makes the combo editable, so the target can be an existing tag or a
            // newly typed name; it starts on the first tag.
            categoryEditor.GetComboBox().DropDownStyle = ComboBoxStyle.DropDown;

            result.SetTitle(StringTable.ond());
            result.SetCancelText(StringTable.CachedText207());
            result.AddButton(StringTable.pgk(), null, (_, __) => {

                if (!result.ValidateInputs())
                {
                    return;
                }

                string newCategoryTitle = categoryEditor.GetValue().Trim();
                result.CloseDialog();
                // The dialog closes before RenameTags runs, and the badges are then rebuilt from
                // the card's topics after every merge.
                record.RenameTags(selected, newCategoryTitle);
                load_record_topic_container(record.GetSelectedCard().GetTopics(false).ToList());
            }, StringTable.CachedText54(), StringTable.CachedText54());
            result.ShowDialog();
        }

        private void remove_unused_topic_category()
        {
            Notebook record = recordForm.GetActivePanel().CurrentItem();
            // Offers only the tags returned by GetUnusedTags for removal; the badge row is not
            // redrawn afterwards.
            List<string> unusedCategoryList = record.GetUnusedTags();

            if (unusedCategoryList.Count == 0)
            {
                ControlFactory.ShowMessageDialog(StringTable.oni(), StringTable.one(), StringTable.CachedText54(), null, null);
                return;
            }

            SelectionDialog mcp = new SelectionDialog(StringTable.one(), unusedCategoryList, (selected) => record.RemoveTags(selected), null);
            mcp.SetRowSpacing(1f);
            mcp.ShowOptionsDialog(NiceViews.ModalSize.LARGE, NiceViews.ModalSize.LARGE);
        }

        private void handle_clearAll()
        {

            Notebook record = recordForm.GetActivePanel().CurrentItem();

            if (record.GetTags().Count == 0)
            {
                ControlFactory.ShowMessageDialog(StringTable.omz(), StringTable.ojq(), StringTable.CachedText54(), null, null);
                return;
            }

            // Clearing needs a second confirmation. After ClearTags the workspace is told to save,
            // and the badges are not redrawn here.
            ControlFactory.ShowMessageDialog(StringTable.onk(), StringTable.ojq(), StringTable.mrk(), (_) => {

                record.ClearTags();
                recordForm.SaveChanges();
            }, null);
        }
        
        public Control GetControl()
        {
            return this.topicQueryPanel;
        }
        
        public void ResizeLayout(int width, int height)
        {
            // 32 is twice the pad of 16 used in init. A height of 0 in MaximumSize leaves the
            // height unlimited, so the flow panel wraps badges onto new rows once they reach this
            // width: for width 500 the limit is 468.
            int contentWidth = width - 32;
            this.topicQuery_topicPanel.MaximumSize = new Size(contentWidth, 0);

        }

         
        private void load_record_topic_container(  )
        {
            
            // Reads from CurrentItemContent rather than CurrentItem, unlike the menu handlers; a
            // null result leaves the badges as they were.
            var record = recordForm.GetActivePanel().CurrentItemContent();
            if (record == null)
            {
                return;
            }

            List<string> topicList = record.GetTopics(false).ToList();

            this.load_record_topic_container(topicList);
        }

        /// <summary>
        /// Replaces every badge with one badge per topic, in list order. An empty list leaves the
        /// row empty but still 100 pixels tall because of its minimum size.
        /// </summary>
        private void load_record_topic_container(List<string> topicList)
        {
            this.topicQuery_topicPanel.Controls.Clear();


            Padding topic_text_padding = new Padding(0, 16, 4, 0);

            foreach (string topic in topicList)
            {
                StatusIcon label;
                Font font = AppFonts.TinyFont;
                
                {
                    label = ControlFactory.CreateBadge(topic, null , font);

                }
      
                label.Height = 36;
                // The 16-pixel top margin and 4-pixel right margin space the 36-high badges apart
                // inside the flow.
                label.Margin = topic_text_padding;
                this.topicQuery_topicPanel.Controls.Add(label);
            }
        }

        private void handle_categoryContentCopy()
        {

            Notebook noteDetail = recordForm.GetActivePanel().CurrentItem();

            // Joins the notebook's tags with a cached separator text. A notebook with no tags
            // joins to a zero-length string and gets a message instead of a clipboard write.
            string text = String.Join(StringTable.CachedText148(), noteDetail.GetTags() );
            if ( text.Length == 0)
            {
                ControlFactory.ShowMessageDialog(StringTable.oni(), StringTable.onf(), StringTable.CachedText54(), null, null);
                return;
            }
            Common.CopyToClipboard(text);
            NotificationHelper.ShowNotification(StringTable.onf(), StringTable.onl(), null);
        }

        private void topicQuery_collapse_show_Click(object sender, EventArgs e)
        {
            // onTop true opens the menu left-aligned directly under the arrow button.
            this.notePanelAlterMenu.ShowBelow(this.topicQuery_collapse_show, true);
        }

       
    }
}
