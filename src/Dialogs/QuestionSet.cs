/*
 * Keeps one named set of quiz questions in memory and mirrors it in a folder under the notebook's
 * folder, named by the normalized set name, which holds a metadata file and a content subfolder
 * for media. The live question list and a selected index into it are the shared state that most
 * methods read or rewrite; operations that reorder the list find the previously selected question
 * again by reference. Disk state is kept in step by EnsureDirectories at construction, Rename
 * moving the folder, Delete removing it, and Save/Load writing and reading the list as JSON.
 * Import, copy, sync and merge paths add questions through AddQuestion or by inserting into the
 * list directly, then copy media into the content folder.
 */
using App.Search;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Localization;
using System;
using System.Linq;
using Expressions;

namespace Dialogs
{
    /// <summary>
    /// 大題
    /// </summary>
    internal class QuestionSet
    {
        /// <summary>
        /// Selected question position, with -1 meaning no selection. It can fall out of range when
        /// the list changes, so readers go through CurrentIndex(), which clamps it first.
        /// </summary>
        private int SelectedQuestionIndex;
        /// <summary>
        /// Owning notebook. Its folder is the parent of this set's folder, and its
        /// Workspace.IsLocked() decides whether numeric paths address questions by position.
        /// </summary>
        public Notebook Workspace;

        /// <summary>
        /// Getter and setter pair over Topic. The setter never touches the folder on disk, so use
        /// Rename when the folder must follow the new name.
        /// </summary>
        public string Name()
        {
            return Topic;
        }

        public void Name(string value)
        {
            Topic = value;
        }

        /// <summary>
        /// Returns the live list rather than a copy, so callers that add or remove through it
        /// change this set directly.
        /// </summary>
        public List<QuizQuestion> Questions()
        {
            return questions;
        }

        /// <summary>
        /// Replaces the whole question list with the given list object and leaves the selected
        /// index as it is. The compiler picks this overload or the file-copying one below by
        /// argument type.
        /// </summary>
        public void ImportFiles(List<QuizQuestion> value)
        {
            questions = value;
        }

        public int QuestionCount()
        {
            return Questions().Count;
        }

        // 取得目前小考題號的索引（索引值從0開始，若沒有題目則為-1）
        public int CurrentIndex()
        {
            ClampIndex();
            return SelectedQuestionIndex;
        }

        /// <summary>
        /// Values past the end are capped at Count - 1: 7 with 5 questions becomes 4, and any value
        /// with 0 questions becomes -1. Negative values are stored as they are, and CurrentIndex()
        /// clamps them on the next read.
        /// </summary>
        public void CurrentIndex(int value)
        {
            if (value >= Questions().Count)
            {
                SelectedQuestionIndex = Questions().Count - 1;
            }
            else
            {
                SelectedQuestionIndex = value;
            }
        }
        /// <summary>
        /// Default name taken from the string table. The constructor replaces it.
        /// </summary>
        private string Topic = StringTable.CachedText54();
        private List<QuizQuestion> questions = new List<QuizQuestion>();
        /// <summary>
        /// Name and Workspace must both be set before EnsureDirectories runs, because the folder
        /// path is built from the notebook folder and the normalized name. Constructing a set
        /// therefore creates its folders on disk.
        /// </summary>
        public QuestionSet(string name, Notebook workspace)
        {
            Name(name);
            Workspace = workspace;
            EnsureDirectories();
        }

        /// <summary>
        /// Name passed through QuizHelpers.NormalizeText; it is used as the folder name and as the
        /// export file name.
        /// </summary>
        public string SafeName()
        {
            return QuizHelpers.NormalizeText(Name());
        }

        public string FolderPath()
        {
            return Path.Combine(Workspace.GetFolderPath(), SafeName());
        }

        /// <summary>
        /// Layout: the set folder holds the metadata file, and this subfolder of it holds the media
        /// files.
        /// </summary>
        public string ContentPath()
        {
            return Path.Combine(FolderPath(), StringTable.FilesFolderName());
        }

        public List<string> ContentFiles()
        {
            // Full paths of the files directly inside the content folder. Throws if that folder is
            // missing.
            return Directory.GetFiles(ContentPath()).ToList();
        }

