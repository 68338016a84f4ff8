/*
 * Manages one folder of lectures inside a course module. It keeps an ordered list of LectureItem
 * objects, a selected index, some display settings, and a directory on disk that holds two
 * subfolders and a cover image. Every disk path is built from Name through GetItemDirectory, so
 * the constructor's EnsureDirectories call and Rename's directory move keep the folder on disk in
 * step with the name. The folder is serialized in several dictionary forms that come in pairs:
 * ToDictionary with FromDictionary, ToMetadataDictionary with ApplySettings, and ToJsonDictionary
 * with LoadFromDictionary. The other methods reorder, filter, merge, count, validate or bulk-edit
 * the lecture list. Some of the reordering methods keep the selected lecture by remembering the
 * object and looking its position up again afterwards.
 */
using Dialogs;
using Newtonsoft.Json;
using App.Search;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;

using Content;
using System.IO.Compression;
using Localization;
namespace Expressions
{
    /// <summary>
    /// 试卷文件夹对象
    /// </summary>
    class CourseTopic : IAppGateway
    {
        /// <summary>
        /// 文件夹内部的封面图片文件名
        /// </summary>
        public const string IconFileName = "icon.png";
        /// <summary>
        /// Set only in the constructor and read by every path method through Course, so a topic
        /// built with a null course fails as soon as the constructor calls EnsureDirectories.
        /// </summary>
        CourseModule course;
        /// <summary>
        /// The raw value can be out of range, for example after the list shrinks or a negative
        /// value is assigned; the SelectedIndex getter clamps it before anyone reads it.
        /// </summary>
        int selectedIndex;
        string name = StringTable.CachedText54();
        string subtitle = StringTable.ltj();
        bool isVisible = true;
        /// <summary>
        /// An empty value means "use Name"; the FolderName getter fills it in on first read.
        /// </summary>
        string folderName = StringTable.CachedText54();
        /// <summary>
        /// 文件夹内包含的试卷文件
        /// </summary>
        public List<LectureItem> Lectures = new List<LectureItem>();
        /// <summary>
        /// 文件夹备注
        /// </summary>
        string notes = StringTable.CachedText54();

        /// <summary>
        /// 文件夹名称
        /// </summary>
        public string Name
        {
            get { return name; }
            // Assigning Name only changes the directory path that GetItemDirectory derives;
            // nothing on disk moves. Rename is the method that moves the folder.
            set { name = value; }
        }
        /// <summary>
        /// 文件夹副标题
        /// </summary>
        public string Subtitle
        {
            get { return subtitle; }
            set { subtitle = value; }
        }
        /// <summary>
        /// 文件夹是否可见
        /// </summary>
        public bool IsVisible
        {
            get { return isVisible; }
            set { isVisible = value; }
        }
        /// <summary>
        /// 显示用的文件夹名称，未设置时使用文件夹名称
        /// </summary>
        public string FolderName
        {
            get
            {
                if (string.IsNullOrEmpty(folderName))
                {
                    // The fallback is written back into the field, so once FolderName has been
                    // read while empty, it keeps that Name even after a later rename.
                    folderName = Name;
                }
                return folderName;
            }
            set { folderName = value; }
        }
        /// <summary>
        /// 当前文件夹所在的试卷集文件夹
        /// </summary>
        public CourseModule Course
        {
            get { return course; }
        }
        /// <summary>
        /// 文件夹备注
        /// </summary>
        public string Notes
        {
            get { return notes; }
            set { notes = value; }
        }
        /// <summary>
        /// 试卷数量
        /// </summary>
        public int LectureCount
        {
            get { return Lectures.Count; }
        }
        /// <summary>
        /// 当前选择的试卷索引
        /// </summary>
        public int SelectedIndex
        {
            get
            {
                // Clamping here writes the corrected value back to the field, so reading the
                // property can change selectedIndex.
                ClampSelectedIndex();
                return selectedIndex;
            }
            set
            {
                // Only the upper bound is checked here. With 3 lectures, assigning 5 stores 2, but
                // assigning -4 stores -4 and the getter later turns it into 0. With no lectures,
                // assigning 0 stores -1.
                if (value >= Lectures.Count)
                {
                    selectedIndex = Lectures.Count - 1;
                    return;
                }
                selectedIndex = value;
            }
        }

        /// <summary>
        /// 试卷文件夹构造函数
        /// </summary>
        /// <param name="FolderName">试卷文件夹名称</param>
        /// <param name="cFolder">试卷集文件夹实例</param>
        public CourseTopic(string FolderName, CourseModule cFolder)
        {
            Name = FolderName;
            course = cFolder;
            // Because of this call, the folder and both of its subfolders exist on disk as soon as
            // the object is built.
            EnsureDirectories();
        }

