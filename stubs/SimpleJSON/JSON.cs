// Stand-in for the SimpleJSON library: JSON.Parse, handing the parsing to System.Text.Json.
using System.Text.Json;

namespace SimpleJSON
{
    public static class JSON
    {
        /// <summary>
        /// Throws JsonException on malformed text, as the game's try/catch around its reads expects.
        /// </summary>
        public static JSONNode Parse(string json)
        {
            using (JsonDocument document = JsonDocument.Parse(json))
            {
                // Cloned so the node outlives the document.
                return new JSONNode(document.RootElement.Clone());
            }
        }
    }
}
