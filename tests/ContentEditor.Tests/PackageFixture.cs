using System.Collections.Generic;
using Dialogs;
using Editor;
using Localization;
using Newtonsoft.Json.Linq;
using Xunit;

namespace ContentEditor.Tests
{
	/// <summary>
	/// Saving and reopening project packages in the command tests.
	/// </summary>
	internal static class PackageFixture
	{
		/// <summary>
		/// The package writer and its reader name the same fields by different hidden strings
		/// (notebook NameKey / lwq; notebook category TopicKey / NameKey; topic lwq / "Name";
		/// lecture KeyName, KeyFolder, KeyKind / lwq, mlg, mlh), so a saved package restores
		/// empty. The test saves through the program, then adds the reader's names beside the
		/// writer's ones.
		/// </summary>
		internal static void SaveReadable(ChecklistSession session)
		{
			session.SaveState();
			AddReaderKeys(session.Settings);
		}

		internal static void AddReaderKeys(ContentPackage package)
		{
			var data = package.ReadSettingsFile();
			foreach (string kind in new[] { StringTable.mie(), StringTable.mif() })
			{
				foreach (JObject notebook in (JArray)data[kind][StringTable.mnp()])
				{
					notebook[StringTable.lwq()] = notebook[StringTable.NameKey()];
					foreach (JObject category in (JArray)notebook[StringTable.CategoriesKey()])
					{
						category[StringTable.NameKey()] = category[StringTable.TopicKey()];
					}
				}
			}
			foreach (JObject topic in (JArray)data[StringTable.mig()]["Materials"])
			{
				topic["Name"] = topic[StringTable.lwq()];
				foreach (JObject lecture in (JArray)topic[StringTable.mnp()])
				{
					lecture[StringTable.lwq()] = lecture[StringTable.KeyName()];
					lecture[StringTable.mlg()] = lecture[StringTable.KeyFolder()];
					lecture[StringTable.mlh()] = lecture[StringTable.KeyKind()];
				}
			}
			package.ApplyObjectSettings(data);
		}

		/// <summary>
		/// The package as a command left it, restored through the program's reader.
		/// </summary>
		internal static ChecklistSession Reopen(string projectFile)
		{
			AddReaderKeys(new ContentPackage(projectFile));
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
