/*
 * Exports a content package as a zip. The objective and theory question sections become rendered
 * files per question set, lectures become an index plus copied files, and an info file and a
 * manifest describe the whole. WritePackage drives the export: ExportSection and ExportGroup
 * rebuild their folders inside a shared work folder and return index text, then the info JSON is
 * written there. Next the work folder is copied into a single data part inside a fresh export
 * folder, a manifest is added, and the export folder is zipped next to itself. The Render methods
 * fill positional StringTable templates, and RenderNode recurses over a question tree counting
 * leaves. Encryption is on when a key is set from the package's short hash.
 */
namespace Dialogs
{
    using App.Search;
    using Expressions;
    using Localization;
    using Newtonsoft.Json;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.IO.Compression;
    using System.Linq;

    internal class QuizPackageWriter
    {
        public const string QuestionTag = "que";
        public const string OptionTag = "opt";
        public const string AnswerTag = "ans";
        public const string SolutionTag = "sol";
        public const string TopicTag = "top";
        public const string QuestionSetTag = "queset";
        public const string LevelTag = "lvl";
        public const string IdTag = "id";
        public const string OptionCountTag = "nopt";
        public const string GroupTag = "grp";
        public const string MarkTag = "mrk";
        public const string GroupNameTag = "gpn";
        public const string NodeTag = "node";
        public const string NodeTextTag = "ntxt";
        public const string ContentTypeTag = "ct";
        public const string QuestionNodesTag = "qnodes";
        public const string SubjectTag = "subject";
        public const string SeasonTag = "season";
        public const string TotalQuestionsTag = "totalque";
        public const string TotalGroupsTag = "totalgrp";
        public const string DateTag = "date";
        public const string TotalSubQuestionsTag = "totalsubque";
        public const string QuestionNodeListTag = "qnodes";
        public const string NameTag = "name";
        public const string SubsetTag = "subset";
        public const string FolderTag = "folder";
        public const string NoQuestionTag = "noque";
        /// <summary>
        /// Public and settable. RenderPart uses it as the label of each notebook's tags entry.
        /// </summary>
        public string Heading = StringTable.HeadingText();
        public const string ItemIdTag = "id";
        public const string CompulsoryTag = "compulsary";
        public const string RevisionTag = "revision";
        public const string DefaultTag = "default";
        public const string DsTag = "ds";
        public const string DqTag = "dq";
        public const string StateTag = "state";
        public const string QuizTag = "quiz";
        public const string SubQuestionCountTag = "sqcount";
        private const string TopicFileExtension = ".tdx";
        private const string ImagesFolder = "imgs";
        /// <summary>
        /// Staging folder under the package directory. ExportSection and ExportGroup each replace
        /// their own subfolder in it, and WritePackage writes the info file here before copying the
        /// folder into the export part.
        /// </summary>
        private string workFolder;
        /// <summary>
        /// IsEncrypted is true exactly when this is non-null and non-empty. Only the constructor
        /// sets it, from package.ShortHash() when encrypt is true.
        /// </summary>
        private string encryptionKey = StringTable.CachedText54();
        private ContentPackage package;
        /// <summary>
        /// When true, ExportGroup skips the lecture files of hidden topics. Topic images are copied
        /// either way.
        /// </summary>
        private bool flattened;
        public const string ObjectiveTag = "obj";
        public const string TheoryTag = "theory";
        public const string LectureTag = "lecture";
        public const string ImagesTag = "imgs";
        /// <summary>
        /// The initial values of embedFiles and richFormat are always replaced by the constructor's
        /// arguments. Note that embedFiles defaults to false as a parameter.
        /// </summary>
        private bool embedFiles = true;
        private bool richFormat = true;
        /// <summary>
        /// The middle piece of both question-set templates. It is swapped for the plain variant
        /// when richFormat is false.
        /// </summary>
        private string templateVariant = StringTable.RichTemplateVariant();

