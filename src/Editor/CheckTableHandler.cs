namespace Editor
{
    internal class CheckTableHandler : App.Validation.CommandHandler<App.Validation.ListSettingsValidator>
    {
        public override string GetDisplayName()
        {
            return Localization.StringTable.mlk();
        }

        public override string GetDescription()
        {
            return Localization.StringTable.AssignTopicsAction();
        }

        protected override int Execute(CommandContext context, App.Validation.ListSettingsValidator typedRequestModel)
        {
            string docxPath = typedRequestModel.InputPath();
            Dialogs.ValidationRules.CreateShortTitle();
            ChecklistSession session = new ChecklistSession(new Dialogs.ContentPackage(docxPath));
            session.Restore();
            if (session.IsEmpty)
            {
                return context.Output.WriteResult(new CommandResult(false, Localization.StringTable.nxi(), null, Localization.StringTable.nxj()), 0, 40);
            }

            // The items are the topics renamed to the owner.
            App.Search.OperationResult result = session.AssignTopics(typedRequestModel.Configuration(), typedRequestModel.Version(), typedRequestModel.Items(), typedRequestModel.Owner());
            return context.Output.WriteResult(new CommandResult(result, Localization.StringTable.CachedText54()), 0, 40);
        }
    }
}
