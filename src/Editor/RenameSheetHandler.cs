/*
 * Restores the checklist session from the request's config path and calls ApplyToItems with one
 * environment name and a list of names. An empty session is rejected with the nxi message and
 * status 40. The outcome is wrapped with the CachedText54 hint.
 */
namespace Editor
{
    internal class RenameSheetHandler : App.Validation.CommandHandler<Expressions.ProfileStep>
    {
        public override string GetDisplayName()
        {
            return Localization.StringTable.nxt();
        }

        public override string GetDescription()
        {
            return Localization.StringTable.nxx();
        }

        protected override int Execute(CommandContext context, Expressions.ProfileStep typedRequestModel)
        {
            string docxPath = typedRequestModel.GetConfigPath();
            Dialogs.ValidationRules.CreateShortTitle();
            ChecklistSession session = new ChecklistSession(new Dialogs.ContentPackage(docxPath));
            session.Restore();
            if (session.IsEmpty)
            {
                return context.Output.WriteResult(new CommandResult(false, Localization.StringTable.nxi(), null, Localization.StringTable.nxj()), 0, 40);
            }

            // Only the environment name and the names list are read from the request, and the
            // session is not saved here.
            App.Search.OperationResult result = session.ApplyToItems(typedRequestModel.GetEnvironmentName(), typedRequestModel.GetNames());
            return context.Output.WriteResult(new CommandResult(result, Localization.StringTable.CachedText54()), 0, 40);
        }

    }
}