        /// <summary>
        /// Only computes the work folder path. The export methods create what they need with
        /// Directory.CreateDirectory, which also creates any missing parent folders.
        /// </summary>
        public QuizPackageWriter(ContentPackage package, bool encrypt, bool embedFiles = false, bool richFormat = true)
        {
            this.workFolder = Path.Combine(package.DirectoryPath(), StringTable.WorkFolderName());
            this.package = package;
            if (encrypt)
            {
                this.encryptionKey = package.ShortHash();
            }
            this.embedFiles = embedFiles;
            this.richFormat = richFormat;
            if (!richFormat)
            {
                this.templateVariant = StringTable.PlainTemplateVariant();
            }
        }

        public bool IsEncrypted()
        {
            return !string.IsNullOrEmpty(this.encryptionKey);
        }

        /// <summary>
        /// Order matters here. The sections and the lecture group are exported first because they
        /// rebuild the work-folder subfolders that the info file describes and that the later copy
        /// into the data part picks up.
        /// </summary>
        public void WritePackage(ContentFolder objective, ContentFolder theory, CourseModule lectures)
        {
            string objectiveXml = this.ExportSection(objective);
            string theoryXml = this.ExportSection(theory);
            string lectureJson = this.ExportGroup(lectures);
            // These weights feed the info, part and manifest entries, and the total is their sum.
            // For example, 30 objective and 12 theory give 42.
            int objectiveCount = objective.TotalWeight();
            int theoryCount = theory.TotalWeight();
            int totalCount = objectiveCount + theoryCount;
            Dictionary<string, object> settings = this.package.CurrentSettings();
            Dictionary<string, string> info = new Dictionary<string, string>();
            // Setting keys are lower-cased, so keys that differ only in case collapse into one
            // entry. The fixed keys assigned next then overwrite any setting whose lowered name
            // matches them.
            foreach (string key in settings.Keys)
            {
                info[key.ToLower()] = settings[key].ToString();
            }
            info[StringTable.ObjectiveSectionKey()] = objectiveXml;
            info[StringTable.TheorySectionName()] = theoryXml;
            info[StringTable.LectureSectionKey()] = lectureJson;
            // Stored as a Windows file time, meaning 100-nanosecond ticks since 1601 UTC, written
            // as decimal text.
            info[StringTable.DateKey()] = DateTime.Now.ToFileTime().ToString();
            info[StringTable.TotalQuestionsKey()] = totalCount.ToString();
            info[StringTable.ObjectiveCountKey()] = objectiveCount.ToString();
            info[StringTable.TheoryCountKey()] = theoryCount.ToString();
            info[StringTable.ItemCountKey()] = lectures.CountAllItems().ToString();
            info[StringTable.FileCountKey()] = lectures.CountAllFiles().ToString();
            info[StringTable.AttachmentCountKey()] = lectures.CountAllAttachments().ToString();
            info[StringTable.IdentityKey()] = this.package.ContentIdentity();
            // The info file is written, and encrypted if a key is set, before the work folder is
            // copied. This way the part receives the final form of the file.
            string infoPath = Path.Combine(this.workFolder, QuizKeys.FallbackLabelText);
            string contents = JsonConvert.SerializeObject(info);
            File.WriteAllText(infoPath, contents);
            if (this.IsEncrypted())
            {
                CryptoHelper.EncryptFile(infoPath, this.encryptionKey, null);
            }
            string packageDirectory = this.package.DirectoryPath();
            string exportFolder = Path.Combine(packageDirectory, StringTable.ExportFolderName());
            string partsFolder = Path.Combine(packageDirectory, StringTable.ExportFolderName(), StringTable.DataKey());
            string extrasFolder = Path.Combine(packageDirectory, StringTable.ExportFolderName(), StringTable.ExtrasKey());
            string manifestPath = Path.Combine(packageDirectory, StringTable.ExportFolderName(), StringTable.ManifestFileName());
            // Removes any earlier export folder and zip so nothing stale remains.
            // ZipFile.CreateFromDirectory throws if the target zip already exists.
            if (Directory.Exists(exportFolder))
            {
                Directory.Delete(exportFolder, true);
            }
            string zipPath = exportFolder + StringTable.ZipExtension();
            if (File.Exists(zipPath))
            {
                File.Delete(zipPath);
            }
            Directory.CreateDirectory(exportFolder);
            Directory.CreateDirectory(partsFolder);
            Directory.CreateDirectory(extrasFolder);
            // One part, named with PartPrefix followed by 1, is built here, and no items are added
            // to the extras list.
            List<string> parts = new List<string>();
            List<string> extras = new List<string>();
            Dictionary<string, string> part = new Dictionary<string, string>();
            part[StringTable.NameKey()] = this.package.DeploySettings.ContentName;
            part[StringTable.IdentityKey()] = info[StringTable.IdentityKey()];
            part[StringTable.ImagesKey()] = StringTable.CachedText54();
            part[StringTable.TotalQuestionsKey()] = totalCount.ToString();
            part[StringTable.ObjectiveCountKey()] = objectiveCount.ToString();
            part[StringTable.TheoryCountKey()] = theoryCount.ToString();
            string partName = StringTable.PartPrefix() + 1.ToString();
            string partFolder = Path.Combine(partsFolder, partName);
            Directory.CreateDirectory(partFolder);
            QuizHelpers.CopyDirectoryFiltered(this.workFolder, partFolder, null, null);
            // The stored path is relative to the export folder (data folder plus part name), which
            // matches the layout inside the zip.
            part[StringTable.PathKey()] = Path.Combine(StringTable.DataKey(), partName);
            // The part dictionary, and later the parts and extras lists, are each serialized to
            // strings first. As a result, the manifest holds JSON text nested inside JSON rather
            // than nested objects.
            parts.Add(JsonConvert.SerializeObject(part));
            // Path.GetRandomFileName supplies a fresh random value for the nonce entry on each
            // export. The content id is the content name with one StringTable substring replaced.
            string manifest = JsonConvert.SerializeObject(new Dictionary<string, string> { 
                { 
                    StringTable.DataKey(),
                    JsonConvert.SerializeObject(parts)
                },
                { 
                    StringTable.ExtrasKey(),
                    JsonConvert.SerializeObject(extras)
                },
                { 
                    StringTable.ContentNameKey(),
                    this.package.DeploySettings.ContentName
                },
                { 
                    StringTable.ContentIdKey(),
                    this.package.DeploySettings.ContentName.Replace(StringTable.CachedText71(), StringTable.CachedText54())
                },
                { 
                    StringTable.VersionKey(),
                    this.package.DeploySettings.ContentVersion
                },
                { 
                    StringTable.AuthorKey(),
                    this.package.DeploySettings.AuthorID
                },
                { 
                    StringTable.NonceKey(),
                    Path.GetRandomFileName()
                },
                { 
                    StringTable.ServerKey(),
                    this.package.DeploySettings.LicensedServer
                },
                { 
                    StringTable.SyllabusKey(),
                    this.package.DeploySettings.Syllabus
                },
                { 
                    StringTable.TotalQuestionsKey(),
                    totalCount.ToString()
                },
                { 
                    StringTable.ObjectiveCountKey(),
                    objectiveCount.ToString()
                },
                { 
                    StringTable.TheoryCountKey(),
                    theoryCount.ToString()
                }
            });
            File.WriteAllText(manifestPath, manifest);
            if (this.IsEncrypted())
            {
                CryptoHelper.EncryptFile(manifestPath, StringTable.CachedText54(), null);
            }
            // Passing true for includeBaseDirectory puts the export folder's own name as the
            // top-level folder inside the zip.
            ZipFile.CreateFromDirectory(exportFolder, zipPath, CompressionLevel.Optimal, true);
        }

