namespace Editor
{
    internal class CheckJsonAnswerHandler : App.Validation.CommandHandler<App.Validation.ItemFileValidator>
    {
        public override string GetDisplayName()
        {
            return Localization.StringTable.mlk();
        }

        public override string GetDescription()
        {
            return Localization.StringTable.ApplyTransformAction();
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

            // The file is imported into the named notebook by topic.
            App.Search.OperationResult result = session.ApplyTransform(typedRequestModel.Filter(), typedRequestModel.Name(), typedRequestModel.FilePath());
            return context.Output.WriteResult(new CommandResult(result, Localization.StringTable.CachedText54()), 0, 40);
        }
    }
}
