/*
 * Holds option-driven request settings for two commands: one with a file path and a sections map
 * of JSON values, the other with a file path, a list of input files and a format. Each Load copies
 * values from the CommandContext's parsed options. Validate reads only what Load stored, so Load
 * must run first. Validate then collects every problem into a single failure OperationResult
 * instead of stopping at the first.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using Dialogs;
using Editor;
using Localization;
using Newtonsoft.Json;

namespace Expressions
{
	internal class JsonSettings : ICommandRequest
	{
		private string filePath;

		/// <summary>
		/// Maps each section name to its key/value pairs and starts out empty.
		/// </summary>
		private Dictionary<string, Dictionary<string, object>> sections = new Dictionary<string, Dictionary<string, object>>();

		[CompilerGenerated]
		public string FilePath()
		{
			return filePath;
		}

		[CompilerGenerated]
		private void SetFilePath(string value)
		{
			filePath = value;
		}

		[CompilerGenerated]
		public Dictionary<string, Dictionary<string, object>>
			Sections()
		{
			return sections;
		}

		[CompilerGenerated]
		private void SetSections(Dictionary<string, Dictionary<string, object>> value)
		{
			sections = value;
		}

		public void Load(CommandContext context)
		{
			SetFilePath(context.Options().GetLastValue(StringTable.oua(), StringTable.oub()));
			try
			{
				// The inline JSON option is applied first; when a file option is also given, the
				// file's content replaces it.
				if (context.Options().HasAny(StringTable.ouc(), StringTable.oud()))
				{
					SetSections(JsonConvert
						.DeserializeObject<
							Dictionary<string, Dictionary<string, object>>>(
							context.Options().GetLastValue(StringTable.ouc(), StringTable.oud())));
				}

				// Both steps share one try block, so an exception while parsing the inline JSON
				// also skips this file step. Any failure leaves Sections at its last assigned
				// value.
				if (context.Options().HasAny(StringTable.oue(), StringTable.ouf()))
				{
					SetSections(JsonConvert
						.DeserializeObject<
							Dictionary<string, Dictionary<string, object>>>(
							context.Options().ReadFileOption(StringTable.oue(), StringTable.ouf())));
				}
			}
			catch
			{
				// Ignore JSON parsing errors for config input
			}
		}

		public OperationResult Validate()
		{
			List<string> list = new List<string>();
			// A blank path adds this message and also fails the File.Exists check below, giving
			// two errors.
			if (string.IsNullOrWhiteSpace(FilePath()))
			{
				list.Add(StringTable.oug());
			}

			if (!File.Exists(FilePath()))
			{
				list.Add(StringTable.ouh());
			}

			// Null is checked as well as empty because deserialization can assign null to
			// Sections.
			if (Sections() == null || Sections().Count == 0)
			{
				list.Add(StringTable.oui());
			}

			if (list.Count > 0)
			{
				return OperationResult.CreateFailureFromList(list);
			}

			return OperationResult.CreateSuccess();
		}
	}

	internal class ArchiveSettings : ICommandRequest
	{
		private string filePath;

		private List<string> inputFiles = new List<string>();

		/// <summary>
		/// Load overwrites this default even when the format option is absent; a null format then
		/// skips the format check in Validate.
		/// </summary>
		private string format = StringTable.CachedText54();

		[CompilerGenerated]
		public string FilePath()
		{
			return filePath;
		}

		[CompilerGenerated]
		private void SetFilePath(string value)
		{
			filePath = value;
		}

		[CompilerGenerated]
		public List<string> InputFiles()
		{
			return inputFiles;
		}

		[CompilerGenerated]
		private void SetInputFiles(List<string> value)
		{
			inputFiles = value;
		}

		[CompilerGenerated]
		public string Format()
		{
			return format;
		}

		[CompilerGenerated]
		private void SetFormat(string value)
		{
			format = value;
		}

		public void Load(CommandContext context)
		{
			SetFilePath(context.Options().GetLastValue(StringTable.oua(), StringTable.oub()));
			// Collects every occurrence of both option names, in order.
			SetInputFiles(context.Options()
				.GetValues(StringTable.ouj(), StringTable.ouk()).ToList());
			SetFormat(context.Options().GetLastValue(StringTable.oul(), StringTable.oum()));
		}

		public OperationResult Validate()
		{
			List<string> list = new List<string>();
			if (string.IsNullOrWhiteSpace(FilePath()))
			{
				list.Add(StringTable.oug());
			}

			if (!File.Exists(FilePath()))
			{
				list.Add(StringTable.ouh());
			}

			ValidationRules.TextWithOptions(StringTable.mrj(), null, 0);
			if (InputFiles().Count == 0)
			{
				list.Add(StringTable.oun());
			}

			List<string> types = LectureItem.GetTypes();
			// A given format must appear in LectureItem.GetTypes, and the error message lists
			// every allowed type.
			if (!string.IsNullOrEmpty(Format()) && !types.Contains(Format()))
			{
				list.Add(StringTable.ngl() + Format() + StringTable.ouo() +
					string.Join(StringTable.CachedText367(), types));
			}

			if (list.Count > 0)
			{
				return OperationResult.CreateFailureFromList(list);
			}

			return OperationResult.CreateSuccess();
		}
	}
}
