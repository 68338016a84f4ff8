/*
 * Builds and runs a WinForms side panel whose tree shows each course topic as a root node, with
 * nested folder nodes and leaf nodes for lectures, and keeps that tree in step with the topic
 * model obtained from the main view's navigator. The constructor builds the buttons, tree, image
 * list and menus before filling the tree, because every root, folder and lecture node gets one of
 * three prebuilt context menus as it is created. A right click stores the clicked node in a shared
 * field, and every context-menu handler acts on that stored node. Most edits change the tree first
 * and then rebuild the topic's lecture order from the root's leaf paths. Other edits change the
 * model through dialogs, and their callbacks add, rename or rebuild nodes. Nearly every mutating
 * path ends by asking the main view to refresh.
 */
using NiceViews;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using ContentEditor;
using Editor;
using Dialogs;
using Localization;

namespace Expressions
{
    /// <summary>
    /// Subject tree of folders and lecture items with the corresponding context menus.
    /// </summary>
    internal class MaterialTreeView : ViewBase
    {
        #region constants
        private const string LoadMaterialKey = "subject_tree_load_material";
        #region properties
        /// <summary>
        /// Host view supplied to the constructor; it is used for the navigator store, view
        /// refreshes, selection clearing and prompts, so it must be set before InitializeLayout
        /// runs.
        /// </summary>
        private IMainView mainView;
        

        /// <summary>
        /// Outer container built in InitializeLayout; GetControl and GetPanelView both return it,
        /// and ResizeLayout sizes it.
        /// </summary>
        private Control panel;
        // ReSharper disable once MemberCanBePrivate.Global
        // ReSharper disable InconsistentNaming
        protected RoundButton AddRootButton;
        /// <summary>
        /// Menu shown under AddRootButton; it holds the root sorting submenu followed by the topic
        /// settings submenu.
        /// </summary>
        protected ActionMenu SortMenu;
        public RoundButton AddNodeButton;
        public TreeView MaterialTree;
        #endregion
        #endregion
        /// <summary>
        /// Node whose state image marks the selected lecture; RefreshSelection swaps the highlight
        /// from the old node to the new one, and PopulateTree resets it to null.
        /// </summary>
        protected PathTreeNode CurrentNode;
        #region methods
        #region getters/setters

        public Control GetControl()
        {
            return panel;
        }

        public CourseModule GetStore()
        {
            return mainView.GetNavigator();
        }

        public PathTreeNode GetCurrentNode()
        {
            return CurrentNode;
        }

        public void SetCurrentNode(PathTreeNode node)
        {
            CurrentNode = node;
        }

        ///<summary>
        ///Gets root node context menu. 
        ///</summary> 
        public ActionMenu GetNodeMenu()
        {
            return NodeMenu;
        }

        ///<summary>
        ///Gets folder node context menu.
        ///</summary> 
        public ActionMenu GetItemMenu()
        {
            return ItemMenu;
        }

        ///<summary>
        ///Gets lecture node context menu.
        ///</summary> 
        public ActionMenu GetFolderMenu()
        {
            return FolderMenu;
        }
        #endregion
        /// <summary>
        /// Node last right-clicked in the tree. Every context-menu handler reads it, and it keeps
        /// that value until the next right click.
        /// </summary>
        private PathTreeNode contextNode;
        #endregion
        #region constructors
        /// <summary>
        /// Order matters here: mainView must be assigned before InitializeLayout, which reads the
        /// store and registers a prompt, and the menus built inside InitializeLayout must exist
        /// before PopulateTree attaches them to new nodes.
        /// </summary>
        public MaterialTreeView(IMainView view)
        {
            mainView = view;
            InitializeLayout();
            PopulateTree();
        }    
        #endregion
        /// <summary>
        /// Attached to every root node, by AddRootNode and AddRootNodeWithChildren.
        /// </summary>
        protected ActionMenu NodeMenu;
        /// <summary>
        /// Attached to folder nodes by AddFolderNode.
        /// </summary>
        protected ActionMenu ItemMenu;
        /// <summary>
        /// Attached to leaf lecture nodes by AddItemNode.
        /// </summary>
        protected ActionMenu FolderMenu;
        #region methods
        /// <summary>
        /// Sets up the subject tree with ui elements and controls.
        /// </summary>
        private void InitializeLayout()
        {
            var container = new Panel {Width = 200, Height = 60};
            // Shared 16-pixel spacing: the add button sits 16 pixels to the right of the arrow
            // button, and the tree starts 16 pixels below the add button.
            var margin = 16;
            AddRootButton = ControlFactory.CreateAnchoredArrowButton(margin, margin);
            container.Controls.Add(AddRootButton);

            AddNodeButton = ControlFactory.CreateRoundButton(StringTable.opl(), 140, 32, (margin + AddRootButton.Right), margin, ThemeColors.ActiveColor, ContentEditor.Properties.Resources.add_node);
            container.Controls.Add(AddNodeButton);
            
            // The tree must exist before InitializeImageList runs, because that method appends
            // icons to MaterialTree.ImageList.
            MaterialTree = ControlFactory.CreateTreeView(margin, AddNodeButton.Bottom + margin);
            // The tree's separator is the same string used to join category paths in ExportItems,
            // so the tree's paths and the model's paths split the same way.
            MaterialTree.PathSeparator = StringTable.CachedText261();
            MaterialTree.AfterExpand += OnAfterExpand;
            MaterialTree.AfterCollapse += OnAfterCollapse;
            MaterialTree.NodeMouseClick += OnNodeMouseClick;
            InitializeImageList();
            container.Controls.Add(MaterialTree);
            panel = container;

            AddRootButton.Click += OnMenuButtonClick; 
            AddNodeButton.Click += OnAddNodeButtonClick;
            InitializeContextMenus();
            InitializeSortMenu();

            // Registers OnLoadMaterial with the main view's action prompt; when invoked, it
            // re-highlights the node of the selected lecture.
            mainView.ShowActionPrompt(OnLoadMaterial, StringTable.opm());
        }

        /// <summary>
        /// Sets up the root sorting and settings menu.
        /// </summary>
        private void InitializeSortMenu()
        {
            SortMenu = new ActionMenu();
            // The ascending key is the same one that OnSortRootsSelected compares against; any
            // other choice sorts descending.
            var items = new Dictionary<string, Image>
            {
                [StringTable.opn()] = ContentEditor.Properties.Resources.ascending_sorting,
                [StringTable.opo()] = ContentEditor.Properties.Resources.descending_sorting
            };
            SortMenu.AddItemWithSubmenu(StringTable.opp(),
                ContentEditor.Properties.Resources.sort,
                items, 
                OnSortRootsSelected);
            SortMenu.AddSeparator();
            AddSettingsMenu();
        }

        /// <summary>
        /// Saves node for the context menu or opens the clicked node.
        /// </summary>
        /// <param name="sender">Tree object.</param>
        /// <param name="e">Event arguments.</param> 
        private void OnNodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            // A right click only records the target for the context menu. Any other button goes
            // through ExpandLazyNode, which ignores roots, nodes with children and unflagged
            // nodes.
            if (e.Button.Equals(MouseButtons.Right))
            {
                contextNode = e.Node as PathTreeNode;
            }
            else
            {
                var node = e.Node as PathTreeNode;
                ExpandLazyNode(node);
            }
        }

        /// <summary>
        /// Selects node of the current item.
        /// </summary>
        public void RefreshSelection()
        {
            // The previous node is read before the lookup so its highlight can be cleared if the
            // selection moved.
            var previous = GetCurrentNode();
            PathTreeNode node = null;
            var path = new List<string>();

            var item = GetStore().GetSelectedLecture();
            if (item != null)
            {
                path.AddRange(item.GetPathSegments());
            }

            // When no lecture is selected, or it has no path segments, node stays null; the
            // previous highlight is then cleared and CurrentNode becomes null.
            if (path.Count > 0)
            {
                node = PathTreeNode.FindNodeByPath(MaterialTree, path);
            }

            // Selection unchanged, so the state images are left alone rather than being turned off
            // and on again.
            if (node != null && node == previous)
            {
                return;
            }

            if (previous != null)
            {
                previous.UpdateStateImage(false);
            }

            if (node != null)
            {
                node.UpdateStateImage(true);
            }
            SetCurrentNode(node);
        }

