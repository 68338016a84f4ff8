/*
 * Gathers the string keys, labels, file names, extensions and regular expressions shared by
 * quizzes and content packages, plus a few helpers. Most members are constants. The Regex and
 * string static fields are built from StringTable values when the type is first used. The helpers
 * build the standard label list, derive 32-character keys by double hashing, test a value against
 * three special strings, and join path parts.
 */
using System.Collections.Generic;
using System;
using Content;
using Localization;
using App.Search;

namespace Dialogs
{
    class QuizKeys
    {
        public const string TildeMarker = "~~";
        public const string QueKey = "que";
        public const string AnsKey = "ans";
        public const string SolutionKey = "sol";
        public const string TopTag = "top";
        public const string QuestionSetKey = "queset";
        public const string IdKey = "id";
        public const string MarkKey = "mrk";
        public const string GroupNumberKey = "gpn";
        public const string NodeKey = "node";
        public const string NodeTextKey = "ntxt";
        public const string ContentTypeKey = "ct";
        public const string QuestionNodesKey = "qnodes";
        /// <summary>
        /// The patterns below look for this marker, escaped there as \\*instr\\*.
        /// </summary>
        public const string InstructionMarker = "*instr*";
        /// <summary>
        /// Multiline makes ^ and $ in the StringTable pattern apply to each line, and IgnoreCase
        /// drops letter case, so headers match anywhere in a multi-line text.
        /// </summary>
        public static System.Text.RegularExpressions.Regex InstructionHeaderPattern = new System.Text.RegularExpressions.Regex(StringTable.mih(), System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Multiline);
        /// <summary>
        /// The lookarounds keep the markers out of the match, and the alternation lets the body
        /// cross line breaks. The star is greedy, so "*instr*a*instr* x *instr*b*instr*" matches
        /// "a*instr* x *instr*b", running from the first marker to the last.
        /// </summary>
        public const string InstructionBlockPattern = "(?<=\\*instr\\*)(\\n|\\r|\\r\\n|.)*(?=\\*instr\\*)";
        public static System.Text.RegularExpressions.Regex ReferenceCasePattern = new System.Text.RegularExpressions.Regex(StringTable.mii(), System.Text.RegularExpressions.RegexOptions.IgnoreCase);
        /// <summary>
        /// Matches a marker with nothing but whitespace before it; ^ means the start of the input
        /// unless the caller adds Multiline.
        /// </summary>
        public const string InstructionStartPattern = "^\\s*\\*instr\\*";
        /// <summary>
        /// Built from the same StringTable pattern and options as InstructionHeaderPattern, so both
        /// match the same text.
        /// </summary>
        public static System.Text.RegularExpressions.Regex InstructionHeaderPatternAlt = new System.Text.RegularExpressions.Regex(StringTable.mih(), System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Multiline);
        /// <summary>
        /// Same text as InstructionBlockPattern, and just as greedy.
        /// </summary>
        public const string InstructionBodyPattern = "(?<=\\*instr\\*)(\\n|\\r|\\r\\n|.)*(?=\\*instr\\*)";
        /// <summary>
        /// Takes the marker together with the whitespace before it and any whitespace or line
        /// breaks after it, so replacing a match also removes the blank lines that follow.
        /// </summary>
        public const string InstructionTrailingPattern = "\\s*\\*instr\\*[\\s\\n\\r]*";
        public static System.Text.RegularExpressions.Regex ContentBlockPattern = new System.Text.RegularExpressions.Regex(StringTable.mij(), System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Multiline);
        /// <summary>
        /// QuestionIssues reports a missing image only when ImageReferencePattern matches the
        /// rendered text and this exemption does not.
        /// </summary>
        public static System.Text.RegularExpressions.Regex MissingImageExemptPattern = new System.Text.RegularExpressions.Regex(StringTable.mik());
        public static System.Text.RegularExpressions.Regex ImageReferencePattern = new System.Text.RegularExpressions.Regex(StringTable.mil());
        /// <summary>
        /// Captures one dotted name between two "*#" markers, for example "fig1.png" in
        /// "*#fig1.png*#". The group is optional, so "*#*#" gives an empty match, and a name with
        /// two dots such as "a.b.c" does not match.
        /// </summary>
        public const string ReferencePattern = "(?<=\\*\\#)(\\w+\\.\\w+)?(?=\\*\\#)";
        /// <summary>
        /// The plain labels below repeat these three values, so ObjectiveTypeLabel equals
        /// ObjectiveLabel, and each such pair is interchangeable in comparisons.
        /// </summary>
        public const string ObjectiveTypeLabel = "objective";
        public const string TheoryTypeLabel = "theory";
        public const string LectureTypeLabel = "lecture";
        public const string ObjectiveLabel = "objective";
        public const string TheoryLabel = "theory";
        public const string LectureLabel = "lecture";
        public const string HomeStateKey = "home_state";
        public const string RawKey = "raw";
        public const string DeployKey = "deploy";
        /// <summary>
        /// BreadcrumbSeparator is the same character with spaces around it, so text joined with one
        /// does not split cleanly on the other.
        /// </summary>
        public const string GreaterThanSeparator = ">";
        public const string BreadcrumbSeparator = " > ";
        /// <summary>
        /// Read from StringTable once when the type is initialized; the field stays writable, so a
        /// later assignment changes it for every reader.
        /// </summary>
        public static string DefaultTitle = StringTable.mim();
        public const string MediaKey = "media";
        public const string ReservedKey = "iafsawii";
        public const string ContentTcsFile = "content.tcs";
        /// <summary>
        /// Extensions keep their leading dot, the same form that Path.GetExtension returns.
        /// </summary>
        public const string TcsExtension = ".tcs";
        public const string TcpExtension = ".tcp";
        public const string TdcExtension = ".tdc";
        public const string MaterialKey = "material";
        public const string IconKey = "icon";
        public const string NameKey = "name";
        public const string DataKey = "data";
        public const string ItemKey = "item";
        public const string CurrentKey = "current";
        public const string TopicKey = "topic";
        public const string SeasonKey = "season";
        public const string SubjectKey = "subject";
        public const string QuestionKey = "question";
        public const string CountKey = "count";
        public const string CompulsoryKey = "compulsory";
        public const string NumberListKey = "number_list";
        public const string DefaultNoQuestionKey = "default_no_question";
        public const string DefaultSeasonIndexKey = "default_season_index";
        public const string CodeKey = "code";
        public const string RevisionKey = "revision";
        public const string DeployFilesKey = "deploy_files";
        public const string QuizKey = "quiz";
        public const string MaxTopicPerQuestionKey = "max_topic_per_question";
        public const string ItemCountKey = "item_count";
        public const string QuestionCountKey = "question_count";
        public const string IsObjectiveKey = "is_objective";
        public const string TypeKey = "type";
        public const string DescriptionKey = "description";
        public const string TagKey = "tag";
        public const string FileKey = "file";
        public const string FileTypeKey = "file_type";
        public const string FilePathKey = "file_path";
        public const string FileExtensionKey = "file_extension";
        public const string TestKey = "test";
        public const string VtRoleKey = "vt_role";
        public const string MaterialLabel = "material";
        public const string MaterialsKey = "materials";
        public const string ChecklistKey = "checklist";
        public const string ClassesKey = "classes";
        public const string ContentsKey = "contents";
        /// <summary>
        /// The answer-type names are uppercase and may contain spaces, unlike the lowercase keys
        /// around them.
        /// </summary>
        public const string NoneAnswerType = "NONE";
        public const string ShortTextAnswerType = "SHORT TEXT ANSWER";
        public const string LongTextAnswerType = "LONG TEXT ANSWER";
        public const string ImageAnswerType = "IMAGE";
        public const string VoiceNoteAnswerType = "VOICE NOTE";
        public const string VideoAnswerType = "VIDEO";
        public const string AnyFileAnswerType = "ANY FILE";
        public const string TableAnswerType = "TABLE";
        public const string ContentNameKey = "contentname";
        public const string ContentVersionKey = "contentversion";
        public const string ContentIdKey = "contentid";
        public const string CompanyNameKey = "companyname";
        public const string AuthorIdKey = "authorid";
        public const string RevisionLabel = "revision";
        /// <summary>
        /// Differs from QuestionCountKey only by the missing underscore, so the two are separate
        /// keys.
        /// </summary>
        public const string QuestionCountTotalKey = "questioncount";
        public const string ObjectiveQuestionCountKey = "objective_questioncount";
        public const string TheoryQuestionCountKey = "theory_questioncount";
        public const string LectureMaterialCountKey = "lecture_materialcount";
        public const string ProjectSettingsKey = "project_settings";
        public const string DefaultExamModeKey = "defaultexammode";
        public const string DefaultExamTimeKey = "defaultexamtime";
        public const string EnableExamModeKey = "enableexammode";
        public const string EnableExamTimeKey = "enableexamtime";
        public const string EnableShuffleQuestionKey = "enableshufflequestion";
        public const string EnableShuffleOptionKey = "enableshuffleoption";
        public const string DefaultShuffleQuestionKey = "defaultshufflequestion";
        public const string DefaultShuffleOptionKey = "defaultshuffleoption";
        public const string DefaultExampleUsernameKey = "defaultexampleusername";
        public const string SeasonNameKey = "seasonname";
        public const string SyllabusKey = "syllabus";
        public const string LicensedServerKey = "licensedserver";
        
