/*
 * Reads the lexicon command's options, including a replacement map and a word list that can each
 * be given inline or as a file, and validates them. Load sets the simple values first and keeps
 * the defaults of TargetLanguage and Category when their options are absent. It then reads
 * replacements and words, and a file source overrides the inline one. A replacement parse failure
 * is swallowed and the previous map stays. A word parse failure sets a flag that Validate turns
 * into a message. Validate collects every problem, and it requires a non-empty replacement map
 * only in the third mode.
 */
using Localization;
using App.Search;
using Dialogs;
using Editor;
using OperationResult = Editor.OperationResult;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

#nullable disable
namespace App.Validation
{
  internal class LexiconOptions : ICommandRequest
  {
    /// <summary>
    /// These are the three accepted modes. When Mode matches none of them, Validate joins them into
    /// the error message. The third mode also requires replacements.
    /// </summary>
    private static string[] validModes = new string[3]
    {
      StringTable.ntq(),
      StringTable.nts(),
      StringTable.pat()
    };
    /// <summary>
    /// These are the three accepted categories. The first one is also Category's initial value, so
    /// leaving the category option out passes the category check.
    /// </summary>
    private static string[] validCategories = new string[3]
    {
      StringTable.mzs(),
      StringTable.lua(),
      StringTable.lub()
    };

    public string InputPath { get; private set; }

    public string Language { get; private set; }

    public string Host { get; private set; }

    public string Mode { get; private set; }

    public string SourceLanguage { get; private set; }

    public int MinCount { get; private set; }

    public int MaxCount { get; private set; }

    /// <summary>
    /// TargetLanguage keeps this value when no target-language option is given. Validate still
    /// checks it against the target rule set.
    /// </summary>
    public string TargetLanguage { get; private set; } = StringTable.mmv();

    public string Category { get; private set; } = StringTable.mzs();

    public List<string> Words { get; private set; } = new List<string>();

    /// <summary>
    /// Maps each key to an integer and is parsed from a JSON object. It stays empty unless a
    /// replacements source parses.
    /// </summary>
    public Dictionary<string, int> Replacements { get; private set; } = new Dictionary<string, int>();

    /// <summary>
    /// Set when the inline words or the words file is not a JSON list; Validate reports it.
    /// </summary>
    private bool wordsMalformed;

