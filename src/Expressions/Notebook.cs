using Expressions;
using App.Search;
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Web.UI;
using System.Collections.Generic;
using System.Drawing;
using Content;
using System.Linq;
using System.Management;
using Dialogs;
using Localization;

namespace Expressions
{
    /// <summary>
    /// Holds one notebook: its ordered list of categories, its tag list, the selection and the
    /// display settings, all kept in one folder under the workspace's base path.
    /// </summary>
    class Notebook : IAppGateway
    {

        public const string IconFileName = "icon.png";

        private string name = StringTable.CachedText54();
        private bool isLocked = false;
        private string sequence = StringTable.DefaultSequence();
        private int dailyLimit = 50;
        private int currentIndex = 0;
        private string displayName = StringTable.CachedText54();
        private string theme = StringTable.DefaultTheme();
        private bool isEnabled = true;
        private List<QuestionSet> categories = new List<QuestionSet>();
        private int selectedIndex;
        private List<string> tags = new List<string>();
        public ContentFolder Workspace;
        private int version = 1;

        public string GetName() { return name; }
        public void SetName(string a) { name = a; }

        public bool GetIsLocked() { return isLocked; }
        public bool IsLocked() { return GetIsLocked(); }
        public void SetIsLocked(bool a) { isLocked = a; }
        public string GetSequence() { return sequence; }
        public void SetSequence(string a) { sequence = a; }
        public int GetDailyLimit() { return dailyLimit; }
        public void SetDailyLimit(int a) { dailyLimit = a; }
        public int GetCurrentIndex() { return currentIndex; }
        public void SetCurrentIndex(int a) { currentIndex = a; }
        public string GetDisplayName()
        {
            if (string.IsNullOrEmpty(displayName)) { displayName = GetName(); }
            return displayName;

        }
        public void SetDisplayName(string a) { displayName = a; }
        public string GetTheme() { return theme; }
        public void SetTheme(string a) { theme = a; }
        public bool GetIsEnabled() { return isEnabled; }
        public void SetIsEnabled(bool a) { isEnabled = a; }

        public List<QuestionSet> GetCategories() { return categories; }
        public void SetCategories(List<QuestionSet> a) { categories = a; }
        public int GetCategoryCount() { return GetCategories().Count; }

        /// <summary>
        /// Reading the index clamps it first, so callers always get -1 for an empty list or a value
        /// inside the list otherwise.
        /// </summary>
        public int GetSelectedIndex() { ClampSelectedIndex(); return selectedIndex; }
        /// <summary>
        /// Clamps the stored value before the new one is checked. Values past the end become the
        /// last index. Negative values are stored as given and are fixed on the next read.
        /// </summary>
        public void SetSelectedIndex(int a) { GetSelectedIndex();
            if (a >= GetCategories().Count) { selectedIndex = GetCategories().Count - 1; return; }
            selectedIndex = a;
        }
        public List<string> GetTags() { return tags; }
        public void SetTags(List<string> a) { tags = a; }

        public int GetVersion()
        {
            return version;
        }

        public void SetVersion(int a)
        {
            version = a;
        }

        /// <summary>
        /// The folder is created at construction, so even temporary notebooks such as those built
        /// by FilterCategories touch the disk.
        /// </summary>
        public Notebook(string a, ContentFolder e)
        {
            SetName(a);
            Workspace = e;
            CreateFolder();
        }

        public bool ContainsCategory(QuestionSet a)
        {
            return GetCategories().Contains(a);
        }
        public bool HasCategoryNamed(string a, StringComparison e = StringComparison.OrdinalIgnoreCase)
        {
            foreach (QuestionSet b in GetCategories())
            {
                if (b.Name().Equals(a, e)) return true;
            }
            return false;
        }

        /// <summary>
        /// Returns null when the name already exists, ignoring case. Callers that chain on the
        /// result need the name to be new.
        /// </summary>
        public QuestionSet AddCategory(string a)
        {
            if (HasCategoryNamed(a)) { return null; }
            QuestionSet b = new QuestionSet(a, this);
            GetCategories().Add(b);
            return b;
        }
        public string GetFolderName()
        {
            return QuizHelpers.NormalizeText(GetName());
        }
        public string GetFolderPath()
        {
            return Path.Combine(Workspace.BasePath(), GetFolderName());
        }
        public string GetFullPath() { return GetFolderPath(); }

        public List<string> GetCategoryNames()
        {
            List<string> c = new List<string>();
            foreach (QuestionSet b in GetCategories())
            {
                c.Add(b.Name());
            }
            return c;
        }
        /// <summary>
        /// Returns each category's question count, in category order.
        /// </summary>
        public List<int> GetCategoryIds()
        {
            List<int> c = new List<int>();
            foreach (QuestionSet b in GetCategories())
            {
                c.Add(b.QuestionCount());
            }
            return c;
        }

