using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace App.Search
{
    /// <summary>
    /// Reads typed values out of dictionaries parsed by Newtonsoft, where nested objects and lists
    /// arrive as JObject and JArray, or out of dictionaries built in memory.
    /// </summary>
    static class JsonHelper
    {
        /// <summary>
        /// Follows a path of keys separated by dots; a numeric part indexes a list.
        /// </summary>
        public static T GetByPath<T>(Dictionary<string, object> data, string path)
        {
            object current = data;
            foreach (string part in path.Split('.'))
            {
                if (current is IDictionary<string, object> dictionary)
                {
                    current = dictionary[part];
                }
                else if (current is JObject jObject)
                {
                    current = jObject[part];
                }
                else
                {
                    current = ((IList)current)[int.Parse(part)];
                }
            }
            return ConvertTo<T>(current);
        }

        public static T GetValue<T>(Dictionary<string, object> data, string key)
        {
            return ConvertTo<T>(data[key]);
        }

        public static List<T> GetList<T>(Dictionary<string, object> data, string key)
        {
            return ConvertTo<List<T>>(data[key]);
        }

        static T ConvertTo<T>(object value)
        {
            if (value == null)
            {
                return default(T);
            }
            if (value is T typed)
            {
                return typed;
            }
            if (value is JToken token)
            {
                return token.ToObject<T>();
            }
            return JToken.FromObject(value).ToObject<T>();
        }
    }
}
