/*
 * Restores the checklist session from the request's config path and clears group flags for the
 * names the request lists. An empty session stops the command with the nxi message and status 40
 * before any flag is touched. The result from SetGroupFlags is wrapped with the CachedText54 hint
 * and written with status 40.
 */
namespace Editor
{
    internal class ReadPageHandler : App.Validation.CommandHandler<Expressions.ProfileListStep>
    {
        /// <summary>
        /// 获取当前命令处理器功能描述
        /// </summary>
        /// <returns>当前命令处理器功能描述</returns>
        public override string GetDisplayName()
        {
            return Localization.StringTable.mig();
        }

        /// <summary>
        /// 获取当前命令处理器能力节点
        /// </summary>
        /// <returns>当前命令处理器能力节点</returns>
        public override string GetDescription()
        {
            return Localization.StringTable.nxh();
        }

        /// <summary>
        /// 执行具体的业务逻辑
        /// </summary>
        /// <param name="context">命令请求上下文</param>
        /// <param name="typedRequestModel">已验证的请求模型</param>
        /// <returns></returns>
        protected override int Execute(CommandContext context, Expressions.ProfileListStep typedRequestModel)
        {
            string docxPath = typedRequestModel.GetConfigPath();
            Dialogs.ValidationRules.CreateShortTitle();
            ChecklistSession session = new ChecklistSession(new Dialogs.ContentPackage(docxPath));
            session.Restore();
            if (session.IsEmpty)
            {
                return context.Output.WriteResult(new CommandResult(false, Localization.StringTable.nxi(), null, Localization.StringTable.nxj()), 0, 40);
            }
            // The second argument is the literal false, so every name from GetNames receives the
            // same value regardless of any other request field. The session is not saved in this
            // handler.
            App.Search.OperationResult result = session.SetGroupFlags(typedRequestModel.GetNames(), false);
            return context.Output.WriteResult(new CommandResult(result, Localization.StringTable.CachedText54()), 0, 40);
        }
    }
}
