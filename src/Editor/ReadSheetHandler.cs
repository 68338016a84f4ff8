/*
 * Restores the checklist session from the request's config path and applies metadata to one
 * environment, using the request's parallel lists of names and values. An empty session is
 * rejected with status 40. The call made is the same one UpdateRowHandler makes, but with a
 * different request type.
 */
namespace Editor
{
    internal class ReadSheetHandler : App.Validation.CommandHandler<Expressions.ProfileSettingsStep>
    {
        public override string GetDisplayName()
        {
            return Localization.StringTable.nxt();
        }

        public override string GetDescription()
        {
            return Localization.StringTable.nxv();
        }

        protected override int Execute(CommandContext context, Expressions.ProfileSettingsStep typedRequestModel)
        {
            string docxPath = typedRequestModel.GetConfigPath();
            Dialogs.ValidationRules.CreateShortTitle();
            ChecklistSession session = new ChecklistSession(new Dialogs.ContentPackage(docxPath));
            session.Restore();
            if (session.IsEmpty)
            {
                return context.Output.WriteResult(new CommandResult(false, Localization.StringTable.nxi(), null, Localization.StringTable.nxj()), 0, 40);
            }

            // Names and values are passed as two separate collections; how they are paired is left
            // to ApplyMetadata.
            App.Search.OperationResult result = session.ApplyMetadata(typedRequestModel.GetEnvironmentName(), typedRequestModel.GetNames(), typedRequestModel.GetValues());
            return context.Output.WriteResult(new CommandResult(result, Localization.StringTable.CachedText54()), 0, 40);
        }
    }
}
