using Localization;
using Editor;
using Newtonsoft.Json;
using System.Collections.Generic;

#nullable disable
namespace App.Validation
{
  /// <summary>
  /// Settings for checking a test plan against the test collection: the package, the plan file
  /// (MappingName), the limits per course (Scores) and the quotas per group and name
  /// (NestedScores).
  /// </summary>
  internal class ResultMappingSettings : ICommandRequest
  {
    public string SourcePath { get; private set; }

    public string MappingName { get; private set; }

    public Dictionary<string, int> Scores { get; private set; } = new Dictionary<string, int>();

    public Dictionary<string, Dictionary<string, int>> NestedScores { get; private set; } = new Dictionary<string, Dictionary<string, int>>();

    public void Load(CommandContext context)
    {
      this.SourcePath = context.Options().GetLastValue(StringTable.oua(), StringTable.oub());
      this.MappingName = context.Options().GetLastValue(StringTable.oyu(), StringTable.oyp());
      // Both tables are optional; malformed JSON keeps the empty table.
      if (context.Options().HasAny(StringTable.LimitsOption()))
      {
        try
        {
          this.Scores = JsonConvert.DeserializeObject<Dictionary<string, int>>(context.Options().GetLastValue(StringTable.LimitsOption())) ?? this.Scores;
        }
        catch
        {
        }
      }
      if (!context.Options().HasAny(StringTable.QuotasOption()))
        return;
      try
      {
        this.NestedScores = JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, int>>>(context.Options().GetLastValue(StringTable.QuotasOption())) ?? this.NestedScores;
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
      if (string.IsNullOrWhiteSpace(this.MappingName))
        stringList.Add(StringTable.oyx());
      else if (!System.IO.File.Exists(this.MappingName))
        stringList.Add(StringTable.oyy() + this.MappingName + StringTable.owj());
      return stringList.Count > 0 ? OperationResult.CreateFailureFromList(stringList) : OperationResult.CreateSuccess();
    }
  }
}
