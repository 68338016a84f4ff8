namespace Localization
{
	// Accessors whose value the program's own code needs in a form that a name can't have. Each
	// holds the plainest value of that form which lets all its callers work, and no words but its
	// own name; one value per accessor, shared by all its callers. The groups stand by form:
	// colours, the empty text, characters and separators, command-line switches and option names,
	// patterns, string.Format templates, formats, file-dialog filters, extensions and file names,
	// names that the code looks up, markup and scripts, and values that callers compare or parse.
	internal partial class StringTable
	{
		// Back colours parsed with ColorTranslator.FromHtml (ThemeColors, ColorSwatchPanel,
		// EditorForm, QuestionStrip, ToggleSwitch; lvn is also compared with a font name in
		// FormattedRun): light.
		public static string CachedText337() { return "#FFFFFF"; }
		public static string CachedText352() { return "#FFFFFF"; }
		public static string lvn() { return "#FFFFFF"; }
		public static string njj() { return "#FFFFFF"; }
		public static string njk() { return "#FFFFFF"; }
		public static string njm() { return "#FFFFFF"; }
		public static string njo() { return "#FFFFFF"; }
		public static string njs() { return "#FFFFFF"; }
		public static string njt() { return "#FFFFFF"; }
		public static string nju() { return "#FFFFFF"; }
		public static string njv() { return "#FFFFFF"; }
		public static string njw() { return "#FFFFFF"; }
		public static string StripAccentColor() { return "#FFFFFF"; }
		public static string kng() { return "#FFFFFF"; }

		// Line and border colours parsed with ColorTranslator.FromHtml (ThemeColors, ControlFactory,
		// ColorSwatchPanel, ToggleSwitch): grey, seen on a light back colour.
		public static string CachedText357() { return "#808080"; }
		public static string njl() { return "#808080"; }
		public static string njp() { return "#808080"; }
		public static string njr() { return "#808080"; }
		public static string BorderColorHtml() { return "#808080"; }
		public static string DividerColorHtml() { return "#808080"; }
		public static string kkp() { return "#808080"; }

		// The sketch canvases' accent (ColorSwatchPanel): the ink on white items in the light theme and
		// the items' back colour under white ink in the dark one: grey.
		public static string AccentColorHtml() { return "#808080"; }

		// Fore, text and dark colours parsed with ColorTranslator.FromHtml (ThemeColors' link colour,
		// EditorForm's dark back colour, ToggleSwitch's knob), and ThemeColors' accent and active
		// colours, which show on white and under white: dark. The accent (CachedText355) is the text
		// of the toolbar's and status bar's items on the grey bars, the line of LineLabel and of the
		// list items, the menu icons' tint and the start screen's back colour under its title and
		// logo; the tabs' text and the marked option chip's fill are derived from it. The active
		// colour (njn) fills the round buttons, ChecklistItem, ModalDialog's bar buttons and a
		// switched-on ToggleSwitch under its white thumb, and is the option chips' ring and number
		// and the floating panels' border.
		public static string CachedText342() { return "#000000"; }
		public static string DarkBackColorHtml() { return "#000000"; }
		public static string kni() { return "#000000"; }
		public static string CachedText355() { return "#000000"; }
		public static string njn() { return "#000000"; }

		// Colours parsed with ColorTranslator.FromHtml that are back colours under white text and also
		// lines on white: the bars' (ThemeColors.TertiaryBackColor: toolbar, status bar, tab strip,
		// start screen tiles, under the white accent text), the menu buttons' and the sketch grid's
		// (CachedText335), the buttons' of ControlFactory.CreateButton: grey.
		public static string nji() { return "#808080"; }
		public static string CachedText335() { return "#808080"; }
		public static string PrimaryColorHtml() { return "#808080"; }

		// The floating panels' text colour, the line numbers' colour and the option counter's hover
		// fill, parsed with ColorTranslator.FromHtml (ThemeColors.TooltipColor: FloatingPanelBase,
		// ControlFactory, OptionEditor): dark, as the panels' text sits on a light back colour.
		public static string njq() { return "#000000"; }

		// The empty text, which callers compare with, start values from, and pass as an empty
		// filter, path or secret (CachedText54 in well over a hundred places): "".
		public static string CachedText54() { return ""; }

		// The option prefix of ParsedArgs, which MathConverter, ExpressionGroup, Transaction and the
		// function rules also use as the minus sign: one character.
		public static string CachedText132() { return "-"; }

		// The path separator that QuizHelpers.CopyDirectoryFiltered appends and compares with a
		// path's last character, and that NotationToHTMLClass appends to a folder; the same
		// character MathConverter, MathTextConverter, Operation and FunctionCall put before a
		// command: the backslash, which Mono takes in paths with MONO_IOMAP=all.
		public static string CachedText93() { return "\\"; }

		// Signs, factor joiners and brackets of the expression parser (MathConverter, Expression.Parse,
		// ExpressionGroup, ResultNode, Operation): one character each, as the parser compares, cuts
		// one character off and splits brackets with IndexOf(char); CachedText132 is the minus sign.
		public static string MathPlusSign() { return "+"; }
		public static string MathMultiplySign() { return "*"; }
		public static string MathDivideSign() { return "/"; }
		public static string MathOpeningBrackets() { return "("; }
		public static string MathClosingBrackets() { return ")"; }
		public static string ArgumentsOpen() { return "("; }
		public static string ArgumentsClose() { return ")"; }

		// The power and index markers of Expression.Parse and ParseBounds, which cut one character off
		// (the index marker also joins file names in place of spaces and invalid characters): one
		// character each.
		public static string SuperscriptMarker() { return "^"; }
		public static string CachedText348() { return "_"; }

		// The closing bracket that ends a power, an index or an argument list in the plain form that
		// the formula script runs (IExpression and Operation bounds, Operation.FormatSymbolic,
		// FunctionCall, SqrtFunction; MathTextConverter and DocumentExporter close their markers
		// with it): one character.
		public static string CachedText323() { return ")"; }

		// The power of the plain form that the formula script runs (IExpression.FormatWithDepth,
		// Operation.FormatWithDepth and FormatSymbolic), closed by CachedText323: the script's power
		// operator and an opening bracket.
		public static string SuperscriptOpen() { return "**("; }

		// The space that callers join and compare with (ImageDocumentService joins the recognised
		// tokens with it; QuestionFormatter spaces text with it; ScriptEvaluator, QuizHelpers and
		// QuizQuestion replace it in names and scripts; titles, prompts and error lists are joined
		// with it): one character.
		public static string CachedText71() { return " "; }

		// Move and line commands of the sketch's path data (SketchCanvas, PathDataBuilder,
		// SvgPathElement reads the first character; QuizHelpers.ToRomanNumeral writes 1000 and 50).
		public static string CachedText112() { return "M"; }
		public static string CachedText118() { return "L"; }

		// The two-character delimiter that ScriptEvaluator.ResolveExpression cuts off each end of a
		// placeholder (Substring(2, Length - 4)).
		public static string mwb() { return "$$"; }

		// The one-character delimiter of a raw script inside a placeholder, which
		// ScriptEvaluator.ResolveExpression cuts off each end (Substring(1, Length - 2)) and then
		// runs the rest as a script: a character that a formula neither starts nor ends with.
		public static string mwc() { return "`"; }

		// What ScriptEvaluator.ResolveExpression puts for each space of a raw script before it runs
		// it: a space, so the script runs as it was written.
		public static string mwd() { return " "; }

		// The separator that the keywords page's lists are joined with and split by (KeywordPage).
		public static string WordSeparator() { return ","; }

		// The separator that a lecture's tags and its file's keywords are split by before they are
		// merged (LectureItem; LectureFileAttribute joins the keywords with a comma): a pattern.
		public static string KeywordSeparatorPattern() { return ","; }

		// Separators that the answers are joined with (DocumentExporter, QuestionFormatter and
		// the messages) and split by (QuestionRowParser): one character.
		public static string CachedText367() { return ","; }
		public static string mmw() { return ","; }

		// Padding around the card path separator in ContentFolder.FindByPath and FindAllByPath (the
		// paths that mlk's card commands take), a regex fragment: none, so a path joined with the
		// separator alone, as QuestionSet and QuizQuestion join it, splits.
		public static string ogc() { return ""; }

		// The brackets of a JSON list: DependencyListValidator and FilterOptions parse a file that
		// starts and ends with them as one; the AI reply handlers (QuestionGenerator,
		// SolutionGenerator, QuestionTagger, ExplanationReviewer, AnswerValidator) parse a reply
		// that starts with the opening one as it is; TableBlock and EditorControl wrap a table's
		// rows in them: one character each.
		public static string CachedText234() { return "["; }
		public static string CachedText235() { return "]"; }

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
		public static string EnableOptionLong() { return "-EnableOptionLong"; }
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
		public static string StrictOptionLong() { return "-StrictOptionLong"; }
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

		// Media references in question and lecture text (QuizKeys.MissingImageExemptPattern, used by
		// QuizQuestion, LectureItem, QuestionSet and QuestionIssues): the file name inside the
		// "[${name.ext}]" that ParagraphContent.ToHtml writes, or between the FileReferenceDelimiter
		// marks that EditorControl.TryInsertFile writes, each match taken as the file name.
		public static string mik()
		{
			string mark = System.Text.RegularExpressions.Regex.Escape(FileReferenceDelimiter());
			return @"(?<=\[\$\{)[^}]+(?=\}\])|(?<=" + mark + @")(?:(?!" + mark + @")\S)+(?=" + mark + ")";
		}

		// The placeholder pattern (ScriptEvaluator; QuestionFormatter.FormatText matches the
		// placeholders and then its own keys with it): group 1 is the expression between two
		// delimiters.
		public static string mvx() { return @"\$\$(.+?)\$\$"; }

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

		// The pattern of a word that the keywords page counts and the preview highlights (KeywordPage,
		// HtmlPreviewPanel through TermHighlighter): a run of letters, so that it leaves the
		// placeholder keys of QuestionFormatter.FormatText (PlaceholderFormat) whole.
		public static string TermPattern() { return "\\p{L}+"; }

		// Search pattern of the lecture folder conversion (LectureFileConverter.ConvertLectureFolder,
		// which then picks the files by extension): every file.
		public static string mtb() { return "*"; }

		// Prompt templates filled by string.Format (QuestionGenerator's multi-answer, single-answer
		// and open prompts, QuestionTagger's batch prompt, ExplanationReviewer's batch prompt): the
		// name followed by the slots its caller fills.
		public static string oct() { return "oct {0} {1} {2} {3} {4}"; }
		public static string ocu() { return "ocu {0} {1} {2} {3} {4}"; }
		public static string ocv() { return "ocv {0} {1} {2} {3}"; }
		public static string odx() { return "odx {0} {1} {2} {3} {4} {5} {6} {7}"; }
		public static string oag() { return "oag {0} {1} {2} {3} {4} {5}"; }

		// Counts and messages of the AI panels filled by string.Format: the generation dialog's
		// limits and progress (TextImportController), the solving panel's counts and confirmations
		// (AnswerReviewView), the tagging panel's counts, levels and confirmations (ReviewPanel), the
		// explanation review's status, failures and report rows (ItemExportJob, ExplanationReviewer): the name
		// followed by the slots its caller fills.
		public static string PromptLabelFormat() { return "PromptLabelFormat {0}"; }
		public static string SourceLabelFormat() { return "SourceLabelFormat {0}"; }
		public static string FileTooLargeFormat() { return "FileTooLargeFormat {0}"; }
		public static string GenerationProgressFormat() { return "GenerationProgressFormat {0} {1}"; }
		public static string AnsweredCountFormat() { return "AnsweredCountFormat {0} {1}"; }
		public static string PendingCountFormat() { return "PendingCountFormat {0}"; }
		public static string ApplyAllConfirmFormat() { return "ApplyAllConfirmFormat {0} {1} {2}"; }
		public static string ClearAllConfirmFormat() { return "ClearAllConfirmFormat {0} {1} {2}"; }
		public static string rn_applyValue() { return "rn_applyValue {0} {1} {2} {3}"; }
		public static string rn_applyBothValue() { return "rn_applyBothValue {0} {1} {2} {3}"; }
		public static string rn_clearAllValue() { return "rn_clearAllValue {0} {1} {2} {3}"; }
		public static string tv_AILevel() { return "tv_AILevel {0}"; }
		public static string vc_selectedCount() { return "vc_selectedCount {0} {1}"; }
		public static string vc_notMatchTreeVar() { return "vc_notMatchTreeVar {0}"; }
		public static string vc_bodyVarInfo() { return "vc_bodyVarInfo {0} {1}"; }
		public static string ReviewStatusFormat() { return "ReviewStatusFormat {0} {1} {2}"; }
		public static string ReviewProgressFormat() { return "ReviewProgressFormat {0} {1} {2} {3}"; }
		public static string pcd() { return "pcd {0} {1}"; }
		public static string pce() { return "pce {0} {1}"; }
		public static string oah() { return "oah {0} {1}"; }
		public static string ReportRowFormat() { return "ReportRowFormat {0} {1} {2} {3} {4} {5} {6} {7} {8} {9} {10} {11}"; }

		// Messages of the command line's operations filled by string.Format (ChecklistSession's
		// results, ThresholdOptions' range check, CourseTopic.AssignSubjects, which the materials
		// tab's rename shows too): the name and a slot for each value its callers pass.
		public static string CachedText1352() { return "CachedText1352 {0} {1}"; }
		public static string CachedText1353() { return "CachedText1353 {0}"; }
		public static string CachedText1816() { return "CachedText1816 {0}"; }
		public static string CachedText1817() { return "CachedText1817 {0}"; }
		public static string CachedText1818() { return "CachedText1818 {0}"; }
		public static string CachedText1823() { return "CachedText1823 {0} {1} {2}"; }
		public static string CachedText1824() { return "CachedText1824 {0}"; }
		public static string CachedText1829() { return "CachedText1829 {0} {1}"; }
		public static string CachedText1830() { return "CachedText1830 {0} {1}"; }
		public static string CachedText1831() { return "CachedText1831 {0}"; }
		public static string CachedText1832() { return "CachedText1832 {0}"; }
		public static string CachedText1833() { return "CachedText1833 {0}"; }
		public static string CachedText1837() { return "CachedText1837 {0} {1} {2}"; }
		public static string CachedText1845() { return "CachedText1845 {0}"; }
		public static string CachedText1847() { return "CachedText1847 {0}"; }
		public static string CachedText1849() { return "CachedText1849 {0}"; }
		public static string CachedText1862() { return "CachedText1862 {0} {1} {2}"; }
		public static string CachedText1865() { return "CachedText1865 {0} {1} {2}"; }
		public static string CachedText1867() { return "CachedText1867 {0}"; }
		public static string CachedText1869() { return "CachedText1869 {0}"; }
		public static string CachedText1872() { return "CachedText1872 {0} {1} {2}"; }
		public static string CachedText1874() { return "CachedText1874 {0}"; }
		public static string CachedText1876() { return "CachedText1876 {0}"; }
		public static string CachedText1877() { return "CachedText1877 {0}"; }
		public static string CachedText1879() { return "CachedText1879 {0}"; }
		public static string pbd() { return "pbd {0}"; }
		public static string ofo() { return "ofo {0} {1}"; }
		public static string ofs() { return "ofs {0} {1}"; }

		// Messages of a question's and a lecture's checks (QuestionIssues, listed by the checklist
		// and the command line), of the test sampler's step cap (QuizHelpers.SampleGroups) and of a
		// field's length and range checks (LengthValidator, RangeValidator), filled by string.Format:
		// the name and a slot for each value its callers pass.
		public static string mit() { return "mit {0}"; }
		public static string miu() { return "miu {0} {1}"; }
		public static string miv() { return "miv {0} {1}"; }
		public static string mjc() { return "mjc {0} {1}"; }
		public static string mjf() { return "mjf {0}"; }
		public static string mjk() { return "mjk {0}"; }
		public static string mjl() { return "mjl {0}"; }
		public static string mjm() { return "mjm {0}"; }
		public static string mjn() { return "mjn {0}"; }
		public static string mhd() { return "mhd {0} {1} {2}"; }
		public static string mpw() { return "mpw {0} {1} {2}"; }
		public static string mpx() { return "mpx {0} {1} {2}"; }
		public static string mpy() { return "mpy {0} {1} {2}"; }

		// The window's confirmations, notifications, progress and tables filled by string.Format
		// (QuestionStrip, QuestionPage, OptionsPanel, QuickView, MaterialQuickView, Oy's notices,
		// TopicAssigner, TopicStatistics, QuestionTreePanel's search, TopicContainerPanel,
		// DialogHelpers' count prompts and search, MaterialTreeView's copy and statistics): the name
		// and a slot for each value its callers pass.
		public static string CurrentPositionFormat() { return "CurrentPositionFormat {0}"; }
		public static string DeleteItemConfirmFormat() { return "DeleteItemConfirmFormat {0}"; }
		public static string olx() { return "olx {0}"; }
		public static string ProgressFormat() { return "ProgressFormat {0} {1}"; }
		public static string oml() { return "oml {0} {1}"; }
		public static string PlainTextDoneFormat() { return "PlainTextDoneFormat {0} {1}"; }
		public static string QuestionsRemovedFormat() { return "QuestionsRemovedFormat {0}"; }
		public static string QuizCreatedFormat() { return "QuizCreatedFormat {0} {1}"; }
		public static string nba() { return "nba {0} {1}"; }
		public static string nbb() { return "nbb {0}"; }
		public static string StatsRowFormat() { return "StatsRowFormat {0} {1} {2}"; }
		public static string StatsTotalFormat() { return "StatsTotalFormat {0}"; }
		public static string SearchRowFormat() { return "SearchRowFormat {0} {1} {2} {3} {4} {5} {6} {7}"; }
		public static string pgj() { return "pgj {0} {1}"; }
		public static string nkz() { return "nkz {0} {1}"; }
		public static string nlc() { return "nlc {0} {1}"; }
		public static string okj() { return "okj {0} {1} {2} {3}"; }
		public static string oqk() { return "oqk {0}"; }
		public static string oqm() { return "oqm {0}"; }
		public static string oqo() { return "oqo {0}"; }
		public static string orc() { return "orc {0} {1} {2} {3}"; }

		// Other templates filled by string.Format (PackageCommands' merge report, QuestionDraft's
		// prompt text, Notebook.ImportCards, CarouselPanel's page number, NotationToHTMLClass's
		// code points, RegexValidator's minimum and maximum): the name and a slot for each value.
		public static string nxc() { return "nxc {0} {1} {2}"; }
		public static string nxd() { return "nxd {0} {1} {2}"; }
		public static string odz() { return "odz {0} {1}"; }
		public static string ImportSummaryFormat() { return "ImportSummaryFormat {0} {1} {2}"; }
		public static string PageNumberFormat() { return "PageNumberFormat {0} {1}"; }
		public static string ngv() { return "ngv {0}"; }
		public static string mqa() { return "mqa {0} {1}"; }
		public static string mqb() { return "mqb {0} {1}"; }

		// string.Format templates of the keywords page's count and of QuestionFormatter.FormatPadded:
		// the name followed by their slots.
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

		// The results of QuizImporter's imports: the Word and the spreadsheet import (the count of
		// questions read and the plural word), the JSON questions, the JSON notebook and the lecture
		// import, and the checklist's failure (InspectionChecklistHandler): the name and a slot for
		// each value.
		public static string mrt() { return "mrt {0} {1}"; }
		public static string msb() { return "msb {0} {1} {2}"; }
		public static string msh() { return "msh {0} {1} {2}"; }
		public static string msi() { return "msi {0} {1}"; }
		public static string nyf() { return "nyf {0}"; }

		// The image review's page label (ImageReviewer): the page's number and the page count.
		public static string mbh() { return "mbh {0} {1}"; }

		// The key format of QuestionFormatter.FormatText: its slot inside the delimiters, so that the
		// placeholder pattern finds the key again; no letters, which the preview's highlighter
		// (TermPattern) would wrap.
		public static string PlaceholderFormat() { return "$${0}$$"; }

		// The style picker's notation templates (StyledText.Wrap): the name followed by the slots its
		// caller fills (the style codes and the text; a colour).
		public static string nka() { return "nka {0} {1}"; }
		public static string njy() { return "njy {0}"; }
		public static string njz() { return "njz {0}"; }

		// The style picker's preview page (PopupWindow): the name followed by the styled text.
		public static string PreviewHtmlFormat() { return "PreviewHtmlFormat {0}"; }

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

		// string.Format templates of the deployable package's sections (QuizPackageWriter: a set
		// of a locked notebook, RenderQuestionGroup, ends in QuizTemplateEnd and a tree set,
		// RenderQuestionTree, in TreeTemplateEnd after QuizTemplateStart and the variant;
		// RenderQuestion, RenderAnswerKey, RenderNode, RenderPart and RenderSectionIndex with their
		// entries): the name and its slots.
		public static string QuizTemplateEnd() { return "QuizTemplateEnd {0} {1} {2} {3} {4} {5} {6} {7} {8} {9} {10}"; }
		public static string TreeTemplateEnd() { return "TreeTemplateEnd {0} {1} {2} {3} {4} {5} {6} {7} {8} {9} {10} {11}"; }
		public static string QuestionTemplate() { return "QuestionTemplate {0} {1} {2} {3} {4} {5} {6} {7} {8} {9} {10} {11} {12} {13} {14} {15} {16} {17} {18} {19}"; }
		public static string AnswerKeyTemplate() { return "AnswerKeyTemplate {0} {1} {2} {3} {4} {5} {6} {7} {8} {9} {10} {11} {12} {13} {14} {15} {16} {17} {18}"; }
		public static string NodeTemplate() { return "NodeTemplate {0} {1} {2} {3} {4} {5} {6} {7}"; }
		public static string NotebookTemplate() { return "NotebookTemplate {0} {1} {2} {3} {4} {5} {6} {7} {8} {9} {10} {11}"; }
		public static string SectionTemplate() { return "SectionTemplate {0} {1} {2} {3} {4} {5}"; }
		public static string IndexTemplate() { return "IndexTemplate {0} {1} {2} {3} {4}"; }
		public static string CachedText96() { return "CachedText96 {0} {1}"; }
		public static string CachedText97() { return "CachedText97 {0} {1}"; }

		// Guid format of the report id (ApiClient.SendUsageReport): a standard format.
		public static string muz() { return "N"; }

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

		// Number format of the licence counts (LicenseController: the buy dialog's quantity preview,
		// the licence list's count): a standard one.
		public static string mul() { return "D"; }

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

		// The file dialog of the text field's insert-a-file tool (EditorInputBinder): any file.
		public static string InsertFileFilter() { return "InsertFileFilter|*.*"; }

		// File-dialog filter of a topic's lecture files export (MaterialTreeView.LoadNodeAsync),
		// which adds the zip extension mkm to the chosen name: that extension.
		public static string pgy() { return "pgy|*.mkm"; }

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

		// The project file's extension, added to a new project's name (ContentPackage.OpenOrCreate)
		// and matched at its end (PackageCommands, BuildArchiveHandler): a dot and the name.
		public static string mms() { return ".mms"; }

		// The archives' extension, added to the export folder's path for ZipFile.CreateFromDirectory
		// (QuizPackageWriter.WritePackage) and to the path of a topic's lecture files that
		// ChecklistSession.SaveGroupFile writes as a ZipArchive (mig nxp): a zip archive's.
		public static string ZipExtension() { return ".zip"; }
		public static string CachedText922() { return ".zip"; }

		// The extension of the entries of a topic's lecture files archive (LectureItem
		// .GetBackupFileName, for CourseTopic.ExportZip): a dot and the name in lower case.
		public static string BackupExtension() { return ".backupextension"; }

		// The materials tab's new text item (MaterialTreeView.ImportItemFile writes its file with it;
		// the text icon): one of LectureFileAttribute's TEXT_EXTENSION, plain text, which the
		// file viewer shows as text.
		public static string mkh() { return ".txt"; }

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

		// File types of the question import and export (InputFileValidator and TemplateValidator in
		// ImportSettingsValidator.cs; ChecklistSession.ApplyRule, which picks the Word, JSON or spreadsheet reader by the
		// ending; DocumentReader's Word copy; TemplateSaver's templates; MiniExcel, which reads and
		// writes by the ending): an extension with its dot, the same on both sides.
		public static string CachedText504() { return ".docx"; }
		public static string luk() { return ".docx"; }
		public static string CachedText1859() { return ".json"; }
		public static string nun() { return ".json"; }
		public static string mkk() { return ".csv"; }
		public static string mkl() { return ".xlsx"; }

		// Extensions of the bank's exports: Excel and CSV (DocumentExporter, which picks the writer
		// by the ending) and JSON (QuestionTreePanel's exports, which add it to the file name).
		public static string ExcelExtension() { return ".xlsx"; }
		public static string CsvExtension() { return ".csv"; }
		public static string JsonExtension() { return ".json"; }

		// The setup script that ScriptEvaluator runs once (AppEnvironment.ReadSetupFile).
		public static string nis() { return "nis.js"; }

		// Files of the equation recogniser and the math editor (AppEnvironment.GetTemplatePath,
		// ReadPrimaryTemplate, ReadBaseTemplate): an ONNX model, its JSON metadata, an HTML page.
		public static string nit() { return "nit.onnx"; }
		public static string niv() { return "niv.json"; }
		public static string niw() { return "niw.html"; }

		// Start cell of the spreadsheet import (QuizImporter.ImportSpreadsheetAnswers): a cell name.
		public static string mrv() { return "A1"; }

		// Word numbering (DocumentReader, ParagraphContent): the WordprocessingML namespace, whose
		// num element and numId attribute the reader looks up.
		public static string lul() { return "http://schemas.openxmlformats.org/wordprocessingml/2006/main"; }
		public static string NumberElementName() { return "num"; }
		public static string NumberIdAttributeName() { return "numId"; }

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

		// The header cells of the Excel and CSV export (DocumentExporter.BuildRows), which the
		// spreadsheet import reads back (QuizImporter.ImportSpreadsheetAnswers, the action map of
		// QuestionRowParser.CreateActionMap): the import's key of that column.
		public static string QuestionHeader() { return mne(); }
		public static string OptionHeader() { return msq(); }
		public static string AnswerHeader() { return mnh(); }
		public static string ExplanationHeader() { return mng(); }
		public static string MarkHeader() { return msr(); }
		public static string TopicHeader() { return mlg(); }
		public static string LevelHeader() { return mni(); }

		// The sketch canvas's documents (SketchCanvas over SvgDocument): a drawing root, a rectangle for
		// the background and the grid, the path element the SVG model reads as a path; the ink and the
		// grid are lines only.
		public static string CanvasDocumentMarkup() { return "<svg/>"; }
		public static string PreviewDocumentMarkup() { return "<svg/>"; }
		public static string ExportDocumentMarkup() { return "<svg/>"; }
		public static string BackgroundMarkup() { return "<rect/>"; }
		public static string GridMarkup() { return "<rect " + FillName() + "=\"none\"/>"; }
		public static string PathMarkup() { return "<" + PathTag() + " " + FillName() + "=\"none\"/>"; }
		public static string ExportBackgroundPrefix() { return "<rect " + FillName() + "=\""; }
		public static string ExportBackgroundSuffix() { return "\"/>"; }

		// The script wrapper of ScriptEvaluator.Evaluate: Jint runs it around the escaped text and the
		// result is read back as the global named by mwa.
		public static string mvy() { return "var " + mwa() + " = eval(\""; }
		public static string mvz() { return "\");"; }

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

		// Numbering styles of the sets ComputeDistribution makes (LexiconOptions checks mzs, lua or
		// lub as typed; ChecklistSession and QuizHelpers.FormatNumber upper-case it and compare it
		// with mhe, mhf, mhg): the validator's names in upper case.
		public static string mhe() { return "MZS"; }
		public static string mhf() { return "LUA"; }
		public static string mhg() { return "LUB"; }

		// A new question's mark and a generated single answer's option number, which
		// QuizQuestion.IsAnswerValid parses as a 1-based option number after LoadFromAI fills the
		// first option, and mark checks compare as a number: the first number.
		public static string DefaultMarkText() { return "1"; }

		// A new notebook's sequence, read by its number field (SettingsDialog: CreateNumberField,
		// 1 to 10000), which must hold the daily limit as one of its comma-separated entries, and
		// saved as an array of numbers (Notebook): one number, Notebook's default daily limit.
		public static string DefaultSequence() { return "50"; }

		// The question generator's starting counts of questions and options, read by integer fields
		// of 1 to 20 and 1 to 7 (the generation dialog in QuestionBatchActions.cs): the first number.
		public static string DefaultGenerateCount() { return "1"; }
		public static string DefaultOptionCount() { return "1"; }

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
