namespace Editor
{
    internal class CheckEssayHandler : App.Validation.CommandHandler<App.Validation.CategoryValidator>
    {
        public override string GetDisplayName()
        {
            return Localization.StringTable.mlk();
        }

        public override string GetDescription()
        {
            return Localization.StringTable.RemoveAnswerAction();
        }

        protected override int Execute(CommandContext context, App.Validation.CategoryValidator typedRequestModel)
        {
            string docxPath = typedRequestModel.SourcePath;
            Dialogs.ValidationRules.CreateShortTitle();
            ChecklistSession session = new ChecklistSession(new Dialogs.ContentPackage(docxPath));
            session.Restore();
            if (session.IsEmpty)
            {
                return context.Output.WriteResult(new CommandResult(false, Localization.StringTable.nxi(), null, Localization.StringTable.nxj()), 0, 40);
            }

            // The named category is deleted from the notebook.
            App.Search.OperationResult result = session.RemoveAnswer(typedRequestModel.OutputMode, typedRequestModel.TargetPath, typedRequestModel.CultureName);
            return context.Output.WriteResult(new CommandResult(result, Localization.StringTable.CachedText54()), 0, 40);
        }
    }
}