        /// <summary>
        /// Opens the lecture of a node.
        /// </summary>
        /// <param name="node">Tree node.</param>
        public void ExpandLazyNode(PathTreeNode node)
        {
            // Only flagged leaves pass this guard. AddItemNode flags lecture nodes and
            // AddFolderNode unflags folders, so clicks on roots, folders or nodes that have
            // children do nothing here.
            if ((node.IsRoot() || node.Nodes.Count > 0 || !node.Flagged()))
            {
                return;
            }

            // The topic is looked up by the root node's text, and the lecture by the node's
            // category path below that root.
            var module = GetStore().FindTopic(node.GetRootName());
            var lecture = module.FindLecture(node.GetCategoryPath(),
                StringTable.CachedText54());
            // The owning topic is selected in the store before the lecture is acted on, and the
            // main view is refreshed afterwards.
            GetStore().SelectTopic(module);
            module.RemoveLectureAt(lecture);
            mainView.RefreshView();
        }

        /// <summary>
        /// Provides the node selection and image functionalities.
        /// </summary>
        /// <param name="sender">Tree view object.</param>
        /// <param name="e">Tree view arguments.</param> 
        private void OnAfterCollapse(object sender, TreeViewEventArgs e)
        {
           
            PathTreeNode node = e.Node as PathTreeNode;
            // Image slot 0 is used for collapsed nodes and slot 1 for expanded ones; both the
            // normal and the selected index are set so the icon does not change when the node is
            // selected.
            node.SelectedImageIndex = 0;
            node.ImageIndex = 0;
            
        }

        /// <summary>
        /// Provides the node selection and image functionalities.
        /// </summary>
        /// <param name="sender">Tree view object.</param>
        /// <param name="e">Tree view arguments.</param> 
        private void OnAfterExpand(object sender, TreeViewEventArgs e)
        {
            e.Node.SelectedImageIndex = 1;
            e.Node.ImageIndex = 1;
        }      

        /// <summary>
        /// Gets root node by name.
        /// </summary>
        /// <param name="name">Node name.</param>
        public TreeNode FindRootNode(string name)
        {
            // Only top-level nodes are searched, with a case-insensitive ordinal comparison, so
            // "Math" and "MATH" match the same root. Null is returned when nothing matches.
            foreach (TreeNode node in MaterialTree.Nodes)
            {
                if (node.Text.Equals(name, StringComparison.OrdinalIgnoreCase))
                {
                    return node;
                }
            }

            return null;
        }

        /// <summary>
        /// Gets child node by name.
        /// </summary>
        /// <param name="parent">Tree folder node.</param>
        /// <param name="name">Node name.</param>
        public TreeNode FindChildNode(TreeNode parent, string name)
        {
            // Searches only the direct children of parent, case-insensitively, and returns the
            // first match or null.
            foreach (TreeNode node in parent.Nodes)
            {
                if (node.Text.Equals(name, StringComparison.OrdinalIgnoreCase))
                {
                    return node;
                }
            }

            return null;
        }
        #endregion
        #region context menus
        /// <summary>
        /// Context menus.
        /// </summary>
        private void InitializeContextMenus()
        {
            // Root menu: add subfolder, rename, copy, reload, copy-to-clipboard and delete
            // submenus, properties, search, move and sort submenus, full reload, settings, export
            // and statistics.
            NodeMenu = new ActionMenu();
            NodeMenu.AddItem(StringTable.opq(), ContentEditor.Properties.Resources.add_subnode, OnAddSubnode, Keys.A);
            NodeMenu.AddItem(StringTable.nky(), ContentEditor.Properties.Resources.rename, OnRenameRoot, Keys.N);
            NodeMenu.AddItem(StringTable.CachedText184(), ContentEditor.Properties.Resources.clone, OnCopyRoot);
            NodeMenu.AddItem(StringTable.nlu(), ContentEditor.Properties.Resources.clone, OnReloadRootItems); 
            NodeMenu.AddSeparator();
            AddCopySubmenu(NodeMenu);
            AddDeleteSubmenu(NodeMenu);
            NodeMenu.AddSeparator();
            NodeMenu.AddItem(StringTable.opr(), ContentEditor.Properties.Resources.settings, OnShowProperties, Keys.D);
            NodeMenu.AddItem(StringTable.nlr(), ContentEditor.Properties.Resources.find, OnSearch);
            NodeMenu.AddSeparator();
            AddMoveSubmenu(NodeMenu);
            AddSortSubmenu(NodeMenu);
            NodeMenu.AddSeparator();
            NodeMenu.AddItem(StringTable.ops(), ContentEditor.Properties.Resources.sort, OnReload);
            NodeMenu.AddSeparator();
            AddSettingsSubmenu(NodeMenu);
            NodeMenu.AddSeparator();
            NodeMenu.AddItem(StringTable.opt(), ContentEditor.Properties.Resources.export, OnExport);
            NodeMenu.AddSeparator();
            AddStatisticsSubmenu(NodeMenu);
             

            // Folder menu: add subfolder, the six ways to create a lecture, document import,
            // rename, and the delete, move, sort and settings submenus.
            ItemMenu = new ActionMenu();
            ItemMenu.AddItem(StringTable.opq(), ContentEditor.Properties.Resources.add_subnode, OnAddFolder);
            ItemMenu.AddSeparator();
            ItemMenu.AddItem(StringTable.opu(), ContentEditor.Properties.Resources.text_file, OnAddText);
            ItemMenu.AddItem(StringTable.opv(), ContentEditor.Properties.Resources.file_file, OnAddFile);
            ItemMenu.AddItem(StringTable.opw(), ContentEditor.Properties.Resources.file_file, OnAddDownload);
            ItemMenu.AddItem(StringTable.opx(), ContentEditor.Properties.Resources.cards, OnAddCards);
            ItemMenu.AddItem(StringTable.opy(), ContentEditor.Properties.Resources.test, OnAddTestWithContent);
            ItemMenu.AddItem(StringTable.opz(), ContentEditor.Properties.Resources.test, OnAddTest);
            ItemMenu.AddSeparator();
            ItemMenu.AddItem(StringTable.nbl(), ContentEditor.Properties.Resources.ai_generator, OnIdentify);
            ItemMenu.AddSeparator();
            ItemMenu.AddItem(StringTable.nky(), ContentEditor.Properties.Resources.rename, OnRenameFolder);
            AddDeleteSubmenu(ItemMenu);
            ItemMenu.AddSeparator();
            AddMoveSubmenu(ItemMenu);
            AddSortSubmenu(ItemMenu);
            ItemMenu.AddSeparator();
            AddSettingsSubmenu(ItemMenu);

            // Lecture menu: rename, delete and move only, because a leaf cannot hold children.
            FolderMenu = new ActionMenu();    
            FolderMenu.AddItem(StringTable.nky(), ContentEditor.Properties.Resources.rename, OnRenameItem); 
            FolderMenu.AddItem(StringTable.maq(), ContentEditor.Properties.Resources.delete, OnDeleteItem);
            FolderMenu.AddSeparator();
            AddMoveSubmenu(FolderMenu);
        }

        #region menu actions
        #region item settings
        /// <summary>
        /// Adds node settings submenu, having setting properties.
        /// </summary>
        /// <param name="menu">Context menu.</param>
        private void AddSettingsSubmenu(ActionMenu menu)
        {
            // Each key below is matched by ApplyNodeSetting to pick which property is edited; ojl
            // edits every lecture, and the other five edit only tests.
            var items = new Dictionary<string, Image>
            {
                [StringTable.opa()] = ContentEditor.Properties.Resources.number,
                [StringTable.ooz()] = ContentEditor.Properties.Resources.test,
                [StringTable.olo()] = ContentEditor.Properties.Resources.score,
                [StringTable.opb()] = ContentEditor.Properties.Resources.score,
                [StringTable.mwx()] = ContentEditor.Properties.Resources.timeline,
                [StringTable.ojl()] = ContentEditor.Properties.Resources.group
            };
            menu.AddItemWithSubmenu(StringTable.oqa(),
                ContentEditor.Properties.Resources.apply,
                items,                
                OnSettingSelected);
        }

