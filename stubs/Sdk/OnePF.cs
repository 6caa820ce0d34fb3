// Stand-in for OpenIAB's OnePF.JSON, the helper that reads billing replies, parsed through System.Text.Json.
using System.Globalization;
using System.Linq;
using System.Text.Json;

namespace OnePF
{
    /// <summary>
    /// One JSON object of a billing reply, read by key. A missing or null key gives null for text and
    /// objects, 0 for numbers and an empty array for arrays.
    /// </summary>
    public class JSON
    {
        private readonly JsonElement _element;

        /// <summary>Parses reply text; malformed text throws JsonException.</summary>
        public JSON(string json)
        {
            using (JsonDocument document = JsonDocument.Parse(json))
            {
                _element = document.RootElement.Clone();
            }
        }

        private JSON(JsonElement element)
        {
            _element = element;
        }

        /// <summary>A string as is; any other value as its JSON text.</summary>
        public string ToString(string key)
        {
            if (!TryGet(key, out JsonElement value))
                return null;
            return value.ValueKind == JsonValueKind.String ? value.GetString() : value.GetRawText();
        }

        public int ToInt(string key) => (int)ToLong(key);

        /// <summary>A number, or a string holding an integer.</summary>
        public long ToLong(string key)
        {
            if (!TryGet(key, out JsonElement value))
                return 0;
            if (value.ValueKind == JsonValueKind.Number)
                return value.TryGetInt64(out long number) ? number : (long)value.GetDouble();
            return value.ValueKind == JsonValueKind.String
                && long.TryParse(value.GetString(), NumberStyles.Integer, CultureInfo.InvariantCulture, out long parsed)
                ? parsed : 0;
        }

        public JSON ToJSON(string key) =>
            TryGet(key, out JsonElement value) && value.ValueKind == JsonValueKind.Object ? new JSON(value) : null;

        /// <summary>The items of an array: JSON objects for T = JSON, otherwise read as T.</summary>
        public T[] ToArray<T>(string key)
        {
            if (!TryGet(key, out JsonElement value) || value.ValueKind != JsonValueKind.Array)
                return new T[0];
            return value.EnumerateArray()
                .Select(item => typeof(T) == typeof(JSON) ? (T)(object)new JSON(item) : item.Deserialize<T>())
                .ToArray();
        }

        private bool TryGet(string key, out JsonElement value)
        {
            value = default;
            return _element.ValueKind == JsonValueKind.Object
                && _element.TryGetProperty(key, out value)
                && value.ValueKind != JsonValueKind.Null;
        }
    }
}
