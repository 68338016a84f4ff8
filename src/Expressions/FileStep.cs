using System.Collections.Generic;
using System.IO;
using Editor;
using Localization;

namespace Expressions
{
	/// <summary>
	/// A package path and the name of one material topic (EnvironmentName).
	/// </summary>
	internal class FileStep : ICommandRequest
	{
		private string configPath;

		private string environmentName;

		public string GetConfigPath()
		{
			return configPath;
		}

		public string GetEnvironmentName()
		{
			return environmentName;
		}

		public void Load(CommandContext context)
		{
			configPath = context.Options().GetLastValue(StringTable.oua(), StringTable.oub());
			environmentName = context.Options().GetLastValue(StringTable.ovs(), StringTable.ova());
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

			// Whether the topic exists is checked by the session, which names it.
			if (string.IsNullOrWhiteSpace(environmentName))
			{
				list.Add(StringTable.oyk());
			}

			if (list.Count > 0)
			{
				return OperationResult.CreateFailureFromList(list);
			}

			return OperationResult.CreateSuccess();
		}
	}
}
