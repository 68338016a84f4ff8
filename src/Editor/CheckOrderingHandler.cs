namespace Editor
{
    internal class CheckOrderingHandler : App.Validation.CommandHandler<App.Validation.ExportOptions>
    {
        public override string GetDisplayName()
        {
            return Localization.StringTable.mlk();
        }

        public override string GetDescription()
        {
            return Localization.StringTable.SetItemFlagAction();
        }

        protected override int Execute(CommandContext context, App.Validation.ExportOptions typedRequestModel)
        {
            string docxPath = typedRequestModel.InputPath;
            Dialogs.ValidationRules.CreateShortTitle();
            ChecklistSession session = new ChecklistSession(new Dialogs.ContentPackage(docxPath));
            session.Restore();
            if (session.IsEmpty)
            {
                return context.Output.WriteResult(new CommandResult(false, Localization.StringTable.nxi(), null, Localization.StringTable.nxj()), 0, 40);
            }

            // The flag decides the sort order of the categories in the named item.
            App.Search.OperationResult result = session.SetItemFlag(typedRequestModel.Host, typedRequestModel.Language, typedRequestModel.IsEnabled);
            return context.Output.WriteResult(new CommandResult(result, Localization.StringTable.CachedText54()), 0, 40);
        }
    }
}
