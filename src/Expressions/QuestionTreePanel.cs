/*
 * Shows the active content folder as a tree and keeps that tree in step with the data behind it.
 * Top-level nodes are notebooks, the next level are their question sets, and deeper nodes are
 * segments of each question's node path. A right click records the node, and the context menu
 * attached to that node then runs actions on it: import, export, batch edits, moves, sorts and
 * renames. Most of these first change the tree and then mirror the change in the data, which is
 * persisted through the parent view's SaveChanges. A left click moves the data selection to the
 * clicked node, and a content-changed prompt moves the tree's highlight back to the data's current
 * item.
 */
using ContentEditor.Properties;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using App.Search;
using App.Validation;
using Dialogs;
using Editor;
using Localization;
using NiceViews;
using Newtonsoft.Json;
using OperationResult = App.Search.OperationResult;

namespace Expressions
{
    internal class QuestionTreePanel : ViewBase
    {
        private const String subject_tree_load_question = "subject_tree_load_question";

        /// <summary>
        /// Workspace view that supplies the active content folder, the pending-changes and
        /// read-only flags, and SaveChanges; nearly every action here goes through it.
        /// </summary>
        private IWorkspaceView parent;

        /// <summary>
        /// Top panel holding the two buttons and the tree. ResizeLayout sizes it, PanelControl and
        /// GetControl return it, and the search dialog uses its form as owner.
        /// </summary>
        private Control parentControl;

        #region Delete Checked Topics

        /// <summary>
        /// Offers every item name of the active panel for deletion, and returns at once when there
        /// are none so no empty dialog opens. The dialog needs at least one choice and passes the
        /// chosen names to ClearTopics.
        /// </summary>
        private void DeleteCheckStates()
        {
            List<string> checkedTopics = parent.GetActivePanel().GetItemNames();

            if (checkedTopics.Count == 0) return;
            SelectionDialog form_manipulations = new SelectionDialog(StringTable.DeleteCheckedText(), checkedTopics, new Action<List<String>>(ClearTopics), null);
            form_manipulations.SetAllowSelectAll(true);
            form_manipulations.SetMinCount(1);
            form_manipulations.ShowOptionsDialog(ModalSize.MEDIUM, ModalSize.MEDIUM);
        }

        /// <summary>
        /// For each chosen name, removes the notebook from the active panel and the top-level tree
        /// node with exactly that text. This match is case-sensitive, unlike FindRootNode. When no
        /// node matches, only the data is removed. The index is clamped and changes are saved once,
        /// after all removals.
        /// </summary>
        private void ClearTopics(List<String> topics)
        {
            foreach (String bkname in topics)
            {
                Notebook notebook = parent.GetActivePanel().FindItem(bkname);
                parent.GetActivePanel().RemoveItem(notebook);

                TreeNode node = null;
                foreach (TreeNode treeNode in this.questionTree.Nodes)
                {
                    if (treeNode.Text.Equals(bkname))
                    {
                        node = treeNode;
                        break;
                    }
                }
                if (node != null)
                {
                    this.questionTree.Nodes.Remove(node);
                }
            }
            // After several removals the current index could point past the end of the remaining
            // items, so it is brought back into range before saving.
            parent.GetActivePanel().ClampCurrentIndex();
            parent.SaveChanges();
        }
        #endregion

        // Topics control
        protected RoundButton topButton;
        /// <summary>
        /// Menu that opens below the top button. It holds root sorting, sort-all, delete-checked
        /// and the notebook settings submenu.
        /// </summary>
        protected ActionMenu sortMenu;
        public RoundButton addNodeButton;
        public TreeView questionTree;

        /// <summary>
        /// Node that currently carries the highlighted state image for the data's current item.
        /// ReloadSelection updates it and RebuildTree clears it.
        /// </summary>
        protected PathTreeNode selectedNode;
        /// <summary>
        /// Last node right-clicked. Every context-menu lambda reads this field when the item is
        /// clicked, not when the menu is built, so one shared menu always acts on the latest
        /// right-clicked node.
        /// </summary>
        private PathTreeNode treeNode_RightClick;
        /// <summary>
        /// Attached to top-level (notebook) nodes by CreateNode and by InsertNode at level 0.
        /// </summary>
        protected ActionMenu nodeMenu;
        /// <summary>
        /// Attached to question-set nodes by AddSiblingNode and by InsertNode below level 0.
        /// </summary>
        protected ActionMenu subNodeMenu;
        /// <summary>
        /// Attached to question-path nodes by AddChildNode and CreateSubnodeEntities.
        /// </summary>
        protected ActionMenu rootMenu;

        public Control PanelControl
        {
            get { return parentControl; }
        }

        /// <summary>
        /// Reads the parent's active panel on every access, so if the parent switches panels, all
        /// later actions here work on the new one.
        /// </summary>
        public ContentFolder DataService
        {
            get { return parent.GetActivePanel(); }
        }

        public PathTreeNode SelectedNode
        {
            get { return selectedNode; }
            set { selectedNode = value; }
        }

        public ActionMenu NodeMenu
        {
            get { return nodeMenu; }
        }

        public ActionMenu SubNodeMenu
        {
            get { return subNodeMenu; }
        }

        public ActionMenu RootMenu
        {
            get { return rootMenu; }
        }

        /// <summary>
        /// The parent must be stored first, because building the controls calls ShowActionPrompt
        /// and IsReadOnly on it. The menus must exist before RebuildTree, which attaches them to
        /// the new nodes.
        /// </summary>
        public QuestionTreePanel(IWorkspaceView parent)
        {
            this.parent = parent;
            InitializeTopicsControl();
            RebuildTree();
        }

        /// <summary>
        /// Lays out from a 16-pixel margin: the arrow button sits at (16,16), the add button 16
        /// pixels to its right, and the tree at x 0, 16 pixels below the add button. The 200x60
        /// panel size is only a starting size; ResizeLayout replaces it.
        /// </summary>
        private void InitializeTopicsControl()
        {
            var panel_Top = new Panel { Width = 200, Height = 60 };
            int x = 16;
            topButton = ControlFactory.CreateAnchoredArrowButton(x, x);
            panel_Top.Controls.Add(topButton);

            addNodeButton = ControlFactory.CreateRoundButton(StringTable.AddNodeText(), 140, 32, topButton.Right + x, x, ThemeColors.ActiveColor, Resources.add_node);
            panel_Top.Controls.Add(addNodeButton);

            questionTree = ControlFactory.CreateTreeView(0, addNodeButton.Bottom + x);
            // Uses the same separator that question NodePath strings are split on, so the tree's
            // own paths and the stored node paths share one format.
            questionTree.PathSeparator = StringTable.CachedText261();
            // Expand and collapse switch a node's icons between index 1 and index 0.
            questionTree.AfterExpand += TreeView_Topics_AfterExpand;
            questionTree.AfterCollapse += TreeView_Topics_AfterCollapse;
            questionTree.NodeMouseClick += TreeView_Topics_NodeMouseClick;

            panel_Top.Controls.Add(questionTree);

            this.parentControl = panel_Top;

            topButton.Click += TopButton_Click;
            addNodeButton.Click += AddNodeButton_Click;

            // Context menus are built here, before the sort menu and before any node exists to
            // receive them.
            InitContextMenuStrips();

            InitializeSortMenuStrip();

            // Registers OnContentChanged, so the highlighted node follows changes to the current
            // item made elsewhere.
            parent.ShowActionPrompt(OnContentChanged, StringTable.ContentChangedKey());
        }

        /// <summary>
        /// Both sort entries share one two-entry image map. The chosen label text is what reaches
        /// SortRoots or SortAll, which compare it with AscendingText. The settings submenu is added
        /// after the separator.
        /// </summary>
        private void InitializeSortMenuStrip()
        {
            sortMenu = new ActionMenu();

            var sort_Images = new Dictionary<string, Image>();
            sort_Images[StringTable.AscendingText()] = Resources.ascending_sorting;
            sort_Images[StringTable.DescendingText()] = Resources.descending_sorting;
            sortMenu.AddItemWithSubmenu(StringTable.SortRootsText(), Resources.sort, sort_Images, SortRoots);
            sortMenu.AddItemWithSubmenu(StringTable.SortAllText(), Resources.sort, sort_Images, SortAll);
            sortMenu.AddItem(StringTable.DeleteCheckedText(), Resources.delete, DeleteCheckStates, Keys.None);
            sortMenu.AddSeparator();

            InitSettingsMenu();
        }