        public QuestionSet FindCategory(string a)
        {
            foreach (var b in GetCategories())
            {
                if (b.Name().Equals(a, StringComparison.OrdinalIgnoreCase)) { return b; }
            }
            return null;
        }

        /// <summary>
        /// The folder is named from the normalized name, so the folder path has to be read before
        /// the name changes.
        /// </summary>
        public void Rename(string a)
        {
            string b = GetFolderPath();
            // A case-only rename keeps the folder as it is, because case-insensitive file systems
            // would treat the move as a move onto itself.
            if (GetName().Equals(a, StringComparison.OrdinalIgnoreCase))
            {
                SetName(a);
                return;
            }
            SetName(a);
            string c = GetFolderPath();
            // Only moves the folder when normalization actually gives a different path.
            if (!b.Equals(c)) { Directory.Move(b, c); }
        }
        public void CreateFolder()
        {
            string a = GetFolderPath();
            if (!Directory.Exists(a)) { Directory.CreateDirectory(a); }
        }

        public void CopyFrom(IAppGateway a)
        {
            MergeFrom(a as Notebook);
        }
        /// <summary>
        /// Copies this notebook into a, not the other way round. Every category name here has to be
        /// new in a, because AddCategory returns null on a duplicate.
        /// </summary>
        public void MergeFrom(Notebook a)
        {
            foreach (QuestionSet b in GetCategories())
            {
                var c = a.AddCategory(b.Name());
                b.CopyQuestionsTo(c);
            }
            a.SetSequence(this.GetSequence());
            a.SetDailyLimit(this.GetDailyLimit());
            a.SetCurrentIndex(this.GetCurrentIndex());
            a.SetTheme(this.GetTheme());
            a.SetIsEnabled(this.GetIsEnabled());
            a.NormalizeTags();
        }

        public bool IsOutsideWorkspace()
        {
            return !Workspace.ContainsItem(this);
        }


        /// <summary>
        /// Keeps selectedIndex at -1 when there are no categories and otherwise inside 0..Count-1.
        /// Call it after anything that shrinks the list.
        /// </summary>
        public void ClampSelectedIndex()
        {
            if (GetCategories().Count == 0) { selectedIndex = -1; return; }
            if (selectedIndex < 0) { selectedIndex = 0; }
            else if (selectedIndex >= GetCategories().Count) { selectedIndex = GetCategories().Count - 1; }
        }
        public QuestionSet GetSelectedCategory()
        {
            var a = GetSelectedIndex();
            if (a < 0) { return null; }
            return GetCategories()[a];
        }
        public QuizQuestion GetSelectedCard()
        {
            var a = GetSelectedCategory();
            if (a == null) { return null; }
            return a.CurrentQuestion();
        }


        /// <summary>
        /// Removes the notebook from its workspace first and then deletes its whole folder,
        /// recursively.
        /// </summary>
        public void ResetState()
        {
            Workspace.RemoveItem(this);
            Workspace.ClampCurrentIndex();
            var a = GetFolderPath();
            if (Directory.Exists(a)) { Directory.Delete(a, true); }
        }

        public void RemoveCategory(QuestionSet a)
        {
            GetCategories().Remove(a);
            ClampSelectedIndex();
        }

        /// <summary>
        /// Resets an out-of-range current index to 0 as a side effect, while GetSafeCurrentIndex
        /// only reports 0 and leaves the stored value alone.
        /// </summary>
        public string GetCurrentCategoryName()
        {
            if (GetCategoryCount() == 0) { return StringTable.CachedText54(); }
            if (GetCurrentIndex() >= GetCategoryCount()) { SetCurrentIndex(0); }
            return GetCategories()[GetCurrentIndex()].Name();
        }
        public int GetSafeCurrentIndex()
        {
            if (GetCurrentIndex() >= GetCategoryCount()) { return 0; }
            return GetCurrentIndex();
        }

        public List<string> GetNameAsList()
        {
            return new List<string>() { GetName() };
        }

        public void SelectCategory(QuestionSet a)
        {
            SetSelectedIndex(GetCategories().IndexOf(a));
        }

        /// <summary>
        /// Moves by a relative offset. A step past either end is ignored by MoveCategoryTo rather
        /// than wrapped.
        /// </summary>
        public void MoveCategory(QuestionSet a, int e)
        {
            int f = GetCategories().IndexOf(a);
            if (f < 0) { return; }
            int g = f + e;
            MoveCategoryTo(a, g);
        }

