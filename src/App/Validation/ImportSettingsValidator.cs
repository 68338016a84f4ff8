/*
 * Six command-request classes each read command-line options from a CommandContext in Load and
 * check them in Validate, gathering every problem into one list rather than stopping at the first.
 * Load only stores values, and Validate reads the stored properties, so Load must run first or the
 * string properties are still null and their checks fail. Each Validate ends with
 * OperationResult.CreateFailureFromList when at least one message was gathered and with
 * CreateSuccess otherwise. Five of the classes repeat the same checks for a source file, an output
 * mode and a target path. Their text checks share one BindingSource rule from
 * ValidationRules.TextWithOptions, which SetName changes partway through Validate.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace App.Validation
{
    using Localization; using App.Search; using Dialogs; using Editor;
    using OperationResult = Editor.OperationResult;

    /// <summary>
    /// Request for a command that needs a source file, a culture name, an output mode, a target
    /// path and at least one tag. All five values come from options, and all five are checked in
    /// Validate.
    /// </summary>
    internal class ImportSettingsValidator : ICommandRequest
    {
        private string sourcePath;

        private string cultureName;

        private string outputMode;

        private string targetPath;

        /// <summary>
        /// Stays null until Load finds the tag option. Validate treats null the same as an empty
        /// list.
        /// </summary>
        private List<string> tags;

        public string SourcePath { get { return sourcePath; } private set { sourcePath = value; } }

        public string CultureName { get { return cultureName; } private set { cultureName = value; } }

        public string OutputMode { get { return outputMode; } private set { outputMode = value; } }

        public string TargetPath { get { return targetPath; } private set { targetPath = value; } }

        public List<string> Tags { get { return tags; } private set { tags = value; } }

        /// <summary>
        /// Each option can be given under either of two names, passed together to GetLastValue. Tags is set
        /// only when its option is present, so without it Tags stays null, and Validate reports
        /// that as an empty list.
        /// </summary>
        public void Load(CommandContext context)
        {
            // Each option is read by passing both of its names to GetLastValue. Validate treats a
            // null or blank result as a missing option.
            SourcePath = context.Options().GetLastValue(new string[] {
                        StringTable.oua(),
                        StringTable.oub()
                    });
            CultureName = context.Options().GetLastValue(new string[] {
                        StringTable.oup(),
                        StringTable.ouq()
                    });
            OutputMode = context.Options().GetLastValue(new string[] {
                        StringTable.ovw(),
                        StringTable.otz()
                    });
            TargetPath = context.Options().GetLastValue(new string[] {
                        StringTable.ovs(),
                        StringTable.ova()
                    });
            // GetValues is called only behind the HasAny guard. ToList copies its result into a
            // new list that this object then holds.
            if (context.Options().HasAny(new string[] {
                        StringTable.oyi()
                    }))
                Tags = context.Options().GetValues(new string[] {
                            StringTable.oyi()
                        }).ToList();
        }

        /// <summary>
        /// Messages are added in the order the checks appear, so the failure lists problems in that
        /// order. Every check runs even after an earlier one fails.
        /// </summary>
        public OperationResult Validate()
        {
            List<string> errors = new List<string>();
            // A blank path fails here. File.Exists also returns false for null, empty or
            // whitespace input, so a blank path gets the message below as well.
            if (string.IsNullOrWhiteSpace(SourcePath))
            {
                errors.Add(StringTable.oug());
            }

            // File.Exists is false for a missing file and also for a path that names a directory.
            // Either case adds this message.
            if (!File.Exists(SourcePath))
            {
                errors.Add(StringTable.ouh());
            }

            // One rule object serves two checks. The culture name is tested against it as first
            // built, before the rule.SetName call further down.
            BindingSource rule = ValidationRules.TextWithOptions(StringTable.mse(), null, 0);
            if (string.IsNullOrWhiteSpace(CultureName))
            {
                errors.Add(StringTable.oyj());
            }

            else if (!rule.IsValid(CultureName))
            {
                // Messages that quote a rejected value end with rule.Description(), so the user also sees
                // what the rule expects.
                errors.Add(StringTable.ous() + CultureName + StringTable.ouu() + rule.Description());
            }

            if (string.IsNullOrWhiteSpace(OutputMode))
            {
                errors.Add(StringTable.oye());
            }

            // Equals here is ordinal and case-sensitive, so a value that differs from an allowed
            // one only in letter case is rejected. A whitespace-only value is not empty, so it
            // gets this message as well as the one above.
            if (!string.IsNullOrEmpty(OutputMode) && !OutputMode.Equals(StringTable.mie()) && !OutputMode.Equals(StringTable.mif()))
            {
                errors.Add(StringTable.oyf() + OutputMode + StringTable.oyg());
            }

            // rule.SetName changes the rule between the two checks. The culture check must stay above
            // this call and the target-path check below it, or each is tested against the wrong
            // rule.
            rule.SetName(StringTable.mrj());
            // TargetPath is checked against the rule after SetName has changed it. A blank value
            // adds only the "missing" message and skips the rule.
            if (string.IsNullOrWhiteSpace(TargetPath))
            {
                errors.Add(StringTable.oyk());
            }

            else if (!rule.IsValid(TargetPath))
            {
                errors.Add(StringTable.nue() + TargetPath + StringTable.ouu() + rule.Description());
            }

            // Covers both an absent tag option (Tags is null) and a present option that produced
            // no values.
            if (Tags == null || Tags.Count == 0)
            {
                errors.Add(StringTable.oyl());
            }

            // A single failure result carries all gathered messages. Success is returned only when
            // no check added anything.
            if (errors.Count > 0)
            {
                return OperationResult.CreateFailureFromList(errors);
            }

            return OperationResult.CreateSuccess();
        }
    }

    /// <summary>
    /// Request for a command that needs a source file, an output mode and a non-empty list of
    /// entries. The entries may come from a plain repeated option, an inline JSON array and a JSON
    /// file, and all of them are merged into one list.
    /// </summary>
    internal class PageListValidator : ICommandRequest
    {
        private string filePath;

        /// <summary>
        /// Starts as an empty list so that the JSON AddRange calls in Load have a target even when
        /// the plain list option is absent.
        /// </summary>
        private List<string> entries = new List<string>() { };

        private string outputMode;

        /// <summary>
        /// A presence flag: set when either of its option names appears, whatever value follows.
        /// </summary>
        private bool strict;

        /// <summary>
        /// Set when the inline entries or the entries file cannot be read as a JSON list; Validate
        /// reports it.
        /// </summary>
        private bool entriesMalformed;

        public string FilePath { get { return filePath; } private set { filePath = value; } }

        public List<string> Entries { get { return entries; } private set { entries = value; } }

        public string OutputMode { get { return outputMode; } private set { outputMode = value; } }

        public bool Strict { get { return strict; } private set { strict = value; } }

        public void Load(CommandContext context)
        {
            FilePath = context.Options().GetLastValue(new string[] {
                        StringTable.oua(),
                        StringTable.oub()
                    });
            OutputMode = context.Options().GetLastValue(new string[] {
                        StringTable.ovw(),
                        StringTable.otz()
                    });
            // When the plain list option is present, GetValues's result replaces the initial empty list.
            // The JSON sources are then appended to that replacement.
            if (context.Options().HasAny(new string[] {
                        StringTable.oxy(),
                        StringTable.owq()
                    }))
                Entries = context.Options().GetValues(new string[] {
                            StringTable.oxy(),
                            StringTable.owq()
                        }).ToList();
            // Inline JSON entries are appended after any plain ones. For example, a plain value a
            // followed by the JSON array ["b","c"] gives Entries a, b, c. Entries from the JSON
            // file come last.
            if (context.Options().HasAny(new string[] {
                        StringTable.oxz(),
                        StringTable.oya()
                    }))
            {
                // A parse failure, or a JSON literal null, which makes AddRange throw on a null
                // argument, is flagged here and reported by Validate.
                try
                {
                    Entries.AddRange(JsonConvert.DeserializeObject<List<string>>(context.Options().GetLastValue(new string[] {
                                        StringTable.oxz(),
                                        StringTable.oya()
                                    })));
                }

                catch
                {
                    // Entries already gathered from earlier sources are kept. Only the flag
                    // records the failure.
                    entriesMalformed = true;
                }
            }

            if (context.Options().HasAny(new string[] {
                        StringTable.oyb(),
                        StringTable.oyc()
                    }))
            {
                // Same handling for a JSON list read from a file. An unreadable or missing file is
                // flagged as well.
                try
                {
                    // File.ReadAllText reads the whole file named by the option. A read error or a
                    // parse error is caught just like the inline case.
                    Entries.AddRange(JsonConvert.DeserializeObject<List<string>>(File.ReadAllText(context.Options().GetLastValue(new string[] {
                                                StringTable.oyb(),
                                                StringTable.oyc()
                                            }))));
                }

                catch
                {
                    entriesMalformed = true;
                }
            }

            // True when either name is present. No value is read for this option.
            Strict = context.Options().HasAny(new string[] {
                        StringTable.oym(),
                        StringTable.StrictOptionLong()
                    });
        }

        /// <summary>
        /// Checks the same source path and output mode as the other classes, plus the merged entry
        /// list and the parse flag. There is no culture or target-path check.
        /// </summary>
        public OperationResult Validate()
        {
            List<string> errors = new List<string>();
            if (string.IsNullOrWhiteSpace(FilePath))
            {
                errors.Add(StringTable.oug());
            }

            if (!File.Exists(FilePath))
            {
                errors.Add(StringTable.ouh());
            }

            BindingSource rule = ValidationRules.TextWithOptions(StringTable.mse(), null, 0);
            // This counts entries after all three sources have been merged. If the only source
            // failed to parse, this message and the malformed message below both appear.
            if (Entries == null || Entries.Count == 0)
            {
                errors.Add(StringTable.oyd());
            }

            // Raised by a failed inline or file JSON source. It is reported even when other
            // sources supplied entries.
            if (entriesMalformed)
            {
                errors.Add(StringTable.EntriesInvalidMessage());
            }

            if (string.IsNullOrWhiteSpace(OutputMode))
            {
                errors.Add(StringTable.oye());
            }

            // Same allowed-value rule as in the other classes: an exact, case-sensitive match to
            // one of two values.
            if (!string.IsNullOrEmpty(OutputMode) && !OutputMode.Equals(StringTable.mie()) && !OutputMode.Equals(StringTable.mif()))
            {
                errors.Add(StringTable.oyf() + OutputMode + StringTable.oyg());
            }

            if (errors.Count > 0)
            {
                return OperationResult.CreateFailureFromList(errors);
            }

            return OperationResult.CreateSuccess();
        }
    }

    /// <summary>
    /// Request for a command that needs a source file, a culture name, an output mode, a target
    /// path and a non-empty set of key-to-value replacements. The replacements are read as a JSON
    /// object, either inline or from a file.
    /// </summary>
    internal class ReplacementValidator : ICommandRequest
    {
        private string sourcePath;

        private string cultureName;

        private string outputMode;

        private string targetPath;

        /// <summary>
        /// Starts empty and is replaced outright, not merged into, when a JSON source is present.
        /// </summary>
        private Dictionary<string, string> replacements = new Dictionary<string, string>() { };

        public string SourcePath { get { return sourcePath; } private set { sourcePath = value; } }

        public string CultureName { get { return cultureName; } private set { cultureName = value; } }

        public string OutputMode { get { return outputMode; } private set { outputMode = value; } }

        public string TargetPath { get { return targetPath; } private set { targetPath = value; } }

        public Dictionary<string, string> Replacements { get { return replacements; } private set { replacements = value; } }

        public void Load(CommandContext context)
        {
            SourcePath = context.Options().GetLastValue(new string[] {
                        StringTable.oua(),
                        StringTable.oub()
                    });
            CultureName = context.Options().GetLastValue(new string[] {
                        StringTable.oup(),
                        StringTable.ouq()
                    });
            OutputMode = context.Options().GetLastValue(new string[] {
                        StringTable.ovw(),
                        StringTable.otz()
                    });
            TargetPath = context.Options().GetLastValue(new string[] {
                        StringTable.ovs(),
                        StringTable.ova()
                    });
            // The inline option is deserialized as a JSON object of string pairs. For example,
            // {"x":"y"} gives one entry mapping x to y. There is no try/catch around this call, so
            // a parse failure propagates out of Load.
            if (context.Options().HasAny(new string[] {
                        StringTable.ouc(),
                        StringTable.oud()
                    }))
                Replacements = JsonConvert.DeserializeObject<Dictionary<string, string>>(context.Options().GetLastValue(new string[] {
                                StringTable.ouc(),
                                StringTable.oud()
                            }));
            // Runs after the inline source. When both options are given, the file's dictionary
            // replaces the inline one, so only the file's pairs remain. Read and parse errors also
            // propagate out of Load.
            if (context.Options().HasAny(new string[] {
                        StringTable.oue(),
                        StringTable.ouf()
                    }))
                Replacements = JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(context.Options().GetLastValue(new string[] {
                                    StringTable.oue(),
                                    StringTable.ouf()
                                })));
        }

        public OperationResult Validate()
        {
            List<string> errors = new List<string>();
            if (string.IsNullOrWhiteSpace(SourcePath))
            {
                errors.Add(StringTable.oug());
            }

            if (!File.Exists(SourcePath))
            {
                errors.Add(StringTable.ouh());
            }

            // The rule is checked first against the culture name and then, after SetName, against
            // the target path. The two checks must stay on either side of that call.
            BindingSource rule = ValidationRules.TextWithOptions(StringTable.mse(), null, 0);
            if (string.IsNullOrWhiteSpace(CultureName))
            {
                errors.Add(StringTable.oyj());
            }

            else if (!rule.IsValid(CultureName))
            {
                errors.Add(StringTable.ous() + CultureName + StringTable.ouu() + rule.Description());
            }

            if (string.IsNullOrWhiteSpace(OutputMode))
            {
                errors.Add(StringTable.oye());
            }

            if (!string.IsNullOrEmpty(OutputMode) && !OutputMode.Equals(StringTable.mie()) && !OutputMode.Equals(StringTable.mif()))
            {
                errors.Add(StringTable.oyf() + OutputMode + StringTable.oyg());
            }

            rule.SetName(StringTable.mrj());
            if (string.IsNullOrWhiteSpace(TargetPath))
            {
                errors.Add(StringTable.oyk());
            }

            else if (!rule.IsValid(TargetPath))
            {
                errors.Add(StringTable.nue() + TargetPath + StringTable.ouu() + rule.Description());
            }

            // A JSON literal null leaves Replacements null. That case, like an empty object {},
            // adds this message.
            if (Replacements == null || Replacements.Count == 0)
            {
                errors.Add(StringTable.oyn());
            }

            if (errors.Count > 0)
            {
                return OperationResult.CreateFailureFromList(errors);
            }

            return OperationResult.CreateSuccess();
        }
    }

    /// <summary>
    /// Request for a command that needs a source file, a culture name, an output mode, a target
    /// path and an output file path. The output path's directory must exist, and its extension must
    /// be one of a fixed pair.
    /// </summary>
    internal class TemplateValidator : ICommandRequest
    {
        private string sourcePath;

        private string cultureName;

        private string outputMode;

        private string targetPath;

        private string outputPath;

        /// <summary>
        /// Extensions are compared exactly as stored, including any leading dot and letter case.
        /// The same array is joined into the error message.
        /// </summary>
        private string[] allowedExtensions = new string[] {
                    StringTable.mkk(),
                    StringTable.mkl()
                };

        public string SourcePath { get { return sourcePath; } private set { sourcePath = value; } }

        public string CultureName { get { return cultureName; } private set { cultureName = value; } }

        public string OutputMode { get { return outputMode; } private set { outputMode = value; } }

        public string TargetPath { get { return targetPath; } private set { targetPath = value; } }

        public string OutputPath { get { return outputPath; } private set { outputPath = value; } }

        public void Load(CommandContext context)
        {
            SourcePath = context.Options().GetLastValue(new string[] {
                        StringTable.oua(),
                        StringTable.oub()
                    });
            CultureName = context.Options().GetLastValue(new string[] {
                        StringTable.oup(),
                        StringTable.ouq()
                    });
            OutputMode = context.Options().GetLastValue(new string[] {
                        StringTable.ovw(),
                        StringTable.otz()
                    });
            TargetPath = context.Options().GetLastValue(new string[] {
                        StringTable.ovs(),
                        StringTable.ova()
                    });
            // Read from the same second option name that InputFileValidator uses for its input
            // file.
            OutputPath = context.Options().GetLastValue(new string[] {
                        StringTable.oyo(),
                        StringTable.oyp()
                    });
        }

        public OperationResult Validate()
        {
            List<string> errors = new List<string>();
            if (string.IsNullOrWhiteSpace(SourcePath))
            {
                errors.Add(StringTable.oug());
            }

            if (!File.Exists(SourcePath))
            {
                errors.Add(StringTable.ouh());
            }

            BindingSource rule = ValidationRules.TextWithOptions(StringTable.mse(), null, 0);
            if (string.IsNullOrWhiteSpace(CultureName))
            {
                errors.Add(StringTable.oyj());
            }

            else if (!rule.IsValid(CultureName))
            {
                errors.Add(StringTable.ous() + CultureName + StringTable.ouu() + rule.Description());
            }

            if (string.IsNullOrWhiteSpace(OutputMode))
            {
                errors.Add(StringTable.oye());
            }

            if (!string.IsNullOrEmpty(OutputMode) && !OutputMode.Equals(StringTable.mie()) && !OutputMode.Equals(StringTable.mif()))
            {
                errors.Add(StringTable.oyf() + OutputMode + StringTable.oyg());
            }

            // Changes the shared rule before the target-path check, as in the other classes.
            rule.SetName(StringTable.mrj());
            if (string.IsNullOrWhiteSpace(TargetPath))
            {
                errors.Add(StringTable.oyk());
            }

            else if (!rule.IsValid(TargetPath))
            {
                errors.Add(StringTable.nue() + TargetPath + StringTable.ouu() + rule.Description());
            }

            // At most one message is added for the output path. The order is blank path first,
            // then a missing directory, then a wrong extension. A later check runs only if the
            // earlier ones pass.
            if (string.IsNullOrWhiteSpace(OutputPath))
            {
                errors.Add(StringTable.oyq());
            }

            else if (!string.IsNullOrEmpty(Path.GetDirectoryName(OutputPath)) && !Directory.Exists(Path.GetDirectoryName(OutputPath)))
            {
                errors.Add(StringTable.oyr() + OutputPath + StringTable.owj());
            }

            else
            {
                // GetExtension includes the leading dot, and it returns an empty string when the
                // name has no extension. A name with no extension therefore fails with an empty
                // extension in the message.
                string extension = Path.GetExtension(OutputPath);
                if (!allowedExtensions.Contains(extension))
                {
                    // The message lists every allowed extension, joined by the table's separator.
                    errors.Add(StringTable.oys() + extension + StringTable.oyt() + string.Join(StringTable.CachedText367(), allowedExtensions));
                }
            }

            if (errors.Count > 0)
            {
                return OperationResult.CreateFailureFromList(errors);
            }

            return OperationResult.CreateSuccess();
        }
    }

    /// <summary>
    /// Request for a command that needs a source file, a culture name, an output mode, a target
    /// path and an existing input file with one of four allowed extensions. It also carries an
    /// overwrite flag.
    /// </summary>
    internal class InputFileValidator : ICommandRequest
    {
        private string sourcePath;

        private string cultureName;

        private string outputMode;

        private string targetPath;

        private string inputFile;

        private bool overwrite;

        /// <summary>
        /// Four extensions are accepted, two of them shared with TemplateValidator. The match is
        /// exact and case-sensitive.
        /// </summary>
        private string[] allowedExtensions = new string[] {
                    StringTable.luk(),
                    StringTable.mkk(),
                    StringTable.mkl(),
                    StringTable.nun()
                };

        public string SourcePath { get { return sourcePath; } private set { sourcePath = value; } }

        public string CultureName { get { return cultureName; } private set { cultureName = value; } }

        public string OutputMode { get { return outputMode; } private set { outputMode = value; } }

        public string TargetPath { get { return targetPath; } private set { targetPath = value; } }

        public string InputFile { get { return inputFile; } private set { inputFile = value; } }

        public bool Overwrite { get { return overwrite; } private set { overwrite = value; } }

        public void Load(CommandContext context)
        {
            SourcePath = context.Options().GetLastValue(new string[] {
                        StringTable.oua(),
                        StringTable.oub()
                    });
            CultureName = context.Options().GetLastValue(new string[] {
                        StringTable.oup(),
                        StringTable.ouq()
                    });
            OutputMode = context.Options().GetLastValue(new string[] {
                        StringTable.ovw(),
                        StringTable.otz()
                    });
            TargetPath = context.Options().GetLastValue(new string[] {
                        StringTable.ovs(),
                        StringTable.ova()
                    });
            InputFile = context.Options().GetLastValue(new string[] {
                        StringTable.oyu(),
                        StringTable.oyp()
                    });
            // A presence flag: true when either name appears. Validate does not check it.
            Overwrite = context.Options().HasAny(new string[] {
                        StringTable.oyv(),
                        StringTable.oyw()
                    });
        }

        public OperationResult Validate()
        {
            List<string> errors = new List<string>();
            if (string.IsNullOrWhiteSpace(SourcePath))
            {
                errors.Add(StringTable.oug());
            }

            if (!File.Exists(SourcePath))
            {
                errors.Add(StringTable.ouh());
            }

            BindingSource rule = ValidationRules.TextWithOptions(StringTable.mse(), null, 0);
            if (string.IsNullOrWhiteSpace(CultureName))
            {
                errors.Add(StringTable.oyj());
            }

            else if (!rule.IsValid(CultureName))
            {
                errors.Add(StringTable.ous() + CultureName + StringTable.ouu() + rule.Description());
            }

            if (string.IsNullOrWhiteSpace(OutputMode))
            {
                errors.Add(StringTable.oye());
            }

            if (!string.IsNullOrEmpty(OutputMode) && !OutputMode.Equals(StringTable.mie()) && !OutputMode.Equals(StringTable.mif()))
            {
                errors.Add(StringTable.oyf() + OutputMode + StringTable.oyg());
            }

            rule.SetName(StringTable.mrj());
            if (string.IsNullOrWhiteSpace(TargetPath))
            {
                errors.Add(StringTable.oyk());
            }

            else if (!rule.IsValid(TargetPath))
            {
                errors.Add(StringTable.nue() + TargetPath + StringTable.ouu() + rule.Description());
            }

            // Unlike TemplateValidator's output path, the input file itself must exist. Its
            // extension is checked only after the file is found.
            if (string.IsNullOrWhiteSpace(InputFile))
            {
                errors.Add(StringTable.oyx());
            }

            else if (!File.Exists(InputFile))
            {
                errors.Add(StringTable.oyy() + InputFile + StringTable.owj());
            }

            else
            {
                // The extension is taken with its leading dot and compared exactly against the
                // four allowed values.
                string extension = Path.GetExtension(InputFile);
                if (!allowedExtensions.Contains(extension))
                {
                    errors.Add(StringTable.oyz() + extension + StringTable.oyt() + string.Join(StringTable.CachedText367(), allowedExtensions));
                }
            }

            if (errors.Count > 0)
            {
                return OperationResult.CreateFailureFromList(errors);
            }

            return OperationResult.CreateSuccess();
        }
    }

    /// <summary>
    /// Request for a command that maps one key to another in a source file. Both keys must pass the
    /// same text rule and must differ when compared regardless of case. An output mode and a target
    /// path are also checked.
    /// </summary>
    internal class KeyMappingValidator : ICommandRequest
    {
        private string sourcePath;

        private string sourceKey;

        private string targetKey;

        private string outputMode;

        private string targetPath;

        public string SourcePath { get { return sourcePath; } private set { sourcePath = value; } }

        public string SourceKey { get { return sourceKey; } private set { sourceKey = value; } }

        public string TargetKey { get { return targetKey; } private set { targetKey = value; } }

        public string OutputMode { get { return outputMode; } private set { outputMode = value; } }

        public string TargetPath { get { return targetPath; } private set { targetPath = value; } }

        public void Load(CommandContext context)
        {
            SourcePath = context.Options().GetLastValue(new string[] {
                        StringTable.oua(),
                        StringTable.oub()
                    });
            // SourceKey is read from the same option names that the other classes use for the
            // culture name.
            SourceKey = context.Options().GetLastValue(new string[] {
                        StringTable.oup(),
                        StringTable.ouq()
                    });
            // TargetKey has a single option name.
            TargetKey = context.Options().GetLastValue(new string[] {
                        StringTable.ovp()
                    });
            OutputMode = context.Options().GetLastValue(new string[] {
                        StringTable.ovw(),
                        StringTable.otz()
                    });
            TargetPath = context.Options().GetLastValue(new string[] {
                        StringTable.ovs(),
                        StringTable.ova()
                    });
        }

        public OperationResult Validate()
        {
            List<string> errors = new List<string>();
            if (string.IsNullOrWhiteSpace(SourcePath))
            {
                errors.Add(StringTable.oug());
            }

            if (!File.Exists(SourcePath))
            {
                errors.Add(StringTable.ouh());
            }

            // The rule is left unchanged for both key checks. SetName is called only before the
            // target-path check further down.
            BindingSource rule = ValidationRules.TextWithOptions(StringTable.mse(), null, 0);
            if (string.IsNullOrWhiteSpace(SourceKey))
            {
                errors.Add(StringTable.oza());
            }

            else if (!rule.IsValid(SourceKey))
            {
                // Unlike the culture messages, this one does not quote the rejected key. It only
                // adds the rule's description.
                errors.Add(StringTable.ozb() + rule.Description());
            }

            if (string.IsNullOrWhiteSpace(TargetKey))
            {
                errors.Add(StringTable.ovq());
            }

            else if (!rule.IsValid(TargetKey))
            {
                errors.Add(StringTable.ovr() + rule.Description());
            }

            else if (SourceKey != null && TargetKey.ToLower().Equals(SourceKey.ToLower()))
            {
                // Reached only when TargetKey passed the rule. Both keys are lowercased with
                // ToLower before comparing, so Name and NAME count as the same key and are
                // rejected. SourceKey is guarded only against null, so a whitespace-only SourceKey
                // is still compared.
                errors.Add(StringTable.ozc());
            }

            if (string.IsNullOrWhiteSpace(OutputMode))
            {
                errors.Add(StringTable.oye());
            }

            if (!string.IsNullOrEmpty(OutputMode) && !OutputMode.Equals(StringTable.mie()) && !OutputMode.Equals(StringTable.mif()))
            {
                errors.Add(StringTable.oyf() + OutputMode + StringTable.oyg());
            }

            // After this call the rule applies to TargetPath. Moving either key check below it
            // would test the keys against the changed rule.
            rule.SetName(StringTable.mrj());
            if (string.IsNullOrWhiteSpace(TargetPath))
            {
                errors.Add(StringTable.oyk());
            }

            else if (!rule.IsValid(TargetPath))
            {
                errors.Add(StringTable.nue() + TargetPath + StringTable.ouu() + rule.Description());
            }

            if (errors.Count > 0)
            {
                return OperationResult.CreateFailureFromList(errors);
            }

            return OperationResult.CreateSuccess();
        }
    }
}
