namespace Editor
{
    internal class CheckDragDropHandler : App.Validation.CommandHandler<App.Validation.BasicFileValidator>
    {
        public override string GetDisplayName()
        {
            return Localization.StringTable.mlk();
        }

        public override string GetDescription()
        {
            return Localization.StringTable.GetItemValueAction();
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

            // The result carries the entry's lock state.
            App.Search.OperationResult result = session.GetItemValue(typedRequestModel.Filter(), typedRequestModel.Name());
            return context.Output.WriteResult(new CommandResult(result, Localization.StringTable.CachedText54()), 0, 40);
        }
    }
}
