namespace Editor
{
    internal class CheckSurveyHandler : App.Validation.CommandHandler<App.Validation.ConnectionOptions>
    {
        public override string GetDisplayName()
        {
            return Localization.StringTable.mlk();
        }

        public override string GetDescription()
        {
            return Localization.StringTable.DrawSampleAction();
        }

        protected override int Execute(CommandContext context, App.Validation.ConnectionOptions typedRequestModel)
        {
            string docxPath = typedRequestModel.InputPath;
            Dialogs.ValidationRules.CreateShortTitle();
            ChecklistSession session = new ChecklistSession(new Dialogs.ContentPackage(docxPath));
            session.Restore();
            if (session.IsEmpty)
            {
                return context.Output.WriteResult(new CommandResult(false, Localization.StringTable.nxi(), null, Localization.StringTable.nxj()), 0, 40);
            }

            // Keys are the topics to draw, UserName the target notebook, Password the slot topic, the
            // flag shuffles the slots and Label is the scope.
            App.Search.OperationResult result = session.DrawSample(typedRequestModel.Host, typedRequestModel.Language, typedRequestModel.Keys, typedRequestModel.UserName, typedRequestModel.Password, typedRequestModel.IsEnabled, typedRequestModel.Label);
            return context.Output.WriteResult(new CommandResult(result, Localization.StringTable.CachedText54()), 0, 40);
        }
    }
}