        public void ImportFiles(List<string> files)
        {
            // Each file is copied under its own file name and overwrites any existing file of that
            // name. Two sources with the same file name leave only the one copied last. The first
            // copy that fails throws and stops the loop.
            var resDir = ContentPath();
            foreach (var file in files)
            {
                var fileInfo = new FileInfo(file);
                var resFile = Path.Combine(resDir, Path.GetFileName(file));
                fileInfo.CopyTo(resFile, true);
            }
        }

        /// <summary>
        /// Copies a single file under a chosen name. Unlike ImportFiles, any failure is reported as
        /// false instead of thrown.
        /// </summary>
        public bool CopyFileTo(string path, string resName)
        {
            try
            {
                var des = Path.Combine(ContentPath(), resName);
                var srcFile = new FileInfo(path);
                srcFile.CopyTo(des, true);
                return true;
            }
            catch
            {
                return false;
            }
        }
        public string MetadataPath()
        {
            return Path.Combine(FolderPath(), StringTable.BankFileName());
        }

        // 新增一個小考題目
        public QuizQuestion AddQuestion()
        {
            // The new question goes at the end. When the notebook's workspace is locked, its
            // NodePath becomes its 1-based position, so the fourth question gets "4", the same
            // form FindQuestion accepts as a numeric lookup.
            var q = new QuizQuestion(this);
            Questions().Add(q);
            if (Workspace.Workspace.IsLocked())
            {
                q.NodePath = QuestionCount().ToString();
            }
            return q;
        }

        public QuizQuestion GetFirstOrAddQuestion()
        {

            // Returns the existing question only when the set holds exactly one question and
            // IsEmpty() is true for it. Every other case appends a new question.
            if (QuestionCount() == 1 && Questions()[0].IsEmpty())
            {
                return Questions()[0];
            }
            return AddQuestion();
        }

        /// <summary>
        /// 取得資料節點的路徑對應的小考題目
        /// </summary>
        public QuizQuestion FindQuestion(string path)
        {
            // 如果是新版題庫，允許以語法<#index>指定小考題目索引值
            if (UsesNumbering() && int.TryParse(path, out int index) && QuestionCount() > 0)
            {
                // Numeric paths are 1-based, so "1" maps to Questions()[0]. Out-of-range numbers
                // such as "0" do not return null here; they fall through to the NodePath search
                // below.
                if ((index > 0) && (index <= Questions().Count))
                {
                    return Questions()[index - 1];
                }
            }

            // Compares paths ignoring case and returns the first match only. FindQuestions returns
            // every match instead.
            foreach (var q in Questions())
            {
                // 尋找大題
                if (path.Equals(q.NodePath, System.StringComparison.OrdinalIgnoreCase))
                {
                    return q;
                }
            }
            return null;
        }

        /// <summary>
        /// 取得搜尋字串對應的所有節點
        /// </summary>
        public List<QuizQuestion> FindQuestions(string path)
        {
            // 如果是新版題庫，允許以語法<#index>指定小考題目索引值
            if (UsesNumbering() && int.TryParse(path, out int index) && QuestionCount() > 0)
            {
                // Same 1-based numeric shortcut as FindQuestion, wrapped in a one-item list.
                if ((index > 0) && (index <= Questions().Count))
                {
                    return new List<QuizQuestion>() { Questions()[index - 1] };
                }
            }
            var res = new List<QuizQuestion>();
            foreach (var q in Questions())
            {
                // 檢查大題是否相同
                if (q.MatchesPath(path))
                {
                    res.Add(q);
                }
            }
            // Returns an empty list, never null, when nothing matches.
            return res;
        }

        // 設定大題的名稱
        public void Rename(string newName)
        {
            // 先取得目前題庫的根目錄路徑
            var oldRoot = FolderPath();
            // 大題名稱沒有改變
            if (Name().Equals(newName, System.StringComparison.OrdinalIgnoreCase))
            {
                // A change only in letter case updates the stored name and skips the folder move.
                Name(newName);
                return;
            }

            // 變更大題的名稱(索引值)
            Name(newName);

            // 取得新的根目錄
            var newRoot = FolderPath();
            // Compares full paths, so two names that normalize to the same safe name leave the
            // folder in place. Directory.Move throws if the new folder already exists, and by then
            // Name has already been changed.
            if (!oldRoot.Equals(newRoot))
            {
                // 資料夾名稱改變，更改大題的資料夾
                // 直接重新更名
                Directory.Move(oldRoot, newRoot);
            }
        }

