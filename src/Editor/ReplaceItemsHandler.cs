/*
 * Restores the checklist session from the request's SourcePath and swaps entries between a source
 * key and a target key. The output mode and target path are passed along with the keys. An empty
 * session stops the command with the nxi message and status 40. The SwapEntries result is wrapped
 * with the CachedText54 hint.
 */
namespace Editor
{
    internal class ReplaceItemsHandler : App.Validation.CommandHandler<App.Validation.KeyMappingValidator>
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
            return Localization.StringTable.nyl();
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

            // SourceKey and TargetKey are forwarded in that order; what happens when they are
            // equal or missing is decided inside SwapEntries.
            App.Search.OperationResult result = session.SwapEntries(typedRequestModel.OutputMode, typedRequestModel.TargetPath, typedRequestModel.SourceKey, typedRequestModel.TargetKey);
            return context.Output.WriteResult(new CommandResult(result, Localization.StringTable.CachedText54()), 0, 40);
        }
    }
}
