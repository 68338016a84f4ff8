using System.Collections.Generic;
using Editor;
using Localization;

namespace Expressions
{
	/// <summary>
	/// Where a new package is created: a root folder and the project name under it.
	/// </summary>
	internal class WorkspaceSettings : ICommandRequest
	{
		public string RootDirectory { get; private set; }

		public string ProjectName { get; private set; }

		public void Load(CommandContext context)
		{
			RootDirectory = context.Options().GetLastValue(StringTable.FolderOption(), StringTable.FolderOptionLong());
			ProjectName = context.Options().GetLastValue(StringTable.ovs(), StringTable.ova());
		}

		public OperationResult Validate()
		{
			List<string> list = new List<string>();
			// The root folder need not exist; creating the package creates it.
			if (string.IsNullOrWhiteSpace(RootDirectory))
			{
				list.Add(StringTable.FolderRequiredMessage());
			}

			if (string.IsNullOrWhiteSpace(ProjectName))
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