        // 確認存在大題的目錄
        public void EnsureDirectories()
        {
            // Called from the constructor, so every set's root and content folders exist once the
            // set is built.
            var rootPath = FolderPath();
            // 若根目錄不存在就建立（包含檔案夾）
            if (!Directory.Exists(rootPath))
            {
                Directory.CreateDirectory(rootPath);
            }

            // 若檔案目錄不存在就建立
            var rrp = ContentPath();
            if (!Directory.Exists(rrp))
            {
                Directory.CreateDirectory(rrp);
            }
        }

        // 把自己大題裡的小考題目附加到傳入的大題(target)裡
        public void CopyQuestionsTo(QuestionSet target)
        {
            // 把所有的題目由(this)抄一份到大題(target)
            foreach (var q in Questions())
            {
                // 新增小考題目
                var newq = target.AddQuestion();
                // Each copy is created through target.AddQuestion, so it belongs to the target and
                // gets the target's numbering before q.CopyTo fills it in.
                q.CopyTo(newq);
            }
            // 再複製一份資源檔
            target.ImportFiles(ContentFiles());

        }

        // 大題是否有包含傳入的小考題目
        public bool ContainsQuestion(QuizQuestion q)
        {
            return Questions().Contains(q);
        }

        /// <summary>
        /// A set that is not in the notebook can always be deleted. Otherwise the answer comes from
        /// Workspace.IsOutsideWorkspace().
        /// </summary>
        public bool CanDelete()
        {
            if (!Workspace.ContainsCategory(this))
            {
                return true;
            }
            return Workspace.IsOutsideWorkspace();
        }

        /// <summary>
        /// Brings the index into 0..Count-1, or -1 for an empty list. With 3 questions, -1 becomes
        /// 0 and 5 becomes 2.
        /// </summary>
        public void ClampIndex()
        {
            if (Questions().Count == 0)
            {
                SelectedQuestionIndex = -1;
                return;
            }

            if (SelectedQuestionIndex < 0)
            {
                SelectedQuestionIndex = 0;
            }
            else if (SelectedQuestionIndex >= Questions().Count)
            {
                SelectedQuestionIndex = Questions().Count - 1;
            }
        }

        // 取得選擇的小考題目
        public QuizQuestion CurrentQuestion()
        {

            // CurrentIndex() clamps first, so the index is in range here unless the list is empty.
            var index = CurrentIndex();
            if (index < 0)
            {
                return null;
            }
            return Questions()[index];
        }

        /// <summary>
        /// Detaches the set from the notebook and re-clamps the notebook's selection, then
        /// recursively deletes the folder with its metadata and media. The in-memory questions are
        /// left as they are.
        /// </summary>
        public void Delete()
        {
            // 從工作區移除此大題
            Workspace.RemoveCategory(this);

            Workspace.ClampSelectedIndex();

            // 移除
            var folder = FolderPath();
            if (Directory.Exists(folder))
            {
                Directory.Delete(folder, recursive: true);
            }
        }

        // 移除大題裡符合路徑的所有小考題目
        public void ResetMatching(string path)
        {
            // The loop runs over the separate list that FindQuestions returns, so changes Remove2
            // makes to the question list do not disturb it.
            var matches = FindQuestions(path);
            foreach (var q in matches)
            {
                q.Remove2();
            }
        }

        public List<string> PathParts()
        {
            // Two-part path: the notebook name, then this set's name.
            return new List<string>() { Workspace.GetName(), Name() };
        }

        public void SetCurrentQuestion(QuizQuestion q)
        {
            // 目前選擇的
            var index = Questions().IndexOf(q);
            // A question not in this set gives IndexOf -1. The setter stores it as is, and
            // CurrentIndex() then clamps it to 0, or keeps -1 when the list is empty.
            CurrentIndex(index);

        }




        // 依節點路徑建立小考題目的對照表
        public System.Collections.Generic.Dictionary<string, QuizQuestion> KeyedQuestions()
        {
            // Questions with a path are keyed by NodePath, the rest by their 0-based position as a
            // string. A later question with the same key replaces an earlier one, and a NodePath
            // such as "2" can share a key with another question's position.
            var count = QuestionCount();
            var dict = new System.Collections.Generic.Dictionary<string, QuizQuestion>();
            for (var i = 0; i < count; i++)
            {
                var q = Questions()[i];
                if (q.HasPath())
                {
                    dict[q.NodePath] = q;
                }
                else
                {
                    dict[i.ToString()] = q;
                }
            }

            return dict;
        }

