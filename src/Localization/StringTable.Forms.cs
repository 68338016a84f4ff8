namespace Localization
{
	// Accessors whose value the program's own code needs in a form that a name can't have. Each
	// holds the plainest value of that form which lets all its callers work, and no words but its
	// own name; one value per accessor, shared by all its callers.
	internal partial class StringTable
	{
		// Back colours parsed with ColorTranslator.FromHtml (ThemeColors, ControlFactory,
		// ColorSwatchPanel, EditorForm, QuestionStrip, SketchCanvas, ToggleSwitch): light.
		public static string CachedText335() { return "#FFFFFF"; }
		public static string CachedText337() { return "#FFFFFF"; }
		public static string CachedText352() { return "#FFFFFF"; }
		public static string CachedText355() { return "#FFFFFF"; }
		public static string lvn() { return "#FFFFFF"; }
		public static string njj() { return "#FFFFFF"; }
		public static string njk() { return "#FFFFFF"; }
		public static string njm() { return "#FFFFFF"; }
		public static string njn() { return "#FFFFFF"; }
		public static string njo() { return "#FFFFFF"; }
		public static string njs() { return "#FFFFFF"; }
		public static string njt() { return "#FFFFFF"; }
		public static string nju() { return "#FFFFFF"; }
		public static string njv() { return "#FFFFFF"; }
		public static string njw() { return "#FFFFFF"; }
		public static string PrimaryColorHtml() { return "#FFFFFF"; }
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
		// EditorForm's dark back colour, ToggleSwitch's knob): dark.
		public static string CachedText342() { return "#000000"; }
		public static string DarkBackColorHtml() { return "#000000"; }
		public static string kni() { return "#000000"; }
	
		// The empty text, which callers compare with, start values from, and pass as an empty
		// filter, path or secret (CachedText54 in well over a hundred places): "".
		public static string CachedText54() { return ""; }

		// The option prefix of ParsedArgs, which MathConverter, ExpressionGroup, Transaction and the
		// function rules also use as the minus sign: one character.
		public static string CachedText132() { return "-"; }
	}
}
