using System.Collections.Generic;
using System.IO;
using System.Linq;
using Editor;
using Localization;

namespace Expressions
{
	/// <summary>
	/// A package path and the names of material topics.
	/// </summary>
	internal class ProfileListStep : ICommandRequest
	{
		private string configPath;

		private List<string> names = new List<string>();

		public string GetConfigPath()
		{
			return configPath;
		}

		public List<string> GetNames()
		{
			return names;
		}

		public void Load(CommandContext context)
		{
			configPath = context.Options().GetLastValue(StringTable.oua(), StringTable.oub());
			names = context.Options().GetValues(StringTable.oxy(), StringTable.owq()).ToList();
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

			if (names.Count == 0)
			{
				list.Add(StringTable.oyd());
			}

			if (list.Count > 0)
			{
				return OperationResult.CreateFailureFromList(list);
			}

			return OperationResult.CreateSuccess();
		}
	}
}
