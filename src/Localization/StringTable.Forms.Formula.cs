namespace Localization
{
	// Accessors of the formulas, the expression parser, the sketch canvas and the equation
	// recogniser whose value the program's own code needs in a form that a name can't have. Each
	// holds the plainest value of that form which lets all its callers work.
	internal partial class StringTable
	{
		// The placeholder pattern (ScriptEvaluator; QuestionFormatter.FormatText matches the
		// placeholders and then its own keys with it): group 1 is the expression between two
		// delimiters.
		public static string mvx() { return @"\$\$(.+?)\$\$"; }

		// The two-character delimiter that ScriptEvaluator.ResolveExpression cuts off each end of a
		// placeholder (Substring(2, Length - 4)).
		public static string mwb() { return "$$"; }

		// The key format of QuestionFormatter.FormatText: the name followed by its slot, inside the
		// delimiters, so that the placeholder pattern finds the key again.
		public static string PlaceholderFormat() { return "$$PlaceholderFormat{0}$$"; }

		// The script wrapper of ScriptEvaluator.Evaluate: Jint runs it around the escaped text and the
		// result is read back as the global named by mwa.
		public static string mvy() { return "var " + mwa() + " = eval(\""; }
		public static string mvz() { return "\");"; }

		// The setup script that ScriptEvaluator runs once (AppEnvironment.ReadSetupFile).
		public static string nis() { return "nis.js"; }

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

		// The space that callers join and compare with (ImageDocumentService joins the recognised
		// tokens with it; QuestionFormatter spaces text with it; ScriptEvaluator, QuizHelpers and
		// QuizQuestion replace it in names and scripts; titles, prompts and error lists are joined
		// with it): one character.
		public static string CachedText71() { return " "; }

		// Move and line commands of the sketch's path data (SketchCanvas, PathDataBuilder,
		// SvgPathElement reads the first character; QuizHelpers.ToRomanNumeral writes 1000 and 50).
		public static string CachedText112() { return "M"; }
		public static string CachedText118() { return "L"; }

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

		// The style picker's notation templates (StyledText.Wrap): the name followed by the slots its
		// caller fills (the style codes and the text; a colour).
		public static string nka() { return "nka {0} {1}"; }
		public static string njy() { return "njy {0}"; }
		public static string njz() { return "njz {0}"; }

		// The style picker's preview page (PopupWindow): the name followed by the styled text.
		public static string PreviewHtmlFormat() { return "PreviewHtmlFormat {0}"; }

		// The file dialog of the text field's insert-a-file tool (EditorInputBinder): any file.
		public static string InsertFileFilter() { return "InsertFileFilter|*.*"; }

		// Files of the equation recogniser and the math editor (AppEnvironment.GetTemplatePath,
		// ReadPrimaryTemplate, ReadBaseTemplate): an ONNX model, its JSON metadata, an HTML page.
		public static string nit() { return "nit.onnx"; }
		public static string niv() { return "niv.json"; }
		public static string niw() { return "niw.html"; }
	}
}
