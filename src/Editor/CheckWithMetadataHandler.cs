namespace Editor
{
    internal class CheckWithMetadataHandler : App.Validation.CommandHandler<App.Validation.FlagSettingsValidator>
    {
        public override string GetDisplayName()
        {
            return Localization.StringTable.mlk();
        }

        public override string GetDescription()
        {
            return Localization.StringTable.SetItemDataAction();
        }

        protected override int Execute(CommandContext context, App.Validation.FlagSettingsValidator typedRequestModel)
        {
            string docxPath = typedRequestModel.ProjectFile();
            Dialogs.ValidationRules.CreateShortTitle();
            ChecklistSession session = new ChecklistSession(new Dialogs.ContentPackage(docxPath));
            session.Restore();
            if (session.IsEmpty)
            {
                return context.Output.WriteResult(new CommandResult(false, Localization.StringTable.nxi(), null, Localization.StringTable.nxj()), 0, 40);
            }

            // The label holds the values as a JSON object; without it no value is set.
            System.Collections.Generic.Dictionary<string, object> values = string.IsNullOrEmpty(typedRequestModel.Label())
                ? new System.Collections.Generic.Dictionary<string, object>()
                : Newtonsoft.Json.JsonConvert.DeserializeObject<System.Collections.Generic.Dictionary<string, object>>(typedRequestModel.Label());
            App.Search.OperationResult result = session.SetItemData(typedRequestModel.ConfigPath(), typedRequestModel.TargetVersion(), values);
            return context.Output.WriteResult(new CommandResult(result, Localization.StringTable.CachedText54()), 0, 40);
        }
    }
}