        /// <summary>
        /// Returns the index text from RenderSectionIndex after writing the files. A folder with no
        /// items returns the fallback text before any folder work is done.
        /// </summary>
        public string ExportSection(ContentFolder folder)
        {
            if (folder.ItemCount() == 0)
            {
                return StringTable.CachedText54();
            }
            // A locked folder is handled as the objective section and any other folder as theory.
            // The same test picks the renderer below and the mode and folder entries in
            // RenderSectionIndex.
            string sectionFolder = Path.Combine(this.workFolder, folder.IsLocked() ? StringTable.ObjectiveSectionName() : StringTable.TheorySectionName());
            if (Directory.Exists(sectionFolder))
            {
                Directory.Delete(sectionFolder, true);
            }
            Directory.CreateDirectory(sectionFolder);
            // Layout per notebook: a folder named after the notebook holds one rendered file per
            // question set. Beside those files sits a resources folder with one subfolder per set
            // for its media.
            folder.ForEachItem(notebook =>
            {
                string notebookFolder = Path.Combine(sectionFolder, notebook.GetName());
                Directory.CreateDirectory(notebookFolder);
                string resourcesFolder = Path.Combine(notebookFolder, StringTable.ResourcesFolderName());
                Directory.CreateDirectory(resourcesFolder);
                notebook.ForEachCategory(questionSet =>
                {
                    string setFolder = Path.Combine(resourcesFolder, questionSet.Name());
                    Directory.CreateDirectory(setFolder);
                    string contents = StringTable.CachedText54();
                    // Locked sections render a flat list of questions. Other sections render a
                    // tree whose leaves are answer keys.
                    if (folder.IsLocked())
                    {
                        contents = this.RenderQuestionGroup(questionSet);
                    }
                    else
                    {
                        contents = this.RenderQuestionTree(questionSet);
                    }
                    string file = Path.Combine(notebookFolder, questionSet.Name() + QuizKeys.DefaultTitle);
                    // Embedding runs before the write and the encryption, so the stored file
                    // already contains the embedded content.
                    if (this.embedFiles)
                    {
                        contents = QuizHelpers.EmbedFileReferences(contents, questionSet.ContentPath());
                    }
                    File.WriteAllText(file, contents);
                    if (this.IsEncrypted())
                    {
                        CryptoHelper.EncryptFile(file, this.encryptionKey, null);
                    }
                    questionSet.ForEachQuestion(question =>
                    {
                        foreach (string mediaPath in question.GetAbsoluteMediaPaths(false))
                        {
                            // With embedFiles on, files whose extension is in
                            // CustomGraphics.IMAGE_EXTENSION_LIST are not copied. Every other
                            // listed file that exists on disk is copied, overwriting any
                            // same-named file in the set folder. The extension comparison includes
                            // the leading dot and is case-sensitive.
                            if (!(this.embedFiles && Enumerable.Contains<string>(CustomGraphics.IMAGE_EXTENSION_LIST, Path.GetExtension(mediaPath))) && File.Exists(mediaPath))
                            {
                                new FileInfo(mediaPath).CopyTo(Path.Combine(setFolder, Path.GetFileName(mediaPath)), true);
                            }
                        }
                    });
                });
            });
            return this.RenderSectionIndex(folder);
        }

