/*
 * Imports quiz questions into a question set from word-processing documents, spreadsheets and JSON
 * files, and also writes bundled template files and encrypts lecture media files. The document and
 * spreadsheet imports run through TaskRunner while a status-panel item is shown, and that item is
 * removed before the caller's callback gets the OperationResult. Both of these imports send each
 * piece of text through a delegate of QuestionRowParser, which appends to or validates one field
 * of a QuizQuestion. In the document import, each paragraph may replace the current delegate, and
 * that delegate keeps receiving the text of later blocks until another paragraph replaces it. The
 * spreadsheet import maps header cells to delegates once and then applies them to every row, while
 * the JSON imports hand deserialized data to the set, notebook or course topic.
 */
using App.Search;
using Editor;
using Expressions;
using MiniExcelLibs;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using static Localization.StringTable;
using OperationResult = App.Search.OperationResult;

namespace Dialogs
{
    class QuizImporter
    {
        /// <summary>
        /// 后台导入题库文件
        /// </summary>
        /// <param name="references">题库</param>
        /// <param name="filePath">题库文件路径</param>
        /// <param name="callback">成功回调方法</param>
        /// <param name="autoDetectQuestion">自动分辨题目题型(没额外指定则识别所有题型)</param>
        public static void ImportQuestionsInBackground(QuestionSet references, string filePath, Action<OperationResult> callback, bool autoDetectQuestion = true)
        {
            // The ID returned here is the only handle for removing the waiting item, so the
            // completion lambda must remove it before invoking the callback.
            string waitBoardID = StatusPanel.GetInstance().AddItem(mrr(), ContentEditor.Properties.Resources.doc_file, Lib.ItemAlignment.Center, null);
            // ReadQuestionRows runs as the task body, and the lambda receives its OperationResult
            // when the task delivers it.
            TaskRunner.Run<OperationResult>(() => ReadQuestionRows(references, filePath, autoDetectQuestion), result =>
            {
                StatusPanel.GetInstance().RemoveItem(waitBoardID);
                callback?.Invoke(result);
            });
        }
        /// <summary>
        /// 导入 Word 题库文件
        /// </summary>
        /// <param name="references">题库</param>
        /// <param name="filePath">题库文件路径</param>
        /// <param name="autoDetectQuestion">自动识别题型(没额外指定则识别所有题型)</param>
        public static OperationResult ReadQuestionRows(QuestionSet references, string filePath, bool autoDetectQuestion = true)
        {
            DocumentReader reader = new DocumentReader(filePath);
            DocumentBlocks documentComponents = reader.ExtractBlocks();
            // An empty document returns a failure before the question set is touched.
            if (documentComponents.IsEmpty())
            {
                return new OperationResult(false, mrs(), null);
            }
            // Counts paragraphs that start a question, including those that refill an empty
            // trailing question, so it is the number reported in the success message.
            int count = 0;
            // Stays null until the first question paragraph, so any blocks before that one are
            // rendered but never written (see the null check at the end of the loop).
            QuizQuestion question = null;
            string resFolder = references.ContentPath();
            int singleChoiseIndex = 0;
            // Holds the text handed to the current delegate: the block's HTML by default, replaced
            // by plain text for field lines such as answer or topic.
            string _Word = CachedText54();  // 文本内容
            // Set from the IndentLevel2 of each question paragraph; the field and explanation
            // branches compare later unnumbered paragraphs against it.
            int needOption = -1;    // 题目的缩进级别
            // When false, lettered paragraphs are never treated as options, and field lines are
            // parsed even if the question has no options.
            bool allowMultiChoise = references.Workspace.Workspace.IsLocked();  // 允许多选题

            // Kept across iterations on purpose: a paragraph that matches no branch reuses the
            // previous delegate. For example, an unnumbered paragraph indented deeper than its
            // question fails both the <= and the < tests, so AddQuestionText stays current and the
            // paragraph extends the question text.
            Action<QuizQuestion, string> addOption = null;
            QuestionRowParser op = new QuestionRowParser(references);
            foreach (object item in documentComponents.Blocks)
            {
                // 文本内容
                if (item is ParagraphContent transportText)
                {
                    // Images are written into the set's content folder before the paragraph is
                    // converted to HTML.
                    transportText.SaveImages(resFolder);
                    _Word = transportText.ToHtml();
                    // 题目
                    if (transportText.HasNumberFormat() && transportText.IsNoFormat())
                    {
                        // A numbered paragraph for which IsNoFormat holds starts a question.
                        count++;//总题目数量增加

                        needOption = transportText.IndentLevel2;
                        // Reuses the last question when its Question text is still empty, so a
                        // blank trailing question is filled instead of leaving an empty one
                        // behind; otherwise a new question is appended.
                        question = references.QuestionCount() > 0 && string.IsNullOrEmpty(references.Questions()[references.QuestionCount() - 1].Question) ? references.Questions()[references.QuestionCount() - 1] : references.AddQuestion();
                        addOption = op.AddQuestionText;
                    }
                    else if (allowMultiChoise && transportText.HasNumberFormat() && transportText.IsLetterFormat())
                    {
                        // Option index from the first character of the uppercased level text minus
                        // the code of 'A': "A" gives 0 and "c" gives 2; the setter captures this
                        // index so continuation paragraphs go to the same option.
                        singleChoiseIndex = char.ConvertToUtf32(transportText.LevelText2.ToUpper(), 0) - 65;
                        //Add Option
                        addOption = op.CreateOptionSetter(singleChoiseIndex);
                    }
                    // 答案、主题、分值等字段
                    else if (!transportText.HasNumberFormat() && transportText.IndentLevel2 <= needOption && op.QuestionPattern.IsMatch(transportText.ToPlainText()))
                    {
                        // With options allowed, a field line that comes before any option is taken
                        // as question text rather than as an answer or topic.
                        if (!allowMultiChoise || question.Options.Count > 0)
                        {
                            string contents = transportText.ToPlainText();
                            // Patterns are tried in this order, and only the first match chooses
                            // the delegate; the line's plain text, not its HTML, is what the
                            // delegate receives.
                            if (op.AnswerPattern.IsMatch(contents))
                            {
                                _Word = contents;
                                addOption = op.SetAnswerFromText;
                            }
                            else if (op.TopicPattern.IsMatch(contents))
                            {
                                _Word = contents;
                                addOption = op.SetTopicText;
                            }
                            else if (op.MarkPattern.IsMatch(contents))
                            {
                                _Word = contents;
                                addOption = op.SetMarkText;
                            }
                            else if (op.PathPattern.IsMatch(contents))
                            {
                                _Word = contents;
                                addOption = op.SetNodePathText;
                            }
                            else if (op.LevelPattern.IsMatch(contents))
                            {
                                _Word = contents;
                                addOption = op.SetLevelText;
                            }
                            else if (allowMultiChoise && !autoDetectQuestion)
                            {
                                addOption = op.SetExplanationText;
                            }
                            else
                            {
                                addOption = op.AddQuestionText;
                            }
                        }
                        else
                        {
                            addOption = op.AddQuestionText;
                        }
                    }
                    // 解释
                    else if (!transportText.HasNumberFormat() && transportText.IndentLevel2 < needOption)
                    {
                        // In auto-detect mode, paragraphs indented less than the question are
                        // joined to the question text instead of becoming an explanation.
                        if (autoDetectQuestion)
                        {
                            addOption = op.AddQuestionText;
                        }
                        else if (!allowMultiChoise || (question != null && question.Options.Count > 0))
                        {
                            addOption = op.SetExplanationText;
                        }
                        else
                        {
                            addOption = op.AddQuestionText;
                        }
                    }
                }
                else if (item is TableBlock tableBlock)
                {
                    // Cell styling uses the content folder, just as images do for paragraphs,
                    // before the table is rendered to HTML.
                    tableBlock.ApplyStyleToCells(resFolder);
                    _Word = tableBlock.ToHtml();
                    // Only a shallower table outside auto-detect mode switches to explanation; any
                    // other table is passed to whichever delegate is already current.
                    if (tableBlock.Indentation < needOption && !autoDetectQuestion)
                    {
                        addOption = op.SetExplanationText;
                    }
                }
                // Both must be set; before the first question paragraph, or before any delegate is
                // chosen, the block is skipped.
                if (question != null && addOption != null)
                {
                    addOption(question, _Word);
                }
            }
            // The keyword choice depends only on whether more than one question paragraph was
            // counted.
            var keyword = count > 1 ? CachedText101() : CachedText54();
            // Success is returned even when count is zero, as long as the document had blocks.
            return new OperationResult(true, string.Format(mrt(), count, keyword), null);
        }
        /// <summary>
        /// 后台导入表格题库文件
        /// </summary>
        /// <param name="references">题库</param>
        /// <param name="filePath">题库文件路径</param>
        /// <param name="callback">成功回调方法</param>
        public static void ImportSpreadsheetInBackground(QuestionSet references, string filePath, Action<OperationResult> callback)
        {
            // open board
            string waitBoardID = StatusPanel.GetInstance().AddItem(mru(), ContentEditor.Properties.Resources.doc_file, Lib.ItemAlignment.Center, null);
            // Same flow as the document import: the status item is removed and then the callback
            // gets the spreadsheet result.
            TaskRunner.Run<OperationResult>(() => ImportSpreadsheetAnswers(references, filePath), result =>
            {
                StatusPanel.GetInstance().RemoveItem(waitBoardID);
                callback?.Invoke(result);
            });
        }
        /// <summary>
        /// 导入表格题库文件
        /// </summary>
        /// <param name="references">题库</param>
        /// <param name="filePath">题库文件路径</param>
        public static OperationResult ImportSpreadsheetAnswers(QuestionSet references, string filePath)
        {
            // Maps a spreadsheet column key to the action-map key chosen for that column's header
            // cell.
            Dictionary<string, string> headerMapper = new Dictionary<string, string>();

            // Queried without a header row, so the first row comes back as data with column
            // identifiers from MiniExcel as its keys, and it is read below as the header.
            var rows = MiniExcel.Query(filePath, false, null, ExcelType.UNKNOWN, mrv(), null).Cast<IDictionary<string, object>>();
            int rowsCount = rows.Count();

            // A header row plus at least one data row is required.
            if (rowsCount < 2)
            {
                return new OperationResult(false, mrw(), null);
            }

            // autoDetectQuestion is false, so each setter takes the cell text as it is, without
            // extracting a capture group from its pattern.
            QuestionRowParser op = new QuestionRowParser(references, false);
            var actionMap = op.CreateActionMap();
            Regex headerRegex = new Regex(mrx(), RegexOptions.IgnoreCase);
            var header = rows.ElementAt(0);
            foreach (var key in header.Keys)
            {
                var value = header[key];
                // Non-text header cells, such as numbers or dates, are never mapped.
                if (value != null && value is string) // 只能映射文本列
                {
                    string contents = value.ToString();
                    var headerMatcher = headerRegex.Match(contents);
                    if (headerMatcher.Success)
                    {
                        // The first capture group of the header pattern, lowercased, must equal an
                        // action-map key; a header that matches the pattern but names an unknown
                        // key is ignored.
                        contents = headerMatcher.Groups[1].Value.ToLower();
                        if (actionMap.ContainsKey(contents))
                        {
                            headerMapper[key] = contents;
                        }
                    }
                }
            }

            // Fails before any question is created when no column was recognized.
            if (headerMapper.Count == 0)
            {
                return new OperationResult(false, mry(), null);
            }

            int count = 0;
            string resFolder = references.ContentPath();
            string sampleDir = Path.GetDirectoryName(filePath);
            for (int i = 1; i < rowsCount; i++)
            {
                var row = rows.ElementAt(i);
                QuizQuestion question;
                // An empty trailing question is reused, with its options cleared first so option
                // columns start from index 0.
                if (references.QuestionCount() > 0 && references.Questions()[references.QuestionCount() - 1].IsEmpty())
                {
                    question = references.Questions()[references.QuestionCount() - 1];
                    question.Options.Clear();
                }
                else
                {
                    question = references.AddQuestion();
                }
                // Remains true only if every mapped cell in the row is null; such a row's question
                // is removed and not counted, even if it was a reused one.
                bool isNewQuestion = true;
                foreach (string mapKey in headerMapper.Keys)
                {
                    var value = row[mapKey];
                    if (value != null)
                    {
                        var contents = value.ToString();
                        // The null-conditional call tolerates a null delegate stored in the map.
                        actionMap[headerMapper[mapKey]]?.Invoke(question, contents);
                        isNewQuestion = false;
                    }
                }
                // 无映射内容的，删除新行
                if (isNewQuestion)
                {
                    question.Remove2();
                }
                else
                {
                    // Referenced media missing from the content folder are looked up beside the
                    // spreadsheet and copied over, overwriting any file of the same name; entries
                    // that resolve outside either folder are skipped, and absent source files are
                    // skipped silently.
                    foreach (string attachFile in question.GetMissingMediaFiles(false))
                    {
                        string sourceFile = Path.Combine(sampleDir, attachFile);
                        string destFile = Path.Combine(resFolder, attachFile);
                        if (!IsInsideFolder(sampleDir, sourceFile) || !IsInsideFolder(resFolder, destFile))
                        {
                            continue;
                        }
                        if (File.Exists(sourceFile))
                        {
                            FileInfo fileInfo = new FileInfo(sourceFile);
                            fileInfo.CopyTo(destFile, true);
                        }
                    }
                    count++;
                }
            }

            // A spreadsheet whose data rows were all empty fails here, after their placeholder
            // questions have been removed.
            if (count == 0)
            {
                return new OperationResult(false, mrz(), null);
            }

            var keyword = count > 1 ? CachedText101() : CachedText54();
            return new OperationResult(true, string.Format(mrt(), count, keyword), null);
        }
        /// <summary>
        /// Returns true when path resolves under baseDir. The base is made absolute and given a
        /// trailing separator, so a base of res matches res/a.png but not res2/a.png; an empty base
        /// means the current directory, and the comparison ignores case.
        /// </summary>
        private static bool IsInsideFolder(string baseDir, string path)
        {
            string root = Path.GetFullPath(string.IsNullOrEmpty(baseDir) ? "." : baseDir);
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                root += Path.DirectorySeparatorChar;
            }
            return Path.GetFullPath(path).StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }
        /// <summary>
        /// 导入题库文件
        /// </summary>
        /// <param name="references">题库</param>
        /// <param name="sampleFile">题库文件名</param>
        public static OperationResult ImportJsonQuestions(QuestionSet references, string sampleFile)
        {
            // Any exception, such as a missing file or malformed JSON, becomes a failure result
            // with the exception message appended.
            try
            {
                string sampleDir = Path.GetDirectoryName(sampleFile);
                List<QuizQuestion> questions = JsonConvert.DeserializeObject<List<QuizQuestion>>(File.ReadAllText(sampleFile));
                // An empty list fails before anything is added.
                if (questions.Count == 0)
                {
                    return new OperationResult(false, msa(), null);
                }
                // The JSON file's folder is passed along with the questions.
                references.AddQuestionsFrom(questions, sampleDir);
                return new OperationResult(true, string.Format(msb(), questions.Count, references.Workspace.GetName(), references.Name()), null);
            }
            catch (Exception e)
            {
                return new OperationResult(false, msc() + e.Message, null);
            }
        }
        /// <summary>
        /// 导入题库试卷文件
        /// </summary>
        /// <param name="board">题库试卷编辑区</param>
        /// <param name="filePath">文件路径</param>
        public static OperationResult ImportJsonFile(IAppGateway board, string filePath)
        {
            // Dispatches on IsCourseModule and casts the board with as, so the board's runtime
            // type must fit the branch it takes.
            if (board.IsCourseModule())
            {
                return ImportJsonSettings(board as CourseTopic, filePath);
            }
            return ImportJsonByTopic(board as Notebook, filePath);
        }
        /// <summary>
        /// 导入题库试卷文件
        /// </summary>
        /// <param name="board">题库试卷编辑区</param>
        /// <param name="sampleFile">项目文件路径</param>
        public static OperationResult ImportJsonByTopic(Notebook board, string sampleFile)
        {
            try
            {
                string sampleDir = Path.GetDirectoryName(sampleFile);
                // The JSON object's keys are category names, and each maps to a list of questions.
                Dictionary<string, List<QuizQuestion>> data = JsonConvert.DeserializeObject<Dictionary<string, List<QuizQuestion>>>(File.ReadAllText(sampleFile));
                if (data.Count == 0)
                {
                    return new OperationResult(false, msd(), null);
                }
                // 校验目录名称
                App.Search.BindingSource validator = ValidationRules.TextWithOptions(mse(), board.GetCategoryNames().ToArray(), 0);

                int questionCount = 0;
                foreach (string category in data.Keys)
                {
                    // 目录不存在，返回失败
                    if (!validator.IsValid(category))
                    {
                        // Stops at the first unknown category; categories processed before it have
                        // already been added and stay on the board.
                        return new OperationResult(false, category + msf(), null);
                    }

                    board.AddCategory(category).AddQuestionsFrom(data[category], sampleDir);
                    questionCount += data[category].Count;
                }
                // Reports the number of categories, the total number of questions across them, and
                // the board name.
                return new OperationResult(true, string.Format(msh(), data.Count, questionCount, board.GetName()), null);
            }
            catch (Exception e)
            {
                return new OperationResult(false, msc() + e.Message, null);
            }
        }

