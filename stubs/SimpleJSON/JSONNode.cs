// Stand-in for the SimpleJSON library: a read-only node over a System.Text.Json element.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;

namespace SimpleJSON
{
    public class JSONNode : IEnumerable<KeyValuePair<string, JSONNode>>
    {
        /// <summary>
        /// A missing node holds default(JsonElement), whose ValueKind is Undefined.
        /// </summary>
        private readonly JsonElement element;

        internal JSONNode(JsonElement element)
        {
            this.element = element;
        }

        /// <summary>
        /// An object's property; otherwise a missing node, which can be indexed again.
        /// </summary>
        public JSONNode this[string key]
        {
            get
            {
                // TryGetProperty leaves value as default (missing) when the key is absent.
                JsonElement value = default(JsonElement);
                if (element.ValueKind == JsonValueKind.Object && key != null)
                {
                    element.TryGetProperty(key, out value);
                }
                return new JSONNode(value);
            }
        }

        /// <summary>
        /// Yields an object's properties in document order; any other node yields nothing.
        /// </summary>
        public IEnumerator<KeyValuePair<string, JSONNode>> GetEnumerator()
        {
            if (element.ValueKind == JsonValueKind.Object)
            {
                foreach (JsonProperty property in element.EnumerateObject())
                {
                    yield return new KeyValuePair<string, JSONNode>(property.Name, new JSONNode(property.Value));
                }
            }
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        /// <summary>
        /// A number, or a string holding one, read in the invariant culture; anything else gives 0.
        /// </summary>
        private static double ToNumber(JSONNode node)
        {
            double.TryParse((string)node, NumberStyles.Float, CultureInfo.InvariantCulture, out double value);
            return value;
        }

        public static implicit operator float(JSONNode node) => (float)ToNumber(node);

        /// <summary>
        /// A fractional number is truncated.
        /// </summary>
        public static implicit operator int(JSONNode node) => (int)ToNumber(node);

        /// <summary>
        /// A string's value, the raw text of anything else, and null for a missing key or null.
        /// </summary>
        public static implicit operator string(JSONNode node)
        {
            JsonValueKind kind = node?.element.ValueKind ?? JsonValueKind.Undefined;
            if (kind == JsonValueKind.Undefined || kind == JsonValueKind.Null)
            {
                return null;
            }

            return kind == JsonValueKind.String ? node.element.GetString() : node.element.GetRawText();
        }
    }
}