        /// <summary>
        /// 添加一份新试卷
        /// </summary>
        /// <param name="ToBeFileName"></param>
        /// <param name="ToBeTitle"></param>
        /// <param name="FileType"></param>
        /// <returns></returns>
        public LectureItem AddLecture(string ToBeFileName, string ToBeTitle, string FileType)
        {
            // The new item is appended without a duplicate check or re-sort, unlike
            // AddLectureFromData; callers that need either must do it themselves.
            LectureItem cFileInfo = new LectureItem(ToBeFileName, ToBeTitle, FileType, this);
            Lectures.Add(cFileInfo);
            return cFileInfo;
        }
        #region 文件路径、文件夹操作
        /// <summary>
        /// 获得系统中的文件夹名称
        /// </summary>
        public string GetSafeFolderName()
        {
            // The on-disk directory name is the normalized Name, so two names that normalize to
            // the same text share one directory.
            return QuizHelpers.NormalizeText(Name);
        }
        /// <summary>
        /// 获得文件夹的路径
        /// </summary>
        /// <returns>文件夹路径</returns>
        public string GetItemDirectory()
        {
            // The directory sits directly under the course manifest path and changes whenever Name
            // changes.
            return Path.Combine(Course.GetManifestPath(), GetSafeFolderName());
        }
        public string GetFullPath() { return GetItemDirectory(); }
        /// <summary>
        /// 获得公共资料文件夹的路径
        /// </summary>
        /// <returns>公共资料文件夹路径</returns>
        public string GetContentDirectory()
        {
            // The content subfolder. TryCopyAttachment and ImportContentFiles copy files into it.
            return Path.Combine(GetItemDirectory(), StringTable.mqu());
        }
        /// <summary>
        /// 获得公共资料文件列表
        /// </summary>
        /// <returns></returns>
        public List<string> ListContentFiles()
        {
            // Lists only top-level files with full paths. Directory.GetFiles throws if the
            // subfolder was deleted after EnsureDirectories ran.
            return Directory.GetFiles(GetContentDirectory()).ToList();
        }
        /// <summary>
        /// 将文件备份到公共资料文件夹中
        /// </summary>
        /// <param name="FilePaths">文件全路径</param>
        public void ImportContentFiles(List<string> FilePaths)
        {
            // Each file keeps its own file name, and an existing file with that name is
            // overwritten. The first failing copy throws, and the files copied before it stay in
            // place.
            string contentDirectory = GetContentDirectory();
            foreach (string filePath in FilePaths)
            {
                FileInfo cFileInfo = new FileInfo(filePath);
                string targetPath = Path.Combine(contentDirectory, Path.GetFileName(filePath));
                cFileInfo.CopyTo(targetPath, true);
            }
        }
        /// <summary>
        /// 获得备份图片文件夹的路径
        /// </summary>
        /// <returns>备份图片文件夹的路径</returns>
        public string GetAttachmentDirectory()
        {
            // The attachment subfolder. ImportAttachments, TryCopyContent and MergeFrom copy files
            // into it.
            return Path.Combine(GetItemDirectory(), StringTable.mnl());
        }
        /// <summary>
        /// 获得备份图片文件列表
        /// </summary>
        /// <returns></returns>
        public List<string> ListAttachmentFiles()
        {
            // Like ListContentFiles, this lists only top-level files and throws if the subfolder
            // is missing.
            return Directory.GetFiles(GetAttachmentDirectory()).ToList();
        }
        /// <summary>
        /// 将文件备份到备份图文件夹中
        /// </summary>
        /// <param name="FilePaths">文件全路径</param>
        public void ImportAttachments(List<string> FilePaths)
        {
            // Works the same way as ImportContentFiles but targets the attachment subfolder.
            // MergeFrom uses it to bring over another topic's attachment files.
            string xPath = GetAttachmentDirectory();
            foreach (string afVerResUrl in FilePaths)
            {
                FileInfo cFileInfo = new FileInfo(afVerResUrl);
                string DesFilePath = Path.Combine(xPath, Path.GetFileName(afVerResUrl));
                cFileInfo.CopyTo(DesFilePath, true);
            }
        }
        /// <summary>
        /// 将文件备份到备份图文件夹中
        /// </summary>
        /// <param name="FilePaths">文件全路径</param>
        /// <param name="ToBeFileName">目标文件名</param>
        public bool TryCopyContent(string FilePaths, string ToBeFileName)
        {
            try
            {
                // The destination is the attachment subfolder, under the given name rather than
                // the source's name, and an existing file is overwritten.
                string xPath = GetAttachmentDirectory();
                string DesFilePath = Path.Combine(xPath, ToBeFileName);
                FileInfo cFileInfo = new FileInfo(FilePaths);
                cFileInfo.CopyTo(DesFilePath, true);
                return true;
            }
            catch
            {
                // Any exception, such as a missing source, a bad name or an IO error, becomes
                // false, so callers cannot tell which one happened.
                return false;
            }
        }
        /// <summary>
        /// 指定的一份新试卷是否已录入该文件夹
        /// </summary>
        public bool ContainsLecture(LectureItem cFileInfo)
        {
            // Membership uses LectureItem's equality, not its path; use FindLecture to match by
            // relative path.
            return Lectures.Contains(cFileInfo);
        }
        /// <summary>
        /// 该文件夹是否位于快照文件夹中
        /// </summary>
        /// <returns></returns>
        public bool IsOrphaned()
        {
            // True when the owning course no longer lists this topic, for example after ResetState
            // has called RemoveTopic.
            return !Course.Topics.Contains(this);
        }
        /// <summary>
        /// 将文件备份到公共资料文件夹中
        /// </summary>
        /// <param name="FilePaths">文件全路径</param>
        /// <param name="ToBeFileName">目标文件名</param>
        public bool TryCopyAttachment(string FilePaths, string ToBeFileName)
        {
            try
            {
                // The destination is the content subfolder, under the given name, overwriting any
                // existing file; any exception gives false.
                string xPath = GetContentDirectory();
                string DesFilePath = Path.Combine(xPath, ToBeFileName);
                FileInfo cFileInfo = new FileInfo(FilePaths);
                cFileInfo.CopyTo(DesFilePath, true);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 遍历试卷并进行处理
        /// </summary>
        /// <param name="action">遍历处理函数</param>
        public void ForEachLecture(Action<LectureItem> action)
        {
            foreach (var fileInfo in Lectures)
            {
                // A null action is skipped for every item. Adding or removing lectures inside the
                // action makes the foreach throw InvalidOperationException.
                action?.Invoke(fileInfo);
            }
        }
        /// <summary>
        /// 将指定的试卷从该文件夹中移除，但不会从系统内删除该试卷
        /// </summary>
        public void RemoveLecture(LectureItem cFileInfo)
        {
            Lectures.Remove(cFileInfo);
        }
        /// <summary>
        /// 根据文件名查找试卷
        /// </summary>
        /// <param name="FileName"></param>
        /// <param name="FileType"></param>
        /// <returns></returns>
        public LectureItem FindLecture(string FileName, string FileType = "")
        {
            foreach (var fileInfo in Lectures)
            {
                // An empty FileType matches every kind; otherwise the kind is compared ignoring
                // case.
                if (string.IsNullOrEmpty(FileType) || fileInfo.GetKind().Equals(FileType, StringComparison.OrdinalIgnoreCase))
                {
                    // The first match in list order wins, compared against the relative path
                    // ignoring case. If nothing matches, the method returns null.
                    if (FileName.Equals(fileInfo.GetRelativePath(), StringComparison.OrdinalIgnoreCase))
                    {
                        return fileInfo;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// 根据文件名查找试卷
        /// </summary>
        /// <param name="FileName"></param>
        /// <param name="FileType"></param>
        /// <returns></returns>
        public List<LectureItem> FindLectures(string FileName, string FileType = "")
        {
            List<LectureItem> List = new List<LectureItem>();
            foreach (var fileInfo in Lectures)
            {
                if (string.IsNullOrEmpty(FileType) || fileInfo.GetKind().Equals(FileType, StringComparison.OrdinalIgnoreCase))
                {
                    // Unlike FindLecture, matching is left to BelongsTo, so several lectures can
                    // be returned. The result is a new list, which MarkLectures relies on when it
                    // removes items while looping.
                    if (fileInfo.BelongsTo(FileName))
                    {
                        List.Add(fileInfo);
                    }
                }
            }
            return List;
        }
        /// <summary>
        /// 修改文件夹名称
        /// </summary>
        /// <param name="FolderName"></param>
        public void Rename(string FolderName)
        {
            // The old path must be read before Name changes, because GetItemDirectory derives it
            // from Name.
            string OldFolderPath = GetItemDirectory();
            // A change of letter case only updates Name and moves no directory.
            if (Name.Equals(FolderName, StringComparison.OrdinalIgnoreCase))
            {
                Name = FolderName;
                return;
            }
            else
            {
                string OldName = Name;
                Name = FolderName;
                string NewFolderPath = GetItemDirectory();
                // The paths are compared exactly. If the two names normalize to the same directory
                // name, nothing is moved.
                if (!OldFolderPath.Equals(NewFolderPath))
                {
                    try
                    {
                        // Directory.Move throws if the target directory already exists or the
                        // source is missing.
                        Directory.Move(OldFolderPath, NewFolderPath);
                    }
                    catch
                    {
                        // Restoring the old name before rethrowing keeps Name matching the
                        // directory that still exists on disk.
                        Name = OldName;
                        throw;
                    }
                }
            }
        }
        /// <summary>
        /// 如果文件夹路径不存在，则新建
        /// </summary>
        public void EnsureDirectories()
        {
            // The three directories are checked one by one; CreateDirectory would also create
            // missing parents, so the order only matters for clarity.
            string itemDirectory = GetItemDirectory();
            if (!Directory.Exists(itemDirectory))
            {
                Directory.CreateDirectory(itemDirectory);
            }
            string contentDirectory = GetContentDirectory();
            if (!Directory.Exists(contentDirectory))
            {
                Directory.CreateDirectory(contentDirectory);
            }
            string attachmentDirectory = GetAttachmentDirectory();
            if (!Directory.Exists(attachmentDirectory))
            {
                Directory.CreateDirectory(attachmentDirectory);
            }
        }
        /// <summary>
        /// 将文件索引限制在有效范围内，没有试卷时为-1
        /// </summary>
        public void ClampSelectedIndex()
        {
            // With 3 lectures, a stored -2 becomes 0 and a stored 7 becomes 2. With none, any
            // value becomes -1. The result is always -1 or a valid index.
            if (Lectures.Count == 0)
            {
                selectedIndex = -1;
            }
            else if (selectedIndex < 0)
            {
                selectedIndex = 0;
            }
            else if (selectedIndex >= Lectures.Count)
            {
                selectedIndex = Lectures.Count - 1;
            }
        }
        #endregion

        /// <summary>
        /// 获得当前选择的试卷信息，如果没有选择任何试卷或文件夹中没有任何试卷，返回null
        /// </summary>
        public LectureItem GetSelectedLecture()
        {
            // The getter clamps, so index is either -1 (empty list) or a valid position and the
            // indexer cannot go out of range.
            int index = SelectedIndex;
            if (index < 0)
            {
                return null;
            }
            return Lectures[index];
        }
        /// <summary>
        /// 将当前试卷文件夹从系统中移除
        /// </summary>
        public void ResetState()
        {
            // The topic is taken out of the course first; Course itself is not cleared, so
            // GetItemDirectory still resolves the path used for the delete.
            Course.RemoveTopic(this);
            //删除文件夹
            string itemDirectory = GetItemDirectory();
            if (Directory.Exists(itemDirectory))
            {
                // A recursive delete removes the subfolders, the cover image and every file under
                // the folder.
                Directory.Delete(itemDirectory, true);
            }
        }

        #region 标记管理
        /// <summary>
        /// 按标记删除试卷，如果标记名为空字符串，则删除全部试卷
        /// </summary>
        /// <param name="Label">标记名称</param>
        public void DeleteLectures(string Label)
        {
            // An empty or null label removes the whole topic, including its directory, not just
            // its lectures.
            if (string.IsNullOrEmpty(Label))
            {
                this.ResetState();
            }
            else
            {
                // Looping over a copy keeps the enumeration valid even if Remove changes Lectures.
                foreach (var fileInfo in new List<LectureItem>(Lectures))
                {
                    //如果指定的标记名为空或等于试卷的文件类型，符合标记操作的要求，则进行操作
                    if (string.IsNullOrEmpty(Label) || fileInfo.GetKind().Equals(Label, StringComparison.OrdinalIgnoreCase))
                    {
                        fileInfo.Remove();
                    }
                }
            }

        }
        /// <summary>
        /// 删除属于指定分组且类型匹配的试卷
        /// </summary>
        /// <param name="ToBeLabel">试卷所属的分组</param>
        /// <param name="Label">试卷类型，为空字符串时表示所有类型</param>
        public void MarkLectures(string ToBeLabel, string Label = "")
        {
            // FindLectures returns a fresh list, so removing items during this loop does not
            // disturb the enumeration.
            List<LectureItem> fileInfos = FindLectures(ToBeLabel);
            foreach (var fileInfo in fileInfos)
            {
                if (string.IsNullOrEmpty(Label) || fileInfo.GetKind().Equals(Label, StringComparison.OrdinalIgnoreCase))
                {
                    fileInfo.Remove();
                }
            }
        }
        /// <summary>
        /// 按指定的试卷设定试卷索引
        /// </summary>
        /// <param name="cFileInfo">指定的试卷信息</param>
        public void RemoveLectureAt(LectureItem cFileInfo)
        {
            // Selects the given lecture. If it is not in the list, IndexOf gives -1, which is
            // stored and then read back as 0 while the list has items.
            SelectedIndex = Lectures.IndexOf(cFileInfo);
        }
        #endregion

        #region 文件同步

        /// <summary>
        /// 获取当前文件的字典，方便按文件相对路径进行查找；
        /// </summary>
        /// <returns>当前文件字典，键是试卷的相对路径，值为试卷的具体信息</returns>
        public Dictionary<string, LectureItem> GetLectureDictionary()
        {
            // Relative paths are the keys and compared exactly. If two lectures share a path, the
            // later one replaces the earlier in the result.
            int kCount = LectureCount;
            Dictionary<string, LectureItem> lecturesByPath = new Dictionary<string, LectureItem>();
            for (int i = 0; i < kCount; i++)
            {
                var fileInfo = Lectures[i];
                lecturesByPath[fileInfo.GetRelativePath()] = fileInfo;
            }
            return lecturesByPath;
        }

        /// <summary>
        /// 将试卷列表按照传入的路径列表的顺序排序，不在列表中的试卷将被移除
        /// </summary>
        /// <param name="Keys">文件相对路径排序列表</param>
        public void LoadFromDictionary(List<string> Keys)
        {
            // The selection is captured as an object before the list is rebuilt, so it can be
            // found again at its new position.
            LectureItem selected = GetSelectedLecture();
            var lecturesByPath = GetLectureDictionary();
            var newList = new List<LectureItem>();
            foreach (var key in Keys)
            {
                // Keys with no matching lecture are skipped. A key given twice adds the same
                // lecture twice.
                if (lecturesByPath.ContainsKey(key))
                {
                    newList.Add(lecturesByPath[key]);
                }
            }
            // Lectures whose path is not in Keys are dropped from the list here; nothing is
            // deleted on disk.
            Lectures.Clear();
            Lectures.AddRange(newList);
            // 还原当前索引
            if (selected != null)
            {
                // Example: list A,B,C with B selected and Keys [C,B] gives C,B with index 1. If B
                // was dropped, IndexOf stores -1, and the getter reads it as 0.
                selectedIndex = Lectures.IndexOf(selected);
            }
        }
        /// <summary>
        /// 获得试卷文件的相对路径列表
        /// </summary>
        public List<string> GetLectureNames()
        {
            List<string> paths = new List<string>();
            foreach (var fileInfo in Lectures)
            {
                paths.Add(fileInfo.GetRelativePath());
            }
            return paths;
        }
        /// <summary>
        /// 将Lectures列表中的一个文件移动若干个位置，若为负数则向前移动，若为正数则向后移动
        /// </summary>
        /// <param name="cFileNameInfo">文件信息</param>
        /// <param name="offset"></param>
        public void MoveLecture(LectureItem cFileNameInfo, int offset)
        {
            // An item not in the list is ignored.
            int oldIndex = Lectures.IndexOf(cFileNameInfo);
            if (oldIndex < 0)
            {
                return;
            }
            // The target is not clamped. With 4 items, moving the one at index 1 by -2 gives -1,
            // which MoveLectureTo rejects without change.
            int newIndex = oldIndex + offset;
            MoveLectureTo(cFileNameInfo, newIndex);
        }

        /// <summary>
        /// 将Lectures列表中的一个文件移动到指定位置
        /// </summary>
        /// <param name="cFileNameInfo">文件信息</param>
        /// <param name="newIndex">新的索引值</param>
        public void MoveLectureTo(LectureItem cFileNameInfo, int newIndex)
        {
            int fileCount = LectureCount;
            // With zero or one lecture there is nothing to reorder.
            if (fileCount <= 1)
            {
                return;
            }
            int oldIndex = Lectures.IndexOf(cFileNameInfo);
            if (oldIndex < 0)
            {
                return;
            }
            // Read through the clamped getter before the list changes, so the same lecture stays
            // selected after the move.
            var crtFI = GetSelectedLecture();
            // Out-of-range targets are ignored rather than clamped.
            if (newIndex < 0 || newIndex >= fileCount || newIndex == oldIndex)
            {
                return;
            }
            // Removing first and then inserting at newIndex leaves the item exactly at newIndex.
            // Example: [A,B,C,D] with A moved to 2 becomes [B,C,D], then [B,C,A,D].
            Lectures.RemoveAt(oldIndex);
            Lectures.Insert(newIndex, cFileNameInfo);
            if (crtFI != null)
            {
                // Only the index changes; the selected object is the same one.
                selectedIndex = Lectures.IndexOf(crtFI);
            }

        }
        /// <summary>
        /// 将指定的一份试卷移动到列表中最后
        /// </summary>
        /// <param name="cFileInfo">指定的一份试卷</param>
        public void MoveLectureToEnd(LectureItem cFileInfo)
        {
            // With a single lecture MoveLectureTo returns early, and an item already last is left
            // alone because newIndex equals oldIndex.
            MoveLectureTo(cFileInfo, LectureCount - 1);
        }
        /// <summary>
        /// 获得文件夹的名称
        /// </summary>
        public string GetName()
        {
            return Name;
        }
        /// <summary>
        /// 获得当前文件夹所在的试卷集文件夹
        /// </summary>
        public Dialogs.Course GetCourse()
        {
            return Course;
        }
        /// <summary>
        /// 将当前试卷文件夹转换成字典格式
        /// </summary>
        /// <param name="sn">是否隐藏真实值，默认为false</param>
        /// <returns>字典格式的试卷文件夹</returns>
        public Dictionary<string, object> ToDictionary(bool sn = false)
        {
            Dictionary<string, object> cnKVDir = new Dictionary<string, object>();
            // FromDictionary reads these same keys back, so the two methods must stay in step.
            cnKVDir[StringTable.lwq()] = Name;
            cnKVDir[StringTable.mll()] = Notes;
            // When sn is true the stored index is always 0; otherwise the raw field is written
            // without clamping. The same flag is passed on to each lecture.
            cnKVDir[StringTable.mnn()] = sn ? 0 : selectedIndex;
            cnKVDir[StringTable.ofd()] = LectureCount;
            cnKVDir[StringTable.mmg()] = Subtitle;
            cnKVDir[StringTable.mlf()] = FolderName;
            cnKVDir[StringTable.off()] = IsVisible;
            List<Dictionary<string, object>> KVList = new List<Dictionary<string, object>>();
            foreach (var fileInfo in Lectures)
            {
                // The lecture list goes under the same key that FromDictionary reads it from.
                KVList.Add(fileInfo.ToStorageDictionary(sn));
            }
            cnKVDir[StringTable.mnp()] = KVList;
            return cnKVDir;
        }
        /// <summary>
        /// 将当前试卷文件夹转换成字典格式
        /// </summary>
        /// <returns>字典格式的试卷文件夹</returns>
        public Dictionary<string, object> ToSummary()
        {
            Dictionary<string, object> xnKVDir = new Dictionary<string, object>();
            xnKVDir[StringTable.lwq()] = Name;
            xnKVDir[StringTable.mll()] = Notes;
            xnKVDir[StringTable.ofd()] = LectureCount;
            xnKVDir[StringTable.mmg()] = Subtitle;
            xnKVDir[StringTable.mlf()] = FolderName;
            xnKVDir[StringTable.off()] = IsVisible;

            List<Dictionary<string, object>> fileList = new List<Dictionary<string, object>>();
            foreach (var fileInfo in Lectures)
            {
                // Unlike ToDictionary, this form has no selected index and uses each lecture's
                // ToDictionary, under a different list key.
                fileList.Add(fileInfo.ToDictionary());
            }
            xnKVDir[StringTable.mqu()] = fileList;
            return xnKVDir;
        }
        /// <summary>
        /// 从字典中导入文件夹
        /// </summary>
        /// <param name="dKV">文件夹字典</param>
        public bool FromDictionary(Dictionary<string, object> dKV)
        {
            // Lectures are appended to the existing list, not replaced. A zero count skips reading
            // the list. A missing key or bad value throws into the catch below and returns false,
            // and any lectures added before the failure stay in the list.
            try
            {
                //加载文件夹内的文件
                if (Convert.ToInt32(dKV[StringTable.ofd()]) > 0)
                {
                    List<Dictionary<string, object>> ctList = JsonHelper.GetList<Dictionary<string, object>>(dKV, StringTable.mnp());
                    foreach (var fileNameInfo in ctList)
                    {
                        string FileName = fileNameInfo[StringTable.KeyName()].ToString();
                        string DateTimeInfo = fileNameInfo[StringTable.KeyFolder()].ToString();
                        string FileType = fileNameInfo[StringTable.KeyKind()].ToString();
                        // The name, folder and kind given to the constructor first; FromDictionary
                        // then fills in the rest of the lecture's settings.
                        LectureItem cFileInfo = new LectureItem(FileName, DateTimeInfo, FileType, this);
                        cFileInfo.FromDictionary(fileNameInfo);
                        Lectures.Add(cFileInfo);
                    }
                }
                // The setter clamps only the upper bound, so a stored index past the end becomes
                // the last position.
                SelectedIndex = Convert.ToInt32(dKV[StringTable.mnn()]);//索引号在文件读取完成后才能赋值，否则会赋值失败
                Notes = dKV[StringTable.mll()].ToString();
                Subtitle = dKV[StringTable.mmg()].ToString();
                FolderName = dKV[StringTable.mlf()].ToString();
                if (dKV.ContainsKey(StringTable.off()))
                {
                    IsVisible = Convert.ToBoolean(dKV[StringTable.off()]);
                }

                return true;
            }
            catch
            {
                // Every failure reports only false; settings read before the failing key keep
                // their new values.
                return false;
            }
        }

        /// <summary>
        /// 将传入的另一个文件夹实例与当前文件中的试卷合并（用于快照文件夹合并到快照文件夹的情况）
        /// </summary>
        /// <param name="source"></param>
        public void MergeFrom(CourseTopic source)
        {
            // The path dictionary is built once. Source lectures that share a path with each other
            // are therefore all added, while those matching an existing lecture's path are
            // skipped.
            var lecturesByPath = GetLectureDictionary();
            foreach (var fileInfo in source.Lectures)
            {
                // Only the relative path decides whether a lecture already exists, compared
                // exactly.
                if (!lecturesByPath.ContainsKey(fileInfo.GetRelativePath()))
                {
                    LectureItem cFileInfo = AddLecture(fileInfo.GetName(), fileInfo.GetFolder(), fileInfo.GetKind());
                    //将试卷的配置复制到新建的试卷中
                    fileInfo.CopyTo(cFileInfo);
                }
            }
            // A source cover image replaces this topic's image.
            if (source.HasImage())
            {
                SaveImage(source.GetImagePath());
            }
            // The raw field is tested on purpose: the FolderName getter would fill it with Name
            // and never look empty.
            if (string.IsNullOrEmpty(folderName))
            {
                folderName = source.folderName;
            }
            //将非试卷的文件复制过来
            List<string> KeyLists = source.ListAttachmentFiles();
            // Attachment files are copied by name and overwrite files with the same name already
            // in this folder.
            ImportAttachments(KeyLists);
        }
        /// <summary>
        /// 统计已完成的试卷数量
        /// </summary>
        /// <returns>已完成的试卷数量</returns>
        public int CountCompleted()
        {
            int count = 0;
            // The lambda captures count and adds to it while ForEachLecture walks the list.
            ForEachLecture(cfileNameInfo =>
            {
                if (cfileNameInfo.IsComplete())
                {
                    count += 1;
                }
            });
            return count;
        }
        /// <summary>
        /// 获取试卷集的封面图片路径
        /// </summary>
        /// <returns>文件的完整路径</returns>
        public string GetImagePath()
        {
            // The cover image sits directly in the topic directory, beside the two subfolders.
            return Path.Combine(GetItemDirectory(), StringTable.ofg());
        }
        /// <summary>
        /// 判断是否存在试卷集的封面图片
        /// </summary>
        /// <returns>存在返回true，否则返回false</returns>
        public bool HasImage()
        {
            return File.Exists(GetImagePath());
        }
        /// <summary>
        /// 从试卷集文件夹内部读取封面图片
        /// </summary>
        public Image LoadImage()
        {
            // Returns null when no image exists rather than throwing.
            if (!HasImage())
            {
                return null;
            }
            return CustomGraphics.ImageFromFile(GetImagePath());
        }
        /// <summary>
        /// 复制封面图片
        /// </summary>
        public void SaveImage(string DesFilePath)
        {
            // The parameter is the image to read; it is written to this topic's image path. CopyTo
            // calls it on the target with the source topic's image path.
            Image image = CustomGraphics.ImageFromFile(DesFilePath);
            image.Save(GetImagePath());
            // The loaded image is released after saving so the source file is not kept open.
            image.Dispose();
        }
        /// <summary>
        /// 获得某个文件中包含的主观题和客观题的数量
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, string> GetStatistics() {
            Dictionary<string, string> nCntKV = new Dictionary<string, string>();
            int ObjectCount = 0;
            int SubjectCount = 0;

            foreach (var innerFileList in Lectures)
            {
                // Lectures where IsFile is true are counted under FileCountKey; all others are
                // counted under AttachmentCountKey.
                if (innerFileList.IsFile())
                {
                    SubjectCount += 1;
                }
                else
                {
                    ObjectCount += 1;
                }
            }

            // All values are strings. Example: 5 lectures with 2 files gives FileCountKey "2",
            // AttachmentCountKey "3" and ItemCountKey "5".
            nCntKV[StringTable.AttachmentCountKey()] = ObjectCount.ToString();
            nCntKV[StringTable.FileCountKey()] = SubjectCount.ToString();
            nCntKV[StringTable.ItemCountKey()] = LectureCount.ToString();
            nCntKV[StringTable.lwq()] = Name;
            nCntKV[StringTable.off()] = IsVisible.ToString();
            return nCntKV;
        }
        /// <summary>
        /// 获得主观题的数量
        /// </summary>
        /// <returns></returns>
        public int CountObjectiveLectures()
        {
            int SubjectCount = 0;
            foreach (var innerFileList in Lectures)
            {
                // Counts lectures where IsFile is true; this count plus CountNonObjectiveLectures
                // always equals LectureCount.
                if (innerFileList.IsFile())
                {
                    SubjectCount += 1;
                }
            }
            return SubjectCount;
        }
        /// <summary>
        /// 获得客观题的数量
        /// </summary>
        /// <returns></returns>
        public int CountNonObjectiveLectures()
        {
            int ObjectCount = 0;
            foreach (var innerFileList in Lectures)
            {
                // Counts every lecture that is not a file, which takes in tests, flashcards and
                // any other kind.
                if (!innerFileList.IsFile())
                {
                    ObjectCount += 1;
                }
            }
            return ObjectCount;
        }
        /// <summary>
        /// 获得试卷集的科目列表
        /// </summary>
        public List<string> GetDistinctTags()
        {
            List<string> allSubject = new List<string>();
            foreach (var fileInfo in Lectures)
            {
                // Each lecture's Attachments list is gathered into one list.
                allSubject.AddRange(fileInfo.Attachments);
            }
            // Distinct keeps the first occurrence of each entry in list order and compares values
            // exactly, with letter case mattering.
            allSubject = allSubject.Distinct().ToList();
            return allSubject;

        }
        /// <summary>
        /// 重命名主观题与客观题科目
        /// </summary>
        public void ReplaceSubject(bool IsObjective, string OldSubject, string ToBeSubject)
        {
            foreach (var fileInfo in Lectures)
            {
                // Only non-file lectures are checked, and only those whose IsObjective flag
                // matches the argument are renamed.
                if (!fileInfo.IsFile())
                {
                    LectureTestAttribute cFI = fileInfo.GetTest();
                    if (cFI.IsObjective == IsObjective)
                    {
                        // The subject is compared exactly, with letter case mattering.
                        if (cFI.Subject.Equals(OldSubject))
                        {
                            cFI.Subject = ToBeSubject;
                        }
                    }
                }
            }
        }
        public void ReplaceSeason(bool IsObjective, string OldSubject, string Season, string ToBeSubject)
        {
            foreach (var fileInfo in Lectures)
            {
                if (!fileInfo.IsFile())
                {
                    LectureTestAttribute cFI = fileInfo.GetTest();
                    if (cFI.IsObjective == IsObjective)
                    {
                        // Both subject and season must match exactly before the season is replaced
                        // with the new value.
                        if (cFI.Subject.Equals(OldSubject) && cFI.Season.Equals(Season))
                        {
                            cFI.Season = ToBeSubject;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 将文件夹内的试卷文件全部压缩后写入数据流中
        /// </summary>
        public bool ExportZip(Stream stream, string key)
        {
            int entryCount = 0;
            // leaveOpen is true, so the caller's stream stays usable after the archive is disposed
            // and its central directory has been written.
            using (ZipArchive innerZip = new ZipArchive(stream, ZipArchiveMode.Create, true))
            {
                foreach (var lecture in Lectures)
                {
                    // Only lectures that have a local file which is not missing are written to the
                    // archive.
                    if (lecture.HasLocalFile() && !lecture.IsMissingFile())
                    {
                        entryCount += 1;
                        // Entries are named by file name only, without folders, so lectures whose
                        // backup files share a name produce entries with the same name.
                        string fileNameInArchive = Path.GetFileName(lecture.GetBackupFileName());
                        using (Stream entryStream = innerZip.CreateEntry(fileNameInArchive, CompressionLevel.Optimal).Open())
                        {
                            using (Stream source = lecture.OpenStream(false, key))
                            {
                                source.CopyTo(entryStream);
                            }
                        }
                    }

                }
            }
            // With no entries the method returns false; the stream still holds an empty archive
            // and is not rewound.
            if (entryCount == 0)
            {
                return false;
            }
            else
            {
                // Rewinding lets the caller read the archive from the start; this needs a seekable
                // stream.
                stream.Seek(0, SeekOrigin.Begin);
                return true;
            }
        }
        /// <summary>
        /// 按关键特征对文件夹中的试卷分组，找出重复的试卷
        /// </summary>
        /// <returns>返回重复的文件列表</returns>
        public List<List<LectureItem>> GetDuplicateGroups()
        {
            //根据每个文件的关键特征进行分组
            Dictionary<string, List<LectureItem>> KeyList = new Dictionary<string, List<LectureItem>>();
            // Each lecture gets a text key, and lectures with equal keys are grouped together.
            foreach (var fileInfo in Lectures)
            {
                string Key = StringTable.CachedText54();
                if (fileInfo.IsTest())
                {
                    // The bool is turned into text, so an objective test with subject "Math" and
                    // season "Spring" gets the key "TrueMathSpring".
                    LectureTestAttribute cFI = fileInfo.GetTest();
                    //主观题与客观题的区分性在于科目和学期
                    Key = cFI.IsObjective + cFI.Subject + cFI.Season;
                }
                else if (fileInfo.IsFlashcard())
                {
                    // Flashcards are compared by the JSON of their answers, so equal answer sets
                    // give equal keys.
                    Key = JsonConvert.SerializeObject(fileInfo.GetAnswers());
                }
                else
                {
                    var file = fileInfo.GetFile();
                    //其他类型的文件只要类型识别是一样的就认为是一样的
                    Key = file.FileExtension + file.FileSize.ToString() + file.FileType;
                }
                // The first lecture with a key starts its group; later ones join it in list order.
                if (KeyList.ContainsKey(Key))
                {
                    KeyList[Key].Add(fileInfo);
                }
                else
                {
                    KeyList[Key] = new List<LectureItem>() { fileInfo };
                }
            }
            //重复的试卷的特征是一样的
            List<List<LectureItem>> duplicates = new List<List<LectureItem>>();
            foreach (List<LectureItem> group in KeyList.Values)
            {
                // Keys held by a single lecture are not duplicates and are left out.
                if (group.Count > 1)
                {
                    duplicates.Add(group);
                }
            }
            return duplicates;
        }
        /// <summary>
        /// 转换为较小体积的性能优化格式
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, object> ToMetadataDictionary()
        {
            // Holds only the settings, without name, index or lectures; ApplySettings reads it
            // back.
            return new Dictionary<string, object>()
            {
                { StringTable.mll(), Notes },
                { StringTable.mmg(),Subtitle },
                { StringTable.off(),IsVisible },
                { StringTable.mlf(), FolderName }
            };
        }
        /// <summary>
        /// 从较小体积的性能优化格式转化回来
        /// </summary>
        /// <returns></returns>
        public void ApplySettings(Dictionary<string, object> mergeTo)
        {
            // Each setting is applied only if its key is present, so a partial dictionary leaves
            // the other settings unchanged.
            if (mergeTo.ContainsKey(StringTable.mll()))
            {
                Notes = mergeTo[StringTable.mll()].ToString();
            }
            if (mergeTo.ContainsKey(StringTable.mmg()))
            {
                Subtitle = mergeTo[StringTable.mmg()].ToString();
            }
            if (mergeTo.ContainsKey(StringTable.off()))
            {
                IsVisible = Convert.ToBoolean(mergeTo[StringTable.off()]);
            }
            if (mergeTo.ContainsKey(StringTable.mlf()))
            {
                FolderName = mergeTo[StringTable.mlf()].ToString();
            }
        }
        /// <summary>
        /// 将当前文件夹的内容复制到传入的文件夹中
        /// </summary>
        /// <param name="innerFDir"></param>
        public void CopyFrom(IAppGateway innerFDir)
        {
            // The argument is the target: this folder's content is copied into it. A gateway that
            // is not a CourseTopic becomes null through the as cast.
            CopyTo(innerFDir as CourseTopic);
        }
        /// <summary>
        /// 将当前文件夹的试卷和设置复制到目标文件夹中
        /// </summary>
        /// <param name="target"></param>
        public void CopyTo(CourseTopic target)
        {
            // Copies are appended to the target's existing lectures with no duplicate check.
            foreach (var lecture in Lectures)
            {
                LectureItem copy = target.AddLecture(lecture.GetName(), lecture.GetFolder(), lecture.GetKind());
                lecture.CopyTo(copy);
            }

            // Name and FolderName are not copied, so the target keeps its own name and directory.
            target.Subtitle = Subtitle;
            target.IsVisible = IsVisible;
            target.Notes = Notes;

            // 复制封面图
            if (HasImage())
            {
                // The image is written into the target's directory under the target's image path.
                target.SaveImage(GetImagePath());
            }

        }
        /// <summary>
        /// 转换为较小体积的性能优化格式
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, object> ToExportDictionary()
        {
            // Like ToSummary but each lecture is written with ToExportDictionary, under its own
            // list key.
            Dictionary<string, object> frKV = new Dictionary<string, object>();
            frKV[StringTable.lwq()] = Name;
            frKV[StringTable.mll()] = Notes;
            frKV[StringTable.ofd()] = LectureCount;
            frKV[StringTable.mmg()] = Subtitle;
            frKV[StringTable.mlf()] = FolderName;
            frKV[StringTable.off()] = IsVisible;

            List<Dictionary<string, object>> fileInfos = new List<Dictionary<string, object>>();
            foreach (var fileInfo in Lectures)
            {
                fileInfos.Add(fileInfo.ToExportDictionary());
            }
            frKV[StringTable.ofh()] = fileInfos;
            return frKV;
        }
        /// <summary>
        /// These four members answer with fixed values for this type: never locked, never hidden,
        /// always valid, and always reported as a course module.
        /// </summary>
        public bool IsLocked()
        {
            return false;
        }
        public bool IsCourseModule()
        {
            return true;
        }
        public bool IsHidden()
        {
            return false;
        }
        public bool IsValid()
        {
            return true;
        }
        public Dictionary<string, object> ToJsonDictionary()
        {
            // The Lectures list object itself is placed in the dictionary, not a copy, and no
            // selected index is included.
            return new Dictionary<string, object>()
            {
                { StringTable.ofi(), Lectures },
                { StringTable.lwq(), Name },
                { StringTable.mll(), Notes },
                { StringTable.mmg(),Subtitle },
                { StringTable.off(),IsVisible },
                { StringTable.mlf(), FolderName }
            };
        }
        /// <summary>
        /// 从字典中读入额外的字段
        /// </summary>
        /// <param name="dKV"></param>
        public void LoadFromDictionary(Dictionary<string, object> dKV)
        {
            // Every key read here must exist or the indexer throws; IsVisible is not read, so it
            // keeps its current value.
            Notes = dKV[StringTable.mll()].ToString();
            Subtitle = dKV[StringTable.mmg()].ToString();
            // The whole list is replaced by a new one, which drops any existing lectures.
            Lectures = JsonHelper.GetList<LectureItem>(dKV, StringTable.ofi());
            FolderName = dKV[StringTable.mlf()].ToString();
        }
        /// <summary>
        /// 返回试题分析，用来生成自动纠错报告
        /// </summary>
        /// <param name="OfObj">客观题答题类</param>
        /// <param name="SfObj">主观题答题类</param>
        /// <returns>答案集合，键为试卷的完整路径，值为问题列表</returns>
        public Dictionary<string, List<string>> BuildAnswerMap(ContentFolder OfObj, ContentFolder SfObj)
        {
            Dictionary<string, List<string>> AllAnswer = new Dictionary<string, List<string>>();
            foreach (var fileInfo in Lectures)
            {
                ContentFolder fOf = OfObj;
                // Non-objective tests are checked against SfObj; every other lecture, including
                // objective tests and non-tests, is checked against OfObj.
                if (fileInfo.IsTest() && !fileInfo.GetTest().IsObjective)
                {
                    fOf = SfObj;
                }
                QuestionIssues cFAFO = new QuestionIssues(fileInfo, fOf);
                // Only lectures that have messages get an entry, keyed by full path.
                if (cFAFO.HasMessages())
                {
                    AllAnswer[fileInfo.GetFullPath()] = cFAFO.Messages;
                }
            }
            return AllAnswer;
        }
        /// <summary>
        /// 批量修改试卷参数的方法
        /// </summary>
        /// <param name="paramName">参数名称</param>
        /// <param name="paramValue">参数值</param>
        /// <returns>操作的文件数量</returns>
        public int BulkUpdate(string paramName, string paramValue, string Subject = "")
        {
            // With no Subject, fileInfos is Lectures itself rather than a copy; otherwise it is
            // FindLectures' filtered list.
            List<LectureItem> fileInfos = string.IsNullOrEmpty(Subject) ? Lectures : FindLectures(Subject);
            List<LectureItem> TestFileList = new List<LectureItem>();
            foreach (var fileInfo in fileInfos)
            {
                if (fileInfo.IsTest())
                {
                    TestFileList.Add(fileInfo);
                }
            }
            //将当前文件夹中所有科目修改为指定的值
            if (paramName.Equals(StringTable.ofj(), StringComparison.OrdinalIgnoreCase))
            {
                foreach (var fileInfo in fileInfos)
                {
                    // This setting applies to every selected lecture, not only tests. Empty pieces
                    // between separators are dropped, so an empty value clears the list.
                    fileInfo.Attachments = paramValue.Split(new string[] { StringTable.CachedText80() }, StringSplitOptions.RemoveEmptyEntries).ToList();
                }
                // The count returned here is the number of lectures touched, tests or not.
                return fileInfos.Count;
            }
            //将当前文件夹中的试卷参数修改为指定的值
            if (TestFileList.Count == 0)
            {
                // All the other settings exist only on tests, so without tests nothing is changed.
                return 0;
            }
            if (paramName.Equals(StringTable.ofk(), StringComparison.OrdinalIgnoreCase))
            {
                foreach (var testFile in TestFileList)
                {
                    // The question number is stored in upper case.
                    testFile.GetTest().QuestionNumber = paramValue.ToUpper();
                }
            }
            else if (paramName.Equals(StringTable.mam(), StringComparison.OrdinalIgnoreCase))
            {
                foreach (var testFile in TestFileList)
                {
                    testFile.GetTest().Mode = paramValue;
                }
            }
            else if (paramName.Equals(StringTable.ofl(), StringComparison.OrdinalIgnoreCase))
            {
                foreach (var testFile in TestFileList)
                {
                    // Convert.ToInt32 throws on non-numeric text. The same value is used for every
                    // item, so the first conversion fails before any lecture is changed.
                    testFile.GetTest().ObtainableMark = Convert.ToInt32(paramValue);
                }
            }
            else if (paramName.Equals(StringTable.ofm(), StringComparison.OrdinalIgnoreCase))
            {
                foreach (var testFile in TestFileList)
                {
                    testFile.GetTest().PassMark = Convert.ToInt32(paramValue);
                }
            }
            else if (paramName.Equals(StringTable.mkv(), StringComparison.OrdinalIgnoreCase))
            {
                foreach (var testFile in TestFileList)
                {
                    testFile.GetTest().Duration = Convert.ToInt32(paramValue);
                }
            }
            else
            {
                // An unknown parameter name changes nothing and returns 0.
                return 0;
            }
            return TestFileList.Count;

        }
        /// <summary>
        /// 按传入的路径列表重新设置试卷的名称和所在目录，并按路径列表的顺序排列试卷
        /// </summary>
        /// <param name="Paths">新的路径列表</param>
        /// <param name="Names">键为新路径，值为试卷当前的相对路径</param>
        /// <returns>操作结果</returns>
        public OperationResult AssignSubjects(List<string> Paths, Dictionary<string, string> Names)
        {
            // Every check runs before any lecture is changed, so a failed result leaves names,
            // folders and order as they were.
            if (LectureCount == 0)
            {
                return new OperationResult(false, StringTable.ofn());
            }
            List<LectureItem> cInfos = new List<LectureItem>();
            List<string[]> segs = new List<string[]>();
            // Duplicate paths are removed first, so a list with repeated entries can still match
            // the lecture count.
            Paths = Paths.Distinct().ToList();
            if (LectureCount != Paths.Count)
            {
                // Every lecture must get exactly one new path: with 3 lectures, 3 distinct paths
                // are required.
                return new OperationResult(false, string.Format(StringTable.ofo(), this.LectureCount, Paths.Count));
            }
            var lecturesByPath = GetLectureDictionary();
            //名称列表不一致的情况下返回错误信息
            foreach (var path in Paths)
            {
                // Names maps each new path to the lecture's current relative path, which is looked
                // up in the dictionary built before any changes.
                if (!Names.ContainsKey(path))
                {
                    return new OperationResult(false, StringTable.ngl() + path + StringTable.ofp());
                }
                string currentPath = Names[path];
                if (!lecturesByPath.ContainsKey(currentPath))
                {
                    return new OperationResult(false, StringTable.ngl() + currentPath + StringTable.ofq());
                }
                LectureItem cInfo = lecturesByPath[currentPath];
                // Empty segments are dropped, so leading, trailing or doubled separators do not
                // create empty folder names.
                var segments = path.Split(new string[] { StringTable.CachedText261() }, StringSplitOptions.RemoveEmptyEntries);
                // At least one folder segment plus a name are required; a bare name is rejected.
                if (segments.Length <= 1)
                {
                    return new OperationResult(false, StringTable.ngl() + path + StringTable.ofr());
                }
                // Names and folders are applied only after every path has passed its checks.
                segs.Add(segments);
                cInfos.Add(cInfo);
            }
            // Two new paths that map to the same lecture leave another lecture without a path,
            // which this count catches.
            int distinctCount = cInfos.Distinct().Count();
            if (distinctCount != LectureCount)
            {
                return new OperationResult(false, string.Format(StringTable.ofo(), this.LectureCount, distinctCount));
            }
            for (int i = 0; i < cInfos.Count; i++)
            {
                string[] segments = segs[i];
                // Example: segments [A, B, x] set the name to x and the folder to A and B joined
                // with the same separator used for splitting.
                cInfos[i].SetName(segments[segments.Length - 1]);
                string[] folderSegments = new string[segments.Length - 1];
                Array.Copy(segments, folderSegments, folderSegments.Length);
                cInfos[i].SetFolder(string.Join(StringTable.CachedText261(), folderSegments));
            }
            // The list is rebuilt in the order of Paths. The selected index is not adjusted and
            // may now point at a different lecture.
            this.Lectures.Clear();
            this.Lectures.AddRange(cInfos);
            return new OperationResult(true, string.Format(StringTable.ofs(), this.Lectures.Count, Name), null);
        }
        /// <summary>
        /// 按所在目录对试卷分组排序
        /// </summary>
        /// <param name="byRank">是否在每组内按排序值排序</param>
        public void SortLectures(bool byRank = false)
        {
            // 每个类型按照索引排序
            var sorted = Lectures.GroupBy(item => item.GetFolder() ?? string.Empty).SelectMany(group =>
            {
                // Ascending OrderBy is stable, so lectures with equal rank keep their previous
                // relative order.
                if (byRank)
                {
                    return from item in @group orderby item.GetSortRank() ascending select item;
                }
                return @group.AsEnumerable();
            }).ToList();
            // GroupBy keeps folders in order of first appearance and items in list order, and a
            // null folder is grouped with the empty one. Example: folders X,Y,X give X(first),
            // X(third), Y(second).
            this.Lectures.Clear();
            this.Lectures.AddRange(sorted);
        }
        /// <summary>
        /// 根据一个文件信息字典添加一个新的文件
        /// </summary>
        /// <param name="fDict"></param>
        /// <returns></returns>
        public OperationResult AddLectureFromData(Dictionary<string, object> fDict)
        {
            // These three keys must be present or the indexer throws rather than returning a
            // failed result.
            string FileName = fDict[StringTable.lwq()].ToString();
            string DateTimeInfo = fDict[StringTable.mlg()].ToString();
            string FileType = fDict[StringTable.mlh()].ToString();
            // Unknown types are rejected, and the message lists every allowed type.
            if (!LectureItem.GetTypes().Contains(FileType))
            {
                return new OperationResult(false, FileType + StringTable.oft() + string.Join(StringTable.CachedText367(), LectureItem.GetTypes()));
            }
            LectureItem cFileInfo = new LectureItem(FileName, DateTimeInfo, FileType, this);//第一次初始化试卷的特征值；
            // The relative path is validated before anything is added.
            OperationResult result = ValidationRules.ValidateTopics(cFileInfo.GetRelativePath());

            if (!result.Success())
            {
                return result;
            }
            // The duplicate check compares relative paths exactly, with letter case mattering,
            // unlike FindLecture.
            if (GetLectureNames().Contains(cFileInfo.GetRelativePath()))
            {
                return new OperationResult(false, StringTable.ngl() + cFileInfo.GetRelativePath() + StringTable.ofu() + Name + StringTable.CachedText128());
            }
            //对于文件类的试卷，校验源文件
            if (cFileInfo.IsFile())
            {
                // File lectures need an existing source path with an allowed extension; the file
                // is loaded before the lecture joins the list.
                if (!fDict.ContainsKey(StringTable.mnq()))
                {
                    return new OperationResult(false, StringTable.ofv());
                }
                string SourcePath = fDict[StringTable.mnq()].ToString();
                if (!System.IO.File.Exists(SourcePath))
                {
                    return new OperationResult(false, StringTable.ngl() + SourcePath + StringTable.ofw());
                }
                string FileExtension = Path.GetExtension(SourcePath);
                if (!LectureFileAttribute.IsValidFileExtension(FileExtension))
                {
                    return new OperationResult(false, StringTable.ngl() + FileExtension + StringTable.ofx());

                }
                cFileInfo.LoadFile(SourcePath);
            }
            // The lecture is added before FromDictionary runs, so an exception there leaves it in
            // the list.
            Lectures.Add(cFileInfo);
            cFileInfo.FromDictionary(fDict);
            // The new lecture, appended at the end, moves into its folder's group; this sort does
            // not reorder by rank.
            SortLectures(false);//按组件排序
            return new OperationResult(true, StringTable.ofy());
        }
        /// <summary>
        /// 按试卷类型（文件类试卷附加文件类型与来源）统计试卷数量
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, int> CountByName()
        {
            Dictionary<string, int> counts = new Dictionary<string, int>();
            ForEachLecture((cfileNameInfo) =>
            {
                // The plain kind is the key for non-file lectures.
                string FileName = cfileNameInfo.GetKind();
                if (cfileNameInfo.IsFile())
                {
                    // For files, the key adds file type and source, so files of the same kind but
                    // a different type or source are counted separately.
                    FileName = FileName + StringTable.pcs() + cfileNameInfo.GetFile().FileType + StringTable.pcs() + cfileNameInfo.GetFile().Source;
                }
                if (counts.ContainsKey(FileName))
                {
                    counts[FileName]++;
                }
                else
                {
                    counts[FileName] = 1;
                }
            });
            return counts;
        }
        /// <summary>
        /// 获得重复试卷的列表，键为重复试卷的完整路径拼接，值为重复数量
        /// </summary>
        /// <param name="sep">路径之间的分隔符</param>
        /// <returns></returns>
        public Dictionary<string, int> GetNameCounts(string sep = "\n")
        {
            // One entry is made for each duplicate group from GetDuplicateGroups.
            Dictionary<string, int> nameCounts = new Dictionary<string, int>();
            foreach (List<LectureItem> group in GetDuplicateGroups())
            {
                int count = group.Count;

                string key = StringTable.CachedText54();
                foreach (var lecture in group)
                {
                    // Every path is followed by sep, including the last. Example: two lectures p1
                    // and p2 with "\n" give the key "p1\np2\n" with value 2.
                    key = key + lecture.GetFullPath() + sep;
                }
                nameCounts[key] = count;
            }
            return nameCounts;

        }
        #endregion
    }
}
