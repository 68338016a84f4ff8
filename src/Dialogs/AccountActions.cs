namespace Dialogs {
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;
    using App.Search;
    using Adapters;
    using ContentEditor.Properties;
    using Editor;
    using Lib;
    using Localization;
    using NiceViews;
    using BindingSource = App.Search.BindingSource;

    /// <summary>
    /// Drives the account dialogs as a chain of modal windows. Each step closes or hides its own
    /// dialog before the next one opens, and every success path ends by calling onCompleted when it
    /// is set.
    /// </summary>
    internal class AccountActions {
        private Form owner;
        private Action onCompleted;

        /// Saves the main_form control as a "friendly" control since later we need it as an anchor
        /// for modal windows. Save a action for later to handle the completed sign in/sign up event
        public AccountActions(Form owner = null, Action onCompleted = null) {
            this.owner = owner;
            this.onCompleted = onCompleted;
        }

        /// Show the user account summary if the account is logged in; if the account is
        /// not logged in then show the login/signup modal window
        public void ShowProfile() {
            // Any missing stored field sends the user to the sign-in/sign-up menu rather than to a
            // half-empty profile.
            if (!AppSettings.HasAllFields()) {
                ShowAccountMenu();
                return;
            }

            ModalDialog dialog = ControlFactory.CreateModal(ModalSize.SMALL, ModalSize.MEDIUM);
            dialog.SetResizable(false);
            // Both fields are read-only, so this dialog only displays the stored values and never
            // writes settings back.
            dialog.AddTextField(StringTable.NameLabel(), 1f, AppSettings.country, false, StringTable.CachedText54())
                .GetTextBox()
                .ReadOnly = true;
            dialog.AddTextField(StringTable.EmailLabel(), 1f, AppSettings.currency, false, StringTable.CachedText54())
                .GetTextBox()
                .ReadOnly = true;
            dialog.SetTitle(StringTable.ProfileTitle());
            dialog.SetCancelText(StringTable.CloseText());
            dialog.ShowDialog(this.owner);
        }

        /// Show a modal window to handle the logging of a user; users can login or create their accounts
        /// using this interface
        public void ShowAccountMenu() {
            var dialog = ControlFactory.CreateModal(ModalSize.SMALL, ModalSize.MEDIUM);
            dialog.SetResizable(false);
            dialog.AddLabel(StringTable.AccountMenuText(), false, ContentAlignment.MiddleCenter, 1f, 1f, false, StringTable.CachedText54());
            dialog.SetCancelText(StringTable.CachedText207());
            // The menu is closed before the next form opens, so only one account dialog is showing
            // at a time.
            dialog.AddButton(StringTable.CreateAccountText(), null, delegate {
                dialog.CloseDialog();
                this.ShowCreditForm();
            });
            dialog.AddButton(StringTable.SignInText(), null, delegate {
                dialog.CloseDialog();
                this.ShowLinkForm();
            }, System.Drawing.ColorTranslator.ToHtml(ThemeColors.SelectionColor));
            dialog.ShowDialog(this.owner);
        }

        /// Show the user sign up modal window
        public void ShowCreditForm() {
            var dialog = ControlFactory.CreateModal(ModalSize.SMALL, ModalSize.MEDIUM);
            dialog.AddTextField(StringTable.NameLabel(), 1f, StringTable.CachedText54(), false, StringTable.NameKey(), BindingSource.ForName(StringTable.NameLabel()));
            dialog.AddTextField(StringTable.EmailLabel(), 1f, StringTable.CachedText54(), false, StringTable.EmailKey(), BindingSource.ForEmail(StringTable.EmailLabel()));
            dialog.AddPasswordField(StringTable.PasswordLabel(), 1f, StringTable.CachedText54(), false, StringTable.PasswordKey(), BindingSource.ForPassword());
            dialog.SetResizable(false);
            dialog.SetTitle(StringTable.CreateAccountTitle());
            dialog.SetCancelText(StringTable.CachedText207());
            dialog.AddButton(StringTable.CreateAccountText(), null, delegate {
                if (!dialog.ValidateInputs()) {
                    return;
                }

                // The dialog is hidden rather than closed while the request runs, so it can be
                // shown again with the user's input intact if the request fails.
                dialog.Hide();
                var status = StatusPanel.GetInstance()
                    .AddItem(StringTable.CreateAccountTitle(), Resources.creating, ItemAlignment.Center);
                // These values are passed on to the verification step, which sends them again
                // together with the code.
                var values = dialog.GetValues();
                new ApiClient().SendPayload(values, delegate (ApiResponse response) {
                    // The status item is removed before the result is handled, so it goes away on
                    // both success and failure.
                    StatusPanel.GetInstance().RemoveItem(status);
                    if (response.IsSuccess()) {
                        dialog.CloseDialog();
                        this.ShowDebitForm(values, response.GetMessage());
                        return;
                    }

                    // On failure the hidden sign-up dialog is handed to the retry message, which
                    // reopens it.
                    this.ShowRetryMessage(StringTable.CreateAccountTitle(), response.GetMessage(), dialog);
                });
            });
            dialog.ShowDialog(this.owner);
        }

        /// Show the user sign up conclusion modal window
        public void ShowDebitForm(Dictionary<string, string> values, string message = "") {
            // A null or empty server message falls back to the standard verification text.
            if (string.IsNullOrEmpty(message)) {
                message = StringTable.VerificationMessage();
            }

            var dialog = ControlFactory.CreateModal(ModalSize.SMALL, ModalSize.MEDIUM);
            dialog.AddLabel(message, true, ContentAlignment.MiddleLeft, 0f, 1f, true, StringTable.CachedText54());
            var codeSource = new BindingSource(StringTable.CodeLabel(), false, true);
            // The code must be between 4 and 20 characters long, and ValidateInputs enforces this
            // before any request is sent.
            codeSource.AddRule(new App.Controls.LengthValidator(4, 20, StringTable.CachedText54()));
            dialog.AddTextField(StringTable.CodeLabel(), 1f, StringTable.CachedText54(), true, StringTable.CodeKey(), codeSource);
            dialog.SetTitle(StringTable.VerifyAccountTitle());
            dialog.SetCancelText(StringTable.CloseText());
            // The dialog cannot be closed from its frame, so the user leaves it only through the
            // button or cancel.
            dialog.SetClosable(false);
            dialog.SetResizable(false);
            dialog.AddButton(StringTable.SubmitText(), null, delegate {
                if (!dialog.ValidateInputs()) {
                    return;
                }

                dialog.Hide();
                var status = StatusPanel.GetInstance()
                    .AddItem(StringTable.VerifyAccountTitle(), Resources.validate, ItemAlignment.Center);
                var input = dialog.GetValues();
                // This writes the code into the caller's dictionary, so the same map is sent, and
                // later saved, with the code included.
                values[StringTable.CodeKey()] = input[StringTable.CodeKey()];
                new ApiClient().SendPayload(values, delegate (ApiResponse response) {
                    StatusPanel.GetInstance().RemoveItem(status);
                    if (response.IsSuccess()) {
                        dialog.CloseDialog();
                        NotificationHelper.ShowNotification(StringTable.VerifyAccountTitle(), response.GetMessage());
                        var accountData = response.GetValue<Dictionary<string, string>>(StringTable.AccountDataKey());
                        // The submitted values are applied first and the server's account data
                        // second. Where a key appears in both, the server value wins, and the
                        // result is then written out.
                        AppSettings.ApplyOverrides(values);
                        AppSettings.ApplyOverrides(accountData);
                        AppSettings.WriteDefaults();
                        // The delegate is copied to a local before the null check, so the callback
                        // is read only once.
                        Action completed = this.onCompleted;
                        if (completed == null) {
                            return;
                        }

                        completed();
                        return;
                    }

                    this.ShowRetryMessage(StringTable.VerifyAccountTitle(), response.GetMessage(), dialog);
                });
            });
            dialog.ShowDialog(this.owner);
        }

        /// <summary>
        /// Resets rateValue and then notifies the caller. Nothing is written to disk here.
        /// </summary>
        public void ClearAndNotify() {
            AppSettings.rateValue = StringTable.CachedText54();
            var completed = this.onCompleted;
            if (completed == null) {
                return;
            }

            completed();
        }

        /// Show the user sign in modal window
        public void ShowLinkForm() {
            var dialog = ControlFactory.CreateModal(ModalSize.SMALL, ModalSize.MEDIUM);
            // The email field starts filled with the stored AppSettings.currency value.
            dialog.AddTextField(StringTable.EmailLabel(), 1f, AppSettings.currency, false, StringTable.EmailKey(), BindingSource.ForEmail(StringTable.EmailLabel()));
            dialog.AddPasswordField(StringTable.PasswordLabel(), 1f, StringTable.CachedText54(), false, StringTable.PasswordKey(), BindingSource.ForPassword());
            dialog.SetResizable(false);
            dialog.SetTitle(StringTable.SignInTitle());
            dialog.SetCancelText(StringTable.CachedText207());
            dialog.AddButton(StringTable.SubmitText(), null, delegate {
                if (!dialog.ValidateInputs()) {
                    return;
                }

                dialog.Hide();
                var status = StatusPanel.GetInstance()
                    .AddItem(StringTable.SignInTitle(), Resources.link, ItemAlignment.Center);
                var values = dialog.GetValues();
                new ApiClient().SendLicenseRequest(values, delegate (ApiResponse response) {
                    StatusPanel.GetInstance().RemoveItem(status);
                    if (response.IsSuccess()) {
                        dialog.CloseDialog();
                        NotificationHelper.ShowNotification(StringTable.SignedInText(), response.GetMessage());
                        // The order is the reverse of sign-up. The form values are applied after
                        // the server data, so the typed email and password take precedence for any
                        // shared key.
                        AppSettings.ApplyOverrides(response.GetValue<Dictionary<string, string>>(StringTable.AccountDataKey()));
                        AppSettings.ApplyOverrides(values);
                        AppSettings.WriteDefaults();
                        var completed = this.onCompleted;
                        if (completed == null) {
                            return;
                        }

                        completed();
                        return;
                    }

                    this.ShowRetryMessage(StringTable.SignInTitle(), response.GetMessage(), dialog);
                });
            });
            dialog.ShowDialog(this.owner);
        }

        /// Show the password reset modal window
        /// @param {string} email - the email to insert initialy into the interface
        public void ShowPasswordForm(string email = "") {
            // The size arguments are swapped compared with the other dialogs.
            var dialog = ControlFactory.CreateModal(ModalSize.MEDIUM, ModalSize.SMALL);
            dialog.AddTextField(StringTable.EmailLabel(), 1f, email, false, StringTable.EmailKey(), BindingSource.ForEmail(StringTable.EmailLabel()));
            dialog.SetResizable(false);
            dialog.SetTitle(StringTable.ResetPasswordTitle());
            dialog.SetCancelText(StringTable.CachedText207());
            dialog.AddButton(StringTable.SubmitText(), null, delegate {
                if (!dialog.ValidateInputs()) {
                    return;
                }

                dialog.Hide();
                var status = StatusPanel.GetInstance()
                    .AddItem(StringTable.ResetPasswordTitle(), Resources.password_reset, ItemAlignment.Center);
                var values = dialog.GetValues();
                new ApiClient().SendAccountRequest(values, delegate (ApiResponse response) {
                    StatusPanel.GetInstance().RemoveItem(status);
                    if (response.IsSuccess()) {
                        dialog.CloseDialog();
                        this.ShowPasswordFormWithValues(values, response.GetMessage());
                        return;
                    }

                    this.ShowRetryMessage(StringTable.ResetPasswordTitle(), response.GetMessage(), dialog);
                });
            });

            dialog.ShowDialog(this.owner);
        }

        /// Show the password reset conclusion modal window
        public void ShowPasswordFormWithValues(Dictionary<string, string> values, string message = "") {
            if (string.IsNullOrEmpty(message)) {
                message = StringTable.VerificationMessage();
            }

            var dialog = ControlFactory.CreateModal(ModalSize.SMALL, ModalSize.MEDIUM);
            dialog.AddLabel(message, true, ContentAlignment.MiddleLeft, 0f, 1f, true, StringTable.CachedText54());
            var codeSource = new BindingSource(StringTable.CodeLabel(), false, true);
            codeSource.AddRule(new App.Controls.LengthValidator(4, 20, StringTable.CachedText54()));
            dialog.AddTextField(StringTable.CodeLabel(), 1f, StringTable.CachedText54(), true, StringTable.CodeKey(), codeSource);
            dialog.AddPasswordField(StringTable.PasswordLabel(), 1f, StringTable.CachedText54(), false, StringTable.PasswordKey(), BindingSource.ForPassword());
            dialog.SetTitle(StringTable.NewPasswordTitle());
            dialog.SetCancelText(StringTable.CloseText());
            dialog.SetClosable(false);
            dialog.SetResizable(false);
            dialog.AddButton(StringTable.SubmitText(), null, delegate {
                if (!dialog.ValidateInputs()) {
                    return;
                }

                dialog.Hide();
                var status = StatusPanel.GetInstance()
                    .AddItem(StringTable.NewPasswordTitle(), Resources.validate, ItemAlignment.Center);
                var input = dialog.GetValues();
                // The email is taken from the earlier step and overrides any email key in the
                // input. This relies on values containing the email key; if it is missing, the
                // dictionary lookup throws.
                input[StringTable.EmailKey()] = values[StringTable.EmailKey()];
                new ApiClient().SendAccountRequest(input, delegate (ApiResponse response) {
                    StatusPanel.GetInstance().RemoveItem(status);
                    if (response.IsSuccess()) {
                        dialog.CloseDialog();
                        // Only the first step's values are applied here, and WriteDefaults is not
                        // called, so this change is not persisted in this method.
                        AppSettings.ApplyOverrides(values);
                        NotificationHelper.ShowNotification(StringTable.NewPasswordTitle(), response.GetMessage());
                        Action completed = this.onCompleted;
                        if (completed == null) {
                            return;
                        }

                        completed();
                        return;
                    }

                    this.ShowRetryMessage(StringTable.NewPasswordTitle(), response.GetMessage(), dialog);
                });
            });
            dialog.ShowDialog(this.owner);
        }

        /// <summary>
        /// Shows a server error with a retry button. Retry reopens the dialog that was passed in,
        /// with its fields as the user left them.
        /// </summary>
        private void ShowRetryMessage(string title, string message, ModalDialog returnTo) {
            var dialog = ControlFactory.CreateModal(ModalSize.SMALL, ModalSize.MEDIUM);
            dialog.AddLabel(message, false, ContentAlignment.MiddleCenter, 1f, 1f, false, StringTable.CachedText54());
            dialog.SetTitle(title);
            dialog.SetCancelText(StringTable.CloseText());
            dialog.SetClosable(false);
            dialog.SetResizable(false);
            dialog.AddButton(StringTable.RetryText(), null, delegate {
                dialog.CloseDialog();
                // returnTo was only hidden earlier, so showing it again keeps the values the user
                // entered.
                returnTo.ShowDialog(this.owner);
            });
            dialog.ShowDialog(this.owner);
        }
    }
}
