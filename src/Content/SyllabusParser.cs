/*
 * Describes content packages and lecture files. The settings and checklist classes are plain
 * property bags; they copy themselves, or load from and dump to dictionaries, by reflection over
 * their public instance properties. LectureFileAttribute reads a file from disk once, in its path
 * constructor. It maps the extension to a type string through a static table. Then, depending on
 * that type, it reads the media duration, the PDF page count and text, or the plain text, and
 * turns the text into a comma-separated keyword list. Callers then ask for the type through the Is
 * predicates and copy records with Clone.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Content
{
    class DeployProjectSettings
    {
        public string ContentName { get; set; } = "";
        public string ContentVersion { get; set; } = "";
        public string ContentID { get; set; } = "";
        public string CompanyName { get; set; } = "";
        public string AuthorID { get; set; } = "";
        public string Revision { get; set; } = "1";
        public string DefaultExamMode { get; set; } = "Slowdown";
        public string DefaultExamTime { get; set; } = "0";
        public bool EnableExamMode { get; set; } = true;
        public bool EnableExamTime { get; set; } = true;
        public bool EnableShuffleQuestion { get; set; } = true;
        public bool EnableShuffleOption { get; set; } = true;
        public bool DefaultShuffleQuestion { get; set; } = true;
        public bool DefaultShuffleOption { get; set; } = true;
        public string DefaultExampleUsername { get; set; } = "rgb(255,212,161)";
        public string SeasonName { get; set; } = "Spring";
        public string Syllabus { get; set; } = "";
        public string LicensedServer { get; set; } = "";
        /// <summary>
        /// Keys match property names case-insensitively, and keys with no matching property are
        /// skipped. Each string goes through Convert.ChangeType, so "false" or "False" becomes a
        /// bool for the flag properties. Text such as "yes" throws FormatException, and keys
        /// handled before it stay applied.
        /// </summary>
        public void SetSettings(Dictionary<string, string> data)
        {
            Type classType = GetType();
            foreach(String key in data.Keys)
            {
                string value = data[key];
                System.Reflection.PropertyInfo property = classType.GetProperty(key, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.IgnoreCase);
                if (property != null)
                {
                    property.SetValue(this, Convert.ChangeType(value, property.PropertyType));
                }
            }
        }

        /// <summary>
        /// Works like the string overload, but for values that may already have their target type;
        /// a bool value is stored as it is, and a string value is still converted.
        /// </summary>
        public void SetSettings(Dictionary<string, object> data)
        {
            Type classType = GetType();
            foreach (String key in data.Keys)
            {
                object value = data[key];
                System.Reflection.PropertyInfo property = classType.GetProperty(key, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.IgnoreCase);
                if (property != null)
                {
                    property.SetValue(this, Convert.ChangeType(value, property.PropertyType));
                }
            }
        }

        /// <summary>
        /// Every public instance property goes out under its exact declared name, so passing the
        /// result back to SetSettings(Dictionary&lt;string, object&gt;) restores the same values.
        /// </summary>
        public Dictionary<string, object> GetSettings()
        {
            Dictionary<string, object> retObj = new Dictionary<string, object>();
            var propertyInfos = GetType().GetProperties(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
            for (int i = 0; i < propertyInfos.Length; ++i)
            {
                var propertyInfo = propertyInfos[i];
                retObj[propertyInfo.Name] = propertyInfo.GetValue(this);
            }
            return retObj;
        }
    }
    class MaterialCompletionChecklist
    {
        public bool CheckDescription { get; set; } = false;
        public bool CheckTags { get; set; } = false;
        public bool CheckVirtualTutorRole { get; set; } = false;
        public int QuestionNumber { get; set; } = 0;
        public int ObtainableMark { get; set; } = 0;
        public int PassMark { get; set; } = 0;
        public int EnableTutor { get; set; } = 0;
        public int AllowTestRetake { get; set; } = 0;
        public string TestMode { get; set; } = "";
        public int TestDuration { get; set; } = 0;
        public MaterialCompletionChecklist() { }
        /// <summary>
        /// Copies the value of each public instance property from the source by reflection, so any
        /// public property added to this class is copied without editing the constructor; a null
        /// source throws at GetType.
        /// </summary>
        public MaterialCompletionChecklist(MaterialCompletionChecklist existingChecklist)
        {
            var propertyInfos = existingChecklist.GetType().GetProperties(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.IgnoreCase);
            for (int i = 0; i < propertyInfos.Length; ++i)
            {
                var propertyInfo = propertyInfos[i];
                if (propertyInfo != null)
                {
                    propertyInfo.SetValue(this, propertyInfo.GetValue(existingChecklist));
                }
            }
        }
    }

    class TestCompletionChecklist
    {
        public int ExplanationLength { get; set; } = 0;
        public bool CheckTopic { get; set; } = false;
        public bool CheckLevel { get; set; } = false;
        public int OptionPerQuestion { get; set; } = 0;
        public int Mark { get; set; } = 0;
        public TestCompletionChecklist(){}
        /// <summary>
        /// Reflection copy of every public instance property, the same way as the
        /// MaterialCompletionChecklist copy constructor.
        /// </summary>
        public TestCompletionChecklist(TestCompletionChecklist existingChecklist)
        {
            var propertyInfos = existingChecklist.GetType().GetProperties(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.IgnoreCase);
            for (int i = 0; i < propertyInfos.Length; ++i)
            {
                var propertyInfo = propertyInfos[i];
                if (propertyInfo != null)
                {
                    propertyInfo.SetValue(this, propertyInfo.GetValue(existingChecklist));
                }
            }
        }
    }

    class LectureFileAttribute
    {
        public string Filename { get; set; } = "";
        public string FileType { get; set; } = "";
        public string FileExtension { get; set; } = "";
        public long FileSize { get; set; }
        public double Duration { get; set; }
        public string Keywords { get; set; } = "";
        public int PageCount { get; set; }
        /// <summary>
        /// Largest number of phrases SetKeyword keeps from the ranked list.
        /// </summary>
        public const int MAX_KEYWORDS = 12;
        public const string IMAGE_TYPE = "IMAGE";
        public const string PDF_TYPE = "PDF";
        public const string VIDEO_TYPE = "VIDEO";
        public const string AUDIO_TYPE = "AUDIO";
        public const string TEXT_TYPE = "TEXT";
        public const string SPREADSHEET_TYPE = "SHEET";
        public const string ZIP_TYPE = "ZIP";
        /// <summary>
        /// New records count as local; IsLocalSource also treats a null or empty Source as local.
        /// </summary>
        public string Source { get; set; } = LOCAL_SOURCE;
        public string Key { get; set; } = "";
        public const string LOCAL_SOURCE = "LOCAL";
        public const string REMOTE_SOURCE = "REMOTE";
        public const string URL_SOURCE = "URL";
        /// <summary>
        /// Uses the file-dialog filter format: display text and semicolon-separated patterns
        /// alternate, separated by '|'. The remote variant below only adds the .rmf entry.
        /// </summary>
        public const string FILE_FILTER = "Lecture Files (*.png;*.jpg;*.pneg;*.jpeg;*.mp3;*.wav;*.mp4;*.txt;*.html;*.csv;*.xlsx;*.pdf;*.zip) | *.png;*.jpg;*.pneg;*.jpeg;*.mp3;*.wav;*.mp4;*.txt;*.html;*.csv;*.xlsx;*.pdf;*.zip;|Image Files (*.png;*.jpg;*.pneg;*.jpeg;)|*.png;*.jpg;*.pneg;*.jpeg;|Video Files (*.mp4;) | *.mp4; | Audio Files (*.mp3;*.wav;) | *.mp3;*.wav; | Text Files (*.txt;*.html;) | *.txt;*.html; | PDF (*.pdf;) | *.pdf; | Spreadsheet (*.csv;*.xlsx;) | *.csv;*.xlsx; | Zip File (*.zip;) | *.zip;";
        public const string FILE_WITH_REMOTE_FILTER = "Lecture Files (*.png;*.jpg;*.pneg;*.jpeg;*.mp3;*.wav;*.mp4;*.txt;*.html;*.csv;*.xlsx;*.pdf;*.zip) | *.png;*.jpg;*.pneg;*.jpeg;*.mp3;*.wav;*.mp4;*.txt;*.html;*.csv;*.xlsx;*.pdf;*.zip;|Image Files (*.png;*.jpg;*.pneg;*.jpeg;)|*.png;*.jpg;*.pneg;*.jpeg;|Video Files (*.mp4;) | *.mp4; | Audio Files (*.mp3;*.wav;) | *.mp3;*.wav; | Text Files (*.txt;*.html;) | *.txt;*.html; | PDF (*.pdf;) | *.pdf; | Spreadsheet (*.csv;*.xlsx;) | *.csv;*.xlsx; | Zip File (*.zip;) | *.zip; | Remote Data File (*.rmf) | *.rmf;";
        public const string REMOTE_FILE_FILTER = "Remote Lecture Data File (*.rmf) | *.rmf;";
        /// <summary>
        /// Entries keep the leading dot because Path.GetExtension returns it that way. No extension
        /// appears in two lists, so each extension maps to at most one type.
        /// </summary>
        public static string[] IMAGE_EXTENSION = { ".png", ".jpg", ".pneg", ".jpeg" };
        public static string[] VIDEO_EXTENSION = { ".mp4" };
        public static string[] AUDIO_EXTENSION = { ".mp3", ".wav" };
        public static string[] PDF_EXTENSION = { ".pdf" };
        public static string[] TEXT_EXTENSION = { ".txt", ".html", ".RTF" };
        public static string[] SHEET_EXTENSION = { ".csv", ".xlsx" };
        public static string[] ZIP_EXTENSION = { ".zip" };
        public static Dictionary<string, string[]> AllExtensionMap = new Dictionary<string, string[]>();
        /// <summary>
        /// Fills the map keyed by the type constants; GetFileTypeFromExtension,
        /// AllValidFileExtensions and IsValidFileExtension all read only this map.
        /// </summary>
        static LectureFileAttribute()
        {
            AllExtensionMap = new Dictionary<string, string[]>();
            AllExtensionMap[IMAGE_TYPE] = IMAGE_EXTENSION;
            AllExtensionMap[VIDEO_TYPE] = VIDEO_EXTENSION;
            AllExtensionMap[AUDIO_TYPE] = AUDIO_EXTENSION;
            AllExtensionMap[PDF_TYPE] = PDF_EXTENSION;
            AllExtensionMap[TEXT_TYPE] = TEXT_EXTENSION;
            AllExtensionMap[SPREADSHEET_TYPE] = SHEET_EXTENSION;
            AllExtensionMap[ZIP_TYPE] = ZIP_EXTENSION;

        }
        /// <summary>
        /// Matching ignores case, so ".PDF" returns PDF_TYPE. An unknown extension, or one without
        /// its dot, returns "", which makes every type predicate false.
        /// </summary>
        public string GetFileTypeFromExtension(string extension)
        {
            foreach (string key in AllExtensionMap.Keys)
            {
                if (AllExtensionMap[key].Contains(extension, StringComparer.OrdinalIgnoreCase))
                {
                    return key;
                }
            }
            return "";
        }

        public LectureFileAttribute() { }
        /// <summary>
        /// Reads the file from disk: FileInfo.Length throws if the file does not exist. Because
        /// FileType holds exactly one value, at most one of the three enrichment steps below runs.
        /// </summary>
        public LectureFileAttribute(string fullFilename)
        {
            Filename = Path.GetFileName(fullFilename);
            FileExtension = Path.GetExtension(fullFilename);
            var fileInformation = new FileInfo(fullFilename);
            FileSize = fileInformation.Length;
            FileType = GetFileTypeFromExtension(FileExtension);

            if (IsMedia())
            {
                SetMediaProperty(fullFilename);
            }

            if (IsPDF())
            {
                SetPdfProperty(fullFilename);
            }

            if (IsText())
            {
                // Text files are read whole into memory before keyword extraction.
                SetKeyword(File.ReadAllText(fullFilename));
            }
        }
        /// <summary>
        /// Joins the text of every page, using zero-based page indexes and a newline after each
        /// page, then derives keywords from the combined text before closing the document.
        /// </summary>
        private void SetPdfProperty(string fullFilename)
        {
            var pdfDoc = PdfiumViewer.PdfDocument.Load(fullFilename);
            PageCount = pdfDoc.PageCount;
            string text = "";
            for (int i = 0; i < PageCount; i++)
            {
                text += pdfDoc.GetPdfText(i) + "\n";
            }
            SetKeyword(text);
            pdfDoc.Dispose();


        }

        /// <summary>
        /// Keeps the first MAX_KEYWORDS keys in the order TextParser.RakeScore yields them, so with
        /// 30 scored phrases only the first 12 go into Keywords; fewer phrases give a shorter list,
        /// and none gives "".
        /// </summary>
        private void SetKeyword(string text)
        {
            var scoreList = TextParser.RakeScore(text, 4);
            int index = 0;
            var keywordList = new List<string>();
            foreach (var kp in scoreList)
            {
                ++index;
                keywordList.Add(kp.Key);
                if (index >= MAX_KEYWORDS)
                {
                    break;
                }
            }
            Keywords = string.Join(",", keywordList);
        }

        /// <summary>
        /// Tries MediaInfo first; if it yields no parseable duration, falls back to the Windows
        /// Media Player object. Returns false, leaving Duration unchanged, when neither gives a
        /// usable value.
        /// </summary>
        private bool SetMediaProperty(string fullFilename)
        {
            MediaInfoLib.MediaInfo mediaInfo = new MediaInfoLib.MediaInfo();
            mediaInfo.Open(fullFilename);
            string duration = mediaInfo.Get(MediaInfoLib.StreamKind.General, 0, "Duration");
            // MediaInfo reports the general duration in milliseconds, so "90500" becomes 90.5
            // seconds.
            if (double.TryParse(duration, out var number))
            {
                Duration = number / 1000.0;
                return true;
            }
            //If err try Windows Media Player Library.


            WMPLib.WindowsMediaPlayer wmp = new WMPLib.WindowsMediaPlayer();
            var test = wmp.newMedia(fullFilename);
            // Accepts the fallback value only below 86400 seconds (one day).
            if (test.duration < 60.0 * 60.0 * 24.0) //override maximum.
            {
                this.Duration = test.duration;
                return true;
            }
            return false;

        }

        public bool IsImage()
        {
            return FileType.Equals(IMAGE_TYPE);
        }

        public bool IsPDF()
        {
            return FileType.Equals(PDF_TYPE);
        }

        public bool IsVideo()
        {
            return FileType.Equals(VIDEO_TYPE);
        }

        public bool IsMedia()
        {
            return IsAudio() || IsVideo();
        }

        public bool IsAudio()
        {
            return FileType.Equals(AUDIO_TYPE);
        }

        public bool IsText()
        {
            return FileType.Equals(TEXT_TYPE);
        }

        /// <summary>
        /// Checks the extension, not the type, so an ".rtf" file is both IsText and IsRichText.
        /// </summary>
        public bool IsRichText()
        {
            return FileExtension.Equals(".RTF", StringComparison.OrdinalIgnoreCase);
        }

        public bool IsHTML()
        {
            return FileExtension.Equals(".html", StringComparison.OrdinalIgnoreCase);
        }

        public bool IsSpreadsheet()
        {
            return FileType.Equals(SPREADSHEET_TYPE);
        }

        public bool IsZip()
        {
            return FileType.Equals(ZIP_TYPE);
        }

        /// <summary>
        /// Builds a new record through the parameterless constructor, which does not touch the
        /// disk, then copies every public instance property value by reflection; the constants and
        /// static tables are not properties and stay shared.
        /// </summary>
        public LectureFileAttribute Clone()
        {
            LectureFileAttribute clone = new LectureFileAttribute();
            var propertyInfos = this.GetType().GetProperties(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.IgnoreCase);
            for (int i = 0; i < propertyInfos.Length; ++i)
            {
                var propertyInfo = propertyInfos[i];
                if (propertyInfo != null)
                {
                    propertyInfo.SetValue(clone, propertyInfo.GetValue(this));
                }
            }
            return clone;
        }

        public bool IsLocalSource()
        {
            return string.IsNullOrEmpty(Source) || Source.Equals(LOCAL_SOURCE);
        }
        /// <summary>
        /// Exact, case-sensitive comparison with the constant, unlike the null-tolerant local
        /// check.
        /// </summary>
        public bool IsRemoteSource()
        {
            return Source.Equals(REMOTE_SOURCE);
        }
        public bool IsUrlSource()
        {
            return Source.Equals(URL_SOURCE);
        }

        /// <summary>
        /// Concatenates the extension lists in the map's enumeration order; the entries keep their
        /// leading dots.
        /// </summary>
        public static List<string> AllValidFileExtensions()
        {
            List<string> rList = new List<string>();
            foreach (var kv in AllExtensionMap)
            {
                rList.AddRange(kv.Value);
            }
            return rList;
        }

        /// <summary>
        /// Case-insensitive membership test across all types; the argument must include the leading
        /// dot.
        /// </summary>
        public static bool IsValidFileExtension(string ext)
        {
            foreach (var kv in AllExtensionMap)
            {
                if (kv.Value.Contains(ext, StringComparer.OrdinalIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