        /// <summary>
        /// Rebuilds the list in the order of the given paths. Questions whose key is absent from paths
        /// are dropped, unknown paths are skipped, and a path listed twice inserts the same
        /// question twice.
        /// </summary>
        public void AddQuestions(List<string> paths)
        {
            // 原本選擇的題目
            var oldSelectQ = CurrentQuestion();
            // 整理過的清單
            var dict = KeyedQuestions();
            // new一個新的Question清單
            var qlist = new System.Collections.Generic.List<QuizQuestion>();
            // 節點順序排序Question
            foreach (var nodePath in paths)
            {
                // Paths with no matching key are skipped. Both the dictionary and the new list
                // hold the same objects, so no question is copied.
                if (dict.ContainsKey(nodePath))
                {
                    // 這個節點有對應的Question
                    var q = dict[nodePath];
                    qlist.Add(q);
                }
            }

            // Clears and refills the existing list object instead of replacing it, so callers
            // holding Questions() see the new order. If the previously selected question was
            // dropped, IndexOf gives -1, which CurrentIndex() later clamps to 0.
            Questions().Clear();
            Questions().AddRange(qlist);
            // 若原來選擇的小考題目不為空值(可能是Null)
            if (oldSelectQ != null)
            {
                // 找出新的索引值
                SelectedQuestionIndex = Questions().IndexOf(oldSelectQ);
            }
        }

        public List<string> GetNodePaths()
        {
            // One entry per question in list order, taken straight from NodePath without the
            // positional fallback that KeyedQuestions uses.
            var paths = new List<string>();
            foreach (var q in Questions())
            {
                paths.Add(q.NodePath);
            }
            return paths;
        }

        // 節點前後移動
        public void MoveQuestion(QuizQuestion q, int offset)
        {
            // Relative move, where -1 moves up one place. A question at index 2 with offset 3 in a
            // list of 4 targets index 5; MoveQuestionTo rejects that as out of range, so nothing
            // happens.
            var targetIndex = Questions().IndexOf(q);
            if (targetIndex < 0)
            {
                return;
            }
            // 取得要被插在哪個index
            var finalIndex = targetIndex + offset;
            MoveQuestionTo(q, finalIndex);
        }

        public void MoveQuestionTo(QuizQuestion q, int finalIndex)
        {
            // Lists of 0 or 1 question have nothing to reorder.
            var size = QuestionCount();
            if (size <= 1)
            {
                return;
            }

            // 目前節點的index
            var currIndex = Questions().IndexOf(q);
            if (currIndex < 0)
            {
                return;
            }

            // The selected question is captured before the removal so the selection can follow it
            // by reference.
            var oldSelectQ = CurrentQuestion();

            // 超出左右界限
            if (finalIndex < 0 || finalIndex >= size)
            {
                return;
            }

            // 如果是同一個index值就離開
            if (finalIndex == currIndex)
            {
                return;
            }
            // Removes, then inserts at the final index. Moving index 1 to 3 in [A,B,C,D] gives
            // [A,C,D,B], so q ends exactly at finalIndex.
            Questions().RemoveAt(currIndex);
            Questions().Insert(finalIndex, q);

            if (oldSelectQ != null)
            {
                // The selection follows the same question object to its new index.
                SelectedQuestionIndex = Questions().IndexOf(oldSelectQ);
            }
        }

        // 向下往底層移動
        public void MoveToEnd(QuizQuestion q)
        {
            // 目前節點的index
            MoveQuestionTo(q, QuestionCount() - 1);
        }

        // 計算已完成的題目數量
        public int CountAnswered()
        {
            // Counts questions for which IsComplete() is true; 0 for an empty set.
            var num = 0;
            foreach (var q in Questions())
            {
                if (q.IsComplete())
                {
                    num++;
                }
            }

            return num;
        }

        public void Save()
        {
            // Writes into the set's own folder. SaveInFolder writes the same JSON somewhere else.
            SaveToFile(MetadataPath());
        }

        public void SaveToFile(string path)
        {
            // Keys come from StringTable. The index is written after CurrentIndex() clamps it, and
            // Load reads the question list and selected index back under the same keys.
            var data = new Dictionary<string, object>()
            {
                [StringTable.TopicKey()] = Name(),
                [StringTable.SelectedIndexKey()] = CurrentIndex(),
                [StringTable.CountKey()] = QuestionCount(),
                [StringTable.QuestionsKey()] = Questions(),
            };

            // Newtonsoft.Json serializes the whole QuizQuestion objects with default settings, and
            // the file is overwritten.
            var json = Newtonsoft.Json.JsonConvert.SerializeObject(data);
            File.WriteAllText(path, json);
        }

