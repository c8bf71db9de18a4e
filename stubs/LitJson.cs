// Stand-in for LitJson, which the package registry does not serve: the two calls IASConnect makes,
// handed on to System.Text.Json (property names matched as written).
using System.Text.Json;
using System.Text.Json.Nodes;

namespace LitJson;

public class JsonData
{
    public JsonNode node;
}

public static class JsonMapper
{
    public static JsonData ToObject(string inJson)
    {
        return new JsonData { node = JsonNode.Parse(inJson) };
    }

    public static T ToObject<T>(string inJson)
    {
        return JsonSerializer.Deserialize<T>(inJson);
    }
}
