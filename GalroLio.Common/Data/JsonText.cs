using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GalroLio.Common
{
    /// <summary>Base of the data types that travel as JSON text.</summary>
    public abstract class JsonText
    {
        public override string ToString() => JsonConvert.SerializeObject(this);

        public JObject ToJObject() => JObject.FromObject(this);

        public static T Parse<T>(string text) where T : new() =>
            string.IsNullOrEmpty(text) ? new T() : JsonConvert.DeserializeObject<T>(text) ?? new T();
    }
}
