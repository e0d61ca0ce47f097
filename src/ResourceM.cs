/*
 * Wraps Unity's WWW: Download starts fetching url and returns the pending request.
 */
using UnityEngine;

public class ResourceM
{
	public static WWW Download(string url)
	{
		return new WWW(url);
	}
}
