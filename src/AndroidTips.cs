using UnityEngine;

public class AndroidTips {
	/// <summary>
	/// 网络没有开启
	/// </summary>
	public const string Network_Not_Reachable = "您好像没有开启网络功能，请打开WIFI或3G/4G";


	public const string Pay_Success = "购买成功";
	/// <summary>
	/// 支付失败
	/// </summary>
	public const string Pay_Fail = "购买失败，错误码为：{0}";
	/// <summary>
	/// 正在验证购买
	/// </summary>
	public const string Pay_Verify = "处理中...";

	public const string Validation_Fail = "您的产品信息可能被篡改，请关闭应用后重新/恢复购买";
	/// <summary>
	/// 支付宝支付激活失败
	/// </summary>
	public const string Activation_Fail = "请求服务器激活错误，请联系客服。错误码为：{0}";

	public const string Restore_Success = "恢复购买成功";
	/// <summary>
	/// 没有找到支付宝订单
	/// </summary>
	public const string Not_Alipay_OrderInfo = "没有找到您的订单信息, 请检查该支付宝账号是否已经购买{0}的产品";
	/// <summary>
	/// 订单激活次数超过限制
	/// </summary>
	public const string Order_Activation_Limit = "该订单号激活次数超过限制";
	/// <summary>
	/// 设备已经激活，不需要重新激活
	/// </summary>
	public const string Device_Has_Activation = "该设备已经激活，不需要重新激活";
	/// <summary>
	/// 未安装支付宝
	/// </summary>
	public const string Not_Alipay_Client = "登陆失败，请检查是否安装了支付宝客户端";

	public const string Info_Forgery = "您可能是盗版软件的受害者，请关注（星光乐园Belvator），联系客服";

	public const string Purchase_Exists = "您已购买";

}
