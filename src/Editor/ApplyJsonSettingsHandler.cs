/*
 * Reads or replaces a checklist session's settings from a JSON object. When the request does not
 * require content, it returns the current settings and saves nothing. Otherwise it parses the
 * content into a string-keyed dictionary, applies it to session.Settings, saves the session and
 * returns the resulting settings. A parse failure returns before anything is applied or saved.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Editor
{
    internal class ApplyJsonSettingsHandler : App.Validation.CommandHandler<Expressions.TrimmedFileStep>
    {
        public override string GetDisplayName()
        {
            return Localization.StringTable.nxt();
        }

        public override string GetDescription()
        {
            return Localization.StringTable.nxz();
        }

        protected override int Execute(CommandContext context, Expressions.TrimmedFileStep typedRequestModel)
        {
            string docxPath = typedRequestModel.GetConfigPath();
            Dialogs.ValidationRules.CreateShortTitle();
            ChecklistSession session = new ChecklistSession(new Dialogs.ContentPackage(docxPath));
            session.Restore();
            if (session.IsEmpty)
            {
                return context.Output.WriteResult(new CommandResult(false, Localization.StringTable.nxi(), null, Localization.StringTable.nxj()), 0, 40);
            }

            // 未要求写入内容时，直接返回当前设置
            if (!typedRequestModel.GetIsContentRequired())
            {
                // This read-only branch skips SaveState, so the package on disk is left as it was.
                return context.Output.WriteResult(
                    new CommandResult(true, Localization.StringTable.nya(), session.Settings.CurrentSettings(), Localization.StringTable.nww()),
                    0, 40);
            }
            // 反序列化设置数据
            Dictionary<string, object> settings = new Dictionary<string, object>();
            try
            {
                // Newtonsoft turns untyped JSON numbers and objects into long and JObject values,
                // so {"a":1,"b":{}} gives a boxed 1L under "a" and a JObject under "b".
                settings = JsonConvert.DeserializeObject<Dictionary<string, object>>(typedRequestModel.GetContent());
            }
            catch (Exception ex)
            {
                // The nyb prefix is followed by the parser's message, with the nyc hint; the
                // session was restored but is not written.
                CommandResult errorResult = new CommandResult(false, Localization.StringTable.nyb() + ex.Message, null, Localization.StringTable.nyc());
                return context.Output.WriteResult(errorResult, 0, 40);
            }
            // 应用设置
            session.Settings.ApplyObjectSettings(settings);

            // 保存状态
            session.SaveState();
            // SaveState runs before CurrentSettings is read, so the response shows the settings as
            // they were applied and persisted.
            return context.Output.WriteResult(
                new CommandResult(true, Localization.StringTable.nyd(), session.Settings.CurrentSettings(), Localization.StringTable.nww()),
                0, 40);
        }
    }
}
