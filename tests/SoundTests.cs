// SoundMgr plays background, foreground and effect sounds from Resources, with SoundConfig.json,
// the language fallback, the background fade, and stopping.
using UnityEngine;
using Xunit;

public class SoundTests {
	static int Effects() {
		// The manager keeps two fixed sources and adds one per playing effect, so subtracting 2
		// gives the number of effects.
		return SoundMgr.sharedSoundMgr.GetComponents<AudioSource>().Length - 2;
	}

	[Fact]
	public void FlipGamePlaysItsMusicAndBackStopsAll() {
		Support.Load("FlipGameScene");
		Assert.True(Support.Printed("[sound] play bgm (loop)"));
		Assert.True(SoundMgr.bgSoundSource.isPlaying);
		Assert.True(Support.Printed("[sound] play title"));
		// An effect started just before leaving must be gone after the back tap.
		SoundMgr.PlaySound("flipgame/shareAudio/click");
		Support.Do("tap back", "wait 1");
		Assert.True(Support.Printed("[sound] stop bgm"));
		Assert.False(SoundMgr.bgSoundSource.isPlaying);
		Assert.Equal(0, Effects());
		Assert.True(Support.Printed("[scene] ChapterPickScene"));
	}

	[Fact]
	public void EffectsFallBackToTheLanguageTakeTheConfigAndGoAway() {
		Support.Load("FlipGameScene");
		string language = Language.currentLanguage;
		try {
			Language.currentLanguage = "cn";
			// With "cn" the clip found is the suffixed great_cn. With "en" no clip exists, so the
			// call returns null and logs a warning that names the path and the language.
			Assert.Equal("great_cn", SoundMgr.PlaySound("flipgame/shareAudio/great").name);
			Language.currentLanguage = "en";
			Assert.Null(SoundMgr.PlaySound("flipgame/shareAudio/great"));
			Assert.True(Support.Printed("[warning] \"flipgame/shareAudio/great(en)\" can't be played"));
			// An unknown foreground path returns null.
			Assert.Null(SoundMgr.PlayFGSound("flipgame/shareAudio/none"));
		} finally {
			Language.currentLanguage = language;
		}
		SoundMgr.StopAllEffectSounds();
		AudioClip click = SoundMgr.PlaySound("flipgame/shareAudio/click");
		SoundMgr.PlaySound("flipgame/shareAudio/left");
		AudioSource[] sources = SoundMgr.sharedSoundMgr.GetComponents<AudioSource>();
		// click plays at 0.8 and left at 1, so volume is set per clip.
		Assert.Equal(0.8f, sources[2].volume);
		Assert.Equal(1f, sources[3].volume);
		Assert.True(sources[2].isPlaying);
		// Waiting the clip's length plus 1.2 s lets finished effect sources be removed. Invariant
		// culture writes the number with a dot on any machine.
		Support.Do("wait " + (click.length + 1.2f).ToString(System.Globalization.CultureInfo.InvariantCulture));
		Assert.Equal(0, Effects());
		Assert.Equal("click", SoundMgr.PlayFGSound("flipgame/shareAudio/click", true).name);
		Assert.Equal(0.8f, SoundMgr.fgSoundSource.volume);
		Assert.True(SoundMgr.fgSoundSource.loop);
		SoundMgr.StopFGSound();
		Assert.False(SoundMgr.fgSoundSource.isPlaying);
	}

	[Fact]
	public void BackgroundFadesAndANewTuneCancelsTheFade() {
		Support.Load("FlipGameScene");
		// The fade goes to 0.2 over 0.5 s. At 0.3 s the volume is in between, and by 0.8 s it has
		// reached 0.2.
		SoundMgr.FadeBGSound(0.2f, 0.5f);
		Support.Do("wait 0.3");
		Assert.InRange(SoundMgr.bgSoundSource.volume, 0.3f, 0.9f);
		Support.Do("wait 0.5");
		Assert.Equal(0.2f, SoundMgr.bgSoundSource.volume, 3);
		SoundMgr.FadeBGSound(0, 1);
		Support.Do("wait 0.2");
		// Starting a tune partway through a fade cancels the fade, and the volume returns to 1.
		SoundMgr.PlayBGSound("flipgame/abc/bgm");
		Support.Do("wait 1");
		Assert.Equal(1f, SoundMgr.bgSoundSource.volume);
		Assert.True(SoundMgr.bgSoundSource.isPlaying);
		SoundMgr.StopBGSound();
		Assert.False(SoundMgr.bgSoundSource.isPlaying);
	}
}
