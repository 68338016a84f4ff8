/*
 * Manages an ordered list of Notebook items under a name, with a selection index kept in range and
 * following the selected item through reordering and sorting. Subclasses supply the lock state,
 * export directory name and base path, and the base path is created on construction and on load.
 * Items are found by case-insensitive name, persisted through ToSettingsMap and the object-map
 * LoadFromSettings, merged in from another folder or a flat string-map format, exported to a
 * directory, and searched by paths split on a table-defined separator.
 */
using Content;
using Dialogs;
using App.Search;
using Localization;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace Expressions
{
    abstract class ContentFolder : Course
    {
        public string Name = string.Empty;
        /// <summary>
        /// Raw selection; may be out of range until read through CurrentIndex, which clamps it, and
        /// is -1 for an empty list.
        /// </summary>
        private int currentIndex = 0;

        public abstract bool IsLocked();
        public abstract string DirectoryName();
        public abstract string BasePath();
        private TestCompletionChecklist checklist = new TestCompletionChecklist();

        /// <summary>
        /// BasePath is called from this constructor before any subclass constructor body runs, so
        /// it must not depend on state set there.
        /// </summary>
        public ContentFolder(string path)
        {
            Name = path;
            EnsureDirectory();
        }

        public TestCompletionChecklist Checklist() => checklist;
        public void SetChecklist(TestCompletionChecklist checklist) => this.checklist = checklist;
        public List<Notebook> Items = new List<Notebook>();

        public int ItemCount() => Items.Count;

        public bool HasItems()
        {
            return IsLocked() == false;
        }

        public int CurrentIndex
        {
            get
            {
                ClampCurrentIndex();
                return currentIndex;
            }
        }

        /// <summary>
        /// Only the upper bound is corrected here: with 3 items, 7 becomes 2, while -5 is stored
        /// and read back as 0 through CurrentIndex.
        /// </summary>
        public void SetCurrentIndex(int value)
        {
            if (value >= Items.Count)
            {
                currentIndex = Items.Count - 1;
                return;
            }

            currentIndex = value;
        }

        /// <summary>
        /// Rules in order: an empty list gives -1, a negative index gives 0, past the end gives the
        /// last index.
        /// </summary>
        public void ClampCurrentIndex()
        {
            if (Items.Count == 0)
            {
                currentIndex = -1;
                return;
            }

            if (currentIndex < 0)
            {
                currentIndex = 0;
                return;
            }

            if (currentIndex >= Items.Count)
            {
                currentIndex = Items.Count - 1;
            }
        }

        public bool ContainsItem(Notebook file)
        {
            return Items.Contains(file);
        }

        public override bool ContainsName(string filename)
        {
            return ContainsItemNamed(filename, StringComparison.OrdinalIgnoreCase);
        }

        public bool ContainsItemNamed(string filename, StringComparison comparison = StringComparison.OrdinalIgnoreCase)
        {
            foreach (var file in Items)
            {
                if (file.GetName().Equals(filename, comparison)) return true;
            }
            return false;
        }

        /// <summary>
        /// Returns null when the name already exists, compared case-insensitively, so callers must
        /// check; the new item is appended and not selected.
        /// </summary>
        public Notebook AddItem(string name)
        {
            if (ContainsName(name)) return null;
            var file = new Notebook(name, this);
            Items.Add(file);

            return file;
        }

        public override List<string> GetItemNames()
        {
            List<string> files = new List<string>();
            foreach (var file in Items)
            {
                files.Add(file.GetName());
            }

            return files;
        }

        public override IAppGateway FindEntry(string filename)
        {
            return FindItem(filename);
        }

        public Notebook FindItem(string filename)
        {
            foreach (var file in Items)
            {
                if (file.GetName().Equals(filename, StringComparison.OrdinalIgnoreCase)) return file;
            }
            return null;
        }

        public void EnsureDirectory()
        {
            var path = BasePath();
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
        }

        public Notebook CurrentItem()
        {
            // CurrentIndex clamps first, so a non-negative index is always valid for Items.
            var index = CurrentIndex;
            if (index < 0) return null;
            return Items[index];
        }

        public QuestionSet CurrentItemData()
        {
            var file = CurrentItem();
            if (file == null) return null;
            return file.GetSelectedCategory();
        }

        public QuizQuestion CurrentItemContent()
        {
            var node = CurrentItemData();
            if (node == null) return null;
            return node.CurrentQuestion();
        }

        /// <summary>
        /// The index number is kept, not the item: with [A,B,C] and B selected, removing A leaves
        /// index 1 pointing at C.
        /// </summary>
        public void RemoveItem(Notebook file)
        {
            Items.Remove(file);
            ClampCurrentIndex();
        }

        public void SelectItem(Notebook file)
        {
            // An item not in the list gives IndexOf -1, which the next read clamps to 0, selecting
            // the first item.
            SetCurrentIndex(Items.IndexOf(file));
        }

        public void MoveItem(Notebook file, int offset)
        {
            // Offsets that land outside the list are ignored, not clamped: moving the last of 4
            // items by +1 targets 4 and does nothing.
            var originalIndex = Items.IndexOf(file);
            if (originalIndex < 0)
            {
                return;
            }

            var index = originalIndex + offset;
            MoveItemTo(file, index);
        }

        public void MoveItemTo(Notebook file, int index)
        {
            var count = ItemCount();
            if (count <= 1) return;
            var originalIndex = Items.IndexOf(file);
            if (originalIndex < 0)
            {
                return;
            }
            // The selected item is captured before the move so the index can follow it: with
            // [A,B,C] and A selected, moving C to 0 gives [C,A,B] and index 1.
            var selectFile = CurrentItem();
            if (index < 0 || index >= count || index == originalIndex) return;
            Items.RemoveAt(originalIndex);
            Items.Insert(index, file);
            if (selectFile != null) currentIndex = Items.IndexOf(selectFile);
        }

        public void MoveItemToEnd(Notebook file)
        {
            var count = ItemCount();
            MoveItemTo(file, count - 1);
        }

        public void SortItems(bool ascending)
        {
            // string.CompareTo is culture-sensitive, and List.Sort is unstable, so equally named
            // items may swap places.
            Comparison<Notebook> compare = delegate (Notebook x, Notebook y)
            {
                if (ascending) return x.GetName().CompareTo(y.GetName());
                else return y.GetName().CompareTo(x.GetName());
            };
            Notebook file = CurrentItem();
            Items.Sort(compare);
            if (file != null) currentIndex = Items.IndexOf(file);
        }

        public int TotalWeight()
        {
            var count = 0;
            foreach (var file in Items)
            {
                count += file.GetTotalCardCount();
            }
            return count;
        }

        public void ResetAllItems()
        {
            foreach (var file in Items)
            {
                file.ResetProgress();
            }
        }

        public Dictionary<string, object> ToSettingsMap()
        {
            var folderData = new Dictionary<string, object>();
            // Stores the lock state, one dictionary per item, the summed card count as TotalWeight
            // computes it, the item count, the clamped index and the checklist instance itself
            // rather than a copy.
            folderData[StringTable.ofz()] = IsLocked();

            List<Dictionary<string, object>> files = new List<Dictionary<string, object>>();
            var questionCount = 0;
            foreach (var file in Items)
            {
                files.Add(file.ToDictionary());
                questionCount += file.GetTotalCardCount();
            }

            folderData[StringTable.mnp()] = files;
            folderData[StringTable.mno()] = questionCount;
            folderData[StringTable.ofd()] = ItemCount();
            folderData[StringTable.mnn()] = CurrentIndex;
            folderData[StringTable.ofe()] = Checklist();

            return folderData;
        }

        /// <summary>
        /// Replaces rather than merges: the name and item list are reset first, and any exception
        /// returns false, leaving whatever items were loaded before it.
        /// </summary>
        public bool LoadFromSettings(string key, Dictionary<string, object> folder)
        {
            Name = key;
            EnsureDirectory();
            Items.Clear();
            try
            {
                // The item list is read only when the stored count is positive; Convert.ToInt32
                // accepts the boxed long or string values a deserialized map may hold.
                if (Convert.ToInt32(folder[StringTable.ofd()]) > 0)
                {
                    foreach (var f in JsonHelper.GetList<Dictionary<string, object>>(folder, StringTable.mnp()))
                    {
                        var file = new Notebook(f[StringTable.lwq()].ToString(), this);
                        file.TryLoad(f);
                        Items.Add(file);
                    }
                }
                // Going through SetCurrentIndex pulls an over-large stored index back to the last
                // item.
                SetCurrentIndex(Convert.ToInt32(folder[StringTable.mnn()]));
                SetChecklist(JsonHelper.GetByPath<TestCompletionChecklist>(folder, StringTable.ofe()));
                return true;
            }
            catch { return false; }
        }

        public void ForEachItem(Action<Notebook> callback)
        {
            foreach (var file in Items)
            {
                if (callback != null) callback(file);
            }
        }

        /// <summary>
        /// Matches items by folder name; matched ones are overwritten from the source via
        /// ReplaceWith, unmatched ones are appended under the source's display name and then
        /// filled. Items with no counterpart stay, and the source's order and selection are not
        /// copied.
        /// </summary>
        public void MergeFrom(ContentFolder folder)
        {
            Dictionary<string, Notebook> updatedFiles = new Dictionary<string, Notebook>();
            ForEachItem(delegate (Notebook file)
            {
                updatedFiles[file.GetFolderName()] = file;
            });

            foreach (var file in folder.Items)
            {
                Notebook f = null;
                if (updatedFiles.ContainsKey(file.GetFolderName()))
                {
                    f = updatedFiles[file.GetFolderName()];
                }
                else
                {
                    f = AddItem(file.GetName());
                }
                f.ReplaceWith(file);
            }
        }

        /// <summary>
        /// The index is set to 0 but reads as -1 because the list is now empty; the checklist and
        /// directory are left as they are.
        /// </summary>
        public void ResetTo(string key)
        {
            Name = key;
            Items.Clear();
            currentIndex = 0;
        }

        public void LoadFromSettings(string key, Dictionary<string, string> folder)
        {
            // An empty map changes nothing.
            if (folder.Count == 0) return;
            Dictionary<string, Notebook> updatedFiles = new Dictionary<string, Notebook>();
            ForEachItem(delegate (Notebook file) { updatedFiles[file.GetFolderName()] = file; });
            // The entry list is a JSON array of JSON strings, each decoded again into a string
            // map; entries are matched by normalized name against existing folder names, updated
            // in place or added, and nothing is removed.
            var entries = JsonConvert.DeserializeObject<List<string>>(folder[StringTable.oga()]);
            foreach (var f in entries)
            {
                var entry = JsonConvert.DeserializeObject<Dictionary<string, string>>(f);
                string hash = QuizHelpers.NormalizeText(entry[StringTable.lwq()]);
                Notebook file = null;
                if (updatedFiles.ContainsKey(hash))
                {
                    file = updatedFiles[hash];
                }
                else
                {
                    file = AddItem(entry[StringTable.lwq()]);
                }
                file.LoadFromData(key, entry);
            }
            SetCurrentIndex(Convert.ToInt32(folder[StringTable.ogb()]));
        }

        public void SaveItemsTo(string extractionPath)
        {
            // Creates the subclass-named directory under the target path and has each item export
            // itself into it.
            var folderPath = Path.Combine(extractionPath, DirectoryName());
            if (!Directory.Exists(folderPath)) Directory.CreateDirectory(folderPath);
            foreach (var file in Items)
            {
                file.ExportTo(folderPath);
            }
        }

        public QuizQuestion FindByPath(string filePath)
        {
            // Splits on the table separator, escaped so it matches literally, wrapped on both
            // sides by another table pattern.
            Regex regex = new Regex(StringTable.ogc() + Regex.Escape(StringTable.CachedText261()) + StringTable.ogc());
            string[] keys = regex.Split(filePath);

            return FindByPathParts(keys);
        }

        public QuizQuestion FindByPathParts(string[] nodeKeys)
        {
            // Needs the item name plus at least two further parts: X, Y, Z joined by the separator
            // looks in item X for path [Y, Z].
            if (nodeKeys.Length < 3) return null;

            string fileToFind = nodeKeys[0];
            if (!ContainsName(fileToFind)) return null;

            return FindItem(fileToFind).FindCardByPath(nodeKeys.Skip(1).ToArray());
        }

        public List<QuizQuestion> FindAllByPath(string input)
        {
            Regex regex = new Regex(StringTable.ogc() + Regex.Escape(StringTable.CachedText261()) + StringTable.ogc());
            string[] keys = regex.Split(input.Trim());
            return FindAllByPathParts(keys);
        }

        public List<QuizQuestion> FindAllByPathParts(string[] fileKeys)
        {
            // Split always yields at least one part, so this case arises only from direct callers;
            // empty input gives one empty part, which matches only an item with an empty name.
            if (fileKeys.Length < 1)
            {
                return new List<QuizQuestion>();
            }

            string fileToFind = fileKeys[0];
            if (!ContainsName(fileToFind))
            {
                return new List<QuizQuestion>();
            }

            var file = FindItem(fileToFind);
            // A lone item name returns all its cards in a new list; longer paths are resolved by
            // the item.
            if (fileKeys.Length == 1)
            {
                return new List<QuizQuestion>(file.GetAllCards());
            }

            return file.FindCardsByPath(fileKeys.Skip(1).ToArray());
        }

        /// <summary>
        /// Like AddItem, returns null for a name that already exists.
        /// </summary>
        public override IAppGateway AddNamedItem(string filePath)
        {
            return AddItem(filePath);
        }
    }
}
