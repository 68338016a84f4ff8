/*
 * Merges several input packages into one output package. Every input path is checked for existence
 * and duplicates before anything is opened for merging. The output path must either end with the
 * mms suffix or have no extension at all. The target session is restored first, each source
 * session is restored and merged in input order, and the target is saved once at the end.
 */
using System.Collections.Generic;
using System.IO;

namespace Editor
{
    internal class BuildArchiveHandler : App.Validation.CommandHandler<Expressions.ItemListSettings>
    {
        public override string GetDisplayName()
        {
            return Localization.StringTable.nxt();
        }

        public override string GetDescription()
        {
            return Localization.StringTable.nyg();
        }

        protected override int Execute(CommandContext context, Expressions.ItemListSettings typedRequestModel)
        {
            // 获取输出路径和输入文件路径列表
            string outputPath = typedRequestModel.Title;
            List<string> inputPaths = typedRequestModel.Items;

            // 构建输入文档列表对象
            var packages = new List<Dialogs.ContentPackage>();
            var seenPaths = new List<string>();

            foreach (var inputPath in inputPaths)
            {
                // Duplicate detection uses a trimmed, lower-cased copy of the path, so "Docs\A"
                // and "docs\a" count as the same input.
                string normalizedPath = inputPath.Trim().ToLower();
                // File.Exists is given the raw path, not the normalized one. The first missing
                // file stops the command before any merge, and nwx is followed by that path.
                if (!File.Exists(inputPath))
                {
                    return context.Output.WriteResult(new CommandResult(false, Localization.StringTable.nwx() + inputPath, null, Localization.StringTable.nwy())
                        , 0, 40);
                }

                // A repeated input stops the whole command with nwz; nothing has been merged or
                // saved at this point.
                if (seenPaths.Contains(normalizedPath))
                {
                    return context.Output.WriteResult(new CommandResult(false, Localization.StringTable.nwz(), null, Localization.StringTable.nxa()), 0, 40);
                }
                seenPaths.Add(normalizedPath);

                Dialogs.ContentPackage package = new Dialogs.ContentPackage(inputPath);
                packages.Add(package);
            }

            // 创建输出目录
            string outputDirectory = Path.GetDirectoryName(outputPath);
            // Path.GetDirectoryName returns an empty string for a bare file name, which skips
            // creation; CreateDirectory also creates any missing parent folders.
            if (!string.IsNullOrEmpty(outputDirectory) && !Directory.Exists(outputDirectory))
            {
                Directory.CreateDirectory(outputDirectory);
            }


            Dialogs.ContentPackage targetPackage;
            // A path ending in the mms suffix is opened directly. A path with no extension goes
            // through OpenOrCreate. Any other extension is rejected with the nxb message.
            if (outputPath.EndsWith(Localization.StringTable.mms()))
            {
                targetPackage = new Dialogs.ContentPackage(outputPath);
            }
            else if (string.IsNullOrEmpty(Path.GetExtension(outputPath)))
            {
                targetPackage = Dialogs.ContentPackage.OpenOrCreate(outputPath);
            }
            else
            {
                return context.Output.WriteResult(new CommandResult(false, Localization.StringTable.nxb(), null, Localization.StringTable.nwu()), 0, 40);
            }


            // Restoring the target before merging keeps its existing content, so the sources are
            // added onto it rather than replacing it.
            ChecklistSession targetSession = new ChecklistSession(targetPackage);
            targetSession.Restore();

            // 执行合并
            foreach (var package in packages)
            {
                var sourceSession = new ChecklistSession(package);
                sourceSession.Restore();
                // Sources are merged in the order they were listed; with an empty list the loop
                // does nothing and the target is still saved.
                targetSession.MergeFrom(sourceSession);
            }

            // 保存文档
            targetSession.SaveState();

            return context.Output.WriteResult(new CommandResult(true, Localization.StringTable.nxe(), null, Localization.StringTable.nww()), 0, 40);
        }
    }
}