        // 編輯器關閉要知道個大題裡的小考題目的資訊
        public Dictionary<string, object> ToSummary()
        {
            // Same name, count and index as the saved file, without the question list.
            return new Dictionary<string, object>()
            {
                [StringTable.TopicKey()] = Name(),
                [StringTable.CountKey()] = QuestionCount(),
                [StringTable.SelectedIndexKey()] = CurrentIndex(),
            };
        }

        // 讀取配置檔
        public bool Load()
        {
            try
            {
                // The list is cleared before reading. On any failure, such as a missing file, bad
                // JSON or a missing key, the method returns false and the set keeps only the
                // questions added before the exception, possibly none.
                Questions().Clear();
                var path = MetadataPath();
                var data = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(path));
                var size = Convert.ToInt32(data[StringTable.CountKey()]);
                var loaded = JsonHelper.GetList<QuizQuestion>(data, StringTable.QuestionsKey());
                foreach (var q in loaded)
                {
                    // 正式加入小考題目
                    q.SetDocument(this);
                    // Each deserialized question is attached with SetDocument and added directly,
                    // not through AddQuestion, so AddQuestion's locked-workspace numbering is not
                    // applied here.
                    Questions().Add(q);
                }

                // 上次編輯的題目索引
                CurrentIndex(Convert.ToInt32(data[StringTable.SelectedIndexKey()]));

                return true;
            }
            catch
            {
                return false;
            }
        }

        // 傳入一個bool如果傳入true表示需要進一步進行資料的交驗
        // 回傳值為一個字串列表，裡面都是警告訊息
        public List<string> CollectAttachments(bool checkExistFile = false)
        {
            // Warnings from every question are combined, and duplicates are removed with Distinct.
            var msg = new List<string>();
            foreach (var q in Questions())
            {
                msg.AddRange(q.GetTopics(checkExistFile));
            }
            msg = msg.Distinct().ToList();
            return msg;
        }
        // 取得大題裡所有小考題目的TopicName列表（不重複）
        public List<string> GetTopics()
        {
            // Only questions for which HasTopic() is true contribute; repeated topics appear once.
            var tags = new List<string>();
            foreach (var q in Questions())
            {
                if (q.HasTopic())
                {
                    tags.Add(q.Topic);
                }
            }
            tags = tags.Distinct().ToList();
            return tags;
        }

        // 把此大題的小考題逐一傳出
        public void ForEachQuestion(System.Action<QuizQuestion> action)
        {
            // A null action makes this a no-op. The list is enumerated directly, so an action that
            // adds or removes questions makes List<T> throw.
            foreach (var q in Questions())
            {
                if (action != null)
                {
                    action(q);
                }
            }
        }

        // 把(source)的小考題目內容複製到自己同Index的小考(overwrite)題目裡～
        //                                                                           也包含資源檔～
        public void SyncFrom(QuestionSet source)
        {
            // Pairs questions by position. With 3 source and 5 target questions, targets 0-2 are
            // overwritten and 3-4 are kept. With 5 source and 3 target, two questions are appended
            // through AddQuestion. Target questions are never removed.
            var sourceCount = source.Questions().Count;
            var targetCount = this.QuestionCount();
            for (var i = 0; i < sourceCount; i++)
            {
                // sourceQuestion是要複製回來的暫時小題
                var sourceQuestion = source.Questions()[i];
                if (i >= targetCount)
                {
                    var copy = AddQuestion();
                    sourceQuestion.CopyTo(copy);
                }
                else
                {
                    // 覆蓋原始的小考題目
                    sourceQuestion.CopyTo(this.Questions()[i]);
                }
            }

            // Every file in the source content folder is copied, whether or not any question
            // refers to it.
            ImportFiles(source.ContentFiles());
        }

