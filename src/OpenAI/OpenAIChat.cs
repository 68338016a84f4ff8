using System;
using System.Collections.Generic;
using RestSharp;
using Newtonsoft.Json;
using App.Search;
using Localization;

namespace OpenAI
{
    /// <summary>
    /// OpenAI Chat Gpt class
    /// </summary>
    public class OpenAIChat
    {
        /// <summary>
        /// Url suffix that indicates the openai's api version we are using.
        /// </summary>
        public const string URL_SUFFIX = "chat/completions";

        /// <summary>
        /// OpenAI Chat Gpt 3.5 Model
        /// </summary>
        public const string GTP_35_TURBO_MODEL = "gpt-3.5-turbo";

        /// <summary>
        /// OpenAI Chat Gpt 4 Model
        /// </summary>
        public const string GTP_4_MODEL = "gpt-4-turbo";

        /// <summary>
        /// The system role when you want to define how the ai should behave.
        /// </summary>
        public const string SYSTEM_ROLE = "system";

        /// <summary>
        /// The user role when you want to pass a message from the user.
        /// </summary>
        public const string USER_ROLE = "user";

        /// <summary>
        /// Assistant role that indicates that the conversation is from the AI
        /// </summary>
        public const string ASSISTANT_ROLE = "assistant";

        /// <summary>
        /// Gets or sets the value of the model
        /// </summary>
        public string Model { get; set; } = StringTable.CachedText300();

        /// <summary>
        /// Gets or sets the value of temperature of the chat
        /// </summary>
        public float Temperature { get; set; } = 0;

        /// <summary>
        /// Gets or sets the value of the topp
        /// </summary>
        public float TopP { get; set; } = -1;

        /// <summary>
        /// Gets or sets the value of the messages
        /// </summary>
        private List<Dictionary<string, string>> messages = new List<Dictionary<string, string>>();

        /// <summary>
        /// Gets or sets the value of n
        /// </summary>
        public int N { get; set; } = 1;

        /// <summary>
        /// Gets or sets the value of the max tokens
        /// </summary>
        public int MaxTokens { get; set; } = -1;

        /// <summary>
        /// Gets ir sets the value of the presence penalty
        /// </summary>
        public float PresencePenalty { get; set; } = 0;

        /// <summary>
        /// Gets or sets the value of the frequency penalty
        /// </summary>
        public float FrequencyPenalty { get; set; } = 0;

        /// <summary>
        /// Gets or sets the value of the user
        /// </summary>
        public string User { get; set; } = StringTable.CachedText54();

        /// <summary>
        /// The total amount of tokens this current chat used.
        /// </summary>
        public int TotalTokens { get { return totalTokens; } }

        /// <summary>
        /// Current connection to the openai api.
        /// </summary>
        private OpenAIConnection connection;

        /// <summary>
        /// The total amount of tokens used by this current chat ?
        /// </summary>
        private int totalTokens = 0;

        /// <summary>
        /// Gets or sets the last chat completion.
        /// </summary>
        public ChatCompletion LastCompletion { get; set; }

        /// <summary>
        /// Basic constructor with gets the connection
        /// </summary>
        public OpenAIChat(OpenAIConnection connection)
        {
            // The connection is shared and holds the key and organization; every request from this
            // chat reads its current values when sent.
            this.connection = connection;
        }

        /// <summary>
        /// Addds a message to the messages list.
        /// </summary>
        public void AddMessage(string role, string content)
        {
            Dictionary<string, string> message = new Dictionary<string, string>();
            // Both keys are written by indexer, so a message always has exactly one role and one
            // content entry.
            message[StringTable.CachedText289()] = role;
            message[StringTable.CachedText290()] = content;
            messages.Add(message);
        }

        /// <summary>
        /// Adds a system message to the messages list.
        /// </summary>
        public void AddSystemMessage(string content)
        {
            // Each role helper only picks the role string, so all messages share the same two-key
            // shape.
            AddMessage(StringTable.CachedText301(), content);
        }

        /// <summary>
        /// Adds a user message to the messages list.
        /// </summary>
        public void AddUserMessage(string content)
        {
            AddMessage(StringTable.CachedText302(), content);
        }

        /// <summary>
        /// Adds an assistant message to the messages list.
        /// Mainly used to pass previous chat completion messages/answers.
        /// </summary>
        public void AddAssistantMessage(string content)
        {
            AddMessage(StringTable.CachedText303(), content);
        }

        /// <summary>
        /// Clears all the messages in the messages list.
        /// </summary>
        public void ClearAllMessages()
        {
            // Clearing also drops the assistant replies that Complete appended, so the next
            // request starts with no history.
            messages.Clear();
        }

        /// <summary>
        /// Makes and returns the request data.
        /// </summary>
        /// <returns>Returns the request data.</returns>
        public Dictionary<string, object> MakeRequestData()
        {
            // The message list itself is placed in the payload, not a copy, so changes made before
            // serialization reach the request.
            Dictionary<string, object> data = new Dictionary<string, object>();
            data[StringTable.CachedText294()] = Model;
            data[StringTable.CachedText304()] = messages;
            // TopP and Temperature are mutually exclusive here: a positive TopP sends only TopP,
            // otherwise Temperature is sent, even when it is 0.
            if (TopP > 0)
            {
                data[StringTable.CachedText305()] = TopP;
            }
            else
            {
                data[StringTable.CachedText306()] = Temperature;
            }
            // Fields at their defaults are left out, so the service applies its own defaults; for
            // example MaxTokens of -1 or 0 sends no limit.
            if (N > 0)
            {
                data[StringTable.CachedText307()] = N;
            }
            if (MaxTokens > 0)
            {
                data[StringTable.CachedText308()] = MaxTokens;
            }
            // Penalties are sent only when nonzero, so a negative penalty is still sent.
            if (PresencePenalty != 0)
            {
                data[StringTable.CachedText309()] = PresencePenalty;
            }
            if (FrequencyPenalty != 0)
            {
                data[StringTable.CachedText310()] = FrequencyPenalty;
            }
            // A null or empty User omits the field entirely instead of sending an empty value.
            if (!string.IsNullOrEmpty(User))
            {
                data[StringTable.CachedText302()] = User;
            }
            return data;
        }

        /// <summary>
        /// Complets the chat and returns the reponse.
        /// </summary>
        public void Complete(Action<bool, string, ChatCompletion> onCompleted)
        {
            string url = StringTable.CachedText311();
            // The callback runs on whatever thread the connection's completion uses, so callers
            // touching the UI must marshal back themselves.
            connection.Connect(url, MakeRequestData(), (response) =>
            {
                ChatCompletion chat = null;
                // A transport or parse failure skips this block, so chat stays null and
                // onCompleted reports false with the response message.
                if (response.Status)
                {
                    try
                    {
                        chat = new ChatCompletion(response.Data);
                        // Only the last choice is appended to the history, so with N above 1 the
                        // other choices are not kept.
                        ChatChoice choice = chat.LastChoice();
                        // add the result to the chat messages
                        Dictionary<string, string> message = new Dictionary<string, string>();
                        message[StringTable.CachedText290()] = choice.Content;
                        message[StringTable.CachedText289()] = choice.Role;
                        // The reply is appended so the next Complete sends the full conversation,
                        // including this answer.
                        this.messages.Add(message);
                    }
                    catch
                    {
                        // nothing just return null.
                    }
                }
                // LastCompletion is overwritten on every call, including with null on failure.
                this.LastCompletion = chat;
                if(onCompleted != null)
                    onCompleted(chat != null, response.Message, chat);
            });
        }
    }
}
