/*
 * Reads the filter command's options, including a list of entries that can come from three
 * sources, and validates them. Load fills Entries from a JSON option, then from a delimited
 * option, then from a file. Each source that is present replaces what the one before it set, so
 * the file wins when all three are given. Validate requires an existing input file, a valid
 * language and an accepted host. It also requires at least one of the two flags or a non-empty
 * entry list.
 */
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
  internal class FilterOptions : ICommandRequest
  {
    public string InputPath { get; private set; }

    public string Language { get; private set; }

    public string Host { get; private set; }

    public bool IsEnabled { get; private set; }

    public bool IsVerbose { get; private set; }

    public List<string> Entries { get; private set; } = new List<string>();

    public void Load(CommandContext context)
    {
      this.InputPath = context.Options().GetLastValue(StringTable.oua(), StringTable.oub());
      this.Language = context.Options().GetLastValue(StringTable.oup(), StringTable.ouq());
      this.Host = context.Options().GetLastValue(StringTable.ovw(), StringTable.otz());
      this.IsEnabled = context.Options().HasAny(StringTable.pav(), StringTable.paw());
      this.IsVerbose = context.Options().HasAny(StringTable.pax(), StringTable.pay());
      if (context.Options().HasAny(StringTable.ouc()))
        this.Entries = JsonConvert.DeserializeObject<List<string>>(context.Options().GetLastValue(StringTable.ouc()));
      if (context.Options().HasAny(StringTable.paz()))
        this.Entries = context.Options().GetLastValue(StringTable.paz()).Trim().Split(new string[2]
        {
          StringTable.ngq(),
          StringTable.CachedText148()
        }, StringSplitOptions.RemoveEmptyEntries).ToList<string>();
      if (!context.Options().HasAny(StringTable.oue()))
        return;
      string path = context.Options().GetLastValue(StringTable.oue());
      // A path to a file that does not exist is skipped without a message, so Entries keeps
      // whatever the earlier options set.
      if (!System.IO.File.Exists(path))
        return;
      string str = System.IO.File.ReadAllText(path).Trim();
      // Content that starts and ends with the two markers is parsed as a JSON list. Anything else
      // is split like the delimited option.
      if (str.StartsWith(StringTable.CachedText234()) && str.EndsWith(StringTable.CachedText235()))
        this.Entries = JsonConvert.DeserializeObject<List<string>>(str);
      else
        this.Entries = str.Split(new string[2]
        {
          StringTable.ngq(),
          StringTable.CachedText148()
        }, StringSplitOptions.RemoveEmptyEntries).ToList<string>();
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
      // Entries is counted only when neither flag is set, because && stops at the first false
      // operand.
      if (!this.IsEnabled && !this.IsVerbose && this.Entries.Count == 0)
        stringList.Add(StringTable.pba());
      return stringList.Count > 0 ? OperationResult.CreateFailureFromList(stringList) : OperationResult.CreateSuccess();
    }
  }
}
