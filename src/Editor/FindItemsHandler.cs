/*
 * Restores the checklist session from the request's FilePath and deletes the listed entries, using
 * the request's output mode. An empty session is rejected with the nxi message and status 40
 * before anything is deleted. The deletion result is wrapped with the CachedText54 hint.
 */
namespace Editor
{
    internal class FindItemsHandler : App.Validation.CommandHandler<App.Validation.PageListValidator>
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
            return Localization.StringTable.nyj();
        }

        protected override int Execute(CommandContext context, App.Validation.PageListValidator typedRequestModel)
        {
            string docxPath = typedRequestModel.FilePath;
            Dialogs.ValidationRules.CreateShortTitle();

            ChecklistSession session = new ChecklistSession(new Dialogs.ContentPackage(docxPath));
            session.Restore();
            if (session.IsEmpty)
            {
                return context.Output.WriteResult(new CommandResult(false, Localization.StringTable.nxi(), null, Localization.StringTable.nxj()), 0, 40);
            }

            // Unlike FilterItemsHandler, which shares this request type, this handler ignores the
            // Strict flag and passes only the output mode and the entries.
            App.Search.OperationResult result = session.DeleteEntries(typedRequestModel.OutputMode, typedRequestModel.Entries);
            return context.Output.WriteResult(new CommandResult(result, Localization.StringTable.CachedText54()), 0, 40);
        }

    }
}
