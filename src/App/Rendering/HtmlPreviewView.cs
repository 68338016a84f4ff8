/*
 * Renders the ezv() item as HTML in a WebView2 and shows its fbq() value in the status label.
 * Refreshes use the same guard as the word count view: a refresh that arrives during navigation
 * sets pendingRefresh, and one more refresh runs after the current one completes. The first time a
 * deck path is seen, that path is mapped as a virtual host onto the deck's fdb() folder, and
 * Labels.nfg() is mapped onto ResourceFolders.iap, so the page can load files from those folders.
 */
using a;
using b;
using c;
using d;
using App.Shapes;
using g;
using App.Quiz;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.WinForms;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace App.Rendering
{
    internal class HtmlPreviewView : ViewBase
    {
        public HtmlPreviewView(IAppContext editor)
        {
            addedHosts = new List<string>();
            context = editor;
            filter = AppSettings.fli().fkz();
            InitializeView();
        }

        void InitializeView()
        {
            this.webView = UiFactory.jpw(this.OnWebViewReady);
            this.gtf(this.webView);
            this.gth();
            this.gtc(this.OnClosed);
        }

        #region Group: Common Functions

        void RegisterHandlers()
        {
            context.__n52971bcba71a75792dbd36ac(this.gtc, Labels.nff());
            context.__n21c067dc6baf8054608a6d16(this.gtc, Labels.nff());
            context.__n52971bcba71a75792dbd36ac(Labels.nff(), this);
        }

        #endregion

        #region Group: Public Functions

        /// <summary>
        /// Refreshes the existing view registered under Labels.nff(), or builds a new one that
        /// registers itself once the WebView2 is ready.
        /// </summary>
        public static void OpenOrCreate(IAppContext editor)
        {
            if (editor.__n52971bcba71a75792dbd36ac(Labels.nff()))
                (editor.__n21c067dc6baf8054608a6d16(Labels.nff()) as HtmlPreviewView).gtc();
            else
                new HtmlPreviewView(editor);
        }

        #endregion

        #region Group: Event Handlers

        /// <summary>
        /// On failure it shows a message and skips registration. On success it registers and
        /// refreshes.
        /// </summary>
        private void OnWebViewReady(WebView2 txtPreview, bool is_ready)
        {
            if (!is_ready)
            {
                UiFactory.jpw(Labels.nda(), Labels.kgv(), Labels.kch(), null);
                return;
            }
            this.RegisterHandlers();
            this.gtc();
        }

        private void OnClosed()
        {
            DisposeView();
        }

        #endregion

        #region Group: Methods

        void DisposeView()
        {
            this.webView.Dispose();
            this.statusLabel.Dispose();
        }

        public override void __n52971bcba71a75792dbd36ac()
        {
            #region Must Initial
            if (this.isNavigating)
            {
                this.pendingRefresh = true;
                return;
            }
            this.isNavigating = true;
            #endregion
            var a_ExamEditor = this.context.__n5b09f1760f9afd982528ff0e().ezv();
            PageDeck deck = a_ExamEditor.fau();
            String physical_html_path = deck.fcv();
            // addedHosts stops each deck path from being mapped more than once. The Labels.nfg()
            // mapping is set again for every new path.
            if (!this.addedHosts.Contains(physical_html_path))
            {
                this.addedHosts.Add(physical_html_path);
                this.webView.CoreWebView2.SetVirtualHostNameToFolderMapping(physical_html_path, deck.fdb(), CoreWebView2HostResourceAccessKind.Allow);
                this.webView.CoreWebView2.SetVirtualHostNameToFolderMapping(Labels.nfg(), ResourceFolders.iap, CoreWebView2HostResourceAccessKind.Allow);
            }
            AsyncRunner.ckz(() => {
                return TextUtil.gkx(a_ExamEditor, this.filter.fkr, true);
            }, (html) => {
                // isNavigating is cleared before pendingRefresh is checked, so the follow-up
                // refresh gets past the guard.
                this.webView.CoreWebView2.NavigateToString(html);
                this.statusLabel.Text = Labels.ngj() + a_ExamEditor.fbq();
                this.isNavigating = false;
                if (this.pendingRefresh)
                {
                    this.pendingRefresh = false;
                    this.gtc();
                }
            });
        }

        #endregion

        #region Group: Fields

        readonly IAppContext context;
        WebView2 webView;
        /// <summary>
        /// Deck paths that already have a virtual host mapping on this WebView2.
        /// </summary>
        readonly List<string> addedHosts;
        private AppSettings filter;
        bool isNavigating;
        bool pendingRefresh;

        #endregion
    }
}
