/*
 * Runs a command that restores the checklist session from the package at the request's SourcePath
 * and, if the session is not empty, calls AddFiles on it. AddFiles receives the output mode, the
 * target path, the culture name and the replacement set. It shares its display name (mlk) with the
 * other handlers of this group, so only the description (nyo) tells it apart in the logged
 * category.
 */
namespace Adapters
{
    internal class MergeItemsHandler : App.Validation.CommandHandler<App.Validation.ReplacementValidator>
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
            return Localization.StringTable.nyo();
        }

        protected override int Execute(Editor.CommandContext context, App.Validation.ReplacementValidator typedRequestModel)
        {
            string docxPath = typedRequestModel.SourcePath;
            Dialogs.ValidationRules.CreateShortTitle();

            Editor.ChecklistSession session = new Editor.ChecklistSession(new Dialogs.ContentPackage(docxPath));
            session.Restore();
            if (session.IsEmpty)
            {
                return context.Output.WriteResult(new Editor.CommandResult(false, Localization.StringTable.nxi(), null, Localization.StringTable.nxj()), 0, 40);
            }

            // TargetPath, CultureName and Replacements are passed through exactly as the request
            // model loaded them. No path or culture checks happen here beyond the model's own
            // Validate in the base class.
            App.Search.OperationResult result = session.AddFiles(typedRequestModel.OutputMode, typedRequestModel.TargetPath, typedRequestModel.CultureName, typedRequestModel.Replacements);
            return context.Output.WriteResult(new Editor.CommandResult(result, Localization.StringTable.CachedText54()), 0, 40);
        }
    }
}
