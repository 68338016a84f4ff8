/*
 * Restores the checklist session from the request's SourcePath and adds related items.
 * AddRelatedItems receives the output mode, the target path, the culture name and the tag set. An
 * empty session ends the command with the nxi message and status 40. Any other result is wrapped
 * with the CachedText54 hint.
 */
namespace Editor
{
    internal class SortItemsHandler : App.Validation.CommandHandler<App.Validation.ImportSettingsValidator>
    {
        /// <summary>
        /// 获取当前命令处理器功能描述
        /// </summary>
        /// <returns>当前命令处理器功能描述</returns>
        public override string GetDisplayName()
        {
            return Localization.StringTable.mlk();
        }

        /// <summary>
        /// 获取当前命令处理器能力节点
        /// </summary>
        /// <returns>当前命令处理器能力节点</returns>
        public override string GetDescription()
        {
            return Localization.StringTable.nym();
        }

        protected override int Execute(CommandContext context, App.Validation.ImportSettingsValidator typedRequestModel)
        {
            string docxPath = typedRequestModel.SourcePath;
            Dialogs.ValidationRules.CreateShortTitle();


            ChecklistSession session = new ChecklistSession(new Dialogs.ContentPackage(docxPath));
            session.Restore();
            if (session.IsEmpty)
            {
                return context.Output.WriteResult(new CommandResult(false, Localization.StringTable.nxi(), null, Localization.StringTable.nxj()), 0, 40);
            }

            // The argument order matches MergeItemsHandler's call to AddFiles, with Tags in the
            // place of Replacements.
            App.Search.OperationResult result = session.AddRelatedItems(typedRequestModel.OutputMode, typedRequestModel.TargetPath, typedRequestModel.CultureName, typedRequestModel.Tags);
            return context.Output.WriteResult(new CommandResult(result, Localization.StringTable.CachedText54()), 0, 40);
        }
    }
}
