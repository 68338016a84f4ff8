using System.Collections.Generic;
using System.Linq;
using Editor;
using Localization;

namespace Expressions
{
	/// <summary>
	/// An output package path (Title) and the input packages merged into it (Items).
	/// </summary>
	internal class ItemListSettings : ICommandRequest
	{
		public string Title { get; private set; }

		public List<string> Items { get; private set; } = new List<string>();

		public void Load(CommandContext context)
		{
			Title = context.Options().GetLastValue(StringTable.oyo(), StringTable.oyp());
			// Every occurrence of the input option counts, so several inputs can be given.
			Items = context.Options().GetValues(StringTable.ouj(), StringTable.ouk()).ToList();
		}

		public OperationResult Validate()
		{
			List<string> list = new List<string>();
			if (string.IsNullOrWhiteSpace(Title))
			{
				list.Add(StringTable.oyq());
			}

			// Whether each input exists is checked by the handler, which names the missing file.
			if (Items.Count == 0)
			{
				list.Add(StringTable.oun());
			}

			if (list.Count > 0)
			{
				return OperationResult.CreateFailureFromList(list);
			}

			return OperationResult.CreateSuccess();
		}
	}
}