        /// <summary>
        /// Applies a setting to the lectures of a node.
        /// </summary>
        /// <param name="node">Tree folder node with lectures.</param>
        /// <param name="setting">Setting property name.</param>
        private void ApplyNodeSetting(PathTreeNode node, string setting)
        {
            // The node's root text names the topic. A root uses the topic's whole lecture list,
            // and a folder uses the lectures found under its category path.
            var module = GetStore()
                .FindTopic(node.GetRootName());
            var lectures = new List<LectureItem>();
            var tests = new List<LectureItem>();

            if (node.IsRoot())
            {
                lectures = module.Lectures;
            }
            else
            {
                lectures = module.FindLectures(node.GetCategoryPath(),
                    StringTable.CachedText54());
            }

            // Attachment lists go to every lecture under the node, tests or not. Each lecture gets
            // its own new list copied from the dialog values, so later edits to one lecture's list
            // do not touch another's.
            if (setting.Equals(StringTable.ojl()))
            {
                if (lectures.Count == 0) return;
                DialogHelpers.EditListValues(GetStore(), values =>
                {
                    foreach (LectureItem item in lectures)
                    {
                        item.Attachments = new List<string>(values);
                    }
                    mainView.RefreshView();
                });

                return;
            }

            // The remaining settings apply only to tests. For example, a folder with five lectures
            // of which two are tests yields count 2, and count is shown in the dialog.
            tests = new List<LectureItem>();
            foreach (var lecture in lectures)
            {
                if (lecture.IsTest())
                {
                    tests.Add(lecture);
                }
            }
            var count = tests.Count;

            // No tests under the node, so a message is shown and no setting dialog opens.
            if (count == 0)
            {
                ControlFactory.ShowMessageDialog(StringTable.oqb(), StringTable.oqa(), StringTable.CachedText54(), null, null);
                return;
            }

            if (setting.Equals(StringTable.opa()))
            {
                // Question number is a required text field, and each test stores the value
                // upper-cased.
                DialogHelpers.ShowCountMessageAlt(setting, count, ValidationRules.CreateRequiredField(), (value) =>
                {
                    foreach (LectureItem test in tests)
                    {
                        test.GetTest().QuestionNumber = value.ToUpper();
                    }

                    mainView.RefreshView();
                });
            }
            else
            {
                if (setting.Equals(StringTable.ooz()))
                {
                    // Mode is chosen from the list of test modes rather than typed.
                    DialogHelpers.ShowListCountMessage(setting, count, Content.LectureTestAttribute.GetTestModes().ToList(), null, (value) =>
                    {
                        foreach (LectureItem test in tests)
                        {
                            test.GetTest().Mode = value;
                        }

                        mainView.RefreshView();
                    });
                }
                else
                {
                    if (setting.Equals(StringTable.olo()))
                    {
                        // Obtainable mark is validated as an integer from 1 to 1000 before
                        // Convert.ToInt32 runs.
                        DialogHelpers.ShowCountMessageAlt(setting, count, ValidationRules.CreateIntegerField(StringTable.msp(),
                            1,
                            1000), (value) =>
                        {
                            foreach (LectureItem test in tests)
                            {
                                test.GetTest().ObtainableMark = Convert.ToInt32(value);
                            }

                            mainView.RefreshView();
                        });
                    }
                    else
                    {
                        if (setting.Equals(StringTable.opb()))
                        {
                            // Pass mark is validated as an integer from 1 to 100.
                            DialogHelpers.ShowCountMessageAlt(setting, count, ValidationRules.CreateIntegerField(StringTable.msp(),
                                1,
                                100), (value) =>
                            {
                                foreach (LectureItem test in tests)
                                {
                                    test.GetTest().PassMark = Convert.ToInt32(value);
                                }

                                mainView.RefreshView();
                            });
                        }
                        else
                        {
                            if (setting.Equals(StringTable.mwx()))
                            {
                                // Duration comes from a number prompt and is stored as an integer
                                // on every test. A setting key that matches none of these branches
                                // opens no dialog.
                                DialogHelpers.ShowNumberPrompt(setting, count, (value) =>
                                {
                                    foreach (LectureItem test in tests)
                                    {
                                        test.GetTest().Duration = Convert.ToInt32(value);
                                    }

                                    mainView.RefreshView();
                                });
                            }
                        }
                    }
                }
            }
        }
        #endregion
        #region sorting
        /// <summary>
        /// Adds node copy submenu.
        /// </summary>
        /// <param name="menu">Context menu.</param>
        private void AddCopySubmenu(ActionMenu menu)
        {
            // The three keys select the clipboard formats handled in CopyNodeData: lecture names,
            // export dictionaries, or full dictionaries.
            var items = new Dictionary<string, Image>
            {
                [StringTable.oqc()] = ContentEditor.Properties.Resources.copy,
                [StringTable.oqd()] = ContentEditor.Properties.Resources.copy,
                [StringTable.oqe()] = ContentEditor.Properties.Resources.copy
            };
            menu.AddItemWithSubmenu(StringTable.nma(),
                 ContentEditor.Properties.Resources.sort,
                items,
                OnCopySelected);
        }

        /// <summary>
        /// Adds node delete submenu.
        /// </summary>
        /// <param name="menu">Context menu.</param>
        private void AddDeleteSubmenu(ActionMenu menu)
        {
            // Choosing mlp deletes the node outright; OnDeleteSelected passes any other key
            // through as a kind filter to DeleteNode.
            var items = new Dictionary<string, Image>
            {
                [StringTable.mlp()] = ContentEditor.Properties.Resources.delete,
                [StringTable.mlc()] = ContentEditor.Properties.Resources.cards,
                [StringTable.mlb()] = ContentEditor.Properties.Resources.file,
                [StringTable.mla()] = ContentEditor.Properties.Resources.test
            };
            menu.AddItemWithSubmenu(StringTable.maq(),
                 ContentEditor.Properties.Resources.delete,
                items,
                OnDeleteSelected);
        }

        /// <summary>
        /// Adds node move submenu.
        /// </summary>
        /// <param name="menu">Context menu.</param>
        private void AddMoveSubmenu(ActionMenu menu)
        {
            // MoveNode compares the chosen key against up, down and top; anything else moves the
            // node to the end.
            var items = new Dictionary<string, Image>
            {
                [StringTable.olu()] = ContentEditor.Properties.Resources.move_node_up,
                [StringTable.olv()] = ContentEditor.Properties.Resources.move_node_down, 
                [StringTable.CachedText172()] = ContentEditor.Properties.Resources.move_top,
                [StringTable.lqi()] = ContentEditor.Properties.Resources.move_bottom
            };
            menu.AddItemWithSubmenu(StringTable.olw(),
                 ContentEditor.Properties.Resources.move,
                items,
                OnMoveSelected);
        }

        /// <summary>
        /// Adds node sorting submenu.
        /// </summary>
        /// <param name="menu">Context menu.</param>
        private void AddSortSubmenu(ActionMenu menu)
        {
            var items = new Dictionary<string, Image>
            {
                [StringTable.opn()] = ContentEditor.Properties.Resources.ascending_sorting,
                [StringTable.opo()] = ContentEditor.Properties.Resources.descending_sorting
            };
            menu.AddItemWithSubmenu(StringTable.oqf(),
                ContentEditor.Properties.Resources.sort,
                items,
                OnSortSelected);
        }

        /// <summary>
        /// Picks a subject and adds it as root node.
        /// </summary>
        public void ReloadMaterials()
        { 
            // The picked name becomes a new root through OnRootSelected; no lectures are added to
            // it here.
            DialogHelpers.PickProjectNode(GetStore(), OnRootSelected);
        }

        /// <summary>
        /// Adds tree root node.
        /// </summary> 
        /// <param name="name">Root name.</param>
        public PathTreeNode AddRootNode(string name)
        {
            // Root nodes are created here and by AddRootNodeWithChildren. No flag is set on them
            // because ExpandLazyNode rejects roots through IsRoot.
            var node = new PathTreeNode(name);
            MaterialTree.Nodes.Add(node);
            node.ContextMenuStrip = NodeMenu.Menu();
            return node;
        }
         
        /// <summary>
        /// Provides node addition with subfolder path.
        /// </summary>
        /// <param name="node">Folder node.</param>
        public void ShowNodeTagDialog(PathTreeNode node)
        { 
            // The node's existing child texts are passed to the picker along with the request.
            DialogHelpers.PickStringList(node.GetChildTexts(), name =>  {
                AddFolderNode(node, name, true);
            });
        }

