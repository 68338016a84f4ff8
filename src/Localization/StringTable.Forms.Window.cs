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
	}
}
