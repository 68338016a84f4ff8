/*
 * Sends requests to a remote service and turns its replies into ApiResponse objects that it passes
 * to callbacks. Each public Send or Fetch method builds a payload dictionary and hands it to
 * PostSignedRequest. PostSignedRequest adds shared settings, serializes the payload to JSON,
 * encrypts it with a key derived from the instance's session code, and posts it with a header
 * carrying that code. The reply goes either to HandleResponse, which decrypts it with the same key
 * and wraps the result, or to HandleFailure, which yields an unreachable response. The key depends
 * only on the session code set in the constructor, so only the instance that sent a request can
 * decrypt its reply.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Security.Cryptography;

using Lib;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using App.Search;
using Editor;
using Localization;

namespace Dialogs {
    internal class ApiClient {
		public const string BaseUrl = "https://api.service.example/edueditor/";
        public const string SyncEndpoint = "sync";
		public const string ChatCompletionEndpoint = "chat_completion";
		public const string CreateAccountEndpoint = "create_account";
		public const string AccountLoginEndpoint = "account_login";
		public const string ChangePasswordEndpoint = "change_password";
        public const string BuyLicenseEndpoint = "buy_license";
        public const string TransferLicenseEndpoint = "transfer_license";
        public const string FetchLicenseEndpoint = "fetch_license";

        /// <summary>
        /// The constructor replaces this with Common.GetRandomCode(32). Both the request header and
        /// the encryption key come from it, so each instance has its own key.
        /// </summary>
        private string sessionCode = StringTable.CachedText54 ();

        // The service address from App.config's appSettings, when given (the stand-in on this machine).
        internal static string ServiceAddress = ConfigurationManager.AppSettings["ServiceAddress"];

		public ApiClient () {
            sessionCode = Common.GetRandomCode ( 32 );
        }

        public void SendEmptyRequest ( Action<ApiResponse> callback ) {
            var payload = new Dictionary<string, object> ();

            // An empty payload still gets the three shared fields that PostSignedRequest adds.
            PostSignedRequest (StringTable.muy(), payload, callback );
        }

        public void SendUsageReport (List<Dictionary<string, string>> entries, float amount, Action<ApiResponse> callback) {
            // The report gets a fresh GUID on each call, so sending the same entries twice carries
            // two different ids.
            var reportId = System.Guid.NewGuid ().ToString (StringTable.muz());
            var content = new Dictionary<string, object> ();
            content[StringTable.CachedText304()] = entries;
            var payload = new Dictionary<string, object> ();
            payload[StringTable.mva()] = content;
            payload[StringTable.CachedText306()] = amount;
            payload[StringTable.mvb()] = StringTable.mvc();
            // The value sent depends only on whether AppSettings.precision is exactly 1. Any other
            // value, including 0, picks the mvd text.
            payload[StringTable.CachedText294()] = AppSettings.precision == 1 ? StringTable.mve() : StringTable.mvd();
            payload[StringTable.mvf()] = reportId;
            // This goes through the object overload of SendPayload, so the report fields sit at
            // the top level of the payload instead of being nested under one key.
            SendPayload ( payload, callback );
        }

        public void SendPayload (Dictionary<string, object> payload, Action<ApiResponse> callback ) {
            PostSignedRequest ( StringTable.mvg(), payload, callback );
        }

        /// <summary>
        /// Unlike the overload above, this one nests the string fields under a single key instead
        /// of merging them into the top level.
        /// </summary>
        public void SendPayload ( Dictionary<string, string> fields, Action<ApiResponse> callback) {
            var payload = new Dictionary<string, object>();
            payload[StringTable.mnv()] = fields;
			PostSignedRequest (StringTable.mvh(), payload, callback);
        }

        public void SendLicenseRequest ( Dictionary<string, string> fields, Action<ApiResponse> callback ) {
            // Quantity fields become ints; text such as "2.5" is rounded as the buy dialog's
            // preview rounds it.
            var payload = ConvertFields ( fields );
            PostSignedRequest ( StringTable.mvi(), payload, callback );
        }

        public void SendAccountRequest (Dictionary<string, string> fields, Action<ApiResponse> callback) {
            var payload = ConvertFields ( fields );
            PostSignedRequest ( StringTable.mvj(), payload, callback);
        }

        public void SendBuyRequest ( Dictionary<string, string> fields, Action<ApiResponse> callback ) {
            var payload = ConvertFields ( fields );
            PostSignedRequest ( StringTable.mvk(), payload, callback );
        }

        public void SendTransferRequest (Dictionary<string, string> fields, Action<ApiResponse> callback) {
            var payload = ConvertFields ( fields );
            PostSignedRequest ( StringTable.mvl(), payload, callback);
        }

        public void FetchLicenses (Action<ApiResponse> callback) {
            var payload = new Dictionary<string, object> ();
            PostSignedRequest ( StringTable.mvm(), payload, callback );
        }

        /// <summary>
        /// Every field is copied unchanged except the one under StringTable.mtv(). That field is
        /// parsed as a double and passed to Convert.ToInt32, which rounds halves to the nearest
        /// even number, so "2.5" becomes 2 and "3.5" becomes 4. Text that is not a number throws
        /// FormatException out of the calling Send method before any request is made.
        /// </summary>
        private Dictionary<string, object> ConvertFields ( Dictionary<string, string> fields ) {
            var result = new Dictionary<string, object> ();
            foreach ( string key in fields.Keys ) {
                if ( key == StringTable.mtv () ) {
                    result[key] = Convert.ToInt32 ( Convert.ToDouble ( fields[key] ) );
                } else {
                    result[key] = fields[key];
                }                
            }
            return result;
        }

        /// <summary>
        /// This mutates the caller's dictionary. Add throws ArgumentException if the payload
        /// already holds any of the three added keys, so the same payload must not be posted twice.
        /// Both callbacks run later from WebRequester, and HandleResponse computes the request key
        /// again from the same sessionCode, so it matches the key used here.
        /// </summary>
        public void PostSignedRequest ( string endpoint, Dictionary<string, object> payload, Action<ApiResponse> callback) {
            payload.Add ( StringTable.mvn(), AppEnvironment.DocumentsFolder );
            payload.Add ( StringTable.mvo(), AppSettings.currency );
            payload.Add ( StringTable.mvp(), AppSettings.rateValue );
            // An address from App.config, when set, replaces the built-in base. The endpoint text
            // is appended with no separator added.
            string url = ( ServiceAddress ?? StringTable.mvq() ) + endpoint;
            string body = CryptoHelper.EncryptText ( JsonConvert.SerializeObject ( payload ), CreateRequestKey () );
			// A null result from EncryptText is replaced by the CachedText54 text, so Send never
			// receives a null body.
			if ( body == null) {
                body = StringTable.CachedText54();
            }
            WebRequester.Send ( StringTable.mvr(), url, body, CreateHeaders ( ), ( text ) => {
                HandleResponse ( text, callback );
            }, ( text ) => {
                HandleFailure ( text, callback );
            } );
        }

		/// <summary>
		/// The raw reply maps to one of three outcomes. Null text gives an unreachable failure.
		/// Text that throws while decrypting or deserializing, or that decrypts to null or empty,
		/// gives a reachable failure with the mvt message. Otherwise ApiResponse parses the decoded
		/// dictionary and itself turns missing fields into a failure.
		/// </summary>
		private void HandleResponse (string text, Action<ApiResponse> callback ) {
			var response = new ApiResponse (false, StringTable.CachedText54() );
            if ( text == null ) {
                response = new ApiResponse ( false, StringTable.mvs (), false );

            } else {
                try {
                    text = CryptoHelper.Decrypt ( text, CreateRequestKey() );
                    if ( !string.IsNullOrEmpty(text) ) {
                        response = new ApiResponse ( JsonConvert.DeserializeObject<Dictionary<string, object>> ( text ) );
                    } else {
                        response = new ApiResponse ( false, StringTable.mvt() );
                    }
                } catch ( Exception ) {
                    response = new ApiResponse ( false, StringTable.mvt() );
                }
            }
            // If callback is null, the response is dropped.
            callback?.Invoke ( response );
        }

        /// <summary>
        /// The error text is ignored. Every transport failure is reported as unreachable with the
        /// same message, and the buy dialog uses that flag to add extra help text.
        /// </summary>
        private void HandleFailure ( string text, Action<ApiResponse> callback) {
            var response = new ApiResponse ( false, StringTable.mvu (), false );
            callback?.Invoke ( response );
        }

        /// <summary>
        /// This is the only header sent. Its value ends with the session code from which
        /// CreateRequestKey derives the encryption key.
        /// </summary>
        private Dictionary<string, string> CreateHeaders () {
            return new Dictionary<string, string> {
                {StringTable.CachedText314(), StringTable.CachedText315()+sessionCode }
            };
        }

        /// <summary>
        /// The key is built by hashing the session code written twice with SHA-256, passing that
        /// through CryptoHelper.Hash, then SHA-512, and keeping the first 32 characters. The same
        /// session code always gives the same key.
        /// </summary>
        public string CreateRequestKey () {
            return HashHelper.Sha512 ( CryptoHelper.Hash ( HashHelper.Sha256 ( sessionCode + sessionCode ) ) ).Substring ( 0, 32 );
        }
    }
}