        /// <summary>
        /// Renumbers the set first so that GetOrder returns current values. The last question's
        /// order goes into the header. An empty set returns the fallback text instead of a
        /// template.
        /// </summary>
        public string RenderQuestionGroup(QuestionSet questionSet)
        {
            questionSet.RenumberQuestions();
            if (questionSet.QuestionCount() > 0)
            {
                string template = StringTable.QuizTemplateStart() + this.templateVariant + StringTable.QuizTemplateEnd();
                string body = StringTable.CachedText54();
                int count = 0;
                int lastOrder = 0;
                foreach (QuizQuestion question in questionSet.Questions())
                {
                    count++;
                    body = body + this.RenderQuestion(question);
                    lastOrder = question.GetOrder();
                }
                string date = DateTime.Now.ToFileTime().ToString();
                // Placeholders {0} to {10} take tag and value pairs for set name, title, question
                // count, date and last order, followed by the body. The template must keep that
                // order.
                template = string.Format(template, StringTable.SetNameTag(), questionSet.Workspace.GetName(), StringTable.TitleTag(), questionSet.Name(), StringTable.CountTag(), questionSet.QuestionCount(), StringTable.DateKey(), date, StringTable.LastOrderTag(), lastOrder, body);
                return template;
            }
            return StringTable.CachedText54();
        }

