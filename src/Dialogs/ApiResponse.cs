/*
 * Holds the outcome of one service call: a success flag, a message, the decoded reply dictionary
 * and whether the service was reached at all. Failures built locally use the first constructor.
 * Decoded replies use the second, which reads status and message from the dictionary and falls
 * back to a failure if either cannot be read. Typed reads from the reply go through GetValue and
 * GetList.
 */
using System;
using System.Collections.Generic;

using Newtonsoft.Json.Linq;

using App.Search;
using Editor;
using Localization;

namespace Dialogs { 
    internal class ApiResponse {
        private const string StatusKey = "status";
        private const string MessageKey = "message";

        private bool reachable = true;

        private bool success = false;
        private string message = StringTable.CachedText54();
        private Dictionary<string, object> payload = new Dictionary<string, object> ();

        public ApiResponse (bool success, string message, bool reachable = true) {
            this.success = success;
            this.message = message;
            this.reachable = reachable;
        }

        /// <summary>
        /// A missing status or message key, or a null data, lands in the catch. That leaves payload
        /// empty and reachable true, so a malformed reply counts as reached but failed.
        /// </summary>
        public ApiResponse (Dictionary<string, object> data, bool reachable = true) {
            try {
                success = Convert.ToBoolean ( data[StringTable.mvv()] );
                // A null message value makes ToString throw, which also lands in the catch with
                // success set to false.
                message = data[StringTable.CachedText288()].ToString ();
                payload = data;
                this.reachable = reachable;
            } catch ( Exception ) {
                success = false;
                message = StringTable.mvw();
            }
        }

        public bool IsReachable () {
            return reachable;
        }

        public bool IsSuccess () {
            return success;
        }

        public string GetMessage () {
            return message;
        }

        public Dictionary<string, object> GetPayload () {
            return payload;
        }

        /// <summary>
        /// A parsed JSON value (JObject, JArray) is converted to T; any other value is cast.
        /// </summary>
        public T GetValue<T> (string key, T defaultValue = default(T)) {
            // A missing key returns defaultValue. Nested JSON objects and arrays arrive as JTokens
            // and are converted to T.
            if (!payload.ContainsKey(key)) {
                return defaultValue;
            }
            if (payload[key] is JToken token) {
                return token.ToObject<T> ();
            }
            // For a plain value the cast needs the exact boxed type. Json.NET stores JSON integers
            // as long, so GetValue<long> works on them while GetValue<int> throws
            // InvalidCastException.
            return (T)payload[key];
        }

        /// <summary>
        /// Returns null when the key is missing, but an empty list when the value is not a JArray
        /// or an element fails to convert. Callers can therefore tell an absent key from bad data.
        /// </summary>
        public List<T> GetList<T> ( string key) {
            if ( !payload.ContainsKey ( key ) ) {
                return null;
            }
            try {
                var array = (JArray)payload[key];
                var list = new List<T> ();
                foreach ( JToken token in array ) {
                    list.Add ( token.ToObject<T> () );
                }
                return list;
            } catch {
                return new List<T> ();
            }
        }

        public bool HasKey (string key) {
            return payload.ContainsKey ( key );
        }
    }
}
