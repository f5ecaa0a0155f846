using Newtonsoft.Json;

namespace GalriVia
{
    /// <summary>
    /// JSON text of a model and back.
    /// </summary>
    public class SerializeJson<T>
    {
        /// <summary>
        /// Writes the runtime type's members, so a subclass passed as T keeps its own fields.
        /// </summary>
        public static string ConvertJson(T item)
        {
            return JsonConvert.SerializeObject(item);
        }

        /// <summary>
        /// The model read from text; default for null, empty or malformed text.
        /// </summary>
        public static T Instance(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return default(T);
            }
            try
            {
                return JsonConvert.DeserializeObject<T>(text);
            }
            catch (JsonException)
            {
                return default(T);
            }
        }
    }
}
