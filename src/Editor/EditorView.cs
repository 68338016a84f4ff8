/*
 * Hosts the editor's left-hand area: a tab strip above a content panel that shows one of three
 * pages at a time, each page stored in pages under its own Key(). Tabs call ShowPage, which swaps
 * the page control and records currentPage. Save, Refresh, LoadDocument, SaveAs, ImportFile and
 * ExportDocument move data between the pages and the ContentPackage held in document. Each of them
 * passes a work delegate and a result callback to TaskRunner.Run and reports an OperationResult
 * through resHandler. Next to the page sections, the data holds a hidden-fields section (current
 * page name and custom words) and, when saving, a statistics section. Create, Current and Reset
 * keep one shared instance in a static field.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using ContentEditor;

using System.Linq;

using Content;
using Lib;
using Localization;
using App.Search;
using App.Validation;
using Dialogs;
using Expressions;

namespace Editor
{
    /// <summary>
    /// 左侧上方的Panel
    /// </summary>
    internal class EditorView
    {
        #region properties

        /// <summary>
        /// 单例
        /// </summary>
        private static EditorView instance;

        /// <summary>
        /// 就是一个panel
        /// </summary>
        private Panel hostPanel;


        /// <summary>
        ///  标内容，教师（教师课件或者教师练习），学生（学生课件或者学生练习）
        /// </summary>
        private ContentPackage document;

        /// <summary>
        /// 上方切换标签
        /// </summary>
        private TabGroup tabGroup;

        /// <summary>
        /// panel，里面装载每个子标签，对应的panel（教师 - 教师课件 或者 教师练习）
        /// </summary>
        private Panel contentPanel;

        /// <summary>
        /// 所有的子标签页
        /// </summary>
        private Dictionary<string, PanelBase> pages;

        /// <summary>
        /// 当前显示的子标签页
        /// </summary>
        private PanelBase currentPage;

        /// <summary>
        /// 动画
        /// </summary>
        private Animation.AnimationStyle animation;


        #endregion properties


        #region get

        public Panel GetHostPanel() => hostPanel;
        public ContentPackage GetDocument() => document;
        public string GetCurrentPageName()
        {
            // When no page has been shown yet, this returns a fixed string-table text instead of a
            // key. Save and ExportDocument write this value into the hidden fields.
            if (currentPage == null) return StringTable.CachedText54();
            return currentPage.Key();
        }
        #endregion get

        public EditorView(ContentPackage source)
        {
            document = source;
            // document is set before InitializeComponents because the three pages are built there
            // and receive the package in their constructors.
            InitializeComponents();
        }

        private void InitializeComponents()
        {
            animation = new Animation.PageSlide(1, Animation.AnimationStyle.SlidePath.Vertical, false);

            hostPanel = new Panel() { BackColor = ThemeColors.SecondaryBackColor };

            tabGroup = new TabGroup(200, 40, ThemeColors.AccentForeColor, ThemeColors.TertiaryBackColor, AppFonts.BodyBoldFont, 1, TabGroup.TabStyle.BACKGROUND, ThemeColors.TertiaryBackColor, Color.White);
            tabGroup.panel.BackColor = ThemeColors.TertiaryBackColor;
            tabGroup.HoverColor = ThemeColors.ShadowBaseColor;
            tabGroup.panel.Top = 0;
            hostPanel.Controls.Add(tabGroup.panel);

            // contentPanel starts right below the tab strip. Its Top is fixed here, and Resize
            // derives the panel's height from it.
            contentPanel = new Panel() { Top = tabGroup.panel.Bottom };
            hostPanel.Controls.Add(contentPanel);

            pages = new Dictionary<string, PanelBase>();

            StudyMode objectivePage = new StudyMode(StringTable.ObjectiveTitle(), ContentEditor.Properties.Resources.single_choice, document);
            QuizMode subjectivePage = new QuizMode(StringTable.SubjectiveTitle(), ContentEditor.Properties.Resources.history, document);
            // The materials page is handed GetTestChecklist, which finds the two SplitPanel pages
            // by key only when it is called.
            QuestionPage materialPage = new QuestionPage(StringTable.MaterialsTitle(), ContentEditor.Properties.Resources.teacher, document, GetTestChecklist);

            // Pages are keyed by their own Key(). Other methods match these keys against the
            // section names in saved settings and against the mie, mif and mig lookups.
            pages[objectivePage.Key()] = objectivePage;
            pages[subjectivePage.Key()] = subjectivePage;
            pages[materialPage.Key()] = materialPage;

            // foreach gives each iteration its own s, so each tab's handler shows the page that
            // was added with it.
            foreach (string s in pages.Keys) tabGroup.AddTab(pages[s].Title, (o, e) =>
            {
                ShowPage(s);
            }, 40, pages[s].Icon);
        }

        /// <summary>
        /// Returns the key's position in the same pages.Keys enumeration that added the tabs, so
        /// the position matches the tab index. The match ignores case, and a name with no match
        /// gives -1.
        /// </summary>
        private int GetTabIndex(string name)
        {
            int v = 0;
            foreach (string s in pages.Keys)
            {
                if (s.Equals(name, StringComparison.OrdinalIgnoreCase)) return v;
                v++;
            }

            return -1;
        }
        /// <summary>
        /// 点击某个标签，替换当前显示的panel
        /// </summary>
        /// <param name="tabName"></param>
        public void SelectPage(string tabName)
        {
            // Goes through the tab group, whose tabs call ShowPage through the handlers set in
            // InitializeComponents. A name that matches no key passes -1 on to ClickTab.
            tabGroup.ClickTab(GetTabIndex(tabName));
        }
        /// <summary>
        ///  用来Form_Main初始化后自动打开课件的
        /// </summary>
        /// <param name="index"></param>
        public void SelectTab(int index)
        {
            tabGroup.ClickTab(index);
        }

        /// <summary>
        /// 每页面显示不同的Panel
        /// </summary>
        /// <param name="tabName"></param>
        public void ShowPage(string tabName)
        {
            // tabName must be an exact key of pages. Unlike GetTabIndex there is no
            // case-insensitive match here, and a missing key throws.
            PanelBase panel = pages[tabName];
            // Re-selecting the shown page does nothing, so EnsureControl and Activate run only
            // on a real switch.
            if (panel == currentPage) return;
            // EnsureControl runs before RootControl is read so that the page's control exists. The
            // control is then sized to the content panel before it is added.
            panel.EnsureControl();

            Control c = panel.RootControl;
            panel.Resize(contentPanel.Width, contentPanel.Height);

            // Only one page control lives in the content panel at a time. The focus leaves the
            // page taken away first: Mono keeps sending keys to a text box of a removed page, even
            // after a text box of the page shown is clicked.
            contentPanel.Focus();
            contentPanel.Controls.Clear();
            contentPanel.Controls.Add(c);

            currentPage = panel;

            panel.Activate();
        }
        /// <summary>
        /// 左侧panel位置
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        public void Resize(int x, int y, int width, int height)
        {
            // An x or y of zero or less leaves the panel where it is. Width and height are applied
            // in every case.
            if (x > 0) hostPanel.Left = x;
            if (y > 0) hostPanel.Top = y;
            hostPanel.Width = width;
            hostPanel.Height = height;

            tabGroup.panel.Width = width;
            contentPanel.Width = width;
            // The content panel fills what the tab strip leaves. For example, if the strip ends at
            // 40, a height of 600 leaves 560.
            contentPanel.Height = height - contentPanel.Top;

            // Only the shown page is resized here. Any other page is sized in ShowPage when it is
            // next shown.
            if (currentPage != null) currentPage.Resize(contentPanel.Width, contentPanel.Height);
        }


        /// <summary>
        /// 关闭当前页面
        /// </summary>
        public static void Reset()
        {
            // After this, Current returns null until Create is called again.
            instance = null;
        }

        /// <summary>
        /// 初始化打开页面
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public static EditorView Create(ContentPackage source)
        {
            // Each call builds a new view and replaces the shared instance that Current returns.
            instance = new EditorView(source);
            return instance;
        }

        /// <summary>
        /// 获取当前打开的页面
        /// </summary>
        /// <returns></returns>
        public static EditorView Current() => instance;

        #region external method

        /// <summary>
        /// 将对象保存到文件
        /// </summary>
        /// <param name="resHandler"></param>
        public void Save(Action<App.Search.OperationResult> resHandler)
        {
            // The work delegate builds one dictionary per section and hands the whole set to
            // ApplyObjectSettings in one call. The callback only forwards the result.
            TaskRunner.Run<App.Search.OperationResult>(() =>
            {
                Dictionary<string, Dictionary<string, object>> saveDics = new Dictionary<string, Dictionary<string, object>>();
                try
                {
                    foreach (var key in pages.Keys)
                    {
                        PanelBase panel = pages[key];
                        // Commit runs before GetSettings so that pending edits on each page are
                        // included in the saved data.
                        panel.Commit();
                        saveDics[panel.Key()] = panel.GetSettings();
                    }

                    //不在界面上的隐藏字段
                    Dictionary<string, object> dic = new Dictionary<string, object>();
                    dic[StringTable.CurrentPageKey()] = this.GetCurrentPageName();
                    // Custom words from the shared WordDictionary are stored with the document,
                    // and Refresh and LoadDocument add them back.
                    dic[StringTable.CustomWordsKey()] = WordDictionary.GetInstance().GetCustomWords().ToList<string>();

                    saveDics[StringTable.HiddenFieldsKey()] = dic;

                    #region statistic about tests
                    Dictionary<string, object> statictisDic = new Dictionary<string, object>();
                    // Counts are the total weights of the teacher and student test checklists. For
                    // example, 12 and 8 give a total of 20.
                    int teacherTestCount = GetTestChecklist(true).TotalWeight();
                    int studentTestCount = GetTestChecklist(false).TotalWeight();

                    statictisDic[StringTable.ContentNameKey()] = document.DeploySettings.ContentName;
                    statictisDic[StringTable.TeacherTestCountKey()] = teacherTestCount;
                    statictisDic[StringTable.StudentTestCountKey()] = studentTestCount;
                    statictisDic[StringTable.TotalTestCountKey()] = teacherTestCount + studentTestCount;
                    statictisDic[StringTable.ContentIdentityKey()] = document.ContentIdentity();

                    saveDics[StringTable.StatisticsKey()] = statictisDic;
                    #endregion

                    // The package is written only after every page has committed and been read. If
                    // a page throws, this call never reaches ApplyObjectSettings and the result
                    // reports failure.
                    document.ApplyObjectSettings(saveDics);
                    return new App.Search.OperationResult(true, StringTable.SaveSucceeded());
                }
                catch { }

                return new App.Search.OperationResult(false, StringTable.SaveFailed());
            }, (rs) => { resHandler?.Invoke(rs); });
        }

        /// <summary>
        /// 获取指定目录下的课件练习信息
        /// </summary>
        public void Refresh(Action<App.Search.OperationResult> resHandler)
        {
            // Settings are read before the status item is added. A null or empty result therefore
            // returns at once, with no progress item to remove.
            Dictionary<string, Dictionary<string, object>> liteInfo = document.ReadSettingsFile();
            if (liteInfo == null || liteInfo.Count == 0)
            {
                resHandler?.Invoke(new App.Search.OperationResult(false, StringTable.CachedText54()));
                return;
            }

            string progressToken = StatusPanel.GetInstance().AddItem(StringTable.LoadingText(), ContentEditor.Properties.Resources.loading, ItemAlignment.Center, null);

            // A page loads only when its key appears as a section. loaded is true if at least one
            // page loaded, so a file holding only hidden fields and statistics gives false.
            TaskRunner.Run<App.Search.OperationResult>(() =>
            {
                bool loaded = false;
                foreach (PanelBase panel in pages.Values)
                {
                    string key = panel.Key();
                    if (liteInfo.ContainsKey(key))
                    {
                        panel.Load(document, liteInfo[key]);
                        loaded = true;
                    }
                }
                return new App.Search.OperationResult(loaded, StringTable.LoadCompleted());
            }, (rs) =>
            {
                // Every page refreshes in the callback, including pages that had no section.
                foreach (PanelBase panel in pages.Values)
                {
                    panel.Refresh();
                }
                StatusPanel.GetInstance().RemoveItem(progressToken);

                //不在界面上的隐藏字段
                if (liteInfo.ContainsKey(StringTable.HiddenFieldsKey()))
                {
                    Dictionary<string, object> dic = liteInfo[StringTable.HiddenFieldsKey()];
                    string pageName = dic[StringTable.CurrentPageKey()].ToString();
                    if (dic.ContainsKey(StringTable.CustomWordsKey()))
                        WordDictionary.GetInstance().AddWords(JsonHelper.GetList<string>(dic, StringTable.CustomWordsKey()));
                    SelectPage(pageName);
                    resHandler?.Invoke(rs);
                    return;
                }

                // Without hidden fields, the message and data are kept but the result reports
                // failure, even when pages did load.
                resHandler?.Invoke(new App.Search.OperationResult(false, rs.Message(), rs.Data()));
            });
        }

        /// <summary>
        /// 打开指定路径的课件并重新载入
        /// </summary>
        /// <param name="path"></param>
        /// <param name="resHandler"></param>
        public void OpenFile(string path, Action<App.Search.OperationResult> resHandler)
        {
            // document is replaced before Refresh because Refresh reads the settings file of
            // document.
            document = new ContentPackage(path);
            Refresh(resHandler);
        }

        /// <summary>
        /// 打开指定路径的课件
        /// </summary>
        /// <param name="path"></param>
        /// <param name="resHandler"></param>
        public void OpenPath(string path, Action<App.Search.OperationResult> resHandler)
        {
            LoadDocument(new ContentPackage(path), resHandler);
        }

        /// <summary>
        /// 打开指定课件并展示到课件界面上
        /// </summary>
        /// <param name="source"></param>
        /// <param name="resHandler"></param>
        public void LoadDocument(ContentPackage source, Action<App.Search.OperationResult> resHandler)
        {
            // Opening a package from the folder already open is refused before any work starts.
            if (source.DirectoryPath().Equals(document.DirectoryPath()))
            {
                resHandler?.Invoke(new App.Search.OperationResult(false, StringTable.SameProjectOpen()));
                return;
            }

            string progressToken = StatusPanel.GetInstance().AddItem(StringTable.OpeningProject(), ContentEditor.Properties.Resources.project1, ItemAlignment.Center, null);

            TaskRunner.Run<App.Search.OperationResult>(() =>
            {
                try
                {
                    // Sections are matched to pages by key and other sections are ignored. From
                    // hidden fields only the custom words are used here; the saved page name is
                    // not selected.
                    Dictionary<string, object> liteInfo = source.LoadContentSections();
                    if (liteInfo.Count == 0)
                        return new App.Search.OperationResult(false, StringTable.NoContentFound());
                    foreach (var key in pages.Keys)
                    {
                        PanelBase panel = pages[key];
                        if (liteInfo.ContainsKey(key))
                            panel.ApplyObject(liteInfo[key]);
                    }

                    //不在界面上的隐藏字段
                    if (liteInfo.ContainsKey(StringTable.HiddenFieldsKey()))
                    {
                        Dictionary<string, object> dic = JsonHelper.GetValue<Dictionary<string, object>>(liteInfo, StringTable.HiddenFieldsKey());
                        if (dic != null && dic.ContainsKey(StringTable.CustomWordsKey()))
                            WordDictionary.GetInstance().AddWords(JsonHelper.GetList<string>(dic, StringTable.CustomWordsKey()));
                    }
                    return new App.Search.OperationResult(true, StringTable.LoadSucceeded());
                }
                catch { }

                return new App.Search.OperationResult(false, StringTable.LoadFailed());
            }, (rs) =>
            {
                StatusPanel.GetInstance().RemoveItem(progressToken);
                // Pages refresh in the callback whether loading succeeded or not.
                foreach (PanelBase panel in pages.Values)
                {
                    panel.Refresh();
                }

                resHandler?.Invoke(rs);
            });
        }

        /// <summary>
        /// 把课件和练习的信息提取并保存到指定路径
        /// </summary>
        /// <param name="selected"></param>
        /// <param name="savePath"></param>
        /// <param name="resHandler"></param>
        public void SaveAs(Dictionary<string, List<string>> selected, string savePath, Action<App.Search.OperationResult> resHandler)
        {
            // The target is opened or created first so that its folder can be compared with the
            // current one.
            ContentPackage toSaveContent = ContentPackage.OpenOrCreate(savePath);
            if (toSaveContent.DirectoryPath().Equals(document.DirectoryPath()))
            {
                resHandler?.Invoke(new App.Search.OperationResult(false, StringTable.SameProjectSaveAs()));
                return;
            }
            // The current document's settings are copied to the target before the selected
            // sections are built and applied on top of them.
            toSaveContent.ApplyObjectSettings(document.CurrentSettings());

            string progressToken = StatusPanel.GetInstance().AddItem(StringTable.SavingProject(), ContentEditor.Properties.Resources.project1, ItemAlignment.Center, null);

            TaskRunner.Run<App.Search.OperationResult>(() =>
            {
                try
                {
                    Dictionary<string, Dictionary<string, object>> saveDics = new Dictionary<string, Dictionary<string, object>>();
                    int teacherCount = 0, studentCount = 0;

                    // Each key of selected names a page. mie and mif keys build test chapters and
                    // record their weight; any other key builds a material module. A count stays 0
                    // when its key is not selected, so mie items weighing 5 alone give 5 teacher,
                    // 0 student and 5 total.
                    foreach (var key in selected.Keys)
                    {
                        List<string> chapters = selected[key];
                        if (key.Equals(StringTable.mie()))
                        {
                            // The target's data directory is passed as the chapterName argument.
                            ContentFolder chapter = BuildTestChecklist(toSaveContent.DataDirectory(), chapters, true);
                            saveDics[key] = chapter.ToSettingsMap();
                            teacherCount = chapter.TotalWeight();
                        }
                        else if (key.Equals(StringTable.mif()))
                        {
                            ContentFolder chapter = BuildTestChecklist(toSaveContent.DataDirectory(), chapters, false);
                            saveDics[key] = chapter.ToSettingsMap();
                            studentCount = chapter.TotalWeight();
                        }

                        else
                        {
                            CourseModule module = BuildMaterialChecklist(toSaveContent.DataDirectory(), chapters);
                            saveDics[key] = module.Serialize(false);
                        }
                    }

                    //不在界面上的隐藏字段
                    Dictionary<string, object> dic = new Dictionary<string, object>();
                    // The page name saved is the one shown in this editor, not one taken from the
                    // target.
                    dic[StringTable.CurrentPageKey()] = GetCurrentPageName();
                    dic[StringTable.CustomWordsKey()] = WordDictionary.GetInstance().GetCustomWords().ToList<string>();

                    saveDics[StringTable.HiddenFieldsKey()] = dic;

                    #region statistic about tests
                    Dictionary<string, object> statictisDic = new Dictionary<string, object>();

                    // Statistics come from the target package and the chapters built above, not
                    // from the open document.
                    statictisDic[StringTable.ContentNameKey()] = toSaveContent.DeploySettings.ContentName;
                    statictisDic[StringTable.TeacherTestCountKey()] = teacherCount;
                    statictisDic[StringTable.StudentTestCountKey()] = studentCount;
                    statictisDic[StringTable.TotalTestCountKey()] = teacherCount + studentCount;
                    statictisDic[StringTable.ContentIdentityKey()] = toSaveContent.ContentIdentity();

                    saveDics[StringTable.StatisticsKey()] = statictisDic;
                    #endregion

                    toSaveContent.ApplyObjectSettings(saveDics);
                    return new App.Search.OperationResult(true, StringTable.SaveAsSucceeded());
                }
                catch { }

                return new App.Search.OperationResult(false, StringTable.SaveAsFailed());
            }, (rs) =>
            {
                StatusPanel.GetInstance().RemoveItem(progressToken);
                resHandler?.Invoke(rs);
            });
        }

        /// <summary>
        /// 根据选中的条目生成练习章节
        /// </summary>
        /// <param name="chapterName"></param>
        /// <param name="items"></param>
        /// <param name="isTest"></param>
        /// <returns></returns>
        public ContentFolder BuildTestChecklist(string chapterName, List<string> items, bool isTest)
        {
            // isTest chooses both source and result type. true reads the mie page and builds a
            // UserLibrary; false reads the mif page and builds a SystemLibrary.
            ContentFolder cp = GetTestChecklist(isTest);

            ContentFolder chapter = null;
            if (isTest) chapter = new UserLibrary(chapterName);
            if (!isTest) chapter = new SystemLibrary(chapterName);

            // The new chapter gets a checklist built from the source checklist.
            chapter.SetChecklist(new TestCompletionChecklist(cp.Checklist()));
            foreach (var c in items)
            {
                // Each selected name is added as a new item and then filled from the source item
                // of the same name. FindItem's result is used directly, so the name is expected to
                // exist in the source.
                Notebook t = chapter.AddItem(c);
                Notebook test = cp.FindItem(c);

                t.ReplaceWith(test);

            }
            // ResetAllItems runs once, after all items have been copied.
            chapter.ResetAllItems();
            return chapter;

        }

        /// <summary>
        /// 根据选中的条目生成课件章节
        /// </summary>
        /// <param name="chapterName"></param>
        /// <param name="items"></param>
        /// <returns></returns>
        public CourseModule BuildMaterialChecklist(string chapterName, List<string> items)
        {
            // Works like BuildTestChecklist, but for the materials page. It copies the source
            // checklist and all its tags, then adds one topic per selected name and merges the
            // same-named source topic into it.
            CourseModule cp = GetMaterialChecklist();
            CourseModule chapter = new CourseModule(chapterName);

            chapter.Checklist = new MaterialCompletionChecklist(cp.Checklist);
            chapter.AddTags(cp.Tags.ToArray());

            foreach (var c in items)
            {
                CourseTopic t = chapter.AddTopic(c);
                CourseTopic material = cp.FindTopic(c);
                t.MergeFrom(material);
            }

            return chapter;
        }



        /// <summary>
        /// 配置公共设置文件（重新面对一个新的课件panel）
        /// </summary>
        /// <param name="folder"></param>
        public void ApplyDocumentPath(string folder)
        {
            ApplyDocument(ContentPackage.OpenOrCreate(folder));
        }

        #endregion external method

        #region internal method

        public void ApplyDocument(ContentPackage source)
        {
            // Each page gets the new package and refreshes before document is replaced. The first
            // tab is then clicked, so the view starts on it.
            foreach (var key in pages.Keys)
            {
                PanelBase panel = pages[key];
                panel.ApplyItem(source);
                panel.Refresh();
            }

            document = source;

            SelectTab(0);
        }


        /// <summary>
        /// 展示指定路径的文件信息
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="resHandler"></param>
        public void ImportFile(string filePath, Action<App.Search.OperationResult> resHandler)
        {
            // The status item is added before the work starts and removed in the callback whatever
            // the outcome.
            string progressToken = StatusPanel.GetInstance().AddItem(StringTable.ImportingText(), ContentEditor.Properties.Resources.project1, ItemAlignment.Center, null);

            TaskRunner.Run<App.Search.OperationResult>(() =>
            {
                Dictionary<string, Dictionary<string, string>> liteInfo = document.LoadSettingsFile(filePath);

                if (liteInfo.Count == 0)
                    return new App.Search.OperationResult(false, StringTable.ImportEmpty());

                // Every key in the file must name a page that is a SplitPanel. The directory of
                // the imported file is passed along with each section's values.
                foreach (var key in liteInfo.Keys)
                {
                    SplitPanel panel = pages[key] as SplitPanel;
                    panel.ApplyValues(System.IO.Path.GetDirectoryName(filePath), liteInfo[key]);
                }
                return new App.Search.OperationResult(true, StringTable.ImportSucceeded());
            }, (rs) =>
            {
                StatusPanel.GetInstance().RemoveItem(progressToken);

                // Pages refresh only on success. An empty file leaves them as they were.
                if (rs.Success())
                    foreach (var key in pages.Keys)
                    {
                        PanelBase panel = pages[key];
                        panel.Refresh();
                    }

                resHandler?.Invoke(rs);
            });
        }

        /// <summary>
        /// 获取教师课程
        /// </summary>
        public ContentFolder GetTestChecklist(bool isTest)
        {
            // true picks the mie page and false the mif page. Both must be SplitPanel instances
            // for the cast to yield a view model.
            string reqChapter = isTest ? StringTable.mie() : StringTable.mif();
            return (pages[reqChapter] as SplitPanel).ViewModel();
        }

        public CourseModule GetMaterialChecklist()
        {
            // The mig page must be a QuestionPage.
            return (pages[StringTable.mig()] as QuestionPage).DeckCollection();
        }

        /// <summary>
        /// 将该项目导出到课件目录
        /// </summary>
        /// <param name="resHandler"></param>
        public void ExportDocument(Action<App.Search.OperationResult> resHandler)
        {
            // The content directory is read before the work starts and created if missing. This
            // happens outside the try block.
            string dir = document.ContentDirectory;

            TaskRunner.Run<App.Search.OperationResult>(() =>
            {
                if (!Directory.Exists(dir)) Directory.CreateDirectory(dir);

                try
                {
                    Dictionary<string, Dictionary<string, object>> saveDics = new Dictionary<string, Dictionary<string, object>>();

                    // Items of both test checklists are written into the content directory before
                    // the export settings file.
                    GetTestChecklist(true).SaveItemsTo(dir);
                    GetTestChecklist(false).SaveItemsTo(dir);

                    //序列化当前课件
                    foreach (var key in pages.Keys)
                    {
                        PanelBase panel = pages[key];
                        saveDics[panel.Key()] = panel.GetSettings();
                    }

                    //不在界面上的隐藏字段
                    Dictionary<string, object> dic = new Dictionary<string, object>();
                    dic[StringTable.CurrentPageKey()] = this.GetCurrentPageName();
                    dic[StringTable.CustomWordsKey()] = WordDictionary.GetInstance().GetCustomWords().ToList<string>();
                    saveDics[StringTable.HiddenFieldsKey()] = dic;

                    document.SaveExportFile(saveDics);

                    return new App.Search.OperationResult(true, StringTable.ExportSucceeded());
                }
                catch
                { }
                // A failed export reports the save-failed text.
                return new App.Search.OperationResult(false, StringTable.SaveFailed());
            }, (rs) => { resHandler?.Invoke(rs); });
        }
        /// <summary>
        /// 备课
        /// </summary>
        /// <returns></returns>
        public QuestionPage MaterialPage()
        {
            return pages[StringTable.mig()] as QuestionPage;
        }

        /// <summary>
        /// 获取教师课件
        /// </summary>
        /// <param name="isTestOrLearn"></param>
        /// <returns></returns>
        public SplitPanel TestPage(bool isTestOrLearn)
        {
            // true returns the mie page and false the mif page, as in GetTestChecklist.
            return isTestOrLearn ? pages[StringTable.mie()] as SplitPanel : pages[StringTable.mif()] as SplitPanel;
        }

        /// <summary>
        /// 课件发生大的变化记得调用该方法告知
        /// </summary>
        public void RefreshMaterialPage()
        {
            MaterialPage().ClearSelection();
        }
        #endregion

    }
}
