namespace Editor
{
    internal class CheckScoreComparisonHandler : App.Validation.CommandHandler<App.Validation.ThresholdOptions>
    {
        public override string GetDisplayName()
        {
            return Localization.StringTable.mlk();
        }

        public override string GetDescription()
        {
            return Localization.StringTable.PageItemsAction();
        }

        protected override int Execute(CommandContext context, App.Validation.ThresholdOptions typedRequestModel)
        {
            string docxPath = typedRequestModel.InputPath;
            Dialogs.ValidationRules.CreateShortTitle();
            ChecklistSession session = new ChecklistSession(new Dialogs.ContentPackage(docxPath));
            session.Restore();
            if (session.IsEmpty)
            {
                return context.Output.WriteResult(new CommandResult(false, Localization.StringTable.nxi(), null, Localization.StringTable.nxj()), 0, 40);
            }

            // The label narrows the cards to a scope inside the notebook.
            App.Search.OperationResult result = session.PageItems(typedRequestModel.Host, typedRequestModel.Language, typedRequestModel.Threshold, typedRequestModel.Label);
            return context.Output.WriteResult(new CommandResult(result, Localization.StringTable.CachedText54()), 0, 40);
        }
    }
}
