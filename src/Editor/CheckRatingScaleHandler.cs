namespace Editor
{
    internal class CheckRatingScaleHandler : App.Validation.CommandHandler<App.Validation.KeyMappingValidator>
    {
        public override string GetDisplayName()
        {
            return Localization.StringTable.mlk();
        }

        public override string GetDescription()
        {
            return Localization.StringTable.UpdateItemFieldAction();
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

            // The source key names the field and the target key is the value set on every card.
            App.Search.OperationResult result = session.UpdateItemField(typedRequestModel.OutputMode, typedRequestModel.TargetPath, typedRequestModel.SourceKey, typedRequestModel.TargetKey);
            return context.Output.WriteResult(new CommandResult(result, Localization.StringTable.CachedText54()), 0, 40);
        }
    }
}
