namespace Editor
{
    internal class CheckRankingHandler : App.Validation.CommandHandler<App.Validation.ProjectSettingsValidator>
    {
        public override string GetDisplayName()
        {
            return Localization.StringTable.mlk();
        }

        public override string GetDescription()
        {
            return Localization.StringTable.SearchItemsAction();
        }

        protected override int Execute(CommandContext context, App.Validation.ProjectSettingsValidator typedRequestModel)
        {
            string docxPath = typedRequestModel.ProjectFile();
            Dialogs.ValidationRules.CreateShortTitle();
            ChecklistSession session = new ChecklistSession(new Dialogs.ContentPackage(docxPath));
            session.Restore();
            if (session.IsEmpty)
            {
                return context.Output.WriteResult(new CommandResult(false, Localization.StringTable.nxi(), null, Localization.StringTable.nxj()), 0, 40);
            }

            // OutputDirectory holds the query, Label the search mode and Mode the scope.
            App.Search.OperationResult result = session.SearchItems(typedRequestModel.Platform(), typedRequestModel.TargetVersion(), typedRequestModel.OutputDirectory(), typedRequestModel.Label(), typedRequestModel.Mode());
            return context.Output.WriteResult(new CommandResult(result, Localization.StringTable.CachedText54()), 0, 40);
        }
    }
}