        /// <summary>
        /// Moves a category to position e. Nothing happens with fewer than two categories, an
        /// unknown category, an out-of-range target, or a target equal to the current position.
        /// </summary>
        public void MoveCategoryTo(QuestionSet a, int e)
        {
            int f = GetCategoryCount();
            if (f <= 1) { return; }
            int g = GetCategories().IndexOf(a);
            if (g < 0) { return; }
            // The selected category is captured before the move so the selection can follow it to
            // its new index afterwards.
            QuestionSet h = GetSelectedCategory();
            if (e < 0 || e >= f || e == g) { return; }

            // Removing before inserting means e is read as an index into the list without the
            // moved item. Because e < Count was checked, the insert is always in range.
            GetCategories().RemoveAt(g);
            GetCategories().Insert(e, a);
            if (h != null) { selectedIndex = GetCategories().IndexOf(h); }

        }
        /// <summary>
        /// Count - 1 is the last valid target once the item has been removed and put back.
        /// </summary>
        public void MoveCategoryToEnd(QuestionSet a)
        {
            MoveCategoryTo(a, GetCategoryCount() - 1);
        }

        /// <summary>
        /// Passing true sorts names ascending and false sorts them descending. Selection is
        /// restored by object, not by position.
        /// </summary>
        public void SortCategories(bool a)
        {
            QuestionSet b = GetSelectedCategory();

            GetCategories().Sort((c, d) =>
            {
                // CompareTo is culture-sensitive, unlike the ordinal-ignore-case matching used for
                // lookups.
                if (a) { return c.Name().CompareTo(d.Name()); }
                return d.Name().CompareTo(c.Name());
            });

            if (b != null)
            {
                selectedIndex = GetCategories().IndexOf(b);
            }
        }

        public int GetTotalCardCount()
        {
            int a = 0;
            foreach (QuestionSet b in GetCategories())
            {
                a += b.QuestionCount();
            }
            return a;
        }

        public void ResetProgress()
        {
            foreach (QuestionSet b in GetCategories())
            {
                b.Save();
            }
        }
        /// <summary>
        /// The category and total counts are stored along with the category list. TryLoad uses the
        /// category count to decide whether to read the list.
        /// </summary>
        public Dictionary<string, object> ToDictionary()
        {
            Dictionary<string, object> a = new Dictionary<string, object>();
            a[StringTable.lwq()] = this.GetName();
            a[StringTable.SelectedIndexKey()] = GetSelectedIndex();
            a[StringTable.TagsKey()] = GetTags();
            var c = new List<Dictionary<string, object>>();
            foreach (QuestionSet b in GetCategories())
            {
                c.Add(b.ToSummary());
            }
            a[StringTable.CategoriesKey()] = c;
            a[StringTable.CategoryCountKey()] = GetCategoryCount();
            a[StringTable.TotalCountKey()] = GetTotalCardCount();
            a[StringTable.LockedKey()] = GetIsLocked();
            a[StringTable.SequenceKey()] = GetSequence();

            a[StringTable.DailyLimitKey()] = GetDailyLimit();
            // Saves the safe index, so a stale current index is written out as 0.
            a[StringTable.CurrentIndexKey()] = GetSafeCurrentIndex();
            a[StringTable.DisplayNameKey()] = GetDisplayName();
            a[StringTable.ThemeKey()] = GetTheme();
            a[StringTable.EnabledKey()] = GetIsEnabled();
            a[StringTable.VersionKey()] = GetVersion();

            return a;
        }

        /// <summary>
        /// Loads settings in place and reports any missing key or bad conversion as false.
        /// Categories added before a failure stay in the list.
        /// </summary>
        public bool TryLoad(Dictionary<string, object> a)
        {
            try
            {
                if (Convert.ToInt32(a[StringTable.CategoryCountKey()]) > 0)
                {
                    // Only the names are read from the summaries. Each category loads its own
                    // content from disk through Load.
                    foreach (Dictionary<string, object> b in JsonHelper.GetList<Dictionary<string, object>>(a, StringTable.CategoriesKey()))
                    {
                        var d = new QuestionSet(b[StringTable.TopicKey()].ToString(), this);
                        d.Load();
                        GetCategories().Add(d);
                    }
                }
                // The selected index is set after the categories are added, because
                // SetSelectedIndex clamps against the current count.
                SetSelectedIndex(Convert.ToInt32(a[StringTable.SelectedIndexKey()]));
                // Tags are de-duplicated and sorted on load, so the stored order does not matter.
                SetTags(JsonHelper.GetList<string>(a, StringTable.TagsKey()).Distinct().ToList());
                GetTags().Sort();
                SetIsLocked(Convert.ToBoolean(a[StringTable.LockedKey()]));
                SetSequence(a[StringTable.SequenceKey()].ToString());
                SetDailyLimit(Convert.ToInt32(a[StringTable.DailyLimitKey()]));
                SetCurrentIndex(Convert.ToInt32(a[StringTable.CurrentIndexKey()]));
                SetDisplayName(a[StringTable.DisplayNameKey()].ToString());
                SetTheme(a[StringTable.ThemeKey()].ToString());
                SetIsEnabled(Convert.ToBoolean(a[StringTable.EnabledKey()]));
                // Older data without a version key keeps the current version, which starts at 1.
                if (a.ContainsKey(StringTable.VersionKey())) { SetVersion(Convert.ToInt32(a[StringTable.VersionKey()])); }

                return true;
            }
            catch
            {

                return false;
            }

        }


