using System;
using System.Collections.Generic;
using RestSharp;
using Newtonsoft.Json;
using Localization;

namespace OpenAI
{
    /// <summary>
    /// Open Ai's repsonse controller
    /// </summary>
    public class OpenAIResponse
    {
        /// <summary>
        /// Returns the value of the status
        /// </summary>
        public bool Status { get { return status; } }

        /// <summary>
        /// Gets the value of the message
        /// </summary>
        public string Message { get { return message; } }

        /// <summary>
        /// Gets the value of the data with the response
        /// </summary>
        public Dictionary<string, object> Data { get { return data; } }

        /// <summary>
        /// The status of the request
        /// </summary>
        private bool status;

        /// <summary>
        /// The message 
        /// </summary>
        private string message = StringTable.CachedText54();

        /// <summary>
        /// The data dictionary.
        /// </summary>
        private Dictionary<string, object> data;

        /// <summary>
        /// Basic constructor.
        /// </summary>
        public OpenAIResponse()
        {
        }

        /// <summary>
        /// Constructor with parameters.
        /// </summary>
        public OpenAIResponse(bool status, string message)
        {
            this.status = status;
            this.message = message;
        }

        /// <summary>
        /// Constructor with json string.
        /// </summary>
        /// <param name="response"></param>
        public OpenAIResponse(string response)
        {
            try
            {
                // Any valid JSON object parses, so an error payload from the service also gives
                // status true; failures surface later when ChatCompletion reads the data.
                this.data = JsonConvert.DeserializeObject<Dictionary<string, object>>(response);
                this.status = true;
                this.message = StringTable.CachedText317();
            }
            catch (Exception ex)
            {
                this.status = false;
                // Data stays null on failure, so callers must check Status before reading it.
                this.message = StringTable.CachedText318() + ex.Message;
            }
        }
    }
}