        /// <summary>
        /// Adds folder node.
        /// </summary>
        /// <param name="parent">Folder node.</param>
        /// <param name="name">Subfolder name.</param>
        public PathTreeNode AddFolderNode(PathTreeNode parent, string name, bool refresh = true)
        {
            // Folders are marked unflagged so ExpandLazyNode ignores clicks on them. The refresh
            // argument is not read by this method.
            var node = parent.AddChild(name, true);
            node.Flagged(false);
            node.ContextMenuStrip = ItemMenu.Menu();

            return node;
        }

        /// <summary>
        /// Creates file lecture in node path.
        /// </summary>
        /// <param name="node">Folder node.</param>
        /// <param name="kind">Lecture kind.</param>
        public void PromptAddItem(PathTreeNode node, string kind)
        {
            // Roots have Level 0 and are rejected, so new lectures can only be created under
            // folder nodes.
            if (node.Level < 1)
            {
                return;
            }

            var module = GetStore().FindTopic(node.GetRootName());
            var path = node.GetCategoryPath();
            List<string> names = node.GetChildTexts();

            // The callback adds the tree node with refresh true, which rebuilds the topic from the
            // tree and refreshes the view.
            DialogHelpers.OpenSourceFileDialog(module, path, names, (name) =>
            {
                AddItemNode(node, name, true);
            }, kind);
        }

        /// <summary>
        /// Creates text lecture in node path.
        /// </summary>
        /// <param name="node">Tree folder node.</param>
        public void ImportItemFile(PathTreeNode node)
        {
            if (node.Level < 1)
            {
                return;
            }

            var module = GetStore().FindTopic(node.GetRootName());
            var path = node.GetCategoryPath();
            List<string> names = node.GetChildTexts();
            // Creates a temporary file with a 12-character random name plus an extension from the
            // string table, writes initial text into it, and hands its path to the source-file
            // task.
            var tempFile = Path.Combine(Path.GetTempPath(),
                Common.GetRandomCode(12) + StringTable.mkh());
            File.WriteAllText(tempFile, StringTable.CachedText54());

            DialogHelpers.RunSourceFileTask(tempFile, module, path, names, (name) =>
            {
                AddItemNode(node, name, true);
            });
        }

        /// <summary>
        /// Creates card lecture in node path.
        /// </summary>
        /// <param name="node">Tree folder node.</param>
        public void PromptAddSection(PathTreeNode node)
        {
            if (node.Level < 1)
            {
                return;
            }

            var module = GetStore().FindTopic(node.GetRootName());
            var path = node.GetCategoryPath();
            List<string> names = node.GetChildTexts();

            // Same pattern as PromptAddItem, but the list task creates the card lecture; the
            // callback adds its tree node.
            DialogHelpers.RunSourceListTask(module, path, names, (name) =>
            {
                AddItemNode(node, name, true);
            });
        }

        /// <summary>
        /// Creates test lecture in node path.
        /// </summary>
        /// <param name="node">Tree folder node.</param>
        /// <param name="withContent">Create content flag.</param>  
        public void PromptCreateItems(PathTreeNode node, bool withContent)
        {
            if (node.Level < 1)
            {
                return;
            }

            var module = GetStore().FindTopic(node.GetRootName());
            var path = node.GetCategoryPath();
            List<string> names = node.GetChildTexts();

            // The panel passed to the table editor depends on withContent, which is true for the
            // content variant of the test menu item and false for the plain one.
            DialogHelpers.ShowTableEditor(mainView.GetPanel(withContent), module, path, names, (name) =>
            {
                AddItemNode(node, name, true);
            });
        }

        /// <summary>
        /// Creates lecture node.
        /// </summary>
        /// <param name="parent">Folder node.</param>
        /// <param name="name">Lecture name.</param>
        /// <param name="refresh">Updates order and view, with default true.</param> 
        public PathTreeNode AddItemNode(PathTreeNode parent, string name, bool refresh = true)
        {
            // Leaf nodes are flagged so a click reaches ExpandLazyNode, and state image 0 marks a
            // node that is not the current selection until RefreshSelection changes it.
            var node = parent.AddChild(name, true);
            node.Flagged(true);
            node.StateImageIndex = 0;
            node.ContextMenuStrip = FolderMenu.Menu();

            var module = GetStore().FindTopic(parent.GetRootName());
            // When refresh is true, the topic's lecture order is rebuilt from every leaf path
            // under this root before the lookup, so the new node's path exists in the model.
            // AddNodePath passes false because it builds nodes for lectures the topic already
            // holds.
            if (refresh)
            {
                var root = parent.GetRootNode();
                module.LoadFromDictionary(root.GetLeafPaths());
            }

            var lecture = module.FindLecture(node.GetCategoryPath(),
                StringTable.CachedText54());

            // Icon choice: tests take the last image and flashcards the one before it, matching
            // the order in which InitializeImageList appends them. Otherwise a known file
            // extension takes its mapped slot, and the value 2 is the fallback.
            var imageIndex = 2;
            if (lecture.IsTest())
            {
                imageIndex = MaterialTree.ImageList.Images.Count - 1;
            }
            else if (lecture.IsFlashcard())
            {
                imageIndex = MaterialTree.ImageList.Images.Count - 2;
            }
            else if (extensionImageIndexes.ContainsKey(lecture.GetFile().FileExtension))
            {
                imageIndex = extensionImageIndexes[lecture.GetFile().FileExtension];
            }

            node.ImageIndex = imageIndex;
            node.SelectedImageIndex = imageIndex;

            if (refresh)
            {
                mainView.RefreshView();
            }

            return node;
        }

        /// <summary>
        /// Sets lectures in node path.
        /// </summary>
        /// <param name="node">Folder node.</param>
        /// <param name="module">Subject object.</param>
        public void AddChildNodes(PathTreeNode node, CourseTopic module)
        {
            // Builds one branch per lecture, in lecture order; shared leading path parts reuse
            // existing folder nodes, so the call can run on a root that already has children.
            foreach (LectureItem lecture in module.Lectures)
            {
                AddNodePath(node, lecture.GetPathParts());
            }
        }

        /// <summary>
        /// Adds nodes along a path.
        /// </summary>
        /// <param name="node">Folder node.</param>
        /// <param name="parts">Path parts.</param>
        public void AddNodePath(PathTreeNode node, List<string> parts)
        {
            // Recursion ends here once every path part has been consumed.
            if (parts == null || parts.Count == 0)
            {
                return;
            }

            var count = parts.Count;
            var name = parts[0];
            // An existing child with this name is reused, so two lectures under the same folder
            // share one folder node. Only the last part of a path becomes a leaf, and each earlier
            // part becomes a folder.
            var child = node.FindChild(name);
            if (child == null)
            {
                if (count == 1)
                {
                    child = AddItemNode(node, name, false);
                }
                else
                {
                    child = AddFolderNode(node, name, false);
                }
            }

            // The list passed in is consumed by this recursion. For example, ["Unit 1", "Intro"]
            // adds or reuses folder "Unit 1", then adds leaf "Intro" under it and ends with an
            // empty list, so callers must not rely on the list afterwards.
            parts.RemoveAt(0);
            AddNodePath(child, parts);
        }

        /// <summary>
        /// Renames node.
        /// </summary>
        /// <param name="node">Folder node.</param>
        public void PromptRenameNode(PathTreeNode node)
        {
            var module = GetStore().FindTopic(node.GetRootName());
            // Roots rename the topic itself; if the dialog is cancelled, the main view's selection
            // is cleared.
            if (node.IsRoot())
            {
                DialogHelpers.RenameEntityWithCallback(module, name =>
                {
                    RenameNode(node, name);
                }, () =>
                {
                    mainView.ClearSelection();
                });

                return;
            }

            // Folder nodes are renamed through the move task, using the parent's category path,
            // the current text and the sibling names.
            if (node.IsExpandable())
            {
                var parent = (PathTreeNode)node.Parent;
                DialogHelpers.MoveSourceItemTask(module, parent.GetCategoryPath(), node.Text,
                    parent.GetChildTexts(), (name) =>
                    {
                        RenameNode(node, name);
                    });
                return;
            } 
                
            // Lecture nodes rename the lecture found at the node's path, with the sibling names
            // passed to the dialog.
            var lecture = module.FindLecture(node.GetCategoryPath(),
                StringTable.CachedText54());
            var parentNode = (PathTreeNode) node.Parent;
            DialogHelpers.RenameItemTask(lecture, parentNode.GetChildTexts(), name =>
            {
                RenameNode(node, name);
            });
             
        }