        /// <summary>
        /// Tags are stored in collapsed form and sorted. A tag that already exists after collapsing
        /// is not added again.
        /// </summary>
        public void AddTags(string[] a)
        {
            foreach (string b in a)
            {
                string c = QuizHelpers.CollapseUpperText(b);
                if (!GetTags().Contains(c)) { GetTags().Add(c); }
            }
            GetTags().Sort();
        }

        /// <summary>
        /// Merges tags collected from every category, with duplicates removed after each category.
        /// </summary>
        public List<string> GetAllTags(bool a = false)
        {
            List<string> b = new List<string>();
            foreach (QuestionSet d in GetCategories())
            {
                b.AddRange(d.CollectAttachments(a));
                b = b.Distinct().ToList();
            }
            return b;
        }

        public List<string> GetAllCardTags()
        {
            List<string> a = new List<string>();
            foreach (QuestionSet b in GetCategories())
            {
                a.AddRange(b.GetTopics());
                a = a.Distinct().ToList();
            }
            return a;
        }

        /// <summary>
        /// Lists declared tags that no category uses. The match ignores case.
        /// </summary>
        public List<string> GetUnusedTags()
        {
            List<string> a = new List<string>();
            if (GetTags().Count == 0) { return a; }
            List<string> b = GetAllTags();
            foreach (string c in GetTags())
            {
                if (!b.Contains(c, StringComparer.OrdinalIgnoreCase)) { a.Add(c); }
            }
            return a;
        }

        /// <summary>
        /// Renames a tag on every card and in the tag list. The new name is collapsed first, while
        /// the old name is matched as given.
        /// </summary>
        public void RenameTag(string a, string e)
        {
            e = QuizHelpers.CollapseUpperText(e);
            ForEachCard(d =>
            {
                d.ReplaceTopic(a, e);
            });
            GetTags().Remove(a);
            if (!GetTags().Contains(e)) { GetTags().Add(e); }
            GetTags().Sort();
        }
        public void RenameTags(List<string> a, string e)
        {
            e = QuizHelpers.CollapseUpperText(e);
            foreach (string b in a)
            {
                ForEachCard(d =>
                {
                    d.ReplaceTopic(b, e);
                });
                GetTags().Remove(b);
                if (!GetTags().Contains(e)) { GetTags().Add(e); }

            }
            GetTags().Sort();
        }

        /// <summary>
        /// Adds every tag found in the categories to the declared list, then de-duplicates and
        /// sorts it. Declared tags that are not in use are kept.
        /// </summary>
        public void NormalizeTags()
        {
            List<string> a = GetAllTags();
            GetTags().AddRange(a);
            SetTags(GetTags().Distinct().ToList());
            GetTags().Sort();
        }

        public List<QuizQuestion> GetAllCards()
        {
            List<QuizQuestion> a = new List<QuizQuestion>();
            foreach (QuestionSet b in GetCategories())
            {
                a.AddRange(b.Questions());
            }
            return a;
        }

        public void ForEachCategory(Action<QuestionSet> a)
        {
            foreach (QuestionSet b in GetCategories())
            {
                if (a != null) { a(b); }
            }
        }

        public void ForEachCard(Action<QuizQuestion> a)
        {
            foreach (QuestionSet b in GetCategories())
            {
                b.ForEachQuestion(a);
            }
        }


