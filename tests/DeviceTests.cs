// Native calls: each Android wrapper, AndroidCheck, AppInfo and UnityAlert reach the device
// with their class, method and arguments; AboutView, IOSIAP and RecordDetect do nothing off iOS.
using System;
using System.Collections.Generic;
using Belvator.AndroidBridge;
using Xunit;

public class DeviceTests {
	/// <summary>
	/// Start of every expected output line for a native call into this Java package. The class path
	/// and the camel-cased method name follow it, along with the arguments.
	/// </summary>
	const string Pkg = "[device] com.belvator.android.";
	/// <summary>
	/// Package that AppInfo and UnityAlert call, in place of the one above.
	/// </summary>
	const string Plugins = "[device] com.dorrano.androidplugins.";

	[Fact]
	public void EveryWrapperCallReachesTheDevice() {
		Support.Load("FlipGameScene");
		// Each pair is a call and the exact line it must print. GetBoolean without a default sends
		// False, and bools print as True/False. The float arguments of InitVideo arrive truncated
		// (1.6 → 1, 300.9 → 300). ShareLink and ShareImage turn true into "moments", while
		// ShareMusic turns false into an empty string. LENGTH_LONG goes out as 1.
		// AndroidMiTvPayKaraoke calls AndroidMiTvAppPay with a leading 0. All four S3Object
		// constructors reach the same Java class. The IsPurcased setter maps to setPurchased and
		// the getter to getPurchased.
		var calls = new (Action call, string shown)[] {
			(() => AndroidAlipayAuth.Instance.login("auth"), Pkg + "pay.alipay.AndroidAlipayAuth.login(\"auth\")"),
			(() => AndroidAlipayPay.Instance.pay("order"), Pkg + "pay.alipay.AndroidAlipayPay.pay(\"order\")"),
			(() => AndroidAudioUtil.Instance.AudioExistsAtPath("a.mp3"), Pkg + "utils.AndroidAudioUtil.audioExistsAtPath(\"a.mp3\")"),
			(() => AndroidAudioUtil.Instance.PlayAudio("a.mp3"), Pkg + "utils.AndroidAudioUtil.playAudio(\"a.mp3\")"),
			(() => AndroidAudioUtil.Instance.StopAudio(), Pkg + "utils.AndroidAudioUtil.stopAudio()"),
			(() => AndroidAudioUtil.Instance.PauseAudio(), Pkg + "utils.AndroidAudioUtil.pauseAudio()"),
			(() => AndroidAudioUtil.Instance.GetAudioLength("a.mp3"), Pkg + "utils.AndroidAudioUtil.getAudioLength(\"a.mp3\")"),
			(() => AndroidEncryptedSharedPreferencesUtil.Instance.PutString("k", "v"), Pkg + "utils.AndroidEncryptedSharedPreferencesUtil.putString(\"k\", \"v\")"),
			(() => AndroidEncryptedSharedPreferencesUtil.Instance.GetString("k", "d"), Pkg + "utils.AndroidEncryptedSharedPreferencesUtil.getString(\"k\", \"d\")"),
			(() => AndroidEncryptedSharedPreferencesUtil.Instance.PutBoolean("b", true), Pkg + "utils.AndroidEncryptedSharedPreferencesUtil.putBoolean(\"b\", True)"),
			(() => AndroidEncryptedSharedPreferencesUtil.Instance.GetBoolean("b"), Pkg + "utils.AndroidEncryptedSharedPreferencesUtil.getBoolean(\"b\", False)"),
			(() => AndroidMiTvAppGamePay.Instance.RequestUnRepeatPayMiBuy("o1", "p1"), Pkg + "xiaomi.AndroidMiTvAppGamePay.requestUnRepeatPayMiBuy(\"o1\", \"p1\")"),
			(() => AndroidMiTvAppLogin.Instance.RequestMiLogin(), Pkg + "xiaomi.AndroidMiTvAppLogin.requestMiLogin()"),
			(() => AndroidMiTvAppPay.Instance.SetUserPreview(true), Pkg + "xiaomi.AndroidMiTvAppPay.setUserPreview(True)"),
			(() => AndroidMiTvPayKaraoke.CreateOrderAndPay("o2", "song", 600, "desc", "x"), Pkg + "xiaomi.AndroidMiTvAppPay.createOrderAndPay(0, \"o2\", \"song\", 600, \"desc\", \"x\")"),
			(() => AndroidMiTvAppStatistics.Instance.InitializeMiStat("ch"), Pkg + "xiaomi.AndroidMiTvAppStatistics.initializeMiStat(\"ch\")"),
			(() => AndroidMiTvAppStatistics.Instance.InitializeMiStat("id", "key", "ch"), Pkg + "xiaomi.AndroidMiTvAppStatistics.initializeMiStat(\"id\", \"key\", \"ch\")"),
			(() => AndroidMiTvAppStatistics.Instance.RecordPageStart("Main"), Pkg + "xiaomi.AndroidMiTvAppStatistics.recordPageStart(\"Main\")"),
			(() => AndroidMiTvAppStatistics.Instance.RecordCountEvent("c", "k"), Pkg + "xiaomi.AndroidMiTvAppStatistics.recordCountEvent(\"c\", \"k\")"),
			(() => AndroidMiTvAppStatistics.Instance.RecordCalculateEvent("c", "k", 7), Pkg + "xiaomi.AndroidMiTvAppStatistics.recordCalculateEvent(\"c\", \"k\", 7)"),
			(() => AndroidMiTvAppStatistics.Instance.RecordStringPropertyEvent("c", "p", "v"), Pkg + "xiaomi.AndroidMiTvAppStatistics.recordStringPropertyEvent(\"c\", \"p\", \"v\")"),
			(() => AndroidMiTvAppStatistics.Instance.RecordNumericPropertyEvent("c", "p", "3"), Pkg + "xiaomi.AndroidMiTvAppStatistics.recordNumericPropertyEvent(\"c\", \"p\", \"3\")"),
			(() => AndroidPermissionUtil.Instance.RecordAudio(), Pkg + "utils.AndroidPermissionUtil.recordAudio()"),
			(() => AndroidPush.Instance.register(), Pkg + "tencent.AndroidPush.register()"),
			(() => AndroidRecordUtil.Instance.RequestRecordPermission(), Pkg + "utils.AndroidRecordUtil.requestRecordPermission()"),
			(() => AndroidRecordUtil.Instance.InitRecord("r.wav"), Pkg + "utils.AndroidRecordUtil.initRecord(\"r.wav\")"),
			(() => AndroidRecordUtil.Instance.StartRecord(), Pkg + "utils.AndroidRecordUtil.startRecord()"),
			(() => AndroidRecordUtil.Instance.GetIsRecording(), Pkg + "utils.AndroidRecordUtil.getIsRecording()"),
			(() => AndroidRecordUtil.Instance.GetRecordVolume(), Pkg + "utils.AndroidRecordUtil.getRecordVolume()"),
			(() => AndroidRecordUtil.Instance.GetRecordTime(), Pkg + "utils.AndroidRecordUtil.getRecordTime()"),
			(() => AndroidRecordUtil.Instance.StopRecord(), Pkg + "utils.AndroidRecordUtil.stopRecord()"),
			(() => new S3Object("k1").Download("/tmp/k1"), Pkg + "aws.S3Object.download(\"/tmp/k1\")"),
			(() => new S3Object("k1", "bucket").Pause(), Pkg + "aws.S3Object.pause()"),
			(() => new S3Object("k1", "bucket", S3Base.Region.CN_Beijing).Resume(), Pkg + "aws.S3Object.resume()"),
			(() => new S3Object("k1", "bucket", "cn-north-1", "iam", "secret").Cancel(), Pkg + "aws.S3Object.cancel()"),
			(() => AndroidSecurity.Instance.IsPurcased = false, Pkg + "crypto.AndroidSecurity.setPurchased(False)"),
			(() => { bool unused = AndroidSecurity.Instance.IsPurcased; }, Pkg + "crypto.AndroidSecurity.getPurchased()"),
			(() => AndroidToastUtil.Instance.MakeToast("hi", AndroidToastUtil.Duration.LENGTH_LONG), Pkg + "utils.AndroidToastUtil.showToast(\"hi\", 1)"),
			(() => AndroidUtil.Instance.GetPackageName(), Pkg + "utils.AndroidUtil.getPackageName()"),
			(() => AndroidUtil.Instance.GetVersionName(), Pkg + "utils.AndroidUtil.getVersionName()"),
			(() => AndroidVideoUtil.Instance.InitVideo("v.mp4", 1.6f, 2, 300.9f, 200), Pkg + "utils.AndroidVideoUtil._initVideo(\"v.mp4\", 1, 2, 300, 200)"),
			(() => AndroidVideoUtil.Instance.Play(), Pkg + "utils.AndroidVideoUtil._play()"),
			(() => AndroidVideoUtil.Instance.Pause(), Pkg + "utils.AndroidVideoUtil._pause()"),
			(() => AndroidVideoUtil.Instance.Stop(), Pkg + "utils.AndroidVideoUtil._stop()"),
			(() => AndroidVideoUtil.Instance.RemoveVideo(), Pkg + "utils.AndroidVideoUtil._removeVideo()"),
			(() => AndroidVideoUtil.Instance.SetCallbackGameObject("tv", "Done", "Ready"), Pkg + "utils.AndroidVideoUtil._setCallbackGameObject(\"tv\", \"Done\", \"Ready\")"),
			(() => AndroidWechat.Instance.IsWXAppInstalled(), Pkg + "wechat.AndroidWechat.isWXAppInstalled()"),
			(() => AndroidWechat.Instance.SetAppCode("wx1"), Pkg + "wechat.AndroidWechat.setAppCode(\"wx1\")"),
			(() => AndroidWechat.Instance.ShareLink("t", "http://u", "th.png", true), Pkg + "wechat.AndroidWechat.shareLink(\"t\", \"http://u\", \"th.png\", \"moments\")"),
			(() => AndroidWechat.Instance.ShareMusic("t", "m", "md", "d", "th.png", false), Pkg + "wechat.AndroidWechat.shareMusic(\"t\", \"m\", \"md\", \"d\", \"th.png\", \"\")"),
			(() => AndroidWechat.Instance.ShareImage("t", "d", "i.png", true), Pkg + "wechat.AndroidWechat.shareImage(\"t\", \"d\", \"i.png\", \"moments\")"),
			(() => AndroidCheck.getInstant.getVersion(), "[device] com.unity3d.player.UnityPlayer.currentActivity.getVersion()"),
			(() => AndroidCheck.getInstant.getPackage(), "[device] com.unity3d.player.UnityPlayer.currentActivity.getPackage()"),
			(() => AndroidCheck.getInstant.showAlert("t", "m", "go", "Done", "No", "Yes"), "[device] com.unity3d.player.UnityPlayer.currentActivity.showAlert(\"t\", \"m\", \"go\", \"Done\", \"No\", \"Yes\")"),
			(() => AppInfo.GetBundleIdentifier(), Plugins + "AppUtils._getPackageName()"),
			(() => AppInfo.GetVersion(), Plugins + "AppUtils._getVersionName()"),
			(() => UnityAlert.ShowAlert("t", "m", "Got it", "go", "Done"), Plugins + "AlertUtils._showAlert(\"t\", \"m\", \"Got it\", \"go\", \"Done\")"),
			(() => UnityAlert.ShowConfirm("t", "m", "No", "Yes", "go", "Done"), Plugins + "AlertUtils._showConfirm(\"t\", \"m\", \"No\", \"Yes\", \"go\", \"Done\")"),
		};
		foreach (var c in calls) {
			// Output is emptied before each call, so a line printed by an earlier call cannot
			// satisfy this call's check.
			Support.Output.Clear();
			c.call();
			// Passing the expected line as the message names the failing call in the report.
			Assert.True(Support.Printed(c.shown), c.shown);
		}
		// The names returned for callbacks: the GameObject "AndroidBridgeObject" and the method
		// "Bridge". Both are read from two different wrappers.
		Assert.Equal("AndroidBridgeObject", AndroidAlipayPay.Instance.GetGameObjectName());
		Assert.Equal("Bridge", AndroidAlipayAuth.Instance.GetCallbackMethodName());
	}

