/// <summary>
/// Holds one key string and one value string, with no behaviour of its own.
/// </summary>
public class CSVKeyValuePair  {
    public string key;
    public string value;
}
