using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace JSONCustom
{
    /// <summary>
    /// A small JSON object wrapper (on Newtonsoft's JObject) for the practice data and the recorded
    /// path files.
    /// </summary>
    public class JSON
    {
        private JObject data;

        public JSON()
        {
            data = new JObject();
        }

        // Empty or null text gives an empty object.
        public JSON(string text)
        {
            data = string.IsNullOrEmpty(text) ? new JObject() : JObject.Parse(text);
        }

        private JSON(JObject obj)
        {
            data = obj;
        }

        // Any value can be set: numbers, strings, lists.
        public object this[string key]
        {
            set
            {
                data[key] = value == null ? JValue.CreateNull() : JToken.FromObject(value);
            }
        }

        // Compact JSON text.
        public string serialized
        {
            get { return data.ToString(Formatting.None); }
        }

        // A number or a numeric string; a missing or non-numeric value gives 0.
        public float ToFloat(string key)
        {
            JToken token = data[key];
            if (token == null)
            {
                return 0f;
            }
            if (token.Type == JTokenType.Float || token.Type == JTokenType.Integer)
            {
                return token.Value<float>();
            }
            float value;
            float.TryParse(token.ToString(), NumberStyles.Float, CultureInfo.InvariantCulture, out value);
            return value;
        }

        // The array under key: numbers converted to T, or each object wrapped in a JSON. A missing
        // key gives an empty list.
        public List<T> ToList<T>(string key)
        {
            List<T> list = new List<T>();
            JArray array = data[key] as JArray;
            if (array == null)
            {
                return list;
            }
            foreach (JToken item in array)
            {
                if (typeof(T) == typeof(JSON))
                {
                    list.Add((T)(object)new JSON((JObject)item));
                }
                else
                {
                    list.Add(item.ToObject<T>());
                }
            }
            return list;
        }
    }
}
