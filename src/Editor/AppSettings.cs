/*
 * Keeps the editor's settings in static fields and stores part of them as JSON in a folder under
 * the user's local application data. Initialize must run first. It prepares the environment,
 * resolves the paths, loads or creates the settings file and builds pricing, then loads images and
 * applies the theme. ApplyOverrides changes fields in memory only. The Has… checks report whether
 * the country, currency and rate values are non-empty.
 */
using System;
using System.Collections.Generic;
using ContentEditor;
using System.IO;
using Newtonsoft.Json;
using Dialogs;
using Localization;

namespace Editor
{
    class AppSettings
    {
        public static string startupLabel = StringTable.StartupLabelText();
        public const string CurrencyKey = "currency";

        public const string RateKey = "rate";

        public const string CountryKey = "country";

        public const string DefaultCountry = "United States";
        public static string settingsDirectory = StringTable.CachedText54();
        public static string settingsFile = StringTable.CachedText54();
        
        public static int retryLimit = 10;
        public static int minimumLength = 0;
        public static string companyName = StringTable.CachedText54();

        public static string contactEmail = StringTable.CachedText54();
        public static string discountFile = StringTable.CachedText54();
        public static int pageLimit = 5;
        public static int precision = 2;
        public static string currency = StringTable.CachedText54();
        public static string country = StringTable.CachedText54();
        public static string rateValue = StringTable.CachedText54();

        public static void Initialize()
        {
            AppEnvironment.Initialize();
            InitializePaths();
            AppImages.LoadImages();          
            ThemeColors.ApplyTheme();
        }

        /// <summary>
        /// Creates the settings folder if it is missing. If the settings file is missing, the
        /// current field values are written as its defaults; otherwise the file is loaded into the
        /// fields. The discount path is only computed here, not read. The embedded price and
        /// discount templates are parsed and passed to a new LicensePricing, and that instance is
        /// not kept.
        /// </summary>
        public static void InitializePaths()
        {
            settingsDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), StringTable.SettingsFolderName());
            // if not exists, create new config file directory
            if (!Directory.Exists(settingsDirectory))
            {
                Directory.CreateDirectory(settingsDirectory);
            }
            // get path of config file
            settingsFile = Path.Combine(settingsDirectory, StringTable.SettingsFileName());
            // check config file existence, read or write config file
            if (!File.Exists(settingsFile))
            {
                WriteDefaults();
            } else {
                LoadSettings();
            }
            // path of discount data json file
            discountFile = Path.Combine(settingsDirectory, StringTable.DiscountFileName());
            // read embedded json template
            var priceJsonTemplate = ContentEditor.Properties.Resources.price_template;
            var discountJsonTemplate = ContentEditor.Properties.Resources.discount_template;
            Dictionary<string, double> priceTemplate = JsonConvert.DeserializeObject<Dictionary<string, double>>(priceJsonTemplate);
            Dictionary<string, Dictionary<int, int>> discountTempalte = JsonConvert.DeserializeObject<Dictionary<string, Dictionary<int, int>>>(discountJsonTemplate);