        /// <summary>
        /// Pulls categories from a into this notebook, matched by safe name. Matching categories
        /// are synced and unknown ones are added. Categories found only here are kept.
        /// </summary>
        public void ReplaceWith(Notebook a)
        {
            Dictionary<string, QuestionSet> c = new Dictionary<string, QuestionSet>();
            ForEachCategory(d =>
            {
                c[d.SafeName()] = d;
            });
            foreach (QuestionSet b in a.GetCategories())
            {
                QuestionSet d = null;
                if (c.ContainsKey(b.SafeName())) { d = c[b.SafeName()]; }
                else { d = AddCategory(b.Name()); }
                d.SyncFrom(b);
            }
            // Reads the field directly, so an empty display name in a is copied as empty instead
            // of falling back to a's name.
            SetDisplayName(a.displayName);
            SetIsLocked(a.GetIsLocked());
            SetSequence(a.GetSequence());
            SetDailyLimit(a.GetDailyLimit());
            SetCurrentIndex(a.GetCurrentIndex());
            SetTheme(a.GetTheme());
            SetIsEnabled(a.GetIsEnabled());
            SetVersion(a.GetVersion());
            NormalizeTags();
        }

        /// <summary>
        /// Imports from a folder a using the string settings in e. The category list key depends on
        /// whether the workspace is locked.
        /// </summary>
        public void LoadFromData(string a, Dictionary<string, string> e)
        {
            Dictionary<string, QuestionSet> d = new Dictionary<string, QuestionSet>();
            ForEachCategory(c =>
            {
                d[c.SafeName()] = c;
            });
            List<string> f = Newtonsoft.Json.JsonConvert.DeserializeObject<List<string>>(e[StringTable.TagListKey()]);
            GetTags().AddRange(f);
            SetTags(GetTags().Distinct().ToList());
            GetTags().Sort();
            string g = Workspace.IsLocked() ? StringTable.LockedCategoriesKey() : StringTable.CategoryListKey();
            List<string> h = Newtonsoft.Json.JsonConvert.DeserializeObject<List<string>>(e[g]);
            bool j = false;
            foreach (string b in h)
            {
                try
                {
                    Dictionary<string, string> k = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, string>>(b);
                    string l = k[StringTable.NameKey()];
                    string m = QuizHelpers.NormalizeText(l);
                    // Categories already present under the same normalized name are skipped, so
                    // importing twice adds nothing new.
                    if (d.ContainsKey(m)) { continue; }
                    QuestionSet n = AddCategory(l);
                    n.ImportFromFolder(a, k);
                }
                catch
                {

                    // A bad entry is skipped without stopping the import. It does block restoring
                    // the saved selection, since the indexes may no longer line up.
                    j = true;
                }
            }
            if (!j)
            {
                if (e.ContainsKey(StringTable.SelectedCategoryKey())) { SetSelectedIndex(Convert.ToInt32(e[StringTable.SelectedCategoryKey()])); }
            }
            SetIsLocked(Convert.ToBoolean(e[StringTable.LockedFlagKey()]));
            // The sequence is stored as a number array and rejoined with the separator that
            // GetSequenceIndex splits on.
            SetSequence(string.Join(StringTable.CachedText80(), Newtonsoft.Json.JsonConvert.DeserializeObject<int[]>(e[StringTable.SequenceKey()])));
            SetDailyLimit(Convert.ToInt32(e[StringTable.LimitKey()]));
            SetDisplayName(e[StringTable.TitleKey()]);
            SetCurrentIndex(Convert.ToInt32(e[StringTable.IndexKey()]));
            SetTheme(e[StringTable.ThemeKey()]);
            // An empty array gives an empty string, so the default sequence is used instead.
            if (GetSequence().Length == 0) { SetSequence(StringTable.DefaultSequence()); }
            if (e.ContainsKey(StringTable.EnabledKey())) { SetIsEnabled(Convert.ToBoolean(e[StringTable.EnabledKey()])); }
            NormalizeTags();
        }

        public string GetTitle() { return GetName(); }
        public bool IsCourseModule() { return false; }
        public Course GetCourse()
        {
            return Workspace;
        }

        public string GetIconPath()
        {
            return Path.Combine(GetFolderPath(), StringTable.IconFile());
        }

        public bool HasIcon()
        {
            return File.Exists(GetIconPath());
        }

        public System.Drawing.Image LoadIcon()
        {
            if (!HasIcon()) { return null; }
            return CustomGraphics.ImageFromFile(GetIconPath());
        }

        public void SaveIcon(string a)
        {
            CustomGraphics.ImageFromFile(a).Save(GetIconPath());
        }

