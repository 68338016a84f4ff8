/*
 * Reads the export command's options from the command context and checks them, reporting each
 * failed check as one message in a combined failure. Load must run before Validate, because
 * Validate reads only the properties that Load set. No check stops the others, so one call reports
 * every problem at once.
 */
using Localization;
using App.Search;
using Dialogs;
using Editor;
using OperationResult = Editor.OperationResult;
using System;
using System.Collections.Generic;
using System.IO;

#nullable disable
namespace App.Validation
{
  internal class ExportOptions : ICommandRequest
  {
    public string InputPath { get; private set; }

    public string Language { get; private set; }

    public string Host { get; private set; }

    public bool IsEnabled { get; private set; }

    public void Load(CommandContext context)
    {
      this.InputPath = context.Options().GetLastValue(StringTable.oua(), StringTable.oub());
      this.Language = context.Options().GetLastValue(StringTable.oup(), StringTable.ouq());
      this.Host = context.Options().GetLastValue(StringTable.ovw(), StringTable.otz());
      // IsEnabled only records whether either option name is present. Validate never reads it, so
      // it adds no rule here.
      this.IsEnabled = context.Options().HasAny(StringTable.pbb(), StringTable.paw());
    }

    public OperationResult Validate()
    {
      List<string> stringList = new List<string>();
      if (string.IsNullOrWhiteSpace(this.InputPath))
        stringList.Add(StringTable.oug());
      // File.Exists returns false for a null or blank path, so a missing path adds this message on
      // top of the blank-path message above.
      if (!System.IO.File.Exists(this.InputPath))
        stringList.Add(StringTable.ouh());
      if (string.IsNullOrWhiteSpace(this.Language))
        stringList.Add(StringTable.oza());
      BindingSource validator = ValidationRules.TextWithOptions(StringTable.mrj(), null, 0);
      if (!validator.IsValid(this.Language))
        stringList.Add(StringTable.ozb() + validator.Description());
      if (string.IsNullOrWhiteSpace(this.Host))
        stringList.Add(StringTable.oye());
      // IsNullOrEmpty lets a whitespace-only host through, so that host gets only the blank-host
      // message. Any other value must equal one of the two accepted hosts exactly; string.Equals
      // is ordinal, so case counts.
      if (!string.IsNullOrEmpty(this.Host) && !this.Host.Equals(StringTable.mie()) && !this.Host.Equals(StringTable.mif()))
        stringList.Add(StringTable.oyf() + this.Host + StringTable.oyg());
      return stringList.Count > 0 ? OperationResult.CreateFailureFromList(stringList) : OperationResult.CreateSuccess();
    }
  }
}
