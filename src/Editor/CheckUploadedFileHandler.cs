namespace Editor
{
    internal class CheckUploadedFileHandler : App.Validation.CommandHandler<App.Validation.InputFileValidator>
    {
        public override string GetDisplayName()
        {
            return Localization.StringTable.mlk();
        }

        public override string GetDescription()
        {
            return Localization.StringTable.ApplyRuleAction();
        }

        protected override int Execute(CommandContext context, App.Validation.InputFileValidator typedRequestModel)
        {
            string docxPath = typedRequestModel.SourcePath;
            Dialogs.ValidationRules.CreateShortTitle();
            ChecklistSession session = new ChecklistSession(new Dialogs.ContentPackage(docxPath));
            session.Restore();
            if (session.IsEmpty)
            {
                return context.Output.WriteResult(new CommandResult(false, Localization.StringTable.nxi(), null, Localization.StringTable.nxj()), 0, 40);
            }

            // The input file is imported into the category; Overwrite keeps the existing questions.
            App.Search.OperationResult result = session.ApplyRule(typedRequestModel.OutputMode, typedRequestModel.TargetPath, typedRequestModel.CultureName, typedRequestModel.InputFile, typedRequestModel.Overwrite);
            return context.Output.WriteResult(new CommandResult(result, Localization.StringTable.CachedText54()), 0, 40);
        }
    }
}
