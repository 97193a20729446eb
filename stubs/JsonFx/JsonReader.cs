// Replacement for JsonFx's JsonReader (JsonFx is not served here), handing on to System.Text.Json;
// public fields are read as JsonFx reads them.
using System.Text.Json;

namespace JsonFx.Serialization
{
    public class JsonReader
    {
        public static T Deserialize<T>(string json)
        {
            return JsonSerializer.Deserialize<T>(json, JsonWriter.options);
        }
    }
}
