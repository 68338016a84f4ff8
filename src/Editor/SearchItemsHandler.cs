/*
 * Restores the checklist session from the request's SourcePath and applies a score table under a
 * culture through ApplyGroupSettings. An empty session is rejected with status 40 before the table
 * is applied. The result is wrapped with the CachedText54 hint.
 */
namespace Editor
{
    internal class SearchItemsHandler : App.Validation.CommandHandler<App.Validation.ScoreTableSettings>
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
            return Localization.StringTable.nyk();
        }

        protected override int Execute(CommandContext context, App.Validation.ScoreTableSettings typedRequestModel)
        {
            string docxPath = typedRequestModel.SourcePath;
            Dialogs.ValidationRules.CreateShortTitle();

            ChecklistSession session = new ChecklistSession(new Dialogs.ContentPackage(docxPath));
            session.Restore();

            if (session.IsEmpty)
            {
                return context.Output.WriteResult(new CommandResult(false, Localization.StringTable.nxi(), null, Localization.StringTable.nxj()), 0, 40);
            }

            // This is the same session method WriteRowHandler calls, but here the first argument
            // is the request's Culture rather than an environment name.
            App.Search.OperationResult result = session.ApplyGroupSettings(typedRequestModel.Culture, typedRequestModel.Table);
            return context.Output.WriteResult(new CommandResult(result, Localization.StringTable.CachedText54()), 0, 40);
        }
    }
}
