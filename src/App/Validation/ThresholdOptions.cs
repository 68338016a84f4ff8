/*
 * Reads the options of a command driven by a threshold and validates them. Threshold defaults to
 * 0.8 and must lie between 0 and 1. Load must run first, and Label keeps its initial text unless
 * its option is present. Validate runs every check and returns all failure messages together.
 */
using Localization;
using App.Search;
using Dialogs;
using Editor;
using OperationResult = Editor.OperationResult;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

#nullable disable
namespace App.Validation
{
  internal class ThresholdOptions : ICommandRequest
  {
    public string InputPath { get; private set; }

    public string Language { get; private set; }

    public string Host { get; private set; }

    public double Threshold { get; private set; } = 0.8;

    public string Label { get; private set; } = StringTable.CachedText54();

    public void Load(CommandContext context)
    {
      this.InputPath = context.Options().GetLastValue(StringTable.oua(), StringTable.oub());
      this.Language = context.Options().GetLastValue(StringTable.oup(), StringTable.ouq());
      this.Host = context.Options().GetLastValue(StringTable.ovw(), StringTable.otz());
      // The third argument, 0.8, is the same value as the property initializer.
      this.Threshold = context.Options().GetDouble(StringTable.pbc(), StringTable.oum(), 0.8);
      if (!context.Options().HasAny(StringTable.owd(), StringTable.ova()))
        return;
      this.Label = context.Options().GetLastValue(StringTable.owd(), StringTable.ova());
    }

    public OperationResult Validate()
    {
      List<string> stringList = new List<string>();
      if (string.IsNullOrWhiteSpace(this.InputPath))
        stringList.Add(StringTable.oug());
      if (!System.IO.File.Exists(this.InputPath))
        stringList.Add(StringTable.ouh());
      if (string.IsNullOrWhiteSpace(this.Language))
        stringList.Add(StringTable.oza());
      BindingSource validator = ValidationRules.TextWithOptions(StringTable.mrj(), null, 0);
      if (!validator.IsValid(this.Language))
        stringList.Add(StringTable.ozb() + validator.Description());
      if (string.IsNullOrWhiteSpace(this.Host))
        stringList.Add(StringTable.oye());
      if (!string.IsNullOrEmpty(this.Host) && !this.Host.Equals(StringTable.mie()) && !this.Host.Equals(StringTable.mif()))
        stringList.Add(StringTable.oyf() + this.Host + StringTable.oyg());
      // Both bounds are inclusive. For example, 0.0 and 1.0 pass, while -0.1 and 1.01 each add a
      // message.
      if (this.Threshold < 0.0 || this.Threshold > 1.0)
        stringList.Add(string.Format(StringTable.pbd(), (object) this.Threshold));
      // The condition is the reverse of the one in the other option classes but gives the same
      // result: any message means failure.
      return stringList.Count <= 0 ? OperationResult.CreateSuccess() : OperationResult.CreateFailureFromList(stringList);
    }
  }
}
