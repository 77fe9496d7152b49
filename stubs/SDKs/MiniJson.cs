// Stand-in for Prime31's MiniJSON extensions (toJson, dictionaryFromJson), built on System.Text.Json.
using System;
using System.Collections.Generic;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace Prime31
{
	internal static class Placeholder { }
}

public static class MiniJsonExtensions
{
	static readonly JsonSerializerOptions options = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

	public static string toJson(this Dictionary<string, object> obj)
	{
		return JsonSerializer.Serialize(obj, options);
	}

	// A text that is not a JSON object gives null.
	public static Dictionary<string, object> dictionaryFromJson(this string json)
	{
		try
		{
			using (JsonDocument doc = JsonDocument.Parse(json))
				return ToObject(doc.RootElement) as Dictionary<string, object>;
		}
		catch (Exception)
		{
			return null;
		}
	}

	static object ToObject(JsonElement e)
	{
		switch (e.ValueKind)
		{
			case JsonValueKind.Object:
				Dictionary<string, object> dict = new Dictionary<string, object>();
				foreach (JsonProperty p in e.EnumerateObject()) dict[p.Name] = ToObject(p.Value);
				return dict;
			case JsonValueKind.Array:
				List<object> list = new List<object>();
				foreach (JsonElement item in e.EnumerateArray()) list.Add(ToObject(item));
				return list;
			case JsonValueKind.String: return e.GetString();
			case JsonValueKind.True: return true;
			case JsonValueKind.False: return false;
			case JsonValueKind.Number:
				int i;
				long l;
				if (e.TryGetInt32(out i)) return i;
				if (e.TryGetInt64(out l)) return l;
				return e.GetDouble();
			default: return null;
		}
	}
}
