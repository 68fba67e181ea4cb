/*
 * Builds backend endpoint strings for Alipay order, auth and activation requests by joining the
 * base address, a path and the bundle id.
 */
using Belvator.AndroidBridge;

public class UrlManager
{
	public const string BUNDLEID = "com.belvator.letters";

	/// <summary>
	/// backEnd（开发/生产） + 接口
	/// </summary>
	public const string BASE_DEBUG = "http://dev.belvator.example/v1/";
	public const string BASE_RELEASE = "http://api.belvator.example/v1/";
	public const string BASE = "http://api.belvator.example/v1/";




	public const string CHINESE_ALIPAY_GET_ORDER = BASE + "alipay/order?bundle=" + BUNDLEID;
	public const string CHINESE_ALIPAY_GET_AUTH = BASE + "alipay/auth?bundle=" + BUNDLEID;
	/// <summary>
	/// Static readonly rather than const because it appends the runtime DeviceUUID; the value is
	/// fixed once the class is initialized.
	/// </summary>
	public static readonly string CHINESE_ALIPAY_GET_ACTIVATION = BASE + "alipay/activation?bundle=" + BUNDLEID + "&device_uuid=" + AndroidInterfaceBridge.DeviceUUID; //保证用户安福价购买的激活和之后购买之后的激活使用同一款产品
	public const string CHINESE_ALIPAY_POST_ACTIVATION = BASE + "alipay/activation";


	#region class member functions

	public UrlManager ()
	{
	}

	#endregion
	

}
