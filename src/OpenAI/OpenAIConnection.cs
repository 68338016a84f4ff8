using System;
using System.Collections.Generic;
using RestSharp;
using Newtonsoft.Json;
using App.Search;
using Localization;

namespace OpenAI
{
    /// <summary>
    /// OpenAI http connection controller.
    /// </summary>
    public class OpenAIConnection
    {
        /// <summary>
        /// OpenAI's API base URL
        /// </summary>
        public const string BASE_URL = "https://api.openai.com/v1/";

        /// <summary>
        /// Gets or sets the value of the ApiKey
        /// </summary>
        public string ApiKey { get; set; } = StringTable.CachedText54();

        /// <summary>
        /// Gets or sets the value of the organization
        /// </summary>
        public string Organization { get; set; } = StringTable.CachedText54();

        /// <summary>
        /// Basic constructor
        /// </summary>
        public OpenAIConnection()
        {

        }

        /// <summary>
        /// Constructor with param
        /// </summary>
        public OpenAIConnection(string apiKey)
        {
            ApiKey = apiKey;
        }

        /// <summary>
        /// Create chat for gpt with openai api.
        /// </summary>
        public OpenAIChat GetChat()
        {
            return new OpenAIChat(this);
        }

        /// <summary>
        /// Connects to the OpenAi's api
        /// </summary>
        /// <param name="url">The url to connect to</param>
        /// <param name="data">The request data</param>
        /// <param name="doneEvent">The event that is fired when the request is done</param>
        public void Connect(string url, Dictionary<string, object> data, Action<OpenAIResponse> doneEvent)
        {
            PostRequest(url, data, (res) =>
            {
                doneEvent?.Invoke(new OpenAIResponse(res));
            }, (error) =>
            {
                doneEvent?.Invoke(new OpenAIResponse(false, error));
            });
        }

        /// <summary>
        /// Gets the header data
        /// </summary>
        /// <returns>Returns the header data</returns>
        private Dictionary<string, string> GetHeader()
        {
            Dictionary<string, string> header = new Dictionary<string, string>();
            // Headers are added with Add, so the keys from the string table must be distinct or
            // Add throws.
            header.Add(StringTable.CachedText312(), StringTable.CachedText313());
            // The key is appended directly to a prefix; an empty key still sends the header with
            // only the prefix.
            header.Add(StringTable.CachedText314(), StringTable.CachedText315() + ApiKey);
            if (!string.IsNullOrEmpty(Organization))
            {
                // The organization header is sent only when Organization is non-empty.
                header.Add(StringTable.CachedText316(), Organization);
            }
            return header;
        }

        /// <summary>
        /// Sends a post request with the specified url and the date along with the header
        /// </summary>
        /// <param name="url">The url to send to</param>
        /// <param name="data">The request data</param>
        /// <param name="onSuccess">On Success event call</param>
        /// <param name="onError">On error event</param>
        private void PostRequest(string url, Dictionary<string, object> data, Action<string> onSuccess, Action<string> onError)
        {
            // The payload dictionary is serialized as the JSON body, so its keys become the
            // request's top-level fields.
            RestRequest request = new RestRequest(Method.POST);
            request.AddJsonBody(data);

            // A new client is created per request, and the url is used as given, so it must
            // already be absolute.
            var client = new RestClient(url);
            // this request can take a while to respond, so we set timeout to 60 sec.
            client.Timeout = 60000;
            Dictionary<string, string> _header = GetHeader();
            foreach (string key in _header.Keys)
            {
                request.AddHeader(key, _header[key]);
            }

            // The client is passed as state to the worker, and the second delegate receives the
            // response once Execute returns.
            TaskRunner.RunAsyncBlocking<RestClient, IRestResponse>((c) =>
            {
                return c.Execute(request);
            }, (response) =>
            {
                // Any non-empty body counts as success, even for HTTP error statuses, so the error
                // JSON is parsed downstream as data. An empty body with no exception also lands
                // here.
                if (!string.IsNullOrEmpty(response.Content) || response.ErrorException == null)
                {
                    onSuccess?.Invoke(response.Content);
                }
                else if (!string.IsNullOrEmpty(response.ErrorMessage))
                {
                    // Reached only with an empty body and a transport exception; it prefers
                    // RestSharp's error text, then the status description.
                    onError?.Invoke(response.ErrorMessage);
                }
                else
                {
                    onError?.Invoke(response.StatusDescription);
                }
            }, client);
        }
    }
}
