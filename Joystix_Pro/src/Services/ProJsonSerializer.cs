/*
 * Serializes and deserializes objects as JSON through Newtonsoft.Json's JsonConvert with its
 * default settings.
 */
using Joystix_Pro.Enums;
using Joystix_Pro.Interfaces;
using Joystix_Pro.Stix;
using Newtonsoft.Json;

namespace Joystix_Pro.Services
{
    /// <summary>
    /// Simple JSON serializer for object serialization and deserialization
    /// </summary>
    public class ProJsonSerializer : IProSerializer
    {
        public string Serialize(object obj)
        {
            return JsonConvert.SerializeObject(obj);
        }

        public T Deserialize<T>(string jsonValue) where T : class, new()
        {
            // Malformed JSON returns null instead of throwing. Other Json.NET exceptions, such as
            // JsonSerializationException for a type mismatch, still propagate.
            try
            {
                return JsonConvert.DeserializeObject<T>(jsonValue);
            }
            catch (JsonReaderException)
            {
                return null;
            }
        }

    }
}