        /// <summary>
        /// 导入视频关联试题的文件
        /// </summary>
        /// <param name="board">题库试卷编辑区</param>
        /// <param name="sampleFile">文件路径</param>
        public static OperationResult ImportJsonSettings(CourseTopic board, string sampleFile)
        {
            try
            {
                string sampleDir = Path.GetDirectoryName(sampleFile);
                Dictionary<string, object> data = JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(sampleFile));

                // The whole JSON object is handed to the course topic, and the success message
                // reports its lecture count after loading.
                board.LoadFromDictionary(data);
                return new OperationResult(true, string.Format(msi(), board.Lectures.Count, board.Name), null);
            }
            catch (Exception e)
            {
                return new OperationResult(false, msc() + e.Message, null);
            }
        }
    }

    /// <summary>
    /// Holds one delegate per question field, shared by the document importer (which picks
    /// delegates per paragraph) and the spreadsheet importer (which picks them per column through
    /// CreateActionMap).
    /// </summary>
    class QuestionRowParser
    {
        public const string QuestionColumn = "question";
        public const string OptionColumn = "option";
        public const string AnswerColumn = "answer";
        public const string ExplanationColumn = "explanation";
        public const string TopicColumn = "topic";
        public const string MarkColumn = "mark";
        public const string LevelColumn = "level";
        public const string PathColumn = "path";
        public Action<QuizQuestion, string> AddQuestionText;
        public Action<QuizQuestion, string, int> AddOptionText;
        public Action<QuizQuestion, string> SetAnswerFromText;
        public Action<QuizQuestion, string> SetExplanationText;
        public Action<QuizQuestion, string> SetTopicText;
        public Action<QuizQuestion, string> SetMarkText;
        public Action<QuizQuestion, string> SetLevelText;
        public Action<QuizQuestion, string> SetNodePathText;
        private QuestionSet questionSet;

        /// <summary>
        /// The document importer uses these patterns to classify unnumbered lines; in auto-detect
        /// mode the setters also use them to extract the value from a capture group.
        /// </summary>
        public Regex QuestionPattern = new Regex(msj(), RegexOptions.IgnoreCase);
        public Regex AnswerPattern = new Regex(msk(), RegexOptions.IgnoreCase);
        public Regex TopicPattern = new Regex(msl(), RegexOptions.IgnoreCase);
        public Regex MarkPattern = new Regex(msm(), RegexOptions.IgnoreCase);
        public Regex PathPattern = new Regex(msn(), RegexOptions.IgnoreCase);
        public Regex LevelPattern = new Regex(mso(), RegexOptions.IgnoreCase);
        /// <summary>
        /// The validator for path segments is built with an empty option list; the topic and mark
        /// validators check values before they are stored.
        /// </summary>
        private App.Search.BindingSource pathValidator = ValidationRules.TextWithOptions(mnj(), new string[0], 0);
        private App.Search.BindingSource topicValidator = ValidationRules.CreateTopicField(mrf(), null);
        private App.Search.BindingSource markValidator = ValidationRules.CreateFloatField(msp(), 0F, 1000F);

        /// <summary>
        /// autoDetectQuestion is captured by the setters: when true, the text must match the
        /// field's pattern and only the captured part is used, and when false, the raw text is
        /// used.
        /// </summary>
        public QuestionRowParser(QuestionSet element, bool autoDetectQuestion = true)
        {
            questionSet = element;
            AddQuestionText = (a, contents) =>
            {
                // The first piece of question text is joined with one constant, and later pieces
                // are joined with the separator from ngq().
                a.Question = a.Question + (string.IsNullOrEmpty(a.Question) ? CachedText54() : ngq()) + contents;
            };
            // Writing to index 2 of a question with no options appends three slots and then sets
            // the third; text added to a slot that already has text gets the ngq() separator
            // first.
            AddOptionText = (a, contents, index) =>
            {
                // Empty slots are appended until the index exists, before the text is added.
                while (index >= a.Options.Count)
                {
                    a.Options.Add(CachedText54());
                }
                if (!string.IsNullOrEmpty(a.Options[index]))
                {
                    a.Options[index] += ngq();
                }
                a.Options[index] += contents;
            };
            SetExplanationText = (a, contents) =>
            {
                // Several explanation blocks are joined with the same separator as question text.
                if (!string.IsNullOrEmpty(a.Explanation))
                {
                    a.Explanation += ngq();
                }
                a.Explanation += contents;
            };
            SetAnswerFromText = (a, contents) =>
            {
                string clearedText = contents;
                if (autoDetectQuestion)
                {
                    var match = AnswerPattern.Match(contents);
                    if (!match.Success)
                    {
                        return;
                    }
                    // The value comes from the second capture group of AnswerPattern; a line that
                    // does not match leaves the answer unchanged.
                    clearedText = match.Groups[2].Value.Trim();
                }
                // The answer is reset before parsing, so a later answer line replaces an earlier
                // one instead of merging with it.
                a.Answer = CachedText54();
                if (a.IsMultipleChoice())
                {
                    // Tokens are uppercased and then split; only single letters or digits are
                    // used. A letter maps to its position from 1 ("B" gives 2), unlike the 0-based
                    // option index in the document import; a digit is used as its number.
                    string[] answers = clearedText.ToUpper().Split(new string[] { mmw() }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string answer in answers)
                    {
                        if (answer.Length <= 1 && char.IsLetterOrDigit(answer[0]))
                        {
                            if (!char.IsDigit(answer[0]))
                            {
                                a.AddAnswer(char.ConvertToUtf32(answer, 0) - 64, answers.Length != 0);
                            }
                            else
                            {
                                a.AddAnswer(Convert.ToInt32(answer), answers.Length != 0);
                            }
                        }
                    }
                    return;
                }
                // For a question that is not multiple choice, the text is stored as given and the
                // response type is set.
                a.Answer = clearedText;
                a.ResponseType = mix();
            };
            SetTopicText = (a, contents) =>
            {
                string clearedText = contents;
                if (autoDetectQuestion)
                {
                    var match = TopicPattern.Match(contents);
                    if (!match.Success)
                    {
                        return;
                    }
                    // In auto-detect mode the topic is trimmed and uppercased; raw cell text from
                    // a spreadsheet is not uppercased.
                    clearedText = match.Groups[1].Value.Trim().ToUpper();
                }
                // 校验主题
                if (!topicValidator.IsValid(clearedText))
                {
                    return;
                }
                // A valid topic is also added to the workspace tags before it is assigned; an
                // invalid one changes nothing.
                element.Workspace.AddTags(new string[] { clearedText });
                a.Topic = clearedText;
            };
            SetMarkText = (a, contents) =>
            {
                string clearedText = contents;
                if (autoDetectQuestion)
                {
                    var match = MarkPattern.Match(contents);
                    if (!match.Success)
                    {
                        return;
                    }
                    // The mark is kept as text; the float-field validator is built with bounds 0
                    // and 1000, and a value it rejects leaves the mark unchanged.
                    clearedText = match.Groups[1].Value.Trim();
                }
                // 校验分值
                if (!markValidator.IsValid(clearedText))
                {
                    return;
                }
                a.Mark = clearedText;
            };
            SetNodePathText = (a, contents) =>
            {
                string clearedText = contents;
                if (autoDetectQuestion)
                {
                    var match = PathPattern.Match(contents);
                    if (!match.Success)
                    {
                        return;
                    }
                    clearedText = match.Groups[1].Value.Trim();
                }
                // Empty segments are removed, so the rejoined path has no empty segments; if any
                // segment fails validation, NodePath keeps its previous value.
                string[] paths = clearedText.Split(new string[] { CachedText261() }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string node in paths)
                {
                    // 校验目录
                    if (!pathValidator.IsValid(node))
                    {
                        return;
                    }
                }
                a.NodePath = string.Join(CachedText261(), paths);
                return;
            };
            SetLevelText = (a, contents) =>
            {
                string clearedText = contents;
                if (autoDetectQuestion)
                {
                    var match = LevelPattern.Match(contents);
                    if (!match.Success)
                    {
                        return;
                    }
                    clearedText = match.Groups[1].Value.Trim();
                }
                int level;
                // Text that is not an integer is ignored, leaving the level unchanged.
                if (int.TryParse(clearedText, out level))
                {
                    a.Level = level;
                }
            };
        }
        /// <summary>
        /// 添加多选题的映射方法
        /// </summary>
        /// <param name="index">选项下标</param>
        /// <returns>映射方法</returns>
        public Action<QuizQuestion, string> CreateOptionSetter(int index)
        {
            // The index is fixed in the closure, so every paragraph routed through this setter
            // goes to the same option.
            return (q, a) =>
            {
                AddOptionText(q, a, index);
            };
        }
        /// <summary>
        /// 表头列的映射方法
        /// </summary>
        /// <returns>映射方法</returns>
        public Dictionary<string, Action<QuizQuestion, string>> CreateActionMap()
        {
            // The spreadsheet header's captured group, lowercased, must equal one of these keys;
            // the option key maps to AppendOption, so each option column adds a new option in
            // column order.
            Dictionary<string, Action<QuizQuestion, string>> map = new Dictionary<string, Action<QuizQuestion, string>>()
            {
                [mne()] = AddQuestionText,
                [msq()] = AppendOption,
                [mnh()] = SetAnswerFromText,
                [mng()] = SetExplanationText,
                [mlg()] = SetTopicText,
                [msr()] = SetMarkText,
                [mni()] = SetLevelText,
                [lzh()] = SetNodePathText,
            };
            return map;
        }
        private void AppendOption(QuizQuestion q, string text)
        {
            // Uses the current option count as the index, so each call appends one new option and
            // never pads.
            AddOptionText(q, text, q.Options.Count);
        }
    }
    class TemplateSaver
    {
        /// <summary>
        /// 下载 Excel 导入试题库模板
        /// </summary>
        public static void SaveExcelTemplate()
        {
            // The embedded template bytes are written to a path the user chooses.
            SaveExcelFile(ContentEditor.Properties.Resources.excel_content_template, mss());
        }
        /// <summary>
        /// 下载 Word 导入试题库模板
        /// </summary>
        public static void SaveWordTemplate()
        {
            SaveWordFile(ContentEditor.Properties.Resources.word_content_template, mst());
        }

        #region 共用函数：下载资源，由调用方定制资源内容与文件名
        static void SaveExcelFile(byte[] resource, string defaultName)
        {
            // 创建保存赋值文本的本地文件
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.FileName = defaultName;
            dialog.Title = msu();
            DialogResult r = dialog.ShowDialog();
            if (r == DialogResult.OK || r == DialogResult.Yes)
            {
                // The extension is appended to whatever name the dialog returns; cancelling writes
                // nothing.
                File.WriteAllBytes(dialog.FileName + mkl(), resource);
            }
        }
        static void SaveTextFile(string resource, string defaultName)
        {
            // 创建保存赋值文本的本地文件
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.FileName = defaultName;
            dialog.Title = msv();
            DialogResult r = dialog.ShowDialog();
            if (r == DialogResult.OK || r == DialogResult.Yes)
            {
                File.WriteAllText(dialog.FileName + mkk(), resource);
            }
        }
        static void SaveWordFile(byte[] resource, string defaultName)
        {
            // 创建保存赋值文本的本地文件
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.FileName = defaultName;
            dialog.Title = msw();
            DialogResult r = dialog.ShowDialog();
            if (r == DialogResult.OK || r == DialogResult.Yes)
            {
                File.WriteAllBytes(dialog.FileName + luk(), resource);
            }
        }
        #endregion
    }

    class LectureFileConverter
    {
        /// <summary>
        /// 将教学视频加密后发布到源文件所在的目录
        /// </summary>
        /// <param name="sourceFile">视频文件路径</param>
        /// <returns>发布后的文件位置</returns>
        public static OperationResult ConvertLectureFile(string sourceFile)
        {
            // The key is the first 32 characters of m5, and both file names come from characters 1
            // to 10, uppercased.
            string m5 = CryptoHelper.Hash(Common.GetMD5Hash(sourceFile));
            // 前 32 字符作为密钥
            string key = m5.Substring(0, 32);
            // The name recorded in the attribute keeps the source extension, lowercased, while the
            // encrypted file on disk uses resFile's extension.
            string targetFile = m5.Substring(1, 10).ToUpper() + Path.GetExtension(sourceFile).ToLower();
            // 修改文件名，防止重复源文件提前暴露
            string resFile = m5.Substring(1, 10).ToUpper() + mle();
            Content.LectureFileAttribute attribute = new Content.LectureFileAttribute(sourceFile);
            attribute.Filename = targetFile;
            attribute.Key = key;
            attribute.Source = mkw();
            string targetFilePath = Path.Combine(Path.GetDirectoryName(sourceFile), resFile);
            // 多媒体文件能读取到时长
            if (attribute.IsMedia() && attribute.Duration <= 0)
            {
                return new OperationResult(false, msx() + sourceFile + msy(), null);
            }
            // 加密文件移到目录
            CryptoHelper.EncryptFileTo(sourceFile, targetFilePath, key);

            // 生成课件文件
            string attributeFilePath = Path.Combine(Path.GetDirectoryName(sourceFile), Path.GetFileNameWithoutExtension(sourceFile)) + LinkFileExtension();
            string json = CryptoHelper.EncryptText(JsonConvert.SerializeObject(attribute), QuizKeys.ComputeDefaultKey());
            File.WriteAllText(attributeFilePath, json);
            return new OperationResult(true, msz() + targetFilePath + mta() + attributeFilePath, null);
        }
        /// <summary>
        /// 将指定目录下的所有教学视频加密后发布
        /// </summary>
        /// <param name="sourceDir">视频文件所在的目录</param>
        /// <returns>发布的视频数量</returns>
        public static OperationResult ConvertLectureFolder(string sourceDir, List<string> attachmentTypes)
        {
            List<string> filelist = new List<string>();
            // Enumerates recursively with the mtb() pattern; no files at all is a failure.
            var files = Directory.EnumerateFiles(sourceDir, mtb(), SearchOption.AllDirectories);
            if (files.Count() == 0)
            {
                return new OperationResult(false, mtc(), null);
            }
            // Path.GetExtension includes the leading dot, so the entries in attachmentTypes must
            // include it too; matching ignores case.
            HashSet<string> attachSet = new HashSet<string>(attachmentTypes, StringComparer.OrdinalIgnoreCase);
            foreach (string file in files)
            {
                // 只处理指定类型的文件
                string extName = Path.GetExtension(file);
                if (attachSet.Contains(extName))
                {
                    OperationResult result = ConvertLectureFile(file);
                    if (!result.Success())
                    {
                        // Stops at the first failure; files converted before it remain converted.
                        return result;
                    }
                    filelist.Add(file);
                }
            }
            var keyword = filelist.Count > 1 ? CachedText101() : CachedText54();
            return new OperationResult(true, string.Format(mtd(), filelist.Count, keyword), null);
        }
    }
}
