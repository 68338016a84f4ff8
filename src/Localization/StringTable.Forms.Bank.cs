namespace Localization
{
	// Accessors of the question bank, the materials tab and the per-question tools whose value the
	// program's own code needs in a form that a name can't have: each holds the plainest value of
	// that form which lets all its callers work, and no words but its own name.
	internal partial class StringTable
	{
		// Start cell of the spreadsheet import (QuizImporter.ImportSpreadsheetAnswers): a cell name.
		public static string mrv() { return "A1"; }

		// Patterns of the question import (QuizImporter, QuestionRowParser): a header cell whose
		// group 1 is an action map key; a field line "name: value" whose value is group 2 of the
		// answer pattern and group 1 of the others.
		public static string mrx() { return "^(\\w+)"; }
		public static string msj() { return "^\\w+\\s*:"; }
		public static string msk() { return "^(msk)\\s*:(.*)$"; }
		public static string msl() { return "^msl\\s*:(.*)$"; }
		public static string msm() { return "^msm\\s*:(.*)$"; }
		public static string msn() { return "^msn\\s*:(.*)$"; }
		public static string mso() { return "^mso\\s*:(.*)$"; }


		// A new notebook's sequence, read by its number field (SettingsDialog: CreateNumberField,
		// 1 to 10000) and saved as an array of numbers (Notebook): one number.
		public static string DefaultSequence() { return "1"; }

		// Word numbering (DocumentReader, ParagraphContent): the WordprocessingML namespace, whose
		// num element and numId attribute the reader looks up.
		public static string lul() { return "http://schemas.openxmlformats.org/wordprocessingml/2006/main"; }
		public static string NumberElementName() { return "num"; }
		public static string NumberIdAttributeName() { return "numId"; }

		// The keywords page (KeywordPage, TermHighlighter, QuestionFormatter.FormatPadded): the
		// pattern of a word it counts, the separator its keyword lists are joined with and split
		// by, and string.Format templates, the name followed by their slots.
		public static string TermPattern() { return "\\w+"; }
		public static string WordSeparator() { return ","; }
		public static string KeywordCountFormat() { return "KeywordCountFormat {0}"; }
		public static string PaddedFormat() { return "PaddedFormat {0} {1}"; }

		// string.Format templates of the per-question panels and the file viewer: the counts of
		// find and replace and the summary (FindReplacePanel, SummaryPanel), the topic counts
		// (TopicStatsPanel), the checklist's issue count (ChecklistView), a PDF's page count
		// and size (FileInfoPanel), the confirmation of a delete (QuestionTreePanel, SplitPanel):
		// the name and its slots.
		public static string CountFormat() { return "CountFormat {0}"; }
		public static string NotebookTopicCountFormat() { return "NotebookTopicCountFormat {0} {1}"; }
		public static string SetTopicCountFormat() { return "SetTopicCountFormat {0} {1}"; }
		public static string IssueCountFormat() { return "IssueCountFormat {0}"; }
		public static string PageCountFormat() { return "PageCountFormat {0}"; }
		public static string FileSizeFormat() { return "FileSizeFormat {0} {1}"; }
		public static string DeleteConfirmFormat() { return "DeleteConfirmFormat {0}"; }

		// string.Format templates of the clustering result (CardClusterer): a group's number, the
		// count of flagged groups, and a question's entry with its twelve slots.
		public static string oij() { return "oij {0}"; }
		public static string oik() { return "oik {0}"; }
		public static string oig() { return "oig {0} {1} {2} {3} {4} {5} {6} {7} {8} {9} {10} {11}"; }

		// The image review's page label (ImageReviewer): the page's number and the page count.
		public static string mbh() { return "mbh {0} {1}"; }

		// The separator that a lecture's tags and its file's keywords are split by before they are
		// merged (LectureItem; LectureFileAttribute joins the keywords with a comma): a pattern.
		public static string KeywordSeparatorPattern() { return ","; }

		// Separators that the answers are joined with (DocumentExporter, QuestionFormatter and
		// the messages) and split by (QuestionRowParser): one character.
		public static string CachedText367() { return ","; }
		public static string mmw() { return ","; }

		// Extensions of the files the program writes and reads: Word (DocumentReader, TemplateSaver,
		// the import validators), Excel and CSV (DocumentExporter, TemplateSaver, MaterialTreeView,
		// the import validators), JSON (QuestionTreePanel's exports).
		public static string ExcelExtension() { return ".xlsx"; }
		public static string CsvExtension() { return ".csv"; }
		public static string JsonExtension() { return ".json"; }

		// The floating panels' text colour, the line numbers' colour and the option counter's hover
		// fill, parsed with ColorTranslator.FromHtml (ThemeColors.TooltipColor: FloatingPanelBase,
		// ControlFactory, OptionEditor): dark, as the panels' text sits on a light back colour.
		public static string njq() { return "#000000"; }

		// File-dialog filters (QuestionTreePanel's imports, DocumentExporter's exports, the
		// materials tab's file and download lectures, which take a file of any kind): the name,
		// then the extension the program reads or writes there; the export filter is built as
		// prefix, extension, middle, extension, suffix.
		public static string WordFilterText() { return "WordFilterText|*.docx"; }
		public static string ExcelFilterText() { return "ExcelFilterText|*.xlsx;*.csv"; }
		public static string PdfFilter() { return "PdfFilter|*.pdf"; }
		public static string org() { return "org|*.*"; }
		public static string orh() { return "orh|*.*"; }
		public static string ExportFilterMiddle() { return "|*"; }
		public static string ExportFilterSuffix() { return ""; }
	}
}