        /// <summary>
        /// Unlike RenderQuestionGroup, this has no early return for an empty set. The body is built
        /// from the top-level children of ToTree, and the header receives both the set's question
        /// count and the leaf total summed from RenderNode.
        /// </summary>
        public string RenderQuestionTree(QuestionSet questionSet)
        {
            questionSet.RenumberQuestions();
            string template = StringTable.QuizTemplateStart() + this.templateVariant + StringTable.TreeTemplateEnd();
            int count = 0;
            string body = StringTable.CachedText54();
            foreach (NamedTreeNode node in questionSet.ToTree().Children)
            {
                Dictionary<string, object> rendered = this.RenderNode(node);
                count += (int) rendered[StringTable.CountKey()];
                body = body + rendered[StringTable.BodyKey()].ToString();
            }
            string date = DateTime.Now.ToFileTime().ToString();
            // Twelve positional arguments, {0} to {11}. The node count and the nodes body come
            // after the date pair.
            template = string.Format(template, StringTable.SetNameTag(), questionSet.Workspace.GetName(), StringTable.TitleTag(), questionSet.Name(), StringTable.CountTag(), questionSet.QuestionCount(), StringTable.NodeCountTag(), count, StringTable.DateKey(), date, StringTable.NodesTag(), body);
            return template;
        }

        /// <summary>
        /// Each option is linked, formatted, wrapped in its own entry and counted. The question
        /// text and the explanation go through MakeLinks and then FormatText with richFormat.
        /// QuestionTemplate receives 20 positional arguments whose order must match it.
        /// </summary>
        public string RenderQuestion(QuizQuestion question)
        {
            QuestionSet document = question.GetDocument();
            string template = StringTable.QuestionTemplate();
            string options = StringTable.CachedText54();
            int optionCount = 0;
            foreach (string option in question.Options)
            {
                optionCount++;
                options = options + string.Format(StringTable.CachedText97(), StringTable.OptionTagName(), QuestionFormatter.FormatText(document.MakeLinks(option, StringTable.CachedText54()), null, this.richFormat));
            }
            string text = question.RenderPlainText(StringTable.ImageRootPrefix());
            // An explanation of length 0 is replaced by the StringTable fallback text before
            // formatting.
            string explanation = (question.Explanation.ToString().Length > 0) ? question.Explanation : StringTable.CachedText54();
            template = string.Format(template, new object[] { StringTable.QuestionTagName(), StringTable.TextTagName(), options, StringTable.AnswerTagName(), StringTable.SolutionTagName(), StringTable.TopicTagName(), StringTable.MarkTagName(), QuestionFormatter.FormatText(document.MakeLinks(text, StringTable.CachedText54()), null, this.richFormat), question.Answer, QuestionFormatter.FormatText(document.MakeLinks(explanation, StringTable.CachedText54()), null, this.richFormat), question.Topic, question.Mark, StringTable.CachedText291(), question.Describe(), StringTable.OptionCountTagName(), optionCount, StringTable.OrderTagName(), question.GetOrder(), StringTable.LevelTagName(), question.Level });
            return template;
        }

