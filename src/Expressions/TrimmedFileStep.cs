using System.Collections.Generic;
using System.IO;
using Editor;
using Localization;

namespace Expressions
{
	/// <summary>
	/// A package path and optional JSON content, trimmed. Content counts as required only when one
	/// of its options is given; without it the command only reads.
	/// </summary>
	internal class TrimmedFileStep : ICommandRequest
	{
		private string configPath;

		private bool isContentRequired;

		private string content;

		public string GetConfigPath()
		{
			return configPath;
		}

		public bool GetIsContentRequired()
		{
			return isContentRequired;
		}

		public string GetContent()
		{
			return content;
		}

		public void Load(CommandContext context)
		{
			configPath = context.Options().GetLastValue(StringTable.oua(), StringTable.oub());
			isContentRequired = context.Options().HasAny(StringTable.ouc(), StringTable.oud(), StringTable.oue(), StringTable.ouf());
			if (context.Options().HasAny(StringTable.ouc(), StringTable.oud()))
			{
				content = context.Options().GetLastValue(StringTable.ouc(), StringTable.oud());
			}

			// A content file overrides inline JSON; an unreadable file leaves no content.
			if (context.Options().HasAny(StringTable.oue(), StringTable.ouf()))
			{
				content = context.Options().ReadFileOption(StringTable.oue(), StringTable.ouf());
			}

			if (content != null)
			{
				content = content.Trim();
			}
		}

		public OperationResult Validate()
		{
			List<string> list = new List<string>();
			if (string.IsNullOrWhiteSpace(configPath))
			{
				list.Add(StringTable.oug());
			}

			if (!File.Exists(configPath))
			{
				list.Add(StringTable.ouh());
			}

			if (isContentRequired && string.IsNullOrEmpty(content))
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
}
