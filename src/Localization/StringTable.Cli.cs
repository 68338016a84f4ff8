namespace Localization
{
	// Action names of the command-line commands whose texts are not in this table's
	// other files. Each returns its own name, so that a hidden string stands as a distinct, stable
	// token.
	internal partial class StringTable
	{
		public static string AddItemAction() { return nameof(AddItemAction); }
		public static string RemoveItemAction() { return nameof(RemoveItemAction); }
		public static string LinkItemsAction() { return nameof(LinkItemsAction); }
		public static string MoveItemAction() { return nameof(MoveItemAction); }
		public static string ReadItemAction() { return nameof(ReadItemAction); }
		public static string GetItemValueAction() { return nameof(GetItemValueAction); }
		public static string SetItemDataAction() { return nameof(SetItemDataAction); }
		public static string SetItemFlagAction() { return nameof(SetItemFlagAction); }
		public static string SearchItemsAction() { return nameof(SearchItemsAction); }
		public static string PageItemsAction() { return nameof(PageItemsAction); }
		public static string GetItemSummaryAction() { return nameof(GetItemSummaryAction); }
		public static string ListItemsAction() { return nameof(ListItemsAction); }
		public static string UpdateItemFieldAction() { return nameof(UpdateItemFieldAction); }
		public static string SetTopicsAction() { return nameof(SetTopicsAction); }
		public static string AssignTopicsAction() { return nameof(AssignTopicsAction); }
		public static string ListEntriesAction() { return nameof(ListEntriesAction); }
		public static string CleanTagsAction() { return nameof(CleanTagsAction); }
		public static string ComputeDistributionAction() { return nameof(ComputeDistributionAction); }
		public static string DrawSampleAction() { return nameof(DrawSampleAction); }
		public static string SaveItemToFileAction() { return nameof(SaveItemToFileAction); }
		public static string ApplyTransformAction() { return nameof(ApplyTransformAction); }
		public static string RemoveTopicItemsAction() { return nameof(RemoveTopicItemsAction); }
		public static string ChangeTopicsAction() { return nameof(ChangeTopicsAction); }
		public static string FindMismatchesAction() { return nameof(FindMismatchesAction); }
		public static string RenameEntryAction() { return nameof(RenameEntryAction); }
		public static string RemoveAnswerAction() { return nameof(RemoveAnswerAction); }
		public static string RemoveFromGroupAction() { return nameof(RemoveFromGroupAction); }
		public static string ApplyRuleAction() { return nameof(ApplyRuleAction); }
		public static string ExportItemFileAction() { return nameof(ExportItemFileAction); }
		public static string ConvertLectureFilesAction() { return nameof(ConvertLectureFilesAction); }
	}
}
