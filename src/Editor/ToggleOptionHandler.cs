/*
 * Restores the checklist session from the request's config path and sets the enabled state for one
 * environment. An empty session is rejected with the nxi message and status 40 before SetEnabled
 * is called.
 */
namespace Editor
{
    internal class ToggleOptionHandler : App.Validation.CommandHandler<Expressions.FlagStep>
    {
        public override string GetDisplayName()
        {
            return Localization.StringTable.nxt();
        }

        public override string GetDescription()
        {
            return Localization.StringTable.nxy();
        }

        protected override int Execute(CommandContext context, Expressions.FlagStep typedRequestModel)
        {
            string docxPath = typedRequestModel.GetConfigPath();
            Dialogs.ValidationRules.CreateShortTitle();
            ChecklistSession session = new ChecklistSession(new Dialogs.ContentPackage(docxPath));
            session.Restore();
            if (session.IsEmpty)
            {
                return context.Output.WriteResult(new CommandResult(false, Localization.StringTable.nxi(), null, Localization.StringTable.nxj()), 0, 40);
            }

            // GetIsEnabled is negated before the call, so a request reporting true passes false;
            // the verbose flag is forwarded as read.
            App.Search.OperationResult result = session.SetEnabled(typedRequestModel.GetEnvironmentName(), !typedRequestModel.GetIsEnabled(), typedRequestModel.GetIsVerbose());
            return context.Output.WriteResult(new CommandResult(result, Localization.StringTable.CachedText54()), 0, 40);
        }

    }
}
