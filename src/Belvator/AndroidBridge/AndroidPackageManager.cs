namespace Belvator.AndroidBridge
{
	/// <summary>
	/// 用于标识具体的安卓包，native（原生）的桥脚本
	/// 也要依据此类生成包名来定位自身
	/// </summary>
	public class AndroidPackageManager
	{
		static readonly string ANDROID = "com.belvator.android";

		/// <summary>
		/// 基本
		/// </summary>
		public static readonly string BASE = ANDROID + ".base";

		/// <summary>
		/// 小米
		/// </summary>
		public static readonly string XIAO_MI = ANDROID + ".xiaomi";

		/// <summary>
		/// 加密与解密
		/// </summary>
		public static readonly string CRYPTO = ANDROID + ".crypto";

		/// <summary>
		/// 工具
		/// </summary>
		public static readonly string UTIL = ANDROID + ".utils";

		/// <summary>
		/// 微信
		/// </summary>
		public static readonly string WECHAT = ANDROID + ".wechat";

		/// <summary>
		/// Amazon Web Services
		/// </summary>
		public static readonly string AWS = ANDROID + ".aws";

		/// <summary>
		/// 支付宝付款相关
		/// </summary>
		public static readonly string PAY_ALIPAY = ANDROID + ".pay.alipay";

		/// <summary>
		/// 腾讯服务（不同于QQSpace）
		/// </summary>
		public static readonly string TENCENT = ANDROID + ".tencent";


	}
}
