/*
 * Ties a content project file on disk to its deployment settings; the constructor derives the
 * project directory and a data subdirectory, creating the latter. The project file is an encrypted
 * JSON map of sections, with the deployment settings kept under one fixed section key.
 * ReadSettingsFile decrypts it and applies that section, LoadContentSections turns the other
 * sections into editor objects, and the nested-map ApplyObjectSettings writes everything back with
 * the live settings. LoadSettingsFile reads a different flat format whose values are nested JSON
 * strings, and the hash methods derive identifiers from four deployment fields.
 */
using Content;
using App.Search;
using Expressions;
using App.Validation;
using Localization;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;


namespace Dialogs
{
    class ContentPackage
    {
        string projectFilePath = StringTable.CachedText54();
        string directoryPath = StringTable.CachedText54();
        string dataDirectory = StringTable.CachedText54();
        DeployProjectSettings deploySettings = new DeployProjectSettings();
        public static string[] ManagedFileNames =
        {
            StringTable.mjy(), StringTable.mmu(), StringTable.mmv()
        };

        /// <summary>
        /// For C:\p\proj.ext the directory is C:\p and the data directory is that path joined with
        /// a table entry; a bare file name gives an empty directory, so the data directory lands
        /// under the current working directory.
        /// </summary>
        public ContentPackage(string filepath)
        {
            projectFilePath = filepath;
            directoryPath = Path.GetDirectoryName(filepath);
            dataDirectory = Path.Combine(directoryPath, StringTable.mlw());
            if (!Directory.Exists(dataDirectory)) Directory.CreateDirectory(dataDirectory);
        }

        public string ProjectFilePath => projectFilePath;
        public string DirectoryPath() => directoryPath;
        public string DataDirectory() => dataDirectory;
        public string ContentDirectory => Path.Combine(directoryPath, StringTable.mlu());
        public string ContentSubDirectory => Path.Combine(ContentDirectory, StringTable.mlv());

        public DeployProjectSettings DeploySettings => deploySettings;

        public void ApplyObjectSettings(Dictionary<string, string> dictionary)
        {
            deploySettings.SetSettings(@dictionary);
        }

        public void ApplyObjectSettings(Dictionary<string, object> dictionary)
        {
            deploySettings.SetSettings(dictionary);
        }

        public Dictionary<string, object> CurrentSettings()
        {
            return deploySettings.GetSettings();
        }

        public OperationResult CheckRequiredFields()
        {
            foreach (var propertyInfo in GetType().GetProperties())
            {
                var attribute = propertyInfo.GetCustomAttribute<ObfuscationAttribute>();
                if (attribute != null && attribute.Exclude == true)
                {
                    var value = propertyInfo.GetValue(this).ToString();
                    if (string.IsNullOrEmpty(value))
                    {
                        return new OperationResult(false, StringTable.mlx() + propertyInfo.Name + StringTable.CachedText128());
                    }
                }
            }

            return new OperationResult(true, StringTable.mly());
        }

        public Dictionary<string, Dictionary<string, object>> ReadSettingsFile()
        {

            Dictionary<string, Dictionary<string, object>> settings = new Dictionary<string, Dictionary<string, object>>();
            try
            {
                // Any failure, such as a missing file, wrong key or malformed JSON, is swallowed;
                // if parsing succeeded but applying the deployment section then failed, the parsed
                // map is still returned.
                settings = JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, object>>>(CryptoHelper.Decrypt(File.ReadAllText(ProjectFilePath), StorageKey())) ?? settings;
                // The section value is a Dictionary<string, object>, so the object overload of
                // ApplyObjectSettings handles it.
                if (settings.ContainsKey(StringTable.mlz())) ApplyObjectSettings(settings[StringTable.mlz()]);
            }
            catch { }

            return settings;
        }

        /// <summary>
        /// Writes into the caller's map, replacing its deployment section with the live settings,
        /// then overwrites the project file with the same key ReadSettingsFile decrypts with.
        /// </summary>
        public void ApplyObjectSettings(Dictionary<string, Dictionary<string, object>> settings)
        {
            settings[StringTable.mlz()] = CurrentSettings();
            var serializeObject = JsonConvert.SerializeObject(settings);
            File.WriteAllText(ProjectFilePath, CryptoHelper.EncryptText(serializeObject, StorageKey()));
        }

        /// <summary>
        /// Same as the project write, but the target is ContentSubDirectory used as a file path;
        /// ContentDirectory must already exist or WriteAllText throws.
        /// </summary>
        public void SaveExportFile(Dictionary<string, Dictionary<string, object>> settings)
        {
            settings[StringTable.mlz()] = CurrentSettings();
            var serializeObject = JsonConvert.SerializeObject(settings);
            File.WriteAllText(ContentSubDirectory, CryptoHelper.EncryptText(serializeObject, StorageKey()));
        }

