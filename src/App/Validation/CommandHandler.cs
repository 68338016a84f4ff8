/*
 * Defines the template every command handler follows. ComputeRank logs the start when the context
 * is forced, creates a fresh T0 request, loads it from the context and validates it, and only then
 * calls the subclass's Execute. A failed validation writes status 4 and stops. CliException keeps
 * its own exit code and hint. Any other exception is reported with status 40. GetCategory combines
 * the two abstract strings each subclass supplies.
 */
namespace App.Validation
{
    /// <summary>
    /// 命令处理器基类
    /// 所有命令处理器都继承此类，实现模板方法模式
    /// 
    /// T0为请求模型具现化类型
    /// </summary>
    internal abstract class CommandHandler<T0> : Adapters.IPropertyAccessor where T0 : class, Editor.ICommandRequest, new()
    {
        /// <summary>
        /// 获取当前命令处理器功能描述
        /// </summary>
        /// <returns>当前命令处理器功能描述</returns>
        public abstract string GetDisplayName();

        /// <summary>
        /// 获取当前命令处理器能力节点
        /// </summary>
        /// <returns>当前命令处理器能力节点</returns>
        public abstract string GetDescription();

        /// <summary>
        /// 获取当前命令处理器得序列化标识符
        /// </summary>
        /// <returns>当前命令处理器得序列化标识符</returns>
        public string GetCategory()
        {
            // The display name and description are joined by the CachedText128 separator; the
            // start notice logs this string after the pby prefix.
            return GetDisplayName() + Localization.StringTable.CachedText128() + GetDescription();
        }

        /// <summary>
        /// 执行命令
        /// 采用模板方法模式，定义命令处理的基本流程
        /// </summary>
        /// <param name="context">命令请求上下文</param>
        /// <returns>输出结果码</returns>
        public int ComputeRank(Editor.CommandContext context)
        {
            // The try also covers Execute, so an exception thrown in any subclass that has no
            // catch of its own still ends up in one of the two catch blocks below.
            try
            {
                // 步骤1: 记录命令开始执行的日志
                context.Output.WriteNoticeIf(context.IsForced, string.Concat(Localization.StringTable.pby(), GetCategory()));

                // 步骤2: 解析命令请求参数
                T0 requestModel = System.Activator.CreateInstance<T0>();
                // Activator.CreateInstance<T0> depends on the new() constraint; the model holds
                // only default values until Load fills it from the context.
                requestModel.Load(context);

                // 步骤3: 验证请求参数
                Editor.OperationResult validationResult = requestModel.Validate();
                // This is the only path here that writes status 4 instead of 40; Execute is never
                // reached, and the validation errors travel as the result's data.
                if (!validationResult.IsSuccess)
                {
                    // 验证失败，返回错误响应
                    return context.Output.WriteResult(new Editor.CommandResult(false, validationResult.Message, validationResult.Errors, Localization.StringTable.nwu()), 0, 4);
                }

                // 步骤4: 记录通过验证
                context.Output.WriteNoticeIf(context.IsForced, Localization.StringTable.pbz());

                // 步骤5: 执行业务逻辑
                return Execute(context, requestModel);
            }
            catch (Editor.CliException coreEx)
            {
                // 捕获命令异常，返回指定的错误响应和状态码
                return context.Output.WriteResult(new Editor.CommandResult(false, coreEx.Message, null, coreEx.Hint()), 0, coreEx.ExitCode());
            }
            catch (System.Exception ex)
            {
                // 记录未捕获异常
                context.Output.WriteNoticeIf(context.IsForced, ex.ToString());

                // The stack trace has already been logged only when IsForced is set, while the
                // written result carries just the pca prefix, the exception message and the pcb
                // hint.
                return context.Output.WriteResult(new Editor.CommandResult(false, string.Concat(Localization.StringTable.pca(), ex.Message), null, Localization.StringTable.pcb()), 0, 40);
            }
        }

        /// <summary>
        /// 执行具体的业务逻辑
        /// 由子类实现
        /// </summary>
        /// <param name="context">命令请求上下文</param>
        /// <param name="typedRequestModel">已验证的请求模型</param>
        /// <returns></returns>
        protected abstract int Execute(Editor.CommandContext context, T0 typedRequestModel);
    }
}
