namespace Editor
{
    internal class CheckImageHandler : App.Validation.CommandHandler<App.Validation.BasicFileValidator>
    {
        public override string GetDisplayName()
        {
            return Localization.StringTable.mlk();
        }

        public override string GetDescription()
        {
            return Localization.StringTable.ListItemsAction();
        }

        protected override int Execute(CommandContext context, App.Validation.BasicFileValidator typedRequestModel)
        {
            string docxPath = typedRequestModel.SourceFile();
            Dialogs.ValidationRules.CreateShortTitle();
            ChecklistSession session = new ChecklistSession(new Dialogs.ContentPackage(docxPath));
            session.Restore();
            if (session.IsEmpty)
            {
                return context.Output.WriteResult(new CommandResult(false, Localization.StringTable.nxi(), null, Localization.StringTable.nxj()), 0, 40);
            }

            // Media paths are listed for every question of the notebook.
            App.Search.OperationResult result = session.ListItems(typedRequestModel.Filter(), typedRequestModel.Name());
            return context.Output.WriteResult(new CommandResult(result, Localization.StringTable.CachedText54()), 0, 40);
        }
    }
}
