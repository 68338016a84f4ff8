/*
 * Restores the checklist session from the request's SourcePath, rejects an empty one with status
 * 40, and otherwise evaluates the checklist with a named result mapping plus flat and nested score
 * data. The outcome is wrapped with the CachedText54 hint.
 */
namespace Editor
{
    internal class ApplyResultMappingHandler : App.Validation.CommandHandler<App.Validation.ResultMappingSettings>
    {
        public override string GetDisplayName()
        {
            return Localization.StringTable.nxt();
        }

        public override string GetDescription()
        {
            return Localization.StringTable.nxu();
        }

        protected override int Execute(CommandContext context, App.Validation.ResultMappingSettings typedRequestModel)
        {
            string docxPath = typedRequestModel.SourcePath;
            Dialogs.ValidationRules.CreateShortTitle();
            ChecklistSession session = new ChecklistSession(new Dialogs.ContentPackage(docxPath));
            session.Restore();
            if (session.IsEmpty)
            {
                return context.Output.WriteResult(new CommandResult(false, Localization.StringTable.nxi(), null, Localization.StringTable.nxj()), 0, 40);
            }

            // MappingName, Scores and NestedScores go to EvaluateChecklist unchanged; this handler
            // does not save the session itself.
            App.Search.OperationResult result = session.EvaluateChecklist(typedRequestModel.MappingName, typedRequestModel.Scores, typedRequestModel.NestedScores);
            return context.Output.WriteResult(new CommandResult(result, Localization.StringTable.CachedText54()), 0, 40);
        }
    }
}
