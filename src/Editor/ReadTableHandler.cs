/*
 * Restores the checklist session from the request's FilePath and updates lectures from the
 * sections the request provides. The ApplyMetadata-style wrapping is the same as in the other
 * handlers: a non-empty session's result gets the CachedText54 hint and status 40.
 */
namespace Editor
{
    internal class ReadTableHandler : App.Validation.CommandHandler<Expressions.JsonSettings>
    {
        public override string GetDisplayName()
        {
            return Localization.StringTable.mig();
        }

        public override string GetDescription()
        {
            return Localization.StringTable.nxl();
        }

        protected override int Execute(CommandContext context, Expressions.JsonSettings typedRequestModel)
        {
            string docxPath = typedRequestModel.FilePath();
            Dialogs.ValidationRules.CreateShortTitle();
            ChecklistSession session = new ChecklistSession(new Dialogs.ContentPackage(docxPath));
            session.Restore();
            // Without content the command ends with status 40 and UpdateLectures is never called.
            if (session.IsEmpty)
            {
                return context.Output.WriteResult(new CommandResult(false, Localization.StringTable.nxi(), null, Localization.StringTable.nxj()), 0, 40);
            }
            // Sections() is evaluated only after the empty-session check has passed; the session
            // is not saved by this handler.
            App.Search.OperationResult result = session.UpdateLectures(typedRequestModel.Sections());
            return context.Output.WriteResult(new CommandResult(result, Localization.StringTable.CachedText54()), 0, 40);
        }
    }
}
