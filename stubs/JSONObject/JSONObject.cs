// Stands in for the third-party JSONObject library that the app's scripts parse JSON with. Only
// what they use is here: the string constructor, the key indexer, type, str and list. Parsing is
// handed to System.Text.Json and the result converted once into a tree of JSONObject nodes.
using System.Collections.Generic;
using System.Text.Json;

public class JSONObject
{
	public enum Type
	{
		NULL,
		STRING,
		NUMBER,
		OBJECT,
		ARRAY,
		BOOL
	}

	/// <summary>
	/// What this node holds; NULL for empty text.
	/// </summary>
	public Type type = Type.NULL;

	/// <summary>
	/// The value of a STRING (unescaped); for a NUMBER or BOOL its raw text ("45", "57.1",
	/// "true"); null for the other types.
	/// </summary>
	public string str;

	/// <summary>
	/// The elements of an ARRAY, or the values of an OBJECT in document order; null for the
	/// other types.
	/// </summary>
	public List<JSONObject> list;

	// The keys of an OBJECT, index-aligned with list.
	private List<string> keys;

	public JSONObject(string text)
	{
		if (string.IsNullOrEmpty(text)) {
			return;
		}
		using (JsonDocument document = JsonDocument.Parse(text)) {
			Fill(document.RootElement);
		}
	}

	private JSONObject(JsonElement element)
	{
		Fill(element);
	}

	private void Fill(JsonElement element)
	{
		switch (element.ValueKind) {
		case JsonValueKind.Object:
			type = Type.OBJECT;
			list = new List<JSONObject>();
			keys = new List<string>();
			foreach (JsonProperty property in element.EnumerateObject()) {
				keys.Add(property.Name);
				list.Add(new JSONObject(property.Value));
			}
			break;
		case JsonValueKind.Array:
			type = Type.ARRAY;
			list = new List<JSONObject>();
			foreach (JsonElement item in element.EnumerateArray()) {
				list.Add(new JSONObject(item));
			}
			break;
		case JsonValueKind.String:
			type = Type.STRING;
			str = element.GetString();
			break;
		case JsonValueKind.Number:
			type = Type.NUMBER;
			str = element.GetRawText();
			break;
		case JsonValueKind.True:
		case JsonValueKind.False:
			type = Type.BOOL;
			str = element.GetRawText();
			break;
		default:
			type = Type.NULL;
			break;
		}
	}

	/// <summary>
	/// The value under key (the first one when a key repeats), or null when the key is missing
	/// or this is not an OBJECT.
	/// </summary>
	public JSONObject this[string key]
	{
		get {
			if (type != Type.OBJECT || keys == null) {
				return null;
			}
			int index = keys.IndexOf(key);
			return index >= 0 ? list[index] : null;
		}
	}
}
