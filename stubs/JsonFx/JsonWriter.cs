// Replacement for JsonFx's JsonWriter (JsonFx is not served here), handing on to System.Text.Json;
// public fields are written as JsonFx writes them.
using System.Text.Json;

namespace JsonFx.Serialization
{
    public class JsonWriter
    {
        internal static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        public static string Serialize(object value)
        {
            return JsonSerializer.Serialize(value, value.GetType(), options);
        }
    }
}