        /// <summary>
        /// A right click only stores the node, because the node's own ContextMenuStrip shows the
        /// menu. Any other button moves the data selection through ExpandNode. The as-casts give
        /// null for nodes that are not PathTreeNode.
        /// </summary>
        private void TreeView_Topics_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            if (e.Button.Equals(System.Windows.Forms.MouseButtons.Right))
            {
                this.treeNode_RightClick = e.Node as PathTreeNode;
            }
            else
            {
                var selected_treenode = e.Node as PathTreeNode;
                ExpandNode(selected_treenode);
            }
        }

        /// <summary>
        /// Works out which node matches the data's current item. With pending changes the path
        /// comes from the current question set; otherwise it comes from the current question's
        /// content. If that node is already selected, the method returns without redrawing.
        /// Otherwise the old node's state image is turned off and the new one's is turned on. With
        /// an empty path or no matching node, the old highlight is cleared and SelectedNode becomes
        /// null.
        /// </summary>
        public void ReloadSelection()
        {
            var selected_node = SelectedNode;
            PathTreeNode oldSelectedNode = null;
            var nodePath = new List<string>();
            if (parent.HasPendingChanges())
            {
                var p = DataService.CurrentItemData();
                if (p != null)
                {
                    nodePath.AddRange(p.PathParts());
                }
            }
            else
            {
                var t = DataService.CurrentItemContent();
                if(t != null)
                {
                    nodePath.AddRange(t.GetPathSegments());
                }
            }

            if (nodePath.Count > 0)
            {
                oldSelectedNode = PathTreeNode.FindNodeByPath(this.questionTree, nodePath);
            }

            // Reference equality: for example, when data still points at question B and B is
            // already selected, nothing changes. When data moved from A to B, A is turned off, B
            // is turned on, and B is stored.
            if (oldSelectedNode != null && oldSelectedNode == selected_node)
                return;

            if (selected_node != null)
            {
                selected_node.UpdateStateImage(false);
            }

            if (oldSelectedNode != null)
            {
                oldSelectedNode.UpdateStateImage(true);
            }

            SelectedNode = oldSelectedNode;
        }

        /// <summary>
        /// Top-level nodes do nothing. With pending changes, a click at any deeper level selects
        /// the notebook and question set and clamps the set's index. Without pending changes,
        /// category and group nodes return early, and only a question's node sets the current
        /// question, found by its item path. In both cases the new selection is saved.
        /// </summary>
        public void ExpandNode(PathTreeNode selected_node)
        {
            if (selected_node.IsRoot())
                return;
            var notebook = DataService.FindItem(selected_node.GetRootName());
            var bank = notebook.FindCategory(selected_node.GetCategoryName());
            if (parent.HasPendingChanges())
            {
                DataService.SelectItem(notebook);
                notebook.SelectCategory(bank);
                // The set's current index is brought back into range after the set is selected.
                bank.ClampIndex();
            }
            else
            {
                if (selected_node.IsCategory() || selected_node.IsGroupItem()) return;
                var question = bank.FindQuestion(selected_node.GetItemPath());

                DataService.SelectItem(notebook);
                notebook.SelectCategory(bank);
                bank.SetCurrentQuestion(question);
            }
            parent.SaveChanges();
        }

        /// <summary>
        /// Index 0 is the collapsed icon. Both the normal and the selected index are set so that
        /// selecting the node does not swap its icon.
        /// </summary>
        private void TreeView_Topics_AfterCollapse(object sender, TreeViewEventArgs e)
        {
            PathTreeNode selected_node = e.Node as PathTreeNode;
            selected_node.SelectedImageIndex = 0;
            selected_node.ImageIndex = 0;
        }

        private void TreeView_Topics_AfterExpand(object sender, TreeViewEventArgs e)
        {
            e.Node.SelectedImageIndex = 1;
            e.Node.ImageIndex = 1;
        }

        /// <summary>
        /// Searches only the top level, ignoring case with ordinal comparison; returns null when no
        /// node matches.
        /// </summary>
        public TreeNode FindRootNode(String rootText)
        {
            foreach (TreeNode rooNode in this.questionTree.Nodes)
            {
                if (rooNode.Text.Equals(rootText, StringComparison.OrdinalIgnoreCase))
                {
                    return rooNode;
                }
            }
            return null;
        }

        /// <summary>
        /// Looks only at direct children of parentNode, ignoring case; deeper descendants are not
        /// searched.
        /// </summary>
        public TreeNode FindChildNode(TreeNode parentNode, string childnode)
        {
            foreach (TreeNode node in parentNode.Nodes)
            {
                if (node.Text.Equals(childnode, StringComparison.OrdinalIgnoreCase))
                {
                    return node;
                }
            }
            return null;
        }

        /// <summary>
        /// Builds all three context menus. Items marked by read-only checks below appear only when
        /// the parent reports read-only: Add and Sort on the question-set menu, and text export on
        /// the notebook menu.
        /// </summary>
        private void InitContextMenuStrips()
        {
            this.nodeMenu = new ActionMenu();
            // OpenNode acts only on top-level nodes, so this item adds a question set under the
            // right-clicked notebook.
            nodeMenu.AddItem(StringTable.AddSubnodeText(), Resources.add_subnode, () => OpenNode(treeNode_RightClick), Keys.A);
            // These Rename items lead to ImportFileToNode, which picks the rename dialog that fits
            // the node's depth.
            nodeMenu.AddItem(StringTable.RenameText(), Resources.rename, () => ImportFileToNode(treeNode_RightClick), Keys.N);
            nodeMenu.AddItem(StringTable.CachedText184(), Resources.clone, () => CloneNode(treeNode_RightClick), Keys.C);
            nodeMenu.AddItem(StringTable.DeleteText(), Resources.delete, () => DeleteNode(treeNode_RightClick), Keys.D);
            nodeMenu.AddSeparator();
            nodeMenu.AddItem(StringTable.SettingsText(), Resources.settings, () => ShowFilterDialog(treeNode_RightClick), Keys.D);
            nodeMenu.AddSeparator();
            InitMoveMenu(nodeMenu);
            InitSortMenu(nodeMenu);
            nodeMenu.AddSeparator();
            nodeMenu.AddItem(StringTable.SearchText(), Resources.find, () => ShowSearchDialog(treeNode_RightClick), Keys.None);
            nodeMenu.AddItem(StringTable.ClusterText(), Resources.find, () => ShowQuestions(treeNode_RightClick), Keys.None);
            nodeMenu.AddItem(StringTable.ImagesText(), Resources.image_file, () => ShowRelatedPictures(treeNode_RightClick), Keys.None);
            nodeMenu.AddSeparator();
            nodeMenu.AddItem(StringTable.AnswerReviewText(), Resources.ai, () => ToggleNode(treeNode_RightClick), Keys.None);
            nodeMenu.AddItem(StringTable.ReviewText(), Resources.ai, () => SetNodeExpanded(treeNode_RightClick, false), Keys.None);
            nodeMenu.AddItem(StringTable.ReviewEditText(), Resources.ai, () => SetNodeExpanded(treeNode_RightClick, true), Keys.None);
            nodeMenu.AddItem(StringTable.ExportItemsText(), Resources.ai, () => ExportItems(treeNode_RightClick), Keys.None);
            nodeMenu.AddSeparator();
            InitBatchEditMenu(nodeMenu);
            nodeMenu.AddSeparator();
            InitStatisticsMenu(nodeMenu);
            nodeMenu.AddSeparator();
            InitGenerateMenu(nodeMenu);
            nodeMenu.AddItem(StringTable.AssignTopicsText(), Resources.replace, () => ShowStatistics(treeNode_RightClick), Keys.None);
            nodeMenu.AddItem(StringTable.ExportQuestionsText(), Resources.export, () => ExportQuestions(treeNode_RightClick), Keys.None);

            subNodeMenu = new ActionMenu();
            // Checked once while the menus are built, so a later change to the read-only state
            // does not add or remove these items.
            if (parent.IsReadOnly())
            {
                subNodeMenu.AddItem(StringTable.AddText(), Resources.add_subnode, () => LoadNodeChildren(treeNode_RightClick), Keys.None);
            }
            if (parent.IsReadOnly())
            {
                // Appended after all other notebook-menu items, so it shows at the very end of
                // that menu.
                nodeMenu.AddItem(StringTable.ExportTextsText(), Resources.export, () => ExportQuestionTexts(treeNode_RightClick), Keys.None);
            }
            subNodeMenu.AddItem(StringTable.RenameText(), Resources.rename, () => ImportFileToNode(treeNode_RightClick), Keys.None);
            subNodeMenu.AddItem(StringTable.CachedText184(), Resources.clone, () => CloneNode(treeNode_RightClick), Keys.None);
            subNodeMenu.AddItem(StringTable.DeleteText(), Resources.delete, () => DeleteNode(treeNode_RightClick), Keys.None);
            subNodeMenu.AddSeparator();
            subNodeMenu.AddItem(StringTable.ClusterText(), Resources.find, () => ShowQuestions(treeNode_RightClick), Keys.None);
            InitMoveMenu(subNodeMenu);
            if (parent.IsReadOnly())
            {
                InitSortMenu(subNodeMenu);
            }
            subNodeMenu.AddSeparator();
            InitBatchEditMenu(subNodeMenu);
            subNodeMenu.AddSeparator();
            InitImportMenu(subNodeMenu);
            InitExportMenu(subNodeMenu);
            subNodeMenu.AddItem(StringTable.ImagesText(), Resources.image_file, () => ShowRelatedPictures(treeNode_RightClick), Keys.None);
            subNodeMenu.AddSeparator();
            subNodeMenu.AddItem(StringTable.AnswerReviewText(), Resources.ai, () => ToggleNode(treeNode_RightClick), Keys.None);
            subNodeMenu.AddItem(StringTable.TextImportText(), Resources.ai, () => ShowNodeTopics(treeNode_RightClick), Keys.None);
            subNodeMenu.AddItem(StringTable.ReviewText(), Resources.ai, () => SetNodeExpanded(treeNode_RightClick, false), Keys.None);
            subNodeMenu.AddItem(StringTable.ReviewEditText(), Resources.ai, () => SetNodeExpanded(treeNode_RightClick, true), Keys.None);
            subNodeMenu.AddItem(StringTable.ExportItemsText(), Resources.ai, () => ExportItems(treeNode_RightClick), Keys.None);
            subNodeMenu.AddSeparator();
            InitStatisticsMenu(subNodeMenu);
            subNodeMenu.AddSeparator();
            InitTopicToolsMenu(subNodeMenu);
            subNodeMenu.AddItem(StringTable.AssignTopicsText(), Resources.replace, () => ShowStatistics(treeNode_RightClick), Keys.None);

            this.rootMenu = new ActionMenu();
            // LoadNodeChildren needs level 1 or deeper, and this menu sits only on question-path
            // nodes, so Add always lands below an existing path node.
            rootMenu.AddItem(StringTable.AddText(), Resources.add_subnode, () => LoadNodeChildren(treeNode_RightClick), Keys.None);
            rootMenu.AddItem(StringTable.RenameText(), Resources.rename, () => ImportFileToNode(treeNode_RightClick), Keys.None);
            rootMenu.AddItem(StringTable.DeleteText(), Resources.delete, () => DeleteNode(treeNode_RightClick), Keys.None);
            rootMenu.AddSeparator();
            InitMoveMenu(rootMenu);
            InitSortMenu(rootMenu);
            rootMenu.AddSeparator();
            InitBatchEditMenu(rootMenu);
        }

