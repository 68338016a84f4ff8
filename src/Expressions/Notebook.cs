/*
 * Keeps an ordered list of QuestionSet categories, a sorted tag list and study settings for one
 * notebook, stored in a folder named after the notebook under the workspace's base path. The
 * constructor creates that folder, and Rename and ResetState move or delete it. AddCategory
 * refuses duplicate names regardless of case, and a selected index is kept within range as the
 * list changes. State is saved and restored through ToDictionary/TryLoad and
 * ToSettings/ApplySettings, imported through LoadFromData and ImportCards, and merged through
 * MergeFrom and ReplaceWith. Queries such as topic allocation, shuffling and path lookup combine
 * the cards of every category in list order.
 */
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
    class Notebook : IAppGateway
    {

        public const string IconFileName = "icon.png";

        private string name = StringTable.CachedText54();
        private bool isLocked = false;
        /// <summary>
        /// Holds the sequence entries as one string joined by the CachedText80 separator;
        /// GetSequenceIndex splits it on the same separator.
        /// </summary>
        private string sequence = StringTable.DefaultSequence();
        /// <summary>
        /// Stays 50 until loaded or set; GetSequenceIndex looks for this value among the sequence
        /// entries.
        /// </summary>
        private int dailyLimit = 50;
        /// <summary>
        /// Is not kept in range when categories change; GetCurrentCategoryName and
        /// GetSafeCurrentIndex check it against the category count.
        /// </summary>
        private int currentIndex = 0;
        /// <summary>
        /// An empty value is replaced by the notebook name the first time GetDisplayName is called,
        /// and it then keeps that value even if the name changes later.
        /// </summary>
        private string displayName = StringTable.CachedText54();
        private string theme = StringTable.DefaultTheme();
        private bool isEnabled = true;
        private List<QuestionSet> categories = new List<QuestionSet>();
        /// <summary>
        /// Is -1 when there are no categories; a stored value can be out of range and is clamped
        /// whenever GetSelectedIndex reads it.
        /// </summary>
        private int selectedIndex;
        private List<string> tags = new List<string>();
        public ContentFolder Workspace;
        /// <summary>
        /// Stays 1 when loaded data has no version key, because TryLoad and ApplySettings only set
        /// it when the key is present.
        /// </summary>
        private int version = 1;

        public string GetName() { return name; }
        public void SetName(string value) { name = value; }

        public bool GetIsLocked() { return isLocked; }
        public bool IsLocked() { return GetIsLocked(); }
        public void SetIsLocked(bool value) { isLocked = value; }
        public string GetSequence() { return sequence; }
        public void SetSequence(string value) { sequence = value; }
        public int GetDailyLimit() { return dailyLimit; }
        public void SetDailyLimit(int value) { dailyLimit = value; }
        public int GetCurrentIndex() { return currentIndex; }
        public void SetCurrentIndex(int value) { currentIndex = value; }
        public string GetDisplayName()
        {
            // The fallback is written back to the field, so later calls return the stored name
            // even after SetName changes it.
            if (string.IsNullOrEmpty(displayName)) { displayName = GetName(); }
            return displayName;

        }
        public void SetDisplayName(string value) { displayName = value; }
        public string GetTheme() { return theme; }
        public void SetTheme(string value) { theme = value; }
        public bool GetIsEnabled() { return isEnabled; }
        public void SetIsEnabled(bool value) { isEnabled = value; }

        public List<QuestionSet> GetCategories() { return categories; }
        public void SetCategories(List<QuestionSet> value) { categories = value; }
        public int GetCategoryCount() { return GetCategories().Count; }

        /// <summary>
        /// Clamps before returning, so with categories present the result is always a valid index,
        /// and with none it is -1.
        /// </summary>
        public int GetSelectedIndex() { ClampSelectedIndex(); return selectedIndex; }
        /// <summary>
        /// Only values at or past the count are clamped here. With 3 categories, 5 is stored as 2;
        /// -4 is stored as is and becomes 0 on the next read. With no categories, any value of 0 or
        /// more is stored as -1.
        /// </summary>
        public void SetSelectedIndex(int value) { GetSelectedIndex();
            if (value >= GetCategories().Count) { selectedIndex = GetCategories().Count - 1; return; }
            selectedIndex = value;
        }
        public List<string> GetTags() { return tags; }
        public void SetTags(List<string> value) { tags = value; }

        public int GetVersion()
        {
            return version;
        }

        public void SetVersion(int value)
        {
            version = value;
        }

        /// <summary>
        /// Workspace must be assigned before CreateFolder, because GetFolderPath reads
        /// Workspace.BasePath.
        /// </summary>
        public Notebook(string name, ContentFolder workspace)
        {
            SetName(name);
            Workspace = workspace;
            CreateFolder();
        }

        public bool ContainsCategory(QuestionSet category)
        {
            return GetCategories().Contains(category);
        }
        /// <summary>
        /// Uses the same case-insensitive rule as FindCategory by default, so a true result here
        /// means FindCategory finds the category.
        /// </summary>
        public bool HasCategoryNamed(string name, StringComparison comparison = StringComparison.OrdinalIgnoreCase)
        {
            foreach (QuestionSet category in GetCategories())
            {
                if (category.Name().Equals(name, comparison)) return true;
            }
            return false;
        }

        /// <summary>
        /// Rejects names that differ only in case, so "Math" blocks "math", and the caller gets
        /// null instead of a category.
        /// </summary>
        public QuestionSet AddCategory(string name)
        {
            if (HasCategoryNamed(name)) { return null; }
            QuestionSet category = new QuestionSet(name, this);
            GetCategories().Add(category);
            return category;
        }
        /// <summary>
        /// Two notebook names that NormalizeText maps to the same text share one folder.
        /// </summary>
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
            List<string> names = new List<string>();
            foreach (QuestionSet category in GetCategories())
            {
                names.Add(category.Name());
            }
            return names;
        }
        /// <summary>
        /// Returns each category's question count in list order, not an identifier.
        /// </summary>
        public List<int> GetCategoryIds()
        {
            List<int> counts = new List<int>();
            foreach (QuestionSet category in GetCategories())
            {
                counts.Add(category.QuestionCount());
            }
            return counts;
        }

        public QuestionSet FindCategory(string name)
        {
            foreach (var category in GetCategories())
            {
                if (category.Name().Equals(name, StringComparison.OrdinalIgnoreCase)) { return category; }
            }
            return null;
        }

        /// <summary>
        /// The old path is read before the name changes. A change of case alone updates only the
        /// name and leaves the folder as it is. Otherwise the folder is moved only when the
        /// normalized paths differ, and Directory.Move throws if the new folder already exists.
        /// </summary>
        public void Rename(string newName)
        {
            string oldPath = GetFolderPath();
            if (GetName().Equals(newName, StringComparison.OrdinalIgnoreCase))
            {
                SetName(newName);
                return;
            }
            SetName(newName);
            string newPath = GetFolderPath();
            if (!oldPath.Equals(newPath)) { Directory.Move(oldPath, newPath); }
        }
        public void CreateFolder()
        {
            string path = GetFolderPath();
            // CreateDirectory also creates any missing parent folders.
            if (!Directory.Exists(path)) { Directory.CreateDirectory(path); }
        }

        public void CopyFrom(IAppGateway target)
        {
            // Forwards to MergeFrom, so this notebook is copied into the argument.
            MergeFrom(target as Notebook);
        }
        /// <summary>
        /// Copies this notebook into target, not the other way round. Every category name here has to be
        /// new in target, because AddCategory returns null on a duplicate.
        /// </summary>
        public void MergeFrom(Notebook target)
        {
            foreach (QuestionSet category in GetCategories())
            {
                var copy = target.AddCategory(category.Name());
                category.CopyQuestionsTo(copy);
            }
            target.SetSequence(this.GetSequence());
            target.SetDailyLimit(this.GetDailyLimit());
            target.SetCurrentIndex(this.GetCurrentIndex());
            target.SetTheme(this.GetTheme());
            target.SetIsEnabled(this.GetIsEnabled());
            // Adds the tags used by the copied cards to the target's tag list; existing target
            // tags are kept.
            target.NormalizeTags();
        }

        public bool IsOutsideWorkspace()
        {
            return !Workspace.ContainsItem(this);
        }


        public void ClampSelectedIndex()
        {
            // An empty list sets -1 so GetSelectedCategory can return null; otherwise the index is
            // moved into the range from 0 to Count - 1.
            if (GetCategories().Count == 0) { selectedIndex = -1; return; }
            if (selectedIndex < 0) { selectedIndex = 0; }
            else if (selectedIndex >= GetCategories().Count) { selectedIndex = GetCategories().Count - 1; }
        }
        public QuestionSet GetSelectedCategory()
        {
            var index = GetSelectedIndex();
            // Is only negative when there are no categories, since GetSelectedIndex has already
            // clamped it.
            if (index < 0) { return null; }
            return GetCategories()[index];
        }
        public QuizQuestion GetSelectedCard()
        {
            var category = GetSelectedCategory();
            if (category == null) { return null; }
            return category.CurrentQuestion();
        }


        public void ResetState()
        {
            // The workspace entry is removed and its index clamped before the folder is deleted;
            // the path is still built from Workspace.BasePath.
            Workspace.RemoveItem(this);
            Workspace.ClampCurrentIndex();
            var path = GetFolderPath();
            // Deletes the folder together with all its contents.
            if (Directory.Exists(path)) { Directory.Delete(path, true); }
        }

        public void RemoveCategory(QuestionSet category)
        {
            // List.Remove does nothing for a category that is not in the list, and the clamp keeps
            // the selection valid when the last item is removed.
            GetCategories().Remove(category);
            ClampSelectedIndex();
        }

        public string GetCurrentCategoryName()
        {
            if (GetCategoryCount() == 0) { return StringTable.CachedText54(); }
            // Resets the stored index to 0 as a side effect when it is at or past the count.
            if (GetCurrentIndex() >= GetCategoryCount()) { SetCurrentIndex(0); }
            return GetCategories()[GetCurrentIndex()].Name();
        }
        public int GetSafeCurrentIndex()
        {
            // Unlike GetCurrentCategoryName, this leaves the stored index unchanged and only
            // reports 0.
            if (GetCurrentIndex() >= GetCategoryCount()) { return 0; }
            return GetCurrentIndex();
        }

        public List<string> GetNameAsList()
        {
            return new List<string>() { GetName() };
        }

        public void SelectCategory(QuestionSet category)
        {
            // An unknown category gives IndexOf = -1, which SetSelectedIndex stores and the next
            // read clamps to 0, so the first category becomes selected.
            SetSelectedIndex(GetCategories().IndexOf(category));
        }

        public void MoveCategory(QuestionSet category, int offset)
        {
            int index = GetCategories().IndexOf(category);
            if (index < 0) { return; }
            // For a category at index 2, offset -1 gives target 1; a target outside the list is
            // ignored by MoveCategoryTo.
            int target = index + offset;
            MoveCategoryTo(category, target);
        }

        /// <summary>
        /// Moves a category to position target. Nothing happens with fewer than two categories, an
        /// unknown category, an out-of-range target, or a target equal to the current position.
        /// </summary>
        public void MoveCategoryTo(QuestionSet category, int target)
        {
            int count = GetCategoryCount();
            if (count <= 1) { return; }
            int index = GetCategories().IndexOf(category);
            if (index < 0) { return; }
            // The selected category is captured before the list changes so that the selection can
            // follow it to its new position.
            QuestionSet selected = GetSelectedCategory();
            if (target < 0 || target >= count || target == index) { return; }

            // Removing before inserting means target is read as an index into the list without the
            // moved item. Because target < Count was checked, the insert is always in range.
            GetCategories().RemoveAt(index);
            GetCategories().Insert(target, category);
            if (selected != null) { selectedIndex = GetCategories().IndexOf(selected); }

        }
        public void MoveCategoryToEnd(QuestionSet category)
        {
            // Does nothing when the category is already last, because the target then equals its
            // index.
            MoveCategoryTo(category, GetCategoryCount() - 1);
        }

        public void SortCategories(bool ascending)
        {
            // Sorting reorders the list, so the selected category is captured first and its new
            // index restored afterwards.
            QuestionSet selected = GetSelectedCategory();

            GetCategories().Sort((c, d) =>
            {
                // string.CompareTo compares with the current culture, not ordinally.
                if (ascending) { return c.Name().CompareTo(d.Name()); }
                return d.Name().CompareTo(c.Name());
            });

            if (selected != null)
            {
                selectedIndex = GetCategories().IndexOf(selected);
            }
        }

        public int GetTotalCardCount()
        {
            int total = 0;
            foreach (QuestionSet category in GetCategories())
            {
                total += category.QuestionCount();
            }
            return total;
        }

        /// <summary>
        /// Calls Save on each category in list order.
        /// </summary>
        public void ResetProgress()
        {
            foreach (QuestionSet category in GetCategories())
            {
                category.Save();
            }
        }
        public Dictionary<string, object> ToDictionary()
        {
            Dictionary<string, object> data = new Dictionary<string, object>();
            // Key names come from StringTable, and TryLoad must read back the same keys.
            data[StringTable.lwq()] = this.GetName();
            data[StringTable.SelectedIndexKey()] = GetSelectedIndex();
            data[StringTable.TagsKey()] = GetTags();
            var summaries = new List<Dictionary<string, object>>();
            foreach (QuestionSet category in GetCategories())
            {
                summaries.Add(category.ToSummary());
            }
            data[StringTable.CategoriesKey()] = summaries;
            data[StringTable.CategoryCountKey()] = GetCategoryCount();
            data[StringTable.TotalCountKey()] = GetTotalCardCount();
            data[StringTable.LockedKey()] = GetIsLocked();
            data[StringTable.SequenceKey()] = GetSequence();

            data[StringTable.DailyLimitKey()] = GetDailyLimit();
            // Saves 0 instead of an out-of-range current index.
            data[StringTable.CurrentIndexKey()] = GetSafeCurrentIndex();
            // Saves the notebook name when no display name is set, through the fallback in
            // GetDisplayName.
            data[StringTable.DisplayNameKey()] = GetDisplayName();
            data[StringTable.ThemeKey()] = GetTheme();
            data[StringTable.EnabledKey()] = GetIsEnabled();
            data[StringTable.VersionKey()] = GetVersion();

            return data;
        }

        public bool TryLoad(Dictionary<string, object> data)
        {
            try
            {
                // The categories list is read only when the stored count is positive, so a count
                // of 0 skips it.
                if (Convert.ToInt32(data[StringTable.CategoryCountKey()]) > 0)
                {
                    foreach (Dictionary<string, object> summary in JsonHelper.GetList<Dictionary<string, object>>(data, StringTable.CategoriesKey()))
                    {
                        // Categories are added directly, not through AddCategory, so duplicate
                        // names in the data are not rejected.
                        var category = new QuestionSet(summary[StringTable.TopicKey()].ToString(), this);
                        category.Load();
                        GetCategories().Add(category);
                    }
                }
                // Runs after the categories are loaded so that the clamp in SetSelectedIndex uses
                // the loaded count.
                SetSelectedIndex(Convert.ToInt32(data[StringTable.SelectedIndexKey()]));
                // Duplicate tags are removed and the rest sorted.
                SetTags(JsonHelper.GetList<string>(data, StringTable.TagsKey()).Distinct().ToList());
                GetTags().Sort();
                SetIsLocked(Convert.ToBoolean(data[StringTable.LockedKey()]));
                SetSequence(data[StringTable.SequenceKey()].ToString());
                SetDailyLimit(Convert.ToInt32(data[StringTable.DailyLimitKey()]));
                SetCurrentIndex(Convert.ToInt32(data[StringTable.CurrentIndexKey()]));
                SetDisplayName(data[StringTable.DisplayNameKey()].ToString());
                SetTheme(data[StringTable.ThemeKey()].ToString());
                SetIsEnabled(Convert.ToBoolean(data[StringTable.EnabledKey()]));
                // Older data without a version key keeps the current version, 1 by default.
                if (data.ContainsKey(StringTable.VersionKey())) { SetVersion(Convert.ToInt32(data[StringTable.VersionKey()])); }

                return true;
            }
            catch
            {

                return false;
            }

        }


        public void AddTags(string[] newTags)
        {
            foreach (string tag in newTags)
            {
                // Each tag is collapsed before the duplicate check, which uses List.Contains and
                // so compares exactly, with case.
                string collapsed = QuizHelpers.CollapseUpperText(tag);
                if (!GetTags().Contains(collapsed)) { GetTags().Add(collapsed); }
            }
            GetTags().Sort();
        }

        public List<string> GetAllTags(bool checkExistFile = false)
        {
            List<string> tags = new List<string>();
            foreach (QuestionSet category in GetCategories())
            {
                tags.AddRange(category.CollectAttachments(checkExistFile));
                // Duplicates are removed after each category, so the result keeps the order in
                // which values were first seen.
                tags = tags.Distinct().ToList();
            }
            return tags;
        }

        public List<string> GetAllCardTags()
        {
            List<string> tags = new List<string>();
            foreach (QuestionSet category in GetCategories())
            {
                tags.AddRange(category.GetTopics());
                tags = tags.Distinct().ToList();
            }
            return tags;
        }

        public List<string> GetUnusedTags()
        {
            List<string> unused = new List<string>();
            // Returns an empty list without collecting tags from the cards when no tags are
            // stored.
            if (GetTags().Count == 0) { return unused; }
            List<string> usedTags = GetAllTags();
            foreach (string tag in GetTags())
            {
                // A stored tag counts as used if any card value matches it regardless of case.
                if (!usedTags.Contains(tag, StringComparer.OrdinalIgnoreCase)) { unused.Add(tag); }
            }
            return unused;
        }

        public void RenameTag(string oldTag, string newTag)
        {
            // Only the new tag is collapsed; the old tag must match the stored and card values as
            // given.
            newTag = QuizHelpers.CollapseUpperText(newTag);
            ForEachCard(card =>
            {
                card.ReplaceTopic(oldTag, newTag);
            });
            GetTags().Remove(oldTag);
            if (!GetTags().Contains(newTag)) { GetTags().Add(newTag); }
            GetTags().Sort();
        }
        public void RenameTags(List<string> oldTags, string newTag)
        {
            // All old tags are merged into one collapsed tag, which is added once; the list is
            // sorted after the last rename.
            newTag = QuizHelpers.CollapseUpperText(newTag);
            foreach (string oldTag in oldTags)
            {
                ForEachCard(card =>
                {
                    card.ReplaceTopic(oldTag, newTag);
                });
                GetTags().Remove(oldTag);
                if (!GetTags().Contains(newTag)) { GetTags().Add(newTag); }

            }
            GetTags().Sort();
        }

        public void NormalizeTags()
        {
            // Adds the tags used by cards to the stored ones; stored tags that no card uses are
            // kept.
            List<string> usedTags = GetAllTags();
            GetTags().AddRange(usedTags);
            SetTags(GetTags().Distinct().ToList());
            GetTags().Sort();
        }

        public List<QuizQuestion> GetAllCards()
        {
            List<QuizQuestion> cards = new List<QuizQuestion>();
            foreach (QuestionSet category in GetCategories())
            {
                cards.AddRange(category.Questions());
            }
            return cards;
        }

        public void ForEachCategory(Action<QuestionSet> action)
        {
            foreach (QuestionSet category in GetCategories())
            {
                // A null action is skipped for each category instead of throwing.
                if (action != null) { action(category); }
            }
        }

        public void ForEachCard(Action<QuizQuestion> action)
        {
            foreach (QuestionSet category in GetCategories())
            {
                category.ForEachQuestion(action);
            }
        }


        /// <summary>
        /// Pulls categories from source into this notebook, matched by safe name. Matching categories
        /// are synced and unknown ones are added. Categories found only here are kept.
        /// </summary>
        public void ReplaceWith(Notebook source)
        {
            Dictionary<string, QuestionSet> byName = new Dictionary<string, QuestionSet>();
            ForEachCategory(category =>
            {
                // A later category with the same safe name replaces an earlier one in this lookup.
                byName[category.SafeName()] = category;
            });
            foreach (QuestionSet sourceCategory in source.GetCategories())
            {
                QuestionSet category = null;
                if (byName.ContainsKey(sourceCategory.SafeName())) { category = byName[sourceCategory.SafeName()]; }
                else { category = AddCategory(sourceCategory.Name()); }
                category.SyncFrom(sourceCategory);
            }
            // Reads the field directly, so an empty display name in source is copied as empty instead
            // of falling back to source's name.
            SetDisplayName(source.displayName);
            SetIsLocked(source.GetIsLocked());
            SetSequence(source.GetSequence());
            SetDailyLimit(source.GetDailyLimit());
            SetCurrentIndex(source.GetCurrentIndex());
            SetTheme(source.GetTheme());
            SetIsEnabled(source.GetIsEnabled());
            SetVersion(source.GetVersion());
            NormalizeTags();
        }

        /// <summary>
        /// Imports from the folder folderPath using the string settings in settings. The category list key depends on
        /// whether the workspace is locked.
        /// </summary>
        public void LoadFromData(string folderPath, Dictionary<string, string> settings)
        {
            Dictionary<string, QuestionSet> byName = new Dictionary<string, QuestionSet>();
            ForEachCategory(category =>
            {
                byName[category.SafeName()] = category;
            });
            // Settings must contain the tag list, category list, locked flag, sequence, limit,
            // title, index and theme keys; a missing one throws KeyNotFoundException outside the
            // per-entry try block.
            List<string> tagList = Newtonsoft.Json.JsonConvert.DeserializeObject<List<string>>(settings[StringTable.TagListKey()]);
            GetTags().AddRange(tagList);
            SetTags(GetTags().Distinct().ToList());
            GetTags().Sort();
            // A locked workspace reads its categories from a different key than an unlocked one.
            string listKey = Workspace.IsLocked() ? StringTable.LockedCategoriesKey() : StringTable.CategoryListKey();
            List<string> entries = Newtonsoft.Json.JsonConvert.DeserializeObject<List<string>>(settings[listKey]);
            bool hadError = false;
            foreach (string entry in entries)
            {
                try
                {
                    Dictionary<string, string> fields = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, string>>(entry);
                    string name = fields[StringTable.NameKey()];
                    // The normalized name is compared with the safe names collected above, and a
                    // match skips the entry so existing categories are not imported again.
                    string safeName = QuizHelpers.NormalizeText(name);
                    if (byName.ContainsKey(safeName)) { continue; }
                    QuestionSet category = AddCategory(name);
                    category.ImportFromFolder(folderPath, fields);
                }
                catch
                {

                    // A failing entry is skipped and the loop goes on with the next one, but the
                    // flag stops the saved selection from being applied later.
                    hadError = true;
                }
            }
            if (!hadError)
            {
                if (settings.ContainsKey(StringTable.SelectedCategoryKey())) { SetSelectedIndex(Convert.ToInt32(settings[StringTable.SelectedCategoryKey()])); }
            }
            SetIsLocked(Convert.ToBoolean(settings[StringTable.LockedFlagKey()]));
            // The stored value is a JSON array of integers; [10, 20] becomes "10" and "20" joined
            // by the CachedText80 separator, and an empty array gives an empty string.
            SetSequence(string.Join(StringTable.CachedText80(), Newtonsoft.Json.JsonConvert.DeserializeObject<int[]>(settings[StringTable.SequenceKey()])));
            SetDailyLimit(Convert.ToInt32(settings[StringTable.LimitKey()]));
            SetDisplayName(settings[StringTable.TitleKey()]);
            SetCurrentIndex(Convert.ToInt32(settings[StringTable.IndexKey()]));
            SetTheme(settings[StringTable.ThemeKey()]);
            // An empty sequence, such as one from an empty array, is replaced by the default
            // sequence.
            if (GetSequence().Length == 0) { SetSequence(StringTable.DefaultSequence()); }
            // The enabled flag is optional here, unlike the other keys.
            if (settings.ContainsKey(StringTable.EnabledKey())) { SetIsEnabled(Convert.ToBoolean(settings[StringTable.EnabledKey()])); }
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
            // Returns null when no icon file exists at the icon path.
            if (!HasIcon()) { return null; }
            return CustomGraphics.ImageFromFile(GetIconPath());
        }

        public void SaveIcon(string imagePath)
        {
            // Loads the image from imagePath and writes it to this notebook's icon path, replacing
            // any existing file.
            CustomGraphics.ImageFromFile(imagePath).Save(GetIconPath());
        }

        /// <summary>
        /// Counts cards per topic, optionally only for the topics listed. With total &gt; 0, the
        /// counts become a share of total questions, handed out from the largest topic down.
        /// </summary>
        public Dictionary<string, int> GetTopicAllocation(int total = 0, List<string> topics = null)
        {
            Dictionary<string, int> counts = new Dictionary<string, int>();
            int cardCount = 0;
            ForEachCard(card =>
            {
                string topic = card.Topic;
                // With a topic list given, cards whose topic is not in it are counted neither in
                // counts nor in cardCount.
                if (topics != null && !topics.Contains(topic)) { return; }
                if (!counts.ContainsKey(topic)) { counts[topic] = 0; }
                counts[topic]++;
                cardCount++;
            });
            // With total = 0 or less the raw per-topic counts are returned unchanged, which is what
            // ToSummary relies on.
            if (total > 0)
            {
                int allotted = 0;
                var shares = new Dictionary<string, int>();
                // When no card matched, counts is empty and the loop below does not run, so
                // cardCount = 0 is never divided by.
                var topicCount = counts.Keys.Count;
                List<string> orderedKeys = counts.Keys.ToList();
                // Sorts largest first so the biggest topics are served before the running total allotted
                // reaches total. Topics reached after that get no entry at all rather than a zero.
                orderedKeys.Sort((x, y) => counts[y].CompareTo(counts[x]));
                foreach (var topic in orderedKeys)
                {
                    // Each topic gets a share proportional to its size, rounded up. For counts 6,
                    // 3 and 1 (cardCount = 10) and total = 5: the first topic gets ceil(3.0) = 3, the second
                    // ceil(1.5) = 2, total 5, so the loop stops and the third topic is left out.
                    int share = (int)Math.Ceiling(counts[topic] * total * 1.0 / cardCount);
                    // The rule applies only when there are more topics than questions to hand out:
                    // with 8 topics and total = 5, a topic holding 20 of 40 cards gets ceil(2.5) =
                    // 3, cut to 1, while a share of 2 would be kept.
                    if (topicCount > total && share > 2) { share = 1; }//这里一个share就是一个知识点抽取的数量
                    // Clamps to what is left, so the shares never add up to more than total.
                    share = Math.Min((total - allotted), share);
                    shares[topic] = share;
                    allotted += share;
                    if (allotted >= total) { break; }
                }
                counts = shares;
            }
            return counts;
        }


        public Dictionary<string, double> GetTopicWeights()
        {
            Dictionary<string, double> weights = new Dictionary<string, double>();
            // Each card adds 1/total to its topic, so with 4 cards of which 3 have topic A, A gets
            // 0.75 and the weights add up to about 1.
            double total = GetTotalCardCount();
            ForEachCard(card =>
            {
                string topic = card.Topic;
                if (!weights.ContainsKey(topic)) { weights[topic] = 0.0; }
                weights[topic] += 1.0 / total;
            });
            return weights;
        }

        public List<QuizQuestion> GetShuffledCards()
        {
            List<List<QuizQuestion>> groups = new List<List<QuizQuestion>>();
            int index = -1;
            foreach (QuestionSet category in GetCategories())
            {
                // The previous order is reset for each category, so a group never spans two
                // categories.
                index = -1;
                category.RenumberQuestions();
                foreach (QuizQuestion card in category.Questions())
                {
                    int order = card.GetOrder();
                    // A new group starts whenever the order number changes, so cards with orders
                    // 1, 1, 2 form the groups [first, second] and [third].
                    if (index != order) { groups.Add(new List<QuizQuestion>()); }
                    groups[groups.Count - 1].Add(card);
                    index = order;
                }
            }
            // Only the groups are shuffled; cards inside a group keep their relative order when
            // the groups are flattened below.
            groups = groups.ShuffleByFY().ToList();
            List<QuizQuestion> cards = new List<QuizQuestion>();
            foreach (List<QuizQuestion> group in groups)
            {
                cards.AddRange(group);
            }
            return cards;
        }

        public void ExportTo(string folderPath)
        {
            // The export folder is named with GetFolderName, so it matches the notebook's own
            // folder name.
            string path = Path.Combine(folderPath, GetFolderName());
            if (!Directory.Exists(path)) { Directory.CreateDirectory(path); }
            foreach (QuestionSet category in GetCategories())
            {
                category.SaveInFolder(path);
            }
        }

        public int GetSequenceIndex()
        {
            string[] entries = GetSequence().Split(new string[] { StringTable.CachedText80() }, StringSplitOptions.RemoveEmptyEntries);
            // A sequence with one entry or none, or one that does not contain the daily limit as
            // text, gives 0; with entries "10" and "20" and limit 25 the result is 0.
            if (entries.Length <= 1 || !entries.Contains(GetDailyLimit() + "")) { return 0; }
            return entries.IndexOfThis(GetDailyLimit() + "");
        }

        public bool IsOwnedByWorkspace()
        {
            // Reports the workspace's lock state; IsReadOnly returns the opposite.
            return Workspace.IsLocked();
        }

        public List<List<QuizQuestion>> GetCardGroups(List<string> filter = null)
        {
            List<List<QuizQuestion>> groups = new List<List<QuizQuestion>>();
            foreach (QuestionSet category in GetCategories())
            {
                groups.AddRange(category.GroupQuestions(filter));
            }
            return groups;
        }
        public Dictionary<string, List<List<QuizQuestion>>> GetCardGroupsByTopic(List<string> filter = null)
        {
            Dictionary<string, List<List<QuizQuestion>>> groups = new Dictionary<string, List<List<QuizQuestion>>>();
            foreach (QuestionSet category in GetCategories())
            {
                var pages = category.GroupByTopicPages(filter);
                foreach (var topic in pages.Keys)
                {
                    // The first occurrence of a topic gets a new outer list, so appending pages
                    // from later categories does not change the list that the category returned;
                    // the inner page lists are shared.
                    if (groups.ContainsKey(topic)) { groups[topic].AddRange(pages[topic]); } else { groups[topic] = new List<List<QuizQuestion>>(pages[topic]); }
                }
            }
            return groups;
        }

        /// <summary>
        /// Makes one new category per group, named namePrefix plus the group number counted from 1 and
        /// formatted with numberFormat. Each name has to be new, or AddCategory returns null.
        /// </summary>
        public List<QuestionSet> AddCategoriesFromGroups(List<List<QuizQuestion>> groups, string namePrefix, string numberFormat)
        {
            var count = groups.Count;
            List<QuestionSet> categories = new List<QuestionSet>();
            for (int j = 0; j < count; j++)
            {
                // Numbering starts at 1, so the first group is named namePrefix plus 1 formatted
                // with numberFormat.
                string name = namePrefix + QuizHelpers.FormatNumber(j + 1, numberFormat);
                QuestionSet category = AddCategory(name);
                category.AddQuestions(groups[j]);
                categories.Add(category);
            }
            // Replaces the tag list with the tags used by cards, so stored tags that no card uses
            // are dropped.
            SetTags(GetAllTags());
            return categories;
        }

        public Dictionary<string, object> ToSettings()
        {
            // Holds the raw current index, unlike ToDictionary, which saves the range-checked one.
            return new Dictionary<string, object>() { { StringTable.TitleKey(), GetDisplayName() }, { StringTable.ThemeKey(), GetTheme() }, { StringTable.SequenceSettingKey(), GetSequence() }, { StringTable.DailyLimitSettingKey(), GetDailyLimit() }, { StringTable.CurrentIndexKey(), GetCurrentIndex() }, { StringTable.LockedSettingKey(), GetIsLocked() }, { StringTable.EnabledSettingKey(), GetIsEnabled() }, { StringTable.VersionKey(), GetVersion() }

            };
        }
        /// <summary>
        /// Applies only the keys that are present, so a partial dictionary leaves the other
        /// settings as they are.
        /// </summary>
        public void ApplySettings(Dictionary<string, object> settings)
        {
            if (settings.ContainsKey(StringTable.TitleKey())) { SetDisplayName(settings[StringTable.TitleKey()].ToString()); }
            if (settings.ContainsKey(StringTable.ThemeKey())) { SetTheme(settings[StringTable.ThemeKey()].ToString()); }
            if (settings.ContainsKey(StringTable.SequenceSettingKey())) { SetSequence(settings[StringTable.SequenceSettingKey()].ToString()); }
            if (settings.ContainsKey(StringTable.DailyLimitSettingKey())) { SetDailyLimit(Convert.ToInt32(settings[StringTable.DailyLimitSettingKey()])); }
            if (settings.ContainsKey(StringTable.CurrentIndexKey())) { SetCurrentIndex(Convert.ToInt32(settings[StringTable.CurrentIndexKey()])); }
            if (settings.ContainsKey(StringTable.LockedSettingKey())) { SetIsLocked(Convert.ToBoolean(settings[StringTable.LockedSettingKey()])); }
            if (settings.ContainsKey(StringTable.EnabledSettingKey())) { SetIsEnabled(Convert.ToBoolean(settings[StringTable.EnabledSettingKey()])); }
            if (settings.ContainsKey(StringTable.VersionKey())) { SetVersion(Convert.ToInt32(settings[StringTable.VersionKey()])); }
        }
        public List<QuizQuestion> GetCardsMatching(string keyword, string filterMode)
        {
            List<QuizQuestion> cards = new List<QuizQuestion>();
            foreach (var category in GetCategories())
            {
                cards.AddRange(category.SearchQuestions(keyword, filterMode));
            }
            return cards;
        }

        public Notebook ResolveScope(string categoryName)
        {
            if (string.IsNullOrEmpty(categoryName)) { return this; }
            // Returns a new Notebook for the one named category, or one with no categories if the
            // name matches none.
            return FilterCategories(new string[] { categoryName });
        }
        public Notebook FilterCategories(string[] names)
        {
            // The constructor runs CreateFolder for the same name, and the same QuestionSet
            // instances are added, not copies.
            Notebook filtered = new Notebook(GetName(), Workspace);
            foreach (var category in GetCategories())
            {
                // Names are matched exactly, with case, unlike HasCategoryNamed and FindCategory.
                if (names.Contains(category.Name())) { filtered.GetCategories().Add(category); }
            }
            return filtered;
        }

        public List<QuizQuestion> GetAllCardsFlattened()
        {
            List<QuizQuestion> cards = new List<QuizQuestion>();
            foreach (QuestionSet category in GetCategories())
            {
                cards.AddRange(category.QuestionsWithMedia());
            }
            return cards;
        }

        public void RemoveTags(List<string> tags)
        {
            if (tags.Count == 0) { return; }
            ForEachCard(card =>
            {
                // Matching is exact; cards with a removed topic get the CachedText54 value, the
                // same value ClearTags uses.
                if (tags.Contains(card.Topic)) { card.Topic = StringTable.CachedText54(); }
            });
            GetTags().RemoveAll(tag => tags.Contains(tag));
        }
        public void ClearTags()
        {
            ForEachCard(card =>
            {
                card.Topic = StringTable.CachedText54();
            });
            GetTags().Clear();
        }


        public QuizQuestion FindCard(string path)
        {
            // The path is split wherever CachedText261 appears with SeparatorPadding on both
            // sides; the separator text is escaped and the padding is used as a pattern.
            Regex separator = new Regex(StringTable.SeparatorPadding() + Regex.Escape(StringTable.CachedText261()) + StringTable.SeparatorPadding());
            string[] strSplit = separator.Split(path);
            return FindCardByPath(strSplit);
        }
        public QuizQuestion FindCardByPath(string[] parts)
        {
            // Needs a category part and at least one question part; the question parts are joined
            // back with CachedText261 alone, without the padding.
            if (parts.Length < 2) { return null; }
            string categoryName = parts[0];
            if (!HasCategoryNamed(categoryName)) { return null; }
            return FindCategory(categoryName).FindQuestion(string.Join(StringTable.CachedText261(), parts.Skip(1)));
        }
        public List<QuizQuestion> FindCards(string path)
        {
            Regex separator = new Regex(StringTable.SeparatorPadding() + Regex.Escape(StringTable.CachedText261()) + StringTable.SeparatorPadding());
            string[] strSplit = separator.Split(path);
            return FindCardsByPath(strSplit);
        }
        public List<QuizQuestion> FindCardsByPath(string[] parts)
        {
            if (parts.Length < 1) { return new List<QuizQuestion>(); }
            // The category part is trimmed here, unlike in FindCardByPath.
            string categoryName = parts[0].Trim();
            if (!HasCategoryNamed(categoryName)) { return new List<QuizQuestion>(); }
            QuestionSet category = FindCategory(categoryName);
            // A path with only a category name returns a new list holding all of that category's
            // questions.
            if (parts.Length == 1) { return new List<QuizQuestion>(category.Questions()); }
            return category.FindQuestions(string.Join(StringTable.CachedText261(), parts.Skip(1)));
        }


        public Dictionary<string, object> ToSummary()
        {
            // Calls GetTopicAllocation with no total, so it stores the raw count of cards per
            // topic.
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
            var data = new Dictionary<string, object>();
            GetCategories().ForEach(category =>
            {
                // Categories are keyed by name, so a later category with the same name overwrites
                // an earlier one.
                data[category.Name()] = category.CloneQuestions();
            });
            return data;
        }



        public OperationResult ImportCards(string json, string folder)
        {
            try
            {
                var byCategory = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, List<QuizQuestion>>>(json);
                // An empty JSON object fails with a message instead of importing nothing.
                if (byCategory.Count == 0) { return new OperationResult(false, StringTable.NoCategoriesMessage(), null); }
                // The validator is built from the current category names and checks each imported
                // name against them.
                BindingSource validator = ValidationRules.TextWithOptions(StringTable.CategoryLabel(), GetCategoryNames().ToArray(), 0);
                int questionCount = 0;
                foreach (string categoryName in byCategory.Keys)
                {
                    if (!validator.IsValid(categoryName))
                    {
                        return new OperationResult(false, categoryName + StringTable.InvalidCategoryMessage(), null);
                    }
                    AddCategory(categoryName).AddQuestionsFrom(byCategory[categoryName], folder);
                    // Counts the questions in the parsed JSON, not the questions AddQuestionsFrom
                    // actually added.
                    questionCount += byCategory[categoryName].Count;
                }
                return new OperationResult(true, string.Format(StringTable.ImportSummaryFormat(), byCategory.Count, questionCount, GetName()), null);
            }
            catch (Exception ex)
            {
                // Parse errors and any other exception become a failed result carrying the
                // exception message.
                return new OperationResult(false, StringTable.ImportFailedPrefix() + ex.Message, null);
            }
        }

        public Dictionary<string, List<string>> GetChecklistResults(InspectionChecklist checklist)
        {
            Dictionary<string, List<string>> results = new Dictionary<string, List<string>>();
            foreach (QuizQuestion card in GetAllCards())
            {
                QuestionIssues issues = new QuestionIssues(card, checklist);
                // Only cards that have at least one message are reported, keyed by their full
                // path; cards with the same path overwrite each other.
                if (issues.HasMessages())
                {
                    results[card.GetFullPath()] = issues.Messages;
                }
            }
            return results;
        }
    }

}
