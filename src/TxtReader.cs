using System.Collections.Generic;

/// <summary>
/// Texts of the game by key, from the strings table (key, value), read once.
/// </summary>
public class TxtReader
{
	static Dictionary<string, CSVKeyValuePair> texts;

	/// <summary>
	/// A key with no row gives the key itself.
	/// </summary>
	public static string LocalString(string key)
	{
		if (texts == null)
			texts = ReadPairs("strings");
		CSVKeyValuePair text;
		return texts.TryGetValue(key, out text) ? text.value : key;
	}

	/// <summary>
	/// A key, value table of the resources, by key.
	/// </summary>
	public static Dictionary<string, CSVKeyValuePair> ReadPairs(string name)
	{
		Dictionary<string, CSVKeyValuePair> pairs = new Dictionary<string, CSVKeyValuePair>();
		foreach (Dictionary<string, string> row in CSVLoad.ReadCsvResource(name))
		{
			CSVKeyValuePair pair = new CSVKeyValuePair();
			pair.key = row["key"];
			pair.value = row["value"];
			pairs[pair.key] = pair;
		}
		return pairs;
	}
}
