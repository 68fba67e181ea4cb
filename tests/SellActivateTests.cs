// Sell activation: SellActivate.Check, Activate and CodeActivate against the refusing
// install service, Pay, typing into the SellTextFields, and CheckInput's label and completed button.
using UnityEngine;
using Xunit;

public class SellActivateTests {
	const string Alert = "[device] com.dorrano.androidplugins.AlertUtils._showAlert(";

	[Fact]
	public void CheckLoadsTheActivationSceneWhenUnpaidAndRemembersTheScene() {
		Support.Load("FlipGameScene");
		try {
			// While unpaid, Check returns true, loads the activation scene and remembers the
			// current scene as the one to return to.
			Assert.True(SellActivate.Check());
			Host.Run(0.1f);
			Assert.Equal("SellActivateScene", Application.loadedLevelName);
			Assert.Equal("FlipGameScene", SellActivate.backScene);

			UnitySecurity.isPurchased = true;
			// Once paid, Check returns false and loads nothing; the scene log still shows a single
			// load.
			Assert.False(SellActivate.Check());
			Host.Run(0.1f);
			Assert.Equal("SellActivateScene", Application.loadedLevelName);
			Assert.Equal(1, Support.Count("[scene] SellActivateScene"));
		} finally {
			UnitySecurity.isPurchased = false;
			// backScene is static and is not reset by Load, so it is cleared here.
			SellActivate.backScene = string.Empty;
		}
	}

	[Fact]
	public void RefusedActivationsAlertAndPayOpensTheShop() {
		Support.Load("SellActivateScene");
		// Each typed field opens the default keyboard once, which makes two openings.
		Support.Do("type user someone", "type password secret");
		Assert.Equal("someone", SellTextField.Find("user").text);
		Assert.Equal("secret", Host.FindAny("password").GetComponent<TextMesh>().text);
		Assert.Equal(2, Support.Count("[keyboard] open Default"));

		Support.Do("tap activate", "wait 0.5");
		// A refused account gets a confirm dialog whose second button calls SellActivate.Pay by
		// name.
		Assert.True(Support.Printed(Alert.Replace("showAlert", "showConfirm") + "\"\", \"该账号尚未购买此产品\", \"取消\", \"购买\", \"SellActivate\", \"Pay\")"));
		Support.Do("send SellActivate Pay");
		Assert.True(Support.Printed("[app] OpenURL https://install.example/"));

		// A refused install code shows a plain alert. The pay button then opens the same URL
		// again, making two openings.
		Support.Do("type installcode 123456", "tap codeactivate", "wait 0.5");
		Assert.True(Support.Printed(Alert + "\"\", \"安装码无效\", \"OK\", \"\", \"\")"));
		Support.Do("tap pay");
		Assert.Equal(2, Support.Count("[app] OpenURL https://install.example/"));
		Assert.False(UnitySecurity.isPurchased);
		Assert.Equal("SellActivateScene", Application.loadedLevelName);
	}

	[Fact]
	public void OfflineActivationsAlertTheNetworkAndAnEmptyFieldShowsItsPlaceholder() {
		Support.Load("SellActivateScene");
		// Typing an empty text after some text brings back the gray placeholder.
		Support.Do("type user someone", "type user ");
		TextMesh user = Host.FindAny("user").GetComponent<TextMesh>();
		Assert.Equal("用户名", user.text);
		Assert.Equal(Color.gray, user.color);

		// Both activations made offline give the same network alert, so it appears twice.
		Support.Do("offline", "tap activate", "tap codeactivate", "online");
		Assert.Equal(2, Support.Count(Alert + "\"\", \"激活失败，请检查是否连接到网络\", \"OK\", \"\", \"\")"));
		Assert.False(UnitySecurity.isPurchased);
	}

	[Fact]
	public void CheckInputShowsTheLabelOrTheCompletedButtonAsTextIsTyped() {
		Support.Load("SellActivateScene");
		GameObject label = Host.FindAny("label");
		GameObject completed = Host.FindAny("completed");
		Assert.True(label.activeSelf);
		Assert.False(completed.activeSelf);

		// Input is cut to its first 16 characters. With text present, the label hides and the
		// completed button shows.
		Support.Do("type checkinput 12345678901234567890");
		Assert.Equal("1234567890123456", Host.FindAny("checkinput").GetComponent<CheckInput>().text);
		Assert.False(label.activeSelf);
		Assert.True(completed.activeSelf);

		// Clearing the text reverses both.
		Support.Do("type checkinput ");
		Assert.True(label.activeSelf);
		Assert.False(completed.activeSelf);
	}

	[Fact]
	public void CheckInputOpensTheKeyboardEachTimeItIsFocused() {
		Support.Load("SellActivateScene");
		// Focus and unfocus, each followed by a step, happen twice. The count of 2 shows the
		// number pad opens on every focus, not just the first.
		for (int i = 0; i < 2; i++) {
			GUI.FocusControl("Text");
			Host.Step();
			GUI.FocusControl(string.Empty);
			Host.Step();
		}
		Assert.Equal(2, Support.Count("[keyboard] open NumberPad"));
	}
}
