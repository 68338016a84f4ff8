namespace Editor
{
    internal class CheckTimedHandler : App.Validation.CommandHandler<App.Validation.BasicFileValidator>
    {
        public override string GetDisplayName()
        {
            return Localization.StringTable.mlk();
        }

        public override string GetDescription()
        {
            return Localization.StringTable.ReadItemAction();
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

            // The whole entry is read; no scope is given.
            App.Search.OperationResult result = session.ReadItem(typedRequestModel.Filter(), typedRequestModel.Name());
            return context.Output.WriteResult(new CommandResult(result, Localization.StringTable.CachedText54()), 0, 40);
        }
    }
}