        /// <summary>
        /// Renders a tree leaf. Text and file response types get their own codes, and any other
        /// type gets the default code. The name entry is the last path segment, so GetPathSegments
        /// must return at least one segment or indexing throws. The template receives 19 positional
        /// arguments.
        /// </summary>
        public string RenderAnswerKey(QuizQuestion question)
        {
            QuestionSet document = question.GetDocument();
            string template = StringTable.AnswerKeyTemplate();
            string text = question.RenderPlainText(StringTable.ImageRootPrefix());
            string explanation = (question.Explanation.ToString().Length > 0) ? question.Explanation : StringTable.CachedText54();
            string responseCode = StringTable.DefaultResponseCode();
            if (question.ResponseType.Equals(StringTable.TextResponseType()))
            {
                responseCode = StringTable.TextResponseCode();
            }
            else if (question.ResponseType.Equals(StringTable.FileResponseType()))
            {
                responseCode = StringTable.FileResponseCode();
            }
            List<string> segments = question.GetPathSegments();
            string lastSegment = segments[segments.Count - 1];
            return string.Format(template, new object[] { StringTable.QuestionTagName(), StringTable.CachedText291(), question.Describe(), StringTable.TextTagName(), QuestionFormatter.FormatText(document.MakeLinks(text, StringTable.CachedText54()), null, this.richFormat), StringTable.SolutionTagName(), QuestionFormatter.FormatText(document.MakeLinks(explanation, StringTable.CachedText54()), null, this.richFormat), StringTable.AnswerTagName(), question.Answer, StringTable.MarkTagName(), question.Mark, StringTable.ResponseTypeTagName(), responseCode, StringTable.TopicTagName(), question.Topic, StringTable.NameTagName(), lastSegment, StringTable.LevelTagName(), question.Level });
        }

        /// <summary>
        /// Returns body text and a leaf count in a dictionary. A node with Data is a leaf, rendered
        /// as an answer key with count 1, and its children are not visited. Its Data must be a
        /// QuizQuestion. Any other node renders its children recursively, sums their counts and
        /// wraps the result in the node template. For example, two leaves plus a subnode holding
        /// three leaves gives a count of 5, and a node with no children gives 0.
        /// </summary>
        private Dictionary<string, object> RenderNode(NamedTreeNode node)
        {
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            if (node.Data != null)
            {
                QuizQuestion question = node.Data as QuizQuestion;
                dictionary[StringTable.BodyKey()] = this.RenderAnswerKey(question);
                dictionary[StringTable.CountKey()] = 1;
                return dictionary;
            }
            int count = 0;
            string body = StringTable.CachedText54();
            foreach (NamedTreeNode child in node.Children)
            {
                Dictionary<string, object> rendered = this.RenderNode(child);
                count += (int) rendered[StringTable.CountKey()];
                body = body + rendered[StringTable.BodyKey()].ToString();
            }
            string nodeText = string.Format(StringTable.NodeTemplate(), new object[] { StringTable.NodeTagName(), StringTable.CachedText291(), node.GetFullPath(), StringTable.NodeTotalTagName(), count, body, StringTable.NameTagName(), node.Name });
            dictionary[StringTable.BodyKey()] = nodeText;
            dictionary[StringTable.CountKey()] = count;
            return dictionary;
        }