            new LicensePricing(priceTemplate, discountTempalte);
        }

        /// <summary>
        /// Writes eight settings under keys from StringTable and overwrites the whole file.
        /// rateValue, discountFile and the path fields are not stored.
        /// </summary>
        public static void WriteDefaults()
        {
            Dictionary<string, object> newJson = new Dictionary<string, object>();
            newJson[StringTable.RetryLimitKey()] = retryLimit;
            newJson[StringTable.MinimumLengthKey()] = minimumLength;
            newJson[StringTable.CompanyNameKey()] = companyName;
            newJson[StringTable.ContactEmailKey()] = contactEmail;
            newJson[StringTable.PageLimitKey()] = pageLimit;
            newJson[StringTable.PrecisionKey()] = precision;
            newJson[StringTable.CurrencyFieldKey()] = currency;
            newJson[StringTable.CountryFieldKey()] = country;
            File.WriteAllText(settingsFile, JsonConvert.SerializeObject(newJson));
        }

        /// <summary>
        /// A missing or empty file leaves every field unchanged. Fields are assigned one key at a
        /// time. A missing key or an unconvertible value throws, the catch swallows it, and fields
        /// already assigned keep their new values while the rest keep their old ones. For example,
        /// if the precision key is absent, every field except precision is updated.
        /// </summary>
        public static void LoadSettings()
        {
            // read config file
            if (!File.Exists(settingsFile))
            {
                return;
            }
            string configJson = File.ReadAllText(settingsFile);
            if (string.IsNullOrEmpty(configJson))
            {
                return;
            }
            try
            {
                Dictionary<string, object> obj = JsonConvert.DeserializeObject<Dictionary<string, object>>(configJson);
                companyName = obj[StringTable.CompanyNameKey()].ToString();
                contactEmail = obj[StringTable.ContactEmailKey()].ToString();
                retryLimit = Convert.ToInt32(obj[StringTable.RetryLimitKey()]);
                minimumLength = Convert.ToInt32(obj[StringTable.MinimumLengthKey()]);
                pageLimit = Convert.ToInt32(obj[StringTable.PageLimitKey()]);
                currency = obj[StringTable.CurrencyFieldKey()].ToString();
                country = obj[StringTable.CountryFieldKey()].ToString();
                precision = Convert.ToInt32(obj[StringTable.PrecisionKey()]);
            }
            catch (Exception exc) { }
        }

        public static bool DiscountFileExists()
        {
            return File.Exists(discountFile);
        }

        /// <summary>
        /// Only keys present in the map are applied, and only to the in-memory fields; nothing is
        /// written back to the settings file. A null map throws on the first ContainsKey.
        /// </summary>
        public static void ApplyOverrides(Dictionary<string, string> include_map)
        {
            if (include_map.ContainsKey(StringTable.CurrencyFieldKey()))
            {
                currency = include_map[StringTable.CurrencyFieldKey()];
            }
            if (include_map.ContainsKey(StringTable.EmailKey()))
            {
                currency = include_map[StringTable.EmailKey()];
            }
            if (include_map.ContainsKey(StringTable.CountryFieldKey()))
            {
                country = include_map[StringTable.CountryFieldKey()];
            }
            if (include_map.ContainsKey(StringTable.NameKey()))
            {
                country = include_map[StringTable.NameKey()];
            }
            if (include_map.ContainsKey(StringTable.RateFieldKey()))
            {
                rateValue = include_map[StringTable.RateFieldKey()];
            }
        }

        /// <summary>
        /// True only when country, currency and rateValue are all non-empty. LoadSettings never
        /// sets rateValue, so the file alone cannot make this true.
        /// </summary>
        public static bool HasAllFields()
        {
            return
                !string.IsNullOrEmpty(country) &&
                !string.IsNullOrEmpty(currency) &&
                !string.IsNullOrEmpty(rateValue);
        }

        /// <summary>
        /// Same as HasAllFields but without the rate check.
        /// </summary>
        public static bool HasPricing()
        {
            return !string.IsNullOrEmpty(country) && !string.IsNullOrEmpty(currency);
        }

        public static bool IsCompletelyConfigured()
        {
            return !string.IsNullOrEmpty(country) && !string.IsNullOrEmpty(currency) && !string.IsNullOrEmpty(rateValue);
        }

        /// <summary>
        /// A country longer than 40 characters keeps its first 37 and gets the ellipsis text
        /// appended. For example, a 50-character name becomes 37 characters plus the ellipsis. A
        /// null country throws.
        /// </summary>
        public static string GetTruncatedCountry()
        {
            int maxLength = 40;
            if (country.Length <= maxLength)
            {
                return country;
            }
            return country.Substring(0, maxLength - 3) + StringTable.EllipsisText();
        }
    }
}
