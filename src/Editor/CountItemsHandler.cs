/*
 * Restores a session from the report path and exports it according to five request flags: summary,
 * details, header, totals and cache. The exported result's success flag, message and data are
 * copied into the command result.
 */
namespace Editor
{
    internal class CountItemsHandler : App.Validation.CommandHandler<Expressions.ExportOptions>
    {
        public override string GetDisplayName()
        {
            return Localization.StringTable.nxt();
        }

        public override string GetDescription()
        {
            return Localization.StringTable.moc();
        }

        protected override int Execute(CommandContext context, Expressions.ExportOptions typedRequestModel)
        {
            // Unlike most handlers here, this one has no IsEmpty check, so Export runs even on a
            // session that restored with no content.
            ChecklistSession session = new ChecklistSession(new Dialogs.ContentPackage(typedRequestModel.ReportPath));
            session.Restore();
            App.Search.OperationResult result = session.Export(typedRequestModel.IncludeSummary, typedRequestModel.IncludeDetails, typedRequestModel.ShowHeader, typedRequestModel.ShowTotals, typedRequestModel.UseCache);
            CommandResult response = new CommandResult(result.Success(), result.Message(), result.Data(), Localization.StringTable.CachedText54());
            return context.Output.WriteResult(response, 0, 40);
        }
    }
}
