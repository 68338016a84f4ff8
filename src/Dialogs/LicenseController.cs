/*
 * Drives the license dialogs for buying, transferring and listing licenses, and each one sends the
 * user to login first when AppSettings.HasAllFields() is false. The buy and transfer dialogs
 * validate their inputs, hide themselves, show a status item and post the request through a new
 * ApiClient. The callback removes the status item and then either closes the dialog or shows a
 * result dialog that can reopen the hidden one. The list dialog first shows the licenses and count
 * kept in static fields from the last fetch, and LoadLicenses then refreshes both from the
 * service.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;

using NiceViews;

using App.Search;
using Adapters;
using Expressions;
using Editor;
using Localization;

namespace Dialogs {
    internal class LicenseController {
        private Form owner = null;
        /// <summary>
        /// Invoked only after a successful transfer. It may be null.
        /// </summary>
        private Action transferCallback = null;
        /// <summary>
        /// Both binding sources are built once per controller, so every dialog this controller
        /// opens shares their range rules. The buy range starts at 200 and the transfer range at
        /// 1000.
        /// </summary>
        private App.Search.BindingSource buyAmountSource = null;
        private App.Search.BindingSource transferAmountSource = null;

		private const string TokenKey = "TOKEN";

		public LicenseController (Form owner = null, Action transferCallback = null) {
            this.owner = owner;
            this.transferCallback = transferCallback;

            transferAmountSource = new App.Search.BindingSource (StringTable.mum (), false, true);
            transferAmountSource.AddRule ( new App.Controls.RangeValidator ( 1000, 10000000, StringTable.CachedText54 () ) );

            buyAmountSource = new App.Search.BindingSource (StringTable.mum (), false, true);
            buyAmountSource.AddRule ( new App.Controls.RangeValidator ( 200, 100000, StringTable.CachedText54 () ) );
        }

        public void ShowBuyDialog () {
            string licenseName = StringTable.mun ();
            if ( !AppSettings.HasAllFields () ) {
                Editor.MainMenu.GetInstance ().ShowLogin ();
                return;
            }
            ModalDialog dialog = ControlFactory.CreateModal ( ModalSize.SMALL, ModalSize.MEDIUM );
            dialog.SetTitle ( licenseName );

            // This field's value feeds both the live preview below and the quantity sent on
            // submit.
            TextInput quantityInput = dialog.AddTextField ( StringTable.muo (), 1f, StringTable.CachedText54 (), false, StringTable.mup (), buyAmountSource) as TextInput;
            dialog.AddLabel ( StringTable.muq (), false, ContentAlignment.TopLeft, 0f, 1f, false, StringTable.CachedText54 () );

            TextLabel quantityLabel = ControlFactory.CreateCaptionBox ( StringTable.mur (), 100, 40, 40 );
            dialog.AddControl ( quantityLabel, 1f, false, StringTable.CachedText54 () );

            // Pricing is read once when the dialog opens, so a LicensePricing constructed later
            // does not reach this dialog.
            var pricing = LicensePricing.Current ();
            quantityInput.GetTextBox ().TextChanged += ( sender, args ) => {
                // The preview is cleared first, so invalid or non-integer input leaves it blank
                // instead of showing a stale count.
                quantityLabel.SetText ( StringTable.CachedText54 () );
                if ( !quantityInput.IsValid () ) {
                    return;
                }
                int amount;
                if ( int.TryParse ( quantityInput.GetValue (), out amount ) ) {
                    // The integer amount is divided by the double unit price and rounded by
                    // Convert.ToInt32. An amount of 250 at a unit price of 100 gives 2.5, shown as
                    // 2; an amount of 350 gives 3.5, shown as 4.
                    int quantity = Convert.ToInt32 ( amount / pricing.GetUnitPrice ( StringTable.ohc () ) );
                    quantityLabel.SetText ( quantity.ToString ( StringTable.mul () ) + StringTable.ohd () );
                }
            };
            dialog.SetResizable ( false );
            dialog.SetCancelText ( StringTable.CachedText207 () );
            dialog.AddButton ( StringTable.mrk (), null, ( sender, args ) => {
                // ValidateInputs gates submission. When it returns false the dialog stays open and nothing is
                // sent.
                if ( !dialog.ValidateInputs () ) {
                    return;
                }
                // The dialog is hidden, not closed, so ShowResult can reopen the same dialog after
                // a failure.
                dialog.Hide ();
                // The returned item name is kept so the reply can remove this status entry,
                // whatever the outcome.
                string itemName = StatusPanel.GetInstance ().AddItem ( licenseName, ContentEditor.Properties.Resources.buy, Lib.ItemAlignment.Center, null );
                var request = dialog.GetValues ();
                // The value sent here is the double quotient turned into text. It is not rounded
                // like the preview, so 250 at 100 sends "2.5". ConvertFields then rounds it to an
                // int as the preview does.
                request[StringTable.mtv ()] = ( Convert.ToInt32 ( quantityInput.GetValue () ) / pricing.GetUnitPrice ( StringTable.ohc () ) ).ToString ();
                // The product key sent is the same one the preview prices against.
                request[StringTable.mtu ()] = StringTable.ohc ();
                ApiClient client = new ApiClient ();
                client.SendBuyRequest ( request, ( response ) => {
                    StatusPanel.GetInstance ().RemoveItem ( itemName );
                    if ( response.IsSuccess () ) {
                        dialog.CloseDialog ();

                        // The payment data under the mnv key is read as a string dictionary, which
                        // ShowPaymentLink uses for its link.
                        var paymentInfo = response.GetValue<Dictionary<string, string>> ( StringTable.mnv () );
                        ShowPaymentLink ( response.GetMessage (), paymentInfo );
                    } else {
                        // Unreachable failures come from HandleFailure or a null reply. Only in
                        // that case is help text appended and the result shown in mode 0.
                        if ( response.IsReachable () ) {
                            ShowResult ( licenseName, response.GetMessage (), dialog );
                        } else {
                            ShowResult ( licenseName, response.GetMessage () + StringTable.mpl () + AppEnvironment.ReplaceNotation ( StringTable.ohe () ), dialog, 0 );
                        }
                    }
                } );
            }, StringTable.CachedText54 (), StringTable.CachedText54 () );

            dialog.ShowDialog ( owner );
        }

        public void ShowTransferDialog () {
            string licenseName = StringTable.mus ();
            if ( !AppSettings.HasAllFields () ) {
                Editor.MainMenu.GetInstance ().ShowLogin ();
                return;
            }
            ModalDialog dialog = ControlFactory.CreateModal ( ModalSize.SMALL, ModalSize.MEDIUM );
            dialog.SetTitle ( licenseName );


            dialog.AddTextField ( StringTable.mut (), 1f, StringTable.CachedText54 (), false, StringTable.mtv (), transferAmountSource);
            dialog.AddTextField ( StringTable.muu (), 1f, StringTable.CachedText54 (), false, StringTable.mtj (), App.Search.BindingSource.ForEmail ( StringTable.muv (), false ) );

            dialog.SetResizable ( false );
            dialog.SetCancelText ( StringTable.CachedText207 () );
            dialog.AddButton ( StringTable.mrk (), null, ( sender, args ) => {
                if ( !dialog.ValidateInputs () ) {
                    return;
                }
                dialog.Hide ();
                string itemName = StatusPanel.GetInstance ().AddItem ( licenseName, ContentEditor.Properties.Resources.transfer, Lib.ItemAlignment.Center, null );

                var request = dialog.GetValues ();
                // The amount field here is also keyed by mtv, so ConvertFields turns it into an
                // int before sending.
                request[StringTable.mtu ()] = StringTable.ohc ();
                ApiClient client = new ApiClient ();
                client.SendTransferRequest ( request, ( response ) => {
                    StatusPanel.GetInstance ().RemoveItem ( itemName );
                    if ( response.IsSuccess () ) {
                        dialog.CloseDialog ();
                        // transferCallback runs before the notification, and only on success.
                        transferCallback?.Invoke ();
                        NotificationHelper.ShowNotification ( licenseName, response.GetMessage (), null );
                    } else {
                        // Failures are shown in mode 1 whether or not the service was reached,
                        // unlike in the buy flow.
                        ShowResult ( licenseName, response.GetMessage (), dialog, 1 );
                    }
                } );
            }, StringTable.CachedText54 (), StringTable.CachedText54 () );

            dialog.ShowDialog ( owner );
        }

        private void ShowPaymentLink (string message, Dictionary<string, string> paymentInfo ) {
            // The URL comes from the buy reply's payment data under the lyb key.
            string url = paymentInfo[StringTable.lyb ()];

            ModalDialog dialog = ControlFactory.CreateModal ( ModalSize.SMALL, ModalSize.SMALL );
            dialog.AddLabel ( message, false, ContentAlignment.MiddleCenter, 1f, 1f, false, StringTable.CachedText54 () );
            dialog.AddButton ( StringTable.mrk (), null, ( sender, args ) => {
                dialog.CloseDialog ();
                Uri link;
                // The link is opened only if it parses as an absolute http or https URI. Otherwise
                // the button just closes the dialog.
                if ( Uri.TryCreate ( url, UriKind.Absolute, out link ) && ( link.Scheme == Uri.UriSchemeHttps || link.Scheme == Uri.UriSchemeHttp ) ) {
                    Process.Start ( url );
                }
            }, StringTable.CachedText54 (), StringTable.CachedText54 () );
            dialog.ShowDialog ( owner );
        }

        /// <summary>
        /// mode goes to AddLabel both as a flag (mode == 0) and as a number.
        /// </summary>
        private void ShowResult (string title, string message, ModalDialog previousDialog, int mode = 1) {
            ModalDialog resultDialog = ControlFactory.CreateModal ( ModalSize.SMALL, ModalSize.MEDIUM );
            resultDialog.AddLabel ( message, mode == 0, ContentAlignment.MiddleCenter, mode, 1f, false, StringTable.CachedText54 () );
            resultDialog.SetTitle ( title);
            resultDialog.SetCancelText ( StringTable.ltr () );
            resultDialog.SetClosable ( false );
            resultDialog.SetResizable ( false );
            // Only this button's handler reopens previousDialog, which the caller had hidden, so
            // the user can correct the input and send again.
            resultDialog.AddButton ( StringTable.mtt (), null, ( sender, args) => {
                resultDialog.CloseDialog ();
                previousDialog.ShowDialog ( owner );
            }, StringTable.CachedText54 (), StringTable.CachedText54 () );
            resultDialog.ShowDialog ( owner );
        }

        public void ShowLicenseList () {
            string title = StringTable.muw ();
            if ( !AppSettings.HasAllFields () ) {
                Editor.MainMenu.GetInstance ().ShowLogin ();
                return;
            }

            ModalDialog dialog = ControlFactory.CreateModal ( ModalSize.LARGE, ModalSize.LARGE );
            dialog.SetTitle ( title );

            TextLabel countLabel = ControlFactory.CreateCaptionBox ( StringTable.mux (), 100, 40, 40 );
            // The label shows the count from the last successful fetch, or 0 before any fetch,
            // until LoadLicenses replaces it.
            countLabel.SetText ( licenseCount.ToString ( StringTable.mul () ) );
            dialog.AddControl ( countLabel, 0.5f, false, StringTable.CachedText54 () );

            var itemPanel = new ItemListPanel ();
            var flowPanel = new FlowPanel { Width = 100, Height = 500 };
            flowPanel.SetDirection ( FlowDirection.LeftToRight );
            flowPanel.SetPageSize ( 20 );
            flowPanel.SetSource ( itemPanel );
            dialog.AddControl ( flowPanel, 1f, false, StringTable.CachedText54 () );
            // SetItems copies the list, so the panel shows the cached licenses until the fetch
            // finishes.
            itemPanel.SetItems ( licenses );

            // The fetch starts before the dialog is shown, so the cached data appears first and is
            // updated in place when the reply arrives.
            LoadLicenses ( title, countLabel, itemPanel );

            dialog.SetResizable ( false );
            dialog.SetCancelText ( StringTable.ltr () );

            dialog.ShowDialog ( owner );
        }

        /// <summary>
        /// Each attempt adds and removes its own status item. On failure, the callback of the
        /// message dialog starts the fetch again with the same label and panel.
        /// </summary>
        private void LoadLicenses (string licenseName, TextLabel countLabel, ItemListPanel itemPanel ) {
            string itemName = StatusPanel.GetInstance ().AddItem ( licenseName, ContentEditor.Properties.Resources.buy, Lib.ItemAlignment.Center, null );
            ApiClient client = new ApiClient ();
            client.FetchLicenses ( ( response ) => {
                StatusPanel.GetInstance ().RemoveItem ( itemName );
                if ( !response.IsSuccess () ) {
                    ControlFactory.ShowMessageDialog ( response.GetMessage (), StringTable.ogz (), StringTable.mtt (), ( messageDialog ) => {
                        LoadLicenses ( licenseName, countLabel, itemPanel );
                    } );
                } else {
                    var data = response.GetValue<Dictionary<string, object>> ( StringTable.mnv () );
                    var entries = JsonHelper.GetList<Dictionary<string, object>> ( data, StringTable.oha () );
                    // The static list is cleared and rebuilt with one Transaction per entry, so it
                    // mirrors the last successful fetch.
                    licenses.Clear ();
                    foreach ( Dictionary<string, object> entry in entries ) {
                        var transaction = new Transaction ( entry );
                        licenses.Add ( transaction );
                    }

                    var summary = JsonHelper.GetByPath<Dictionary<string, object>> ( data, StringTable.ohb () );
                    // The count changes only if the summary holds the ohc key; otherwise the
                    // previous count stays.
                    if ( summary.ContainsKey ( StringTable.ohc () ) ) {
                        licenseCount = Convert.ToInt32 ( summary[StringTable.ohc ()] );
                    }
                    countLabel.SetText ( licenseCount.ToString ( StringTable.mul () ) );
                    itemPanel.SetItems ( licenses );
                }
            } );
        }

        /// <summary>
        /// These fields are static, so the last fetched licenses and count outlive the dialog and
        /// every controller shares them.
        /// </summary>
        public static List<Transaction> licenses = new List<Transaction> ();

        public static int licenseCount = 0;
    }
}
