using Localization;
using Editor;
using System.Collections.Generic;

#nullable disable
namespace App.Validation
{
  /// <summary>
  /// Settings for replacing a value in the material lectures: the package, an optional topic
  /// (CatalogName; empty means every topic), the old value (LectureType) and the new one
  /// (TestMode).
  /// </summary>
  internal class LectureTestSettings : ICommandRequest
  {
    public string ContentPath { get; private set; }

    public string CatalogName { get; private set; } = string.Empty;

    public string LectureType { get; private set; }

    public string TestMode { get; private set; } = string.Empty;

    public void Load(CommandContext context)
    {
      this.ContentPath = context.Options().GetLastValue(StringTable.oua(), StringTable.oub());
      this.LectureType = context.Options().GetLastValue(StringTable.oup(), StringTable.ouq());
      // The topic and the new value keep their initial values unless their options are present.
      if (context.Options().HasAny(StringTable.ovs(), StringTable.ova()))
        this.CatalogName = context.Options().GetLastValue(StringTable.ovs(), StringTable.ova());
      if (!context.Options().HasAny(StringTable.ovp()))
        return;
      this.TestMode = context.Options().GetLastValue(StringTable.ovp());
    }

    public OperationResult Validate()
    {
      List<string> stringList = new List<string>();
      if (string.IsNullOrWhiteSpace(this.ContentPath))
        stringList.Add(StringTable.oug());
      if (!System.IO.File.Exists(this.ContentPath))
        stringList.Add(StringTable.ouh());
      if (string.IsNullOrEmpty(this.LectureType))
        stringList.Add(StringTable.oza());
      return stringList.Count > 0 ? OperationResult.CreateFailureFromList(stringList) : OperationResult.CreateSuccess();
    }
  }
}
