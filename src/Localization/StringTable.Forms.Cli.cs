namespace Localization
{
	// Accessors of the command line whose value the program's own code needs in a form that a name
	// can't have: each holds the plainest value of that form which lets all its callers work.
	internal partial class StringTable
	{
		// Mode switches compared with each raw argument (CliApplication.Run and FilterArguments,
		// CliHelper.IsCliMode); otz is also a kind option of the request models: the option prefix
		// CachedText132 then the name.
		public static string otx() { return "-otx"; }
		public static string oty() { return "-oty"; }
		public static string otz() { return "-otz"; }

		// Option names that ParsedArgs keeps with their prefix and CommandContext and the request
		// models (src/App/Validation, src/Expressions) look up: the option prefix then the name.
		public static string nvw() { return "-nvw"; }
		public static string nvx() { return "-nvx"; }
		public static string nvy() { return "-nvy"; }
		public static string nvz() { return "-nvz"; }
		public static string nwa() { return "-nwa"; }
		public static string nwb() { return "-nwb"; }
		public static string nwc() { return "-nwc"; }
		public static string nwd() { return "-nwd"; }
		public static string AliasOption() { return "-AliasOption"; }
		public static string CompressedOption() { return "-CompressedOption"; }
		public static string EnableOption() { return "-EnableOption"; }
		public static string ExtensionsOption() { return "-ExtensionsOption"; }
		public static string ExtensionsOptionLong() { return "-ExtensionsOptionLong"; }
		public static string FileOption() { return "-FileOption"; }
		public static string FolderOption() { return "-FolderOption"; }
		public static string FolderOptionLong() { return "-FolderOptionLong"; }
		public static string IncludeDetailsOption() { return "-IncludeDetailsOption"; }
		public static string IncludeSummaryOption() { return "-IncludeSummaryOption"; }
		public static string InputOption() { return "-InputOption"; }
		public static string InputOptionLong() { return "-InputOptionLong"; }
		public static string ItemsOption() { return "-ItemsOption"; }
		public static string LabelOption() { return "-LabelOption"; }
		public static string LabelOptionLong() { return "-LabelOptionLong"; }
		public static string LimitsOption() { return "-LimitsOption"; }
		public static string ListOption() { return "-ListOption"; }
		public static string ModeOption() { return "-ModeOption"; }
		public static string ModeSelectOption() { return "-ModeSelectOption"; }
		public static string ModeSelectOptionLong() { return "-ModeSelectOptionLong"; }
		public static string OutputDirectoryOption() { return "-OutputDirectoryOption"; }
		public static string OutputDirectoryOptionLong() { return "-OutputDirectoryOptionLong"; }
		public static string PlatformOption() { return "-PlatformOption"; }
		public static string PlatformOptionLong() { return "-PlatformOptionLong"; }
		public static string QuotasOption() { return "-QuotasOption"; }
		public static string SharedOptionLong() { return "-SharedOptionLong"; }
		public static string ShowHeaderOption() { return "-ShowHeaderOption"; }
		public static string ShowTotalsOption() { return "-ShowTotalsOption"; }
		public static string UseCacheOption() { return "-UseCacheOption"; }
		public static string ValueOption() { return "-ValueOption"; }
		public static string VersionOption() { return "-VersionOption"; }
		public static string VersionOptionLong() { return "-VersionOptionLong"; }
		public static string oua() { return "-oua"; }
		public static string oub() { return "-oub"; }
		public static string ouc() { return "-ouc"; }
		public static string oud() { return "-oud"; }
		public static string oue() { return "-oue"; }
		public static string ouf() { return "-ouf"; }
		public static string ouj() { return "-ouj"; }
		public static string ouk() { return "-ouk"; }
		public static string oul() { return "-oul"; }
		public static string oum() { return "-oum"; }
		public static string oup() { return "-oup"; }
		public static string ouq() { return "-ouq"; }
		public static string ova() { return "-ova"; }
		public static string ovp() { return "-ovp"; }
		public static string ovs() { return "-ovs"; }
		public static string ovw() { return "-ovw"; }
		public static string owd() { return "-owd"; }
		public static string owq() { return "-owq"; }
		public static string oxy() { return "-oxy"; }
		public static string oxz() { return "-oxz"; }
		public static string oya() { return "-oya"; }
		public static string oyb() { return "-oyb"; }
		public static string oyc() { return "-oyc"; }
		public static string oyi() { return "-oyi"; }
		public static string oym() { return "-oym"; }
		public static string oyo() { return "-oyo"; }
		public static string oyp() { return "-oyp"; }
		public static string oyu() { return "-oyu"; }
		public static string oyv() { return "-oyv"; }
		public static string oyw() { return "-oyw"; }
		public static string ozn() { return "-ozn"; }
		public static string ozo() { return "-ozo"; }
		public static string ozp() { return "-ozp"; }
		public static string ozq() { return "-ozq"; }
		public static string ozr() { return "-ozr"; }
		public static string ozs() { return "-ozs"; }
		public static string ozt() { return "-ozt"; }
		public static string ozx() { return "-ozx"; }
		public static string ozy() { return "-ozy"; }
		public static string ozz() { return "-ozz"; }
		public static string paa() { return "-paa"; }
		public static string pab() { return "-pab"; }
		public static string pac() { return "-pac"; }
		public static string pad() { return "-pad"; }
		public static string pae() { return "-pae"; }
		public static string paf() { return "-paf"; }
		public static string pag() { return "-pag"; }
		public static string pah() { return "-pah"; }
		public static string pai() { return "-pai"; }
		public static string pav() { return "-pav"; }
		public static string paw() { return "-paw"; }
		public static string pax() { return "-pax"; }
		public static string pay() { return "-pay"; }
		public static string paz() { return "-paz"; }
		public static string pbb() { return "-pbb"; }
		public static string pbc() { return "-pbc"; }

		// Name rules matched with RegexValidator (ValidationRules.TextWithOptions, CreateTopicField,
		// CreateShortTitle) after their length rule: names are free text, so a pattern taking any.
		public static string ShortTitlePattern() { return ".*"; }
		public static string TextPattern() { return ".*"; }
		public static string TopicPattern() { return ".*"; }

		// Media references in question and lecture text (QuizKeys.MissingImageExemptPattern, used by
		// QuizQuestion, LectureItem, QuestionSet and QuestionIssues): the file name inside the
		// "[${name.ext}]" that ParagraphContent.ToHtml writes, each match taken as the file name.
		public static string mik() { return @"(?<=\[\$\{)[^}]+(?=\}\])"; }

		// File types of the question import and export (InputFileValidator and TemplateValidator in
		// aan.cs; ChecklistSession.ApplyRule, which picks the Word, JSON or spreadsheet reader by the
		// ending; DocumentReader's Word copy; TemplateSaver's templates; MiniExcel, which reads and
		// writes by the ending): an extension with its dot, the same on both sides.
		public static string CachedText504() { return ".docx"; }
		public static string luk() { return ".docx"; }
		public static string CachedText1859() { return ".json"; }
		public static string nun() { return ".json"; }
		public static string mkk() { return ".csv"; }
		public static string mkl() { return ".xlsx"; }

		// Modes of ComputeDistribution that LexiconOptions checks and ChecklistSession compares
		// (direct sampling, computed distribution): equal on both sides, the validator's names.
		public static string CachedText1836() { return "ntq"; }
		public static string ntq() { return "ntq"; }
		public static string CachedText1838() { return "nts"; }
		public static string nts() { return "nts"; }

		// Modes of ModeSettingsValidator, which lower-cases the typed mode before comparing it, and
		// CheckTrueFalseHandler: the name in lower case.
		public static string DefaultModeValue() { return "defaultmodevalue"; }
		public static string AlternateModeValue() { return "alternatemodevalue"; }

		// Search pattern of the lecture folder conversion (LectureFileConverter.ConvertLectureFolder,
		// which then picks the files by extension): every file.
		public static string mtb() { return "*"; }

		// Padding around the card path separator in ContentFolder.FindByPath and FindAllByPath (the
		// paths that mlk's card commands take), a regex fragment: none, so a path joined with the
		// separator alone, as QuestionSet and QuizQuestion join it, splits.
		public static string ogc() { return ""; }

		// Numbering styles of the sets ComputeDistribution makes (LexiconOptions checks mzs, lua or
		// lub as typed; ChecklistSession and QuizHelpers.FormatNumber upper-case it and compare it
		// with mhe, mhf, mhg): the validator's names in upper case.
		public static string mhe() { return "MZS"; }
		public static string mhf() { return "LUA"; }
		public static string mhg() { return "LUB"; }
	}
}
