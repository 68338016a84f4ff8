namespace Editor
{
    internal class CheckDiagramHandler : App.Validation.CommandHandler<App.Validation.DependencyListValidator>
    {
        public override string GetDisplayName()
        {
            return Localization.StringTable.mlk();
        }

        public override string GetDescription()
        {
            return Localization.StringTable.RemoveTopicItemsAction();
        }

        protected override int Execute(CommandContext context, App.Validation.DependencyListValidator typedRequestModel)
        {
            string docxPath = typedRequestModel.ListPath();
            Dialogs.ValidationRules.CreateShortTitle();
            ChecklistSession session = new ChecklistSession(new Dialogs.ContentPackage(docxPath));
            session.Restore();
            if (session.IsEmpty)
            {
                return context.Output.WriteResult(new CommandResult(false, Localization.StringTable.nxi(), null, Localization.StringTable.nxj()), 0, 40);
            }

            // Cards with one of the listed topics are removed.
            App.Search.OperationResult result = session.RemoveTopicItems(typedRequestModel.Platform(), typedRequestModel.Version(), typedRequestModel.Entries());
            return context.Output.WriteResult(new CommandResult(result, Localization.StringTable.CachedText54()), 0, 40);
        }
    }
}
