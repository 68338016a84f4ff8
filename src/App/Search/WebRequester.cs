using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace App.Search
{
    /// <summary>
    /// Sends HTTP requests off the calling thread and reports back through callbacks.
    /// </summary>
    static class WebRequester
    {
        /// <summary>
        /// Sends body as UTF-8 with the given method and headers. success gets the reply text;
        /// failure gets the error message when the address is invalid, the host cannot be reached
        /// or the reply has an error status. Both run on the caller's synchronization context
        /// (the UI thread when called from the window), or on a worker thread when it has none.
        /// </summary>
        public static void Send(string method, string url, string body, Dictionary<string, string> headers, Action<string> success, Action<string> failure)
        {
            SynchronizationContext context = SynchronizationContext.Current;
            Task.Run(() =>
            {
                string reply = null;
                string error = null;
                try
                {
                    var request = (HttpWebRequest)WebRequest.Create(url);
                    request.Method = method;
                    foreach (KeyValuePair<string, string> header in headers)
                    {
                        request.Headers[header.Key] = header.Value;
                    }
                    byte[] data = Encoding.UTF8.GetBytes(body);
                    using (Stream stream = request.GetRequestStream())
                    {
                        stream.Write(data, 0, data.Length);
                    }
                    using (WebResponse response = request.GetResponse())
                    using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                    {
                        reply = reader.ReadToEnd();
                    }
                }
                catch (Exception e)
                {
                    error = e.Message;
                }

                Action report = () =>
                {
                    if (error == null)
                    {
                        success?.Invoke(reply);
                    }
                    else
                    {
                        failure?.Invoke(error);
                    }
                };
                if (context != null)
                {
                    context.Post(state => report(), null);
                }
                else
                {
                    report();
                }
            });
        }
    }
}
