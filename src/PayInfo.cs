/*
 * Holds one price, name and pay-info string, filled by SecurityCheck from the order response and
 * shared through the static Info property.
 */
using UnityEngine;

public class PayInfo
{
	private static PayInfo info;

	public static PayInfo Info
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

	public string price;
	public string name;
	public string payInfo;

	public PayInfo(string price, string name, string payInfo)
	{
		this.price = price;
		this.name = name;
		this.payInfo = payInfo;
	}
}