        // 把(source)的小考題目附加到自己的大題裡～
        //                                                                           也包含資源檔～
        public void MergeFrom(QuestionSet source)
        {


            // Merging a set into itself is skipped.
            if (this == source)
            {
                return;
            }

            var sourceCount = source.Questions().Count;
            for (var i = 0; i < sourceCount; i++)
            {
                // sourceQuestion是要複製回來的暫時小題
                var sourceQuestion = source.Questions()[i];
                // GetFirstOrAddQuestion reuses a lone empty question if one exists at the time of
                // the call; otherwise it appends a new question.
                var copy = GetFirstOrAddQuestion();

                sourceQuestion.CopyTo(copy);
            }

            // 複製所有資源檔
            ImportFiles(source.ContentFiles());
        }

        /// <summary>
        /// 從傳輸的資料夾中匯入小考題目，同時會複製所需要的檔案
        /// </summary>
        public void ImportFromFolder(string refFolder, Dictionary<string, string> data)
        {
            // data gives the relative names of the questions file and the files folder, which are
            // joined to refFolder. A missing key throws KeyNotFoundException.
            var questionsPath = Path.Combine(refFolder, data[StringTable.ReferenceQuestionPathKey()]);
            var filesPath = Path.Combine(refFolder, data[StringTable.ReferenceFilesPathKey()]);

            // The questions file is a JSON object whose nodes entry is itself a JSON string
            // holding an array of JSON strings. Each of those strings is decoded again into a
            // string dictionary, so parsing goes three levels deep.
            var dict = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(questionsPath));
            var nodes = Newtonsoft.Json.JsonConvert.DeserializeObject<string[]>(dict[StringTable.NodesKey()]);
            // A locked workspace adds each node as one flat question. Otherwise the nodes are
            // treated as a tree and walked by ImportNode, which builds NodePath from the topics
            // along the way.
            var isNewVersion = Workspace.Workspace.IsLocked();
            foreach (var node in nodes)
            {
                var qdict = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, string>>(node);
                // 新版本
                if (isNewVersion)
                {
                    var newq = AddQuestion();
                    newq.ApplyValues(qdict);
                }
                else
                {
                    ImportNode(qdict, new List<string>());
                }
            }


            // Directory.GetFiles throws if the files folder is missing; an empty folder copies
            // nothing.
            var resFiles = Directory.GetFiles(filesPath);
            if (resFiles != null && resFiles.Length > 0)
            {
                ImportFiles(resFiles.ToList());
            }

