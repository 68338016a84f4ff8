using System.Collections.Generic;
using System.IO;
using System.Linq;
using Dialogs;
using Editor;
using Localization;
using Newtonsoft.Json;

namespace Expressions
{
	/// <summary>
	/// A package path, a collection kind (EnvironmentName), the names of entries in it and the
	/// values (a JSON object) applied to each of them.
	/// </summary>
	internal class ProfileSettingsStep : ICommandRequest
	{
		private string configPath;

		private string environmentName;

		private List<string> names = new List<string>();

		private Dictionary<string, object> values = new Dictionary<string, object>();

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

		public Dictionary<string, object> GetValues()
		{
			return values;
		}

		public void Load(CommandContext context)
		{
			configPath = context.Options().GetLastValue(StringTable.oua(), StringTable.oub());
			environmentName = context.Options().GetLastValue(StringTable.ovw(), StringTable.otz());
			names = context.Options().GetValues(StringTable.oxy(), StringTable.owq()).ToList();
			try
			{
				if (context.Options().HasAny(StringTable.ouc(), StringTable.oud()))
				{
					values = JsonConvert.DeserializeObject<Dictionary<string, object>>(context.Options().GetLastValue(StringTable.ouc(), StringTable.oud()));
				}

				// A values file overrides inline JSON.
				if (context.Options().HasAny(StringTable.oue(), StringTable.ouf()))
				{
					values = JsonConvert.DeserializeObject<Dictionary<string, object>>(context.Options().ReadFileOption(StringTable.oue(), StringTable.ouf()));
				}
			}
			catch
			{
				// Malformed JSON leaves the values as they were; Validate reports them missing.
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

			if (values == null || values.Count == 0)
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