        /// <summary>
        /// The chosen label, Word or Excel, is passed to ImportFile as the file type.
        /// </summary>
        private void InitImportMenu(ActionMenu menu)
        {
            var importImages = new Dictionary<string, Image>();
            importImages[StringTable.WordFileText()] = Resources.doc_file;
            importImages[StringTable.ExcelFileText()] = Resources.xls_file;
            menu.AddItemWithSubmenu(StringTable.ImportText(), Resources.Import_file, importImages, fileType => ImportFile(treeNode_RightClick, fileType));
        }

        /// <summary>
        /// Resolves the target notebook and question set from the node's root and category names.
        /// Both branches share one completion callback. On success it rebuilds path nodes from the
        /// set's questions in read-only mode, then saves. In both outcomes it shows a notification
        /// whose title includes the file type and whose body is the importer's message. Cancelling
        /// the file picker does nothing.
        /// </summary>
        private void ImportFile(PathTreeNode node, string fileType)
        {
            Notebook notebook = DataService.FindItem(node.GetRootName());
            QuestionSet curr_bank = notebook.FindCategory(node.GetCategoryName());
            OpenFileDialog openFileDialog = new OpenFileDialog();
            // Runs when the background import reports back, so it must not assume the dialog or
            // file picker is still open.
            Action<OperationResult> onImported = result =>
            {
                if (result.Success())
                {
                    if (parent.IsReadOnly())
                    {
                        foreach (QuizQuestion question in curr_bank.Questions())
                        {
                            // Empty segments are dropped: with separator S, the path "xSSy" gives
                            // ["x","y"]. The list is a fresh copy because CreateSubnodeEntities
                            // consumes it.
                            CreateSubnodeEntities(node, question.NodePath.Split(new string[] { StringTable.CachedText261() }, StringSplitOptions.RemoveEmptyEntries).ToList());
                        }
                    }
                    parent.SaveChanges();
                }
                NotificationHelper.ShowNotification(StringTable.ImportResultPrefix() + fileType + StringTable.ImportResultSuffix(), result.Message(), null);
            };

            if (fileType.Equals(StringTable.WordFileText()))
            {
                openFileDialog.Filter = StringTable.WordFilterText();
                if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    string fileName = openFileDialog.FileName;
                    ModalDialog dialog = ControlFactory.CreateModal(ModalSize.MEDIUM, ModalSize.SMALL);
                    CheckBox optionBox = ControlFactory.CreateCheckBox(StringTable.ImportOptionText(), 30, 0, 0, false);
                    dialog.AddControl(optionBox, 1f, false, StringTable.CachedText54());
                    dialog.SetCancelText(StringTable.CachedText207());
                    // The importer receives the inverse of the checkbox: a checked box passes
                    // false.
                    dialog.AddButton(StringTable.ImportText(), null, (sender, e) =>
                    {
                        bool option = !optionBox.Checked;
                        // The modal closes before the background import starts, so the dialog does
                        // not stay open during the import.
                        dialog.CloseDialog();
                        QuizImporter.ImportQuestionsInBackground(curr_bank, fileName, onImported, option);
                    }, StringTable.CachedText54(), StringTable.CachedText54());
                    dialog.SetTitle(StringTable.ImportWordTitle());
                    dialog.ShowDialog();
                }
            }
            else if (fileType.Equals(StringTable.ExcelFileText()))
            {
                openFileDialog.Filter = StringTable.ExcelFilterText();
                if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    String path = openFileDialog.FileName;
                    QuizImporter.ImportSpreadsheetInBackground(curr_bank, path, onImported);
                }
            }
        }

        private void InitExportMenu(ActionMenu menu)
        {
            var exportImages = new Dictionary<string, Image>();
            exportImages[StringTable.PreviewText()] = Resources.pdf_export;
            exportImages[StringTable.PdfSettingsText()] = Resources.pdf_file;
            exportImages[StringTable.ExcelExportText()] = Resources.xls_export;
            exportImages[StringTable.CsvExportText()] = Resources.csv_export;
            menu.AddItemWithSubmenu(StringTable.ExportText(), Resources.export, exportImages, fileType => ExportFile(treeNode_RightClick, fileType));
        }

        /// <summary>
        /// Finds the question set from the node's root and category names, then matches the chosen
        /// label against the four export labels; a label that matches none does nothing.
        /// </summary>
        private void ExportFile(PathTreeNode treeNode, string fileType)
        {
            var bank = DataService.FindItem(treeNode.GetRootName()).FindCategory(treeNode.GetCategoryName());
            if (fileType.Equals(StringTable.PreviewText()))
            {
                DocumentExporter.ShowPreview(bank);
            }
            else if (fileType.Equals(StringTable.PdfSettingsText()))
            {
                DocumentExporter.ShowSettingsDialog(bank);
            }
            else if (fileType.Equals(StringTable.ExcelExportText()))
            {
                DocumentExporter.SaveAsExcel(bank);
            }
            else if (fileType.Equals(StringTable.CsvExportText()))
            {
                DocumentExporter.SaveAsCsv(bank);
            }
        }

        /// <summary>
        /// The chosen label (mark, topic or prefix) goes to ApplyBatchEdit together with the
        /// right-clicked node.
        /// </summary>
        private void InitBatchEditMenu(ActionMenu menu)
        {
            var images = new Dictionary<string, Image>();
            images[StringTable.MarkText()] = Resources.score;
            images[StringTable.TopicText()] = Resources.topic;
            images[StringTable.PrefixText()] = Resources.add_text;
            menu.AddItemWithSubmenu(StringTable.BatchEditText(), Resources.apply, images, method => ApplyBatchEdit(treeNode_RightClick, method));
        }

        /// <summary>
        /// The single option label is passed to ShowTopicSummary, which does not use it and reads
        /// the right-clicked node instead.
        /// </summary>
        private void InitStatisticsMenu(ActionMenu menu)
        {
            var _Images = new Dictionary<string, Image>();
            _Images[StringTable.TopicStatisticsText()] = Resources.topic;
            menu.AddItemWithSubmenu(StringTable.StatisticsText(), Resources.statistics, _Images, ShowTopicSummary);
        }

        private void InitTopicToolsMenu(ActionMenu menu)
        {
            var useSerial = new Dictionary<String, Image>();
            useSerial[StringTable.SelectQuestionsText()] = Resources.delete;
            useSerial[StringTable.TargetTopicText()] = Resources.add;
            useSerial[StringTable.SubtopicText()] = Resources.add;
            useSerial[StringTable.TopicSelectionText()] = Resources.instruction;
            menu.AddItemWithSubmenu(StringTable.TopicToolsText(), Resources.more, useSerial, method => ApplyTopicTool(treeNode_RightClick, method));
        }

        /// <summary>
        /// Every tool receives the notebook and question set of the right-clicked node. The
        /// question-selection tools receive a new list copied from the set, not the set's own list.
        /// </summary>
        private void ApplyTopicTool(PathTreeNode treeNode, String method)
        {
            Notebook notebook = DataService.FindItem(treeNode.GetRootName());
            QuestionSet bank = notebook.FindCategory(treeNode.GetCategoryName());
            if (method.Equals(StringTable.SelectQuestionsText()))
            {
                QuestionBatchActions.PromptQuestionSelection(parent, notebook, new List<QuizQuestion>(bank.Questions()));
                return;
            }
            if (method.Equals(StringTable.TargetTopicText()))
            {
                QuestionBatchActions.PromptTargetTopic(parent, notebook, bank);
                return;
            }
            if (method.Equals(StringTable.SubtopicText()))
            {
                QuestionBatchActions.PromptSubtopicChoice(parent, bank);
                return;
            }
            if (method.Equals(StringTable.TopicSelectionText()))
            {
                QuestionBatchActions.PromptTopicSelection(parent, notebook, new List<QuizQuestion>(bank.Questions()));
            }
        }

        private void InitGenerateMenu(ActionMenu menu)
        {
            var images = new Dictionary<string, Image>();
            images[StringTable.GenerateQuizText()] = Resources.construct;
            images[StringTable.GenerateByTopicText()] = Resources.construct;
            images[StringTable.CountBasedText()] = Resources.construct;
            images[StringTable.ImportJsonText()] = Resources.construct;
            menu.AddItemWithSubmenu(StringTable.GenerateText(), Resources.construct, images, method => Construct(treeNode_RightClick, method));
        }

        /// <summary>
        /// The generator is bound to the notebook at the node's root, so the result is the same
        /// whichever depth of node was right-clicked. A label that matches none of the four does
        /// nothing.
        /// </summary>
        private void Construct(PathTreeNode node, string conversionMethod)
        {
            Notebook notebook = DataService.FindItem(node.GetRootName());
            QuizGenerator constructionTask = new QuizGenerator(parent, notebook);
            if (conversionMethod.Equals(StringTable.GenerateQuizText()))
            {
                constructionTask.GenerateQuiz();
                return;
            }

            if (conversionMethod.Equals(StringTable.GenerateByTopicText()))
            {
                constructionTask.GenerateByTopic();
                return;
            }

            if (conversionMethod.Equals(StringTable.CountBasedText()))
            {
                constructionTask.StartCountBased();
                return;
            }

            if (conversionMethod.Equals(StringTable.ImportJsonText()))
            {
                constructionTask.ImportFromJson();
            }
        }

        /// <summary>
        /// Chooses scope by depth: the whole notebook for a root, one set for a category, or the
        /// questions under the node's item path for deeper nodes. An empty scope shows a message
        /// and stops. Each edit runs only in the confirm callback, applies the value to every
        /// question in scope, and saves once afterwards.
        /// </summary>
        private void ApplyBatchEdit(PathTreeNode node, string method)
        {
            List<QuizQuestion> questions = new List<QuizQuestion>();
            Notebook notebook = DataService.FindItem(node.GetRootName());
            if (node.IsRoot())
            {
                questions = notebook.GetAllCards();
            }
            else if (node.IsCategory())
            {
                QuestionSet bank = notebook.FindCategory(node.GetCategoryName());
                questions = bank.Questions();
            }
            else
            {
                QuestionSet bank = notebook.FindCategory(node.GetCategoryName());
                questions = bank.FindQuestions(node.GetItemPath());
            }
            int count = questions.Count;
            if (count == 0)
            {
                ControlFactory.ShowMessageDialog(StringTable.NoQuestionsText(), StringTable.BatchEditText(), StringTable.CachedText54(), null, null);
                return;
            }

            if (method.Equals(StringTable.MarkText()))
            {
                // The mark must be a number from 0 to 1000, and it is written unchanged to each
                // question in scope.
                DialogHelpers.ShowCountMessage(method, count, ValidationRules.CreateFloatField(StringTable.ValueFieldText(), 0f, 1000f), value =>
                {
                    foreach (QuizQuestion question in questions)
                    {
                        question.Mark = value;
                    }
                    parent.SaveChanges();
                });
                return;
            }

            if (method.Equals(StringTable.TopicText()))
            {
                DialogHelpers.ShowCountMessage(method, count, ValidationRules.CreateTopicField(StringTable.TopicText(), null), value =>
                {
                    foreach (QuizQuestion question in questions)
                    {
                        // The entered text goes through CollapseUpperText, and the result is both
                        // added to the notebook's tags and set as each question's topic.
                        string topic = QuizHelpers.CollapseUpperText(value);
                        notebook.AddTags(new string[] { topic });
                        question.Topic = topic;
                    }
                    parent.SaveChanges();
                });
                return;
            }

            if (method.Equals(StringTable.PrefixText()))
            {
                DialogHelpers.ShowCountMessage(method, count, null, value =>
                {
                    foreach (QuizQuestion question in questions)
                    {
                        // For prefix P and question text Q, the new text is P, then the
                        // CachedText148 text, then Q. Running it twice prefixes twice.
                        question.Question = value + StringTable.CachedText148() + question.Question;
                    }
                    parent.SaveChanges();
                });
            }
        }

        /// <summary>
        /// The chosen label goes to MoveNode. Any label other than up, down or the CachedText172
        /// text is handled as move-to-bottom there.
        /// </summary>
        private void InitMoveMenu(ActionMenu menu)
        {
            var moveNode = new Dictionary<String, Image>();
            moveNode[StringTable.MoveUpText()] = Resources.move_node_up;
            moveNode[StringTable.MoveDownText()] = Resources.move_node_down;
            moveNode[StringTable.CachedText172()] = Resources.move_top;
            moveNode[StringTable.MoveBottomText()] = Resources.move_bottom;
            menu.AddItemWithSubmenu(StringTable.MoveText(), Resources.move, moveNode, direction => MoveNode(treeNode_RightClick, direction));
        }

        /// <summary>
        /// SortNodes does not save by itself. This wrapper saves only in read-only mode, so
        /// otherwise the sorted order is persisted by a later save.
        /// </summary>
        private void InitSortMenu(ActionMenu menu)
        {
            var sort_Images = new Dictionary<String, Image>();
            sort_Images[StringTable.AscendingText()] = Resources.ascending_sorting;
            sort_Images[StringTable.DescendingText()] = Resources.descending_sorting;
            menu.AddItemWithSubmenu(StringTable.SortText(), Resources.sort, sort_Images, sortImage =>
            {
                SortNodes(treeNode_RightClick, sortImage);
                if (parent.IsReadOnly())
                {
                    parent.SaveChanges();
                }
            });
        }

        /// <summary>
        /// Lets the user pick a project name and adds a top-level node for it. This only changes
        /// the tree; nothing is saved here.
        /// </summary>
        public void ReloadQuestions()
        {
            DialogHelpers.PickProjectNode(DataService, name => CreateNode(name));
        }

        /// <summary>
        /// Appends the node at the end of the top level with the notebook menu attached. It has no
        /// children until the caller adds them.
        /// </summary>
        public PathTreeNode CreateNode(String rootText)
        {
            PathTreeNode node = new PathTreeNode(rootText);
            this.questionTree.Nodes.Add(node);
            node.ContextMenuStrip = nodeMenu.Menu();

            return node;
        }

        /// <summary>
        /// Works only on a top-level node whose notebook exists. After a column set is picked, the
        /// new question-set node is added under it through AddSiblingNode.
        /// </summary>
        public void OpenNode(PathTreeNode rootNode)
        {
            if (rootNode.Level > 0) return;

            Notebook notebook = DataService.FindItem(rootNode.Text);
            if (notebook == null) return;

            DialogHelpers.PickColumnSet(notebook, new Action<string>(
                text =>
                {
                    AddSiblingNode(rootNode, text);
                }));
        }

        /// <summary>
        /// Needs a category or deeper node. The dialog receives the node's item path and the texts
        /// of its existing children. When the node is an empty item, the question at that path is
        /// passed as well; otherwise null is passed. The confirmed text becomes a child node
        /// through AddChildNode.
        /// </summary>
        public void LoadNodeChildren(PathTreeNode parentNode)
        {
            if (parentNode.Level < 1) return;

            QuestionSet bank = DataService.FindItem(parentNode.GetRootName()).FindCategory(parentNode.GetCategoryName());

            var view = parentNode.GetItemPath();
            var trunks = parentNode.GetChildTexts();

            QuizQuestion trunk = null;
            if (parentNode.IsEmptyItem())
            {
                trunk = bank.FindQuestion(view);
            }

            DialogHelpers.RunNodePathTask(bank, view, trunks, trunk, new Action<string>(
               text =>
               {
                   AddChildNode(parentNode, text);
               }));
        }

        /// <summary>
        /// Adds the path node, then rebuilds the question set's questions from the category node's
        /// leaf paths, so the tree's shape and order decide the set's questions. The change is
        /// saved.
        /// </summary>
        public PathTreeNode AddChildNode(PathTreeNode parentNode, string nodeString)
        {
            PathTreeNode node = parentNode.AddChild(nodeString, true);
            node.StateImageIndex = 0;
            node.ContextMenuStrip = rootMenu.Menu();

            QuestionSet bank = DataService.FindItem(parentNode.GetRootName()).FindCategory(parentNode.GetCategoryName());
            PathTreeNode ptnode = parentNode.GetCategoryNode();
            bank.AddQuestions(ptnode.GetLeafPaths());
            parent.SaveChanges();

            return node;
        }

        /// <summary>
        /// Recursive: it takes the first segment, reuses or adds the child with that text, and
        /// recurses on the rest. For example, with [A,B] under a set node it handles A, then B; B
        /// becomes the last node and gets state image 0. The caller's list is emptied by RemoveAt,
        /// and a null or empty list returns at once.
        /// </summary>
        public void CreateSubnodeEntities(PathTreeNode parentNode, List<string> nodeStrings)
        {
            if (nodeStrings == null || nodeStrings.Count == 0)
            {
                return;
            }
            string firstNode = nodeStrings[0];
            PathTreeNode node = parentNode.FindOrAddChild(firstNode);
            node.ContextMenuStrip = rootMenu.Menu();

            nodeStrings.RemoveAt(0);
            if (nodeStrings.Count == 0)
            {
                node.StateImageIndex = 0;
            }

            CreateSubnodeEntities(node, nodeStrings);
        }

        /// <summary>
        /// Adds the question-set node as a child of parentNode, with the set menu. With pending
        /// changes, an empty set gets one new question. A locked data service marks the node with
        /// state image 0.
        /// </summary>
        public PathTreeNode AddSiblingNode(PathTreeNode parentNode, string subNodeTxt)
        {
            PathTreeNode node = parentNode.AddChild(subNodeTxt, true);
            node.ContextMenuStrip = subNodeMenu.Menu();

            QuestionSet bank = DataService.FindItem(node.GetRootName()).FindCategory(node.GetCategoryName());
            if (parent.HasPendingChanges() && bank.QuestionCount() == 0)
            {
                bank.AddQuestion();
            }

            if (DataService.IsLocked())
            {
                node.StateImageIndex = 0;
            }

            return node;
        }

        /// <summary>
        /// Picks the rename dialog by depth. A root renames the notebook, and a category renames
        /// the set inside its notebook. A path node goes through MoveNodeTask with its parent's
        /// item path, its own text and its siblings' texts. All three end in RenameNode.
        /// </summary>
        public void ImportFileToNode(PathTreeNode treeNode)
        {
            Notebook notebook = DataService.FindItem(treeNode.GetRootName());

            if (treeNode.IsRoot())
            {
                DialogHelpers.RenameEntityWithCallback(notebook, new Action<string>(
                    text =>
                    {
                        RenameNode(treeNode, text);
                    }), null);
            }
            else if (treeNode.IsCategory())
            {
                DialogHelpers.RenameNodeInContainer(notebook.FindCategory(treeNode.GetCategoryName()), new Action<string>(
                    text =>
                    {
                        RenameNode(treeNode, text);
                    }));
            }
            else
            {
                QuestionSet bank = notebook.FindCategory(treeNode.GetCategoryName());
                // Nodes below the category level always have a parent, so this cast has a node to
                // work on.
                PathTreeNode parentNode = treeNode.Parent as PathTreeNode;
                DialogHelpers.MoveNodeTask(bank, parentNode.GetItemPath(), treeNode.Text, parentNode.GetChildTexts(), new Action<string>(
                text =>
                {
                    RenameNode(treeNode, text);
                }));
            }
        }

        /// <summary>
        /// The old text is captured before the node changes because the parent needs both names.
        /// For a root the section title is updated; for a category the parent is told the notebook
        /// name and both names. A path node only changes its text, and in every case the change is
        /// saved.
        /// </summary>
        public void RenameNode(PathTreeNode treeNode, String text)
        {
            string oldText = treeNode.Text;
            Notebook notebook = DataService.FindItem(treeNode.GetRootName());
            if (treeNode.IsRoot())
            {
                parent.SetSectionTitle(oldText, text);
            }
            else if (treeNode.IsCategory())
            {
                parent.ShowDialog(notebook.GetName(), oldText, text);
            }
            treeNode.Text = text;
            parent.SaveChanges();
        }

        /// <summary>
        /// Only roots and categories can be cloned; on deeper nodes this does nothing. The
        /// confirmed name goes to InsertNode.
        /// </summary>
        public void CloneNode(PathTreeNode treeNode)
        {
            Notebook notebook = DataService.FindItem(treeNode.GetRootName());
            if (treeNode.IsRoot())
            {
                DialogHelpers.CopyEntityTask(notebook, text => InsertNode(treeNode, text));
            }
            else if (treeNode.IsCategory())
            {
                DialogHelpers.RenameNodeDialog(notebook.FindCategory(treeNode.GetCategoryName()), text => InsertNode(treeNode, text));
            }
        }

        /// <summary>
        /// A clone of a top-level node joins the top level with the notebook menu; any other clone
        /// is added beside its source, under the same parent, with the set menu. Either way it goes
        /// at the end, and AppendCopies is then called on the source with the clone.
        /// </summary>
        public void InsertNode(PathTreeNode treeNode, string text)
        {
            PathTreeNode cloned_treeNode = new PathTreeNode(text);
            if (treeNode.Level == 0)
            {
                cloned_treeNode.ContextMenuStrip = nodeMenu.Menu();
                questionTree.Nodes.Add(cloned_treeNode);
            }
            else
            {
                cloned_treeNode.ContextMenuStrip = subNodeMenu.Menu();
                treeNode.Parent.Nodes.Add(cloned_treeNode);
            }
            treeNode.AppendCopies(cloned_treeNode);
        }

        /// <summary>
        /// The notebook is resolved before the confirmation, so the callback uses the one found at
        /// right-click time. On confirm, a root's notebook is reset, a category's set is deleted,
        /// and a path node's matching questions are reset. The node and any ancestors it leaves
        /// empty are then removed, and the change is saved.
        /// </summary>
        public void DeleteNode(PathTreeNode treeNode)
        {
            Notebook notebook = DataService.FindItem(treeNode.GetRootName());
            string nodeText = treeNode.Text;
            string message = String.Format(StringTable.DeleteConfirmFormat(), nodeText);
            string title = StringTable.DeleteTitlePrefix() + nodeText;
            ControlFactory.ShowMessageDialog(message, title, StringTable.DeleteText(), dialog =>
            {
                if (treeNode.IsRoot())
                {
                    notebook.ResetState();
                }
                else if (treeNode.IsCategory())
                {
                    notebook.FindCategory(treeNode.GetCategoryName()).Delete();
                }
                else
                {
                    notebook.FindCategory(treeNode.GetCategoryName()).ResetMatching(treeNode.GetItemPath());
                }
                treeNode.RemoveWithEmptyParents();
                parent.SaveChanges();
            }, null);
        }

        /// <summary>
        /// When the question's path has no node in the tree, the question is left untouched.
        /// Otherwise the question is removed before its node and any emptied ancestors.
        /// </summary>
        public void RemoveNode(QuizQuestion question)
        {
            PathTreeNode node = PathTreeNode.FindNodeByPath(questionTree, question.GetPathSegments());
            if (node == null)
            {
                return;
            }
            question.Remove2();
            node.RemoveWithEmptyParents();
        }

        /// <summary>
        /// Non-modal search over the notebook of the right-clicked node. The search runs from the
        /// button or from Enter in the text box. An empty term does nothing. In plain mode the term
        /// is escaped so regex characters match literally, and an invalid regex in regex mode is
        /// silently ignored. Results are written into the embedded browser as an HTML table.
        /// </summary>
        public void ShowSearchDialog(PathTreeNode treeNode)
        {
            List<string> modes = new List<string>();
            modes.Add(StringTable.PlainMatchText());
            modes.Add(StringTable.RegexMatchText());
            Notebook notebook = DataService.FindItem(treeNode.GetRootName());
            ModalDialog dialog = ControlFactory.CreateModal(ModalSize.MEDIUM, ModalSize.LARGE);
            TextBox searchBox = dialog.AddTextField(StringTable.SearchTermText(), 0.7f, StringTable.CachedText54(), false, StringTable.CachedText54(), null).GetTextBox();
            ComboBox modeBox = dialog.AddComboField(StringTable.MatchModeText(), modes, 0.3f, modes[0], false, StringTable.CachedText54(), null).GetComboBox();
            WebBrowser browser = ControlFactory.CreateWebBrowser(0, 0, 100, 50);
            browser.ScrollBarsEnabled = true;
            dialog.AddControl(browser, 1f, 0.7f, false, StringTable.CachedText54());
            dialog.SetTitle(StringTable.SearchTitlePrefix() + notebook.GetName());
            dialog.SetCancelText(StringTable.CloseText());

            Action search = () =>
            {
                string text = searchBox.Text;
                if (string.IsNullOrEmpty(text))
                {
                    return;
                }
                Regex regex;
                try
                {
                    // Case-insensitive in both modes; for example "c++" in plain mode becomes an
                    // escaped pattern and matches the literal text "C++".
                    regex = new Regex(modeBox.SelectedIndex == 0 ? Regex.Escape(text) : text, RegexOptions.IgnoreCase);
                }
                catch (ArgumentException)
                {
                    return;
                }
                // Rows are numbered from 1 and only questions with at least one match use up a
                // number, so the numbers have no gaps.
                int index = 0;
                string cellStyle = StringTable.TableCellStyle();
                string html = StringTable.TableHeaderStart() + cellStyle + StringTable.TableHeaderCell1() + cellStyle + StringTable.TableHeaderCell2() + cellStyle + StringTable.TableHeaderCell3() + cellStyle + StringTable.TableHeaderEnd();
                notebook.ForEachCard((QuizQuestion question) =>
                {
                    // Matches are summed across the question text, every option and the
                    // explanation: 2 in the text plus 1 in an option gives a row with count 3.
                    int count = 0;
                    count += regex.Matches(question.Question).Count;
                    foreach (string option in question.Options)
                    {
                        count += regex.Matches(option).Count;
                    }
                    count += regex.Matches(question.Explanation).Count;
                    if (count > 0)
                    {
                        index++;
                        html += string.Format(StringTable.SearchRowFormat(), cellStyle, index, cellStyle, question.GetDocument().Name(), cellStyle, question.GetPathOrNumber(), cellStyle, count);
                    }
                });
                // The rows are wrapped in the page start and end only after every card has been
                // visited, so the browser gets one complete document.
                html = StringTable.HtmlStart() + html + StringTable.HtmlEnd();
                string documentText = QuestionFormatter.WrapWithClass(html, StringTable.CachedText54());
                browser.DocumentText = documentText;
            };

            searchBox.KeyPress += (sender, e) =>
            {
                if (e.KeyChar == '\r')
                {
                    search();
                    // Marking Enter as handled stops the text box from handling that key after the
                    // search runs.
                    e.Handled = true;
                }
            };
            dialog.AddButton(StringTable.SearchText(), null, (sender, e) => search(), StringTable.CachedText54(), StringTable.CachedText54());
            dialog.Show(parentControl.FindForm());
        }

        /// <summary>
        /// A root collects image files from each set's ContentFiles, and a category from its
        /// AllFiles. A file counts as an image when its extension, including the dot, is in the
        /// image list. Deeper nodes collect nothing, but the viewer still opens with an empty list.
        /// </summary>
        public void ShowRelatedPictures(PathTreeNode treeNode)
        {
            List<String> paths = new List<string>();
            Notebook notebook = DataService.FindItem(treeNode.GetRootName());
            if (treeNode.IsRoot())
            {
                notebook.ForEachCategory((QuestionSet bank) =>
                {
                    foreach (var path in bank.ContentFiles())
                    {
                        if (CustomGraphics.IMAGE_EXTENSION_LIST.Contains(System.IO.Path.GetExtension(path)))
                        {
                            paths.Add(path);
                        }
                    }
                });
            }
            else if (treeNode.IsCategory())
            {
                foreach (var path in notebook.FindCategory(treeNode.GetCategoryName()).AllFiles())
                {
                    if (CustomGraphics.IMAGE_EXTENSION_LIST.Contains(System.IO.Path.GetExtension(path)))
                    {
                        paths.Add(path);
                    }
                }
            }
            ImageReviewer form = new ImageReviewer(paths);
            form.ShowReview(null);
        }

        /// <summary>
        /// Only top-level nodes open this dialog, and it opens non-modal, for the node's notebook.
        /// </summary>
        public void ShowFilterDialog(PathTreeNode treeNode)
        {
            if (!treeNode.IsRoot()) return;
            SettingsDialog modify_NodeContents = new SettingsDialog(DataService.FindItem(treeNode.GetRootName()));
            modify_NodeContents.Show();
        }

        /// <summary>
        /// Moves the tree node first, then mirrors the move in the data. A root moves its notebook
        /// in the data service, and a category moves its set within the notebook. A path node has
        /// no move of its own: the set's questions are rebuilt from the category's leaf paths in
        /// their new order. For example, Up on a category at index 2 moves the node to index 1 and
        /// calls MoveCategory with -1.
        /// </summary>
        public void MoveNode(PathTreeNode node, string direction)
        {
            Notebook notebook = DataService.FindItem(node.GetRootName());
            if (direction.Equals(StringTable.MoveUpText()))
            {
                node.MoveBy(-1);
                if (node.IsRoot())
                {
                    DataService.MoveItem(notebook, -1);
                    return;
                }
                if (node.IsCategory())
                {
                    QuestionSet bank = notebook.FindCategory(node.GetCategoryName());
                    notebook.MoveCategory(bank, -1);
                    return;
                }
                notebook.FindCategory(node.GetCategoryName()).AddQuestions(node.GetCategoryNode().GetLeafPaths());
                return;
            }

            if (direction.Equals(StringTable.MoveDownText()))
            {
                node.MoveBy(1);
                if (node.IsRoot())
                {
                    DataService.MoveItem(notebook, 1);
                    return;
                }
                if (node.IsCategory())
                {
                    QuestionSet bank = notebook.FindCategory(node.GetCategoryName());
                    notebook.MoveCategory(bank, 1);
                    return;
                }
                notebook.FindCategory(node.GetCategoryName()).AddQuestions(node.GetCategoryNode().GetLeafPaths());
                return;
            }

            if (direction.Equals(StringTable.CachedText172()))
            {
                node.MoveToIndex(0);
                if (node.IsRoot())
                {
                    DataService.MoveItemTo(notebook, 0);
                    return;
                }
                if (node.IsCategory())
                {
                    QuestionSet bank = notebook.FindCategory(node.GetCategoryName());
                    notebook.MoveCategoryTo(bank, 0);
                    return;
                }
                notebook.FindCategory(node.GetCategoryName()).AddQuestions(node.GetCategoryNode().GetLeafPaths());
                return;
            }

            // Reached by any label not matched above, which includes the bottom label.
            node.MoveToEnd();
            if (node.IsRoot())
            {
                DataService.MoveItemToEnd(notebook);
                return;
            }
            if (node.IsCategory())
            {
                QuestionSet bank = notebook.FindCategory(node.GetCategoryName());
                notebook.MoveCategoryToEnd(bank);
                return;
            }
            notebook.FindCategory(node.GetCategoryName()).AddQuestions(node.GetCategoryNode().GetLeafPaths());
        }

        public void SortNodes(PathTreeNode treeNode, String sortImage)
        {
            // Any label other than the ascending one sorts descending.
            bool ascending = sortImage.Equals(StringTable.AscendingText());

            SortNodes(treeNode, ascending);
        }

        /// <summary>
        /// A node with zero or one child has nothing to sort. Below a root, the question sets are
        /// sorted in the same direction. Below a category or path node, the set's questions are
        /// rebuilt from the category's leaf paths so their order follows the tree. Nothing is saved
        /// here.
        /// </summary>
        public void SortNodes(PathTreeNode treeNode, bool ascending)
        {
            if (treeNode.Nodes.Count <= 1)
            {
                return;
            }
            Notebook notebook = DataService.FindItem(treeNode.GetRootName());
            treeNode.SortChildren(ascending);
            if (treeNode.IsRoot())
            {
                notebook.SortCategories(ascending);
                return;
            }
            QuestionSet bank = notebook.FindCategory(treeNode.GetCategoryName());
            PathTreeNode categoryNode = treeNode.GetCategoryNode();
            bank.AddQuestions(categoryNode.GetLeafPaths());
        }

        /// <summary>
        /// Depth-first: each node's children are sorted before the walk goes into them, and leaves
        /// stop at SortNodes' child-count check.
        /// </summary>
        private void SortNodesRecursive(PathTreeNode treeNode, bool ascending)
        {
            SortNodes(treeNode, ascending);
            foreach (TreeNode child in treeNode.Nodes)
            {
                SortNodesRecursive(child as PathTreeNode, ascending);
            }
        }

        public Control GetControl()
        {
            return parentControl;
        }

        /// <summary>
        /// Keeps a 16-pixel margin on each side of the tree and stretches it from its fixed top to
        /// the panel bottom. For example, a width of 300 gives a tree 268 wide, and a height of 500
        /// with the tree top at T gives 500 minus T.
        /// </summary>
        public void ResizeLayout(int width, int height)
        {
            int margin = 16;
            parentControl.Width = width;
            parentControl.Height = height;
            questionTree.Width = width - 2 * margin;
            questionTree.Height = height - questionTree.Top;
        }

        private void OnContentChanged()
        {
            ReloadSelection();
        }

        /// <summary>
        /// Finds the set's node by its path parts; AddQuestionNodes does nothing when no node
        /// matches.
        /// </summary>
        public void AddTopicNodes(QuestionSet bank)
        {
            PathTreeNode node = PathTreeNode.FindNodeByPath(questionTree, bank.PathParts());
            AddQuestionNodes(bank, node);
        }

        /// <summary>
        /// Runs only when the data service has items. It adds the path nodes for every question of
        /// the set, reusing existing nodes through CreateSubnodeEntities.
        /// </summary>
        public void AddQuestionNodes(QuestionSet bank, PathTreeNode node)
        {
            if (node == null)
            {
                return;
            }
            if (DataService.HasItems())
            {
                foreach (QuizQuestion question in bank.Questions())
                {
                    CreateSubnodeEntities(node, question.NodePath.Split(new string[] { StringTable.CachedText261() }, StringSplitOptions.RemoveEmptyEntries).ToList());
                }
            }
        }

        /// <summary>
        /// Rebuilds the whole tree from the active panel. The current notebook and set are read
        /// before the loop. For each notebook a top-level node is added, then its set nodes and
        /// question-path nodes. A set node is expanded when its name equals the current set's name,
        /// and only the current notebook's root stays expanded. The highlight is reset because
        /// every old node is gone; ReloadSelection sets it again on the next content change.
        /// </summary>
        public void RebuildTree()
        {
            questionTree.Nodes.Clear();
            Notebook currentNotebook = DataService.CurrentItem();
            QuestionSet currentBank = DataService.CurrentItemData();
            foreach (Notebook notebook in DataService.Items)
            {
                PathTreeNode rootNode = CreateNode(notebook.GetName());
                foreach (QuestionSet bank in notebook.GetCategories())
                {
                    PathTreeNode bankNode = AddSiblingNode(rootNode, bank.Name());
                    if (DataService.HasItems())
                    {
                        AddQuestionNodes(bank, bankNode);
                        if (currentBank != null && currentBank.Name().Equals(bankNode.Text))
                        {
                            bankNode.Expand();
                        }
                    }
                }
                if (currentNotebook != null && currentNotebook.GetName().Equals(rootNode.Text))
                {
                    rootNode.Expand();
                }
                else
                {
                    rootNode.Collapse();
                }
            }
            SelectedNode = null;
        }

        /// <summary>
        /// A root opens the review with all of the notebook's cards and true. Any other node is
        /// looked up as a set by its own text, so this fits category nodes.
        /// </summary>
        public void ToggleNode(PathTreeNode treeNode)
        {
            Notebook notebook = DataService.FindItem(treeNode.GetRootName());
            if (treeNode.IsRoot())
            {
                AnswerReviewView.ShowReview(parent, notebook.GetAllCards(), true);
                return;
            }
            QuestionSet bank = notebook.FindCategory(treeNode.Text);
            AnswerReviewView.ShowReview(parent, bank.Questions(), false);
        }

        /// <summary>
        /// The set is found by the node's own text. After the text import, nodes for every question
        /// in the set are added under this node and the change is saved.
        /// </summary>
        public void ShowNodeTopics(PathTreeNode treeNode)
        {
            Notebook notebook = DataService.FindItem(treeNode.GetRootName());
            QuestionSet bank = notebook.FindCategory(treeNode.Text);
            TextImportController controller = new TextImportController(bank, () =>
            {
                AddQuestionNodes(bank, treeNode);
                parent.SaveChanges();
            });
            controller.Show();
        }

        /// <summary>
        /// Review opens read-only and ReviewEdit opens editable. A root passes all of the
        /// notebook's cards, and other nodes pass the set named by their text.
        /// </summary>
        public void SetNodeExpanded(PathTreeNode treeNode, bool editable)
        {
            Notebook notebook = DataService.FindItem(treeNode.GetRootName());
            if (treeNode.IsRoot())
            {
                ReviewPanel.Show(parent, notebook.GetAllCards(), editable, true);
                return;
            }
            QuestionSet bank = notebook.FindCategory(treeNode.Text);
            ReviewPanel.Show(parent, bank.Questions(), editable, false);
        }

        /// <summary>
        /// Only roots and categories fill the list; deeper nodes open the clusterer with an empty
        /// list.
        /// </summary>
        public void ShowQuestions(PathTreeNode treeNode)
        {
            List<QuizQuestion> questions = new List<QuizQuestion>();
            Notebook notebook = DataService.FindItem(treeNode.GetRootName());
            if (treeNode.IsRoot())
            {
                questions = notebook.GetAllCards();
            }
            else if (treeNode.IsCategory())
            {
                questions = notebook.FindCategory(treeNode.GetCategoryName()).Questions();
            }
            CardClusterer clusterer = new CardClusterer(questions);
            clusterer.ShowClusterDialog();
        }

        /// <summary>
        /// Same scope rules as ShowQuestions: roots and categories give questions, deeper nodes
        /// give an empty list.
        /// </summary>
        public void ShowStatistics(PathTreeNode treeNode)
        {
            List<QuizQuestion> questions = new List<QuizQuestion>();
            Notebook notebook = DataService.FindItem(treeNode.GetRootName());
            if (treeNode.IsRoot())
            {
                questions = notebook.GetAllCards();
            }
            else if (treeNode.IsCategory())
            {
                questions = notebook.FindCategory(treeNode.GetCategoryName()).Questions();
            }
            TopicAssigner.ShowTopicPicker(questions);
        }

        /// <summary>
        /// Maps each set's name to its cloned questions and serializes the map with Json.NET before
        /// the save dialog opens. A set with the same name as an earlier one replaces its entry.
        /// The JSON extension is added when missing, and cancelling writes nothing.
        /// </summary>
        public void ExportQuestions(PathTreeNode treeNode)
        {
            Notebook notebook = DataService.FindItem(treeNode.GetRootName());
            var export = new Dictionary<string, List<QuizQuestion>>();
            foreach (QuestionSet bank in notebook.GetCategories())
            {
                export[bank.Name()] = bank.CloneQuestions();
            }
            string json = JsonConvert.SerializeObject(export);
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            if (saveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                string fileName = saveFileDialog.FileName;
                if (!fileName.EndsWith(StringTable.JsonExtension()))
                {
                    fileName += StringTable.JsonExtension();
                }
                File.WriteAllText(fileName, json);
            }
        }

        /// <summary>
        /// Does nothing when the active panel has no items. For each set it maps every question's
        /// node path to plain text: the question text goes through one string replacement,
        /// formatting and HTML stripping. Questions with the same node path keep the last text. The
        /// file is written and then passed to EncryptFile.
        /// </summary>
        public void ExportQuestionTexts(PathTreeNode treeNode)
        {
            if (!DataService.HasItems())
            {
                return;
            }
            Notebook notebook = DataService.FindItem(treeNode.GetRootName());
            var export = new Dictionary<string, Dictionary<string, string>>();
            foreach (QuestionSet bank in notebook.GetCategories())
            {
                var texts = new Dictionary<string, string>();
                bank.ForEachQuestion(question =>
                {
                    texts[question.NodePath] = GeneralUtility.HtmlToPlainText(QuestionFormatter.FormatText(question.Question.Replace(StringTable.CachedText259(), StringTable.CachedText71()), null, true));
                });
                export[bank.Name()] = texts;
            }
            string json = JsonConvert.SerializeObject(export);
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            if (saveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                string fileName = saveFileDialog.FileName;
                if (!fileName.EndsWith(StringTable.JsonExtension()))
                {
                    fileName += StringTable.JsonExtension();
                }
                File.WriteAllText(fileName, json);
                CryptoHelper.EncryptFile(fileName, StringTable.CachedText54(), null);
            }
        }

        /// <summary>
        /// Five settings share one submenu. The chosen label decides which notebooks are targeted
        /// and which field rule EditSettings uses.
        /// </summary>
        private void InitSettingsMenu()
        {
            var images = new Dictionary<string, Image>();
            images[StringTable.ThemeSettingText()] = Resources.settings;
            images[StringTable.DailyLimitSettingText()] = Resources.settings;
            images[StringTable.SequenceSettingText()] = Resources.settings;
            images[StringTable.VersionSettingText()] = Resources.settings;
            images[StringTable.EnabledSettingText()] = Resources.settings;
            sortMenu.AddItemWithSubmenu(StringTable.SettingsMenuText(), Resources.settings, images, ChooseSettingsTargets);
        }

        /// <summary>
        /// The default rule accepts decimals from 1 to 1000000; the sequence setting uses a number
        /// rule instead, and the enabled setting an integer from 0 to 1. Invalid input keeps the
        /// dialog open. A valid value is trimmed and applied to every chosen notebook, and then the
        /// dialog closes. No save is made here.
        /// </summary>
        private void EditSettings(string setting, List<Notebook> notebooks)
        {
            ModalDialog dialog = ControlFactory.CreateModal(ModalSize.MEDIUM, ModalSize.SMALL);
            dialog.SetCancelText(StringTable.CachedText207());
            dialog.SetTitle(StringTable.SettingsMenuText());
            var rule = ValidationRules.CreateFloatField(StringTable.ValueFieldText(), 1f, 1000000f);
            if (setting.Equals(StringTable.SequenceSettingText()))
            {
                rule = ValidationRules.CreateNumberField(StringTable.ValueFieldText());
            }
            if (setting.Equals(StringTable.EnabledSettingText()))
            {
                rule = ValidationRules.CreateIntegerField(StringTable.ValueFieldText(), 0, 1);
            }
            TextBox valueBox = dialog.AddTextField(setting, 1f, StringTable.CachedText54(), false, StringTable.CachedText54(), rule).GetTextBox();
            dialog.AddButton(StringTable.ConfirmText(), null, (sender, e) =>
            {
                if (!dialog.ValidateInputs())
                {
                    return;
                }
                string value = valueBox.Text.Trim();
                foreach (Notebook notebook in notebooks)
                {
                    if (setting.Equals(StringTable.ThemeSettingText()))
                    {
                        notebook.SetTheme(value);
                    }
                    else if (setting.Equals(StringTable.SequenceSettingText()))
                    {
                        notebook.SetSequence(value);
                    }
                    else if (setting.Equals(StringTable.DailyLimitSettingText()))
                    {
                        // The field rule here accepts decimals, so the value is read as a number
                        // first and Convert.ToInt32 then rounds it by banker's rounding.
                        notebook.SetDailyLimit(Convert.ToInt32(Convert.ToDouble(value, System.Globalization.CultureInfo.InvariantCulture)));
                    }
                    else if (setting.Equals(StringTable.VersionSettingText()))
                    {
                        // Handled like the daily limit, so a version of 2.5 is stored as 2 and 3.5
                        // as 4.
                        notebook.SetVersion(Convert.ToInt32(Convert.ToDouble(value, System.Globalization.CultureInfo.InvariantCulture)));
                    }
                    else if (setting.Equals(StringTable.EnabledSettingText()))
                    {
                        // Input that passes the 0-to-1 rule turns 1 into enabled and 0 into
                        // disabled.
                        notebook.SetIsEnabled(Convert.ToInt32(value) > 0);
                    }
                }
                dialog.CloseDialog();
            }, StringTable.CachedText54(), StringTable.CachedText54());
            dialog.ShowDialog();
        }

        /// <summary>
        /// A root exports all of the notebook's cards; any other node exports the set named by its
        /// own text.
        /// </summary>
        public void ExportItems(PathTreeNode treeNode)
        {
            Notebook notebook = DataService.FindItem(treeNode.GetRootName());
            List<QuizQuestion> questions = new List<QuizQuestion>();
            if (treeNode.IsRoot())
            {
                questions = notebook.GetAllCards();
            }
            else
            {
                questions = notebook.FindCategory(treeNode.Text).Questions();
            }
            ItemExportJob job = new ItemExportJob(questions);
            job.Export();
        }

        /// <summary>
        /// The second argument is passed along to ShowBelow with the top button.
        /// </summary>
        private void TopButton_Click(object sender, EventArgs e)
        {
            sortMenu.ShowBelow(topButton, true);
        }

        /// <summary>
        /// Adds a new top-level node through the project picker.
        /// </summary>
        private void AddNodeButton_Click(object sender, EventArgs e)
        {
            ReloadQuestions();
        }

        /// <summary>
        /// Sorts the top-level nodes and the data items in the same direction, so their positions
        /// stay in step. Nothing is saved here.
        /// </summary>
        private void SortRoots(string sortImage)
        {
            bool ascending = sortImage.Equals(StringTable.AscendingText());
            PathTreeNode.SortNodes(questionTree, questionTree.Nodes, ascending);
            DataService.SortItems(ascending);
        }

        /// <summary>
        /// After the roots are sorted, every root is sorted recursively. The loop bound comes from
        /// the data's item count but indexes tree nodes, so it relies on one root node per item, as
        /// RebuildTree creates. Saves only in read-only mode.
        /// </summary>
        private void SortAll(string sortImage)
        {
            bool ascending = sortImage.Equals(StringTable.AscendingText());
            PathTreeNode.SortNodes(questionTree, questionTree.Nodes, ascending);
            DataService.SortItems(ascending);
            for (int count = DataService.ItemCount(), i = 0; i < count; i++)
            {
                PathTreeNode node = questionTree.Nodes[i] as PathTreeNode;
                SortNodesRecursive(node, ascending);
            }
            if (parent.IsReadOnly())
            {
                parent.SaveChanges();
            }
        }

        /// <summary>
        /// The option label is not used. A root gives all cards; any other node gives a copy of its
        /// set's question list.
        /// </summary>
        private void ShowTopicSummary(string option)
        {
            List<QuizQuestion> questions = new List<QuizQuestion>();
            Notebook notebook = DataService.FindItem(treeNode_RightClick.GetRootName());
            if (treeNode_RightClick.IsRoot())
            {
                questions = notebook.GetAllCards();
            }
            else
            {
                questions = new List<QuizQuestion>(notebook.FindCategory(treeNode_RightClick.GetCategoryName()).Questions());
            }
            TopicStatistics.ShowTopicSummary(notebook, questions);
        }

        /// <summary>
        /// Does nothing when there are no notebooks. With exactly one, EditSettings opens for it
        /// without a selection step. With more, the selection dialog starts with all of them chosen
        /// and needs at least one; the chosen names are turned back into notebooks.
        /// </summary>
        private void ChooseSettingsTargets(string setting)
        {
            if (DataService.ItemCount() <= 0)
            {
                return;
            }
            if (DataService.ItemCount() == 1)
            {
                EditSettings(setting, DataService.Items);
                return;
            }
            List<string> names = DataService.GetItemNames();
            SelectionDialog dialog = new SelectionDialog(StringTable.SettingsMenuText(), names, new Action<List<string>>(selected =>
            {
                List<Notebook> notebooks = new List<Notebook>();
                foreach (string name in selected)
                {
                    notebooks.Add(DataService.FindItem(name));
                }
                EditSettings(setting, notebooks);
            }), null);
            dialog.SetSelectedItems(names);
            dialog.SetMessageSuffix(StringTable.SelectNotebooksText());
            dialog.SetAllowSelectAll(true);
            dialog.SetMinCount(1);
            dialog.ShowOptionsDialog(ModalSize.MEDIUM, ModalSize.MEDIUM);
        }
    }
}
