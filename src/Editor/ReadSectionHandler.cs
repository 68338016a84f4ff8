/*
 * Restores the checklist session from the request's FilePath and deletes groups based on the
 * request's input files. It uses the same request type as ReadRangeHandler but ignores Format. An
 * empty session stops the command with the nxi message and status 40. Otherwise the deletion
 * result is wrapped with the CachedText54 hint.
 */
namespace Editor
{
    internal class ReadSectionHandler : App.Validation.CommandHandler<Expressions.ArchiveSettings>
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
            return Localization.StringTable.nxk();
        }

        /// <summary>
        /// 执行具体的业务逻辑
        /// </summary>
        /// <param name="context">命令请求上下文</param>
        /// <param name="typedRequestModel">已验证的请求模型</param>
        /// <returns></returns>
        protected override int Execute(CommandContext context, Expressions.ArchiveSettings typedRequestModel)
        {
            string docxPath = typedRequestModel.FilePath();
            Dialogs.ValidationRules.CreateShortTitle();
            ChecklistSession session = new ChecklistSession(new Dialogs.ContentPackage(docxPath));
            session.Restore();
            if (session.IsEmpty)
            {
                return context.Output.WriteResult(new CommandResult(false, Localization.StringTable.nxi(), null, Localization.StringTable.nxj()), 0, 40);
            }
            // The second argument to DeleteGroups is the CachedText54 string itself, the same
            // value that is used as the hint on the next line, rather than anything taken from the
            // request.
            App.Search.OperationResult result = session.DeleteGroups(typedRequestModel.InputFiles(), Localization.StringTable.CachedText54());
            return context.Output.WriteResult(new CommandResult(result, Localization.StringTable.CachedText54()), 0, 40);
        }
    }
}
