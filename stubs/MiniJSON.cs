// Stands in for the MiniJSON decoder that the Unity project kept in its Assets.
using System.Collections;
using System.Text.Json;

/// <summary>
/// JsonDecode turns JSON text into Hashtable (objects), ArrayList (arrays), double (numbers), bool,
/// string and null, as MiniJSON does; text that is not JSON gives null.
/// </summary>
public class MiniJSON
{
	public static object JsonDecode(string json)
	{
		if (json == null)
			return null;
		try
		{
			using (JsonDocument theDocument = JsonDocument.Parse(json))
			{
				return ToObject(theDocument.RootElement);
			}
		}
		catch (JsonException)
		{
			return null;
		}
	}

	private static object ToObject(JsonElement inElement)
	{
		switch (inElement.ValueKind)
		{
		case JsonValueKind.Object:
			Hashtable theTable = new Hashtable();
			foreach (JsonProperty theProperty in inElement.EnumerateObject())
				theTable[theProperty.Name] = ToObject(theProperty.Value);
			return theTable;
		case JsonValueKind.Array:
			ArrayList theList = new ArrayList();
			foreach (JsonElement theItem in inElement.EnumerateArray())
				theList.Add(ToObject(theItem));
			return theList;
		case JsonValueKind.Number:
			return inElement.GetDouble();
		case JsonValueKind.String:
			return inElement.GetString();
		case JsonValueKind.True:
			return true;
		case JsonValueKind.False:
			return false;
		default:
			return null;
		}
	}
}