        /// <summary>
        /// A new list is built on each call, so callers may change theirs freely; it holds 22
        /// StringTable entries in a fixed order.
        /// </summary>
        public static List<string> StandardLabels()
        {
            return new List<string>() {
                StringTable.mhi(),
                StringTable.mhj(),
                StringTable.mhk(),
                StringTable.mhl(),
                StringTable.mhm(),
                StringTable.mhn(),
                StringTable.mho(),
                StringTable.mhp(),
                StringTable.mhq(),
                StringTable.mhr(),
                StringTable.mhs(),
                StringTable.mht(),
                StringTable.mhu(),
                StringTable.mhv(),
                StringTable.mhw(),
                StringTable.mhx(),
                StringTable.mhy(),
                StringTable.mhz(),
                StringTable.mia(),
                StringTable.mib(),
                StringTable.mic(),
                StringTable.mid()
            };
        }
        /// <summary>
        /// Hashes the key, places the key between two copies of that hash, hashes the result and
        /// keeps the first 32 characters. Substring throws if the hash text is shorter than 32.
        /// </summary>
        public static string ComputeHash32(string key)
        {
            return CryptoHelper.Hash(CryptoHelper.Hash(key) + key + CryptoHelper.Hash(key)).Substring(0, 32);
        }
        /// <summary>
        /// Applies ComputeHash32 to a fixed StringTable value.
        /// </summary>
        public static string ComputeDefaultKey()
        {
            return ComputeHash32(StringTable.lsx());
        }
        /// <summary>
        /// string.Equals compares ordinally and with case, and a null value matches none of the
        /// three strings, giving false.
        /// </summary>
        public static bool IsSpecialValue(string value)
        {
            return StringTable.mie().Equals(value)||StringTable.mif().Equals(value)||StringTable.mig().Equals(value);
        }

