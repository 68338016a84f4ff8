namespace Editor
{
    internal class CheckCodeSnippetHandler : App.Validation.CommandHandler<App.Validation.ItemFileValidator>
    {
        public override string GetDisplayName()
        {
            return Localization.StringTable.mlk();
        }

        public override string GetDescription()
        {
            return Localization.StringTable.SaveItemToFileAction();
        }

        protected override int Execute(CommandContext context, App.Validation.ItemFileValidator typedRequestModel)
        {
            string docxPath = typedRequestModel.SourceFile();
            Dialogs.ValidationRules.CreateShortTitle();
            ChecklistSession session = new ChecklistSession(new Dialogs.ContentPackage(docxPath));
            session.Restore();
            if (session.IsEmpty)
            {
                return context.Output.WriteResult(new CommandResult(false, Localization.StringTable.nxi(), null, Localization.StringTable.nxj()), 0, 40);
            }

            // The entry is written as JSON to the file path.
            App.Search.OperationResult result = session.SaveItemToFile(typedRequestModel.Filter(), typedRequestModel.Name(), typedRequestModel.FilePath());
            return context.Output.WriteResult(new CommandResult(result, Localization.StringTable.CachedText54()), 0, 40);
        }
    }
}
