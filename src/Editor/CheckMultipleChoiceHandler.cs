namespace Editor
{
    internal class CheckMultipleChoiceHandler : App.Validation.CommandHandler<App.Validation.KeyMappingValidator>
    {
        public override string GetDisplayName()
        {
            return Localization.StringTable.mlk();
        }

        public override string GetDescription()
        {
            return Localization.StringTable.RemoveFromGroupAction();
        }

        protected override int Execute(CommandContext context, App.Validation.KeyMappingValidator typedRequestModel)
        {
            string docxPath = typedRequestModel.SourcePath;
            Dialogs.ValidationRules.CreateShortTitle();
            ChecklistSession session = new ChecklistSession(new Dialogs.ContentPackage(docxPath));
            session.Restore();
            if (session.IsEmpty)
            {
                return context.Output.WriteResult(new CommandResult(false, Localization.StringTable.nxi(), null, Localization.StringTable.nxj()), 0, 40);
            }

            // The source category is renamed to the target key.
            App.Search.OperationResult result = session.RemoveFromGroup(typedRequestModel.OutputMode, typedRequestModel.TargetPath, typedRequestModel.SourceKey, typedRequestModel.TargetKey);
            return context.Output.WriteResult(new CommandResult(result, Localization.StringTable.CachedText54()), 0, 40);
        }
    }
}