        /// <summary>
        /// Builds one notebook entry from key/value templates. The notebook name fills both the
        /// name entry and the folder entry, matching the folder that ExportSection creates from
        /// GetName. Tags are sorted so their order is stable, and an empty tag list still emits the
        /// heading entry using the other template.
        /// </summary>
        public string RenderPart(Notebook notebook)
        {
            string nameEntry = string.Format(StringTable.CachedText96(), StringTable.NotebookNameTag(), notebook.GetName());
            string categoriesEntry = string.Format(StringTable.CachedText96(), StringTable.CategoriesTag(), string.Join(StringTable.CachedText80(), notebook.GetCategoryNames()));
            string sequenceEntry = string.Format(StringTable.CachedText96(), StringTable.SequenceTag(), string.Join(StringTable.CachedText80(), new string[] { notebook.GetSequence() }));
            string folderEntry = string.Format(StringTable.CachedText96(), StringTable.FolderTagName(), notebook.GetName());
            string displayEntry = string.Format(StringTable.CachedText96(), StringTable.CachedText291(), notebook.GetDisplayName());
            string lockedEntry = string.Format(StringTable.CachedText96(), StringTable.LockedTag(), notebook.GetIsLocked().ToString());
            string indexEntry = string.Format(StringTable.IndexTemplate(), StringTable.IndexTag(), StringTable.CurrentIndexTag(), notebook.GetSafeCurrentIndex(), StringTable.SequenceIndexTag(), notebook.GetSequenceIndex());
            string themeEntry = string.Format(StringTable.CachedText96(), StringTable.ThemeTag(), notebook.GetTheme());
            string idsEntry = string.Format(StringTable.CachedText96(), StringTable.CategoryIdsTag(), string.Join<int>(StringTable.CachedText80(), notebook.GetCategoryIds()));
            string tagsEntry = StringTable.CachedText54();
            List<string> tags = notebook.GetAllTags(false);
            if (tags.Count > 0)
            {
                tags.Sort();
                tagsEntry = string.Format(StringTable.CachedText97(), this.Heading, string.Join(StringTable.CachedText233(), tags));
            }
            else
            {
                tagsEntry = string.Format(StringTable.CachedText96(), this.Heading, StringTable.CachedText54());
            }
            string enabledEntry = string.Format(StringTable.CachedText96(), StringTable.EnabledTag(), notebook.GetIsEnabled());
            return string.Format(StringTable.NotebookTemplate(), new object[] { StringTable.SetNameTag(), nameEntry, folderEntry, categoriesEntry, sequenceEntry, displayEntry, lockedEntry, indexEntry, themeEntry, tagsEntry, enabledEntry, idsEntry });
        }

        /// <summary>
        /// The total entry sums GetTotalCardCount over the notebooks. An empty folder returns the
        /// fallback body, the same value ExportSection returns for it.
        /// </summary>
        public string RenderSectionIndex(ContentFolder folder)
        {
            int total = 0;
            string body = StringTable.CachedText54();
            if (folder.ItemCount() == 0)
            {
                return body;
            }
            foreach (Notebook notebook in folder.Items)
            {
                body = body + this.RenderPart(notebook);
                total += notebook.GetTotalCardCount();
            }
            string totalEntry = string.Format(StringTable.CachedText96(), StringTable.TotalQuestionsKey(), total);
            string countEntry = string.Format(StringTable.CachedText96(), StringTable.FolderCountTag(), folder.ItemCount());
            string modeEntry = string.Format(StringTable.CachedText96(), StringTable.ModeTag(), folder.IsLocked() ? StringTable.ObjectiveModeText() : StringTable.TheoryModeText());
            string folderEntry = string.Format(StringTable.CachedText96(), StringTable.SectionFolderTag(), folder.IsLocked() ? StringTable.ObjectiveSectionName() : StringTable.TheorySectionName());
            return string.Format(StringTable.SectionTemplate(), new object[] { StringTable.BodyKey(), modeEntry, folderEntry, countEntry, totalEntry, body });
        }

        /// <summary>
        /// Produces JSON with the topic count, each topic's statistics dictionary, and attachment,
        /// file and item totals summed from those dictionaries. A missing statistic key throws
        /// KeyNotFoundException, a non-numeric value throws FormatException, and a null value
        /// counts as 0.
        /// </summary>
        public string SerializeGroup(CourseModule module)
        {
            if (module.TopicCount() == 0)
            {
                return StringTable.CachedText54();
            }
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            dictionary[StringTable.ModuleCountKey()] = module.TopicCount();
            List<Dictionary<string, string>> list = new List<Dictionary<string, string>>();
            int attachments = 0;
            int files = 0;
            int items = 0;
            foreach (CourseTopic topic in module.Topics)
            {
                Dictionary<string, string> item = topic.GetStatistics();
                attachments += Convert.ToInt32(item[StringTable.AttachmentCountKey()]);
                files += Convert.ToInt32(item[StringTable.FileCountKey()]);
                items += Convert.ToInt32(item[StringTable.ItemCountKey()]);
                list.Add(item);
            }
            dictionary[StringTable.SetNameTag()] = list;
            dictionary[StringTable.AttachmentCountKey()] = attachments;
            dictionary[StringTable.FileCountKey()] = files;
            dictionary[StringTable.ItemCountKey()] = items;
            return JsonConvert.SerializeObject(dictionary);
        }

