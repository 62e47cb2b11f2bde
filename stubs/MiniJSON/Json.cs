// Stand-in for MiniJSON: Json.Serialize and Json.Deserialize over System.Text.Json, with MiniJSON's value model.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace MiniJSON
{
	// Values are Dictionary<string, object> (objects), List<object> (arrays), long (integers),
	// double (other numbers), string, bool and null.
	public static class Json
	{
		static readonly JsonDocumentOptions s_ReadOptions = new JsonDocumentOptions { AllowTrailingCommas = true };
		static readonly JsonWriterOptions s_WriteOptions = new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		// The value the JSON text stands for; null when the text is null, empty or not valid JSON.
		public static object Deserialize(string json)
		{
			if (string.IsNullOrEmpty(json))
				return null;
			if (json[0] == '\uFEFF')
				json = json.Substring(1);
			try
			{
				using (var document = JsonDocument.Parse(json, s_ReadOptions))
					return FromElement(document.RootElement);
			}
			catch (JsonException)
			{
				return null;
			}
		}

		// Compact JSON for a value: dictionaries become objects (keys by ToString), lists arrays, numbers and enums
		// numbers, chars strings, and anything else the string of its ToString().
		public static string Serialize(object obj)
		{
			using (var stream = new MemoryStream())
			{
				using (var writer = new Utf8JsonWriter(stream, s_WriteOptions))
					Write(writer, obj);
				return Encoding.UTF8.GetString(stream.GetBuffer(), 0, (int)stream.Length);
			}
		}

		static object FromElement(JsonElement element)
		{
			switch (element.ValueKind)
			{
				case JsonValueKind.Object:
					var table = new Dictionary<string, object>();
					foreach (var property in element.EnumerateObject())
						table[property.Name] = FromElement(property.Value);
					return table;
				case JsonValueKind.Array:
					var array = new List<object>();
					foreach (var item in element.EnumerateArray())
						array.Add(FromElement(item));
					return array;
				case JsonValueKind.String:
					return element.GetString();
				case JsonValueKind.Number:
					var raw = element.GetRawText();
					if (raw.IndexOfAny(new[] { '.', 'e', 'E' }) < 0 && element.TryGetInt64(out var integer))
						return integer;
					return element.GetDouble();
				case JsonValueKind.True:
					return true;
				case JsonValueKind.False:
					return false;
				default:
					return null;
			}
		}

		static void Write(Utf8JsonWriter writer, object value)
		{
			switch (value)
			{
				case null:
					writer.WriteNullValue();
					break;
				case string s:
					writer.WriteStringValue(s);
					break;
				case bool b:
					writer.WriteBooleanValue(b);
					break;
				case char c:
					writer.WriteStringValue(c.ToString());
					break;
				case Enum e:
					Write(writer, Convert.ChangeType(e, Enum.GetUnderlyingType(e.GetType())));
					break;
				case IDictionary dictionary:
					writer.WriteStartObject();
					foreach (DictionaryEntry entry in dictionary)
					{
						writer.WritePropertyName(entry.Key.ToString());
						Write(writer, entry.Value);
					}
					writer.WriteEndObject();
					break;
				case IList list:
					writer.WriteStartArray();
					foreach (var item in list)
						Write(writer, item);
					writer.WriteEndArray();
					break;
				case sbyte or byte or short or ushort or int or uint or long:
					writer.WriteNumberValue(Convert.ToInt64(value));
					break;
				case ulong u:
					writer.WriteNumberValue(u);
					break;
				case decimal m:
					writer.WriteNumberValue(m);
					break;
				case float f when float.IsFinite(f):
					writer.WriteNumberValue(f);
					break;
				case double d when double.IsFinite(d):
					writer.WriteNumberValue(d);
					break;
				case float or double:
					// NaN and the infinities have no JSON number; they go as their names.
					writer.WriteStringValue(Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture));
					break;
				default:
					writer.WriteStringValue(value.ToString());
					break;
			}
		}
	}
}
