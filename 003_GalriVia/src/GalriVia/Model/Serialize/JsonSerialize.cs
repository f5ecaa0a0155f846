/*
 * Gives subclasses JSON round-trips; Deserialize fills this instance in place through
 * PopulateObject, so properties missing from the text keep their current values.
 */
using GalriVia;
using Newtonsoft.Json;

namespace GalriVia.Model.Serialize
{
    public class JsonSerialize : IJsonSerialize
    {
        public string Serialize()
        {
            return SerializeJson<JsonSerialize>.ConvertJson(this);
        }

        public void Deserialize(string text)
        {
            JsonConvert.PopulateObject(text, this);
        }
    }
}