        /// <summary>
        /// Rebuilds the lecture folder with media, files and images subfolders. It also writes an
        /// index serialized from module.Serialize(true), which is encrypted with
        /// package.IdentityHash() rather than the encryptionKey field when encryption is on.
        /// </summary>
        public string ExportGroup(CourseModule module)
        {
            if (module.TopicCount() == 0)
            {
                return StringTable.CachedText54();
            }
            string groupFolder = Path.Combine(this.workFolder, StringTable.LectureFolderName());
            if (Directory.Exists(groupFolder))
            {
                Directory.Delete(groupFolder, true);
            }
            Directory.CreateDirectory(groupFolder);
            string mediaFolder = Path.Combine(groupFolder, StringTable.MediaFolderName());
            string filesFolder = Path.Combine(groupFolder, StringTable.FilesFolderName());
            string imagesFolder = Path.Combine(groupFolder, StringTable.ImagesKey());
            Directory.CreateDirectory(mediaFolder);
            Directory.CreateDirectory(filesFolder);
            Directory.CreateDirectory(imagesFolder);
            string indexPath = Path.Combine(groupFolder, StringTable.IndexFileName());
            string contents = JsonConvert.SerializeObject(module.Serialize(true));
            string identityHash = this.package.IdentityHash();
            if (this.IsEncrypted())
            {
                contents = CryptoHelper.EncryptText(contents, identityHash);
                File.WriteAllText(indexPath, contents);
            }
            else
            {
                File.WriteAllText(indexPath, contents);
            }
            module.ForEachTopic(topic =>
            {
                if (topic.HasImage())
                {
                    // Each topic image is named by its safe folder name plus a fixed extension.
                    // Overwrite is enabled, so a later topic with the same safe name replaces the
                    // earlier image.
                    string imageFile = Path.Combine(imagesFolder, topic.GetSafeFolderName() + StringTable.CachedText141());
                    new FileInfo(topic.GetImagePath()).CopyTo(imageFile, true);
                }
                // Lecture files are skipped only for hidden topics, and only when Flattened is
                // set.
                if (!this.Flattened() || topic.IsVisible)
                {
                    topic.ForEachLecture(lecture =>
                    {
                        if (lecture.HasLocalFile())
                        {
                            string fileName = lecture.GetFilePath();
                            // Every target gets the EncryptedFileExtension, even when encryption
                            // is off and the file is a plain copy. Sources with the same base name
                            // but different extensions map to the same target, so the later one
                            // overwrites the earlier.
                            string target = Path.Combine(filesFolder, Path.GetFileNameWithoutExtension(fileName) + StringTable.EncryptedFileExtension());
                            if (!this.IsEncrypted())
                            {
                                new FileInfo(fileName).CopyTo(target, true);
                            }
                            else
                            {
                                CryptoHelper.EncryptFileTo(fileName, target, identityHash);
                            }
                            // Only text files have their referenced files copied into the media
                            // folder, and references missing on disk are skipped.
                            if (lecture.GetFile().IsText())
                            {
                                foreach (string reference in lecture.GetReferencedFiles())
                                {
                                    if (File.Exists(reference))
                                    {
                                        new FileInfo(reference).CopyTo(Path.Combine(mediaFolder, Path.GetFileName(reference)), true);
                                    }
                                }
                            }
                        }
                    });
                }
            });
            // Returns the statistics JSON from SerializeGroup, not the index text written above.
            return this.SerializeGroup(module);
        }

        /// <summary>
        /// Read only by ExportGroup, so it must be set before WritePackage to affect the export.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public bool Flattened() {
            return this.flattened;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void Flattened(bool value) {
            this.flattened = value;
        }
    }
}
