/*
 * Edits one content package in memory as three collections (a UserLibrary, a SystemLibrary and a
 * CourseModule) plus a free-form ExtraData map, and writes them back through the package's
 * settings. A session starts with empty collections on the package's data directory, and Restore
 * then loads each section from the settings file. Most commands that change content finish with
 * SaveState, which rebuilds the whole settings map from the current collections and hands it to
 * the package. Commands pick a collection by a kind string that GetChecklist or GetContainer
 * resolve, find items by name, and report through an OperationResult that carries a success flag,
 * a message and optional data.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using App.Search;
using App.Validation;
using Dialogs;
using Expressions;
using Localization;
using Newtonsoft.Json;

namespace Editor
{
    /// <summary>
    /// Kind strings are matched against the same StringTable keys (mie, mif, mig) that name the
    /// collections' sections in the settings map. One string therefore both selects a collection
    /// here and keys its section when Restore reads or SaveState writes.
    /// </summary>
    internal class ChecklistSession
    {
        /// <summary>
        /// The package whose data directory roots all three collections and whose settings map
        /// Restore reads and SaveState writes.
        /// </summary>
        public ContentPackage Settings { get; set; }

        /// <summary>
        /// Stored under the StringTable.mie() section. GetChecklist and GetContainer return it for
        /// that kind.
        /// </summary>
        public UserLibrary TestChecklist { get; set; }

        /// <summary>
        /// Stored under the StringTable.mif() section. GetChecklist and GetContainer return it for
        /// that kind.
        /// </summary>
        public SystemLibrary ContentChecklist { get; set; }

        /// <summary>
        /// Stored under the StringTable.mig() section. It is reached only through GetContainer and
        /// the topic-level commands, because GetChecklist returns null for that kind.
        /// </summary>
        public CourseModule MaterialChecklist { get; set; }

        /// <summary>
        /// Section stored under HiddenFieldsKey; it holds the topic list that GetTopicList reads
        /// and the current page key. Restore replaces the dictionary object itself, so a reference
        /// taken before Restore no longer follows the session.
        /// </summary>
        public Dictionary<string, object> ExtraData { get; set; } = new Dictionary<string, object>();

        /// <summary>
        /// Defaults to the same table entry that keys the test collection in the settings file.
        /// SaveState writes it into ExtraData, Restore reads it back, and Import copies it to the
        /// new package.
        /// </summary>
        public string ContentKey { get; set; } = StringTable.mie();

        /// <summary>
        /// Opens the package at path. The collections stay empty until Restore is called.
        /// </summary>
        public ChecklistSession(string path)
        {
            Settings = new ContentPackage(path);
            InitializeChecklists();
        }

        /// <summary>
        /// Wraps an existing package, as Import does for its target, and starts with empty
        /// collections.
        /// </summary>
        public ChecklistSession(ContentPackage package)
        {
            Settings = package;
            InitializeChecklists();
        }

        /// <summary>
        /// Creates fresh collections on the package's data directory, replacing any held before. It
        /// is called from both constructors and from nowhere else.
        /// </summary>
        private void InitializeChecklists()
        {
            TestChecklist = new UserLibrary(Settings.DataDirectory());
            ContentChecklist = new SystemLibrary(Settings.DataDirectory());
            MaterialChecklist = new CourseModule(Settings.DataDirectory());
        }

        /// <summary>
        /// Loads each section the settings file contains. A section that is absent leaves the
        /// matching collection as it was, so on a fresh session it stays empty. The call fails only
        /// when the file yields null or an empty map.
        /// </summary>
        public App.Search.OperationResult Restore()
        {
            Dictionary<string, Dictionary<string, object>> data = Settings.ReadSettingsFile();
            if (data == null || data.Count == 0)
            {
                // Reports failure without touching any collection, ExtraData or ContentKey.
                return new App.Search.OperationResult(false, StringTable.CachedText1778(), null);
            }

            if (data.ContainsKey(StringTable.mie()))
            {
                TestChecklist.LoadFromSettings(Settings.DataDirectory(), data[StringTable.mie()]);
            }

            if (data.ContainsKey(StringTable.mif()))
            {
                ContentChecklist.LoadFromSettings(Settings.DataDirectory(), data[StringTable.mif()]);
            }

            if (data.ContainsKey(StringTable.mig()))
            {
                MaterialChecklist.Deserialize(Settings.DataDirectory(), data[StringTable.mig()]);
            }

            // ExtraData is taken as stored. ContentKey changes only when that map carries the
            // current page key; otherwise it keeps its earlier value.
            if (data.ContainsKey(StringTable.HiddenFieldsKey()))
            {
                ExtraData = data[StringTable.HiddenFieldsKey()];
                if (ExtraData.ContainsKey(StringTable.CurrentPageKey()))
                {
                    ContentKey = ExtraData[StringTable.CurrentPageKey()].ToString();
                }
            }

            // Success is reported whichever sections were present, even if none of the three
            // collection keys matched.
            return new App.Search.OperationResult(true, StringTable.CachedText1779(), null);
        }

        /// <summary>
        /// True only when all three collections are null or empty. For example, libraries with 0
        /// items and a course module with 2 topics give false, and any library with items returns
        /// false at once without checking the course module.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                if (TestChecklist == null || TestChecklist.ItemCount() == 0)
                {
                    if (ContentChecklist == null || ContentChecklist.ItemCount() == 0)
                    {
                        return MaterialChecklist == null || MaterialChecklist.TopicCount() == 0;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Resets all three collections to the package's data directory. Unlike most mutators it
        /// does not call SaveState, so the stored settings stay as they were until a later save.
        /// </summary>
        public void ResetChecklists()
        {
            TestChecklist.ResetTo(Settings.DataDirectory());
            ContentChecklist.ResetTo(Settings.DataDirectory());
            MaterialChecklist.ResetTo(Settings.DataDirectory());
        }

        /// <summary>
        /// Rebuilds the complete settings map instead of patching it: one section per collection,
        /// ExtraData, and a statistics block. Both libraries run ResetAllItems before they are
        /// turned into maps. The course module is serialized with Serialize(false) and is not reset
        /// first.
        /// </summary>
        public void SaveState()
        {
            Dictionary<string, Dictionary<string, object>> data = new Dictionary<string, Dictionary<string, object>>();
            TestChecklist.ResetAllItems();
            data[StringTable.mie()] = TestChecklist.ToSettingsMap();
            ContentChecklist.ResetAllItems();
            data[StringTable.mif()] = ContentChecklist.ToSettingsMap();
            data[StringTable.mig()] = MaterialChecklist.Serialize(false);
            // ContentKey goes into ExtraData before ExtraData is stored, which is what lets
            // Restore read it back.
            ExtraData[StringTable.CurrentPageKey()] = ContentKey;
            data[StringTable.HiddenFieldsKey()] = ExtraData;

            // The statistics use weights, not item counts. With a test weight of 12 and a content
            // weight of 8, the summary stores 12, 8 and a total of 20, next to the content name
            // and identity.
            Dictionary<string, object> summary = new Dictionary<string, object>();
            int testWeight = TestChecklist.TotalWeight();
            int contentWeight = ContentChecklist.TotalWeight();
            summary[StringTable.ContentNameKey()] = Settings.DeploySettings.ContentName;
            summary[StringTable.TeacherTestCountKey()] = testWeight;
            summary[StringTable.StudentTestCountKey()] = contentWeight;
            summary[StringTable.TotalTestCountKey()] = testWeight + contentWeight;
            summary[StringTable.ContentIdentityKey()] = Settings.ContentIdentity();
            data[StringTable.StatisticsKey()] = summary;
            // The whole map, including sections nothing changed, is passed to the package in one
            // call.
            Settings.ApplyObjectSettings(data);
        }

        /// <summary>
        /// Merges another session's topics and collections into this one. It does not call
        /// SaveState, so the caller decides when the result is persisted.
        /// </summary>
        public App.Search.OperationResult MergeFrom(ChecklistSession other)
        {
            // The directory paths are compared as exact strings, and merging a package into itself
            // is refused before anything changes.
            if (other.Settings.DirectoryPath().Equals(Settings.DirectoryPath()))
            {
                return new App.Search.OperationResult(false, StringTable.CachedText1714(), null);
            }

            // Topics from the other session's ExtraData are merged first, then each collection
            // with its counterpart.
            AddTopics(other.GetTopicList());
            TestChecklist.MergeFrom(other.TestChecklist);
            ContentChecklist.MergeFrom(other.ContentChecklist);
            MaterialChecklist.MergeFrom(other.MaterialChecklist);
            return new App.Search.OperationResult(true, StringTable.CachedText1781(), null);
        }

        /// <summary>
        /// Returns a new empty list when ExtraData has no topic entry, so callers can add to the
        /// result without a null check.
        /// </summary>
        public List<string> GetTopicList()
        {
            List<string> topics = new List<string>();
            if (ExtraData.ContainsKey(StringTable.CachedText1782()))
            {
                topics = JsonHelper.GetList<string>(ExtraData, StringTable.CachedText1782());
            }

            return topics;
        }

        /// <summary>
        /// Unions the stored topics with newTopics and drops duplicates. For example, stored [a, b]
        /// plus [b, c] leaves three entries.
        /// </summary>
        private void AddTopics(List<string> newTopics)
        {
            List<string> topics = GetTopicList();
            topics.AddRange(newTopics);
            topics = topics.Distinct().ToList();
            // When both lists are empty nothing is written, so ExtraData never gains an empty
            // topic entry from this method.
            if (topics.Count > 0)
            {
                ExtraData[StringTable.CachedText1782()] = topics;
            }
        }

        /// <summary>
        /// Counts inspection messages per key across all three collections. Test and content cards
        /// are keyed by a prefix, the notebook name, a separator and the document name. Course
        /// lectures are keyed by a prefix and the topic name, so every lecture of one topic adds
        /// into a single count. Keys without messages never appear, so an empty result means
        /// nothing was flagged.
        /// </summary>
        public Dictionary<string, int> CountMatches(Content.InspectionChecklist checklist, string excludePattern = "")
        {
            Regex exclude = null;
            // A null or empty pattern turns exclusion off; otherwise matching ignores case.
            if (!string.IsNullOrEmpty(excludePattern))
            {
                exclude = new Regex(excludePattern, RegexOptions.IgnoreCase);
            }

            Dictionary<string, int> counts = new Dictionary<string, int>();
            // Creates the key on first use and adds each flagged item's message count. For
            // example, two cards that share a key with 2 and 3 messages give 5.
            Action<QuestionIssues, string> record = (issues, key) =>
            {
                if (!issues.HasMessages())
                {
                    return;
                }

                if (!counts.ContainsKey(key))
                {
                    counts[key] = 0;
                }

                counts[key] += issues.Messages.Count;
            };

            // The shared checklist's CompletionChecklist is set to each notebook's workspace
            // checklist before that notebook's cards are inspected, so QuestionIssues sees the
            // matching checklist. After the call it still holds the value from the last notebook
            // visited.
            TestChecklist.ForEachItem(notebook =>
            {
                checklist.CompletionChecklist = notebook.Workspace.Checklist();
                notebook.ForEachCard(question =>
                {
                    string key = StringTable.CachedText2358() + notebook.GetName() + StringTable.CachedText939() + question.GetDocument().Name();
                    // The exclude pattern is tested only against test-collection keys; the content
                    // and course loops do not consult it.
                    if (exclude != null && exclude.IsMatch(key))
                    {
                        return;
                    }

                    QuestionIssues issues = new QuestionIssues(question, checklist);
                    record(issues, key);
                });
            });
            // Content cards go through the same per-notebook checklist step, with a different key
            // prefix.
            ContentChecklist.ForEachItem(notebook =>
            {
                checklist.CompletionChecklist = notebook.Workspace.Checklist();
                notebook.ForEachCard(question =>
                {
                    QuestionIssues issues = new QuestionIssues(question, checklist);
                    string key = StringTable.CachedText2359() + notebook.GetName() + StringTable.CachedText939() + question.GetDocument().Name();
                    record(issues, key);
                });
            });
            // Course lectures are inspected against a whole collection rather than the shared
            // checklist.
            MaterialChecklist.ForEachTopic(topic =>
            {
                topic.ForEachLecture(lecture =>
                {
                    // A lecture is checked against TestChecklist unless it is a test whose
                    // IsObjective is false; then ContentChecklist is used.
                    ContentFolder folder = TestChecklist;
                    if (lecture.IsTest() && !lecture.GetTest().IsObjective)
                    {
                        folder = ContentChecklist;
                    }

                    QuestionIssues issues = new QuestionIssues(lecture, folder);
                    string key = string.Concat(StringTable.CachedText2360(), topic.Name);
                    record(issues, key);
                });
            });
            return counts;
        }

        /// <summary>
        /// Walks the collections the same way as CountMatches but gathers the message texts instead
        /// of counting them. Test cards are keyed by their full path, so the exclude pattern runs
        /// against that path. Content and course keys are built as in CountMatches, and the
        /// messages of one course topic are appended under a single key.
        /// </summary>
        public Dictionary<string, List<string>> CollectMatches(Content.InspectionChecklist checklist, string excludePattern = "")
        {
            Regex exclude = null;
            if (!string.IsNullOrEmpty(excludePattern))
            {
                exclude = new Regex(excludePattern, RegexOptions.IgnoreCase);
            }

            Dictionary<string, List<string>> results = new Dictionary<string, List<string>>();
            // Appends each flagged item's messages to its key's list, creating the list on first
            // use.
            Action<QuestionIssues, string> record = (issues, key) =>
            {
                if (!issues.HasMessages())
                {
                    return;
                }

                if (!results.ContainsKey(key))
                {
                    results[key] = new List<string>();
                }

                results[key].AddRange(issues.Messages);
            };

            // Sets the shared checklist per notebook before inspecting its cards, exactly as
            // CountMatches does.
            TestChecklist.ForEachItem(notebook =>
            {
                checklist.CompletionChecklist = notebook.Workspace.Checklist();
                notebook.ForEachCard(question =>
                {
                    string key = question.GetFullPath();
                    if (exclude != null && exclude.IsMatch(key))
                    {
                        return;
                    }

                    QuestionIssues issues = new QuestionIssues(question, checklist);
                    record(issues, key);
                });
            });
            ContentChecklist.ForEachItem(notebook =>
            {
                checklist.CompletionChecklist = notebook.Workspace.Checklist();
                notebook.ForEachCard(question =>
                {
                    QuestionIssues issues = new QuestionIssues(question, checklist);
                    string key = StringTable.CachedText2359() + notebook.GetName() + StringTable.CachedText939() + question.GetDocument().Name();
                    record(issues, key);
                });
            });
            // Lectures use the same objective-test rule as CountMatches to choose the collection
            // they are checked against.
            MaterialChecklist.ForEachTopic(topic =>
            {
                topic.ForEachLecture(lecture =>
                {
                    ContentFolder folder = TestChecklist;
                    if (lecture.IsTest() && !lecture.GetTest().IsObjective)
                    {
                        folder = ContentChecklist;
                    }

                    QuestionIssues issues = new QuestionIssues(lecture, folder);
                    string key = string.Concat(StringTable.CachedText2360(), topic.Name);
                    record(issues, key);
                });
            });
            return results;
        }

        /// <summary>
        /// Inspects all content with a default InspectionChecklist and the exclusion pattern from
        /// CachedText54, and refuses to write while any key has messages unless ignoreIssues is
        /// set. The three option flags go to the writer's constructor and flatten goes to
        /// Flattened.
        /// </summary>
        public App.Search.OperationResult Export(bool firstOption, bool secondOption, bool thirdOption, bool ignoreIssues, bool flatten)
        {
            Dictionary<string, int> issues = CountMatches(new Content.InspectionChecklist(), StringTable.CachedText54());
            // With ignoreIssues set, the check is skipped but the counts are still kept for the
            // result.
            if (!ignoreIssues && issues.Count > 0)
            {
                // The failure result carries the counts map itself as its data.
                return new App.Search.OperationResult(false, StringTable.CachedText1783(), issues);
            }

            // The writer receives all three collections in one WritePackage call, after the issue
            // check has passed.
            QuizPackageWriter writer = new QuizPackageWriter(Settings, firstOption, secondOption, thirdOption);
            writer.Flattened(flatten);
            writer.WritePackage(TestChecklist, ContentChecklist, MaterialChecklist);
            // On success the issue counts, possibly empty, are returned under one key, so the
            // caller can still see what was ignored.
            Dictionary<string, object> result = new Dictionary<string, object>();
            result[StringTable.CachedText1784()] = issues;
            return new App.Search.OperationResult(true, StringTable.CachedText1785(), result);
        }

        /// <summary>
        /// Copies selected items of this session into the package at targetPath. Each selection key
        /// is trimmed and compared, ignoring case, with the three section keys. Every listed name
        /// must exist here, and the first missing name or unknown key ends the import. The target
        /// session's settings are written only by SaveState at the end, so an early return leaves
        /// them without this import's data.
        /// </summary>
        public App.Search.OperationResult Import(Dictionary<string, List<string>> selection, string targetPath)
        {
            ContentPackage target = ContentPackage.OpenOrCreate(targetPath);
            ChecklistSession session = new ChecklistSession(target);
            // OpenOrCreate has already run when the exact path comparison refuses an import into
            // the session's own package.
            if (target.DirectoryPath().Equals(Settings.DirectoryPath()))
            {
                return new App.Search.OperationResult(false, StringTable.CachedText1786(), null);
            }

            try
            {
                foreach (string key in selection.Keys)
                {
                    List<string> names = selection[key];
                    // Names are validated for a key before that key's collection is extracted, so
                    // a bad name never produces a partial extract for that key.
                    if (key.Trim().Equals(StringTable.mie(), StringComparison.OrdinalIgnoreCase))
                    {
                        foreach (string name in names)
                        {
                            if (!TestChecklist.ContainsName(name))
                            {
                                return new App.Search.OperationResult(false, string.Concat(name, StringTable.CachedText1787(), key, StringTable.CachedText1788()), null);
                            }
                        }

                        // Collections whose key is missing from the selection stay as the empty
                        // ones the target session's constructor created.
                        session.TestChecklist = ExtractChecklist(target.DataDirectory(), names, true) as UserLibrary;
                    }
                    else if (key.Trim().Equals(StringTable.mif(), StringComparison.OrdinalIgnoreCase))
                    {
                        foreach (string name in names)
                        {
                            if (!ContentChecklist.ContainsName(name))
                            {
                                return new App.Search.OperationResult(false, string.Concat(name, StringTable.CachedText1787(), key, StringTable.CachedText1788()), null);
                            }
                        }

                        session.ContentChecklist = ExtractChecklist(target.DataDirectory(), names, false) as SystemLibrary;
                    }
                    else if (key.Trim().Equals(StringTable.mig(), StringComparison.OrdinalIgnoreCase))
                    {
                        foreach (string name in names)
                        {
                            if (!MaterialChecklist.ContainsName(name))
                            {
                                return new App.Search.OperationResult(false, string.Concat(name, StringTable.CachedText1787(), key, StringTable.CachedText1788()), null);
                            }
                        }

                        // The course section is extracted by topic through ExtractMaterialSubset
                        // rather than ExtractChecklist.
                        session.MaterialChecklist = ExtractMaterialSubset(target.DataDirectory(), names);
                    }
                    else
                    {
                        // An unrecognised key fails, and the names listed under it are serialized
                        // into the message.
                        return new App.Search.OperationResult(false, string.Concat(key, StringTable.CachedText1789(), JsonConvert.SerializeObject(names)), null);
                    }
                }

                // The target inherits this session's ContentKey and topic list. This package's
                // current settings are applied first, and SaveState then writes the target's own
                // collections, ExtraData and statistics.
                session.ContentKey = ContentKey;
                session.AddTopics(GetTopicList());
                session.Settings.ApplyObjectSettings(Settings.CurrentSettings());
                session.SaveState();
                return new App.Search.OperationResult(true, StringTable.CachedText1790(), null);
            }
            catch (Exception ex)
            {
                // Any exception during extraction or saving becomes a failure whose message
                // includes the exception text.
                return new App.Search.OperationResult(false, string.Concat(StringTable.CachedText1791(), ex.Message), null);
            }
        }

        /// <summary>
        /// Builds a library of the same kind as the source (a UserLibrary when isTest, a
        /// SystemLibrary otherwise) rooted at directory. An item is added for every name even if
        /// the source lacks it, and only found items are filled by ReplaceWith. Import calls this
        /// only after checking that every name exists.
        /// </summary>
        public ContentFolder ExtractChecklist(string directory, List<string> names, bool isTest)
        {
            ContentFolder source;
            if (!isTest)
            {
                source = ContentChecklist;
            }
            else
            {
                source = TestChecklist;
            }

            ContentFolder extracted = null;
            if (isTest)
            {
                extracted = new UserLibrary(directory);
            }

            if (!isTest)
            {
                extracted = new SystemLibrary(directory);
            }

            // The new library gets its own TestCompletionChecklist built from the source's
            // checklist.
            extracted.SetChecklist(new Content.TestCompletionChecklist(source.Checklist()));
            foreach (string name in names)
            {
                Notebook copy = extracted.AddItem(name);
                Notebook original = source.FindItem(name);
                if (original != null)
                {
                    copy.ReplaceWith(original);
                }
            }

            // Items are reset the same way SaveState resets them before serialization.
            extracted.ResetAllItems();
            return extracted;
        }

        /// <summary>
        /// Course counterpart of ExtractChecklist. It copies the completion checklist and all tags,
        /// then adds one topic per name and merges the source topic into it when one is found.
        /// </summary>
        public CourseModule ExtractMaterialSubset(string directory, List<string> names)
        {
            CourseModule subset = new CourseModule(directory);
            subset.Checklist = new Content.MaterialCompletionChecklist(MaterialChecklist.Checklist);
            subset.AddTags(MaterialChecklist.Tags.ToArray());
            foreach (string name in names)
            {
                CourseTopic copy = subset.AddTopic(name);
                CourseTopic original = MaterialChecklist.FindTopic(name);
                if (original != null)
                {
                    copy.MergeFrom(original);
                }
            }

            return subset;
        }

        /// <summary>
        /// Lists item names for each non-empty collection. The libraries add their total weight,
        /// and the course module adds CountAllItems under a separate key. Empty collections are
        /// left out, and with all three empty the call fails. Only MaterialChecklist is
        /// null-checked here.
        /// </summary>
        public App.Search.OperationResult CollectContents()
        {
            Dictionary<string, object> contents = new Dictionary<string, object>();
            if (TestChecklist.ItemCount() > 0)
            {
                contents[StringTable.mie()] = new Dictionary<string, object>
                {
                    { StringTable.CachedText822(), TestChecklist.GetItemNames() },
                    { StringTable.CachedText1002(), TestChecklist.TotalWeight() }
                };
            }

            if (ContentChecklist.ItemCount() > 0)
            {
                contents[StringTable.mif()] = new Dictionary<string, object>
                {
                    { StringTable.CachedText822(), ContentChecklist.GetItemNames() },
                    { StringTable.CachedText1002(), ContentChecklist.TotalWeight() }
                };
            }

            if (MaterialChecklist != null && MaterialChecklist.TopicCount() > 0)
            {
                contents[StringTable.mig()] = new Dictionary<string, object>
                {
                    { StringTable.CachedText822(), MaterialChecklist.GetItemNames() },
                    { StringTable.CachedText1022(), MaterialChecklist.CountAllItems() }
                };
            }

            // No section was added, so there is nothing to report.
            if (contents.Count == 0)
            {
                return new App.Search.OperationResult(false, StringTable.CachedText1792(), null);
            }

            return new App.Search.OperationResult(true, StringTable.CachedText1793(), contents);
        }

        /// <summary>
        /// Resolves only the two library kinds. The course kind and any other string give null, so
        /// commands built on this method report that kind as unknown. Matching ignores case but not
        /// surrounding spaces, and a null kind throws on Equals.
        /// </summary>
        public ContentFolder GetChecklist(string kind)
        {
            if (kind.Equals(StringTable.mie(), StringComparison.OrdinalIgnoreCase))
            {
                return TestChecklist;
            }

            if (kind.Equals(StringTable.mif(), StringComparison.OrdinalIgnoreCase))
            {
                return ContentChecklist;
            }

            return null;
        }

        /// <summary>
        /// Like GetChecklist but also resolves the course kind. It returns the shared Course type
        /// so that name-level commands work on all three collections.
        /// </summary>
        public Course GetContainer(string kind)
        {
            if (kind.Equals(StringTable.mie(), StringComparison.OrdinalIgnoreCase))
            {
                return TestChecklist;
            }

            if (kind.Equals(StringTable.mif(), StringComparison.OrdinalIgnoreCase))
            {
                return ContentChecklist;
            }

            if (kind.Equals(StringTable.mig(), StringComparison.OrdinalIgnoreCase))
            {
                return MaterialChecklist;
            }

            return null;
        }

        /// <summary>
        /// Passes enabled to SortItems on a library, and also to each notebook's SortCategories
        /// when applyToItems is set. For the course kind it passes enabled to SortTopics instead.
        /// Any other kind fails without saving.
        /// </summary>
        public App.Search.OperationResult SetEnabled(string kind, bool enabled = true, bool applyToItems = false)
        {
            ContentFolder folder = GetChecklist(kind);
            if (folder != null)
            {
                folder.SortItems(enabled);
                if (applyToItems)
                {
                    foreach (Notebook notebook in folder.Items)
                    {
                        notebook.SortCategories(enabled);
                    }
                }

                SaveState();
                return new App.Search.OperationResult(true, StringTable.CachedText1794() + kind + StringTable.CachedText1795(), null);
            }

            // Reached only when GetChecklist returned null, which includes the course kind.
            if (kind.Equals(StringTable.mig(), StringComparison.OrdinalIgnoreCase))
            {
                MaterialChecklist.SortTopics(enabled);
                SaveState();
                return new App.Search.OperationResult(true, StringTable.CachedText1794() + kind + StringTable.CachedText1795(), null);
            }

            return new App.Search.OperationResult(false, kind + StringTable.CachedText1796(), null);
        }

        /// <summary>
        /// Names that are not found are skipped without error, and SaveState runs even when none
        /// matched.
        /// </summary>
        public App.Search.OperationResult ApplyToItems(string kind, List<string> names)
        {
            Course container = GetContainer(kind);
            if (container != null)
            {
                foreach (string name in names)
                {
                    IAppGateway entry = container.FindEntry(name);
                    if (entry != null)
                    {
                        entry.ResetState();
                    }
                }

                SaveState();
                return new App.Search.OperationResult(true, StringTable.CachedText1797(), null);
            }

            return new App.Search.OperationResult(false, string.Concat(kind, StringTable.CachedText1796()), null);
        }

        /// <summary>
        /// Same lookup-and-skip pattern as ApplyToItems, applying values to each entry that is
        /// found, then saving.
        /// </summary>
        public App.Search.OperationResult ApplyMetadata(string kind, List<string> names, Dictionary<string, object> values)
        {
            Course container = GetContainer(kind);
            if (container != null)
            {
                foreach (string name in names)
                {
                    IAppGateway entry = container.FindEntry(name);
                    if (entry != null)
                    {
                        entry.ApplySettings(values);
                    }
                }

                SaveState();
                return new App.Search.OperationResult(true, StringTable.CachedText1798(), null);
            }

            return new App.Search.OperationResult(false, string.Concat(kind, StringTable.CachedText1796()), null);
        }

        /// <summary>
        /// Rejects a name that ContainsName already reports; the add and the save run only after
        /// that check.
        /// </summary>
        public App.Search.OperationResult AddItem(string kind, string name)
        {
            Course container = GetContainer(kind);
            if (container != null)
            {
                if (container.ContainsName(name))
                {
                    return new App.Search.OperationResult(false, string.Concat(name, StringTable.CachedText1799()), null);
                }

                container.AddNamedItem(name);
                SaveState();
                return new App.Search.OperationResult(true, string.Concat(name, StringTable.CachedText1800()), null);
            }

            return new App.Search.OperationResult(false, string.Concat(kind, StringTable.CachedText1801()), null);
        }

        /// <summary>
        /// The name must exist, so FindEntry returns an entry before ResetState is called on it and
        /// the package is saved.
        /// </summary>
        public App.Search.OperationResult RemoveItem(string kind, string name)
        {
            Course container = GetContainer(kind);
            if (container != null)
            {
                if (!container.ContainsName(name))
                {
                    return new App.Search.OperationResult(false, string.Concat(name, StringTable.CachedText1802()), null);
                }

                container.FindEntry(name).ResetState();
                SaveState();
                return new App.Search.OperationResult(true, string.Concat(name, StringTable.CachedText1803()), null);
            }

            return new App.Search.OperationResult(false, string.Concat(kind, StringTable.CachedText1801()), null);
        }

        /// <summary>
        /// Both checks must pass before the rename: the old name must exist and the new name must
        /// be free.
        /// </summary>
        public App.Search.OperationResult LinkItems(string kind, string name, string newName)
        {
            Course container = GetContainer(kind);
            if (container != null)
            {
                if (!container.ContainsName(name))
                {
                    return new App.Search.OperationResult(false, string.Concat(name, StringTable.CachedText1802()), null);
                }

                if (container.ContainsName(newName))
                {
                    return new App.Search.OperationResult(false, string.Concat(newName, StringTable.CachedText1799()), null);
                }

                container.FindEntry(name).Rename(newName);
                SaveState();
                return new App.Search.OperationResult(true, string.Concat(name, StringTable.CachedText1804(), newName), null);
            }

            return new App.Search.OperationResult(false, string.Concat(kind, StringTable.CachedText1801()), null);
        }

        /// <summary>
        /// Requires name to exist and target to be free. An entry named target is added first, then
        /// the existing entry's CopyFrom is called with it, and the package is saved.
        /// </summary>
        public App.Search.OperationResult MoveItem(string kind, string name, string target)
        {
            Course container = GetContainer(kind);
            if (container != null)
            {
                if (!container.ContainsName(name))
                {
                    return new App.Search.OperationResult(false, string.Concat(name, StringTable.CachedText1802()), null);
                }

                if (container.ContainsName(target))
                {
                    return new App.Search.OperationResult(false, string.Concat(target, StringTable.CachedText1799()), null);
                }

                IAppGateway created = container.AddNamedItem(target);
                container.FindEntry(name).CopyFrom(created);
                SaveState();
                return new App.Search.OperationResult(true, string.Concat(name, StringTable.CachedText1805(), target), null);
            }

            return new App.Search.OperationResult(false, string.Concat(kind, StringTable.CachedText1806()), null);
        }

        /// <summary>
        /// Read-only; no save. Returns the entry's ToSummary map as the result data.
        /// </summary>
        public App.Search.OperationResult ReadItem(string kind, string name, string scope = "")
        {
            Course container = GetContainer(kind);
            if (container != null)
            {
                if (!container.ContainsName(name))
                {
                    return new App.Search.OperationResult(false, string.Concat(name, StringTable.CachedText1802()), null);
                }

                IAppGateway entry = container.FindEntry(name);
                // A non-empty scope narrows a notebook entry through ResolveScope, and scope is
                // ignored for course-module entries. The cast assumes every entry that is not a
                // course module is a Notebook.
                if (!entry.IsCourseModule() && !string.IsNullOrEmpty(scope))
                {
                    entry = (entry as Notebook).ResolveScope(scope);
                }

                Dictionary<string, object> info = entry.ToSummary();
                return new App.Search.OperationResult(true, string.Concat(name, StringTable.CachedText1807()), info);
            }

            return new App.Search.OperationResult(false, string.Concat(kind, StringTable.CachedText1801()), null);
        }

        /// <summary>
        /// The result data is the entry's IsLocked value, not its content; nothing is saved.
        /// </summary>
        public App.Search.OperationResult GetItemValue(string kind, string name)
        {
            Course container = GetContainer(kind);
            if (container != null)
            {
                if (!container.ContainsName(name))
                {
                    return new App.Search.OperationResult(false, string.Concat(name, StringTable.CachedText1802()), null);
                }

                IAppGateway entry = container.FindEntry(name);
                return new App.Search.OperationResult(true, string.Concat(name, StringTable.CachedText1808()), entry.IsLocked());
            }

            return new App.Search.OperationResult(false, string.Concat(kind, StringTable.CachedText1801()), null);
        }

        /// <summary>
        /// Applies the values, saves, and returns IsLocked as read after the change.
        /// </summary>
        public App.Search.OperationResult SetItemData(string kind, string name, Dictionary<string, object> values)
        {
            Course container = GetContainer(kind);
            if (container != null)
            {
                if (!container.ContainsName(name))
                {
                    return new App.Search.OperationResult(false, string.Concat(name, StringTable.CachedText1802()), null);
                }

                IAppGateway entry = container.FindEntry(name);
                entry.ApplySettings(values);
                SaveState();
                return new App.Search.OperationResult(true, string.Concat(name, StringTable.CachedText1809()), entry.IsLocked());
            }

            return new App.Search.OperationResult(false, string.Concat(kind, StringTable.CachedText1801()), null);
        }

        /// <summary>
        /// Passes flag to SortCategories on one notebook and saves. The message picks one of two
        /// texts according to flag.
        /// </summary>
        public App.Search.OperationResult SetItemFlag(string kind, string name, bool flag)
        {
            ContentFolder folder = GetChecklist(kind);
            if (folder != null)
            {
                if (!folder.ContainsName(name))
                {
                    return new App.Search.OperationResult(false, name + StringTable.CachedText1802(), null);
                }

                folder.FindItem(name).SortCategories(flag);
                SaveState();
                string state = flag ? StringTable.CachedText1811() : StringTable.CachedText1810();
                return new App.Search.OperationResult(true, StringTable.CachedText1812() + name + StringTable.CachedText1813() + state + StringTable.CachedText1814(), null);
            }

            return new App.Search.OperationResult(false, kind + StringTable.CachedText1801(), null);
        }

        /// <summary>
        /// Searches the scoped notebook with GetCardsMatching in the given mode and returns the
        /// full paths of the hits. Zero hits is reported as a failure. Nothing is modified, so
        /// there is no save.
        /// </summary>
        public App.Search.OperationResult SearchItems(string kind, string name, string query, string mode = "normal", string scope = "")
        {
            ContentFolder folder = GetChecklist(kind);
            if (folder != null)
            {
                if (!folder.ContainsName(name))
                {
                    return new App.Search.OperationResult(false, name + StringTable.CachedText1802(), null);
                }

                // An empty scope is passed to ResolveScope as it is; this method does not skip the
                // call.
                Notebook notebook = folder.FindItem(name).ResolveScope(scope);
                List<string> paths = new List<string>();
                foreach (QuizQuestion question in notebook.GetCardsMatching(query, mode))
                {
                    paths.Add(question.GetFullPath());
                }

                if (paths.Count == 0)
                {
                    return new App.Search.OperationResult(false, StringTable.CachedText1815(), null);
                }

                return new App.Search.OperationResult(true, string.Format(StringTable.CachedText1816(), paths.Count), paths);
            }

            return new App.Search.OperationResult(false, kind + StringTable.CachedText1801(), null);
        }

        /// <summary>
        /// Clusters all cards of the scoped notebook with threshold and returns the cluster report.
        /// An empty report is a failure whose message includes the threshold. Read-only.
        /// </summary>
        public App.Search.OperationResult PageItems(string kind, string name, double threshold, string scope = "")
        {
            ContentFolder folder = GetChecklist(kind);
            if (folder != null)
            {
                if (!folder.ContainsName(name))
                {
                    return new App.Search.OperationResult(false, name + StringTable.CachedText1802(), null);
                }

                CardClusterer clusterer = new CardClusterer(folder.FindItem(name).ResolveScope(scope).GetAllCards());
                List<Dictionary<string, object>> clusters = CardClusterer.BuildClusterReport(clusterer.FindClusters(threshold));
                if (clusters.Count == 0)
                {
                    return new App.Search.OperationResult(false, string.Format(StringTable.CachedText1817(), threshold), null);
                }

                return new App.Search.OperationResult(true, string.Format(StringTable.CachedText1818(), clusters.Count), clusters);
            }

            return new App.Search.OperationResult(false, kind + StringTable.CachedText1819(), null);
        }

        public App.Search.OperationResult GetItemSummary(string kind, string name)
        {
            Course container = GetContainer(kind);
            if (container != null)
            {
                if (!container.ContainsName(name))
                {
                    return new App.Search.OperationResult(false, string.Concat(name, StringTable.CachedText1802()), null);
                }

                IAppGateway entry = container.FindEntry(name);
                return new App.Search.OperationResult(true, string.Concat(name, StringTable.CachedText1820()), entry.GetFullPath());
            }

            return new App.Search.OperationResult(false, string.Concat(kind, StringTable.CachedText1819()), null);
        }

        /// <summary>
        /// Maps each card's full path to its absolute media paths. Cards that share a full path
        /// collapse into one entry, the last one written.
        /// </summary>
        public App.Search.OperationResult ListItems(string kind, string name, string scope = "")
        {
            ContentFolder folder = GetChecklist(kind);
            if (folder != null)
            {
                if (!folder.ContainsName(name))
                {
                    return new App.Search.OperationResult(false, name + StringTable.CachedText1802(), null);
                }

                List<QuizQuestion> questions = folder.FindItem(name).ResolveScope(scope).GetAllCardsFlattened();
                Dictionary<string, List<string>> media = new Dictionary<string, List<string>>();
                foreach (QuizQuestion question in questions)
                {
                    media[question.GetFullPath()] = question.GetAbsoluteMediaPaths(true);
                }

                // A scope with no cards yields an empty map and a failure.
                if (media.Count == 0)
                {
                    return new App.Search.OperationResult(false, StringTable.CachedText1821(), null);
                }

                return new App.Search.OperationResult(true, StringTable.CachedText1822(), media);
            }

            return new App.Search.OperationResult(false, kind + StringTable.CachedText1819(), null);
        }

        /// <summary>
        /// Applies one of three field edits, chosen by a case-insensitive match on field, to every
        /// card of the scoped notebook. A field that matches none changes no card, yet SaveState
        /// still runs and success is returned.
        /// </summary>
        public App.Search.OperationResult UpdateItemField(string kind, string name, string field, string value, string scope = "")
        {
            ContentFolder folder = GetChecklist(kind);
            if (folder != null)
            {
                if (!folder.ContainsName(name))
                {
                    return new App.Search.OperationResult(false, name + StringTable.CachedText1802(), null);
                }

                Notebook notebook = folder.FindItem(name);
                // notebook is rebound to the scope. The topic tag below is therefore added to that
                // scoped notebook, and the reported count is the scope's total cards, not the
                // number of cards changed.
                notebook = notebook.ResolveScope(scope);
                notebook.ForEachCard(question =>
                {
                    if (field.Equals(StringTable.CachedText1135(), StringComparison.OrdinalIgnoreCase))
                    {
                        question.Mark = value;
                        return;
                    }

                    if (field.Equals(StringTable.CachedText942(), StringComparison.OrdinalIgnoreCase))
                    {
                        // The value is normalised once per card with CollapseUpperText and used as
                        // both the tag and the card's topic, so the two stay identical.
                        string topic = QuizHelpers.CollapseUpperText(value);
                        notebook.AddTags(new string[] { topic });
                        question.Topic = topic;
                        return;
                    }

                    if (field.Equals(StringTable.CachedText2518(), StringComparison.OrdinalIgnoreCase))
                    {
                        // Prepends value and a separator to the current text; running the command
                        // twice prepends twice.
                        question.Question = value + StringTable.CachedText148() + question.Question;
                    }
                });
                SaveState();
                return new App.Search.OperationResult(true, string.Format(StringTable.CachedText1823(), value, notebook.GetTotalCardCount(), field), null);
            }

            return new App.Search.OperationResult(false, kind + StringTable.CachedText1819(), null);
        }

        /// <summary>
        /// Adds the tags to the named notebook and saves. The message count is the size of the list
        /// passed in, including tags the notebook already had.
        /// </summary>
        public App.Search.OperationResult SetTopics(string kind, string name, List<string> tags)
        {
            ContentFolder folder = GetChecklist(kind);
            if (folder != null)
            {
                if (!folder.ContainsName(name))
                {
                    return new App.Search.OperationResult(false, name + StringTable.CachedText1802(), null);
                }

                folder.FindItem(name).AddTags(tags.ToArray());
                SaveState();
                return new App.Search.OperationResult(true, string.Format(StringTable.CachedText1824(), tags.Count), null);
            }

            return new App.Search.OperationResult(false, kind + StringTable.CachedText1819(), null);
        }

        /// <summary>
        /// Renames the given tags to target twice, once as given and once after CollapseUpperText,
        /// so tags stored in either form are moved to target before the save.
        /// </summary>
        public App.Search.OperationResult AssignTopics(string kind, string name, List<string> tags, string target)
        {
            ContentFolder folder = GetChecklist(kind);
            if (folder != null)
            {
                if (!folder.ContainsName(name))
                {
                    return new App.Search.OperationResult(false, name + StringTable.CachedText1802(), null);
                }

                Notebook notebook = folder.FindItem(name);
                notebook.RenameTags(tags, target);
                notebook.RenameTags(tags.Select(tag => QuizHelpers.CollapseUpperText(tag)).ToList(), target);
                SaveState();
                string joined = string.Join(StringTable.CachedText367(), tags);
                return new App.Search.OperationResult(true, StringTable.CachedText1825() + joined + StringTable.CachedText1826() + target + StringTable.CachedText1827(), null);
            }

            return new App.Search.OperationResult(false, kind + StringTable.CachedText1819(), null);
        }

        /// <summary>
        /// With all set, lists GetAllTags(false); otherwise the notebook's own tags. An empty list
        /// is a failure that names the notebook, and nothing is saved.
        /// </summary>
        public App.Search.OperationResult ListEntries(string kind, string name, bool all = false)
        {
            ContentFolder folder = GetChecklist(kind);
            if (folder != null)
            {
                if (!folder.ContainsName(name))
                {
                    return new App.Search.OperationResult(false, name + StringTable.CachedText1802(), null);
                }

                Notebook notebook = folder.FindItem(name);
                List<string> tags = all ? notebook.GetAllTags(false) : notebook.GetTags();
                if (tags.Count == 0)
                {
                    return new App.Search.OperationResult(false, StringTable.CachedText1828() + name, null);
                }

                if (all)
                {
                    return new App.Search.OperationResult(true, string.Format(StringTable.CachedText1829(), tags.Count, name), tags);
                }

                return new App.Search.OperationResult(true, string.Format(StringTable.CachedText1830(), tags.Count, name), tags);
            }

            return new App.Search.OperationResult(false, kind + StringTable.CachedText1819(), null);
        }

        /// <summary>
        /// Runs up to three steps in order: remove unused tags, clear all tags, remove a given
        /// list. The unused tags are worked out before any removal. Each count in the message is a
        /// list size taken before its step and is appended to the text built so far.
        /// </summary>
        public App.Search.OperationResult CleanTags(string kind, string name, List<string> tags = null, bool clearAll = false, bool removeUnused = false)
        {
            ContentFolder folder = GetChecklist(kind);
            if (folder != null)
            {
                if (!folder.ContainsName(name))
                {
                    return new App.Search.OperationResult(false, name + StringTable.CachedText1802(), null);
                }

                Notebook notebook = folder.FindItem(name);
                string message = StringTable.CachedText54();
                List<string> unused = notebook.GetUnusedTags();
                if (removeUnused && unused.Count > 0)
                {
                    notebook.RemoveTags(unused);
                    message = string.Format(StringTable.CachedText1831(), unused.Count);
                }

                if (clearAll && notebook.GetTags().Count > 0)
                {
                    // Read before ClearTags, because the count afterwards would be zero. For
                    // example, clearing 4 tags reports 4.
                    int count = notebook.GetTags().Count;
                    notebook.ClearTags();
                    message += string.Format(StringTable.CachedText1832(), count);
                }

                if (tags != null && tags.Count > 0)
                {
                    notebook.RemoveTags(tags);
                    message += string.Format(StringTable.CachedText1833(), tags.Count);
                }

                if (!string.IsNullOrEmpty(message))
                {
                    SaveState();
                    return new App.Search.OperationResult(true, message.Trim(), null);
                }

                return new App.Search.OperationResult(true, StringTable.CachedText1834(), null);
            }

            return new App.Search.OperationResult(false, kind + StringTable.CachedText1819(), null);
        }

        /// <summary>
        /// Builds a new notebook named target in the source's workspace from the source's cards,
        /// split into sets named with prefix and the upper-cased code. Two modes choose their own
        /// grouping, and any other mode relies on the caller's distribution. Returns a map from
        /// each created set's name to its question count.
        /// </summary>
        public App.Search.OperationResult ComputeDistribution(string kind, string name, string mode, string target, int setCount, int questionCount, string prefix, string code, List<string> topics = null, Dictionary<string, int> distribution = null)
        {
            ContentFolder folder = GetChecklist(kind);
            if (folder != null)
            {
                if (!folder.ContainsName(name))
                {
                    return new App.Search.OperationResult(false, name + StringTable.CachedText1802(), null);
                }

                // The target must not exist yet, because AddItem below creates it.
                if (folder.ContainsName(target))
                {
                    return new App.Search.OperationResult(false, target + StringTable.CachedText1835(), null);
                }

                // Upper-casing happens before either branch, so both modes see the same code; a
                // null code throws here.
                code = code.ToUpper();
                Notebook source = folder.FindItem(name);
                if (mode.Equals(StringTable.CachedText1836()))
                {
                    // Samples from the source's card groups for the given topics, sized by
                    // questionCount and setCount. The caller's distribution is not used in this
                    // mode.
                    List<List<QuizQuestion>> groups = QuizHelpers.SampleGroups(source.GetCardGroups(topics), questionCount, setCount);
                    Notebook created = source.Workspace.AddItem(target);
                    List<QuestionSet> sets = created.AddCategoriesFromGroups(groups, prefix, code);
                    SaveState();
                    // ToDictionary throws if two created sets share a name.
                    return new App.Search.OperationResult(true, string.Format(StringTable.CachedText1837(), target, sets.Count, created.GetTotalCardCount()), sets.ToDictionary(set => set.Name(), set => set.QuestionCount()));
                }

                if (mode.Equals(StringTable.CachedText1838()))
                {
                    // This mode computes the allocation from the source and replaces any
                    // distribution the caller passed.
                    distribution = source.GetTopicAllocation(questionCount, topics);
                }

                // Also reached for unrecognised modes, which then need a non-empty distribution
                // from the caller.
                if (distribution == null || distribution.Count == 0)
                {
                    return new App.Search.OperationResult(false, StringTable.CachedText1839(), null);
                }

                List<string> allTags = source.GetAllTags(false);
                // Groups cards by topic across the whole source, not only the listed topics, and
                // merges the groups per distribution with the full tag list.
                List<List<QuizQuestion>> merged = QuizHelpers.MergeSubjectGroups(source.GetCardGroupsByTopic(null), distribution, allTags, setCount);
                Notebook result = source.Workspace.AddItem(target);
                List<QuestionSet> createdSets = result.AddCategoriesFromGroups(merged, prefix, code);
                SaveState();
                return new App.Search.OperationResult(true, string.Format(StringTable.CachedText1837(), target, createdSets.Count, result.GetTotalCardCount()), createdSets.ToDictionary(set => set.Name(), set => set.QuestionCount()));
            }

            return new App.Search.OperationResult(false, kind + StringTable.CachedText1819(), null);
        }

        /// <summary>
        /// Fills cards from slots of the target notebook, as the tree's topic assignment does: each
        /// card in scope that has any of the listed topics takes the content of one target card
        /// whose topic equals the given topic, case-insensitively. For example, 5 selected cards
        /// and 8 matching slots take the first 5 slots. 6 cards and 5 slots fails before any copy.
        /// </summary>
        public App.Search.OperationResult DrawSample(string kind, string name, List<string> topics, string target, string topic, bool shuffle, string scope = "")
        {
            ContentFolder folder = GetChecklist(kind);
            if (folder != null)
            {
                if (!folder.ContainsName(name))
                {
                    return new App.Search.OperationResult(false, name + StringTable.CachedText1802(), null);
                }

                // Unlike ComputeDistribution, the target must already exist, because its cards
                // supply the content.
                if (!folder.ContainsName(target))
                {
                    return new App.Search.OperationResult(false, target + StringTable.CachedText1840(), null);
                }

                Notebook notebook = folder.FindItem(name);
                // Cards are selected from the scoped notebook, while the slots below come from the
                // whole target notebook.
                notebook = notebook.ResolveScope(scope);
                List<QuizQuestion> selected = new List<QuizQuestion>();
                foreach (QuizQuestion question in notebook.GetAllCards())
                {
                    if (question.HasAnyTopic(topics))
                    {
                        selected.Add(question);
                    }
                }

                if (selected.Count == 0)
                {
                    return new App.Search.OperationResult(false, StringTable.CachedText1841(), null);
                }

                // The topic comparison ignores case, and a target card with a null topic is not
                // matched.
                List<QuizQuestion> slots = new List<QuizQuestion>();
                folder.FindItem(target).ForEachCard(question =>
                {
                    if (topic.Equals(question.Topic, StringComparison.OrdinalIgnoreCase))
                    {
                        slots.Add(question);
                    }
                });
                if (selected.Count > slots.Count)
                {
                    return new App.Search.OperationResult(false, string.Format(StringTable.CachedText1352(), selected.Count, slots.Count), null);
                }

                // Shuffling reorders the slots before pairing, which changes which slots are used,
                // since pairing is by index.
                if (shuffle)
                {
                    slots = ShuffleClass.ShuffleByFY(slots, 0).ToList();
                }

                // The earlier count check guarantees slots[index] exists for every selected index.
                for (int index = 0; index < selected.Count; index++)
                {
                    slots[index].CopyTo(selected[index]);
                }

                // Tags are normalised on the scoped notebook after all copies, then the package is
                // saved.
                notebook.NormalizeTags();
                SaveState();
                return new App.Search.OperationResult(true, string.Format(StringTable.CachedText1353(), selected.Count), null);
            }

            return new App.Search.OperationResult(false, kind + StringTable.CachedText1819(), null);
        }

        /// <summary>
        /// Serializes the entry's dictionary with Json.NET and overwrites any file at path. The
        /// package is unchanged, so there is no save, and file errors are not caught here.
        /// </summary>
        public App.Search.OperationResult SaveItemToFile(string kind, string name, string path)
        {
            Course container = GetContainer(kind);
            if (container != null)
            {
                if (!container.ContainsName(name))
                {
                    return new App.Search.OperationResult(false, string.Concat(name, StringTable.CachedText1802()), null);
                }

                string json = JsonConvert.SerializeObject(container.FindEntry(name).ToJsonDictionary());
                File.WriteAllText(path, json);
                return new App.Search.OperationResult(true, string.Concat(StringTable.CachedText1842(), name, StringTable.CachedText1843()), null);
            }

            return new App.Search.OperationResult(false, string.Concat(kind, StringTable.CachedText1819()), null);
        }

        /// <summary>
        /// Delegates to ImportJsonByTopic on the named notebook and saves only when it reports
        /// success. Its result is returned unchanged.
        /// </summary>
        public App.Search.OperationResult ApplyTransform(string kind, string name, string path)
        {
            ContentFolder folder = GetChecklist(kind);
            if (folder != null)
            {
                if (!folder.ContainsName(name))
                {
                    return new App.Search.OperationResult(false, name + StringTable.CachedText1802(), null);
                }

                App.Search.OperationResult result = QuizImporter.ImportJsonByTopic(folder.FindItem(name), path);
                if (result.Success())
                {
                    SaveState();
                }

                return result;
            }

            return new App.Search.OperationResult(false, kind + StringTable.CachedText1819(), null);
        }

        /// <summary>
        /// Calls Remove2 on each card of the scoped notebook whose topic is in the list, and counts
        /// them.
        /// </summary>
        public App.Search.OperationResult RemoveTopicItems(string kind, string name, List<string> topics, string scope = "")
        {
            ContentFolder folder = GetChecklist(kind);
            if (folder != null)
            {
                if (!folder.ContainsName(name))
                {
                    return new App.Search.OperationResult(false, name + StringTable.CachedText1802(), null);
                }

                List<QuizQuestion> questions = folder.FindItem(name).ResolveScope(scope).GetAllCards();
                int count = 0;
                foreach (QuizQuestion question in questions)
                {
                    // List.Contains uses exact, case-sensitive equality, so topics that differ in
                    // case are not matched.
                    if (topics.Contains(question.Topic))
                    {
                        question.Remove2();
                        count++;
                    }
                }

                if (count == 0)
                {
                    // When no card matched, nothing is saved and the call fails.
                    return new App.Search.OperationResult(false, StringTable.CachedText1844(), null);
                }

                SaveState();
                return new App.Search.OperationResult(true, string.Format(StringTable.CachedText1845(), count), null);
            }

            return new App.Search.OperationResult(false, kind + StringTable.CachedText1819(), null);
        }

        /// <summary>
        /// Replaces the question text of each card with a listed topic by its trimmed plain-text
        /// rendering. It uses the same exact topic match and the same no-save-on-zero rule as
        /// RemoveTopicItems.
        /// </summary>
        public App.Search.OperationResult ChangeTopics(string kind, string name, List<string> topics, string scope = "")
        {
            ContentFolder folder = GetChecklist(kind);
            if (folder != null)
            {
                if (!folder.ContainsName(name))
                {
                    return new App.Search.OperationResult(false, name + StringTable.CachedText1802(), null);
                }

                List<QuizQuestion> questions = folder.FindItem(name).ResolveScope(scope).GetAllCards();
                int count = 0;
                foreach (QuizQuestion question in questions)
                {
                    if (topics.Contains(question.Topic))
                    {
                        question.Question = question.RenderPlainText(StringTable.CachedText148()).Trim();
                        count++;
                    }
                }

                if (count == 0)
                {
                    return new App.Search.OperationResult(false, StringTable.CachedText1846(), null);
                }

                SaveState();
                return new App.Search.OperationResult(true, string.Format(StringTable.CachedText1847(), count), null);
            }

            return new App.Search.OperationResult(false, kind + StringTable.CachedText1819(), null);
        }

        /// <summary>
        /// Read-only inspection of the scoped notebook that maps each flagged card's full path to
        /// its messages. A false result here means no card was flagged rather than an error.
        /// </summary>
        public App.Search.OperationResult FindMismatches(string kind, string name, Content.InspectionChecklist checklist, string scope = "")
        {
            ContentFolder folder = GetChecklist(kind);
            if (folder != null)
            {
                if (!folder.ContainsName(name))
                {
                    return new App.Search.OperationResult(false, name + StringTable.CachedText1802(), null);
                }

                List<QuizQuestion> questions = folder.FindItem(name).ResolveScope(scope).GetAllCards();
                Dictionary<string, List<string>> mismatches = new Dictionary<string, List<string>>();
                foreach (QuizQuestion question in questions)
                {
                    QuestionIssues issues = new QuestionIssues(question, checklist);
                    if (issues.HasMessages())
                    {
                        mismatches[question.GetFullPath()] = issues.Messages;
                    }
                }

                if (mismatches.Count == 0)
                {
                    return new App.Search.OperationResult(false, StringTable.CachedText1848(), null);
                }

                return new App.Search.OperationResult(true, string.Format(StringTable.CachedText1849(), mismatches.Count), mismatches);
            }

            return new App.Search.OperationResult(false, kind + StringTable.CachedText1819(), null);
        }

        /// <summary>
        /// Builds one course topic's answer map against both libraries; an empty map returns false.
        /// Nothing is written.
        /// </summary>
        public App.Search.OperationResult ExportTopicCompletion(string topic)
        {
            if (!MaterialChecklist.ContainsName(topic))
            {
                return new App.Search.OperationResult(false, string.Concat(topic, StringTable.CachedText1802()), null);
            }

            Dictionary<string, List<string>> answers = MaterialChecklist.FindTopic(topic).BuildAnswerMap(TestChecklist, ContentChecklist);
            if (answers.Count == 0)
            {
                return new App.Search.OperationResult(false, StringTable.CachedText1848(), null);
            }

            return new App.Search.OperationResult(true, string.Format(StringTable.CachedText1849(), answers.Count), answers);
        }

        /// <summary>
        /// Adds a new category to the notebook. The name check ignores case, so a name that differs
        /// only in case from an existing category is refused.
        /// </summary>
        public App.Search.OperationResult RenameEntry(string kind, string name, string category)
        {
            ContentFolder folder = GetChecklist(kind);
            if (folder != null)
            {
                if (!folder.ContainsName(name))
                {
                    return new App.Search.OperationResult(false, StringTable.CachedText1850() + name + StringTable.CachedText1851(), null);
                }

                Notebook notebook = folder.FindItem(name);
                if (notebook.HasCategoryNamed(category, StringComparison.OrdinalIgnoreCase))
                {
                    return new App.Search.OperationResult(false, category + StringTable.CachedText1799(), null);
                }

                notebook.AddCategory(category);
                SaveState();
                return new App.Search.OperationResult(true, category + StringTable.CachedText1852() + name, null);
            }

            return new App.Search.OperationResult(false, kind + StringTable.CachedText1819(), null);
        }

        /// <summary>
        /// Adds target as a new category and copies the source category's questions into it; the
        /// source category stays in place. Source must exist and target must not, both checked
        /// ignoring case.
        /// </summary>
        public App.Search.OperationResult SwapEntries(string kind, string name, string source, string target)
        {
            ContentFolder folder = GetChecklist(kind);
            if (folder != null)
            {
                if (!folder.ContainsName(name))
                {
                    return new App.Search.OperationResult(false, StringTable.CachedText1850() + name + StringTable.CachedText1851(), null);
                }

                Notebook notebook = folder.FindItem(name);
                if (!notebook.HasCategoryNamed(source, StringComparison.OrdinalIgnoreCase))
                {
                    return new App.Search.OperationResult(false, source + StringTable.CachedText1802(), null);
                }

                if (notebook.HasCategoryNamed(target, StringComparison.OrdinalIgnoreCase))
                {
                    return new App.Search.OperationResult(false, target + StringTable.CachedText1799(), null);
                }

                QuestionSet from = notebook.FindCategory(source);
                QuestionSet to = notebook.AddCategory(target);
                from.CopyQuestionsTo(to);
                SaveState();
                return new App.Search.OperationResult(true, source + StringTable.CachedText1853() + target + StringTable.CachedText1854() + name + StringTable.CachedText1855(), null);
            }

            return new App.Search.OperationResult(false, kind + StringTable.CachedText1856(), null);
        }

        /// <summary>
        /// Deletes one category after a case-insensitive existence check, then saves.
        /// </summary>
        public App.Search.OperationResult RemoveAnswer(string kind, string name, string category)
        {
            ContentFolder folder = GetChecklist(kind);
            if (folder != null)
            {
                if (!folder.ContainsName(name))
                {
                    return new App.Search.OperationResult(false, StringTable.CachedText1850() + name + StringTable.CachedText1851(), null);
                }

                Notebook notebook = folder.FindItem(name);
                if (!notebook.HasCategoryNamed(category, StringComparison.OrdinalIgnoreCase))
                {
                    return new App.Search.OperationResult(false, category + StringTable.CachedText1802(), null);
                }

                notebook.FindCategory(category).Delete();
                SaveState();
                return new App.Search.OperationResult(true, category + StringTable.CachedText1857() + name, null);
            }

            return new App.Search.OperationResult(false, kind + StringTable.CachedText1819(), null);
        }

        /// <summary>
        /// Renames a category in place, with the same existence checks as SwapEntries.
        /// </summary>
        public App.Search.OperationResult RemoveFromGroup(string kind, string name, string source, string target)
        {
            ContentFolder folder = GetChecklist(kind);
            if (folder != null)
            {
                if (!folder.ContainsName(name))
                {
                    return new App.Search.OperationResult(false, StringTable.CachedText1850() + name + StringTable.CachedText1851(), null);
                }

                Notebook notebook = folder.FindItem(name);
                if (!notebook.HasCategoryNamed(source, StringComparison.OrdinalIgnoreCase))
                {
                    return new App.Search.OperationResult(false, source + StringTable.CachedText1802(), null);
                }

                if (notebook.HasCategoryNamed(target, StringComparison.OrdinalIgnoreCase))
                {
                    return new App.Search.OperationResult(false, target + StringTable.CachedText1799(), null);
                }

                notebook.FindCategory(source).Rename(target);
                SaveState();
                return new App.Search.OperationResult(true, source + StringTable.CachedText1804() + target + StringTable.CachedText1854() + name + StringTable.CachedText1855(), null);
            }

            return new App.Search.OperationResult(false, kind + StringTable.CachedText1856(), null);
        }

        /// <summary>
        /// Chooses the importer by the path's suffix and saves only when the import succeeds.
        /// EndsWith with one argument is case-sensitive, so a suffix in a different case falls
        /// through to the spreadsheet importer.
        /// </summary>
        public App.Search.OperationResult ApplyRule(string kind, string name, string category, string path, bool keepExisting = false)
        {
            ContentFolder folder = GetChecklist(kind);
            if (folder != null)
            {
                if (!folder.ContainsName(name))
                {
                    return new App.Search.OperationResult(false, StringTable.CachedText1850() + name + StringTable.CachedText1851(), null);
                }

                Notebook notebook = folder.FindItem(name);
                if (!notebook.HasCategoryNamed(category, StringComparison.OrdinalIgnoreCase))
                {
                    return new App.Search.OperationResult(false, category + StringTable.CachedText1802(), null);
                }

                QuestionSet set = notebook.FindCategory(category);
                App.Search.OperationResult result;
                // This importer receives !keepExisting as its flag; the other two importers take
                // no such flag.
                if (path.EndsWith(StringTable.CachedText504()))
                {
                    result = QuizImporter.ReadQuestionRows(set, path, !keepExisting);
                }
                else if (path.EndsWith(StringTable.CachedText1859()))
                {
                    result = QuizImporter.ImportJsonQuestions(set, path);
                }
                else
                {
                    result = QuizImporter.ImportSpreadsheetAnswers(set, path);
                }

                if (result.Success())
                {
                    SaveState();
                }

                return result;
            }

            return new App.Search.OperationResult(false, kind + StringTable.CachedText1856(), null);
        }

        /// <summary>
        /// Writes one category out as a spreadsheet. The package is not modified, so there is no
        /// save.
        /// </summary>
        public App.Search.OperationResult ExportItemFile(string kind, string name, string category, string path)
        {
            ContentFolder folder = GetChecklist(kind);
            if (folder != null)
            {
                if (!folder.ContainsName(name))
                {
                    return new App.Search.OperationResult(false, StringTable.CachedText1850() + name + StringTable.CachedText1851(), null);
                }

                Notebook notebook = folder.FindItem(name);
                if (!notebook.HasCategoryNamed(category, StringComparison.OrdinalIgnoreCase))
                {
                    return new App.Search.OperationResult(false, category + StringTable.CachedText1802(), null);
                }

                QuestionSet set = notebook.FindCategory(category);
                // A bare name such as report has no directory part and is placed in the package
                // directory; a path with a directory is used as given.
                if (string.IsNullOrEmpty(Path.GetDirectoryName(path)))
                {
                    path = Path.Combine(Settings.DirectoryPath(), path);
                }

                if (DocumentExporter.TryExportSpreadsheet(set, path))
                {
                    return new App.Search.OperationResult(true, StringTable.CachedText1842() + name + StringTable.CachedText939() + category + StringTable.CachedText1860(), null);
                }

                return new App.Search.OperationResult(false, StringTable.CachedText1861(), null);
            }

            return new App.Search.OperationResult(false, kind + StringTable.CachedText1856(), null);
        }

        /// <summary>
        /// Copies each source file (the key) into the category under the name in the value. It
        /// stops at the first missing source, and files already copied stay copied. SaveState is
        /// not called either way.
        /// </summary>
        public App.Search.OperationResult AddFiles(string kind, string name, string category, Dictionary<string, string> files)
        {
            ContentFolder folder = GetChecklist(kind);
            if (folder != null)
            {
                if (!folder.ContainsName(name))
                {
                    return new App.Search.OperationResult(false, StringTable.CachedText1850() + name + StringTable.CachedText1851(), null);
                }

                Notebook notebook = folder.FindItem(name);
                if (!notebook.HasCategoryNamed(category, StringComparison.OrdinalIgnoreCase))
                {
                    return new App.Search.OperationResult(false, category + StringTable.CachedText1802(), null);
                }

                QuestionSet set = notebook.FindCategory(category);
                foreach (KeyValuePair<string, string> file in files)
                {
                    if (!File.Exists(file.Key))
                    {
                        return new App.Search.OperationResult(false, file.Key + StringTable.CachedText1840(), null);
                    }

                    set.CopyFileTo(file.Key, file.Value);
                }

                return new App.Search.OperationResult(true, string.Format(StringTable.CachedText1862(), files.Count, name, category), null);
            }

            return new App.Search.OperationResult(false, kind + StringTable.CachedText1856(), null);
        }

        /// <summary>
        /// For each path, copies every matching card into the category through
        /// GetFirstOrAddQuestion. A path with no match ends the call at once, after earlier paths
        /// were copied in memory but before any save.
        /// </summary>
        public App.Search.OperationResult AddRelatedItems(string kind, string name, string category, List<string> paths)
        {
            ContentFolder folder = GetChecklist(kind);
            if (folder != null)
            {
                if (!folder.ContainsName(name))
                {
                    return new App.Search.OperationResult(false, StringTable.CachedText1850() + name + StringTable.CachedText1851(), null);
                }

                Notebook notebook = folder.FindItem(name);
                if (!notebook.HasCategoryNamed(category, StringComparison.OrdinalIgnoreCase))
                {
                    return new App.Search.OperationResult(false, category + StringTable.CachedText1802(), null);
                }

                QuestionSet set = notebook.FindCategory(category);
                int total = 0;
                foreach (string path in paths)
                {
                    List<QuizQuestion> matches = folder.FindAllByPath(path);
                    if (matches.Count == 0)
                    {
                        return new App.Search.OperationResult(false, StringTable.CachedText1863() + path, null);
                    }

                    foreach (QuizQuestion match in matches)
                    {
                        QuizQuestion created = set.GetFirstOrAddQuestion();
                        match.CopyTo(created);
                    }

                    total += matches.Count;
                }

                // Every path that gets this far adds at least one card, so total is zero only when
                // paths is empty.
                if (total == 0)
                {
                    return new App.Search.OperationResult(false, StringTable.CachedText1864(), null);
                }

                SaveState();
                return new App.Search.OperationResult(true, string.Format(StringTable.CachedText1865(), total, name, category), null);
            }

            return new App.Search.OperationResult(false, kind + StringTable.CachedText1856(), null);
        }

        /// <summary>
        /// Gathers the cards for all paths and returns them keyed by full path, so a card found
        /// twice appears once and the count is the number of distinct paths.
        /// </summary>
        public App.Search.OperationResult CollectEntries(string kind, List<string> paths, bool plainText = false)
        {
            ContentFolder folder = GetChecklist(kind);
            if (folder != null)
            {
                List<QuizQuestion> questions = new List<QuizQuestion>();
                foreach (string path in paths)
                {
                    questions.AddRange(folder.FindAllByPath(path));
                }

                if (questions.Count == 0)
                {
                    return new App.Search.OperationResult(false, StringTable.CachedText1866(), null);
                }

                Dictionary<string, object> entries = new Dictionary<string, object>();
                foreach (QuizQuestion question in questions)
                {
                    if (plainText)
                    {
                        // With plainText set, each card's Question is overwritten in memory by its
                        // plain rendering, and no SaveState follows.
                        question.Question = question.RenderPlainText(StringTable.CachedText148());
                    }

                    entries[question.GetFullPath()] = question;
                }

                return new App.Search.OperationResult(true, string.Format(StringTable.CachedText1867(), entries.Count), entries);
            }

            return new App.Search.OperationResult(false, kind + StringTable.CachedText1856(), null);
        }

        /// <summary>
        /// Applies each path's values to its card. The first unknown path fails, leaving earlier
        /// cards changed in memory but not saved.
        /// </summary>
        public App.Search.OperationResult ApplyGroupSettings(string kind, Dictionary<string, Dictionary<string, object>> updates)
        {
            ContentFolder folder = GetChecklist(kind);
            if (folder != null)
            {
                foreach (string path in updates.Keys)
                {
                    QuizQuestion question = folder.FindByPath(path);
                    if (question == null)
                    {
                        return new App.Search.OperationResult(false, StringTable.CachedText1868() + path + StringTable.CachedText128(), null);
                    }

                    Dictionary<string, object> values = updates[path];
                    question.ApplyValues(values);
                }

                SaveState();
                return new App.Search.OperationResult(true, string.Format(StringTable.CachedText1869(), updates.Count), null);
            }

            return new App.Search.OperationResult(false, kind + StringTable.CachedText1856(), null);
        }

        /// <summary>
        /// Removes all cards found by the paths and saves the package.
        /// </summary>
        public App.Search.OperationResult DeleteEntries(string kind, List<string> paths)
        {
            ContentFolder folder = GetChecklist(kind);
            if (folder != null)
            {
                List<QuizQuestion> questions = new List<QuizQuestion>();
                foreach (string path in paths)
                {
                    questions.AddRange(folder.FindAllByPath(path));
                }

                // If no path matches anything, the call fails without saving.
                if (questions.Count == 0)
                {
                    return new App.Search.OperationResult(false, StringTable.CachedText1866(), null);
                }

                // The reported count is the length of the combined list, so a card matched by two
                // paths is counted twice and has Remove2 called twice.
                foreach (QuizQuestion question in questions)
                {
                    question.Remove2();
                }

                SaveState();
                return new App.Search.OperationResult(true, string.Format(StringTable.CachedText1845(), questions.Count), null);
            }

            return new App.Search.OperationResult(false, kind + StringTable.CachedText1856(), null);
        }

        /// <summary>
        /// Runs BulkUpdate with oldValue, newValue and filter on one course topic, or on every
        /// topic when topic is empty, and sums the counts. For example, topics reporting 2, 0 and 3
        /// give 5. Zero changes fails without saving.
        /// </summary>
        public App.Search.OperationResult DeleteMatches(string topic, string oldValue, string newValue, string filter = "")
        {
            int count = 0;
            if (!string.IsNullOrEmpty(topic))
            {
                if (!MaterialChecklist.ContainsName(topic))
                {
                    return new App.Search.OperationResult(false, StringTable.CachedText1850() + topic + StringTable.CachedText1851(), null);
                }

                count = MaterialChecklist.FindTopic(topic).BulkUpdate(oldValue, newValue, filter);
            }
            else
            {
                foreach (CourseTopic module in MaterialChecklist.Topics)
                {
                    count += module.BulkUpdate(oldValue, newValue, filter);
                }
            }

            if (count == 0)
            {
                return new App.Search.OperationResult(false, StringTable.CachedText1870() + oldValue + StringTable.CachedText1871(), null);
            }

            SaveState();
            return new App.Search.OperationResult(true, string.Format(StringTable.CachedText1872(), oldValue, newValue, count), null);
        }

        /// <summary>
        /// Course-topic overload: assigns subjects through AssignSubjects and saves whatever that
        /// returns, success or failure.
        /// </summary>
        public App.Search.OperationResult ApplyMetadata(string topic, List<string> names, Dictionary<string, string> subjects)
        {
            if (!MaterialChecklist.ContainsName(topic))
            {
                return new App.Search.OperationResult(false, topic + StringTable.CachedText1802(), null);
            }

            App.Search.OperationResult result = MaterialChecklist.FindTopic(topic).AssignSubjects(names, subjects);
            SaveState();
            return result;
        }

        /// <summary>
        /// Only looks up lecture items by path and scope and returns them. Nothing is created or
        /// saved.
        /// </summary>
        public App.Search.OperationResult CreateGroups(List<string> paths, string scope = "")
        {
            List<LectureItem> items = MaterialChecklist.FindItemsByPaths(paths, scope);
            if (items.Count == 0)
            {
                return new App.Search.OperationResult(false, StringTable.CachedText1873(), null);
            }

            return new App.Search.OperationResult(true, string.Format(StringTable.CachedText1874(), items.Count), items);
        }

        /// <summary>
        /// Loads each item from its dictionary. The first unknown path fails, with earlier items
        /// already changed but not saved.
        /// </summary>
        public App.Search.OperationResult UpdateLectures(Dictionary<string, Dictionary<string, object>> updates)
        {
            foreach (string path in updates.Keys)
            {
                LectureItem item = MaterialChecklist.FindItem(path);
                if (item == null)
                {
                    return new App.Search.OperationResult(false, StringTable.CachedText1493() + path + StringTable.CachedText1875(), null);
                }

                item.FromDictionary(updates[path]);
            }

            SaveState();
            return new App.Search.OperationResult(true, string.Format(StringTable.CachedText1876(), updates.Count), null);
        }

        /// <summary>
        /// Removes every item found and saves; finding none is a failure.
        /// </summary>
        public App.Search.OperationResult DeleteGroups(List<string> paths, string scope = "")
        {
            List<LectureItem> items = MaterialChecklist.FindItemsByPaths(paths, scope);
            if (items.Count == 0)
            {
                return new App.Search.OperationResult(false, StringTable.CachedText1873(), null);
            }

            foreach (LectureItem item in items)
            {
                item.Remove();
            }

            SaveState();
            return new App.Search.OperationResult(true, string.Format(StringTable.CachedText1877(), items.Count), null);
        }

        /// <summary>
        /// Passes enabled to SortLectures for each named topic. An empty list fails. An unknown
        /// name fails at that point, after earlier topics were changed and before any save.
        /// </summary>
        public App.Search.OperationResult SetGroupFlags(List<string> topics, bool enabled = false)
        {
            if (topics.Count == 0)
            {
                return new App.Search.OperationResult(false, StringTable.CachedText1878(), null);
            }

            foreach (string name in topics)
            {
                CourseTopic module = MaterialChecklist.FindTopic(name);
                if (module == null)
                {
                    return new App.Search.OperationResult(false, name + StringTable.CachedText1840(), null);
                }

                module.SortLectures(enabled);
            }

            SaveState();
            return new App.Search.OperationResult(true, string.Format(StringTable.CachedText1879(), topics.Count), null);
        }

        /// <summary>
        /// Adds a lecture to the topic from data and saves only when that succeeds. Either way the
        /// topic's own result is returned.
        /// </summary>
        public App.Search.OperationResult ApplyGroupSettings(string topic, Dictionary<string, object> data)
        {
            if (!MaterialChecklist.ContainsName(topic))
            {
                return new App.Search.OperationResult(false, topic + StringTable.CachedText1802(), null);
            }

            App.Search.OperationResult result = MaterialChecklist.FindTopic(topic).AddLectureFromData(data);
            if (!result.Success())
            {
                return result;
            }

            SaveState();
            return result;
        }

        /// <summary>
        /// Returns two count maps for one topic, one from CountByName and one from GetNameCounts
        /// with a separator. Read-only.
        /// </summary>
        public App.Search.OperationResult GetGroupStatistics(string topic)
        {
            if (!MaterialChecklist.ContainsName(topic))
            {
                return new App.Search.OperationResult(false, topic + StringTable.CachedText1802(), null);
            }

            CourseTopic module = MaterialChecklist.FindTopic(topic);
            Dictionary<string, Dictionary<string, int>> statistics = new Dictionary<string, Dictionary<string, int>>();
            statistics[StringTable.CachedText1880()] = module.CountByName();
            statistics[StringTable.CachedText1881()] = module.GetNameCounts(StringTable.CachedText148());
            return new App.Search.OperationResult(true, StringTable.CachedText1882() + topic + StringTable.CachedText128(), statistics);
        }

        public App.Search.OperationResult SaveGroupFile(string topic, string path)
        {
            if (!MaterialChecklist.ContainsName(topic))
            {
                return new App.Search.OperationResult(false, topic + StringTable.CachedText1802(), null);
            }

            CourseTopic module = MaterialChecklist.FindTopic(topic);
            try
            {
                // Appends the expected extension when path does not already end with it.
                if (!path.EndsWith(StringTable.CachedText922()))
                {
                    path += StringTable.CachedText922();
                }

                // The existing file is deleted first because FileMode.OpenOrCreate does not
                // truncate; a shorter archive would otherwise leave old bytes at its end.
                if (File.Exists(path))
                {
                    File.Delete(path);
                }

                using (FileStream stream = new FileStream(path, FileMode.OpenOrCreate, FileAccess.Write))
                {
                    // The result follows ExportZip's return value. Exceptions from file access or
                    // the export become a failure carrying their message.
                    bool saved = module.ExportZip(stream, Settings.IdentityHash());
                    return new App.Search.OperationResult(saved, saved ? StringTable.CachedText1884() : StringTable.CachedText1883(), null);
                }
            }
            catch (Exception ex)
            {
                return new App.Search.OperationResult(false, StringTable.CachedText1885() + ex.Message, null);
            }
        }

        /// <summary>
        /// Only the test collection is evaluated against the given limits and matrix.
        /// The plan is read from the file at path, as the test planner saves it.
        /// </summary>
        public App.Search.OperationResult EvaluateChecklist(string path, Dictionary<string, int> limits, Dictionary<string, Dictionary<string, int>> matrix)
        {
            // Exceptions from File.ReadAllText are not caught here and reach the caller.
            StudyPlan evaluator = new StudyPlan(File.ReadAllText(path));
            return evaluator.Validate(TestChecklist, limits, matrix);
        }
    }
}