        /// <summary>
        /// Sets node text.
        /// </summary>
        /// <param name="node">Folder node.</param>
        /// <param name="name">Name.</param>
        public void RenameNode(PathTreeNode node, string name)
        {
            // Only the tree text changes in this method, and the main view is then refreshed.
            node.Text = name;
            mainView.RefreshView();
        }

        /// <summary>
        /// Deletes node, or node lectures of the given kind.
        /// </summary>
        /// <param name="node">Folder node.</param>
        /// <param name="filter">Lecture kind.</param> 
        public void DeleteNode(PathTreeNode node, string filter = "")
        {
            var module = GetStore().FindTopic(node.GetRootName());
            var nodeName = node.Text;
            // The confirmation message includes the filter only when one is given; a null or empty
            // filter means the whole node is deleted.
            var message = string.IsNullOrEmpty(filter)
                ? StringTable.oqg() + nodeName + StringTable.oqh()
                : StringTable.oqg() + filter + StringTable.nst() + nodeName + StringTable.oqh();
            var title = StringTable.oqi() + nodeName;

            ControlFactory.ShowMessageDialog(message, title, StringTable.maq(), dialog =>
            {
                mainView.ClearSelection();
                _ = module.LectureCount;
                // A root applies the filter across the whole topic, while a folder or lecture
                // applies it only to lectures under its category path.
                if (node.IsRoot())
                {
                    module.DeleteLectures(filter);
                }
                else
                {
                    module.MarkLectures(node.GetCategoryPath(), filter);
                }

                // With no filter the node is removed along with any parents left empty. With a
                // filter only some lectures may go, so the root's whole subtree is cleared and
                // rebuilt from the topic's remaining lectures.
                if (string.IsNullOrEmpty(filter))
                {
                    node.RemoveWithEmptyParents();
                }
                else
                {
                    var root = node.GetRootNode();
                    root.Nodes.Clear();
                    AddChildNodes(root, module);
                } 
                mainView.RefreshView();
            }, null); 
        }
        /// <summary>
        /// Copies root under a new name.
        /// </summary>
        /// <param name="node">Tree folder.</param>
        public void PromptEditNodeName(PathTreeNode node)
        {
            var module = GetStore().FindTopic(node.GetRootName());
            DialogHelpers.CopyEntityTask(module, name =>
            {
                // The copy becomes a new root whose branches are built from the source root's
                // topic.
                AddRootNodeWithChildren(node, name);
            });
        }

        /// <summary>
        /// Copies node items to the clipboard.
        /// </summary>
        /// <param name="node">Tree folder.</param>
        /// <param name="mode">Behavior.</param> 
        public void CopyNodeData(PathTreeNode node, string mode)
        {
            var module = GetStore().FindTopic(node.GetRootName());
            // Each mode copies JSON to the clipboard and reports a count. The first copies the
            // name list; the other two build dictionaries keyed by relative path, where a repeated
            // path keeps only the last lecture and the reported count is the number of distinct
            // keys.
            if (mode.Equals(StringTable.oqc()))
            {
                var names = module.GetLectureNames();
                Common.CopyToClipboard(Newtonsoft.Json.JsonConvert.SerializeObject(names));
                NotificationHelper.ShowNotification(StringTable.oqj(),
                    String.Format(StringTable.oqk(), names.Count), null);
            }
            else
            {
                if (mode.Equals(StringTable.oqd()))
                {
                    var exported = new Dictionary<string, Object>();
                    module.ForEachLecture((lecture) =>
                    {
                        exported[lecture.GetRelativePath()] = lecture.ToExportDictionary();
                    });
                    Common.CopyToClipboard(Newtonsoft.Json.JsonConvert.SerializeObject(exported));
                    NotificationHelper.ShowNotification(StringTable.oql(),
                        String.Format(StringTable.oqm(), exported.Count), null);
                }
                else
                {
                    var all = new Dictionary<string, Object>();
                    module.ForEachLecture((lecture) =>
                    {
                        all[lecture.GetRelativePath()] = lecture.ToDictionary();
                    });
                    Common.CopyToClipboard(Newtonsoft.Json.JsonConvert.SerializeObject(all));
                    NotificationHelper.ShowNotification(StringTable.oqn(),
                        String.Format(StringTable.oqo(), all.Count), null);
                }
            }
        }
        
        /// <summary>
        /// Edits root and reloads its items.
        /// </summary>
        /// <param name="node">Tree folder.</param>
        public void ReloadNodeChildren(PathTreeNode node)
        {
            // Only roots are handled; any deeper node returns without opening the dialog.
            if (node.Level != 0)
            {
                return;
            }

            var module = GetStore().FindTopic(node.GetRootName());
            DialogHelpers.EditTwoTextsDialog(module, () =>
            {
                // After the dialog confirms, the root is rebuilt from scratch so the tree matches
                // the edited topic's lectures.
                node.Nodes.Clear();
                foreach (var lecture in module.Lectures)
                {
                    AddNodePath(node, lecture.GetPathParts());
                }

                mainView.RefreshView();
            });
        }

        /// <summary>
        /// Adds root node with the items of another root.
        /// </summary>
        /// <param name="node">Tree folder.</param>
        /// <param name="name">Root name.</param>
        public void AddRootNodeWithChildren(PathTreeNode node, string name)
        {
            // The new root gets the root menu before it is added; the lectures come from the topic
            // named by the source node's root, not from a topic with the new name.
            var root = new PathTreeNode(name);
            root.ContextMenuStrip = NodeMenu.Menu();
            MaterialTree.Nodes.Add(root);

            foreach (var lecture in GetStore().FindTopic(node.GetRootName()).Lectures)
            {
                AddNodePath(root, lecture.GetPathParts());
            }
        }

        /// <summary>
        /// Deletes item and its node.
        /// </summary>
        /// <param name="item">Folder item.</param>
        public void RemoveItemNode(LectureItem item)
        {
            // Selection is cleared first when the removed item is the one its section has
            // selected, so the view does not keep showing a removed lecture.
            if (item.GetSection().GetSelectedLecture() == item)
            {
                mainView.ClearSelection();
            }

            var node = PathTreeNode.FindNodeByPath(MaterialTree,
                item.GetPathSegments());
            // If no tree node matches the item's path, the method returns before item.Remove runs,
            // so the item stays in the model.
            if (node == null)
            {
                return;
            }

            item.Remove();
            node.RemoveWithEmptyParents();
        }

        /// <summary>
        /// Shows root properties.
        /// </summary>
        /// <param name="node">Tree folder node.</param> 
        public void ShowNodeDetails(PathTreeNode node)
        {
            if (!node.IsRoot())
            {
                return;
            }

            var module = GetStore().FindTopic(node.GetRootName());

            // Show opens the properties window without blocking, so the tree stays usable while it
            // is open.
            var dialog = new MaterialPropertiesDialog(module);
            dialog.Show();
        }

        /// <summary>
        /// Reorganizes node.
        /// </summary>
        /// <param name="node">Tree folder node.</param> 
        /// <param name="direction">Behavior.</param>
        public void MoveNode(PathTreeNode node, string direction)
        {
            var module = GetStore().FindTopic(node.GetRootName());
            // Each branch moves the tree node first and then updates the model. Roots reorder the
            // store's topics by the same step, while deeper nodes rebuild the topic's lecture
            // order from the root's leaf paths. For example, moving a lecture up one place among
            // its siblings changes the order of the leaf paths and therefore the topic's lecture
            // order.
            if (direction.Equals(StringTable.olu()))
            {
                node.MoveBy(-1);
                if (node.IsRoot())
                {
                    GetStore().MoveTopicBy(module, -1);
                }
                else
                {
                    var root = node.GetRootNode();
                    module.LoadFromDictionary(root.GetLeafPaths());
                }

                return;
            }

            if (direction.Equals(StringTable.olv()))
            {
                node.MoveBy(1);
                if (node.IsRoot())
                {
                    GetStore().MoveTopicBy(module, 1);
                }
                else
                {
                    var root = node.GetRootNode();
                    module.LoadFromDictionary(root.GetLeafPaths());
                }

                return;
            }

            if (direction.Equals(StringTable.CachedText172()))
            {
                node.MoveToIndex(0);
                if (node.IsRoot())
                {
                    GetStore().MoveTopicTo(module, 0); //moves first
                }
                else
                {
                    var root = node.GetRootNode();
                    module.LoadFromDictionary(root.GetLeafPaths());
                }
            }
            else
            {
                node.MoveToEnd();
                if (node.IsRoot())
                {
                    GetStore().MoveTopicToLast(module); //moves last
                }
                else
                {
                    var root = node.GetRootNode();
                    module.LoadFromDictionary(root.GetLeafPaths());
                }
            }
        }

