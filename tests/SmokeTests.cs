using Xunit;

public class SmokeTests {
	[Fact]
	public void FlipGameStarts() {
		Support.Load("FlipGameScene");
		Assert.True(Support.Printed("[sound] play title"));
	}
}
