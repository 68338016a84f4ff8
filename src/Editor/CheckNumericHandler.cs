namespace Editor
{
    internal class CheckNumericHandler : App.Validation.CommandHandler<App.Validation.LexiconOptions>
    {
        public override string GetDisplayName()
        {
            return Localization.StringTable.mlk();
        }

        public override string GetDescription()
        {
            return Localization.StringTable.ComputeDistributionAction();
        }

        protected override int Execute(CommandContext context, App.Validation.LexiconOptions typedRequestModel)
        {
            string docxPath = typedRequestModel.InputPath;
            Dialogs.ValidationRules.CreateShortTitle();
            ChecklistSession session = new ChecklistSession(new Dialogs.ContentPackage(docxPath));
            session.Restore();
            if (session.IsEmpty)
            {
                return context.Output.WriteResult(new CommandResult(false, Localization.StringTable.nxi(), null, Localization.StringTable.nxj()), 0, 40);
            }

            // SourceLanguage names the new notebook; the two counts are the number of sets and of
            // questions, TargetLanguage and Category the set prefix and code, Words the topics and
            // Replacements the given distribution.
            App.Search.OperationResult result = session.ComputeDistribution(typedRequestModel.Host, typedRequestModel.Language, typedRequestModel.Mode, typedRequestModel.SourceLanguage, typedRequestModel.MinCount, typedRequestModel.MaxCount, typedRequestModel.TargetLanguage, typedRequestModel.Category, typedRequestModel.Words, typedRequestModel.Replacements);
            return context.Output.WriteResult(new CommandResult(result, Localization.StringTable.CachedText54()), 0, 40);
        }
    }
}
