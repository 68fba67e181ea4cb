// Exit and statistics: the back key twice quits with the toast between, a single press wears
// off after 2 s, and the statistics page ends on pause and quit and starts again on resume.
using Xunit;

public class ExitTests {
	const string Hint = "AndroidToastUtil.showToast(\"双击返回按钮退出\", 0)";
	const string PageEnd = "[device] com.belvator.android.xiaomi.AndroidMiTvAppStatistics.recordPageEnd()";

	[Fact]
	public void BackTwiceQuitsAndStatisticsFollowPauseResumeAndQuit() {
		Support.Load("FlipGameScene");
		Support.Do("pause");
		Assert.Equal(1, Support.Count(PageEnd));
		Support.Do("resume");
		Assert.True(Support.Printed("[device] com.belvator.android.xiaomi.AndroidMiTvAppStatistics.recordPageStart(\"MainActivity\")"));

		Support.Do("key escape");
		Assert.Equal(1, Support.Count(Hint));
		Support.Do("wait 2", "key escape");
		Assert.Equal(2, Support.Count(Hint));
		Assert.False(Support.Printed("[app] Quit"));

		Support.Do("key escape");
		Assert.True(Support.Printed("[app] Quit"));
		Assert.Equal(2, Support.Count(Hint));
		Assert.Equal(2, Support.Count(PageEnd));
	}
}
