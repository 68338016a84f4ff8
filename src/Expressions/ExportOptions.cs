using System.Collections.Generic;
using System.IO;
using Editor;
using Localization;

namespace Expressions
{
	/// <summary>
	/// Options of the package-wide check and deploy commands: the package path, the switches of
	/// the inspection checklist and of the package writer, and an exclude pattern (Format).
	/// </summary>
	internal class ExportOptions : ICommandRequest
	{
		public string ReportPath { get; private set; }

		public bool Compressed { get; private set; }

		public bool Overwrite { get; private set; }

		public bool Verbose { get; private set; }

		public string Format { get; private set; }

		public bool IncludeSummary { get; private set; }

		public bool IncludeDetails { get; private set; }

		public bool ShowHeader { get; private set; }

		public bool ShowTotals { get; private set; }

		public bool UseCache { get; private set; }

		public void Load(CommandContext context)
		{
			ReportPath = context.Options().GetLastValue(StringTable.oua(), StringTable.oub());
			// Every switch is set by the mere presence of its option.
			Compressed = context.Options().HasAny(StringTable.CompressedOption());
			Overwrite = context.Options().HasAny(StringTable.oyv(), StringTable.oyw());
			Verbose = context.Options().HasAny(StringTable.pax(), StringTable.pay());
			IncludeSummary = context.Options().HasAny(StringTable.IncludeSummaryOption());
			IncludeDetails = context.Options().HasAny(StringTable.IncludeDetailsOption());
			ShowHeader = context.Options().HasAny(StringTable.ShowHeaderOption());
			ShowTotals = context.Options().HasAny(StringTable.ShowTotalsOption());
			UseCache = context.Options().HasAny(StringTable.UseCacheOption());
			// Without the option there is no exclude pattern.
			Format = context.Options().GetLastValue(StringTable.oul(), StringTable.oum());
		}

		public OperationResult Validate()
		{
			List<string> list = new List<string>();
			if (string.IsNullOrWhiteSpace(ReportPath))
			{
				list.Add(StringTable.oug());
			}

			if (!File.Exists(ReportPath))
			{
				list.Add(StringTable.ouh());
			}

			if (list.Count > 0)
			{
				return OperationResult.CreateFailureFromList(list);
			}

			return OperationResult.CreateSuccess();
		}
	}
}
