/*
 * Runs a command that restores the checklist session stored in the package at the request's
 * FilePath and passes the output mode, the entry list and the strict flag to CollectEntries. The
 * base class has already built, loaded and validated the request before Execute is reached. An
 * empty session ends the command with the nxi message, the nxj hint and status 40. Any other
 * outcome is wrapped with the CachedText54 hint and written with status 40.
 */
namespace Adapters
{
    internal class FilterItemsHandler : App.Validation.CommandHandler<App.Validation.PageListValidator>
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
            return Localization.StringTable.nyn();
        }

        protected override int Execute(Editor.CommandContext context, App.Validation.PageListValidator typedRequestModel)
        {
            string docxPath = typedRequestModel.FilePath;
            Dialogs.ValidationRules.CreateShortTitle();

            Editor.ChecklistSession session = new Editor.ChecklistSession(new Dialogs.ContentPackage(docxPath));
            session.Restore();
            if (session.IsEmpty)
            {
                return context.Output.WriteResult(new Editor.CommandResult(false, Localization.StringTable.nxi(), null, Localization.StringTable.nxj()), 0, 40);
            }

            // Strict is forwarded unchanged, and CollectEntries decides how it affects the result;
            // the handler only wraps whatever comes back.
            App.Search.OperationResult result = session.CollectEntries(typedRequestModel.OutputMode, typedRequestModel.Entries, typedRequestModel.Strict);
            return context.Output.WriteResult(new Editor.CommandResult(result, Localization.StringTable.CachedText54()), 0, 40);
        }
    }
}
