/*
 * Wraps a System.Text.Json object node and reads its values by key, falling back to defaults. Get
 * returns the raw node or null. The typed getters go through GetString, which returns string
 * values as they are and anything else as its JSON text. Nested objects, and arrays of objects,
 * come back wrapped in new JSONObject instances over the same nodes.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Nodes;

/// <summary>
/// A JSON object read by key; a getter gives its default when the key is absent or null.
/// </summary>
public class JSONObject
{
	JsonObject m_object;

	public JSONObject(string text)
	{
		m_object = JsonNode.Parse(text).AsObject();
	}

	JSONObject(JsonObject node)
	{
		m_object = node;
	}

	public object Get(string key)
	{
		JsonNode node;
		return m_object.TryGetPropertyValue(key, out node) ? node : null;
	}

	public string GetString(string key, string defaultValue = "")
	{
		JsonNode node = (JsonNode)Get(key);
		if (node == null)
			return defaultValue;
		// A number or literal becomes its JSON text, e.g. 12 gives "12" and true gives "true".
		return node.GetValueKind() == JsonValueKind.String ? node.GetValue<string>() : node.ToJsonString();
	}

	public int GetInt(string key, int defaultValue = 0)
	{
		// Goes through double, so 3.7 gives 3, and the string "12" also gives 12.
		return Get(key) == null ? defaultValue : (int)double.Parse(GetString(key), CultureInfo.InvariantCulture);
	}

	public float GetFloat(string key, float defaultValue = 0f)
	{
		return Get(key) == null ? defaultValue : float.Parse(GetString(key), CultureInfo.InvariantCulture);
	}

	public bool GetBoolean(string key, bool defaultValue = false)
	{
		return Get(key) == null ? defaultValue : GetString(key) == "true";
	}

	public JSONObject GetJSONObject(string key)
	{
		JsonNode node = (JsonNode)Get(key);
		// A missing key or a non-object value gives null.
		return node is JsonObject ? new JSONObject((JsonObject)node) : null;
	}

	public List<JSONObject> GetJSONList(string key)
	{
		JsonArray array = Get(key) as JsonArray;
		if (array == null)
			return null;
		List<JSONObject> list = new List<JSONObject>();
		// Non-object elements are skipped, so an array holding a number and one object gives a
		// list of one.
		foreach (JsonNode item in array)
		{
			if (item is JsonObject)
				list.Add(new JSONObject((JsonObject)item));
		}
		return list;
	}
}