            // The selected index is optional. It is applied after all questions are added, so the
            // setter's upper cap sees the final count.
            if (data.ContainsKey(StringTable.ReferenceSelectedIndexKey()))
            {
                CurrentIndex(Convert.ToInt32(data[StringTable.ReferenceSelectedIndexKey()]));
            }
        }

        /// <summary>
        /// 遞迴處理傳來的題目資料
        /// </summary>
        private void ImportNode(Dictionary<string, string> qdict, List<string> nodePath)
        {
            // Each level appends its own topic to the path before branching. A node of the
            // question type becomes a question whose NodePath is every topic from the root down,
            // joined by the separator in that order.
            var type = qdict[StringTable.TypeKey()];
            nodePath.Add(qdict[StringTable.TopicKey()]);
            if (type.Equals(StringTable.QuestionTypeValue()))
            {
                var q = AddQuestion();
                q.ApplyValues(qdict);
                q.NodePath = string.Join(StringTable.CachedText261(), nodePath);
            }
            else
            {
                var nodes = Newtonsoft.Json.JsonConvert.DeserializeObject<List<string>>(qdict[StringTable.ChildNodesKey()]);
                foreach (var node in nodes)
                {
                    var dict = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, string>>(node);
                    // Each child gets its own copy of the path list, so siblings never see each
                    // other's topics.
                    ImportNode(dict, new List<string>(nodePath));
                }
            }
        }

        // 取得大題裡某個檔案的實體路徑
        public string ResolvePaths(string filename)
        {
            // Each match of QuizKeys.MissingImageExemptPattern is trimmed and replaced by its full
            // path under the content folder. The rest of the text is unchanged.
            var resdir = this.ContentPath();
            var newfn = QuizKeys.MissingImageExemptPattern.Replace(filename,
                (Match match) => {

                    return Path.Combine(resdir, match.Value.Trim());

                });

            return newfn;
        }

        public string MakeLinks(string mainUrl, string urlProtocol = "http://")
        {
            // Uses the same matching as ResolvePaths, but each match becomes urlProtocol + set
            // name + separator + trimmed match. When urlProtocol starts with the local static
            // prefix, one string-table value in the name is first replaced by another.
            var links = QuizKeys.MissingImageExemptPattern.Replace(mainUrl, (Match match) =>
            {


                var topic = Name();
                if (urlProtocol.StartsWith(StringTable.LocalStaticPathPrefix()))
                {
                    topic = topic.Replace(StringTable.CachedText71(), StringTable.CachedText54());
                }
                return urlProtocol + topic + StringTable.CachedText92() + match.Value.Trim();
            });
            return links;
        }

        /// <summary>
        /// 重新排列題目的編號
        /// </summary>
        public void RenumberQuestions()
        {
            // Questions for which IsSecondaryMarkup() is true share the order number of the last
            // counted question. Normal, secondary, normal gets 1, 1, 2, and a secondary question
            // at the very start gets 0.
            var index = 0;
            var effectIndex = 0;
            foreach (var q in Questions())
            {
                index++;
                if (!q.IsSecondaryMarkup())
                {
                    effectIndex++;
                }
                q.SetOrder(effectIndex);
            }
        }

        // 將大題裡的小考題目依照NodePath分群後輸出(如果有透過reformat，NodePath就是
        // 其索引值)
        public NamedTreeNode ToTree()
        {
            var root = new NamedTreeNode(Name());
            foreach (var q in Questions())
            {
                // Splits GetPathOrNumber() on the separator, dropping empty pieces, and attaches
                // the question as Data on the node that GetOrCreatePath returns for those pieces.
                NamedTreeNode.GetOrCreatePath(root, q.GetPathOrNumber().Split(new string[] { StringTable.CachedText261() }, System.StringSplitOptions.RemoveEmptyEntries).ToList()).Data = q;
            }
            return root;
        }

        public void SaveInFolder(string folder)
        {
            // Export file in the given folder, named by the safe name plus the bank extension,
            // with the same JSON as Save.
            var path = Path.Combine(folder,SafeName() + StringTable.BankFileExtension());
            SaveToFile(path);
        }


        /// <summary>
        /// Numeric addressing in FindQuestion and FindQuestions is on exactly when the notebook's
        /// workspace is locked, the same flag that AddQuestion and ImportFromFolder check.
        /// </summary>
        public bool UsesNumbering()
        {
            return Workspace.Workspace.IsLocked();
        }

        public int MaxOptionCount()
        {
            // Largest Options.Count across all questions; 0 for an empty set.
            int maxLen = 0;
            foreach (var q in Questions())
            {
                maxLen = Math.Max(maxLen, q.Options.Count);
            }
            return maxLen;
        }

        /// <summary>
        /// 依照topic對問題分組
        /// </summary>
        public Dictionary<string, List<QuizQuestion>> GroupByTopic()
        {
            // Within each topic, questions keep their list order. A null Topic would make
            // ContainsKey throw ArgumentNullException.
            var res = new Dictionary<string, List<QuizQuestion>>();
            foreach (var q in Questions())
            {
                var topic = q.Topic;
                if (res.ContainsKey(topic))
                {
                    res[topic].Add(q);
                }
                else
                {
                    res[topic] = new List<QuizQuestion>() { q };
                }
            }
            return res;
        }

        /// <summary>
        /// 依照nodepath對問題分組
        /// </summary>
        public List<List<QuizQuestion>> GroupQuestions(List<string> filter = null)
        {
            // Renumbers first so order numbers are current, then lets QuizHelpers.GroupConsecutive
            // build the groups, using the optional filter.
            RenumberQuestions();
            return QuizHelpers.GroupConsecutive(Questions(), filter);
        }

        /// <summary>
        /// 先做reformat之後再以topic把problems分類匯整
        /// </summary>
        public Dictionary<string, List<List<QuizQuestion>>> GroupByTopicPages(List<string> filter = null)
        {
            var groups = GroupQuestions(filter);
            var res = new Dictionary<string, List<List<QuizQuestion>>>();
            foreach (var group in groups)
            {
                // Each group is filed under its first question's Topic only, and an empty group
                // would throw here. Groups keep their order within each topic.
                var topic = group[0].Topic;
                if (!res.ContainsKey(topic))
                {
                    res[topic] = new List<List<QuizQuestion>>();
                }
                res[topic].Add(group);
            }
            return res;
        }

        public void AddQuestions(List<QuizQuestion> newQuestions)
        {
            // The given questions are copied, not adopted. Their absolute media paths are
            // collected and the files are copied into the content folder, then the set is
            // renumbered. A missing media file makes ImportFiles throw after the questions have
            // already been added.
            var mediaPaths = new List<string>();
            foreach (var q in newQuestions)
            {
                // 先新增一題
                var newq = AddQuestion();
                q.CopyTo(newq);
                // 收集
                mediaPaths.AddRange(q.GetAbsoluteMediaPaths(false));
            }
            ImportFiles(mediaPaths);
            // 重新編號
            RenumberQuestions();
        }
        // 匯出小考所有小考題目
        public List<QuizQuestion> CloneQuestions()
        {
            // Clones are detached instances made with the parameterless constructor, and their
            // Question holds RenderPlainText output. The originals are unchanged.
            var clones = new List<QuizQuestion>();
            foreach (var q in Questions())
            {

                var newq = new QuizQuestion();
                q.CopyTo(newq);
                newq.Question = q.RenderPlainText(StringTable.CachedText148());
                clones.Add(newq);
            }

            return clones;
        }

        /// <summary>
        /// 取得題目裡面有關鍵字的問題
        /// </summary>
        public List<QuizQuestion> SearchQuestions(string keyword, string filterMode)
        {
            // In plain-text mode the keyword is escaped, so characters such as '.' or '*' match
            // literally. Any other mode treats it as a regular expression, and an invalid pattern
            // throws ArgumentException. Matching ignores case.
            Regex re = new Regex(filterMode == StringTable.PlainTextFilterMode() ? Regex.Escape(keyword) : keyword, RegexOptions.IgnoreCase);
            List<QuizQuestion> results = new List<QuizQuestion>();
            // 取得關鍵字的問題
            ForEachQuestion(q =>
            {
                // A question is included if the pattern matches anywhere in its Question, any
                // option or its Explanation; the count only needs to be above zero.
                var matchCount = 0;
                matchCount += re.Matches(q.Question).Count;
                foreach (var op in q.Options)
                {
                    matchCount += re.Matches(op).Count;
                }
                matchCount += re.Matches(q.Explanation).Count;
                if (matchCount > 0)
                {
                    results.Add(q);
                }
            });

            return results;
        }

        /// <summary>
        /// 取得含有檔案的題目
        /// </summary>
        public List<QuizQuestion> QuestionsWithMedia()
        {
            var results = new List<QuizQuestion>();
            foreach (var q in Questions())
            {
                // Included when GetMediaReferences(false) returns at least one entry.
                if (q.GetMediaReferences(false).Count > 0)
                {
                    results.Add(q);
                }
            }
            return results;
        }

        // 若大題裡只有一題空白的題目就把它移除
        public void DeleteIfSingleEmpty()
        {
            // Acts only when the set holds exactly one question and IsEmpty() is true for it.
            if (QuestionCount() == 1 && Questions()[0].IsEmpty())
            {
                Questions()[0].Remove2();
            }
        }

        /// <summary>
        /// 匯入大量題目
        /// </summary>
        /// <param name="newQuestions">題目</param>
        /// <param name="folder">資源路徑</param>
        public void AddQuestionsFrom(List<QuizQuestion> newQuestions, string folder)
        {
            // Unlike AddQuestions(List<QuizQuestion>), this adopts the given objects directly with
            // SetDocument and Add instead of copying them, and no renumbering is done.
            var tarRes = ContentPath();
            DeleteIfSingleEmpty();
            foreach (var q in newQuestions)
            {
                // 加入題目
                q.SetDocument(this);
                this.Questions().Add(q);
                // 如果有srcRes的檔案就複製"使用到的"過來

                var resFiles = q.GetMissingMediaFiles(false);
                // Only the files that GetMissingMediaFiles reports are looked up, relative to
                // folder. Files not found there are skipped without error, and found ones
                // overwrite same-named files in the content folder.
                foreach (var resFile in resFiles)
                {
                    var srcFn = Path.Combine(folder, resFile);
                    if (File.Exists(srcFn))
                    {
                        var targetFn = Path.Combine(tarRes, resFile);
                        var fileInfo = new FileInfo(srcFn);
                        fileInfo.CopyTo(targetFn, true);
                    }
                }
            }
        }

        // 取得目前題庫裡所有題目使用到的檔案路徑
        public List<string> AllFiles()
        {
            // Joins every question's absolute media paths, without removing duplicates.
            var paths = new List<string>();
            foreach (var q in Questions())
            {
                paths.AddRange(q.GetAbsoluteMediaPaths(false));
            }
            return paths;
        }
    }
}
