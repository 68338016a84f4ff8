/*
 * Restores the checklist session from the request's config path and returns the topic completion
 * export for one named environment. An empty session is rejected with the nxi message and status
 * 40 before ExportTopicCompletion is called.
 */
namespace Editor
{
    internal class DeleteColumnHandler : App.Validation.CommandHandler<Expressions.FileStep>
    {
        public override string GetDisplayName()
        {
            return Localization.StringTable.mig();
        }

        public override string GetDescription()
        {
            return Localization.StringTable.nxs();
        }

        protected override int Execute(CommandContext context, Expressions.FileStep typedRequestModel)
        {
            string docxPath = typedRequestModel.GetConfigPath();
            Dialogs.ValidationRules.CreateShortTitle();
            ChecklistSession session = new ChecklistSession(new Dialogs.ContentPackage(docxPath));
            session.Restore();
            if (session.IsEmpty)
            {
                return context.Output.WriteResult(new CommandResult(false, Localization.StringTable.nxi(), null, Localization.StringTable.nxj()), 0, 40);
            }

            // Only GetEnvironmentName is taken from the request. The session is not saved here,
            // and whatever ExportTopicCompletion returns is wrapped with the CachedText54 hint.
            App.Search.OperationResult result = session.ExportTopicCompletion(typedRequestModel.GetEnvironmentName());
            return context.Output.WriteResult(new CommandResult(result, Localization.StringTable.CachedText54()), 0, 40);
        }
    }
}
