namespace Localization
{
	// Accessors of the materials tab and its lecture files whose value the program's own code needs in
	// a form that a name can't have: the plainest value of that form which lets all their callers
	// work, one value per accessor.
	internal partial class StringTable
	{
		// File-dialog filter of a topic's lecture files export (MaterialTreeView.LoadNodeAsync), which
		// adds the zip extension mkm to the chosen name: that extension.
		public static string pgy() { return "pgy|*.mkm"; }
	}
}