        /// <summary>
        /// Sorts node by the chosen menu option.
        /// </summary>
        /// <param name="node">Tree folder node.</param> 
        /// <param name="option">Menu option.</param>
        public void SetExpandedFromAction(PathTreeNode node, string option)
        {
            // Only the ascending key gives true; any other option sorts descending.
            var ascending = option.Equals(StringTable.opn());
            SetChildrenExpanded(node, ascending);
        }

        /// <summary>
        /// Sorts node lectures.
        /// </summary>
        /// <param name="node">Tree folder node.</param> 
        /// <param name="ascending">Flag with true as ascending.</param>
        public void SetChildrenExpanded(PathTreeNode node, bool ascending)
        {
            // Nothing to sort with zero or one child, so the model is not rebuilt either.
            if (node.Nodes.Count <= 1)
            {
                return;
            }

            var module = GetStore().FindTopic(node.GetRootName());
            // Children are sorted in the tree, and the topic is then reloaded from the root's leaf
            // paths so the lecture order follows the new tree order.
            node.SortChildren(ascending);

            var root = node.GetRootNode();
            module.LoadFromDictionary(root.GetLeafPaths());
        }
        #endregion
        #endregion
        #endregion
        #region loads data
        /// <summary>
        /// Gets the panel.
        /// </summary>
        public Control GetPanelView()
        {
            return panel;
        }

        /// <summary>
        /// Resizes panel and tree.
        /// </summary>
        public void ResizeLayout(int width, int height)
        {
            var margin = 16;
            panel.Width = width;
            panel.Height = height;
            // The tree keeps a 16-pixel margin on each side and fills down to the panel's bottom
            // edge. For example, a width of 300 gives a tree 268 wide, and a height of 500 with a
            // tree Top of 64 gives a tree 436 tall.
            MaterialTree.Width = width - (2 * margin);
            MaterialTree.Height = height - MaterialTree.Top;
        }

        /// <summary>
        /// Selects node of the current item.
        /// </summary>
        private void OnLoadMaterial()
        {
            RefreshSelection();
        }

        /// <summary>
        /// Fills the tree with the subjects.
        /// </summary>
        public void PopulateTree()
        {
            // The tree is rebuilt from the store, with one root per topic in the store's order.
            MaterialTree.Nodes.Clear();
            var current = GetStore().CurrentTopic();
            foreach (var module in GetStore().Topics)
            {
                var node = AddRootNode(module.Name);
                foreach (var lecture in module.Lectures)
                {
                    AddNodePath(node, lecture.GetPathParts());
                }

                // Only the current topic's root is expanded, matched by a case-sensitive name
                // comparison; every other root is collapsed.
                if (current != null && current.Name.Equals(node.Text))
                {
                    node.Expand();
                }
                else
                {
                    node.Collapse();
                }
            }
            // The current node is reset because the old node object is gone; RefreshSelection can
            // mark the new one later.
            SetCurrentNode(null);
        }

        /// <summary>
        /// Sets image with size and color.
        /// </summary>
        /// <param name="image">Image file.</param>
        private Image PrepareIcon(Image image)
        {
            var size = 30;
            // Each icon is resized to 30 by 30 and tinted with the theme's tertiary back color
            // before it goes into the image list.
            return CustomGraphics.Tint(CustomGraphics.ResizeImage(image,
                new Size(size, size),
                true), 
                ThemeColors.TertiaryBackColor);
        }

        /// <summary>
        /// Sets up image list.
        /// </summary>
        private void InitializeImageList()
        {
            // Maps each icon to the file extensions it represents; one icon can serve several
            // extensions.
            var icons = new Dictionary<Image, string[]>();
            icons[ContentEditor.Properties.Resources.image_file]= new[]
            {
                StringTable.CachedText141(),
                StringTable.CachedText142(),
                StringTable.mkc(),
                StringTable.CachedText143()
            };
            icons[ContentEditor.Properties.Resources.video_file] = new[]
            {
                StringTable.mkd()
            };
            icons[ContentEditor.Properties.Resources.audio_file] = new[]
            {
                StringTable.mke(),
                StringTable.mkf()
            };
            icons[ContentEditor.Properties.Resources.csv_file] = new[]
            {
                StringTable.mkk()
            };
            icons[ContentEditor.Properties.Resources.xls_file] = new[]
            {
                StringTable.oqp(),
                StringTable.mkl()
            };
            icons[ContentEditor.Properties.Resources.html_file] = new[]
            {
                StringTable.mki()
            };
            icons[ContentEditor.Properties.Resources.text_file] = new[]
            {
                StringTable.mkh()
            };
            icons[ContentEditor.Properties.Resources.pdf_file] = new[]
            {
                StringTable.mkg()
            };
            icons[ContentEditor.Properties.Resources.zip_file] = new[]
            {
                StringTable.mkm()
            };
             
            MaterialTree.ImageList.Images.Add(PrepareIcon(ContentEditor.Properties.Resources.file_file));
            // The index starts at the image count after the generic file icon is appended, which
            // is the slot the next Add fills. Because each icon is added and index is incremented
            // in the same iteration, every extension maps to its own icon's slot whatever order
            // the keys come in.
            var index = MaterialTree.ImageList.Images.Count;
            foreach (var icon in icons.Keys)
            {
                var extensions = icons[icon];
                MaterialTree.ImageList.Images.Add(PrepareIcon(icon));
                foreach (var extension in extensions)
                {
                    extensionImageIndexes[extension] = index;
                }

                index++;
            }

            // Cards and test are appended last, and in this order; AddItemNode relies on that by
            // using Count - 2 for flashcards and Count - 1 for tests.
            MaterialTree.ImageList.Images.Add(PrepareIcon(ContentEditor.Properties.Resources.cards));
            MaterialTree.ImageList.Images.Add(PrepareIcon(ContentEditor.Properties.Resources.test));
        }

        /// <summary>
        /// Adds subject settings submenu.
        /// </summary>
        private void AddSettingsMenu()
        {
            var items = new Dictionary<string, Image>
            {
                [StringTable.ncr()] = ContentEditor.Properties.Resources.settings,
                [StringTable.oqq()] = ContentEditor.Properties.Resources.settings
            };

            SortMenu.AddItemWithSubmenu(StringTable.oqr(),
                ContentEditor.Properties.Resources.settings,
                items,
                OnSettingsMenuSelected);
        }

        /// <summary>
        /// Applies a setting value to subjects.
        /// </summary>
        /// <param name="setting">Setting property name.</param>
        /// <param name="modules">Subjects.</param>
        private void ShowSettingDialog(string setting, List<CourseTopic> modules)
        {
            var dialog = ControlFactory.CreateModal(ModalSize.MEDIUM, ModalSize.SMALL);
            dialog.SetCancelText(StringTable.CachedText207());
            dialog.SetTitle(StringTable.oqr());
            // By default the value must be a float from 1 to 1,000,000. The oqq setting instead
            // needs an integer of 0 or 1.
            App.Search.BindingSource rule = ValidationRules.CreateFloatField(StringTable.msp(),
                1f,
                1000000f);
            if (setting.Equals(StringTable.oqq()))
            {
                rule = ValidationRules.CreateIntegerField(StringTable.msp(),
                    0,
                    1);
            }

            var valueBox = dialog.AddTextField(setting, 1,
                    StringTable.CachedText54(),
                    false,
                    StringTable.CachedText54(),
                    rule)
                .GetTextBox();
            dialog.AddButton(StringTable.mwm(), null, (sender, args) =>
            {
                // Invalid input leaves the dialog open and changes no topic.
                if (!dialog.ValidateInputs())
                {
                    return;
                }

                // The trimmed value is applied to every chosen topic. For oqq, "1" sets IsVisible
                // true and "0" sets it false; for ncr, the text becomes the subtitle.
                var value = valueBox.Text.Trim();
                foreach (var module in modules)
                {
                    if (setting.Equals(StringTable.ncr()))
                    {
                        module.Subtitle = value;
                    }
                    else if (setting.Equals(StringTable.oqq()))
                    {
                        module.IsVisible = Convert.ToInt32(value) > 0;
                    }
                }

                dialog.CloseDialog();
            }, StringTable.CachedText54(), StringTable.CachedText54());
            dialog.ShowDialog();
        }

