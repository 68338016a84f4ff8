namespace Editor
{
    internal class CheckMatchingHandler : App.Validation.CommandHandler<App.Validation.FilterOptions>
    {
        public override string GetDisplayName()
        {
            return Localization.StringTable.mlk();
        }

        public override string GetDescription()
        {
            return Localization.StringTable.CleanTagsAction();
        }

        protected override int Execute(CommandContext context, App.Validation.FilterOptions typedRequestModel)
        {
            string docxPath = typedRequestModel.InputPath;
            Dialogs.ValidationRules.CreateShortTitle();
            ChecklistSession session = new ChecklistSession(new Dialogs.ContentPackage(docxPath));
            session.Restore();
            if (session.IsEmpty)
            {
                return context.Output.WriteResult(new CommandResult(false, Localization.StringTable.nxi(), null, Localization.StringTable.nxj()), 0, 40);
            }

            // The first flag clears all tags and the second removes the unused ones; listed entries are
            // removed as well.
            App.Search.OperationResult result = session.CleanTags(typedRequestModel.Host, typedRequestModel.Language, typedRequestModel.Entries, typedRequestModel.IsEnabled, typedRequestModel.IsVerbose);
            return context.Output.WriteResult(new CommandResult(result, Localization.StringTable.CachedText54()), 0, 40);
        }
    }
}
