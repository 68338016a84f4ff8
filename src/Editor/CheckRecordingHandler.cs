namespace Editor
{
    internal class CheckRecordingHandler : App.Validation.CommandHandler<App.Validation.FilterPairValidator>
    {
        public override string GetDisplayName()
        {
            return Localization.StringTable.mlk();
        }

        public override string GetDescription()
        {
            return Localization.StringTable.LinkItemsAction();
        }

        protected override int Execute(CommandContext context, App.Validation.FilterPairValidator typedRequestModel)
        {
            string docxPath = typedRequestModel.SourceFile();
            Dialogs.ValidationRules.CreateShortTitle();
            ChecklistSession session = new ChecklistSession(new Dialogs.ContentPackage(docxPath));
            session.Restore();
            if (session.IsEmpty)
            {
                return context.Output.WriteResult(new CommandResult(false, Localization.StringTable.nxi(), null, Localization.StringTable.nxj()), 0, 40);
            }

            // The alias becomes the entry's new name.
            App.Search.OperationResult result = session.LinkItems(typedRequestModel.Filter(), typedRequestModel.Name(), typedRequestModel.Alias());
            return context.Output.WriteResult(new CommandResult(result, Localization.StringTable.CachedText54()), 0, 40);
        }
    }
}
