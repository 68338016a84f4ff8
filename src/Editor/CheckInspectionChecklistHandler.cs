namespace Editor
{
    internal class CheckInspectionChecklistHandler : App.Validation.CommandHandler<App.Validation.ExportOptions>
    {
        public override string GetDisplayName()
        {
            return Localization.StringTable.mlk();
        }

        public override string GetDescription()
        {
            return Localization.StringTable.FindMismatchesAction();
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

            // The flag switches the missing-image check on, as in the package-wide inspection.
            Content.InspectionChecklist checklist = new Content.InspectionChecklist
            {
                CheckMissingImage = typedRequestModel.IsEnabled
            };
            App.Search.OperationResult result = session.FindMismatches(typedRequestModel.Host, typedRequestModel.Language, checklist);
            return context.Output.WriteResult(new CommandResult(result, Localization.StringTable.CachedText54()), 0, 40);
        }
    }
}
