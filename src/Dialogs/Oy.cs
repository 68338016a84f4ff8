using Adapters;
using App.Search;
using Editor;
using Expressions;
using Lib;
using Localization;
using Newtonsoft.Json;
using NiceViews;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace Dialogs
{
    class QuestionBatchActions
    {
        // convert the questions of the chosen topics to plain text (all of them when there is at most one topic)
        public static void PromptTopicSelection(IWorkspaceView pm, Notebook tree, List<QuizQuestion> set)
        {
            // With zero or one topic there is nothing to choose, so the whole set is converted
            // without asking.
            if(tree.GetTags().Count <= 1)
            {
                ConvertToPlainText(pm, set);
                return;
            }
            SelectionDialog dr = new SelectionDialog(StringTable.SelectTopicsTitle(), tree.GetTags(), t => {
                List<QuizQuestion> ds = new List<QuizQuestion>();
                foreach (QuizQuestion item in set)
                {
                    // Only questions whose topic is among the chosen names are kept; t holds the
                    // dialog selection and has at least one entry because of SetMinCount(1).
                    if (t.Contains(item.Topic))
                        ds.Add(item);
                }
                ConvertToPlainText(pm, ds);
            }, null);
            dr.SetMessageSuffix(StringTable.TopicLabel());
            dr.SetAllowSelectAll(true);
            dr.SetMinCount(1);
            dr.SetRowSpacing(0.3333f);
            dr.ShowOptionsDialog(ModalSize.LARGE, ModalSize.LARGE);
        }
        // convert the questions to plain text
        private static void ConvertToPlainText(IWorkspaceView pm, List<QuizQuestion> set)
        {
            List<string> ds = new List<string>();
            foreach (QuizQuestion item in set)
            {
                // All rendered texts are collected first and written back in a second pass, so
                // every question is rendered from its unchanged state; ds[i] lines up with set[i]
                // by index.
                ds.Add(item.RenderPlainText(StringTable.CachedText148()).Trim());
            }
            for (int i = 0; i < set.Count; i++)
            {
                set[i].Question = ds[i];
            }
            int count = set.Count;
            // The noun is chosen by count, singular for one question and plural otherwise; zero
            // questions also take the singular form.
            string q = count > 1 ? StringTable.CachedText101() : StringTable.CachedText54();
            NotificationHelper.ShowNotification(StringTable.PlainTextTitle(), string.Format(StringTable.PlainTextDoneFormat(), count, q), null);
            pm.SaveChanges();
        }
        // remove the questions of the chosen topics
        public static void PromptQuestionSelection(IWorkspaceView pm, Notebook tree, List<QuizQuestion> set)
        {
            string k = StringTable.RemoveQuestionsTitle();
            if(tree.GetTags().Count == 0)
            {
                ControlFactory.ShowMessageDialog(StringTable.NoTopicsMessage(), k, StringTable.CachedText54(), null, null);
                return;
            }
            SelectionDialog dr = new SelectionDialog(StringTable.SelectTopicsTitle(), tree.GetTags(), t => {
                List<QuizQuestion> ds = new List<QuizQuestion>();
                foreach (QuizQuestion item in set)
                {
                    if (t.Contains(item.Topic))
                        ds.Add(item);
                }
                // Matches are collected first and removed in a second pass, so removal never
                // changes the set while it is being iterated.
                foreach (QuizQuestion d in ds)
                {
                    // Multiple-choice questions are removed through their own method, the others
                    // through the summary view.
                    if (d.IsMultipleChoice())
                        d.Remove2();
                    else
                        pm.GetSummary().RemoveNode(d);
                }
                pm.SaveChanges();
                // The toast reports how many questions matched the chosen topics.
                NotificationHelper.ShowNotification(k, string.Format(StringTable.QuestionsRemovedFormat(), ds.Count), null);
            }, null);
            dr.SetMessageSuffix(StringTable.TopicLabel());
            dr.SetAllowSelectAll(true);
            dr.SetMinCount(1);
            dr.SetRowSpacing(0.3333f);
            dr.ShowOptionsDialog(ModalSize.LARGE, ModalSize.LARGE);
        }

        // merge chosen categories of the notebook into the question set
        public static void PromptTargetTopic(IWorkspaceView pm, Notebook tree, QuestionSet lessonTree)
        {
            string k = StringTable.MergeCategoriesTitle();
            // A single category leaves nothing to merge from.
            if (tree.GetCategoryCount() <= 1)
            {
                ControlFactory.ShowMessageDialog(StringTable.SingleCategoryMessage(), k, StringTable.CachedText54(), null, null);
                return;
            }
            if (!tree.IsOwnedByWorkspace())
            {
                ControlFactory.ShowMessageDialog(StringTable.NotEditableMessage(), k, StringTable.CachedText54(), null, null);
                return;
            }
            List<string> ds = tree.GetCategoryNames();
            // The target set cannot be picked as a source for merging into itself.
            ds.Remove(lessonTree.Name());
            SelectionDialog dr = new SelectionDialog(StringTable.SelectCategoriesTitle(), ds, t => {
                foreach (string item in t)
                {
                    QuestionSet b = tree.FindCategory(item);
                    lessonTree.MergeFrom(b);
                }
                pm.SaveChanges();
                NotificationHelper.ShowNotification(k, StringTable.MergeDoneMessage(), null);
            }, null);
            dr.SetMessageSuffix(StringTable.CategoryLabel());
            dr.SetMinCount(1);
            dr.SetRowSpacing(0.333f);
            dr.SetAllowSelectAll(true);
            dr.ShowOptionsDialog(ModalSize.MEDIUM, ModalSize.LARGE);
        }
        // merge chosen categories of another notebook in the same folder into the question set
        public static void PromptSubtopicChoice(IWorkspaceView pm, QuestionSet lessonTree)
        {
            ContentFolder theory = lessonTree.Workspace.Workspace;
            Notebook chapter = lessonTree.Workspace;
            string k = StringTable.MoveCategoriesTitle();
            if (theory.ItemCount() <= 1)
            {
                ControlFactory.ShowMessageDialog(StringTable.SingleNotebookMessage(), k, StringTable.CachedText54(), null, null);
                return;
            }
            if (!chapter.IsOwnedByWorkspace())
            {
                ControlFactory.ShowMessageDialog(StringTable.NotEditableMessage(), k, StringTable.CachedText54(), null, null);
                return;
            }
            List<string> ds = theory.GetItemNames();
            // The current notebook is removed from the choices, so the source always comes from a
            // different notebook.
            ds.Remove(chapter.GetName());
            SelectionDialog dr = new SelectionDialog(StringTable.SelectNotebookTitle(), ds, t => {
                // SetRequiredCount(1) guarantees exactly one chosen notebook, which makes First()
                // valid here.
                Notebook newChapter = theory.FindItem(t.First());
                SelectionDialog picker = new SelectionDialog(StringTable.SelectSourceCategoriesTitle(), newChapter.GetCategoryNames(), chosen => {
                    foreach (string item in chosen)
                    {
                        QuestionSet b = newChapter.FindCategory(item);
                        lessonTree.MergeFrom(b);
                    }
                    // Tags are normalized after merging because the merged questions may carry
                    // topics from the other notebook.
                    chapter.NormalizeTags();
                    pm.SaveChanges();
                    NotificationHelper.ShowNotification(k, StringTable.MergeDoneMessage(), null);
                }, null);
                picker.SetMessageSuffix(StringTable.CategoryLabel());
                picker.SetMinCount(1);
                picker.SetRowSpacing(0.333f);
                picker.SetAllowSelectAll(true);
                picker.ShowOptionsDialog(ModalSize.MEDIUM, ModalSize.LARGE);
            }, null);
            dr.SetMessageSuffix(StringTable.NotebookLabel());
            dr.SetRequiredCount(1);
            dr.SetRowSpacing(0.333f);
            dr.ShowOptionsDialog(ModalSize.MEDIUM, ModalSize.LARGE);
        }
    }
    class ExportController
    {
        private ContentFolder folder;
        public ExportController(ContentFolder g)
        {
            folder = g;
        }
        public void ShowExportDialog()
        {
            // UI
            ModalDialog dr = ControlFactory.CreateModal(ModalSize.MEDIUM, ModalSize.LARGE);
            List<string> names = folder.GetItemNames();
            // names[0] assumes the folder holds at least one notebook; an empty folder throws
            // here.
            string first = names[0];
            List<string> categories = folder.FindItem(first).GetCategoryNames();
            ComboField se = dr.AddComboField(StringTable.SourceNotebookLabel(), names, 0.5f, first, false, StringTable.SourceNotebookKey(), null);
            dr.AddTextField(StringTable.TargetNotebookLabel(), 0.5f, StringTable.CachedText54(), false, StringTable.TargetNotebookKey(), ValidationRules.TextWithOptions(StringTable.NotebookLabel(), names.ToArray(), 0));
            dr.AddTextField(StringTable.SetCountLabel(), 0.5f, StringTable.CachedText54(), false, StringTable.SetCountKey(), ValidationRules.CreateIntegerField(StringTable.NumberLabel(), 1, 50));
            dr.AddTextField(StringTable.SetNameLabel(), 0.5f, StringTable.DefaultSetName(), false, StringTable.SetNameKey(), ValidationRules.TextWithOptions(StringTable.CategoryLabel(), null, 0));
            dr.AddComboField(StringTable.LevelLabel(), new List<string>() { StringTable.LevelOption1(), StringTable.LevelOption3(), StringTable.LevelOption2() }, 0.5f, StringTable.LevelOption1(), false, StringTable.LevelKey(), null);
            dr.AddTextField(StringTable.QuestionsPerSetLabel(), 0.5f, StringTable.CachedText54(), false, StringTable.QuestionsPerSetKey(), ValidationRules.CreateIntegerField(StringTable.NumberLabel(), 1, 1000));
            TextInput wf = dr.AddTextField(StringTable.CategoriesLabel(), 1f, StringTable.CachedText54(), false, StringTable.CategoriesKey(), ValidationRules.CreateListedField(StringTable.CategoryRuleName(), categories.ToArray(), 0, StringTable.CategoriesHint()));
            // When the source notebook changes, the categories validator is rebuilt so entered
            // names are checked against that notebook's categories.
            se.GetComboBox().SelectedIndexChanged += (_, __) => {
                wf.SetRules(ValidationRules.CreateListedField(StringTable.CategoryRuleName(), folder.FindItem(se.GetValue()).GetCategoryNames().ToArray(), 0, StringTable.CategoriesHint()));
            };
            dr.SetTitle(StringTable.ExportNote());
            dr.SetCancelText(StringTable.CachedText207());
            dr.AddButton(StringTable.ExportButton(), null, (_, __) => {
                if (!dr.ValidateInputs())
                    return;
                dr.GetValues();
                dr.CloseDialog();
            }, StringTable.CachedText54(), StringTable.CachedText54());
            dr.ShowDialog();
        }
        public void RunExport(Dictionary<string, string> d, Action<App.Search.OperationResult> a)
        {
            string idf = d[StringTable.SourceNotebookKey()];
            string topic = d[StringTable.TargetNotebookKey()];
            int setCount = Convert.ToInt32(d[StringTable.SetCountKey()]);
            string type = d[StringTable.SetNameKey()];
            string paraType = d[StringTable.LevelKey()];
            int paraSentCount = Convert.ToInt32(d[StringTable.QuestionsPerSetKey()]);
            List<string> l = new List<string>();
            // An empty categories field leaves the list empty instead of producing one empty name
            // from Split.
            if (d[StringTable.CategoriesKey()].Length > 0)
                l = d[StringTable.CategoriesKey()].Split(',').ToList();
            folder.AddItem(topic);
        }
    }
    class TextImportController
    {
        #region Fields
        private QuestionSet questionSet;
        private Action onChanged;
        private QuestionGenerator generator;
        private ModalDialog dialog;
        private TextBox sourceBox;

        private int lastCount;
        private string statusKey = StringTable.CachedText54();           // The notification message holder
        private int generatedCount;
        private int requestedCount;

        private const int MaxPromptLength = 10000;
        private const int MaxSourceLength = 200000;
        private const int MaxFileSize = 20000000;
        #endregion
        #region Constructors and Destructors
        public TextImportController(QuestionSet a, Action b)
        {
            questionSet = a;
            // lastCount starts from the current question count so only questions added after
            // construction trigger onChanged.
            lastCount = a.QuestionCount();
            onChanged = b;
        }
        #endregion
        #region Methods
        private void BuildDialog()
        {
            dialog = ControlFactory.CreateModal(ModalSize.MEDIUM, ModalSize.LARGE);
            dialog.AddTextField(StringTable.NotebookLabel(), 1.0f, questionSet.Workspace.GetName(), false, StringTable.NotebookKey(), null);
            ComboField trees = dialog.AddComboField(StringTable.TopicLabel(), questionSet.Workspace.GetTags(), 1.0f, StringTable.CachedText54(), false, StringTable.TopicKey(), ValidationRules.CreateTopicField(StringTable.TopicLabel(), null));
            trees.GetComboBox().DropDownStyle = ComboBoxStyle.DropDown;
            trees.GetComboBox().AutoCompleteMode = AutoCompleteMode.SuggestAppend;
            trees.GetComboBox().AutoCompleteSource = AutoCompleteSource.ListItems;
            dialog.AddTextField(StringTable.GenerateCountLabel(), 0.5f, StringTable.DefaultGenerateCount(), false, StringTable.GenerateCountKey(), ValidationRules.CreateIntegerField(StringTable.NumberLabel(), 1, 20));
            if (questionSet.Workspace.Workspace.IsLocked())
            {
                dialog.AddTextField(StringTable.OptionCountLabel(), 0.5f, StringTable.DefaultOptionCount(), false, StringTable.OptionCountKey(), ValidationRules.CreateIntegerField(StringTable.NumberLabel(), 1, 7));
            }
            TextBox promptBox = ControlFactory.CreateTextBox(100, 50, 0, 0);
            promptBox.Multiline = true;
            // Height is derived from the limit: 10000 / 100 gives 100 pixels; the source box below
            // gets 200000 / 1000 = 200 pixels.
            promptBox.Height = MaxPromptLength / 100;
            promptBox.ScrollBars = ScrollBars.Vertical;
            promptBox.MaxLength = MaxPromptLength;

            dialog.AddLabel(string.Format(StringTable.PromptLabelFormat(), MaxPromptLength), false, ContentAlignment.TopLeft, 0f, 1f, false, StringTable.CachedText54(), null);
            dialog.AddControl(promptBox, 1.0f, true, StringTable.PromptKey());

            dialog.AddLabel(string.Format(StringTable.SourceLabelFormat(), MaxSourceLength), false, ContentAlignment.TopLeft, 0f, 0.5f, false, StringTable.CachedText54(), null);
            sourceBox = ControlFactory.CreateTextBox(100, 50, 0, 0);
            sourceBox.Multiline = true;
            sourceBox.Height = MaxSourceLength / 1000;
            sourceBox.ScrollBars = ScrollBars.Vertical;
            sourceBox.MaxLength = MaxSourceLength;

            RoundButton kl = ControlFactory.CreateRoundButton(StringTable.ImportFileButton(), 120, 32, 0, 0, null, ContentEditor.Properties.Resources.Import_file);

            dialog.AddControl(kl, 0.0f, false, StringTable.CachedText54());
            dialog.AddControl(sourceBox, 1.0f, true, StringTable.SourceKey());

            Label lblStatus = dialog.AddLabel(StringTable.CharacterCountLabel(), false, ContentAlignment.TopLeft, 0f, 0.5f, false, StringTable.CachedText54(), null);

            sourceBox.TextChanged += (_, __) => {
                lblStatus.Text = StringTable.CharacterCountPrefix() + sourceBox.Text.Length.ToString();
            };

            kl.Click += (_, __) => {
                BrowseFile();
            };

            dialog.SetTitle(StringTable.GenerateNote());
            dialog.SetCancelText(StringTable.CachedText207());
            dialog.AddButton(StringTable.GenerateButton(), null, (_, __) => {
                if (!dialog.ValidateInputs())
                    return;
                Dictionary<string, string> dictionary = dialog.GetValues();
                string project = dictionary[StringTable.NotebookKey()];
                // Topics are trimmed and upper-cased before being added as tags, so " algebra" and
                // "ALGEBRA" end up as the same tag.
                string topic = dictionary[StringTable.TopicKey()].Trim().ToUpper();
                requestedCount = Convert.ToInt32(dictionary[StringTable.GenerateCountKey()]);
                int num = 0;
                // The option-count field exists only when the folder is locked, so it is read only
                // then; otherwise 0 is passed to the generator.
                if (questionSet.Workspace.Workspace.IsLocked())
                {
                    num = Convert.ToInt32(dictionary[StringTable.OptionCountKey()]);
                }
                questionSet.Workspace.AddTags(new string[]
                {
                    topic
                });
                string prompt = dictionary[StringTable.PromptKey()].Trim();
                string source = dictionary[StringTable.SourceKey()].Trim();
                generator = new QuestionGenerator(questionSet, requestedCount, num, project, topic, prompt, source);
                generator.BatchReady += OnBatchReady;
                generator.Stopped += OnStopped;
                generator.Finished += OnStopped;
                generator.Failed += OnMessage;
                // The returned key is kept in statusKey so OnBatchReady and OnStopped can find and
                // later remove the same status item.
                statusKey = StatusPanel.GetInstance().AddItem(string.Format(StringTable.GenerationProgressFormat(), generatedCount, requestedCount), ContentEditor.Properties.Resources.ai, ItemAlignment.Center, null);
                // Set before Restart so the first batch already uses the configured size.
                generator.BatchSize = AppSettings.pageLimit;
                generator.Restart();
                dialog.CloseDialog();
            }, StringTable.CachedText54(), StringTable.CachedText54());
        }

        private void BrowseFile()
        {
            OpenFileDialog fileDialog = new OpenFileDialog();
            fileDialog.Filter = StringTable.SourceFileFilter();
            if (fileDialog.ShowDialog() == DialogResult.OK)
            {
                string path = fileDialog.FileName;

                // The file is read off the UI thread and the result is passed to SetSourceText,
                // which writes into sourceBox.
                TaskRunner.Run(() => {
                    // Max file to process < 20mb
                    FileInfo f = new FileInfo(path);
                    // The returned string goes to SetSourceText like any file content, so an
                    // oversized file fills the source box with the size message instead of raising
                    // an error.
                    if (f.Length >= 20000000)
                        return string.Format(StringTable.FileTooLargeFormat(), 20);
                    else if (path.EndsWith(StringTable.TextFileExtension()))
                        return File.ReadAllText(path);
                    else 
                    {
                        var document = PdfiumViewer.PdfDocument.Load(path);
                        string buf = StringTable.CachedText54();
                        // Page texts are joined with the same separator used for plain-text
                        // rendering, one separator after every page, including the last one.
                        for (var i = 0; i < document.PageCount; i++)
                        {
                            buf += document.GetPdfText(i) + StringTable.CachedText148();
                        }
                        return buf;
                    }
                }, SetSourceText);
            }
        }

        private void OnBatchReady(List<QuizQuestion> a)
        {
            // generatedCount is never reset, so a second generation run from the same controller
            // keeps adding to the earlier total shown against requestedCount.
            generatedCount += a.Count;
            BarItem item = StatusPanel.GetInstance().FindItem(statusKey);
            if (item != null)
            {
                item.SetText(string.Format(StringTable.GenerationProgressFormat(), generatedCount, requestedCount));
                item.Redraw();
            }
            // Progress text is updated for every batch, but onChanged fires only when the set's
            // question count actually moved since the last notification.
            if (lastCount == questionSet.QuestionCount())
                return;

            lastCount = questionSet.QuestionCount();
            onChanged?.Invoke();
        }

        private void OnStopped()
        {
            // The status item is removed by the key stored when generation started; a count change
            // that arrived after the last batch is still reported here.
            StatusPanel.GetInstance().RemoveItem(statusKey);
            if (lastCount == questionSet.QuestionCount())
                return;

            lastCount = questionSet.QuestionCount();
            onChanged?.Invoke();

        }

        private void OnMessage(string a)
        {
            NotificationHelper.ShowNotification(StringTable.GeneratorMessageTitle(), a, null);
        }
        #endregion

        #region Interface
        public void Show()
        {
            BuildDialog();
            dialog.ShowDialog();
        }
        #endregion

        private void SetSourceText(String a)
        {
            // Imported text can exceed the box limit because MaxLength only restricts typing, so
            // it is cut to MaxSourceLength characters before assignment; a 250000-character PDF
            // keeps its first 200000.
            if (a.Length > MaxSourceLength)
                a = a.Substring(0, MaxSourceLength);
            sourceBox.Text = a;
        }
    }

    class QuizGenerator
    {
        #region Constructors And Destructors
        public QuizGenerator(IWorkspaceView a, Notebook b)
        {
            view = a;
            notebook = b;
        }
        #endregion

        #region Fields
        private IWorkspaceView view;
        private Notebook notebook;

        /// <summary>
        /// The level order in this array differs from the export dialog's combo, which lists option
        /// 3 before option 2.
        /// </summary>
        private readonly string[] levelOptions = new string[] { StringTable.LevelOption1(), StringTable.LevelOption2(), StringTable.LevelOption3() };
        private string targetName = StringTable.CachedText54();
        private int setCount;
        private int questionsPerSet;
        private string setPrefix = StringTable.CachedText54();
        private string setLevel = StringTable.CachedText54();
        private string title = StringTable.QuizTitle();
        #endregion
        #region Methods
        private void ShowSettings(Action onApplied)
        {
            ContentFolder cr = notebook.Workspace;
            ModalDialog fsn = ControlFactory.CreateModal(ModalSize.MEDIUM, ModalSize.MEDIUM);
            fsn.AddTextField(StringTable.TargetNotebookLabel(), 0.5f, notebook.GetName() + StringTable.QuizNameSuffix(), false, StringTable.NotebookKey(), ValidationRules.TextWithOptions(StringTable.NotebookLabel(), cr.GetItemNames().ToArray(), 0));
            fsn.AddTextField(StringTable.SetCountLabel(), 0.5f, StringTable.CachedText54(), false, StringTable.SetCountKey(), ValidationRules.CreateIntegerField(StringTable.NumberLabel(), 1, 50));
            // The upper bound on questions per set is the notebook's total question count, so a
            // set can never ask for more questions than exist.
            fsn.AddTextField(StringTable.QuestionsPerSetLabel(), 0.5f, StringTable.CachedText54(), false, StringTable.QuestionsPerSetKey(), ValidationRules.CreateIntegerField(StringTable.NumberLabel(), 1, notebook.GetTotalCardCount()));
            fsn.AddTextField(StringTable.QuizSetNameLabel(), 0.5f, StringTable.DefaultSetName(), false, StringTable.SetNameKey(), ValidationRules.TextWithOptions(StringTable.CategoryLabel(), null, 0));
            fsn.AddComboField(StringTable.QuizLevelLabel(), levelOptions.ToList(), 0.5f, StringTable.LevelOption1(), false, StringTable.QuizLevelKey(), null);
            fsn.SetTitle(title);
            fsn.SetCancelText(StringTable.CachedText207());
            fsn.AddButton(StringTable.CreateButton(), null, (_, __) => {
                if (!fsn.ValidateInputs())
                    return;
                Dictionary<string, string> dictionary = fsn.GetValues();
                targetName = dictionary[StringTable.NotebookKey()];
                setCount = Convert.ToInt32(dictionary[StringTable.SetCountKey()]);
                questionsPerSet = Convert.ToInt32(dictionary[StringTable.QuestionsPerSetKey()]);
                // The set name gets a separator suffix here, before being used as the prefix for
                // every created category.
                setPrefix = dictionary[StringTable.SetNameKey()] + StringTable.CachedText71();
                setLevel = dictionary[StringTable.QuizLevelKey()];
                fsn.CloseDialog();
                onApplied?.Invoke();
            }, StringTable.CachedText54(), StringTable.CachedText54());
            fsn.ShowDialog();
        }

        private void SelectTopicCounts(Action<Dictionary<string, int>> a)
        {
            // Untagged topics are excluded here (false), matching the topic lists used by
            // StartCountBased and GenerateFromCounts.
            SelectionDialog r = new SelectionDialog(StringTable.SelectTopicsForCountTitle(), notebook.GetAllTags(false), e => {

                ModalDialog e1 = ControlFactory.CreateModal(ModalSize.MEDIUM, ModalSize.MEDIUM);
                App.Search.BindingSource d = ValidationRules.CreateIntegerField(StringTable.NumberLabel(), 1, 1000);
                foreach (string item in e)
                {
                    // Each chosen topic becomes a required field keyed by its own name, so
                    // GetValues returns topic-to-count pairs; one validator instance, limited to 1
                    // to 1000, is shared by all the fields.
                    e1.AddTextField(item, 1.0f, StringTable.CachedText54(), true, item, d);
                }
                e1.SetTitle(StringTable.TopicCountNote());
                e1.SetCancelText(StringTable.CachedText207());
                e1.SetResizable(false);
                e1.AddButton(StringTable.OkButton(), null, (_, __) => {
                    if (!e1.ValidateInputs())
                        return;
                    Dictionary<string, string> dictionary = e1.GetValues();
                    
                    Dictionary<string, int> tree = new Dictionary<string, int>();
                    foreach (string item in dictionary.Keys)
                    {
                        tree[item] = Convert.ToInt32(dictionary[item]);
                    }
                    e1.CloseDialog();
                    // The collected counts are passed on only after the dialog closes; cancelling
                    // never calls a.
                    a?.Invoke(tree);
                }, StringTable.CachedText54(), StringTable.CachedText54());
                e1.ShowDialog();
            }, null);
            r.SetRowSpacing(1.0f);
            r.SetMinCount(1);
            r.SetMessageSuffix(StringTable.TopicLabel());
            r.ShowOptionsDialog(ModalSize.MEDIUM, ModalSize.LARGE);
        }
        
        public void GenerateQuiz()
        {
            if(notebook.GetTotalCardCount() == 0)
            {
                ControlFactory.ShowMessageDialog(StringTable.NoQuestionsMessage(), title, StringTable.CachedText54(), null, null);
                return;
            }
            // Sampling runs only once the settings are applied, because questionsPerSet, setCount,
            // targetName, setPrefix and setLevel are all filled in by ShowSettings.
            ShowSettings(() => {
                List<List<QuizQuestion>> buf = QuizHelpers.SampleGroups(notebook.GetCardGroups(null), questionsPerSet, setCount);
                Notebook lesson = notebook.Workspace.AddItem(targetName);
                List<QuestionSet> lessons = lesson.AddCategoriesFromGroups(buf, setPrefix, setLevel);
                PathTreeNode t = view.GetSummary().CreateNode(lesson.GetName());
                foreach (QuestionSet item in lessons)
                {
                    view.GetSummary().AddSiblingNode(t, item.Name());
                }
                NotificationHelper.ShowNotification(title, string.Format(StringTable.QuizCreatedFormat(), lessons.Count, lesson.GetName()), null);
            });
        }
        private void GenerateFromCounts(Dictionary<string, int> a)
        {
            List<string> tags = notebook.GetAllTags(false);
            // setCount comes from the settings dialog, so GenerateFromCounts must run inside a
            // ShowSettings callback.
            List<List<QuizQuestion>> buf = QuizHelpers.MergeSubjectGroups(notebook.GetCardGroupsByTopic(null), a, tags, setCount);
            Notebook lesson = notebook.Workspace.AddItem(targetName);
            List<QuestionSet> lessons = lesson.AddCategoriesFromGroups(buf, setPrefix, setLevel);
            PathTreeNode t = view.GetSummary().CreateNode(lesson.GetName());
            foreach (QuestionSet item in lessons)
            {
                view.GetSummary().AddSiblingNode(t, item.Name());
            }
            NotificationHelper.ShowNotification(title, string.Format(StringTable.QuizCreatedFormat(), lessons.Count, lesson.GetName()), null);
        }
        private void GenerateWithCounts(Dictionary<string, int> a)
        {
            ShowSettings(() => {
                GenerateFromCounts(a);
            });
        }

        public void GenerateByTopic()
        {
            if (notebook.GetTotalCardCount() == 0)
            {
                ControlFactory.ShowMessageDialog(StringTable.NoQuestionsMessage(), title, StringTable.CachedText54(), null, null);
                return;
            }
            ShowSettings(() => {
                List<string> keys = notebook.GetCardGroupsByTopic(null).Keys.ToList();
                // In this path the per-topic counts are derived from questionsPerSet across all
                // topics that have questions, not entered by the user.
                Dictionary<string, int> buf = notebook.GetTopicAllocation(questionsPerSet, keys);
                GenerateFromCounts(buf);
            });
        }
        public void StartCountBased()
        {
            if (notebook.GetTotalCardCount() == 0)
            {
                ControlFactory.ShowMessageDialog(StringTable.NoQuestionsMessage(), title, StringTable.CachedText54(), null, null);
                return;
            }

            // Count-based quizzes need at least two topics; with one topic GenerateQuiz gives the
            // same result.
            if(notebook.GetAllTags(false).Count <= 1)
            {
                ControlFactory.ShowMessageDialog(StringTable.SingleTopicMessage(), title, StringTable.CachedText54(), null, null);
                return;
            }
            SelectTopicCounts(t => {
                GenerateWithCounts(t);
            });
        }

        public void ImportFromJson()
        {
            if (notebook.GetTotalCardCount() == 0)
            {
                ControlFactory.ShowMessageDialog(StringTable.NoQuestionsMessage(), title, StringTable.CachedText54(), null, null);
                return;
            }

            if (notebook.GetAllTags(false).Count <= 1)
            {
                ControlFactory.ShowMessageDialog(StringTable.SingleTopicMessage(), title, StringTable.CachedText54(), null, null);
                return;
            }
            ModalDialog bc = ControlFactory.CreateModal(ModalSize.MEDIUM, ModalSize.MEDIUM);
            TextBox bf = ControlFactory.CreateTextBox(100, 50, 0, 0);
            bf.Multiline = true;
            bf.ScrollBars = ScrollBars.Vertical;
            bc.AddControl(bf, 1.0f, 1.0f, true, StringTable.CachedText54());
            string error = StringTable.JsonCountsNote();
            bc.SetTitle(error);
            bc.SetCancelText(StringTable.CachedText207());
            bc.SetResizable(false);
            bc.AddButton(StringTable.OkButton(), null, (_, __) => {
                // The text is read before the dialog closes, and parsing happens after it, so
                // errors are shown in a separate message dialog.
                string raw = bf.Text;
                bc.CloseDialog();
                try
                {
                    // Values must be integers; a non-numeric value, malformed JSON or a literal
                    // null all end in the invalid-JSON message, either through the catch or the
                    // null check.
                    Dictionary<string, int> d = JsonConvert.DeserializeObject<Dictionary<string, int>>(raw);
                    // An empty object is rejected as well, because a quiz with no topic counts
                    // would be pointless.
                    if (d == null || d.Count == 0)
                    {
                        ControlFactory.ShowMessageDialog(StringTable.InvalidJsonMessage(), error, StringTable.CachedText54(), null, null);
                        return;
                    }
                    // Topic names in the JSON are not checked against the notebook's tags at this
                    // point.
                    ShowSettings(() => {
                        GenerateFromCounts(d);
                    });
                }
                catch
                {
                    ControlFactory.ShowMessageDialog(StringTable.InvalidJsonMessage(), error, StringTable.CachedText54(), null, null);
                }
            }, StringTable.CachedText54(), StringTable.CachedText54());
            bc.ShowDialog();
        }
        #endregion
    }
}
