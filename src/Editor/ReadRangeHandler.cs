/*
 * Restores the checklist session from the request's FilePath and creates groups from the request's
 * input files in the requested format. An empty session is rejected with status 40 before
 * CreateGroups is called.
 */
namespace Editor
{
    internal class ReadRangeHandler : App.Validation.CommandHandler<Expressions.ArchiveSettings>
    {
        public override string GetDisplayName()
        {
            return Localization.StringTable.mig();
        }

        public override string GetDescription()
        {
            return Localization.StringTable.nxm();
        }

        protected override int Execute(CommandContext context, Expressions.ArchiveSettings typedRequestModel)
        {
            string docxPath = typedRequestModel.FilePath();
            Dialogs.ValidationRules.CreateShortTitle();
            ChecklistSession session = new ChecklistSession(new Dialogs.ContentPackage(docxPath));
            session.Restore();
            if (session.IsEmpty)
            {
                return context.Output.WriteResult(new CommandResult(false, Localization.StringTable.nxi(), null, Localization.StringTable.nxj()), 0, 40);
            }

            // InputFiles and Format are method calls on the request model; their results go to
            // CreateGroups unchanged.
            App.Search.OperationResult result = session.CreateGroups(typedRequestModel.InputFiles(), typedRequestModel.Format());
            return context.Output.WriteResult(new CommandResult(result, Localization.StringTable.CachedText54()), 0, 40);
        }
    }
}
