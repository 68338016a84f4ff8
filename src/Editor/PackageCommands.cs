/*
 * Builds content packages from the command line and reports each outcome as a CommandResult.
 * InstallPackage validates a package name, then opens or creates the package and resets and saves
 * its checklists. CreatePackage checks every input before touching the output, merges each input's
 * checklist session into the target while printing per-question-set counts to the error stream,
 * and saves once at the end.
 */
using System.Collections.Generic;
using System.IO;
using Dialogs;
using Expressions;
using Localization;

namespace Editor
{
	internal class PackageCommands
	{
		public static CommandResult InstallPackage(string directory, string name)
		{
			string packagePath = Path.Combine(directory, name);
			App.Search.BindingSource rules = ValidationRules.CreateShortTitle();
			// A rejected name returns the rule's description as the message, and nothing is opened
			// or created.
			if (!rules.IsValid(name))
			{
				return new CommandResult(false, rules.Description(), StringTable.nwu(),
					StringTable.CachedText54());
			}
			ChecklistSession session = new ChecklistSession(ContentPackage.OpenOrCreate(packagePath));
			session.ResetChecklists();
			session.SaveState();
			return new CommandResult(true, StringTable.nwv(), StringTable.nww(),
				StringTable.CachedText54());
		}

		public static CommandResult CreatePackage(CommandContext context, string outputPath,
			List<string> inputFiles)
		{
			List<ContentPackage> packages = new List<ContentPackage>();
			List<string> seen = new List<string>();
			foreach (string item in inputFiles)
			{
				// Duplicates are detected on the trimmed, lower-cased path, so "A.x" and " a.x"
				// count as the same input; the existence check uses the path as given.
				string text = item.Trim().ToLower();
				// The first missing or duplicate input returns at once, before any output
				// directory or package is touched.
				if (!File.Exists(item))
				{
					return new CommandResult(false, StringTable.nwx() + item,
						StringTable.nwy(), StringTable.CachedText54());
				}
				if (seen.Contains(text))
				{
					return new CommandResult(false, StringTable.nwz(), StringTable.nxa(),
						StringTable.CachedText54());
				}
				seen.Add(text);
				ContentPackage package = new ContentPackage(item);
				packages.Add(package);
			}

			string directoryName = Path.GetDirectoryName(outputPath);
			// Creates missing parent directories for the output path.
			if (!string.IsNullOrEmpty(directoryName) && !Directory.Exists(directoryName))
			{
				Directory.CreateDirectory(directoryName);
			}

			ContentPackage target;
			// A path ending with this table suffix becomes a new ContentPackage. Any other path
			// that has an extension is rejected, and a path without one is opened or created.
			if (outputPath.EndsWith(StringTable.mms()))
			{
				target = new ContentPackage(outputPath);
			}
			else
			{
				if (!string.IsNullOrEmpty(Path.GetExtension(outputPath)))
				{
					return new CommandResult(false, StringTable.nxb(), StringTable.nwu(),
						StringTable.CachedText54());
				}

				target = ContentPackage.OpenOrCreate(outputPath);
			}

			ChecklistSession session = new ChecklistSession(target);
			// The target session is restored before merging, and each source is restored before
			// its counts are printed and it is merged in.
			session.Restore();
			foreach (ContentPackage package in packages)
			{
				ChecklistSession source = new ChecklistSession(package);
				source.Restore();
				foreach (Notebook notebook in source.TestChecklist.Items)
				{
					foreach (QuestionSet questionSet in notebook.GetCategories())
					{
						context.Output.WriteError(string.Format(StringTable.nxc(),
							notebook.GetName(), questionSet.Name(), questionSet.QuestionCount()));
					}
				}

				session.MergeFrom(source);
			}

			foreach (Notebook notebook in session.TestChecklist.Items)
			{
				foreach (QuestionSet questionSet in notebook.GetCategories())
				{
					// These lines report the merged target's totals, after all sources have been
					// added.
					context.Output.WriteError(string.Format(StringTable.nxd(),
						notebook.GetName(), questionSet.Name(), questionSet.QuestionCount()));
				}
			}

			// Saving happens only once, after every merge, so an exception partway through leaves
			// the target unsaved.
			session.SaveState();
			return new CommandResult(true, StringTable.nxe(), StringTable.nww(),
				StringTable.CachedText54());
		}
	}
}
