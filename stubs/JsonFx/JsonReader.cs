// Stand-in for the JsonFx JSON library: JsonReader.Deserialize<T> hands the text on to Newtonsoft.Json,
// which fills public fields and properties by name.
using Newtonsoft.Json;

namespace JsonFx.Json
{
	public static class JsonReader
	{
		public static T Deserialize<T>(string value) => JsonConvert.DeserializeObject<T>(value);
	}
}
