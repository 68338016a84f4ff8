/*
 * Restores the checklist session from the request's config path and applies metadata names and
 * values to one environment. An empty session is rejected with status 40. It makes the same
 * ApplyMetadata call as ReadSheetHandler.
 */
namespace Editor
{
    internal class UpdateRowHandler : App.Validation.CommandHandler<Expressions.ListSettingsStep>
    {
        public override string GetDisplayName()
        {
            return Localization.StringTable.mig();
        }

        public override string GetDescription()
        {
            return Localization.StringTable.nxr();
        }

        protected override int Execute(CommandContext context, Expressions.ListSettingsStep typedRequestModel)
        {
            string docxPath = typedRequestModel.GetConfigPath();
            Dialogs.ValidationRules.CreateShortTitle();
            ChecklistSession session = new ChecklistSession(new Dialogs.ContentPackage(docxPath));
            session.Restore();
            if (session.IsEmpty)
            {
                return context.Output.WriteResult(new CommandResult(false, Localization.StringTable.nxi(), null, Localization.StringTable.nxj()), 0, 40);
            }

            // Names and values come from separate getters and are passed as two collections;
            // pairing them is left to ApplyMetadata.
            App.Search.OperationResult result = session.ApplyMetadata(typedRequestModel.GetEnvironmentName(), typedRequestModel.GetNames(), typedRequestModel.GetValues());
            return context.Output.WriteResult(new CommandResult(result, Localization.StringTable.CachedText54()), 0, 40);
        }
    }
}
