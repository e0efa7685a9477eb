using Newtonsoft.Json;

/// <summary>
/// JSON text of saved data and configs. Members marked [JsonProperty] are written even when
/// private and [JsonIgnore] ones are skipped. Loading may use a private parameterless constructor
/// and fills the member objects that constructor made, so what it wires into them stays.
/// </summary>
public static class JsonHelper
{
    private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
    {
        ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
        ObjectCreationHandling = ObjectCreationHandling.Auto,
    };

    public static string SerializeObject(object value)
    {
        return JsonConvert.SerializeObject(value, Settings);
    }

    public static T DeserializeObject<T>(string json)
    {
        return JsonConvert.DeserializeObject<T>(json, Settings);
    }
}
