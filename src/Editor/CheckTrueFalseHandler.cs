namespace Editor
{
    internal class CheckTrueFalseHandler : App.Validation.CommandHandler<App.Validation.ModeSettingsValidator>
    {
        public override string GetDisplayName()
        {
            return Localization.StringTable.mlk();
        }

        public override string GetDescription()
        {
            return Localization.StringTable.ListEntriesAction();
        }

        protected override int Execute(CommandContext context, App.Validation.ModeSettingsValidator typedRequestModel)
        {
            string docxPath = typedRequestModel.ProjectFile();
            Dialogs.ValidationRules.CreateShortTitle();
            ChecklistSession session = new ChecklistSession(new Dialogs.ContentPackage(docxPath));
            session.Restore();
            if (session.IsEmpty)
            {
                return context.Output.WriteResult(new CommandResult(false, Localization.StringTable.nxi(), null, Localization.StringTable.nxj()), 0, 40);
            }

            // The alternate mode lists all tags of the notebook, the default mode only its own.
            App.Search.OperationResult result = session.ListEntries(typedRequestModel.Platform(), typedRequestModel.TargetVersion(), typedRequestModel.Mode().Equals(Localization.StringTable.AlternateModeValue()));
            return context.Output.WriteResult(new CommandResult(result, Localization.StringTable.CachedText54()), 0, 40);
        }
    }
}
