using System.Collections.Generic;
using Dialogs;
using Editor;
using Xunit;

namespace ContentEditor.Tests
{
	/// <summary>
	/// Saving and reopening project packages in the command tests.
	/// </summary>
	internal static class PackageFixture
	{
		/// <summary>
		/// The package as a command left it, restored through the program's reader.
		/// </summary>
		internal static ChecklistSession Reopen(string projectFile)
		{
			var session = new ChecklistSession(projectFile);
			Assert.True(session.Restore().can());
			return session;
		}

		internal static Dictionary<string, Dictionary<string, object>> Saved(string projectFile)
		{
			return new ContentPackage(projectFile).ReadSettingsFile();
		}
	}
}
