using Localization;
using Editor;
using Newtonsoft.Json;
using System.Collections.Generic;

#nullable disable
namespace App.Validation
{
  /// <summary>
  /// Settings for updating questions by path: the package, the collection kind (Culture) and a
  /// table mapping each question path to the values applied to it.
  /// </summary>
  internal class ScoreTableSettings : ICommandRequest
  {
    public string SourcePath { get; private set; }

    public string Culture { get; private set; }

    public Dictionary<string, Dictionary<string, object>> Table { get; private set; } = new Dictionary<string, Dictionary<string, object>>();

    public void Load(CommandContext context)
    {
      this.SourcePath = context.Options().GetLastValue(StringTable.oua(), StringTable.oub());
      this.Culture = context.Options().GetLastValue(StringTable.ovw(), StringTable.otz());
      // A table file overrides inline JSON. Malformed JSON leaves the table as it was, and
      // Validate reports it missing.
      try
      {
        if (context.Options().HasAny(StringTable.ouc(), StringTable.oud()))
          this.Table = JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, object>>>(context.Options().GetLastValue(StringTable.ouc(), StringTable.oud()));
        if (context.Options().HasAny(StringTable.oue(), StringTable.ouf()))
          this.Table = JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, object>>>(context.Options().ReadFileOption(StringTable.oue(), StringTable.ouf()));
      }
      catch
      {
      }
    }

    public OperationResult Validate()
    {
      List<string> stringList = new List<string>();
      if (string.IsNullOrWhiteSpace(this.SourcePath))
        stringList.Add(StringTable.oug());
      if (!System.IO.File.Exists(this.SourcePath))
        stringList.Add(StringTable.ouh());
      if (string.IsNullOrWhiteSpace(this.Culture))
        stringList.Add(StringTable.oye());
      if (!string.IsNullOrEmpty(this.Culture) && !this.Culture.Equals(StringTable.mie()) && !this.Culture.Equals(StringTable.mif()))
        stringList.Add(StringTable.oyf() + this.Culture + StringTable.oyg());
      if (this.Table == null || this.Table.Count == 0)
        stringList.Add(StringTable.oui());
      return stringList.Count > 0 ? OperationResult.CreateFailureFromList(stringList) : OperationResult.CreateSuccess();
    }
  }
}