    public void Load(CommandContext context)
    {
      this.InputPath = context.Options().GetLastValue(StringTable.oua(), StringTable.oub());
      this.Language = context.Options().GetLastValue(StringTable.oup(), StringTable.ouq());
      this.Host = context.Options().GetLastValue(StringTable.ovw(), StringTable.otz());
      this.Mode = context.Options().GetLastValue(StringTable.ozx(), StringTable.CachedText129());
      this.SourceLanguage = context.Options().GetLastValue(StringTable.ozy(), StringTable.ozz());
      // Validate rejects any count at or below 0. A count of 0, which is the value passed as the
      // third argument here, therefore always fails.
      this.MinCount = context.Options().GetInt(StringTable.paa(), StringTable.pab(), 0);
      this.MaxCount = context.Options().GetInt(StringTable.pac(), StringTable.pad(), 0);
      // The ternary reads the option only when either name is present; otherwise it keeps the
      // initialized default.
      this.TargetLanguage = !context.Options().HasAny(StringTable.pae(), StringTable.paf()) ? this.TargetLanguage : context.Options().GetLastValue(StringTable.pae(), StringTable.paf());
      this.Category = !context.Options().HasAny(StringTable.pag(), StringTable.ozo()) ? this.Category : context.Options().GetLastValue(StringTable.pag(), StringTable.ozo());
      if (context.Options().HasAny(StringTable.ouc()))
      {
        try
        {
          // Text that is not valid JSON is ignored, and Replacements keeps its empty map. In the
          // third mode that ends in the missing-replacements message instead of a parse error.
          this.Replacements = JsonConvert.DeserializeObject<Dictionary<string, int>>(context.Options().GetLastValue(StringTable.ouc()));
        }
        catch
        {
        }
      }
      if (context.Options().HasAny(StringTable.oue()))
      {
        string path = context.Options().GetLastValue(StringTable.oue());
        if (System.IO.File.Exists(path))
        {
          try
          {
            // When both sources parse, the file's map replaces the inline one. If the file fails
            // to parse, the inline map stays.
            this.Replacements = JsonConvert.DeserializeObject<Dictionary<string, int>>(System.IO.File.ReadAllText(path).Trim());
          }
          catch
          {
          }
        }
      }
      if (context.Options().HasAny(StringTable.pah()))
      {
        try
        {
          this.Words = JsonConvert.DeserializeObject<List<string>>(context.Options().GetLastValue(StringTable.pah()));
        }
        catch
        {
          // A failed word parse is recorded, unlike a failed replacement parse. Words keeps its
          // earlier value.
          this.wordsMalformed = true;
        }
      }
      if (!context.Options().HasAny(StringTable.pai()))
        return;
      string path1 = context.Options().GetLastValue(StringTable.pai());
      if (!System.IO.File.Exists(path1))
        return;
      try
      {
        // Nothing resets wordsMalformed, so a valid words file does not clear a failure from the
        // inline words option, and Validate still reports it.
        this.Words = JsonConvert.DeserializeObject<List<string>>(System.IO.File.ReadAllText(path1).Trim());
      }
      catch
      {
        this.wordsMalformed = true;
      }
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
      BindingSource languageValidator = ValidationRules.TextWithOptions(StringTable.mrj(), null, 0);
      // The target language has its own rule set. The other rule set is shared by Language and
      // SourceLanguage.
      BindingSource targetValidator = ValidationRules.TextWithOptions(StringTable.mse(), null, 0);
      if (!languageValidator.IsValid(this.Language))
        stringList.Add(StringTable.ozb() + languageValidator.Description());
      if (string.IsNullOrWhiteSpace(this.Host))
        stringList.Add(StringTable.oye());
      if (!string.IsNullOrEmpty(this.Host) && !this.Host.Equals(StringTable.mie()) && !this.Host.Equals(StringTable.mif()))
        stringList.Add(StringTable.oyf() + this.Host + StringTable.oyg());
      if (string.IsNullOrWhiteSpace(this.Mode))
        stringList.Add(StringTable.paj());
      else if (!LexiconOptions.validModes.Contains<string>(this.Mode))
        stringList.Add(StringTable.pak() + string.Join(StringTable.CachedText367(), LexiconOptions.validModes));
      // IsNullOrEmpty sends a whitespace-only source language on to the validator. If the
      // validator rejects it, the message starts with the value itself.
      if (string.IsNullOrEmpty(this.SourceLanguage))
        stringList.Add(StringTable.pal());
      else if (!languageValidator.IsValid(this.SourceLanguage))
        stringList.Add(this.SourceLanguage + StringTable.pam() + languageValidator.Description());
      if (this.MinCount <= 0)
        stringList.Add(StringTable.pan());
      if (this.MaxCount <= 0)
        stringList.Add(StringTable.pao());
      if (string.IsNullOrEmpty(this.TargetLanguage))
        stringList.Add(StringTable.pap());
      else if (!targetValidator.IsValid(this.TargetLanguage))
        stringList.Add(StringTable.paq() + targetValidator.Description());
      if (string.IsNullOrEmpty(this.Category))
        stringList.Add(StringTable.par());
      else if (!LexiconOptions.validCategories.Contains<string>(this.Category))
        stringList.Add(StringTable.pas() + string.Join(StringTable.CachedText367(), LexiconOptions.validCategories));
      // Only the third mode needs replacements. The null check covers a JSON literal null, which
      // deserializes to a null map.
      if (!string.IsNullOrEmpty(this.Mode) && this.Mode.Equals(StringTable.pat()) && (this.Replacements == null || this.Replacements.Count == 0))
        stringList.Add(StringTable.pau());
      if (this.wordsMalformed)
        stringList.Add(StringTable.WordsInvalidMessage());
      return stringList.Count > 0 ? OperationResult.CreateFailureFromList(stringList) : OperationResult.CreateSuccess();
    }
  }
}
