/*
 * Manages one course module: an ordered list of topics, a selection index into it, a completion
 * checklist and a tag list, all rooted at a folder on disk. Selection is kept valid lazily: reads
 * clamp it, and reorder operations re-point it at the same topic object. Serialize and Deserialize
 * convert the module to and from a string-keyed dictionary. Path lookups split a path on a fixed
 * separator: the first segment picks a topic, and the rest is handed to that topic. Tag, merge and
 * bulk-replace methods fan out over every topic and its lectures.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using App.Search;
using Content;
using Dialogs;
using Localization;

namespace Expressions
{

    class CourseModule : Course
    {
        public string FolderPath = "";
        private int selectedIndex;
        public int TopicCount()
        {
            return Topics.Count;
        }
        /// <summary>
        /// Each read first clamps the stored index, giving -1 when there are no topics and
        /// otherwise a value in range. The setter only caps the upper bound, so a stored -1 from
        /// IndexOf on an unknown topic reads back as 0 while topics exist.
        /// </summary>
        public int SelectedIndex
        {
            get
            {
                ClampSelection();
                return selectedIndex;
            }
            set
            {
                if (value >= Topics.Count)
                {
                    selectedIndex = Topics.Count - 1;
                    return;
                }
                selectedIndex = value;
            }
        }
        public MaterialCompletionChecklist Checklist = new MaterialCompletionChecklist();
        public List<CourseTopic> Topics = new List<CourseTopic>();
        public List<string> Tags = new List<string>();
        /// <summary>
        /// Constructing a module touches the disk through EnsureFolder.
        /// </summary>
        public CourseModule(string folderPath)
        {
            FolderPath = folderPath;
            EnsureFolder();
        }
        /// <summary>
        /// Only the stored index changes here: with no topics it becomes -1, otherwise it is forced
        /// into the range 0 to Count-1.
        /// </summary>
        public void ClampSelection()
        {
            if (Topics.Count == 0)
            {
                selectedIndex = -1;
                return;
            }
            if (selectedIndex < 0)
            {
                selectedIndex = 0;
                return;
            }
            if (selectedIndex >= Topics.Count)
            {
                selectedIndex = Topics.Count - 1;
            }
        }
        /// <summary>
        /// Compares names with ordinal, case-insensitive rules, as FindTopic does, so "Intro" and
        /// "INTRO" count as the same topic.
        /// </summary>
        public override bool ContainsName(string name)
        {
            foreach (var topic in Topics)
            {
                if (topic.Name.Equals(name, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Returns null instead of adding when a topic with the same name, ignoring case, already
        /// exists.
        /// </summary>
        public CourseTopic AddTopic(string nameID)
        {
            if (ContainsName(nameID))
            {
                return null;
            }
            CourseTopic newTopic = new CourseTopic(nameID, this);
            Topics.Add(newTopic);
            return newTopic;
        }

        public string GetManifestPath()
        {
            return Path.Combine(FolderPath, "thumbnail.jpg");
        }

        public override List<string> GetItemNames()
        {
            List<string> retList = new List<string>();
            foreach (var lmt in Topics)
            {
                retList.Add(lmt.Name);
            }
            return retList;
        }
        public override IAppGateway FindEntry(string mixedName)
        {
            return FindTopic(mixedName);
        }
        public CourseTopic FindTopic(string name)
        {
            foreach (var topic in Topics)
            {
                if (topic.Name.Equals(name, StringComparison.OrdinalIgnoreCase))
                {
                    return topic;
                }
            }
            return null;
        }

        /// <summary>
        /// Creates a directory at the path GetManifestPath returns, including any missing parent
        /// folders, when that path is not already a directory.
        /// </summary>
        public void EnsureFolder()
        {
            string materialPath = GetManifestPath();
            if (!Directory.Exists(materialPath))
            {
                Directory.CreateDirectory(materialPath);
            }
        }

        /// <summary>
        /// Reading SelectedIndex clamps it first, so the list index is always in range here.
        /// </summary>
        public CourseTopic CurrentTopic()
        {
            int index = SelectedIndex;
            if (index < 0)
            {
                return null;
            }
            return Topics[index];
        }
        public LectureItem GetSelectedLecture()
        {
            CourseTopic lm = CurrentTopic();
            if (lm == null)
            {
                return null;
            }
            return lm.GetSelectedLecture();
        }

        /// <summary>
        /// The index is clamped but not shifted, so removing a topic before the selected one moves
        /// the selection to the topic after the one that was selected.
        /// </summary>
        public void RemoveTopic(CourseTopic topic)
        {
            Topics.Remove(topic);
            ClampSelection();
        }

        public void SelectTopic(CourseTopic topic)
        {
            SelectedIndex = Topics.IndexOf(topic);
        }

        /// <summary>
        /// The target index is the current index plus delta; a move past either end is ignored by
        /// MoveTopicTo and is not clamped.
        /// </summary>
        public void MoveTopicBy(CourseTopic topic, int delta)
        {
            int currentIndex = Topics.IndexOf(topic);
            if (currentIndex < 0)
            {
                return;
            }
            int newIndex = currentIndex + delta;
            MoveTopicTo(topic, newIndex);
        }

        /// <summary>
        /// Does nothing with fewer than two topics, when the topic is not in the list, or when the
        /// target index is out of range or unchanged. For example, with [A,B,C] and C selected at
        /// 2, moving A to 2 gives [B,C,A], and the selection is re-pointed to C at 1.
        /// </summary>
        public void MoveTopicTo(CourseTopic lm, int newIndex)
        {
            int totalMaterial = TopicCount();
            if (totalMaterial <= 1)
            {
                return;
            }
            int currentIndex = Topics.IndexOf(lm);
            if (currentIndex < 0)
            {
                return;
            }
            var currentTopic = CurrentTopic();
            if (newIndex < 0 || newIndex >= totalMaterial || newIndex == currentIndex)
            {
                return;
            }
            Topics.RemoveAt(currentIndex);
            Topics.Insert(newIndex, lm);
            if (currentTopic != null)
            {
                selectedIndex = Topics.IndexOf(currentTopic);
            }
        }

        public void MoveTopicToLast(CourseTopic topic)
        {
            MoveTopicTo(topic, TopicCount() - 1);
        }

        /// <summary>
        /// The selected topic object is remembered before sorting so the selection follows it to
        /// its new position.
        /// </summary>
        public void SortTopics(bool isAscending)
        {
            CourseTopic currentTopic = CurrentTopic();
            // Uses string.CompareTo, a culture-sensitive comparison; descending order swaps the
            // operands.
            Topics.Sort((x, y) => isAscending ? x.Name.CompareTo(y.Name) : y.Name.CompareTo(x.Name));
            if (currentTopic != null)
            {
                selectedIndex = Topics.IndexOf(currentTopic);
            }
        }

        /// <summary>
        /// A null action is skipped for every topic, so nothing runs; the action must not add or
        /// remove topics while the list is enumerated.
        /// </summary>
        public void ForEachTopic(Action<CourseTopic> action)
        {
            foreach (CourseTopic lm in Topics)
            {
                if (action != null)
                {
                    action(lm);
                }
            }
        }

        public override IAppGateway AddNamedItem(string name)
        {
            return AddTopic(name);
        }

        /// <summary>
        /// With encodedMedia set, the selection is written as 0, the checklist and tags are left
        /// out, and each topic is serialized with the same flag. NumberOfMaterial and TotalMaterial
        /// both hold the topic count.
        /// </summary>
        public Dictionary<string, object> Serialize(bool encodedMedia = false)
        {
            Dictionary<string, object> rObj = new Dictionary<string, object>();
            rObj["NumberOfMaterial"] = TopicCount();
            List<Dictionary<string, object>> allMaterialData = new List<Dictionary<string, object>>();
            foreach (CourseTopic lm in Topics)
            {
                allMaterialData.Add(lm.ToDictionary(encodedMedia));
            }

            rObj["Materials"] = allMaterialData;
            rObj["CurrentMaterialIndex"] = (encodedMedia) ? 0 : selectedIndex;
            rObj["TotalMaterial"] = TopicCount();
            if (!encodedMedia)
            {
                rObj["CompletionChecklist"] = Checklist;
            }
            if (!encodedMedia)
            {
                rObj["SyllabusTags"] = Tags;
            }
            return rObj;
        }

        /// <summary>
        /// Topics are cleared before the try block, so a failure returns false with the list empty
        /// or partly loaded. Tags keep their previous values when SyllabusTags is absent.
        /// </summary>
        public bool Deserialize(string basePath, Dictionary<string, object> settings)
        {
            FolderPath = basePath;
            EnsureFolder();
            Topics.Clear();
            try
            {
                int totalMaterial = Convert.ToInt32(settings["TotalMaterial"]);
                // Materials is read only when TotalMaterial is positive, so a count of 0 loads no
                // topics even if the list has entries.
                if (totalMaterial > 0)
                {
                    List<Dictionary<string, object>> allMaterials = JsonHelper.GetList<Dictionary<string, object>>(settings, "Materials");
                    foreach (var materialSettings in allMaterials)
                    {
                        // Each topic is created under the name stored at the StringTable.lwq()
                        // key, then fills in the rest of its state from the same dictionary.
                        CourseTopic material = new CourseTopic(materialSettings[StringTable.lwq()].ToString(), this);
                        material.FromDictionary(materialSettings);
                        Topics.Add(material);
                    }
                }
                // Goes through the setter, and the next read clamps the value against the topics
                // just loaded.
                SelectedIndex = Convert.ToInt32(settings["CurrentMaterialIndex"]);
                Checklist = JsonHelper.GetValue<MaterialCompletionChecklist>(settings, "CompletionChecklist");
                if (settings.ContainsKey("SyllabusTags"))
                {
                    Tags = JsonHelper.GetList<string>(settings, "SyllabusTags");
                }

                return true;
            }
            catch
            {
                return false;
            }

        }

        /// <summary>
        /// Matches topics by GetSafeFolderName rather than by display name. Topics with no match
        /// here are added by name, and every matched or added topic then merges the incoming
        /// topic's content.
        /// </summary>
        public void MergeFrom(CourseModule other)
        {
            Dictionary<string, CourseTopic> topicsByKey = new Dictionary<string, CourseTopic>();
            ForEachTopic(topic => topicsByKey[topic.GetSafeFolderName()] = topic);
            foreach (var topic in other.Topics)
            {
                CourseTopic target = null;
                if (topicsByKey.ContainsKey(topic.GetSafeFolderName()))
                {
                    target = topicsByKey[topic.GetSafeFolderName()];
                }
                else
                {
                    target = AddTopic(topic.Name);
                }
                target.MergeFrom(topic);
            }
        }

        /// <summary>
        /// Tags and Checklist are kept. With the topic list empty, the stored index 0 reads back as
        /// -1.
        /// </summary>
        public void ResetTo(string folderPath)
        {
            FolderPath = folderPath;
            Topics.Clear();
            selectedIndex = 0;
        }

        /// <summary>
        /// Sums LectureCount over all topics; CountAllFiles and CountAllAttachments split the total
        /// into objective and non-objective lectures.
        /// </summary>
        public int CountAllItems()
        {
            int total = 0;
            foreach (var topic in Topics)
            {
                total += topic.LectureCount;
            }
            return total;
        }

        public int CountAllFiles()
        {
            int total = 0;
            foreach (var topic in Topics)
            {
                total += topic.CountObjectiveLectures();
            }
            return total;
        }

        public int CountAllAttachments()
        {
            int total = 0;
            foreach (var topic in Topics)
            {
                total += topic.CountNonObjectiveLectures();
            }
            return total;
        }

        /// <summary>
        /// Each tag is normalized through QuizHelpers.CollapseUpperText before the case-sensitive
        /// duplicate check, and the list is re-sorted after every call.
        /// </summary>
        public void AddTags(string[] tags)
        {
            foreach (string tag in tags)
            {
                string collapsedTag = QuizHelpers.CollapseUpperText(tag);
                if (!Tags.Contains(collapsedTag))
                {
                    Tags.Add(collapsedTag);
                }
            }
            Tags.Sort();
        }

        /// <summary>
        /// Updates the module's tag list first, then, in every lecture of every topic, swaps oldTag
        /// for newTag in its Attachments list; newTag is not normalized.
        /// </summary>
        public void RenameTag(string oldTag, string newTag)
        {
            Tags.Remove(oldTag);
            Tags.Add(newTag);
            Tags.Sort();
            ForEachTopic(topic => topic.ForEachLecture(item =>
            {
                if (item.Attachments.Contains(oldTag))
                {
                    item.Attachments.Remove(oldTag);
                    item.Attachments.Add(newTag);
                }
            }));
        }

        /// <summary>
        /// The union of distinct tags from every topic, with duplicates removed by exact string
        /// equality.
        /// </summary>
        public List<string> GetUsedTags()
        {
            List<string> tags = new List<string>();
            ForEachTopic(topic => tags.AddRange(topic.GetDistinctTags()));
            tags = tags.Distinct().ToList();
            return tags;
        }

        /// <summary>
        /// Tags declared on the module that no topic reports, compared with case sensitivity.
        /// </summary>
        public List<string> GetUnusedTags()
        {
            List<string> usedTags = GetUsedTags();
            List<string> unusedTags = new List<string>();
            foreach (string tag in Tags)
            {
                if (!usedTags.Contains(tag))
                {
                    unusedTags.Add(tag);
                }
            }
            return unusedTags;
        }

        /// <summary>
        /// Both overloads just pass their arguments to each topic: this one to ReplaceSubject, the
        /// scoped one to ReplaceSeason.
        /// </summary>
        public void SetEntry(bool flag, string oldValue, string newValue)
        {
            foreach (var topic in Topics)
            {
                topic.ReplaceSubject(flag, oldValue, newValue);
            }
        }

        public void SetEntry(bool flag, string scope, string oldValue, string newValue)
        {
            foreach (var topic in Topics)
            {
                topic.ReplaceSeason(flag, scope, oldValue, newValue);
            }
        }

        /// <summary>
        /// True as soon as a topic that is not visible has at least one objective lecture.
        /// </summary>
        public bool HasPendingItems()
        {
            foreach (var topic in Topics)
            {
                if (!topic.IsVisible && topic.CountObjectiveLectures() > 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Concatenates FindItems results in path order without removing duplicates.
        /// </summary>
        public List<LectureItem> FindItemsByPaths(List<string> paths, string kind = "")
        {
            List<LectureItem> items = new List<LectureItem>();
            foreach (string path in paths)
            {
                items.AddRange(FindItems(path, kind));
            }
            return items;
        }

        public List<LectureItem> FindItems(string path, string kind = "")
        {
            List<LectureItem> items = new List<LectureItem>();
            // Empty segments are dropped, so a doubled or leading separator does not create an
            // empty topic name.
            string[] parts = path.Split(new string[] { StringTable.CachedText261() }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0)
            {
                return items;
            }
            string topicName = parts[0];
            if (!ContainsName(topicName))
            {
                return items;
            }
            CourseTopic topic = FindTopic(topicName);
            // A path with only a topic name returns that topic's lectures whose kind matches,
            // ignoring case; an empty kind returns all of them.
            if (parts.Length == 1)
            {
                foreach (LectureItem item in topic.Lectures)
                {
                    if (string.IsNullOrEmpty(kind) || item.GetKind().Equals(kind, StringComparison.OrdinalIgnoreCase))
                    {
                        items.Add(item);
                    }
                }
                return items;
            }
            // The remaining segments are joined back with the same separator and resolved by the
            // topic.
            items.AddRange(topic.FindLectures(string.Join(StringTable.CachedText261(), parts.Skip(1)), kind));
            return items;
        }

        /// <summary>
        /// Needs at least a topic segment and one more segment; a bare topic name or an unknown
        /// topic returns null, and no kind filter is applied.
        /// </summary>
        public LectureItem FindItem(string path)
        {
            string[] parts = path.Split(new string[] { StringTable.CachedText261() }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length <= 1)
            {
                return null;
            }
            string topicName = parts[0];
            if (!ContainsName(topicName))
            {
                return null;
            }
            return FindTopic(topicName).FindLecture(string.Join(StringTable.CachedText261(), parts.Skip(1)), "");
        }
    }

}
