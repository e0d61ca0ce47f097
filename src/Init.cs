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
			settings = TxtReader.ReadPairs("settings");
		CSVKeyValuePair setting;
		return settings.TryGetValue(key, out setting) ? setting.value : def;
	}
}