        /// <summary>
        /// Counts cards per topic, optionally only for topics listed in e. With a &gt; 0, the
        /// counts become a share of a questions, handed out from the largest topic down.
        /// </summary>
        public Dictionary<string, int> GetTopicAllocation(int a = 0, List<string> e = null)
        {
            Dictionary<string, int> b = new Dictionary<string, int>();
            int f = 0;
            ForEachCard(d =>
            {
                string g = d.Topic;
                if (e != null && !e.Contains(g)) { return; }
                if (!b.ContainsKey(g)) { b[g] = 0; }
                b[g]++;
                f++;
            });
            // With a = 0 or less the raw per-topic counts are returned unchanged, which is what
            // ToSummary relies on.
            if (a > 0)
            {
                int h = 0;
                var j = new Dictionary<string, int>();
                var k = b.Keys.Count;
                List<string> orderedKeys = b.Keys.ToList();
                // Sorts largest first so the biggest topics are served before the running total h
                // reaches a. Topics reached after that get no entry at all rather than a zero.
                orderedKeys.Sort((x, y) => b[y].CompareTo(b[x]));
                foreach (var l in orderedKeys)
                {
                    // Each topic gets a share proportional to its size, rounded up. For counts 6,
                    // 3 and 1 (f = 10) and a = 5: the first topic gets ceil(3.0) = 3, the second
                    // ceil(1.5) = 2, total 5, so the loop stops and the third topic is left out.
                    int m = (int)Math.Ceiling(b[l] * a * 1.0 / f);
                    // When there are more topics than questions to hand out, a share above 2 is
                    // cut to 1, so the questions spread over more topics.
                    if (k > a && m > 2) { m = 1; }//这里一个m就是一个知识点抽取的数量
                    // Clamps to what is left, so the shares never add up to more than a.
                    m = Math.Min((a - h), m);
                    j[l] = m;
                    h += m;
                    if (h >= a) { break; }
                }
                b = j;
            }
            return b;
        }


        /// <summary>
        /// Gives each topic its fraction of all cards. With 10 cards, a topic holding 3 gets 0.3.
        /// With no cards the loop never runs, so the 1.0 / 0 division is never reached.
        /// </summary>
        public Dictionary<string, double> GetTopicWeights()
        {
            Dictionary<string, double> a = new Dictionary<string, double>();
            double b = GetTotalCardCount();
            ForEachCard(c =>
            {
                string d = c.Topic;
                if (!a.ContainsKey(d)) { a[d] = 0.0; }
                a[d] += 1.0 / b;
            });
            return a;
        }

        /// <summary>
        /// Shuffles whole question groups, not single questions, so questions sharing an order
        /// value stay together and keep their relative order.
        /// </summary>
        public List<QuizQuestion> GetShuffledCards()
        {
            List<List<QuizQuestion>> a = new List<List<QuizQuestion>>();
            int index = -1;
            foreach (QuestionSet b in GetCategories())
            {
                // Resets per category so a group never spans two categories, even when the last
                // order value of one equals the first of the next.
                index = -1;
                // Renumbers first so that GetOrder values reflect the current question order
                // before grouping.
                b.RenumberQuestions();
                foreach (QuizQuestion card in b.Questions())
                {
                    int e = card.GetOrder();
                    // Starts a new group each time the order value changes. Only neighbouring
                    // questions with equal values share a group; equal values that are not
                    // neighbours form separate groups.
                    if (index != e) { a.Add(new List<QuizQuestion>()); }
                    a[a.Count - 1].Add(card);
                    index = e;
                }
            }
            a = a.ShuffleByFY().ToList();
            List<QuizQuestion> f = new List<QuizQuestion>();
            foreach (List<QuizQuestion> g in a)
            {
                f.AddRange(g);
            }
            return f;
        }

        public void ExportTo(string a)
        {
            string b = Path.Combine(a, GetFolderName());
            if (!Directory.Exists(b)) { Directory.CreateDirectory(b); }
            foreach (QuestionSet c in GetCategories())
            {
                c.SaveInFolder(b);
            }
        }

        /// <summary>
        /// Returns the position of the daily limit in the sequence. Entries "10", "20", "50" with a
        /// limit of 50 give 2. A sequence with one entry or fewer, or one without the limit, gives
        /// 0.
        /// </summary>
        public int GetSequenceIndex()
        {
            string[] a = GetSequence().Split(new string[] { StringTable.CachedText80() }, StringSplitOptions.RemoveEmptyEntries);
            if (a.Length <= 1 || !a.Contains(GetDailyLimit() + "")) { return 0; }
            return a.IndexOfThis(GetDailyLimit() + "");
        }

        public bool IsOwnedByWorkspace()
        {
            return Workspace.IsLocked();
        }