        /// <summary>
        /// Exports lectures to file system from node path.
        /// </summary>
        /// <param name="node">Tree folder node.</param> 
        public async Task LoadNodeAsync(PathTreeNode node)
        {
            var module = GetStore().FindTopic(node.GetRootName());
            var nodeName = node.Text;
            var title = StringTable.pgv() + nodeName + StringTable.pgw();


            var dialog = new SaveFileDialog();
            // The default file name is the topic name plus a suffix from the string table.
            dialog.FileName = module.Name + StringTable.pgx();
            dialog.Filter = StringTable.pgy();
            if (dialog.ShowDialog() != DialogResult.OK)
            {
                return;
            }

            var filePath = dialog.FileName;
            // The extension is appended when the chosen name does not already end with it.
            if (!filePath.EndsWith(StringTable.mkm()))
            {
                filePath += StringTable.mkm();
            }

            // The active profile is read on the UI thread before the background task starts, and
            // its identity hash is passed to the export.
            var profile = AppEnvironment.ActiveProfile;
            var statusItem = StatusPanel.GetInstance()
                .AddItem(title,
                    ContentEditor.Properties.Resources.export,
                    Lib.ItemAlignment.Center,
                    null);
            var exportTask = Task.Run(() =>
            {
                try
                {
                    // Any existing file is deleted first so the stream writes into an empty file.
                    if (File.Exists(filePath))
                    {
                        File.Delete(filePath);
                    }

                    using (var stream = new FileStream(filePath,
                        FileMode.OpenOrCreate,
                        FileAccess.Write))
                    {
                        return module.ExportZip(stream, profile.IdentityHash());
                    }
                }
                catch (Exception)
                {
                    return false;
                }
            });

            var result = await exportTask;

            // The status item is removed after the task finishes, whether the export succeeded or
            // not.
            StatusPanel.GetInstance()
                .RemoveItem(statusItem);
            
            if (!result)
            {
                ControlFactory.ShowMessageDialog(StringTable.pgz(), title, 
                    StringTable.CachedText54(), null, null);
            }
            else
            {
                NotificationHelper.ShowNotification(title,
                    StringTable.CachedText317(), null);
            }
        }

        /// <summary>
        /// Adds statistics submenu.
        /// </summary>
        /// <param name="menu">Context menu.</param> 
        private void AddStatisticsSubmenu(ActionMenu menu)
        {
            var items = new Dictionary<string, Image>
            {
                [StringTable.nkt()] = ContentEditor.Properties.Resources.file,
                [StringTable.oqs()] = ContentEditor.Properties.Resources.file
            };
            menu.AddItemWithSubmenu(StringTable.oqt(),
                ContentEditor.Properties.Resources.statistics,
                items,
                OnStatisticsSelected);
        }

        /// <summary>
        /// Shows item counts of the subject of a node.
        /// </summary>
        /// <param name="node">Tree folder node.</param>
        /// <param name="kind">Statistics kind.</param>
        private void ShowStatistics(PathTreeNode node, string kind)
        {
            var module = GetStore().FindTopic(node.GetRootName());
            var counts = new Dictionary<string, int>();
            var title = module.Name + StringTable.oqu() + kind;

            // nkt counts by name; oqs counts names for one fixed key, and only that kind shows a
            // message and stops when the result is empty. A kind matching neither leaves counts
            // empty, so the table has only its header.
            if (kind.Equals(StringTable.nkt()))
            {
                counts = module.CountByName();
            }
            else if (kind.Equals(StringTable.oqs()))
            {
                counts = module.GetNameCounts(StringTable.ndu());
                if (counts.Count == 0)
                {
                    ControlFactory.ShowMessageDialog(StringTable.oqv(), title,
                        StringTable.CachedText54(), null, null);
                    return;
                }
            }

            var cellStyle = StringTable.oqw();
            var tableStyle = StringTable.oqx();
            var html = String.Empty;
            // The HTML is assembled by concatenation: a heading with the topic name, a styled
            // table header, then one formatted row per count entry, and finally a closing
            // fragment.
            html += StringTable.myk() + module.Name + StringTable.oqy()
                + tableStyle + StringTable.oqz()
                + cellStyle
                + StringTable.ora()
                + cellStyle
                + StringTable.orb();

            foreach (var key in counts.Keys)
            {
                html += String.Format(StringTable.orc(),
                    cellStyle, key, cellStyle, counts[key]);
            }

            html += StringTable.lvu();
            html = QuestionFormatter.WrapWithClass(html,
                StringTable.CachedText54());

            ControlFactory.ShowHtmlDialog(html, title,
                ModalSize.MEDIUM,
                ModalSize.LARGE,
                StringTable.CachedText54(), null, null);
        }
        #endregion
        #region lecture identification
        /// <summary>
        /// Imports the local PDF and text documents of a node.
        /// </summary>
        /// <param name="node">Tree folder node.</param>
        public void ExportItems(PathTreeNode node)
        {
            if (node.Level < 1)
            {
                return;
            }

            var module = GetStore().FindTopic(node.GetRootName());
            // Lecture leaves are rejected; only folders, at level 1 or deeper, collect documents.
            if (!node.IsExpandable())
            {
                return;
            }

            var path = node.GetCategoryPath();
            var lectures = module.FindLectures(path,
                StringTable.CachedText54());
            var documents = new List<LectureItem>();
            foreach (var lecture in lectures)
            {
                //only local media files
                if (!lecture.IsFile() || !lecture.GetFile().IsLocalSource())
                {
                    continue;
                }

                // Only local files that are PDF or text are kept. For example, a folder holding a
                // local PDF, a remote PDF and a local image yields one document.
                if (lecture.GetFile().IsPDF() || lecture.GetFile().IsText())
                {
                    documents.Add(lecture);
                }
            }

            if (documents.Count == 0)
            {
                ControlFactory.ShowMessageDialog(StringTable.ord(), StringTable.nbl(),
                    StringTable.CachedText54(), null, null);
                return;
            }

            var targetName = StringTable.ore();
            // The target lecture sits directly under this folder, joined with the tree's path
            // separator. It is created in the model and the tree only if it does not exist, so
            // repeated imports reuse it.
            var targetPath = path + StringTable.CachedText261() + targetName;
            var target = module.FindLecture(targetPath,
                StringTable.CachedText54());
            if (target == null)
            {
                target = module.AddLecture(targetName,
                    path,
                    StringTable.mlc());
                AddItemNode(node,
                    targetName,
                    true);
            }

            // The importer receives the documents, the target lecture and a completion callback
            // that refreshes the main view.
            var importer = new DocumentImporter(documents,
                target,
                OnImportCompleted);
            importer.ShowImportDialog();
        }

        /// <summary>
        /// Opens a search over the items of a node.
        /// </summary>
        /// <param name="node">Tree folder node.</param>
        public void OpenItemList(PathTreeNode node)
        {
            // Lecture leaves are ignored; roots search every lecture of the topic.
            if (!node.IsRoot() && !node.IsExpandable())
            {
                return;
            }

            var module = GetStore().FindTopic(node.GetRootName());
            var lectures = new List<LectureItem>();
            if (node.IsRoot())
            {
                lectures = module.Lectures;
            }
            else
            {
                // A folder's path is built from its parent's category path plus the folder's own
                // text.
                var path = QuizKeys
                    .JoinWithSeparator(((PathTreeNode)node.Parent).GetCategoryPath(), node.Text);
                lectures = module.FindLectures(path,
                    StringTable.CachedText54());
            }
             

            DialogHelpers.SearchItems(lectures);
        }