        public const int RetryLimit = 3;
        public const string MergeInfoKey = "mergeinfo";
        /// <summary>
        /// Like DefaultTitle, this is loaded from StringTable when the type is initialized and
        /// stays writable afterwards.
        /// </summary>
        public static string FallbackLabelText = StringTable.min();
        public const string MconfTdlFile = "mconf.tdl";
        public const string ResFolder = "res";
        public const string DataFolderName = "data";
        public const string MiscFolder = "misc";
        public const string AdvFolder = "adv";
        public const string AppFolder = "app";
        public const string ColFolder = "col";
        public const string EmFolder = "em";
        public const string NoteTdsFile = "note.tds";
        public const string LemExtension = ".lem";
        /// <summary>
        /// A null or empty pathname returns filename alone, with no leading separator: ("",
        /// "a.txt") gives "a.txt", while ("dir", "a.txt") gives "dir", the StringTable separator,
        /// then "a.txt".
        /// </summary>
        public static string JoinWithSeparator(string pathname,string filename){
            if(string.IsNullOrEmpty(pathname))
                return filename;
            return pathname+StringTable.CachedText261()+filename;
        }
        public const string TestCountKey = "test_count";
        public const string FileCountKey = "file_count";
        public const string MaterialCountKey = "material_count";
        public const string SubjectCountKey = "subject_count";
        public const string BackupSuffix = "_backup";
        public const string BackupContentFile = "backup_content.out";
        public const string AboutPage = "About";
        public const string RegistrationPage = "Registration";
        public const string AboutKey = "about";
        public const string PrizeKey = "prize";
        public const string SubjectsKey = "subjects";
        public const string ComSubjectsKey = "com_subjects";
        public const string NoSubjectsKey = "no_subjects";
        public const string NoCompetitionKey = "no_competition";
        public const string NoAwardeeKey = "no_awardee";
        public const string StandardNoQuestionKey = "standard_no_question";
        public const string CompetitionKey = "competition";
        public const string TimelineKey = "timeline";
        public const string DurationKey = "duration";
        /// <summary>
        /// Has the same value as DataKey and DataFolderName, just as MaterialLabel equals
        /// MaterialKey and RevisionLabel equals RevisionKey.
        /// </summary>
        public const string DataFieldKey = "data";
        public const string RoundKey = "round";
        public const string ChallengeTextFile = "challenge.txt";
        public const string DucTextFile = "duc.txt";
        public const string RmfExtension = ".rmf";
    }
}
