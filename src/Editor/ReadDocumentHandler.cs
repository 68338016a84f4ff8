/*
 * Restores the session from the request's report path and returns its collected contents. An empty
 * session is rejected with the nxi message, the nxj hint and status 40.
 */
namespace Editor
{
    internal class ReadDocumentHandler : App.Validation.CommandHandler<Expressions.ExportOptions>
    {
        public override string GetDisplayName()
        {
            return Localization.StringTable.nxt();
        }

        public override string GetDescription()
        {
            return Localization.StringTable.nxw();
        }

        protected override int Execute(CommandContext context, Expressions.ExportOptions typedRequestModel)
        {
            ChecklistSession session = new ChecklistSession(new Dialogs.ContentPackage(typedRequestModel.ReportPath));
            session.Restore();
            if (session.IsEmpty)
            {
                return context.Output.WriteResult(new CommandResult(false, Localization.StringTable.nxi(), null, Localization.StringTable.nxj()), 0, 40);
            }
            // CollectContents runs only on a non-empty session, and its result is wrapped directly
            // with the CachedText54 hint.
            return context.Output.WriteResult(new CommandResult(session.CollectContents(), Localization.StringTable.CachedText54()), 0, 40);
        }
    }
}
