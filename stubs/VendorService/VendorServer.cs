// A stand-in for the vendor's web service: takes what ApiClient sends, keeps accounts in memory, and answers in the form ApiClient reads.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using App.Search;
using Localization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace VendorService
{
    /// <summary>
    /// Listens on 127.0.0.1. A request is posted with ApiClient's method to the address followed by
    /// an endpoint, carries the session code in ApiClient's header, and its body is the JSON payload
    /// encrypted with the key ApiClient derives from that code; the reply is encrypted with the same
    /// key. Keys, endpoints, method and header are the program's string table accessors.
    /// Sign-up (with a code), sign-in and password change work on accounts held in memory, and no
    /// mail is sent: the code is in the reply's message. Buying answers unpaid, licence transfer and
    /// list are refused, and the chat completion is computed from the request (ChatReplies).
    /// Licence and chat requests need the e-mail and secret of a signed-in account.
    /// </summary>
    public sealed class VendorServer : IDisposable
    {
        class Account
        {
            public string Name;
            public string Password;
            public string Secret;
        }

        readonly HttpListener listener = new HttpListener();
        readonly object gate = new object();
        readonly Dictionary<string, Account> accounts = new Dictionary<string, Account>();
        readonly Dictionary<string, Account> pendingSignUps = new Dictionary<string, Account>();
        readonly Dictionary<string, string> codes = new Dictionary<string, string>();
        readonly Random random = new Random();
        bool stopped;

        public VendorServer(int port)
        {
            Address = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(Address);
        }

        public string Address { get; }

        public void Start()
        {
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            if (!stopped)
            {
                stopped = true;
                listener.Close();
            }
        }

        void Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(state => Handle(context));
            }
        }

        void Handle(HttpListenerContext context)
        {
            try
            {
                string header = context.Request.Headers[StringTable.CachedText314()];
                string prefix = StringTable.CachedText315();
                if (context.Request.HttpMethod != StringTable.mvr() || header == null || !header.StartsWith(prefix))
                {
                    Send(context, 400, "not a request of the program");
                    return;
                }
                // The same derivation as ApiClient.CreateRequestKey, from the code in the header.
                string code = header.Substring(prefix.Length);
                string key = HashHelper.Sha512(CryptoHelper.Hash(HashHelper.Sha256(code + code))).Substring(0, 32);
                string body;
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                {
                    body = reader.ReadToEnd();
                }
                Dictionary<string, object> payload;
                try
                {
                    payload = JsonConvert.DeserializeObject<Dictionary<string, object>>(CryptoHelper.Decrypt(body, key));
                }
                catch (Exception)
                {
                    Send(context, 400, "the body does not decrypt with the session's key");
                    return;
                }
                string[] segments = context.Request.Url.Segments;
                Dictionary<string, object> reply = Answer(segments[segments.Length - 1], payload);
                if (reply == null)
                {
                    Send(context, 404, "no such endpoint");
                    return;
                }
                Console.WriteLine(segments[segments.Length - 1] + ": " + reply[StringTable.CachedText288()]);
                Send(context, 200, CryptoHelper.EncryptText(JsonConvert.SerializeObject(reply), key));
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
                try
                {
                    Send(context, 500, e.Message);
                }
                catch (Exception)
                {
                }
            }
        }

        static void Send(HttpListenerContext context, int status, string text)
        {
            byte[] data = Encoding.UTF8.GetBytes(text);
            context.Response.StatusCode = status;
            context.Response.ContentType = "text/plain; charset=utf-8";
            context.Response.ContentLength64 = data.Length;
            context.Response.OutputStream.Write(data, 0, data.Length);
            context.Response.Close();
        }

        Dictionary<string, object> Answer(string endpoint, Dictionary<string, object> payload)
        {
            lock (gate)
            {
                // Sign-up and its code check (ApiClient.SendPayload with fields under mnv).
                if (endpoint == StringTable.mvh())
                {
                    return SignUp(Fields(payload.ContainsKey(StringTable.mnv()) ? payload[StringTable.mnv()] : null));
                }
                if (endpoint == StringTable.mvi())
                {
                    return SignIn(Fields(payload));
                }
                if (endpoint == StringTable.mvj())
                {
                    return ChangePassword(Fields(payload));
                }
                if (endpoint == StringTable.muy())
                {
                    return Reply(true, "The vendor service stand-in is running.");
                }
                if (endpoint != StringTable.mvk() && endpoint != StringTable.mvl() && endpoint != StringTable.mvm() && endpoint != StringTable.mvg())
                {
                    return null;
                }
                // The rest is for signed-in accounts: every request carries the e-mail and secret.
                Account account;
                string email = Text(payload, StringTable.mvo());
                if (!accounts.TryGetValue(email, out account) || account.Secret != Text(payload, StringTable.mvp()))
                {
                    return Reply(false, "Sign in first.");
                }
                if (endpoint == StringTable.mvk())
                {
                    // The order as it was read, under mnv.
                    Dictionary<string, object> unpaid = Reply(false, "The order of " + Text(payload, StringTable.mtv()) + " licence(s) of "
                        + Text(payload, StringTable.mtu()) + " is unpaid: the stand-in takes no payment.");
                    unpaid[StringTable.mnv()] = new Dictionary<string, object>
                    {
                        { StringTable.mtv(), payload.ContainsKey(StringTable.mtv()) ? payload[StringTable.mtv()] : null },
                        { StringTable.mtu(), Text(payload, StringTable.mtu()) },
                    };
                    return unpaid;
                }
                if (endpoint == StringTable.mvl())
                {
                    return Reply(false, "Licence transfer is not available at the stand-in.");
                }
                if (endpoint == StringTable.mvm())
                {
                    return Reply(false, "The licence list is not available at the stand-in.");
                }
                return ChatReplies.Reply(payload);
            }
        }

        Dictionary<string, object> SignUp(Dictionary<string, string> fields)
        {
            string email = Field(fields, StringTable.EmailKey());
            if (email.Length == 0)
            {
                return Reply(false, "An e-mail is needed.");
            }
            if (accounts.ContainsKey(email))
            {
                return Reply(false, "There is an account for " + email + " already.");
            }
            if (!fields.ContainsKey(StringTable.CodeKey()))
            {
                pendingSignUps[email] = new Account { Name = Field(fields, StringTable.NameKey()), Password = Field(fields, StringTable.PasswordKey()) };
                return Reply(true, SendCode(email));
            }
            Account account;
            if (!pendingSignUps.TryGetValue(email, out account) || !TakeCode(email, fields[StringTable.CodeKey()]))
            {
                return Reply(false, "The code is wrong.");
            }
            pendingSignUps.Remove(email);
            account.Secret = NewSecret();
            accounts[email] = account;
            return AccountReply("The account for " + email + " is created.", email, account);
        }

        Dictionary<string, object> SignIn(Dictionary<string, string> fields)
        {
            string email = Field(fields, StringTable.EmailKey());
            Account account;
            if (!accounts.TryGetValue(email, out account) || account.Password != Field(fields, StringTable.PasswordKey()))
            {
                return Reply(false, "The e-mail or the password is wrong.");
            }
            return AccountReply("Signed in as " + email + ".", email, account);
        }

        /// <summary>
        /// The first step (an e-mail) sends a code; the second (e-mail, code, new password) sets it.
        /// </summary>
        Dictionary<string, object> ChangePassword(Dictionary<string, string> fields)
        {
            string email = Field(fields, StringTable.EmailKey());
            Account account;
            if (!accounts.TryGetValue(email, out account))
            {
                return Reply(false, "There is no account for " + email + ".");
            }
            if (!fields.ContainsKey(StringTable.CodeKey()))
            {
                return Reply(true, SendCode(email));
            }
            if (!TakeCode(email, fields[StringTable.CodeKey()]))
            {
                return Reply(false, "The code is wrong.");
            }
            account.Password = Field(fields, StringTable.PasswordKey());
            return Reply(true, "The password for " + email + " is changed.");
        }

        string SendCode(string email)
        {
            string code = random.Next(100000, 1000000).ToString();
            codes[email] = code;
            Console.WriteLine("code for " + email + ": " + code);
            return "No mail is sent by the stand-in; the code for " + email + " is " + code;
        }

        bool TakeCode(string email, string code)
        {
            string expected;
            if (!codes.TryGetValue(email, out expected) || expected != code)
            {
                return false;
            }
            codes.Remove(email);
            return true;
        }

        string NewSecret()
        {
            return Guid.NewGuid().ToString("N");
        }

        static Dictionary<string, object> AccountReply(string message, string email, Account account)
        {
            Dictionary<string, object> reply = Reply(true, message);
            // The fields AppSettings.ApplyOverrides takes: e-mail, name and secret.
            reply[StringTable.AccountDataKey()] = new Dictionary<string, string>
            {
                { StringTable.CurrencyFieldKey(), email },
                { StringTable.CountryFieldKey(), account.Name },
                { StringTable.RateFieldKey(), account.Secret },
            };
            return reply;
        }

        internal static Dictionary<string, object> Reply(bool success, string message)
        {
            return new Dictionary<string, object>
            {
                { StringTable.mvv(), success },
                { StringTable.CachedText288(), message },
            };
        }

        static Dictionary<string, string> Fields(object value)
        {
            var fields = new Dictionary<string, string>();
            if (value is JObject json)
            {
                foreach (KeyValuePair<string, JToken> pair in json)
                {
                    fields[pair.Key] = pair.Value.Type == JTokenType.Null ? "" : pair.Value.ToString();
                }
            }
            else if (value is Dictionary<string, object> dictionary)
            {
                foreach (KeyValuePair<string, object> pair in dictionary)
                {
                    fields[pair.Key] = Convert.ToString(pair.Value);
                }
            }
            return fields;
        }

        static string Field(Dictionary<string, string> fields, string key)
        {
            string value;
            return fields.TryGetValue(key, out value) && value != null ? value.Trim() : "";
        }

        static string Text(Dictionary<string, object> payload, string key)
        {
            object value;
            return payload.TryGetValue(key, out value) && value != null ? Convert.ToString(value) : "";
        }
    }
}
