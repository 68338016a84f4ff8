/*
 * Declares IMainView and UiMessages. IMainView is a set of view operations: refreshing, prompting
 * with Action callbacks, showing messages, and opening or looking up ControlBase sections by a
 * string key. UiMessages is a static class of English string constants used as captions, labels,
 * prompts, status lines and error texts. Every UiMessages entry is const, so its text is compiled
 * into each place that reads it, and an edit here takes effect only after that code is rebuilt.
 * Only System is imported, which is why the interface writes the Dialogs and Expressions types
 * with their namespace prefix.
 */
using System;

namespace Editor
{
/// <summary>
/// Declares only methods, with no properties, events or default bodies, so an implementing class
/// must supply all twelve.
/// </summary>
internal interface IMainView
{
    /// <summary>
    /// Takes no arguments and returns nothing, so an implementation must decide what to redraw from
    /// its own state.
    /// </summary>
    void RefreshView();
    /// <summary>
    /// The Action comes before the string identifier here, while ShowConfirmation puts the
    /// identifier first. Because the types differ, mixing up the two orders fails to compile rather
    /// than misbehaving.
    /// </summary>
    void ShowActionPrompt(Action callback, string resourceID);
    /// <summary>
    /// Receives a Dialogs.LectureItem together with a success flag. The declaration states no rule
    /// on whether the item may be null when the flag is false.
    /// </summary>
    void ApplyFilterState(Dialogs.LectureItem response, bool isSuccess);
    /// <summary>
    /// Takes one string and returns nothing, so any problem handling that string cannot be reported
    /// back through this call's result.
    /// </summary>
    void ShowMessage(string requestJson);
    void ClearSelection();
    /// <summary>
    /// The parameters run string, Action, string. Swapping resourceID and method still compiles, so
    /// callers must keep the two strings in this order by hand.
    /// </summary>
    void ShowConfirmation(string resourceID, Action callback, string method);
    /// <summary>
    /// Returns an Expressions.ContentFolder. The includeToken flag is the only input a caller can
    /// vary.
    /// </summary>
    Expressions.ContentFolder GetPanel(bool includeToken);
    /// <summary>
    /// Takes the same kind of string key, resourceID, as FindSection and IsSectionVisible. The
    /// ControlBase passed in here is the same type that FindSection returns.
    /// </summary>
    void OpenSection(string resourceID, ControlBase value);
    /// <summary>
    /// Returns a ControlBase for a key. The declaration states no result for a key that was never
    /// opened, so callers should not assume a non-null return.
    /// </summary>
    ControlBase FindSection(string resourceID);
    /// <summary>
    /// Returns only a bool for the key, so a caller that also needs the section object must call
    /// FindSection as well.
    /// </summary>
    bool IsSectionVisible(string resourceID);
    /// <summary>
    /// Returns an Expressions.CourseModule and takes no input.
    /// </summary>
    Expressions.CourseModule GetNavigator();
    /// <summary>
    /// Takes an int index with no stated range and returns Dialogs.DisplayOptions. IWorkspaceView
    /// declares a method with the same name and signature.
    /// </summary>
    Dialogs.DisplayOptions GetItemAt(int index);
}

/// <summary>
/// Static and internal, so its constants need no instance and are reachable only inside this
/// assembly. Names end in a small set of suffixes (ButtonText, Label, Message, Status, Title,
/// Prompt, Hint, Option), which is the quickest way to find a neighbouring string of the same kind.
/// </summary>
internal static class UiMessages
{
    /// <summary>
    /// Same text as OopsCaption further down. They are separate constants, so editing one leaves
    /// the other unchanged.
    /// </summary>
    public const string OopsTitle = "Oops...";
    /// <summary>
    /// These three warnings are short imperatives without a closing full stop, unlike most longer
    /// messages below.
    /// </summary>
    public const string SelectSubjectWarning = "Please select a subject";
    public const string SetTotalTimeWarning = "Please set the total time";
    public const string UsernameRequiredWarning = "Please provide a username";
    /// <summary>
    /// Starts with a space, so appending it to a name, as in "Tool" + NotActivatedSuffix, yields
    /// "Tool (Not Activated)" with no extra spacing code.
    /// </summary>
    public const string NotActivatedSuffix = " (Not Activated)";
    /// <summary>
    /// Same text as ProductKeyHeader further down. Both must be edited if the wording changes
    /// everywhere.
    /// </summary>
    public const string ProductKeyLabel = "Product Key";
    public const string ActivationTitle = "Activation";
    /// <summary>
    /// The wrong-key and success messages form a pair of outcomes for the same activation step.
    /// </summary>
    public const string WrongActivationKeyMessage = "You entered a wrong activation key";
    public const string ActivationSuccessMessage = "Successfully Activated!";
    public const string EnterActivationKeyPrompt = "Enter Your Activation Key";
    /// <summary>
    /// The embedded \n splits this into two lines wherever line breaks are honoured, with "Please
    /// activate." on the second.
    /// </summary>
    public const string NoActivationKeyMessage = "You do not have an Activation Key.\nPlease activate.";
    public const string SelectionIgnoredMessage = "Your selection will be ignored until you activate";
    /// <summary>
    /// Written in capitals, unlike most entries. NotLicensedStatus uses the same style.
    /// </summary>
    public const string ProcessingStatus = "PROCESSING...";
    public const string PasswordRequiredWarning = "Provide a password";
    /// <summary>
    /// Same text as OopsTitle above.
    /// </summary>
    public const string OopsCaption = "Oops...";
    public const string HmmTitle = "Hmm...";
    /// <summary>
    /// NextStepLabel and LastStepLabel name stages of a stepwise flow, with Back, Continue and
    /// Activate captions between them.
    /// </summary>
    public const string NextStepLabel = "Next Step...";
    public const string BackButtonText = "Back";
    public const string ContinueButtonText = "Continue";
    /// <summary>
    /// A space sits before the \n, so when the text is split the first line ends in a trailing
    /// space.
    /// </summary>
    public const string ActivationKeySmsPrompt = "Enter the Activation Key you received \nvia SMS or online.";
    public const string LastStepLabel = "Last Step";
    public const string ActivateButtonText = "Activate";
    public const string ActivateOnlineButtonText = "Activate Product Online";
    public const string ProductKeyHeader = "Product Key";
    /// <summary>
    /// Cancel, Got It and the buying captions that follow are short single-phrase button texts.
    /// </summary>
    public const string CancelButtonText = "Cancel";
    public const string GotItButtonText = "Got It";
    public const string HowToBuyLabel = "How To Buy";
    public const string CustomerCareLabel = "Customer Care";
    /// <summary>
    /// A full sentence with a closing full stop, unlike the button captions around it.
    /// </summary>
    public const string NotActivatedMessage = "You have not activated this product.";
    public const string ActivateNowButtonText = "Activate Now";
    public const string BuyOnlineButtonText = "Buy Online";
    public const string BuyOptionsLabel = "Buy Options";
    public const string DictionaryLabel = "Dictionary";
    public const string PaymentLabel = "Payment";
    /// <summary>
    /// FailedPaymentTitle and SuccessfulPaymentTitle are the two outcomes of the same payment step.
    /// </summary>
    public const string FailedPaymentTitle = "Failed Payment";
    public const string SuccessfulPaymentTitle = "Successful Payment";
    public const string OkayButtonText = "Okay";
    public const string PrintButtonText = "Print";
    public const string CloseButtonText = "Close";
    public const string ProductActivationTitle = "Product Activation";
    /// <summary>
    /// The three activation choices begin with "Activate With" or "Buy", so they stay distinct when
    /// shown side by side.
    /// </summary>
    public const string ActivateWithKeyOption = "Activate With Key";
    public const string ActivateWithPinOption = "Activate With PIN";
    public const string BuyActivationKeyOption = "Buy Activation Key";
    /// <summary>
    /// The text tells the user the key is twelve characters. Nothing in this class enforces that
    /// length, so this wording must change if the real key length changes.
    /// </summary>
    public const string ActivationKeyLengthHint = "Enter Activation key (12 characters)";
    public const string PinLabel = "PIN";
    public const string SendViaLabel = "Send Via";
    /// <summary>
    /// Holds both channel names in one comma-separated string rather than in two constants.
    /// Splitting it on the comma gives "SMS" and "Internet".
    /// </summary>
    public const string SendChannelOptions = "SMS,Internet";
    public const string ProceedButtonText = "Proceed";
    /// <summary>
    /// Send SMS and Copy SMS are the two SMS actions. The City labels after them are unrelated
    /// field names.
    /// </summary>
    public const string SendSmsButtonText = "Send SMS";
    public const string CopySmsButtonText = "Copy SMS";
    public const string CityLabel = "City";
    public const string CityLocalGovernmentLabel = "City / Local Government";
    public const string CopyButtonText = "Copy";
    /// <summary>
    /// The three Copy Material captions differ only in what is copied: paths, summary data or full
    /// data.
    /// </summary>
    public const string CopyMaterialPathsButtonText = "Copy Material Paths";
    public const string CopyMaterialSummaryButtonText = "Copy Material Summary Data";
    public const string CopyMaterialFullButtonText = "Copy Material Full Data";
    public const string NameLabel = "Name";
    public const string ChangeButtonText = "Change";
    public const string ClearButtonText = "Clear";
    public const string SearchButtonText = "Search";
    /// <summary>
    /// Both search prompts are lower-case sentences, without a full stop, for a search box.
    /// </summary>
    public const string SearchWordPrompt = "Type a word or phrase";
    public const string SearchCoursePrompt = "Type a course";
    /// <summary>
    /// Yes and No are plain answer captions. YesButtonText is distinct from OkayButtonText further
    /// down.
    /// </summary>
    public const string YesButtonText = "Yes";
    public const string NoButtonText = "No";
    public const string CalculatorLabel = "Calculator";
    public const string BookmarkLabel = "Bookmark";
    public const string BookmarksLabel = "Bookmarks";
    /// <summary>
    /// Report Error, Share and Log Out are action captions, each in title case.
    /// </summary>
    public const string ReportErrorButtonText = "Report Error";
    public const string ShareButtonText = "Share";
    public const string LogOutButtonText = "Log Out";
    public const string ResultLabel = "Result";
    public const string CorrectionLabel = "Correction";
    public const string DetailLabel = "Detail";
    public const string TheoryLabel = "Theory";
    /// <summary>
    /// This message and the answer prompts that follow use title case even though they are
    /// sentences.
    /// </summary>
    public const string NotAutoGradedMessage = "Question Cannot Be Graded Automatically";
    public const string ProvideFinalAnswerPrompt = "Provide Final Answer";
    public const string ProvideAnswerPrompt = "Provide Your Answer";
    public const string AttemptedLabel = "Attempted";
    /// <summary>
    /// A shorter variant of ProvideAnswerPrompt above. The two are separate strings.
    /// </summary>
    public const string ProvideAnswerShortPrompt = "Provide Answer";
    public const string ModeLabel = "Mode";
    public const string TotalTimeLabel = "Total Time";
    /// <summary>
    /// OptionsHeader and OptionsLabel two lines below hold the same text "Options".
    /// </summary>
    public const string OptionsHeader = "Options";
    public const string ShuffleLabel = "Shuffle";
    public const string QuestionsLabel = "Questions";
    public const string OptionsLabel = "Options";
    public const string InstructionsLabel = "Instructions";
    public const string ClickToViewLabel = "Click To View";
    /// <summary>
    /// A title containing a number word. It is fixed text, so nothing here counts items.
    /// </summary>
    public const string NineKeysTitle = "The Nine Keys";
    /// <summary>
    /// The only entry in this run written all in lower case.
    /// </summary>
    public const string UsersLabel = "users";
    public const string ServerLabel = "Server";
    public const string HomeLabel = "Home";
    public const string DashboardLabel = "Dashboard";
    public const string CandidateLabel = "Candidate";
    public const string CandidatesLabel = "Candidates";
    /// <summary>
    /// Add, Modify, View and Update are the basic record-editing captions.
    /// </summary>
    public const string AddButtonText = "Add";
    public const string ModifyButtonText = "Modify";
    public const string ViewButtonText = "View";
    public const string ContentLabel = "Content";
    public const string UpdateButtonText = "Update";
    /// <summary>
    /// SingleLabel and GroupLabel name the two ways of addressing candidates, individually or
    /// together.
    /// </summary>
    public const string SingleLabel = "Single";
    public const string GroupLabel = "Group";
    public const string MonitorTestLabel = "Monitor Test";
    public const string MonitorClientLabel = "Monitor Client";
    public const string TestLabel = "Test";
    public const string LicenseLabel = "License";
    public const string AccountLabel = "Account";
    /// <summary>
    /// The doubled ampersand is the Windows Forms escape for a literal &amp;, so a label, button or
    /// menu item shows "Buy &amp; Transfer". A single &amp; would instead mark the next character
    /// as a keyboard mnemonic and would not be drawn.
    /// </summary>
    public const string BuyAndTransferLabel = "Buy && Transfer";
    public const string HistoryLabel = "History";
    public const string SettingsLabel = "Settings";
    public const string ToolsLabel = "Tools";
    public const string SmsLabel = "SMS";
    /// <summary>
    /// The three Replace captions grow in scope, from a single replace to all items to questions
    /// chosen by topic.
    /// </summary>
    public const string ReplaceButtonText = "Replace";
    public const string ReplaceAllButtonText = "Replace All";
    public const string ReplaceQuestionsByTopicButtonText = "Replace Questions By Topic";
    public const string DeleteButtonText = "Delete";
    public const string UploadingContentTitle = "Uploading Content";
    /// <summary>
    /// A space sits before the \n, and the text ends in a yes-or-no question.
    /// </summary>
    public const string ContentCodeExistsMessage = "This content code already exists. \nDo you want to replace existing content?";
    /// <summary>
    /// Warns that pending tests may be affected before asking to proceed. The \n puts the question
    /// on its own line.
    /// </summary>
    public const string ContentDeleteWarningMessage = "All content under the selected code will be deleted. This may affect pending tests that rely on such content. \nDo you want to proceed with the deletion?";
    public const string EditButtonText = "Edit";
    public const string ImportButtonText = "Import";
    public const string ManageButtonText = "Manage";
    /// <summary>
    /// FromExternalUrlOption holds the same text as FromExternalUrlSourceOption further down.
    /// </summary>
    public const string FromExcelFileOption = "From Excel File";
    public const string FromCsvFileOption = "From CSV File";
    public const string FromExternalUrlOption = "From External URL";
    public const string FromTableOption = "From Table";
    /// <summary>
    /// A generic fallback sentence with no detail about the error.
    /// </summary>
    public const string ProcessingErrorMessage = "An error occurred while processing your request.";
    /// <summary>
    /// RegnoLabel is the short form and RegistrationNumberLabel the spelled-out form of the same
    /// field name.
    /// </summary>
    public const string RegnoLabel = "Regno";
    public const string RegistrationNumberLabel = "Registration Number";
    public const string EmailLabel = "Email";
    public const string PhoneLabel = "Phone";
    /// <summary>
    /// Leading space and parentheses let it follow a field name, so "Email" + OptionalSuffix reads
    /// "Email (Optional)".
    /// </summary>
    public const string OptionalSuffix = " (Optional)";
    public const string ClassNameLabel = "Class Name";
    public const string ClassLabel = "Class";
    /// <summary>
    /// The Add and Edit candidate titles differ only in their first word.
    /// </summary>
    public const string AddCandidateTitle = "Add Candidate";
    public const string EditCandidateTitle = "Edit Candidate";
    public const string RetryButtonText = "Retry";
    public const string FilterLabel = "Filter";
    public const string BiometricsLabel = "Biometrics";
    /// <summary>
    /// These two status lines carry no trailing dots or ellipsis, unlike ProcessingStatus.
    /// </summary>
    public const string ConnectingToDatabaseStatus = "Connecting To Database";
    public const string UploadingCandidatesStatus = "Uploading Candidates";
    public const string ExportButtonText = "Export";
    /// <summary>
    /// The export targets mirror the import sources above (Excel, CSV, table) and add a document
    /// target.
    /// </summary>
    public const string ToExcelOption = "To Excel";
    public const string ToCsvOption = "To CSV";
    public const string ToTableOption = "To Table";
    public const string ToDocumentOption = "To Document";
    /// <summary>
    /// Covers the empty case before any export happens. The next two strings are the export's
    /// success and failure outcomes.
    /// </summary>
    public const string NoCandidatesToExportMessage = "No candidates to export";
    public const string DataExportedMessage = "Data successfully exported";
    public const string ExportFailedMessage = "Failed to export data";
    public const string ExportDataTitle = "Export Data";
    /// <summary>
    /// FilterBy captions name the field being filtered. Later groups reuse the same prefix for
    /// other fields.
    /// </summary>
    public const string FilterByRegNumbersLabel = "Filter By Reg Numbers";
    public const string FilterByClassNameLabel = "Filter By Class Name";
    public const string FilterByStatusLabel = "Filter By Status";
    public const string UploadingTestsStatus = "Uploading Tests";
    /// <summary>
    /// Set and Edit test titles mirror the Add and Edit candidate titles.
    /// </summary>
    public const string SetTestTitle = "Set Test";
    public const string EditTestTitle = "Edit Test";
    /// <summary>
    /// The two targets for setting a test: one candidate or a whole class.
    /// </summary>
    public const string ForCandidateOption = "For A Candidate";
    public const string ForClassOption = "For A Class";
    /// <summary>
    /// This message and NoClassNameMessage report a lookup that found nothing for the entered
    /// value.
    /// </summary>
    public const string RegnoNotFoundMessage = "Regno does not exist";
    public const string NoClassNameMessage = "No class name exists";
    public const string NumberOfSubjectLabel = "Number of Subject";
    public const string NoContentAvailableMessage = "No content is available";
    /// <summary>
    /// Singular and plural forms are kept as separate constants, for example SubjectLabel and
    /// SubjectsLabel, so no pluralising code is needed.
    /// </summary>
    public const string SubjectLabel = "Subject";
    public const string SubjectsLabel = "Subjects";
    public const string SubjectScoresLabel = "Subject Scores";
    public const string SeasonLabel = "Season";
    public const string SeasonsLabel = "Seasons";
    public const string NumberOfQuestionLabel = "Number of Question";
    public const string BatchNoLabel = "Batch No";
    public const string SendButtonText = "Send";
    public const string ProcessButtonText = "Process";
    public const string NoTestProvidedMessage = "No test is provided";
    /// <summary>
    /// Three test-processing captions, two of them hyphenated with "Pre-".
    /// </summary>
    public const string PreLicenseButtonText = "Pre-license";
    public const string PreVerifyButtonText = "Pre-verify";
    public const string AccreditButtonText = "Accredit";
    public const string FilterByDateLabel = "Filter By Date";
    public const string FilterByRecentLabel = "Filter By Recent";
    public const string FilterByRegnoLabel = "Filter By Regno";
    /// <summary>
    /// Used as a label, not a sentence, so it has no full stop, unlike NoTestProvidedMessage.
    /// </summary>
    public const string NoTestsLabel = "No Tests";
    public const string ShuffleQuestionLabel = "Shuffle Question";
    public const string ShuffleOptionLabel = "Shuffle Option";
    public const string FilterByBatchNoLabel = "Filter By Batch No";
    /// <summary>
    /// CannotModifyTestMessage is the short form. The next two messages give the specific
    /// conditions.
    /// </summary>
    public const string CannotModifyTestMessage = "Cannot modify test";
    /// <summary>
    /// Writes the state name PENDING in capitals inside the sentence, setting it apart from
    /// ordinary words.
    /// </summary>
    public const string PendingTimelineMessage = "You can only change the timeline of PENDING test";
    public const string UnlicensedTestMessage = "You can perform this operation only on unlicensed test";
    public const string AccreditationLabel = "Accreditation";
    /// <summary>
    /// The Modify titles each name one test attribute: accreditation, batch number, timeline or
    /// duration.
    /// </summary>
    public const string ModifyAccreditationTitle = "Modify Accreditation";
    public const string ModifyBatchNoTitle = "Modify Batch No";
    public const string ModifyTestTimelineTitle = "Modify Test Timeline";
    /// <summary>
    /// A status line in the same form as the other "-ing" entries, without trailing dots.
    /// </summary>
    public const string ModifyingTestStatus = "Modifying Test";
    public const string TestTimelineLabel = "Test Timeline";
    public const string TimelineLabel = "Timeline";
    public const string ModifyTestDurationTitle = "Modify Test Duration";
    public const string DurationLabel = "Duration";
    public const string ShowButtonText = "Show";
    public const string CustomFilterLabel = "Custom Filter";
    /// <summary>
    /// A title-case phrase, while ValidRegNumberPrompt just below is a lower-case request.
    /// </summary>
    public const string CandidateNotFoundMessage = "Candidate Not Found";
    public const string SuccessfulLabel = "Successful";
    public const string ValidRegNumberPrompt = "Provide a valid reg number";
    /// <summary>
    /// Tells the user to contact the admin, as does AnotherDeviceLoginMessage further down.
    /// </summary>
    public const string TestContentUnavailableMessage = "The content of this test is no longer available. Please contact the admin.";
    public const string InvalidRequestMessage = "Invalid request";
    public const string ClientUpdatedMessage = "Client successfully updated";
    /// <summary>
    /// These three submission messages cover a test already submitted, a successful submit, and a
    /// test not yet started.
    /// </summary>
    public const string TestAlreadySubmittedMessage = "This test has already been submitted";
    public const string TestSubmittedMessage = "You have successfully submitted this test";
    public const string TestNotStartedMessage = "You cannot submit a test that has not started.";
    public const string InvalidDataMessage = "Invalid data sent";
    /// <summary>
    /// The save and logout failures each end with "Please try again.", and the server versions name
    /// the server as the place of the error.
    /// </summary>
    public const string SaveResultFailedMessage = "Failed to save result. Please try again.";
    public const string SaveResultServerErrorMessage = "An error occurred on the server while saving result. Please try again.";
    public const string SaveTestStateFailedMessage = "Failed to save test state. Please try again.";
    public const string LogOutServerErrorMessage = "An error occurred on the server while logging out. Please try again.";
    /// <summary>
    /// A two-sentence message offering two ways forward. It contains no line break.
    /// </summary>
    public const string AnotherDeviceLoginMessage = "It appears you have not logged out from another device. You can either continue from that device or ask admin to log you out.";
    public const string NoPendingTestMessage = "You don't have any pending test at the moment.";
    /// <summary>
    /// Business, country and state labels are field names for a settings form, grouped before the
    /// server-property texts.
    /// </summary>
    public const string BusinessNameLabel = "Business Name";
    public const string BusinessAddressLabel = "Business Address";
    public const string CountryLabel = "Country";
    public const string StateLabel = "State";
    public const string RefreshIntervalLabel = "Refresh Interval";
    /// <summary>
    /// The server-property title, status, success and failure strings form one save sequence.
    /// </summary>
    public const string ServerPropertiesTitle = "Server Properties";
    public const string SavingServerPropertyStatus = "Saving Server Property";
    public const string SuccessfullySavedMessage = "Successfully Saved";
    public const string SaveServerPropertyFailedMessage = "Failed to save server property";
    public const string SaveButtonText = "Save";
    /// <summary>
    /// Client software version and update captions sit here apart from the earlier update strings.
    /// </summary>
    public const string ClientSoftwareVersionLabel = "Client Software Version";
    public const string UpdateClientButtonText = "Update Client";
    public const string ConfigurationLabel = "Configuration";
    public const string LogoutButtonLabel = "Logout Button";
    /// <summary>
    /// Settings field names, each in title case without punctuation.
    /// </summary>
    public const string UserPhotoColumnLabel = "User Photo Column";
    public const string QuickViewLabel = "Quick View";
    public const string FullScreenLabel = "Full Screen";
    public const string TestModeLabel = "Test Mode";
    public const string ObtainableMarkLabel = "Obtainable Mark";
    public const string PassMarkLabel = "Pass Mark";
    public const string TestDurationLabel = "Test Duration";
    /// <summary>
    /// A label naming what the obtainable mark is applied to. It is separate from the similar
    /// ApplyToAllTestMaterialsLabel.
    /// </summary>
    public const string ApplyObtainableMarkToLabel = "Apply Obtainable Mark To";
    public const string MinimumTimeToSubmitLabel = "Minimum Time To Submit";
    public const string ApplyToAllTestMaterialsLabel = "Apply To All Test Materials";
    /// <summary>
    /// The same "Failed to save" pattern as SaveServerPropertyFailedMessage.
    /// </summary>
    public const string SaveSettingsFailedMessage = "Failed to save settings";
    public const string NegativeMarkLabel = "Negative Mark";
    /// <summary>
    /// These three connection messages differ by no response, bad response and no connection. The
    /// first two end with "Please try again."
    /// </summary>
    public const string NoServerResponseMessage = "No response from our server. Please try again.";
    public const string InvalidServerResponseMessage = "Invalid response from our server. Please try again.";
    public const string ServerConnectionFailedMessage = "Unable to connect to our server.";
    /// <summary>
    /// Account-creation and linking captions. NewAccountLabel and ExistingAccountLabel are the
    /// short labels for the two choices.
    /// </summary>
    public const string CreateNewAccountButtonText = "Create New Account";
    public const string NewAccountLabel = "New Account";
    public const string LinkExistingAccountOption = "Link To Existing Account";
    public const string ExistingAccountLabel = "Existing Account";
    public const string ChangePasswordButtonText = "Change Password";
    public const string ActiveAccountLabel = "Active Account";
    public const string NoActiveAccountLabel = "No Active Account";
    public const string PasswordLabel = "Password";
    public const string CreateButtonText = "Create";
    /// <summary>
    /// A full instruction sentence. ValidateEmailTitle just below is its heading.
    /// </summary>
    public const string ValidateEmailMessage = "Validate your email with the token sent to your email address.";
    public const string ValidateEmailTitle = "Validate Email";
    public const string TokenLabel = "Token";
    /// <summary>
    /// TokenLabel and TokenQuantityLabel are separate fields, one for a single token and one for a
    /// count.
    /// </summary>
    public const string TokenQuantityLabel = "Token Quantity";
    public const string ValidatePasswordChangeTitle = "Validate Password Change";
    /// <summary>
    /// Buy and Transfer are also joined in BuyAndTransferLabel above with an escaped ampersand.
    /// These plain forms have none.
    /// </summary>
    public const string BuyButtonText = "Buy";
    public const string TransferButtonText = "Transfer";
    public const string UnitLabel = "Unit";
    public const string QuantityLabel = "Quantity";
    /// <summary>
    /// Same meaning as NoActiveAccountLabel above, but written as a sentence.
    /// </summary>
    public const string NoActiveAccountMessage = "You have no active account";
    public const string AmountLabel = "Amount";
    public const string RecipientEmailLabel = "Recipient Email Address";
    /// <summary>
    /// The two license-history filters and their status line share the "Filter By" and "Showing"
    /// patterns used elsewhere.
    /// </summary>
    public const string FilterByLicenseTypeLabel = "Filter By License Type";
    public const string FilterByDebitCreditLabel = "Filter By Debit Or Credit";
    public const string ShowingRecentTransactionsStatus = "Showing recent transactions";
    public const string LicenseTypeLabel = "License Type";
    public const string EntryTypeLabel = "Entry Type";
    public const string LicenseTransactionsTitle = "License Transactions";
    public const string TransactionsLabel = "Transactions";
    public const string RemainingLicenseLabel = "Remaining License";
    /// <summary>
    /// States a database connection failure in the second person, unlike the server messages above.
    /// </summary>
    public const string DatabaseNotConnectedMessage = "You are not connected to your server database";
    public const string NoActiveLicenseAccountMessage = "No active license account";
    public const string RefreshButtonText = "Refresh";
    public const string RefreshLicenseButtonText = "Refresh License";
    /// <summary>
    /// AlreadyLicensedMessage and the license titles below belong to the licensing step.
    /// </summary>
    public const string AlreadyLicensedMessage = "Test has already been licensed";
    public const string LicenseTestsTitle = "License Tests";
    public const string LicenseAccountPasswordPrompt = "Provide Your License Account Password";
    /// <summary>
    /// Sort, Score and Date captions support result listing. DetailedResultLabel and
    /// SendEmailButtonText follow.
    /// </summary>
    public const string SortButtonText = "Sort";
    public const string ScoreLabel = "Score";
    public const string DateLabel = "Date";
    public const string DetailedResultLabel = "Detailed Result";
    public const string SendEmailButtonText = "Send Email";
    /// <summary>
    /// The result labels name the grouping key: recent, regno, class name or batch number.
    /// </summary>
    public const string RecentResultsLabel = "Recent Results";
    public const string RegnoResultsLabel = "Regno Results";
    public const string ResultByClassNameLabel = "Result by Class Name";
    public const string ResultByBatchNoLabel = "Result by Batch No";
    /// <summary>
    /// Asks for comma-separated entries. RegNumbersHint repeats this instruction inside
    /// parentheses.
    /// </summary>
    public const string SeparateEntriesHint = "Separate multiple entries by comma";
    public const string TimeSpentLabel = "Time Spent";
    /// <summary>
    /// The three By Subject labels name score, attempt and correct attempt breakdowns.
    /// CorrectAttemptLabel is the overall form.
    /// </summary>
    public const string ScoreBySubjectLabel = "Score By Subject";
    public const string AttemptBySubjectLabel = "Attempt By Subject";
    public const string CorrectAttemptBySubjectLabel = "Correct Attempt By Subject";
    public const string CorrectAttemptLabel = "Correct Attempt";
    public const string NoResultsMessage = "No results";
    public const string ResultsLabel = "Results";
    /// <summary>
    /// The candidate-name labels and NoCandidatesFoundMessage support a name search.
    /// </summary>
    public const string ResultByCandidateNameLabel = "Result By Candidate Name";
    public const string CandidateNameLabel = "Candidate Name";
    public const string NoCandidatesFoundMessage = "No Candidates Found";
    public const string FilterByCandidateNameLabel = "Filter By Candidate Name";
    public const string ExamDataUnavailableMessage = "Exam data is not available";
    public const string RecentLabel = "Recent";
    /// <summary>
    /// Puts the comma instruction in parentheses after the field name, combining a label and a
    /// hint.
    /// </summary>
    public const string RegNumbersHint = "Reg Numbers (separate multiple entries by comma)";
    /// <summary>
    /// All capitals like ProcessingStatus. NotAccreditedStatus just below uses normal title case.
    /// </summary>
    public const string NotLicensedStatus = "NOT LICENSED";
    public const string NotAccreditedStatus = "Not Accredited";
    public const string ShowByCandidateNameLabel = "Show By Candidate Name";
    /// <summary>
    /// The "(s)" suffix covers both singular and plural in one string, so no count is needed to
    /// pick the text. ShowingRecentTestsStatus uses it too.
    /// </summary>
    public const string ShowAllCandidatesLabel = "Show All Candidate(s)";
    public const string ShowingRecentTestsStatus = "Showing Recent Test(s)";
    /// <summary>
    /// SMS template field names and titles. Add and Edit differ only in their first word, and
    /// Delete writes SMS in capitals.
    /// </summary>
    public const string KeywordsLabel = "Keywords";
    public const string TemplatesLabel = "Templates";
    public const string TemplateLabel = "Template";
    public const string SenderLabel = "Sender";
    public const string MessageLabel = "Message";
    public const string PreviewButtonText = "Preview";
    public const string SamplePreviewLabel = "Sample Preview";
    public const string TemplateNameLabel = "Template Name";
    public const string AddSmsTemplateTitle = "Add Sms Template";
    public const string EditSmsTemplateTitle = "Edit Sms Template";
    public const string DeleteSmsTemplateTitle = "Delete SMS Template";
    public const string PageCountLabel = "Page Count";
    public const string SelectSmsTemplateLabel = "Select SMS Template";
    /// <summary>
    /// Refers to the Create button by name, matching CreateButtonText. If that caption changes,
    /// this sentence goes out of step.
    /// </summary>
    public const string NoSmsTemplateMessage = "You do not have any SMS template at the moment. You need to create one before you can send SMS. Click on the Create button to go to the SMS settings page.";
    /// <summary>
    /// These four "No ... to send" messages cover empty recipient sets for tests, candidates and
    /// results. The last one is about email rather than SMS.
    /// </summary>
    public const string NoTestsWithPhoneMessage = "No tests with phone number to send SMS";
    public const string NoCandidatesWithPhoneMessage = "No candidates with phone numbers to send SMS";
    public const string NoResultsWithPhoneMessage = "No results with phone number to send SMS";
    public const string NoResultsWithEmailMessage = "No results with email addresses";
    /// <summary>
    /// Options for an emailed result: whether to add a by-topic breakdown, and the subject line.
    /// </summary>
    public const string IncludeResultByTopicLabel = "Include Result By Topic";
    public const string EmailSubjectLabel = "Email Subject";
    /// <summary>
    /// Field names for a client-device listing, before the remote-command captions.
    /// </summary>
    public const string CommandLabel = "Command";
    public const string SeatNumberLabel = "Seat Number";
    public const string IpAddressLabel = "IP Address";
    /// <summary>
    /// The remote commands range from the client app (restart, close) to the computer (restart,
    /// shut down) to the ongoing test (log out, submit).
    /// </summary>
    public const string RestartClientAppButtonText = "Restart Client App";
    public const string CloseClientAppButtonText = "Close Client App";
    public const string RestartClientComputerButtonText = "Restart Client Computer";
    public const string ShutDownClientComputerButtonText = "Shut Down Client Computer";
    public const string LogOutOngoingTestButtonText = "Log Out Ongoing Test";
    public const string SubmitOngoingTestButtonText = "Submit Ongoing Test";
    /// <summary>
    /// The device filters follow the "Filter By" pattern. Each has a matching "Showing" status line
    /// below.
    /// </summary>
    public const string AllClientDevicesLabel = "All Client Devices";
    public const string FilterByAllLabel = "Filter By All";
    public const string FilterByOngoingTestLabel = "Filter By Ongoing Test";
    public const string FilterByLastUserRegnoLabel = "Filter By Last User Regno";
    public const string FilterByConnectedDeviceLabel = "Filter By Connected Device";
    public const string FilterByDisconnectedDeviceLabel = "Filter By Disconnected Device";
    public const string ClientComputerLabel = "Client Computer";
    public const string ClientDeviceLabel = "Client Device";
    /// <summary>
    /// Three capture captions: a screenshot, a live screen stream and a live webcam stream.
    /// </summary>
    public const string TakeScreenShotButtonText = "Take Screen Shot";
    public const string StreamLiveScreenButtonText = "Stream Live Screen";
    public const string StreamLiveWebcamButtonText = "Stream Live Webcam";
    /// <summary>
    /// Device listing column names, in title case.
    /// </summary>
    public const string DeviceNameLabel = "Device Name";
    public const string DeviceUserNameLabel = "Device User Name";
    public const string IsTestOngoingLabel = "Is Test Ongoing";
    public const string TypeLabel = "Type";
    public const string EntryDateLabel = "Entry Date";
    public const string LastUserRegnoLabel = "Last User Regno";
    public const string ShowingConnectedDevicesStatus = "Showing Connected Devices";
    public const string ShowingDisconnectedDevicesStatus = "Showing Disconnected Devices";
    public const string ShowingDevicesWithOngoingTestsStatus = "Showing Devices With Onging Tests";
    public const string ShowingDevicesByLastUsersStatus = "Showing Devices By Last Users";
    /// <summary>
    /// Client-side counterparts of the server connection messages above, without "Please try
    /// again."
    /// </summary>
    public const string ClientConnectionFailedMessage = "Unable to connect to client.";
    public const string InvalidClientResponseMessage = "Invalid response from client";
    public const string NoOngoingTestsMessage = "No ongoing tests";
    public const string NoConnectedDeviceMessage = "No connected device";
    /// <summary>
    /// Uses \n\n to leave a blank line before the note. Its first line matches
    /// NoConnectedDeviceMessage except for the closing full stop.
    /// </summary>
    public const string NoConnectedDeviceNoteMessage = "No connected device.\n\nNote: You cannot shutdown or restart a client device on server computer.";
    /// <summary>
    /// The download, upload and update statuses each have success or failure outcomes in the same
    /// word order.
    /// </summary>
    public const string DownloadButtonText = "Download";
    public const string DownloadingFileStatus = "Downloading File";
    public const string DownloadSuccessfulMessage = "Download Successful";
    public const string DownloadFailedMessage = "Download Failed";
    public const string UploadingFileStatus = "Uploading File";
    public const string UploadSuccessfulMessage = "Upload Successful";
    public const string UploadFailedMessage = "Upload Failed";
    public const string UpdatingFileStatus = "Updating File";
    public const string UpdateFailedMessage = "Update Failed";
    /// <summary>
    /// Names an app type inside the sentence. A rename would need this text changed by hand.
    /// </summary>
    public const string InvalidTestcentreClientMessage = "You selected an invalid Testcentre Client app";
    public const string ConnectingToClientDeviceStatus = "Connecting To Client Device";
    public const string HelpButtonText = "Help";
    /// <summary>
    /// Contains \n\n blank lines and two bracketed tokens, [bank_account] and [phone_number]. This
    /// constant holds them as literal text, so they appear as written unless something replaces
    /// them before display.
    /// </summary>
    public const string PaymentInstructionsMessage = "You can pay to:\n\n[bank_account]\n\nAfter payment sent your payment details and the email address of your account to [phone_number] via SMS or WhatsApp.";
    /// <summary>
    /// Warns that corrections of submitted tests will no longer be viewable. The \n puts the
    /// question on its own line.
    /// </summary>
    public const string DeleteCorrectionsWarningMessage = "You are about to delete all saved test corrections. You will not be able to view corrections of all submitted tests. \nDo you want to proceed?";
    public const string ClearAllTestCorrectionsTitle = "Clear All Test Corrections";
    public const string TestCorrectionsDeletedMessage = "All test corrections deleted";
    /// <summary>
    /// Asks whether to delete the database and other contents. DeleteOrKeepDatabaseTitle and
    /// KeepButtonText below carry the matching title and the "Keep" word.
    /// </summary>
    public const string UninstallWarningMessage = "You are about to uninstall TestCentre. \nDo you want to delete the database and other contents?";
    public const string DeleteOrKeepDatabaseTitle = "Delete or Keep Database";
    public const string KeepButtonText = "Keep";
    /// <summary>
    /// Content-source options. The last one has the same text as FromExternalUrlOption above.
    /// </summary>
    public const string FromLocalPcOption = "From Local PC";
    public const string FromOnlineContentOption = "From Online Content";
    public const string FromTestCentreWebsiteOption = "From TestCentre Website";
    public const string FromExternalUrlSourceOption = "From External URL";
    /// <summary>
    /// Content identity fields: name, code, version and ID.
    /// </summary>
    public const string ContentNameLabel = "Content Name";
    public const string ContentCodeLabel = "Content Code";
    public const string ContentVersionLabel = "Content Version";
    public const string ContentIdLabel = "Content ID";
    /// <summary>
    /// Update-check status, captions and the "no update" sentence, which covers both applications
    /// at once.
    /// </summary>
    public const string CheckingOnlineForUpdateStatus = "Checking Online For Update";
    public const string CheckUpdateButtonText = "Check Update";
    public const string InstallUpdateButtonText = "Install Update";
    public const string NoUpdateAvailableMessage = "There is no update available for both the admin and client applications.";
    public const string SentinelText = "_delaupt_";
    /// <summary>
    /// Project and content-editing captions begin here and run to the end of the class.
    /// </summary>
    public const string ProjectLabel = "Project";
    public const string OpenProjectButtonText = "Open Project";
    public const string StartProjectButtonText = "Start Project";
    public const string ObjectiveLabel = "Objective";
    public const string LectureLabel = "Lecture";
    public const string AddSubjectButtonText = "Add Subject";
    public const string BackupButtonText = "Backup";
    public const string AddQuestionButtonText = "Add Question";
    public const string AddSeasonButtonText = "Add Season";
    public const string RenameButtonText = "Rename";
    public const string CloneButtonText = "Clone";
    public const string RestructureMaterialsButtonText = "Restructure Materials";
    public const string QuestionLabel = "Question";
    /// <summary>
    /// Holds a {0} slot for string.Format. Formatting with "Physics" gives "You are about to
    /// permanently delete Physics. Confirm if you want to go ahead." Shown unformatted, the braces
    /// stay visible, and string.Format with no argument throws FormatException.
    /// </summary>
    public const string DeletePermanentlyMessage = "You are about to permanently delete {0}. Confirm if you want to go ahead.";
    /// <summary>
    /// Subject property field names. UseForQuizLabel and RevisionLabel are yes-or-no style settings
    /// by their wording.
    /// </summary>
    public const string PropertyLabel = "Property";
    public const string MaterialLabel = "Material";
    public const string NumberOfQuestionListLabel = "Number of Question List";
    public const string IsSubjectCompulsoryLabel = "Is Subject Compulsory";
    public const string DefaultQuestionNumberLabel = "Default Question Number";
    public const string DefaultSeasonLabel = "Default Season";
    public const string SubjectCodeLabel = "Subject Code";
    public const string UseForQuizLabel = "Use For Quiz";
    public const string RevisionLabel = "Revision";
    public const string MaxTopicPerQuestionLabel = "Max Topic Per Question";
    /// <summary>
    /// Says a season must exist before properties can be set. The text only states that order and
    /// does not enforce it.
    /// </summary>
    public const string AddSeasonFirstMessage = "You need to add season to this subject before you can set the property";
    /// <summary>
    /// Move captions in pairs: Up and Down, Top and Bottom, then Ascending and Descending for sort
    /// order.
    /// </summary>
    public const string MoveButtonText = "Move";
    public const string UpButtonText = "Up";
    public const string DownButtonText = "Down";
    public const string TopButtonText = "Top";
    public const string BottomButtonText = "Bottom";
    public const string AscendingLabel = "Ascending";
    public const string DescendingLabel = "Descending";
    public const string ExplanationLabel = "Explanation";
    /// <summary>
    /// Previous and Next are paging captions, distinct from the Left and Right captions below.
    /// </summary>
    public const string PreviousButtonText = "Previous";
    public const string NextButtonText = "Next";
    public const string DeleteOptionTitle = "Delete Option";
    /// <summary>
    /// One {0} slot, as in DeletePermanentlyMessage. Formatted with "B", it reads "You are about to
    /// delete option B. Do you want to go ahead?"
    /// </summary>
    public const string DeleteOptionMessage = "You are about to delete option {0}. Do you want to go ahead?";
    public const string DeleteQuestionTitle = "Delete Question";
    /// <summary>
    /// Same text and {0} slot as DeleteItemConfirmMessage. Editing one does not change the other.
    /// </summary>
    public const string DeleteItemMessage = "You are about to delete {0}. Do you want to proceed?";
    public const string DeleteMaterialTitle = "Delete Material";
    /// <summary>
    /// Same text as DeleteItemMessage, also needing one argument for {0}.
    /// </summary>
    public const string DeleteItemConfirmMessage = "You are about to delete {0}. Do you want to proceed?";
    /// <summary>
    /// Insert-position choices: a side (left or right) or a place (first, last or a specific
    /// number).
    /// </summary>
    public const string InsertQuestionToLabel = "Insert Question To";
    public const string LeftSideLabel = "Left Side";
    public const string RightSideLabel = "Right Side";
    public const string LeftButtonText = "Left";
    public const string RightButtonText = "Right";
    public const string FirstButtonText = "First";
    public const string LastButtonText = "Last";
    public const string SpecificNumberLabel = "Specific Number";
    public const string QuestionNumberLabel = "Question Number";
    /// <summary>
    /// The two sort captions differ in whether seasons are sorted along with subjects.
    /// </summary>
    public const string SortSubjectsButtonText = "Sort Subjects";
    public const string SortSubjectsAndSeasonsButtonText = "Sort Subjects And Seasons";
    /// <summary>
    /// Editor insert types. ImageAudioLabel uses a slash to cover two media kinds in one caption.
    /// </summary>
    public const string SymbolLabel = "Symbol";
    public const string EquationLabel = "Equation";
    public const string TableLabel = "Table";
    public const string ImageLabel = "Image";
    public const string StyleLabel = "Style";
    public const string InsertButtonText = "Insert";
    public const string ImageAudioLabel = "Image/Audio";
    public const string MatrixLabel = "Matrix";
    /// <summary>
    /// Superscript and Subscript are formatting captions, followed by clipboard and selection
    /// captions.
    /// </summary>
    public const string SuperscriptLabel = "Superscript";
    public const string SubscriptLabel = "Subscript";
    public const string PasteButtonText = "Paste";
    public const string SelectAllButtonText = "Select All";
    /// <summary>
    /// The success messages end in a full stop. ProjectBackedUpMessage writes "backedup" as one
    /// word.
    /// </summary>
    public const string ProjectSavedMessage = "Project saved successfully";
    public const string ProjectBackedUpMessage = "Project backedup successfully";
    /// <summary>
    /// The project save title, then the save and load status lines, which have no trailing dots.
    /// </summary>
    public const string SaveProjectTitle = "Save Project";
    public const string SavingProjectStatus = "Saving Project";
    public const string LoadingSavedProjectStatus = "Loading Saved Project";
    /// <summary>
    /// A lead-in label whose text ends in "To", naming what selected text is converted into.
    /// </summary>
    public const string ConvertSelectedTextToLabel = "Convert Selected Text To";
    public const string FractionLabel = "Fraction";
    public const string SnipButtonText = "Snip";
    public const string CutButtonText = "Cut";
    /// <summary>
    /// Question metadata captions: difficulty level, then the topic tools.
    /// </summary>
    public const string DifficultyLevelLabel = "Difficulty Level";
    public const string SelectButtonText = "Select";
    public const string AddTopicsButtonText = "Add Topics";
    public const string EditTopicButtonText = "Edit Topic";
    /// <summary>
    /// Topic maintenance captions. The class maintenance captions below mirror them.
    /// </summary>
    public const string CollapseSimilarTopicsButtonText = "Collapse Similar Topics";
    public const string RemoveUnassignedTopicsButtonText = "Remove Unassigned Topics";
    public const string RemoveUnassignedClassesButtonText = "Remove Unassigned Classes";
    public const string RemoveAllTopicsButtonText = "Remove All Topics";
    /// <summary>
    /// A field name for the expected short answer, separate from the response-from-candidate labels
    /// below.
    /// </summary>
    public const string CorrectShortAnswerLabel = "Correct Short Answer";
    public const string AddClassesButtonText = "Add Classes";
    public const string EditClassButtonText = "Edit Class";
    /// <summary>
    /// Same text as RemoveUnassignedClassesButtonText above. The two are independent constants.
    /// </summary>
    public const string RemoveUnassignedClassesMenuText = "Remove Unassigned Classes";
    public const string RemoveAllClassesButtonText = "Remove All Classes";
    public const string ResponseFromCandidateLabel = "Response From Candidate";
    public const string ResponseTypeLabel = "Response Type";
    public const string FileLabel = "File";
    /// <summary>
    /// Project creation and copying captions, followed by the deploy variants.
    /// </summary>
    public const string NewProjectButtonText = "New Project";
    public const string AddProjectButtonText = "Add Project";
    public const string CopyProjectButtonText = "Copy Project";
    public const string DuplicateProjectButtonText = "Duplicate Project";
    public const string DuplicateMaterialButtonText = "Duplicate Material";
    public const string ImportOldProjectButtonText = "Import Old Project";
    /// <summary>
    /// Deploy captions grow from plain Deploy to file, standard, optimized standard and custom
    /// forms.
    /// </summary>
    public const string DeployButtonText = "Deploy";
    public const string DeployFileButtonText = "Deploy File";
    public const string StandardDeployButtonText = "Standard Deploy";
    public const string OptimizedStandardDeployButtonText = "Optimized Standard Deploy";
    public const string CustomDeployButtonText = "Custom Deploy";
    public const string ExitButtonText = "Exit";
    /// <summary>
    /// Both messages report that nothing has been added yet. Only the topic one invites the user to
    /// add some.
    /// </summary>
    public const string NoTopicsAddedMessage = "You have not added any topic yet. You can go ahead to add topics.";
    public const string NoClassesAddedMessage = "You have not added any new class.";
    public const string AssignTopicButtonText = "Assign Topic";
    /// <summary>
    /// The Select prompts and Add Per Line hints come in topic and class pairs. The hints ask for
    /// one entry per line.
    /// </summary>
    public const string SelectTopicsPrompt = "Select One or More Topics";
    public const string SelectClassesPrompt = "Select One or More Classes";
    public const string AddTopicPerLineHint = "Add Topic Per Line";
    public const string AddClassPerLineHint = "Add Class Per Line";
    /// <summary>
    /// Empty-result messages for the remove-unassigned actions, one for topics and one for classes.
    /// </summary>
    public const string NoUnassignedTopicMessage = "No unassigned topic is found.";
    public const string NoUnassignedClassMessage = "No unassigned class is found.";
    /// <summary>
    /// Current and new labels for a rename, in topic and class forms.
    /// </summary>
    public const string CurrentTopicLabel = "Current Topic";
    public const string CurrentClassLabel = "Current Class";
    public const string NewTopicLabel = "New Topic";
    public const string SelectSimilarTopicsPrompt = "Select Similar Topics To Collapse";
    public const string ConvertButtonText = "Convert";
    public const string CopyTopicsToClipboardButtonText = "Copy Topics To Clipboard";
    /// <summary>
    /// Status lines for adding and copying a project, matching SavingProjectStatus in form.
    /// </summary>
    public const string AddingProjectStatus = "Adding Project";
    public const string CopyingProjectStatus = "Copying Project";
    public const string TopicLabel = "Topic";
    public const string AddTopicButtonText = "Add Topic";
    /// <summary>
    /// The Add Material captions name each material kind. The test captions split into objective
    /// and theory forms.
    /// </summary>
    public const string AddMaterialButtonText = "Add Material";
    public const string AddFileMaterialButtonText = "Add File Material";
    public const string AddRemoteFileMaterialButtonText = "Add Remote File Material";
    public const string AddTextMaterialButtonText = "Add Text Material";
    public const string AddFlashcardMaterialButtonText = "Add Flashcard Material";
    public const string AddTestQuizButtonText = "Add Test/Quiz";
    public const string AddObjectiveTestButtonText = "Add Objective Test/Quiz";
    public const string AddTheoryTestButtonText = "Add Theory Test/Quiz";
    public const string FileMaterialLabel = "File Material";
    public const string TextMaterialLabel = "Text Material";
    /// <summary>
    /// Material field names for description, role and tags.
    /// </summary>
    public const string DescriptionLabel = "Description";
    public const string VirtualTutorRoleLabel = "Virtual Tutor Role";
    public const string TagsLabel = "Tags";
    public const string SortItemsUnderThisButtonText = "Sort Items Under This";
    /// <summary>
    /// Test subject and season labels, then checklist and inspection captions.
    /// </summary>
    public const string TestSubjectLabel = "Test Subject";
    public const string TestSeasonLabel = "Test Season";
    public const string CompletionChecklistLabel = "Completion Checklist";
    public const string InspectionLabel = "Inspection";
    public const string InspectButtonText = "Inspect";
    /// <summary>
    /// Bulk-apply caption and per-question fields. ModifyAllQuestionsWarningMessage warns about the
    /// bulk scope.
    /// </summary>
    public const string ApplyToEachQuestionButtonText = "Apply To Each Question";
    public const string MarkLabel = "Mark";
    public const string PrefixLabel = "Prefix";
    public const string LevelLabel = "Level";
    public const string ModifyAllQuestionsWarningMessage = "You are about to modify all questions under the selected node.";
    /// <summary>
    /// Dictionary tool title, captions and the two empty-case messages: no missing words, and no
    /// added words.
    /// </summary>
    public const string DictionaryCheckTitle = "Dictionary Check";
    public const string AddMissingWordsButtonText = "Add Missing Words To Dictionary";
    public const string NoMissingWordsMessage = "There is no missing words in the current question.";
    public const string NoNewDictionaryWordsMessage = "You have not added any new words to the in-built dictionary.";
    public const string RemoveDictionaryWordsButtonText = "Remove Words Added To Dictionary";
    public const string RemoveButtonText = "Remove";
    /// <summary>
    /// Find captions, followed by tool and document-type labels.
    /// </summary>
    public const string FindAndReplaceButtonText = "Find and Replace";
    public const string FindButtonText = "Find";
    public const string FindSimilarQuestionsButtonText = "Find Similar Questions";
    public const string ImageOptimizerLabel = "Image Optimizer";
    public const string WordLabel = "Word";
    public const string ExcelLabel = "Excel";
    public const string SpreadsheetLabel = "Spreadsheet";
    public const string TextFileLabel = "Text File";
    /// <summary>
    /// AI tool labels, each beginning with "AI". The Apply captions between them offer single, all
    /// and custom application.
    /// </summary>
    public const string AiSolutionLabel = "AI Solution";
    public const string AiQuestionGeneratorLabel = "AI Question Generator";
    public const string ApplyButtonText = "Apply";
    public const string ApplyAllButtonText = "Apply All";
    public const string CustomApplyButtonText = "Custom Apply";
    public const string ClearAllButtonText = "Clear All";
    public const string AiTopicAssignmentLabel = "AI Topic Assignment";
    public const string AiLevelAssignmentLabel = "AI Level Assignment";
    public const string AiAnswerExplanationResolverLabel = "AI Answer-Explanation Resolver";
    public const string ReplaceFileButtonText = "Replace File";
    public const string ApplyAllTopicAndLevelButtonText = "Apply All Topic & Level";
    /// <summary>
    /// Project metadata and exam-default settings. The Enable and Default pairs cover mode, time
    /// and shuffle.
    /// </summary>
    public const string CompanyNameLabel = "Company Name";
    public const string AuthorIdLabel = "Author's ID";
    public const string DefaultExamModeLabel = "Default Exam Mode";
    public const string DefaultExamTimeLabel = "Default Exam Time";
    public const string EnableExamModeLabel = "Enable Exam Mode";
    public const string EnableExamTimeLabel = "Enable Exam Time";
    public const string EnableShuffleOptionLabel = "Enable Shuffle Option";
    public const string EnableShuffleQuestionLabel = "Enable Shuffle Question";
    public const string DefaultShuffleOptionStateLabel = "Default Shuffle Option State";
    public const string DefaultShuffleQuestionStateLabel = "Default Shuffle Question State";
    /// <summary>
    /// Labels for an example username, a season name and a syllabus.
    /// </summary>
    public const string ExampleUsernameLabel = "Example Username";
    public const string SeasonNameLabel = "Season Name";
    public const string SyllabusLabel = "Syllabus";
    public const string LicensedServerLabel = "Licensed Server";
    public const string GeneralLabel = "General";
    /// <summary>
    /// General settings for save and backup frequency and the AI batch and model.
    /// </summary>
    public const string BackupFrequencyLabel = "Backup Frequency";
    public const string AutoSaveFrequencyLabel = "Auto Save Frequency";
    public const string AiBatchSizeLabel = "AI Batch Size";
    public const string AiModelTypeLabel = "AI Model Type";
    /// <summary>
    /// License-account captions, a log-in prompt sentence and a top-up caption.
    /// </summary>
    public const string BalanceAndHistoryLabel = "Balance And History";
    public const string AccountLogInLabel = "Account Log In";
    public const string LogInButtonText = "Log In";
    public const string NoLicenseAccountMessage = "You have not logged into any license account. You need to log in or create a new account.";
    public const string CurrentAccountLabel = "Current Account";
    public const string TopUpButtonText = "Top Up";
    public const string AdditionalChecklistLabel = "Additional Checklist";
    public const string NumberOfSeasonLabel = "Number of Season";
    /// <summary>
    /// Export targets. ToPdfOption and ToQuestionPaperOption follow the "To ..." pattern of the
    /// earlier export options.
    /// </summary>
    public const string ExportToLabel = "Export To";
    public const string PdfLabel = "PDF";
    public const string ToPdfOption = "To PDF";
    public const string ToQuestionPaperOption = "To Question Paper";
    public const string WebView2MissingMessage = "WebView2 component is missing in your Windows PC";
    /// <summary>
    /// Failure messages for save and backup, parallel to the success messages above.
    /// </summary>
    public const string SaveProjectFailedMessage = "Failed to save project";
    public const string BackupProjectFailedMessage = "Failed to backup project";
    public const string NoSubjectSetMessage = "No subject is set.";
    /// <summary>
    /// Capitals stress the scope, and the text says the action cannot be reversed.
    /// RemoveAllClassesWarningMessage below follows the same form for classes and materials.
    /// </summary>
    public const string RemoveAllTopicsWarningMessage = "You are about to REMOVE ALL the topics assigned to ALL QUESTIONS under this subject. This action cannot be reversed. Are you sure you want to proceed?";
    public const string RemoveAllClassesWarningMessage = "You are about to REMOVE ALL the classes assigned to ALL MATERIALS under this subject. This action cannot be reversed. Are you sure you want to proceed?";
    /// <summary>
    /// Labels for reconstructing questions, followed by four ways of choosing them: randomly, or by
    /// topic frequency, selected topic or provided topic.
    /// </summary>
    public const string ReconstructQuestionFromThisLabel = "Reconstruct Question From This";
    public const string RandomlyLabel = "Randomly";
    public const string ByTopicFrequencyLabel = "By Topic Frequency";
    public const string BySelectedTopicLabel = "By Selected Topic";
    public const string ByProvidedTopicLabel = "By Provided Topic";
    /// <summary>
    /// Miscellaneous tool labels for challenge, statistics and question-management actions.
    /// </summary>
    public const string ChallengeLabel = "Challenge";
    public const string MoreLabel = "More";
    public const string StatisticsLabel = "Statistics";
    public const string SpreadInstructionLabel = "Spread Instruction";
    public const string DeleteQuestionsByTopicLabel = "Delete Questions By Topic";
    public const string AddQuestionsFromSiblingSeasonsLabel = "Add Questions From Sibling Seasons";
    public const string AddQuestionsFromAnotherSubjectLabel = "Add Questions From Another Subject";
    public const string TopicFrequencyLabel = "Topic Frequency";
    public const string QuestionTopicFinderLabel = "Question Topic Finder";
    public const string TutorialLabel = "Tutorial";
    public const string DeleteSubjectsLabel = "Delete Subjects";
    /// <summary>
    /// Two sample-content labels that differ only in document type.
    /// </summary>
    public const string WordDocumentContentSampleLabel = "Word Document Content Sample";
    public const string ExcelDocumentContentSampleLabel = "Excel Document Content Sample";
    /// <summary>
    /// A success sentence for copying. NoImageFoundMessage below has no full stop.
    /// </summary>
    public const string ProjectCopiedMessage = "Project has been successfully copied and saved.";
    public const string NoImageFoundMessage = "No image found";
    /// <summary>
    /// The two JSON export captions differ in whether full questions are included.
    /// </summary>
    public const string ExportAsJsonButtonText = "Export As JSON";
    public const string ExportFullQuestionsAsJsonButtonText = "Export Full Questions As JSON";
    public const string SubjectPropertiesLabel = "Subject Properties";
    /// <summary>
    /// Remote-file and flashcard captions. The single-file and folder forms are listed separately.
    /// </summary>
    public const string RemoteFileLabel = "Remote File";
    public const string CreateRemoteFileButtonText = "Create Remote File";
    public const string CreateRemoteFilesFromFolderButtonText = "Create Remote Files From Folder";
    public const string ExportDeploymentFilesButtonText = "Export Deployment Files";
    public const string CreateFlashcardWithAiButtonText = "Create Flashcard With AI";
    public const string SearchTopicButtonText = "Search Topic";
    /// <summary>
    /// The final entry in the class. New strings can go after it without affecting any other
    /// constant, since each constant is looked up by name.
    /// </summary>
    public const string ReorderByTopicAndResourceTypeButtonText = "Reorder By Topic And Resource Type";
}
}