	// JNI takes no C# dictionary: the event's arguments go as a Java map.
	[Fact]
	public void EventArgumentsGoAsAJavaMap() {
		Support.Load("FlipGameScene");
		Dictionary<string, string> args = new Dictionary<string, string> { { "level", "1" }, { "page", "3" } };
		// The overloads that take a dictionary. Each call builds its own Java map, so every put is
		// expected once per call, which makes 2 in total.
		AndroidMiTvAppStatistics.Instance.RecordCountEvent("c", "k", args);
		AndroidMiTvAppStatistics.Instance.RecordCalculateEvent("c", "k", 7, args);
		Assert.Equal(2, Support.Count("[device] java.util.HashMap.put(\"level\", \"1\")"));
		Assert.Equal(2, Support.Count("[device] java.util.HashMap.put(\"page\", \"3\")"));
		// In the printed call, the map argument appears as its Java class name, not as its
		// contents.
		Assert.True(Support.Printed(Pkg + "xiaomi.AndroidMiTvAppStatistics.recordCountEvent(\"c\", \"k\", java.util.HashMap)"));
		Assert.True(Support.Printed(Pkg + "xiaomi.AndroidMiTvAppStatistics.recordCalculateEvent(\"c\", \"k\", 7, java.util.HashMap)"));
	}

	[Fact]
	public void IosOnlyCallsDoNothingOnAndroid() {
		Support.Load("FlipGameScene");
		// Covers both about-view languages and the full purchase sequence: callback name, product
		// request, pay and restore.
		AboutView.ShowAboutView(AboutViewLanguage.CN);
		AboutView.ShowAboutView(AboutViewLanguage.EN);
		IOSIAP.SetCallbackObjectName("AndroidBridgeObject");
		IOSIAP.RequestProduct("letters");
		IOSIAP.Pay("letters");
		IOSIAP.RestorePayment();
		RecordDetect.RequestRecordPermission("AndroidBridgeObject", "OnRecord");
		// Neither a native call nor an exception may appear, so each of these returns quietly on
		// this platform.
		Assert.False(Support.Printed("[device]"));
		Assert.False(Support.Printed("[exception]"));
	}
}
