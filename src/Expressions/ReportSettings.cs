using System.Collections.Generic;
using System.IO;
using Editor;
using Localization;

namespace Expressions
{
	/// <summary>
	/// A source package, the path of the package to create and the JSON selection (TemplateText)
	/// of what to copy into it.
	/// </summary>
	internal class ReportSettings : ICommandRequest
	{
		public string InputPath { get; private set; }

		public string OutputPath { get; private set; }

		public string TemplateText { get; private set; }

		public void Load(CommandContext context)
		{
			InputPath = context.Options().GetLastValue(StringTable.oua(), StringTable.oub());
			OutputPath = context.Options().GetLastValue(StringTable.oyo(), StringTable.oyp());
			if (context.Options().HasAny(StringTable.ouc(), StringTable.oud()))
			{
				TemplateText = context.Options().GetLastValue(StringTable.ouc(), StringTable.oud());
			}

			// A selection file overrides inline JSON; an unreadable file leaves no selection.
			if (context.Options().HasAny(StringTable.oue(), StringTable.ouf()))
			{
				TemplateText = context.Options().ReadFileOption(StringTable.oue(), StringTable.ouf());
			}
		}

		public OperationResult Validate()
		{
			List<string> list = new List<string>();
			if (string.IsNullOrWhiteSpace(InputPath))
			{
				list.Add(StringTable.oug());
			}

			if (!File.Exists(InputPath))
			{
				list.Add(StringTable.ouh());
			}

			if (string.IsNullOrWhiteSpace(OutputPath))
			{
				list.Add(StringTable.oyq());
			}

			// The text is parsed by the handler, which reports malformed JSON itself.
			if (string.IsNullOrWhiteSpace(TemplateText))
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
