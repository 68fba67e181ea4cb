// Page locks and the free code: the code prompt from page 3 and the menu's locked covers.
// The code check stays in force: neither the code nor its saved record is ever given here.
using UnityEngine;
using Xunit;

public class PageLockTests {
	static GameObject Lock(int cover) {
		return Host.FindAny("Grid/cover" + cover + "/lock");
	}

	// Opens the book and turns to the page, one next at a time.
	static void TurnTo(int page) {
		Support.Do("wait 1.5", "tap coverbutton", "wait 1");
		for (int p = 2; p <= page; p++) Support.Do("send FlipGame nextButtonPressed", "wait 0.5");
	}

	[Fact]
	public void CodePromptFromPage3KeepsTheLockOnAWrongCode() {
		Support.Load("FlipGameScene");
		GameObject prompt = Host.FindAny("QcodeTip");
		TurnTo(3);
		Assert.False(prompt.activeSelf);

		Support.Do("send FlipGame nextButtonPressed");
		Assert.True(prompt.activeSelf && SWMain.locked);
		Assert.False(Support.Printed("[sound] play voice_4_1_en"));

		Support.Do("type codeinput 0000");
		Assert.True(prompt.activeSelf && Lock(4).activeSelf);
		Assert.NotNull(Host.FindAny("Grid/free"));
		Assert.False(AppPrefs.GetBool("IsGetFree", false));
		Assert.False(Support.Printed("showToast"));

		Support.Do("send FlipGame OnButtonClick backbutton");
		Assert.False(prompt.activeSelf || SWMain.locked);
		Support.Do("send FlipGame nextButtonPressed");
		Assert.True(prompt.activeSelf);
		Assert.Equal(1, Support.Count("[sound] play voice_3_1_en"));
	}

	// The menu's locked covers: up to cover 5 the code prompt, past it the purchase tip.
	[Fact]
	public void LockedCoversInTheMenuAskForTheCodeOrThePurchase() {
		Support.Load("FlipGameScene");
		TurnTo(1);
		Support.Do("send FlipGame OnButtonClick menubutton", "send FlipGame OnButtonClick 5");
		Assert.True(Host.FindAny("QcodeTip").activeSelf);
		Assert.False(Host.FindAny("PurchaseTip").activeSelf);
		Support.Do("send FlipGame OnButtonClick backbutton", "send FlipGame OnButtonClick 6");
		Assert.True(Host.FindAny("PurchaseTip").activeSelf);
		Assert.True(Host.FindAny("menu").activeSelf);
		Assert.False(Support.Printed("[sound] play voice_5_1_en") || Support.Printed("[sound] play voice_6_1_en"));
	}
}
