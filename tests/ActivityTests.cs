// The activity gift of the Controls scene: it fetches the activity, shows its icon, pulses
// every 3 s and opens the activity's page when pressed; offline it stays hidden.
using UnityEngine;
using Xunit;

public class ActivityTests {
	[Fact]
	public void GiftShowsItsIconPulsesAndOpensTheActivity() {
		Support.Load("Controls");
		Button gift = Button.Find("activity");
		Assert.False(gift.hidden);
		Assert.Equal("gift", gift.GetComponent<Renderer>().sharedMaterial.mainTexture.name);
		Assert.False(Support.Printed("[animator] activity trigger start"));
		Support.Do("wait 2.5");
		Assert.Equal(1, Support.Count("[animator] activity trigger start"));

		Support.Do("tap activity");
		Assert.True(Support.Printed("[app] OpenURL http://www.belvator.example/activity/?bundle=com.belvator.english"));
	}

	[Fact]
	public void OfflineTheGiftStaysHiddenAndOpensNothing() {
		Support.Load("Controls");
		Support.Do("offline");
		try {
			Host.LoadScene("Controls");
			Host.Run(1);
			Button gift = Button.Find("activity");
			Assert.True(gift.hidden);
			Support.Do("tap activity");
			Assert.False(Support.Printed("[app] OpenURL"));
		} finally {
			Support.Do("online");
		}
	}
}