        /// <summary>
        /// Reloads lectures of a root node.
        /// </summary>
        /// <param name="node">Tree folder node.</param>
        public void ExpandChildren(PathTreeNode node)
        {
            if (!node.IsRoot())
            {
                return;
            }

            var module = GetStore().FindTopic(node.GetRootName());
            // Lectures are sorted ascending in the model first, so the rebuilt subtree follows the
            // sorted order.
            module.SortLectures(true);
            node.Nodes.Clear();
            AddChildNodes(node, module);
            mainView.RefreshView();
            NotificationHelper.ShowNotification(StringTable.ops(),
                StringTable.orf()
                + module.Name + StringTable.CachedText128(), null);
        }
        #endregion

        #region menu click actions
        /// <summary>
        /// Shows the sorting menu.
        /// </summary>
        private void OnMenuButtonClick(object sender, EventArgs e)
        {
            SortMenu.ShowBelow(AddRootButton, true);
        }

        /// <summary>
        /// Adds a root node.
        /// </summary>
        private void OnAddNodeButtonClick(object sender, EventArgs e)
        {
            ReloadMaterials();
        }
        #region root menu actions
        /// <summary>
        /// Handles sorting to change between up and down.
        /// </summary>
        /// <param name="option">Menu option.</param>
        private void OnSortRootsSelected(string option)
        {
            var ascending = option.Equals(StringTable.opn());
            // Tree roots and store topics are sorted in the same direction so the tree order and
            // the topic order stay aligned.
            PathTreeNode.SortNodes(MaterialTree, MaterialTree.Nodes, ascending);
            GetStore().SortTopics(ascending);
        }
        #endregion
        #region node menu actions
        /// <summary>
        /// Adds subfolder.
        /// </summary>
        private void OnAddSubnode()
        {
            ShowNodeTagDialog(contextNode);
        }

        /// <summary>
        /// Renames node.
        /// </summary>
        private void OnRenameRoot()
        {
            PromptRenameNode(contextNode);
        }

        /// <summary>
        /// Copy folder.
        /// </summary>
        private void OnCopyRoot()
        {
            PromptEditNodeName(contextNode);
        }

        /// <summary>
        /// Edits root and reloads its items.
        /// </summary>
        private void OnReloadRootItems()
        {
            ReloadNodeChildren(contextNode);
        }

        /// <summary>
        /// Shows root properties.
        /// </summary>
        private void OnShowProperties()
        {
            ShowNodeDetails(contextNode);
        }

        /// <summary>
        /// Opens node search.
        /// </summary>
        private void OnSearch()
        {
            OpenItemList(contextNode);
        }

        /// <summary>
        /// Reloads root items.
        /// </summary>
        private void OnReload()
        {
            ExpandChildren(contextNode);
        }

        /// <summary>
        /// Exports lectures in node.
        /// </summary>
        private void OnExport()
        {
            LoadNodeAsync(contextNode);
        }

        /// <summary>
        /// Creates folder.
        /// </summary>
        private void OnAddFolder()
        {
            ShowNodeTagDialog(contextNode);
        }

        /// <summary>
        /// Creates text lecture.
        /// </summary>
        private void OnAddText()
        {
            ImportItemFile(contextNode);
        }

        /// <summary>
        /// Creates file lecture.
        /// </summary>
        private void OnAddFile()
        {
            PromptAddItem(contextNode, StringTable.org());
        }

        /// <summary>
        /// Creates download lecture.
        /// </summary>
        private void OnAddDownload()
        {
            PromptAddItem(contextNode, StringTable.orh());
        }

        /// <summary>
        /// Creates card lecture.
        /// </summary>
        private void OnAddCards()
        {
            PromptAddSection(contextNode);
        }

        /// <summary>
        /// Creates test lecture with content.
        /// </summary>
        private void OnAddTestWithContent()
        {
            PromptCreateItems(contextNode, true);
        }

        /// <summary>
        /// Creates test lecture.
        /// </summary>
        private void OnAddTest()
        {
            PromptCreateItems(contextNode, false);
        }

        /// <summary>
        /// Imports documents of node.
        /// </summary>
        private void OnIdentify()
        {
            ExportItems(contextNode);
        }

        /// <summary>
        /// Renames folder.
        /// </summary>
        private void OnRenameFolder()
        {
            PromptRenameNode(contextNode);
        }

        /// <summary>
        /// Renames lecture.
        /// </summary>
        private void OnRenameItem()
        {
            PromptRenameNode(contextNode);
        }

        /// <summary>
        /// Deletes subject objects.
        /// </summary>
        private void OnDeleteItem()
        {
            // Passes CachedText54 as the delete filter for a lecture node.
            DeleteNode(contextNode, StringTable.CachedText54());
        }

        /// <summary>
        /// Applies a setting to the node.
        /// </summary>
        /// <param name="setting">Context menu text.</param> 
        private void OnSettingSelected(string setting)
        {
            ApplyNodeSetting(contextNode, setting);
        }

        /// <summary>
        /// Copies node items.
        /// </summary>
        /// <param name="mode">Context menu text.</param> 
        private void OnCopySelected(string mode)
        {
            CopyNodeData(contextNode, mode);
        }

        /// <summary>
        /// Deletes node items of the chosen kind.
        /// </summary>
        /// <param name="kind">Context menu text.</param> 
        private void OnDeleteSelected(string kind)
        {
            // The mlp choice is replaced by CachedText54 as the filter; every other key is passed
            // through as the kind to delete.
            DeleteNode(contextNode, kind.Equals(StringTable.mlp()) ? StringTable.CachedText54() : kind);
        }

        /// <summary>
        /// Moves node.
        /// </summary>
        /// <param name="direction">Context menu text.</param> 
        private void OnMoveSelected(string direction)
        {
            MoveNode(contextNode, direction);
        }

        /// <summary>
        /// Sorts node items.
        /// </summary>
        /// <param name="option">Context menu text.</param> 
        private void OnSortSelected(string option)
        {
            SetExpandedFromAction(contextNode, option);
            // The sort itself already reloads the topic order; the refresh then updates the main
            // view.
            mainView.RefreshView();
        }

        /// <summary>
        /// Adds root node.
        /// </summary>
        /// <param name="name">Subject name.</param> 
        private void OnRootSelected(string name)
        {
            AddRootNode(name);
        }

        /// <summary>
        /// Applies a setting to the selected subjects.
        /// </summary>
        private void OnSettingsMenuSelected(string setting)
        {
            // With no topics nothing happens, and with exactly one the dialog applies to it
            // directly without asking which.
            if (GetStore().TopicCount() <= 0)
            {
                return;
            }

            if (GetStore().TopicCount() == 1)
            {
                ShowSettingDialog(setting, GetStore().Topics);
                return;
            }

            var names = GetStore().GetItemNames();
            // With several topics, the user picks which ones the setting applies to. Names are
            // resolved back to topics through FindTopic, and the chosen topics are passed to
            // ShowSettingDialog.
            var dialog = new SelectionDialog(StringTable.oqr(), names, (selected) =>
            {
                var modules = new List<CourseTopic>();
                foreach (var name in selected)
                {
                    modules.Add(GetStore().FindTopic(name));
                }

                ShowSettingDialog(setting, modules);
            }, null);

            // Every topic starts selected, select-all is allowed, and at least one topic must stay
            // chosen.
            dialog.SetSelectedItems(names);
            dialog.SetMessageSuffix(StringTable.mrj());
            dialog.SetAllowSelectAll(true);
            dialog.SetMinCount(1);
            dialog.ShowOptionsDialog(ModalSize.MEDIUM, ModalSize.MEDIUM);
        }

        /// <summary>
        /// Shows statistics of the node.
        /// </summary>
        /// <param name="kind">Context menu text.</param>
        private void OnStatisticsSelected(string kind)
        {
            ShowStatistics(contextNode, kind);
        }

        /// <summary>
        /// Refreshes data.
        /// </summary>
        private void OnImportCompleted()
        {
            mainView.RefreshView();
        }
        #endregion
        #endregion
        /// <summary>
        /// Maps file extensions to image-list slots; InitializeImageList fills it once, and
        /// AddItemNode reads it with the default case-sensitive key comparison.
        /// </summary>
        Dictionary<string, int> extensionImageIndexes = new Dictionary<string, int>();
    }
}
