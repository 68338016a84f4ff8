using System.Collections.Generic;
using System.IO;
using Editor;
using Localization;

namespace Expressions
{
	/// <summary>
	/// A package path, a material topic (EnvironmentName) and the path the topic is written to
	/// (OutputDirectory).
	/// </summary>
	internal class DirectoryStep : ICommandRequest
	{
		private string configPath;

		private string environmentName;

		private string outputDirectory;

		public string GetConfigPath()
		{
			return configPath;
		}

		public string GetEnvironmentName()
		{
			return environmentName;
		}

		public string GetOutputDirectory()
		{
			return outputDirectory;
		}

		public void Load(CommandContext context)
		{
			configPath = context.Options().GetLastValue(StringTable.oua(), StringTable.oub());
			environmentName = context.Options().GetLastValue(StringTable.ovs(), StringTable.ova());
			outputDirectory = context.Options().GetLastValue(StringTable.OutputDirectoryOption(), StringTable.OutputDirectoryOptionLong());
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

			if (string.IsNullOrWhiteSpace(outputDirectory))
			{
				list.Add(StringTable.OutputDirectoryRequiredMessage());
			}

			if (list.Count > 0)
			{
				return OperationResult.CreateFailureFromList(list);
			}

			return OperationResult.CreateSuccess();
		}
	}
}
