namespace Editor
{
    internal class CheckSpreadsheetHandler : App.Validation.CommandHandler<App.Validation.TemplateValidator>
    {
        public override string GetDisplayName()
        {
            return Localization.StringTable.mlk();
        }

        public override string GetDescription()
        {
            return Localization.StringTable.ExportItemFileAction();
        }

        protected override int Execute(CommandContext context, App.Validation.TemplateValidator typedRequestModel)
        {
            string docxPath = typedRequestModel.SourcePath;
            Dialogs.ValidationRules.CreateShortTitle();
            ChecklistSession session = new ChecklistSession(new Dialogs.ContentPackage(docxPath));
            session.Restore();
            if (session.IsEmpty)
            {
                return context.Output.WriteResult(new CommandResult(false, Localization.StringTable.nxi(), null, Localization.StringTable.nxj()), 0, 40);
            }

            // The category is written as a spreadsheet to the output path.
            App.Search.OperationResult result = session.ExportItemFile(typedRequestModel.OutputMode, typedRequestModel.TargetPath, typedRequestModel.CultureName, typedRequestModel.OutputPath);
            return context.Output.WriteResult(new CommandResult(result, Localization.StringTable.CachedText54()), 0, 40);
        }
    }
}
