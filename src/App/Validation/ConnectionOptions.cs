using Localization;
using App.Search;
using Dialogs;
using Editor;
using OperationResult = Editor.OperationResult;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

#nullable disable
namespace App.Validation
{
  /// <summary>
  /// Holds the connection command's settings. Load fills them from the command options and Validate
  /// gathers every problem found instead of stopping at the first one.
  /// </summary>
  internal class ConnectionOptions : ICommandRequest
  {
    public string InputPath { get; private set; }

    public string Language { get; private set; }

    public string Host { get; private set; }

    public List<string> Keys { get; private set; } = new List<string>();

    public string UserName { get; private set; }

    public string Password { get; private set; }

    public bool IsEnabled { get; private set; }

    public string Label { get; private set; } = StringTable.CachedText54();

    public void Load(CommandContext context)
    {
      this.InputPath = context.Options().GetLastValue(StringTable.oua(), StringTable.oub());
      this.Language = context.Options().GetLastValue(StringTable.oup(), StringTable.ouq());
      this.Host = context.Options().GetLastValue(StringTable.ovw(), StringTable.otz());
      this.UserName = context.Options().GetLastValue(StringTable.ozn(), StringTable.ozo());
      this.Password = context.Options().GetLastValue(StringTable.ozp(), StringTable.ozq());
      this.IsEnabled = context.Options().HasAny(StringTable.ozr());
      this.Keys = context.Options().GetValues(StringTable.ozs(), StringTable.ozt()).ToList<string>();
      // Label keeps its initial value unless the option is present, so an absent option never
      // replaces it with whatever GetLastValue returns for a missing key.
      if (!context.Options().HasAny(StringTable.owd(), StringTable.ova()))
        return;
      this.Label = context.Options().GetLastValue(StringTable.owd(), StringTable.ova());
    }

    public OperationResult Validate()
    {
      List<string> stringList = new List<string>();
      if (string.IsNullOrWhiteSpace(this.InputPath))
        stringList.Add(StringTable.oug());
      // This check also runs when the path is blank, so an empty InputPath reports both the
      // missing-path and the missing-file message.
      if (!System.IO.File.Exists(this.InputPath))
        stringList.Add(StringTable.ouh());
      if (string.IsNullOrWhiteSpace(this.Language))
        stringList.Add(StringTable.oza());
      BindingSource validator = ValidationRules.TextWithOptions(StringTable.mrj(), null, 0);
      // The language is checked even when blank, so a blank language can add a second message,
      // suffixed with the allowed values from Description.
      if (!validator.IsValid(this.Language))
        stringList.Add(StringTable.ozb() + validator.Description());
      if (string.IsNullOrWhiteSpace(this.Host))
        stringList.Add(StringTable.oye());
      // Host must equal one of exactly two values. The comparison is ordinal and case-sensitive,
      // so a value differing only in case is rejected.
      if (!string.IsNullOrEmpty(this.Host) && !this.Host.Equals(StringTable.mie()) && !this.Host.Equals(StringTable.mif()))
        stringList.Add(StringTable.oyf() + this.Host + StringTable.oyg());
      if (string.IsNullOrWhiteSpace(this.UserName))
        stringList.Add(StringTable.ozu());
      if (string.IsNullOrWhiteSpace(this.Password))
        stringList.Add(StringTable.ozv());
      // Null is checked too because Load overwrites the initial empty list with whatever GetValues
      // returns.
      if (this.Keys == null || this.Keys.Count == 0)
        stringList.Add(StringTable.ozw());
      return stringList.Count > 0 ? OperationResult.CreateFailureFromList(stringList) : OperationResult.CreateSuccess();
    }
  }
}