        public List<List<QuizQuestion>> GetCardGroups(List<string> a = null)
        {
            List<List<QuizQuestion>> b = new List<List<QuizQuestion>>();
            foreach (QuestionSet c in GetCategories())
            {
                b.AddRange(c.GroupQuestions(a));
            }
            return b;
        }
        public Dictionary<string, List<List<QuizQuestion>>> GetCardGroupsByTopic(List<string> a = null)
        {
            Dictionary<string, List<List<QuizQuestion>>> b = new Dictionary<string, List<List<QuizQuestion>>>();
            foreach (QuestionSet c in GetCategories())
            {
                var d = c.GroupByTopicPages(a);
                foreach (var e in d.Keys)
                {
                    if (b.ContainsKey(e)) { b[e].AddRange(d[e]); } else { b[e] = new List<List<QuizQuestion>>(d[e]); }
                }
            }
            return b;
        }

        /// <summary>
        /// Makes one new category per group, named e plus the group number counted from 1 and
        /// formatted with f. Each name has to be new, or AddCategory returns null.
        /// </summary>
        public List<QuestionSet> AddCategoriesFromGroups(List<List<QuizQuestion>> a, string e, string f)
        {
            var g = a.Count;
            List<QuestionSet> h = new List<QuestionSet>();
            for (int j = 0; j < g; j++)
            {
                string k = e + QuizHelpers.FormatNumber(j + 1, f);
                QuestionSet l = AddCategory(k);
                l.AddQuestions(a[j]);
                h.Add(l);
            }
            // Replaces the tag list with the tags in use, which drops declared tags that are
            // unused.
            SetTags(GetAllTags());
            return h;
        }

        public Dictionary<string, object> ToSettings()
        {
            return new Dictionary<string, object>() { { StringTable.TitleKey(), GetDisplayName() }, { StringTable.ThemeKey(), GetTheme() }, { StringTable.SequenceSettingKey(), GetSequence() }, { StringTable.DailyLimitSettingKey(), GetDailyLimit() }, { StringTable.CurrentIndexKey(), GetCurrentIndex() }, { StringTable.LockedSettingKey(), GetIsLocked() }, { StringTable.EnabledSettingKey(), GetIsEnabled() }, { StringTable.VersionKey(), GetVersion() }

            };
        }
        /// <summary>
        /// Applies only the keys that are present, so partial settings leave the other values
        /// unchanged.
        /// </summary>
        public void ApplySettings(Dictionary<string, object> a)
        {
            if (a.ContainsKey(StringTable.TitleKey())) { SetDisplayName(a[StringTable.TitleKey()].ToString()); }
            if (a.ContainsKey(StringTable.ThemeKey())) { SetTheme(a[StringTable.ThemeKey()].ToString()); }
            if (a.ContainsKey(StringTable.SequenceSettingKey())) { SetSequence(a[StringTable.SequenceSettingKey()].ToString()); }
            if (a.ContainsKey(StringTable.DailyLimitSettingKey())) { SetDailyLimit(Convert.ToInt32(a[StringTable.DailyLimitSettingKey()])); }
            if (a.ContainsKey(StringTable.CurrentIndexKey())) { SetCurrentIndex(Convert.ToInt32(a[StringTable.CurrentIndexKey()])); }
            if (a.ContainsKey(StringTable.LockedSettingKey())) { SetIsLocked(Convert.ToBoolean(a[StringTable.LockedSettingKey()])); }
            if (a.ContainsKey(StringTable.EnabledSettingKey())) { SetIsEnabled(Convert.ToBoolean(a[StringTable.EnabledSettingKey()])); }
            if (a.ContainsKey(StringTable.VersionKey())) { SetVersion(Convert.ToInt32(a[StringTable.VersionKey()])); }
        }
        public List<QuizQuestion> GetCardsMatching(string a, string e)
        {
            List<QuizQuestion> f = new List<QuizQuestion>();
            foreach (var b in GetCategories())
            {
                f.AddRange(b.SearchQuestions(a, e));
            }
            return f;
        }

        public Notebook ResolveScope(string a)
        {
            if (string.IsNullOrEmpty(a)) { return this; }
            return FilterCategories(new string[] { a });
        }
        /// <summary>
        /// The filtered notebook shares the same category objects, so edits through it change this
        /// notebook. Names are matched exactly, including case.
        /// </summary>
        public Notebook FilterCategories(string[] a)
        {
            Notebook b = new Notebook(GetName(), Workspace);
            foreach (var c in GetCategories())
            {
                if (a.Contains(c.Name())) { b.GetCategories().Add(c); }
            }
            return b;
        }

        public List<QuizQuestion> GetAllCardsFlattened()
        {
            List<QuizQuestion> a = new List<QuizQuestion>();
            foreach (QuestionSet b in GetCategories())
            {
                a.AddRange(b.QuestionsWithMedia());
            }
            return a;
        }

