using System.Collections.Generic;
using System.IO;
using Dialogs;
using Editor;
using Localization;

namespace Expressions
{
	/// <summary>
	/// A package path, a collection kind (EnvironmentName) and two switches.
	/// </summary>
	internal class FlagStep : ICommandRequest
	{
		private string configPath;

		private string environmentName;

		private bool isEnabled;

		private bool isVerbose;

		public string GetConfigPath()
		{
			return configPath;
		}

		public string GetEnvironmentName()
		{
			return environmentName;
		}

		public bool GetIsEnabled()
		{
			return isEnabled;
		}

		public bool GetIsVerbose()
		{
			return isVerbose;
		}

		public void Load(CommandContext context)
		{
			configPath = context.Options().GetLastValue(StringTable.oua(), StringTable.oub());
			environmentName = context.Options().GetLastValue(StringTable.ovw(), StringTable.otz());
			// Both switches are set by the mere presence of their options.
			isEnabled = context.Options().HasAny(StringTable.pav(), StringTable.paw());
			isVerbose = context.Options().HasAny(StringTable.pax(), StringTable.pay());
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

			// Any of the three collection kinds is accepted.
			if (!string.IsNullOrEmpty(environmentName) && !QuizKeys.IsSpecialValue(environmentName))
			{
				list.Add(StringTable.oyf() + environmentName + StringTable.oyg());
			}

			if (list.Count > 0)
			{
				return OperationResult.CreateFailureFromList(list);
			}

			return OperationResult.CreateSuccess();
		}
	}
}
