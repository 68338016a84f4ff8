/*
 * Holds the shared constants, folder paths, theme colours and inline-style handling that the rest
 * of the editor reads through static members. SettingKeys maps member names to the literal key
 * strings used in settings and data. AppEnvironment builds its folder paths from
 * Application.StartupPath in Initialize, compiles the notation regex there and creates one
 * ImageDocumentService on first request. ThemeColors fills its palette in ApplyTheme, deriving
 * readable foreground colours from background colours. StyledText parses a style notation into
 * flags and colours, then writes them back out either as notation (Wrap) or as markup (ToMarkup).
 * Initialize and ApplyTheme must run before the members they assign are used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;

namespace Editor
{ 
    /// <summary>
    /// Key strings for settings and data entries. Lookups match on the string values, not the
    /// member names, so renaming a member is harmless but changing a value changes the key that
    /// every user of it reads and writes.
    /// </summary>
    class SettingKeys
    {
        public const string SeatNumber = "seat_number";
        public const string Code = "code";
        public const string PortNumber = "port_number";
        public const string Name = "name";
        public const string RefreshInterval = "refresh_interval";
        public const string BusinessName = "business_name";
        public const string BusinessAddress = "business_address";
        public const string BusinessHandle = "business_handle";
        public const string BusinessShortCode = "business_short_code";
        public const string Settings = "settings";
        public const string Command = "command";
        public const string Ip = "ip";
        public const string Data = "data";
        public const string ServerId = "server_id";
        public const string ServerCode = "server_code";
        public const string AccountName = "account_name";
        public const string AccountEmail = "account_email";
        public const string AccountPassword = "account_password";
        public const string AccountCode = "account_code";
        public const string ClientVersion = "client_version";
        public const string ClientPath = "client_path";
        public const string LogoPath = "logo_path";
        public const string Country = "country";
        public const string State = "state";
        public const string OngoingExam = "ongoing_exam";
        public const string Connected = "connected";
        public const string TestData = "test_data";
        public const string TestCode = "test_code";
        /// <summary>
        /// The member name and the value differ here: lookups use "regno", not
        /// "registration_number".
        /// </summary>
        public const string RegistrationNumber = "regno";
        public const string TestAllowLogout = "test_allow_logout";
        public const string TestIncludeUserColumn = "test_include_user_column";
        public const string TestCalculator = "test_calculator";
        public const string TestQuickView = "test_quick_view";
        public const string TestFullScreen = "test_full_screen";
        public const string TestMode = "test_mode";
        public const string TestObtainableMark = "test_obtainable_mark";
        public const string TestObtainableMarkType = "test_obtainable_mark_type";
        public const string TestNegativeMark = "test_negative_mark";
        public const string TestMinTimeToSubmit = "test_min_time_to_submit";
        public const string ExtraData = "extra_data";
        public const string Email = "email";
        public const string Password = "password";
        public const string Token = "token";
        public const string Quantity = "quantity";
        public const string Url = "url";
        public const string Category = "category";
        public const string Entry = "entry";
        public const string LinkCode = "link_code";
        public const string Reference = "reference";
        public const string ReferenceType = "reference_type";
        public const string Remark = "remark";
        public const string Device = "device";
        public const string EntryDate = "entry_date";
        public const string Title = "title";
        public const string StartDate = "start_date";
        public const string EndDate = "end_date";
        public const string SubjectCount = "subject_count";
        public const string Tests = "tests";
        public const string ClassName = "class_name";
        /// <summary>
        /// The value is the short form "batch_no", not "batch_number".
        /// </summary>
        public const string BatchNumber = "batch_no";
        public const string Sort = "sort";
        public const string Score = "score";
        public const string Date = "date";
        public const string Sender = "sender";
        public const string Message = "message";
        public const string Phone = "phone";
        public const string Address = "address";
        public const string Subject = "subject";
        public const string Season = "season";
        public const string Body = "body";
        public const string IpAddress = "ip_address";
        public const string ProductName = "product_name";
        public const string ProductVersion = "product_version";
        public const string ProductShortName = "product_short_name";
        public const string Revision = "revision";
        public const string AuthorId = "author_id";
        public const string PhoneNumber = "phone_number";
        public const string EmailAddress = "email_address";
        public const string BankAccount = "bank_account";
        public const string Status = "status";
        /// <summary>
        /// The value is the bare "id", so it can overlap with any other data that uses an "id"
        /// field.
        /// </summary>
        public const string RecordId = "id";
        public const string Cbt = "cbt";
        public const string Info = "info";
        public const string Config = "config";
        public const string CompanyName = "company_name";
        public const string CompanyAddress = "company_address";
        public const string CompanyState = "company_state";
        public const string AdminPath = "admin_path";
        public const string AdminVersion = "admin_version";
        public const string NoQuestionList = "no_question_list";
        public const string IsCompulsory = "is_compulsory";
        public const string DefaultQuestionNo = "default_question_no";
        public const string DefaultSeasonIndex = "default_season_index";
        public const string SubjectCode = "subject_code";
        public const string IsQuiz = "is_quiz";
        public const string MaxTopicPerQuestion = "max_topic_per_question";
        public const string OnLoadQuestion = "on_load_question";
        public const string OnCurrentQuestionUpdated = "on_current_question_updated";
        public const string OnMaterialQuestion = "on_material_question";
        public const string OnCurrentMaterialUpdated = "on_current_material_updated";
        public const string Current = "current";
        public const string HomeState = "home_state";
        public const string Summary = "summary";
        public const string UserDictionaryWords = "user_dictionary_words";
        public const string BackupFrequency = "backup_frequency";
        public const string AiBatchSize = "ai_batch_size";
        public const string AiModel = "ai_model";
        public const string LicenseEmailAddress = "license_email_address";
        public const string LicenseUserName = "license_user_name";
        public const string AutoSaveFrequency = "auto_save_frequency";
        public const string Amount = "amount";
        public const string Balance = "balance";
        public const string History = "history";
        public const string Model = "model";
        public const string SourceSubject = "source_subject";
        public const string NewSubject = "new_subject";
        public const string SeasonPrefix = "season_prefix";
        public const string SeasonSuffix = "season_suffix";
        public const string NumberPattern = "number_pattern";
        public const string NumberQuestion = "number_question";
        public const string ExcludedSeason = "excluded_season";
        public const string NumberSeason = "number_season";
    }

    /// <summary>
    /// Static folder names, directories and services that are shared across the application. The
    /// fields below with initializers take their values when the type is first used, while
    /// baseDirectory, dataDirectory, configDirectory and notationRegex are only given real values
    /// by Initialize.
    /// </summary>
    class AppEnvironment
    {
        public const string TestCentrePcName = "testcentre-pc";
        public const string TestDataFileName = "cfest.txt";
        public const string TestCentreName = "testcentre";
        public const string ReservedToken = "iafsawii";
        /// <summary>
        /// Each folder name is fetched once from StringTable when the type initializes and is never
        /// recomputed, so later changes in StringTable do not reach these fields.
        /// </summary>
        public static string AppDataFolder = Localization.StringTable.nix();
        public static string LogFolder = Localization.StringTable.niy();
        public static string BackupFolder = Localization.StringTable.niz();
        public static string RootFolder = Localization.StringTable.nja();
        public static string ConfigFolder = Localization.StringTable.njb();
        public static string ProgramFolder = Localization.StringTable.njc();
        public static string FileExtension = Localization.StringTable.njd();
        public static string DocumentsFolder = Localization.StringTable.nje();
        public static string ExportFolder = Localization.StringTable.njf();
        public static string ImagesFolder = Localization.StringTable.njg();
        public static string TempFolder = Localization.StringTable.njh();
        /// <summary>
        /// Starts empty. ReplaceNotation looks up lowercased keys, so an entry added with any
        /// uppercase letter in its key can never match.
        /// </summary>
        public static Dictionary<string, string> NotationLookup = new Dictionary<string, string>();
        /// <summary>
        /// Stays null until Initialize runs, so calling ReplaceNotation before Initialize throws
        /// NullReferenceException.
        /// </summary>
        private static System.Text.RegularExpressions.Regex notationRegex;
        public static Dialogs.ContentPackage ActiveProfile = null;
        /// <summary>
        /// These three directories start as CachedText54() and hold real paths only after
        /// Initialize overwrites them. The readers and path builders below depend on them.
        /// </summary>
        public static string baseDirectory = Localization.StringTable.CachedText54();
        public static string dataDirectory = Localization.StringTable.CachedText54();
        public static string configDirectory = Localization.StringTable.CachedText54();
        /// <summary>
        /// Cache for GetDataStore, created on the first call and reused after that.
        /// </summary>
        private static Dialogs.ImageDocumentService documentService = null;

        /// <summary>
        /// Sets baseDirectory to StartupPath joined with nio(), and places the data and config
        /// folders under that base as nip() and niq(). The NotationToHTMLClass setup runs between
        /// the base and the subfolder assignments, so if it throws, dataDirectory and
        /// configDirectory keep their placeholder values. Calling this again rebuilds the same
        /// paths and a new regex.
        /// </summary>
        public static void Initialize()
        {
            AppEnvironment.baseDirectory = System.IO.Path.Combine(System.Windows.Forms.Application.StartupPath, Localization.StringTable.nio());
            ContentEditor.NotationToHTMLClass.Initialize(ContentEditor.Properties.Resources.TextDict, ContentEditor.Properties.Resources.TextDict2, ContentEditor.Properties.Resources.TextDict3, ContentEditor.Properties.Resources.TextDict4, ContentEditor.Properties.Resources.WeirdChar);
            AppEnvironment.dataDirectory = System.IO.Path.Combine(System.Windows.Forms.Application.StartupPath, Localization.StringTable.nio(), Localization.StringTable.nip());
            AppEnvironment.configDirectory = System.IO.Path.Combine(System.Windows.Forms.Application.StartupPath, Localization.StringTable.nio(), Localization.StringTable.niq());
            AppEnvironment.notationRegex = new System.Text.RegularExpressions.Regex(Localization.StringTable.nir());
        }

        /// <summary>
        /// Replaces each regex match with the NotationLookup value for its lowercased first capture
        /// group. A match whose key is not in the lookup is left exactly as it was. For example, a
        /// match capturing "Alpha" is replaced only if the lookup holds "alpha". A null text throws
        /// from Regex.Replace.
        /// </summary>
        public static string ReplaceNotation(string text)
        {
            return AppEnvironment.notationRegex.Replace(text, (match) =>
            {
                // ToLower uses the current culture, so key matching can vary with the machine's
                // culture settings.
                var key = match.Groups[1].Value.ToLower();
                if (AppEnvironment.NotationLookup.ContainsKey(key))
                    return AppEnvironment.NotationLookup[key];
                return match.Value;
            });
        }

        /// <summary>
        /// Joins the pieces by string concatenation rather than Path.Combine, so the separators
        /// come only from the CachedText71() and CachedText128() pieces. The result is
        /// BuildRelativePath's value prefixed by RootFolder and CachedText71().
        /// </summary>
        public static string BuildFullPath()
        {
            return AppEnvironment.RootFolder + Localization.StringTable.CachedText71() + AppEnvironment.ProgramFolder + Localization.StringTable.CachedText128() + AppEnvironment.FileExtension;
        }

        /// <summary>
        /// Same result as BuildFullPath with the RootFolder prefix and the CachedText71() piece
        /// after it left out.
        /// </summary>
        public static string BuildRelativePath()
        {
            return AppEnvironment.ProgramFolder + Localization.StringTable.CachedText128() + AppEnvironment.FileExtension;
        }

        /// <summary>
        /// Reads the whole file from the data directory on every call, with no caching. A missing
        /// file throws from File.ReadAllText.
        /// </summary>
        public static string ReadSetupFile()
        {
            return System.IO.File.ReadAllText(System.IO.Path.Combine(AppEnvironment.dataDirectory, Localization.StringTable.nis()));
        }

        /// <summary>
        /// Only builds the path under the config directory. It does not check that the file exists.
        /// </summary>
        public static string GetTemplatePath()
        {
            return System.IO.Path.Combine(AppEnvironment.configDirectory, Localization.StringTable.nit());
        }

        /// <summary>
        /// Like GetTemplatePath, this only builds a path under the config directory.
        /// </summary>
        public static string GetResourcePath()
        {
            return System.IO.Path.Combine(AppEnvironment.configDirectory, Localization.StringTable.niu());
        }

        /// <summary>
        /// Rereads the file on each call. GetDataStore passes its contents, not its path, to the
        /// document service.
        /// </summary>
        public static string ReadPrimaryTemplate()
        {
            return System.IO.File.ReadAllText(System.IO.Path.Combine(AppEnvironment.configDirectory, Localization.StringTable.niv()));
        }

        /// <summary>
        /// Reads from baseDirectory, not configDirectory, so this file sits one level above the
        /// config folder.
        /// </summary>
        public static string ReadBaseTemplate()
        {
            return System.IO.File.ReadAllText(System.IO.Path.Combine(AppEnvironment.baseDirectory, Localization.StringTable.niw()));
        }

        /// <summary>
        /// Creates the service on first use from the primary template text plus the template and
        /// resource paths. If reading or construction throws, the field stays null and the next
        /// call tries again. Once the service is created, later changes to the template files do
        /// not reach the cached instance.
        /// </summary>
        public static Dialogs.ImageDocumentService GetDataStore()
        {
            if (documentService == null)
            {
                documentService = new Dialogs.ImageDocumentService(AppEnvironment.ReadPrimaryTemplate(), AppEnvironment.GetTemplatePath(), AppEnvironment.GetResourcePath());
            }

            return documentService;
        }
    }

    /// <summary>
    /// Static application palette and images. Fields with initializers are set when the type first
    /// loads. The rest hold default(Color) until ApplyTheme assigns them.
    /// </summary>
    class ThemeColors
    {
        public static Color PrimaryBackColor;
        public static Color SecondaryBackColor;
        public static Color TertiaryBackColor;
        public static Color AccentBackColor;
        public static Color AccentLightColor;
        public static Color HeaderBackColor;
        public static Color PrimaryForeColor;
        public static Color SecondaryForeColor;
        public static Color TertiaryForeColor;
        public static Color AccentForeColor;
        /// <summary>
        /// Declares two fields in one statement, both with fixed named colours.
        /// </summary>
        public static Color DefaultTextColor = Color.Black, MutedColor = Color.LightGray;
        public static Color AccentContrastColor;
        /// <summary>
        /// Uses the same StringTable value as MenuColor, but this field is set at type load, while
        /// MenuColor is only set when ApplyTheme runs.
        /// </summary>
        public static Color ThemeMenuColor = System.Drawing.ColorTranslator.FromHtml(Localization.StringTable.CachedText335());
        public static Color LightTextColor = Color.White;
        public static Color DarkPanelColor = System.Drawing.Color.FromArgb(40, 40, 40);
        public static Color DisabledColor = System.Drawing.ColorTranslator.FromHtml(Localization.StringTable.njt());
        public static Color DarkGrayShade = System.Windows.Forms.ControlPaint.Dark(System.Drawing.Color.DarkGray, 0);
        public static Color TabColor = System.Drawing.ColorTranslator.FromHtml(Localization.StringTable.nju());
        public static Color ToolbarColor = System.Drawing.ColorTranslator.FromHtml(Localization.StringTable.njv());
        public static Color StatusBarColor = System.Drawing.ColorTranslator.FromHtml(Localization.StringTable.njw());
        /// <summary>
        /// Uses the same source as PrimaryBackColor and PanelColor in ApplyTheme, so all three
        /// start out as the same colour.
        /// </summary>
        public static Color FocusColor = System.Drawing.ColorTranslator.FromHtml(Localization.StringTable.CachedText352());
        /// <summary>
        /// Lightens the colour that ApplyTheme also assigns to SelectionColor, so the two stay
        /// related even though they are set at different times.
        /// </summary>
        public static Color LightBorderColor = System.Windows.Forms.ControlPaint.LightLight(System.Drawing.ColorTranslator.FromHtml(Localization.StringTable.njo()));
        public static Color BorderColor;
        public static Color ControlBackColor;
        public static Color ButtonTextColor;
        public static Color ControlFaceColor;
        public static Color ControlBorderColor;
        public static Color InputBackColor;
        public static Color TextColor;
        public static Color SubtleTextColor;
        public static Color DisabledControlColor;
        public static Color LinkColor;
        public static Color HoverColor;
        public static Color SelectionColor;
        public static Color GridLineColor;
        public static Color ScrollbarColor;
        public static Color PanelColor;
        public static Color TooltipColor;
        public static Color ActiveColor;
        public static Color ShadowBaseColor;
        public static Color ShadowColor;
        public static Color HighlightBaseColor;
        public static Color HighlightColor;
        public static Color MenuColor;
        public static Color FooterColor;
        /// <summary>
        /// The three images start null, so code that draws them has to handle null.
        /// </summary>
        public static Image LogoImage = null;
        public static Image BannerImage = null;
        public static Image IconImage = null;

        /// <summary>
        /// Assigns the palette. Each foreground colour is derived from its background after that
        /// background has been set, so moving a background line below its ForeColorFromBackColor
        /// call would read default(Color). ControlFaceColor and ControlBorderColor copy
        /// ControlBackColor and BorderColor, so those two must be assigned first.
        /// ColorTranslator.FromHtml throws if a StringTable value is not a valid colour. Calling
        /// the method again resets every field it assigns.
        /// </summary>
        public static void ApplyTheme()
        {
            ThemeColors.PrimaryBackColor = System.Drawing.ColorTranslator.FromHtml(Localization.StringTable.CachedText352());
            ThemeColors.PrimaryForeColor = CustomGraphics.ForeColorFromBackColor(ThemeColors.PrimaryBackColor);
            ThemeColors.SecondaryBackColor = System.Drawing.ColorTranslator.FromHtml(Localization.StringTable.lvn());
            ThemeColors.TertiaryBackColor = System.Drawing.ColorTranslator.FromHtml(Localization.StringTable.nji());
            ThemeColors.AccentBackColor = System.Drawing.ColorTranslator.FromHtml(Localization.StringTable.CachedText355());
            ThemeColors.SecondaryForeColor = CustomGraphics.ForeColorFromBackColor(ThemeColors.SecondaryBackColor);
            ThemeColors.TertiaryForeColor = CustomGraphics.ForeColorFromBackColor(ThemeColors.TertiaryBackColor);
            ThemeColors.AccentForeColor = CustomGraphics.ForeColorFromBackColor(ThemeColors.AccentBackColor);
            // The accent contrast colour and the lightened accent are both derived from
            // AccentBackColor, so they must stay after the line that sets it.
            ThemeColors.AccentContrastColor = CustomGraphics.ContrastColor(ThemeColors.AccentBackColor, true);
            ThemeColors.AccentLightColor = CustomGraphics.LinearChangeColorTone(ThemeColors.AccentBackColor, 0.8f);
            ThemeColors.HeaderBackColor = System.Drawing.ColorTranslator.FromHtml(Localization.StringTable.njj());
            ThemeColors.ControlBackColor = System.Drawing.ColorTranslator.FromHtml(Localization.StringTable.njk());
            ThemeColors.BorderColor = System.Drawing.ColorTranslator.FromHtml(Localization.StringTable.njl());
            ThemeColors.ButtonTextColor = Color.Black;
            ThemeColors.ControlFaceColor = ControlBackColor;
            ThemeColors.ControlBorderColor = BorderColor;
            ThemeColors.InputBackColor = Color.White;
            ThemeColors.TextColor = Color.Black;
            ThemeColors.SubtleTextColor = Color.Black;
            ThemeColors.DisabledControlColor = ThemeColors.DisabledColor;
            ThemeColors.LinkColor = System.Drawing.ColorTranslator.FromHtml(Localization.StringTable.CachedText342());
            ThemeColors.HoverColor = System.Drawing.ColorTranslator.FromHtml(Localization.StringTable.njm());
            ThemeColors.ActiveColor = System.Drawing.ColorTranslator.FromHtml(Localization.StringTable.njn());
            ThemeColors.SelectionColor = System.Drawing.ColorTranslator.FromHtml(Localization.StringTable.njo());
            ThemeColors.GridLineColor = System.Drawing.ColorTranslator.FromHtml(Localization.StringTable.CachedText357());
            ThemeColors.ScrollbarColor = System.Drawing.ColorTranslator.FromHtml(Localization.StringTable.njp());
            ThemeColors.PanelColor = System.Drawing.ColorTranslator.FromHtml(Localization.StringTable.CachedText352());
            ThemeColors.TooltipColor = System.Drawing.ColorTranslator.FromHtml(Localization.StringTable.njq());
            ThemeColors.ShadowBaseColor = System.Drawing.ColorTranslator.FromHtml(Localization.StringTable.njr());
            // The shadow is the base colour darkened by ControlPaint.Dark by 0.2, and the
            // highlight is the base colour passed through ControlPaint.Light. Each base is
            // assigned on the line just before its derived colour.
            ThemeColors.ShadowColor = System.Windows.Forms.ControlPaint.Dark(ThemeColors.ShadowBaseColor, 0.2f);
            ThemeColors.HighlightBaseColor = System.Drawing.ColorTranslator.FromHtml(Localization.StringTable.CachedText337());
            ThemeColors.HighlightColor = System.Windows.Forms.ControlPaint.Light(ThemeColors.HighlightBaseColor);
            ThemeColors.MenuColor = System.Drawing.ColorTranslator.FromHtml(Localization.StringTable.CachedText335());
            ThemeColors.FooterColor = System.Drawing.ColorTranslator.FromHtml(Localization.StringTable.njs());
        }
    }

    /// <summary>
    /// One run of text with style flags and colours parsed from an inline notation. The constructor
    /// strips the notation into content and flags. Wrap re-encodes the current state around a body
    /// as notation, and ToMarkup renders the state as markup.
    /// </summary>
    class StyledText
    {
        /// <summary>
        /// Replaced by Parse. After parsing it holds the text with each notation span reduced to
        /// its content part.
        /// </summary>
        private string content = Localization.StringTable.CachedText54();
        /// <summary>
        /// Keeps its njx() value unless the parsed content has non-whitespace characters.
        /// </summary>
        private string displayText = Localization.StringTable.njx();
        private bool bold;
        private bool italic;
        private bool underline;
        private bool strikethrough;
        private bool overline;
        private string foreColor = Localization.StringTable.CachedText54();
        private string backColor = Localization.StringTable.CachedText54();

        private const string BoldCode = "B";

        private const string ItalicCode = "I";

        private const string UnderlineCode = "U";

        private const string StrikethroughCode = "S";

        private const string OverlineCode = "O";

        private const string ForeColorFormat = "(f{0})";

        private const string BackColorFormat = "(b{0})";

        private const string MarkupFormat = "\\!<{0}>{1}\\!";

        private const string StyleCharPattern = "[A-Za-z0-9#\\(\\)]";

        private const string ColorSpanFormat = "<span style=\"color={0}\">{1}</span>";

        /// <summary>
        /// Returns the parsed content, so when notation was present this differs from the string
        /// passed to the constructor.
        /// </summary>
        public string Text
        {
            get { return content; }
        }

        public bool Bold
        {
            get { return bold; }
            set { this.bold = value; }
        }

        public bool Italic
        {
            get { return italic; }
            set { this.italic = value; }
        }

        public bool Underline
        {
            get { return underline; }
            set { this.underline = value; }
        }

        public bool Strikethrough
        {
            get { return strikethrough; }
            set { this.strikethrough = value; }
        }

        public bool Overline
        {
            get { return overline; }
            set { this.overline = value; }
        }

        /// <summary>
        /// The setter takes any string. Wrap and ToMarkup read its Length, so setting null makes
        /// both throw.
        /// </summary>
        public string ForeColor
        {
            get { return foreColor; }
            set { this.foreColor = value; }
        }

        public string BackColor
        {
            get { return backColor; }
            set { this.backColor = value; }
        }

        /// <summary>
        /// A null text sets content to null, HasNotation returns false, and the Trim call in Parse
        /// then throws NullReferenceException.
        /// </summary>
        public StyledText(string text)
        {
            Parse(text);
        }

        /// <summary>
        /// Every notation span in the text goes through ExtractStyle on the same instance, so
        /// styles from several spans merge. Flags are only ever switched on, and a later span's
        /// colour overwrites an earlier one. A whitespace-only result leaves displayText at its
        /// initial value.
        /// </summary>
        private void Parse(string text)
        {
            this.content = text;
            if (StyledText.HasNotation(this.content))
            {
                this.ApplyNotation(this.content);
            }

            this.displayText = (this.content.Trim().Length > 0 ? this.content : this.displayText);
        }

        /// <summary>
        /// Returns false for null or empty input before running the regex, so callers can pass
        /// either one.
        /// </summary>
        public static bool HasNotation(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return false;
            }

            System.Text.RegularExpressions.Match match = System.Text.RegularExpressions.Regex.Match(text, notationPattern);
            return match.Success;
        }

        private void ApplyNotation(string text)
        {
            // The instance method group is the match evaluator, so each span's style is written
            // into this object's fields during the replace.
            this.content = System.Text.RegularExpressions.Regex.Replace(text, notationPattern, this.ExtractStyle);
        }

        /// <summary>
        /// Several patterns below are built by formatting the shared nkk() piece into different
        /// templates, so changing nkk() changes all of them together. Static initializers run in
        /// textual order before first use.
        /// </summary>
        private static string notationPattern = string.Format(Localization.StringTable.nkj(), Localization.StringTable.nkk());

        private static string auxiliaryPattern = string.Format(Localization.StringTable.nkl(), Localization.StringTable.nkk());

        private static string basicPattern = Localization.StringTable.nkm();

        private static string stylePattern = string.Format(Localization.StringTable.nkn(), Localization.StringTable.nkk());

        private static string foreColorPattern = Localization.StringTable.nko();

        private static string backColorPattern = Localization.StringTable.nkp();

        private static string flagsPattern = Localization.StringTable.nkq();

        private static string contentPattern = string.Format(Localization.StringTable.nkr(), Localization.StringTable.nkk());

        /// <summary>
        /// Searches the whole matched span for the content and style parts, then searches only the
        /// style part for the colours and flags. Each colour field takes the full value its pattern
        /// matched. Flags are tested with Contains, so one style string can switch on several
        /// flags, and none are ever cleared here. The returned string replaces the whole span. If
        /// the content pattern fails, the span becomes CachedText54().
        /// </summary>
        private string ExtractStyle(System.Text.RegularExpressions.Match match)
        {
            string text = match.Value;
            System.Text.RegularExpressions.Match contentMatch = System.Text.RegularExpressions.Regex.Match(text, contentPattern);
            System.Text.RegularExpressions.Match styleMatch = System.Text.RegularExpressions.Regex.Match(text, stylePattern);
            System.Text.RegularExpressions.Match foreColorMatch = System.Text.RegularExpressions.Regex.Match(styleMatch.Value, foreColorPattern);
            System.Text.RegularExpressions.Match backColorMatch = System.Text.RegularExpressions.Regex.Match(styleMatch.Value, backColorPattern);
            System.Text.RegularExpressions.Match flagsMatch = System.Text.RegularExpressions.Regex.Match(styleMatch.Value, flagsPattern);
            if (foreColorMatch.Success)
            {
                foreColor = foreColorMatch.Value;
            }

            if (backColorMatch.Success)
            {
                backColor = backColorMatch.Value;
            }

            if (flagsMatch.Success)
            {
                string value = flagsMatch.Value;
                if (value.Contains(Localization.StringTable.nez()))
                {
                    bold = true;
                }

                if (value.Contains(Localization.StringTable.CachedText124()))
                {
                    italic = true;
                }

                if (value.Contains(Localization.StringTable.nfa()))
                {
                    underline = true;
                }

                if (value.Contains(Localization.StringTable.muk()))
                {
                    strikethrough = true;
                }

                if (value.Contains(Localization.StringTable.CachedText362()))
                {
                    overline = true;
                }
            }

            string result = Localization.StringTable.CachedText54();
            if (contentMatch.Success)
            {
                result = contentMatch.Value;
            }

            return result;
        }

        /// <summary>
        /// Compares with ordinal, case-sensitive Equals, so a null code throws and an unrecognized
        /// code changes nothing. The overline branch expects CachedText362() followed by U+0305
        /// (combining overline), while Wrap and ExtractStyle use CachedText362() alone. The colour
        /// branches open a modal ColorDialog. Cancelling resets the colour to CachedText54() rather
        /// than keeping the previous value.
        /// </summary>
        public void ToggleStyle(string code)
        {
            if (code.Equals(Localization.StringTable.nez()))
            {
                bold = !bold;
            }
            else if (code.Equals(Localization.StringTable.CachedText124()))
            {
                italic = !italic;
            }
            else if (code.Equals(Localization.StringTable.muk()))
            {
                strikethrough = !strikethrough;
            }
            else if (code.Equals(Localization.StringTable.nfa()))
            {
                underline = !underline;
            }
            else if (code.Equals(Localization.StringTable.CachedText362() + char.ConvertFromUtf32(773)))
            {
                overline = !overline;
            }
            else if (code.Equals(Localization.StringTable.nfb()))
            {
                System.Windows.Forms.ColorDialog colorDialog = new System.Windows.Forms.ColorDialog();
                if (colorDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    foreColor = System.Drawing.ColorTranslator.ToHtml(colorDialog.Color);
                }
                else
                {
                    foreColor = Localization.StringTable.CachedText54();
                }
            }
            else if (code.Equals(Localization.StringTable.nfc()))
            {
                System.Windows.Forms.ColorDialog colorDialog2 = new System.Windows.Forms.ColorDialog();
                if (colorDialog2.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    backColor = System.Drawing.ColorTranslator.ToHtml(colorDialog2.Color);
                }
                else
                {
                    backColor = Localization.StringTable.CachedText54();
                }
            }
        }

        /// <summary>
        /// Appends flag codes in the fixed order bold, italic, strikethrough, underline, overline,
        /// then the fore and back colours through the njy() and njz() templates. If the collected
        /// text has any length, nka() wraps it with the trimmed body between two CachedText71()
        /// pieces. Otherwise the body is returned unchanged and untrimmed. For example, with only
        /// Bold set, the first nka() argument is nez() and the body "  x " becomes x wrapped in
        /// CachedText71() pieces.
        /// </summary>
        public string Wrap(string body)
        {
            string text = Localization.StringTable.CachedText54();
            if (this.Bold)
            {
                text += Localization.StringTable.nez();
            }

            if (this.Italic)
            {
                text += Localization.StringTable.CachedText124();
            }

            if (this.Strikethrough)
            {
                text += Localization.StringTable.muk();
            }

            if (this.Underline)
            {
                text += Localization.StringTable.nfa();
            }

            if (this.Overline)
            {
                text += Localization.StringTable.CachedText362();
            }

            if (this.ForeColor.Length > 0)
            {
                text += string.Format(Localization.StringTable.njy(), this.ForeColor);
            }

            if (this.BackColor.Length > 0)
            {
                text += string.Format(Localization.StringTable.njz(), this.BackColor);
            }

            if (text.Length > 0)
            {
                text = string.Format(Localization.StringTable.nka(), text, Localization.StringTable.CachedText71() + body.Trim() + Localization.StringTable.CachedText71());
            }
            else
            {
                text = body;
            }

            return text;
        }

        /// <summary>
        /// Builds a new StyledText for each notation span, so one span's flags never carry into the
        /// next. Text outside the spans is kept as it is.
        /// </summary>
        public static string ExpandMarkup(string text)
        {
            return System.Text.RegularExpressions.Regex.Replace(text, notationPattern, (c) => {
                StyledText styled = new StyledText(c.Value);
                return styled.ToMarkup();
            });
        }

        /// <summary>
        /// Emits markup in the order bold, italic, underline, overline, strikethrough, which
        /// differs from Wrap's order. If no style text was collected, it returns the bare content.
        /// Otherwise nki() combines the style text with the content.
        /// </summary>
        public string ToMarkup()
        {
            string text = Localization.StringTable.CachedText54();
            if (this.bold)
            {
                text += Localization.StringTable.nkb();
            }

            if (this.italic)
            {
                text += Localization.StringTable.nkc();
            }

            if (this.underline)
            {
                text += Localization.StringTable.nkd();
            }

            if (this.overline)
            {
                text += Localization.StringTable.nke();
            }

            if (this.strikethrough)
            {
                text += Localization.StringTable.nkf();
            }

            if (this.foreColor.Length > 0)
            {
                text += string.Format(Localization.StringTable.nkg(), this.foreColor);
            }

            if (this.backColor.Length > 0)
            {
                text += string.Format(Localization.StringTable.nkh(), this.backColor);
            }

            if (text.Length == 0)
            {
                return this.content;
            }

            text = string.Format(Localization.StringTable.nki(), text, this.content);
            return text;
        }
    }
}
