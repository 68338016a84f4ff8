using System.Collections.Generic;
using System.IO;
using System.Linq;
using Dialogs;
using Editor;
using Localization;

namespace Expressions
{
	/// <summary>
	/// A package path, a collection kind (EnvironmentName) and the names of entries in it.
	/// </summary>
	internal class ProfileStep : ICommandRequest
	{
		private string configPath;

		private string environmentName;

		private List<string> names = new List<string>();

		public string GetConfigPath()
		{
			return configPath;
		}

		public string GetEnvironmentName()
		{
			return environmentName;
		}

		public List<string> GetNames()
		{
			return names;
		}

		public void Load(CommandContext context)
		{
			configPath = context.Options().GetLastValue(StringTable.oua(), StringTable.oub());
			environmentName = context.Options().GetLastValue(StringTable.ovw(), StringTable.otz());
			// Every occurrence of the name option counts.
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

			if (string.IsNullOrWhiteSpace(environmentName))
			{
				list.Add(StringTable.oye());
			}

			if (!string.IsNullOrEmpty(environmentName) && !QuizKeys.IsSpecialValue(environmentName))
			{
				list.Add(StringTable.oyf() + environmentName + StringTable.oyg());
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
