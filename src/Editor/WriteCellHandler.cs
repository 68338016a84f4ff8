/*
 * Restores the checklist session from the request's ContentPath and deletes matches selected by
 * catalog name, lecture type and test mode. An empty session is rejected with the nxi message and
 * status 40 before DeleteMatches runs.
 */
namespace Editor
{
    internal class WriteCellHandler : App.Validation.CommandHandler<App.Validation.LectureTestSettings>
    {
        public override string GetDisplayName()
        {
            return Localization.StringTable.mig();
        }

        public override string GetDescription()
        {
            return Localization.StringTable.nxn();
        }

        protected override int Execute(CommandContext context, App.Validation.LectureTestSettings typedRequestModel)
        {
            string docxPath = typedRequestModel.ContentPath;
            Dialogs.ValidationRules.CreateShortTitle();
            ChecklistSession session = new ChecklistSession(new Dialogs.ContentPackage(docxPath));
            session.Restore();
            if (session.IsEmpty)
            {
                return context.Output.WriteResult(new CommandResult(false, Localization.StringTable.nxi(), null, Localization.StringTable.nxj()), 0, 40);
            }

            // The last argument is the CachedText54 string, the same value used as the hint on the
            // next line, not a value from the request.
            App.Search.OperationResult result = session.DeleteMatches(typedRequestModel.CatalogName, typedRequestModel.LectureType, typedRequestModel.TestMode, Localization.StringTable.CachedText54());
            return context.Output.WriteResult(new CommandResult(result, Localization.StringTable.CachedText54()), 0, 40);
        }
    }
}