        public Dictionary<string, object> LoadContentSections()
        {
            Dictionary<string, object> editors = new Dictionary<string, object>();
            var settings = ReadSettingsFile();
            // An empty map means the file held no sections or could not be read, so no editors are
            // built.
            if (settings.Count == 0) return editors;

            // Each recognised section becomes a typed object built over the data directory;
            // missing sections are simply absent from the result, so callers must check keys
            // before casting.
            var courseEditorKey = StringTable.mie();
            var testEditorKey = StringTable.mif();
            var fileEditorKey = StringTable.mig();
            if (settings.ContainsKey(courseEditorKey))
            {
                var courseEditor = new UserLibrary(DataDirectory());
                courseEditor.LoadFromSettings(DataDirectory(), settings[courseEditorKey]);
                editors[courseEditorKey] = courseEditor;
            }
            if (settings.ContainsKey(testEditorKey))
            {
                var testEditor = new SystemLibrary(DataDirectory());
                testEditor.LoadFromSettings(DataDirectory(), settings[testEditorKey]);
                editors[testEditorKey] = testEditor;
            }
            if (settings.ContainsKey(fileEditorKey))
            {
                var fileEditor = new CourseModule(DataDirectory());
                fileEditor.Deserialize(DataDirectory(), settings[fileEditorKey]);
                editors[fileEditorKey] = fileEditor;
            }
            var generalSettingsKey = StringTable.HiddenFieldsKey();
            if (settings.ContainsKey(generalSettingsKey))
            {
                editors[generalSettingsKey] = settings[generalSettingsKey];
            }

            return editors;
        }

        public Dictionary<string, Dictionary<string, string>> LoadSettingsFile(string file)
        {
            Dictionary<string, Dictionary<string, string>> settings = new Dictionary<string, Dictionary<string, string>>();
            // An empty file returns an empty map and leaves the deployment settings unchanged; a
            // missing file throws from FileInfo.Length.
            if (new FileInfo(file).Length == 0) return settings;

            var jsonData = CryptoHelper.ReadEncryptedFile(file, StringTable.CachedText54(), null);
            // This format is a flat string map: the course and test sections are themselves JSON
            // strings decoded a second time, and every key read below without ContainsKey is
            // required, throwing KeyNotFoundException if absent.
            var allSettings = JsonConvert.DeserializeObject<Dictionary<string, string>>(jsonData);
            var courseEditorSettings = JsonConvert.DeserializeObject<Dictionary<string, string>>(allSettings[StringTable.mie()]);
            var testEditorSettings = JsonConvert.DeserializeObject<Dictionary<string, string>>(allSettings[StringTable.mif()]);
            settings[StringTable.mie()] = courseEditorSettings;
            settings[StringTable.mif()] = testEditorSettings;

            deploySettings.ContentName = allSettings[StringTable.mmb()];
            deploySettings.ContentVersion = allSettings[StringTable.mmc()];
            deploySettings.ContentID = allSettings[StringTable.mmd()];
            deploySettings.CompanyName = allSettings[StringTable.mme()];
            deploySettings.AuthorID = allSettings[StringTable.mmf()];
            deploySettings.Revision = allSettings[StringTable.mmg()];

            deploySettings.DefaultExamMode = allSettings[StringTable.mmh()];
            deploySettings.DefaultExamTime = allSettings[StringTable.mmi()];
            // Convert.ToBoolean accepts true or false in any letter case and maps null to false;
            // any other text throws FormatException.
            deploySettings.DefaultShuffleQuestion = Convert.ToBoolean(allSettings[StringTable.mmj()]);
            deploySettings.DefaultShuffleOption = Convert.ToBoolean(allSettings[StringTable.mmk()]);
            deploySettings.EnableExamMode = Convert.ToBoolean(allSettings[StringTable.mml()]);
            deploySettings.EnableExamTime = Convert.ToBoolean(allSettings[StringTable.mmm()]);
            deploySettings.EnableShuffleQuestion = Convert.ToBoolean(allSettings[StringTable.mmn()]);
            deploySettings.EnableShuffleOption = Convert.ToBoolean(allSettings[StringTable.mmo()]);
            deploySettings.DefaultExampleUsername = allSettings[StringTable.mmp()];

            // Only these two keys are optional.
            if (allSettings.ContainsKey(StringTable.mmq())) deploySettings.SeasonName = allSettings[StringTable.mmq()];
            if (allSettings.ContainsKey(StringTable.mmr())) deploySettings.Syllabus = allSettings[StringTable.mmr()];

            return settings;
        }

        /// <summary>
        /// For D:\a\pkg.zip this creates D:\a\pkg and returns a package for D:\a\pkg\pkg plus a
        /// table-supplied suffix; nothing is extracted or read.
        /// </summary>
        public static ContentPackage OpenOrCreate(string archivePath)
        {
            string fileName = Path.GetFileNameWithoutExtension(archivePath);
            var extractPath = Path.Combine(Path.GetDirectoryName(archivePath), fileName);
            if (!Directory.Exists(extractPath)) Directory.CreateDirectory(extractPath);
            string filepath = Path.Combine(extractPath, fileName + StringTable.mms());
            return new ContentPackage(filepath);
        }

        private static string StorageKey()
        {
            // Hashes a fixed table entry joined with its upper-case form and keeps 32 characters,
            // so every package shares one key; the hash output must be at least 32 characters
            // long.
            return CryptoHelper.Hash((StringTable.mmt() + StringTable.mmt().ToUpper())).Substring(0, 32);
        }

        public string ContentIdentity()
        {
            // Fields are joined with no separator and lower-cased, so the identity and both hashes
            // ignore letter case.
            return (deploySettings.CompanyName + deploySettings.ContentVersion + deploySettings.ContentID + deploySettings.AuthorID).ToLower();
        }

        public string IdentityHash()
        {
            string key = ContentIdentity();
            return CryptoHelper.Hash((key + key.ToUpper())).Substring(0, 32);
        }

        public string ShortHash()
        {
            string key = ContentIdentity();
            // Keeps the first 8 characters of the Sha1 helper's output for the identity.
            return CryptoHelper.Sha1(key).Substring(0, 8);
        }
    }
}
