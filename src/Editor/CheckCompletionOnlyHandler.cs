namespace Editor
{
    internal class CheckCompletionOnlyHandler : App.Validation.CommandHandler<App.Validation.BasicFileValidator>
    {
        public override string GetDisplayName()
        {
            return Localization.StringTable.mlk();
        }

        public override string GetDescription()
        {
            return Localization.StringTable.AddItemAction();
        }

        protected override int Execute(CommandContext context, App.Validation.BasicFileValidator typedRequestModel)
        {
            string docxPath = typedRequestModel.SourceFile();
            Dialogs.ValidationRules.CreateShortTitle();
            ChecklistSession session = new ChecklistSession(new Dialogs.ContentPackage(docxPath));
            session.Restore();
            // An empty package is accepted here, since adding is how it gets content. The filter
            // names the collection the item is added to.
            App.Search.OperationResult result = session.AddItem(typedRequestModel.Filter(), typedRequestModel.Name());
            return context.Output.WriteResult(new CommandResult(result, Localization.StringTable.CachedText54()), 0, 40);
        }
    }
}
