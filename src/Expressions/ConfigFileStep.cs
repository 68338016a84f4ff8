using System.Collections.Generic;
using System.IO;
using Editor;
using Localization;
using Newtonsoft.Json;

namespace Expressions
{
	/// <summary>
	/// A package path, a material topic (EnvironmentName) and the settings (a JSON object) of the
	/// lecture added to it.
	/// </summary>
	internal class ConfigFileStep : ICommandRequest
	{
		private string configPath;

		private string environmentName;

		private Dictionary<string, object> settings = new Dictionary<string, object>();

		public string GetConfigPath()
		{
			return configPath;
		}

		public string GetEnvironmentName()
		{
			return environmentName;
		}

		public Dictionary<string, object> GetSettings()
		{
			return settings;
		}

		public void Load(CommandContext context)
		{
			configPath = context.Options().GetLastValue(StringTable.oua(), StringTable.oub());
			environmentName = context.Options().GetLastValue(StringTable.ovs(), StringTable.ova());
			try
			{
				if (context.Options().HasAny(StringTable.ouc(), StringTable.oud()))
				{
					settings = JsonConvert.DeserializeObject<Dictionary<string, object>>(context.Options().GetLastValue(StringTable.ouc(), StringTable.oud()));
				}

				// A settings file overrides inline JSON.
				if (context.Options().HasAny(StringTable.oue(), StringTable.ouf()))
				{
					settings = JsonConvert.DeserializeObject<Dictionary<string, object>>(context.Options().ReadFileOption(StringTable.oue(), StringTable.ouf()));
				}
			}
			catch
			{
				// Malformed JSON leaves the settings as they were; Validate reports them missing.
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
				list.Add(StringTable.oyk());
			}

			if (settings == null || settings.Count == 0)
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