        /// <summary>
        /// Cards whose topic is removed get the same default value that ClearTags uses.
        /// </summary>
        public void RemoveTags(List<string> a)
        {
            if (a.Count == 0) { return; }
            ForEachCard(c =>
            {
                if (a.Contains(c.Topic)) { c.Topic = StringTable.CachedText54(); }
            });
            GetTags().RemoveAll(b => a.Contains(b));
        }
        public void ClearTags()
        {
            ForEachCard(d =>
            {
                d.Topic = StringTable.CachedText54();
            });
            GetTags().Clear();
        }


        /// <summary>
        /// Splits a path at the separator along with its surrounding padding. The first part names
        /// the category and the rest is joined back into a question path.
        /// </summary>
        public QuizQuestion FindCard(string a)
        {
            Regex separator = new Regex(StringTable.SeparatorPadding() + Regex.Escape(StringTable.CachedText261()) + StringTable.SeparatorPadding());
            string[] strSplit = separator.Split(a);
            return FindCardByPath(strSplit);
        }
        public QuizQuestion FindCardByPath(string[] a)
        {
            // A path needs a category and at least one more part.
            if (a.Length < 2) { return null; }
            string b = a[0];
            if (!HasCategoryNamed(b)) { return null; }
            return FindCategory(b).FindQuestion(string.Join(StringTable.CachedText261(), a.Skip(1)));
        }
        public List<QuizQuestion> FindCards(string a)
        {
            Regex separator = new Regex(StringTable.SeparatorPadding() + Regex.Escape(StringTable.CachedText261()) + StringTable.SeparatorPadding());
            string[] strSplit = separator.Split(a);
            return FindCardsByPath(strSplit);
        }
        public List<QuizQuestion> FindCardsByPath(string[] a)
        {
            if (a.Length < 1) { return new List<QuizQuestion>(); }
            string b = a[0].Trim();
            if (!HasCategoryNamed(b)) { return new List<QuizQuestion>(); }
            QuestionSet c = FindCategory(b);
            // A path that names only a category returns all of its questions, as a copy of the
            // list.
            if (a.Length == 1) { return new List<QuizQuestion>(c.Questions()); }
            return c.FindQuestions(string.Join(StringTable.CachedText261(), a.Skip(1)));
        }


        public Dictionary<string, object> ToSummary()
        {
            return new Dictionary<string, object> { { StringTable.CategoryNamesKey(), GetCategoryNames() }, { StringTable.TotalCountKey(), GetTotalCardCount() }, { StringTable.TopicCountsKey(), GetTopicAllocation() }

            };
        }

        public Dictionary<string, object> ToSaveData()
        {
            return ToDictionary();
        }

        public bool IsReadOnly()
        {
            return !IsOwnedByWorkspace();
        }



        public bool HasPendingChanges()
        {
            return false;
        }



        public Dictionary<string, object> ToJsonDictionary()
        {
            var b = new Dictionary<string, object>();
            GetCategories().ForEach(a =>
            {
                b[a.Name()] = a.CloneQuestions();
            });
            return b;
        }



        /// <summary>
        /// Imports a JSON map from category name to questions. It stops at the first name that
        /// fails validation, and categories added before that stay in place.
        /// </summary>
        public OperationResult ImportCards(string a, string e)
        {
            try
            {
                var b = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, List<QuizQuestion>>>(a);
                if (b.Count == 0) { return new OperationResult(false, StringTable.NoCategoriesMessage(), null); }
                BindingSource c = ValidationRules.TextWithOptions(StringTable.CategoryLabel(), GetCategoryNames().ToArray(), 0);
                int d = 0;
                foreach (string g in b.Keys)
                {
                    if (!c.IsValid(g))
                    {
                        return new OperationResult(false, g + StringTable.InvalidCategoryMessage(), null);
                    }
                    // AddCategory returns null for an existing name, so a duplicate that passes
                    // validation ends in the catch and is reported as a failed import.
                    AddCategory(g).AddQuestionsFrom(b[g], e);
                    d += b[g].Count;
                }
                return new OperationResult(true, string.Format(StringTable.ImportSummaryFormat(), b.Count, d, GetName()), null);
            }
            catch (Exception f)
            {
                return new OperationResult(false, StringTable.ImportFailedPrefix() + f.Message, null);
            }
        }

        /// <summary>
        /// Reports problems per question, keyed by full path. Questions with no messages are left
        /// out.
        /// </summary>
        public Dictionary<string, List<string>> GetChecklistResults(InspectionChecklist a)
        {
            Dictionary<string, List<string>> b = new Dictionary<string, List<string>>();
            foreach (QuizQuestion c in GetAllCards())
            {
                QuestionIssues d = new QuestionIssues(c, a);
                if (d.HasMessages())
                {
                    b[c.GetFullPath()] = d.Messages;
                }
            }
            return b;
        }
    }

}
