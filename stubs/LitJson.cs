// Stand-in for LitJson, which the package registry does not serve: the call IASConnect makes,
// handed on to System.Text.Json (property names matched as written).
using System.Text.Json;

namespace LitJson;

public static class JsonMapper
{
    public static T ToObject<T>(string inJson)
    {
        // Unlike LitJson, public fields stay unset here; only properties are filled.
        return JsonSerializer.Deserialize<T>(inJson);
    }
}
