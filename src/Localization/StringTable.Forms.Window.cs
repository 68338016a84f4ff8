namespace Localization
{
	// Accessors of the window (start screen, main window, menus and their dialogs) whose value the
	// program's own code needs in a form that a name can't have: the plainest value of that form
	// which lets all their callers work, one value per accessor.
	internal partial class StringTable
	{
		// The bars' back colour, parsed with ColorTranslator.FromHtml (ThemeColors.TertiaryBackColor:
		// toolbar, status bar, tab strip, start screen tiles), which the white accent text and the
		// white selected tab are drawn on: grey.
		public static string nji() { return "#808080"; }

		// The project file's extension, added to a new project's name (ContentPackage.OpenOrCreate)
		// and matched at its end (PackageCommands, BuildArchiveHandler): a dot and the name.
		public static string mms() { return ".mms"; }

		// The deploy archive's extension, added to the export folder's path for
		// ZipFile.CreateFromDirectory (QuizPackageWriter.WritePackage): a zip archive's.
		public static string ZipExtension() { return ".zip"; }

		// Extensions of the lecture file types (DialogHelpers.ExportFolderDialog, compared with
		// Path.GetExtension in LectureFileConverter; MaterialTreeView's icons, NotationToHTMLClass,
		// AlertInput, and appended to file names in EditorControl, ImageReviewer, QuizPackageWriter,
		// ParagraphContent, MaterialTreeView) and of the encrypted copy (LectureFileConverter): a dot
		// and the name in lower case (AlertInput and EditorControl compare lower-cased extensions);
		// PNG's extension where EditorControl saves ImageFormat.Png under it.
		public static string mkd() { return ".mkd"; }
		public static string mke() { return ".mke"; }
		public static string mkg() { return ".mkg"; }
		public static string mki() { return ".mki"; }
		public static string mkm() { return ".mkm"; }
		public static string mle() { return ".mle"; }
		public static string CachedText141() { return ".png"; }
		public static string CachedText142() { return ".cachedtext142"; }

		// File-dialog filters: the project file (StartForm.OpenContent; MainMenu's switch and merge
		// with the extension mms as slot), the settings file to import (MainMenu.ImportFile, its
		// extension nny as slot, a file the program doesn't write), a lecture file to encrypt
		// (DialogHelpers.OpenFileAndImport, any file), a replacement lecture file
		// (NavigationBar.updateMaterial, its own extension put after each part).
		public static string ContentFileFilter() { return "ContentFileFilter|*.mms"; }
		public static string nnq() { return "nnq|*{0}"; }
		public static string nnx() { return "nnx|*{0}"; }
		public static string nny() { return ".*"; }
		public static string nlf() { return "nlf|*.*"; }
		public static string FileFilter() { return "FileFilter|*"; }
		public static string AnyFileFilter() { return "|AnyFileFilter|*"; }

		// The path separator that QuizHelpers.CopyDirectoryFiltered appends and compares with a
		// path's last character, and that NotationToHTMLClass appends to a folder; the same
		// character MathConverter, MathTextConverter, Operation and FunctionCall put before a
		// command: the backslash, which Mono takes in paths with MONO_IOMAP=all.
		public static string CachedText93() { return "\\"; }

		// Input patterns of the dialogs' fields (ValidationRules, ExamSettingsDialog,
		// ExportSettingsDialog), matched after their length or range rule: any text where the length
		// rule is all, a whole number, a number with an optional fraction, a field that is not blank.
		public static string LengthFieldPattern() { return ".*"; }
		public static string TextRulePattern() { return ".*"; }
		public static string LicensedServerPattern() { return ".*"; }
		public static string NameRulePattern() { return ".*"; }
		public static string NumberPattern() { return @"^\d+$"; }
		public static string FloatPattern() { return @"^\d+(\.\d+)?$"; }
		public static string RequiredFieldPattern() { return @"\S"; }

		// Date and time formats: the date pickers' custom format, whose text the exam settings
		// store and set back and which Mono's picker parses exactly, the stored default exam time
		// "0" of DeployProjectSettings among them (ControlFactory.CreateDatePicker,
		// ExamSettingsDialog), also the test planner's times (TestPlanner): the hour, with an
		// empty literal so that it is not read as a one-letter standard format; the pickers'
		// starting text in it; the planner's default test time, parsed with the long time pattern;
		// the planner's day, dates and shares, the report range
		// (ControlFactory.CreateDateRangePickers) and the licence dates (Transaction): standard ones.
		public static string TimeFormat() { return "H''"; }
		public static string TimeNow() { return "0"; }
		public static string DefaultTestTime() { return "00:00:00"; }
		public static string DayFormat() { return "dddd"; }
		public static string DateFormat() { return "d"; }
		public static string AltDateFormat() { return "D"; }
		public static string ReportDateFormat() { return "d"; }
		public static string PercentFormat() { return "P"; }

		// string.Format templates of the test planner (TestPlanner), the folder conversion's result
		// (LectureFileConverter), the checklist report's and the deploy's issue lines (MainMenu) and
		// the autosave and auto-export intervals, told apart by their label (ExportSettingsDialog):
		// the name and its slots.
		public static string TestDateLabelFormat() { return "TestDateLabelFormat {0}"; }
		public static string ScheduleLineFormat() { return "ScheduleLineFormat {0} {1} {2} {3} {4} {5}"; }
		public static string NewTestDateTitleFormat() { return "NewTestDateTitleFormat {0}"; }
		public static string EstimateFormat() { return "EstimateFormat {0}"; }
		public static string mtd() { return "mtd {0} {1}"; }
		public static string IntervalFormat() { return "IntervalFormat {0}"; }
		public static string onq() { return "onq {0} {1} {2}"; }
		public static string onz() { return "onz {0} {1} {2}"; }

		// Keys of the exam settings dialog's fields, whose values DeployProjectSettings.SetSettings
		// applies to the property of that name (ExamSettingsDialog; also keys of the save's
		// statistics and the deploy manifest): the property's name.
		public static string ContentNameKey() { return "ContentName"; }
		public static string ContentVersionKey() { return "ContentVersion"; }
		public static string ContentIdKey() { return "ContentID"; }
		public static string CompanyKey() { return "CompanyName"; }
		public static string AuthorIdKey() { return "AuthorID"; }
		public static string RevisionKey() { return "Revision"; }
		public static string SeasonNameKey() { return "SeasonName"; }
		public static string SyllabusKey() { return "Syllabus"; }
		public static string LicensedServerKey() { return "LicensedServer"; }
		public static string ExampleUsernameKey() { return "DefaultExampleUsername"; }
		public static string ExamTimeKey() { return "DefaultExamTime"; }
		public static string EnableExamModeKey() { return "EnableExamMode"; }
		public static string EnableExamTimeKey() { return "EnableExamTime"; }
		public static string EnableShuffleQuestionKey() { return "EnableShuffleQuestion"; }
		public static string EnableShuffleOptionKey() { return "EnableShuffleOption"; }
		public static string DefaultShuffleQuestionKey() { return "DefaultShuffleQuestion"; }
		public static string DefaultShuffleOptionKey() { return "DefaultShuffleOption"; }

		// The page limits offered by the application settings, read back with Convert.ToInt32 and
		// preselected by the stored limit (ExportSettingsDialog; CachedText230 is also a question
		// number offered by LectureTestPanel): whole numbers, in their order.
		public static string PageLimitChoice1() { return "1"; }
		public static string PageLimitChoice2() { return "2"; }
		public static string PageLimitChoice3() { return "3"; }
		public static string PageLimitChoice4() { return "4"; }
		public static string PageLimitChoice5() { return "5"; }
		public static string PageLimitChoice6() { return "6"; }
		public static string PageLimitChoice7() { return "7"; }
		public static string PageLimitChoice8() { return "8"; }
		public static string PageLimitChoice9() { return "9"; }
		public static string CachedText230() { return "10"; }

		// The national test type's course quotas, a JSON object of counts (TestPlanner.ApplyTemplate):
		// the empty object.
		public static string DefaultCourseQuotas() { return "{}"; }
	}
}
