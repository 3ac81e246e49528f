/*
 * Wraps System.Text.Json with one shared option set: public fields are included, property names
 * match regardless of case, and enums are read and written as strings.
 */
using System.Text.Json;
using System.Text.Json.Serialization;

public static class JSON
{
	static readonly JsonSerializerOptions options = new JsonSerializerOptions {
		IncludeFields = true,
		PropertyNameCaseInsensitive = true,
		Converters = { new JsonStringEnumConverter() }
	};

	public static T ToObjectSafe<T>(string json) where T : class
	{
		try {
			return JsonSerializer.Deserialize<T>(json, options);
		} catch (JsonException) {
			// Malformed JSON or an unsupported type gives null instead of an exception.
			return null;
		} catch (System.NotSupportedException) {
			return null;
		}
	}

	public static string ToJSONString(object obj, bool prettyPrint)
	{
		// Copies the shared options, so setting WriteIndented leaves them unchanged; obj.GetType()
		// writes the runtime type's members.
		return JsonSerializer.Serialize(obj, obj.GetType(), new JsonSerializerOptions(options) { WriteIndented = prettyPrint });
	}
}
