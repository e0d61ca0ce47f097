using System.Collections.Generic;

/// <summary>
/// Start settings from the settings table (key, value), read once.
/// </summary>
public class Init
{
	static Dictionary<string, CSVKeyValuePair> settings;

	public static string GetInitSetting(string key, string def)
	{
		if (settings == null)
		{
			settings = new Dictionary<string, CSVKeyValuePair>();
			foreach (Dictionary<string, string> row in CSVLoad.ReadCsvResource("settings"))
			{
				CSVKeyValuePair pair = new CSVKeyValuePair();
				pair.key = row["key"];
				pair.value = row["value"];
				settings[pair.key] = pair;
			}
		}
		CSVKeyValuePair setting;
		return settings.TryGetValue(key, out setting) ? setting.value : def;
	}
}
