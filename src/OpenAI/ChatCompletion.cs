using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Localization;

namespace OpenAI
{
    /// <summary>
    /// A chat completion reply: its choices, each holding the message the model wrote.
    /// </summary>
    public class ChatCompletion
    {
        const string ChoicesKey = "choices";
        const string MessageKey = "message";

        private List<ChatChoice> choices = new List<ChatChoice>();

        /// <summary>
        /// Reads the choices from the parsed reply; a reply without them throws.
        /// </summary>
        public ChatCompletion(Dictionary<string, object> data)
        {
            foreach (JToken choice in (JArray)data[ChoicesKey])
            {
                JToken message = choice[MessageKey];
                choices.Add(new ChatChoice((string)message[StringTable.CachedText290()], (string)message[StringTable.CachedText289()]));
            }
        }

        /// <summary>
        /// The last choice, or null when the reply has none.
        /// </summary>
        public ChatChoice LastChoice()
        {
            return choices.Count == 0 ? null : choices[choices.Count - 1];
        }
    }

    public class ChatChoice
    {
        public ChatChoice(string content, string role)
        {
            Content = content;
            Role = role;
        }

        public string Content { get; private set; }

        public string Role { get; private set; }
    }
}
