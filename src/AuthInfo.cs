/*
 * Wraps one auth string and keeps a single shared instance in the static Info property.
 */
using UnityEngine;

public class AuthInfo
{
	private static AuthInfo info;

	public static AuthInfo Info
	{
		get
		{
			return info;
		}

		set
		{
			info = value;
		}
	}
	
	public string authInfo;

	public AuthInfo(string authInfo)
	{
		this.authInfo = authInfo;
	}
}
