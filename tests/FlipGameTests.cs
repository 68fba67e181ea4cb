// The flip-card game of FlipGameScene: cover, slide to flip, titles and word sounds, frame
// animation, next/prev, the end of the book, the menu, the guide finger and back to the lessons.
using UnityEngine;
using Xunit;

public class FlipGameTests {
	// The texture the object shows.
	static string TextureOf(string name) {
		// Returns null only when the material has no texture. Otherwise it returns the texture's
		// name, which may be empty.
		Texture texture = Host.FindAny(name).GetComponent<Renderer>().sharedMaterial.mainTexture;
		return texture == null ? null : texture.name;
	}

	[Fact]
	public void CoverSlideTitlesSoundsAnimationNextAndPrev() {
		Support.Load("FlipGameScene");
		GameObject cover = Host.FindAny("cover");
		Transform finger = Host.FindAny("finger").transform;
		Vector3 fingerHome = finger.localPosition;
		Assert.True(cover.activeSelf);
		// The slide button stays disabled while the cover is shown.
		Assert.False(Button.Find("slidebutton").buttonEnabled);

		Support.Do("wait 1.5", "tap coverbutton", "wait 0.5");
		Assert.False(cover.activeSelf);
		Assert.Equal("card_1_c", TextureOf("cardc0"));
		Assert.Equal("word_1_1_en", TextureOf("title1_en"));
		// After the cover tap, the guide finger moves away from its resting place.
		Assert.NotEqual(fingerHome, finger.localPosition);
		Support.Do("wait 0.5");
		Assert.True(Support.Printed("[sound] play voice_1_1_en") && Support.Printed("[sound] play voice_1_1_cn"));
		// "next" stays hidden until the first page has been flipped.
		Assert.False(Host.FindAny("next").activeSelf);

		Support.Do("drag slidebutton 0 -400", "wait 0.8");
		// Rotating up by flippart0's rotation gives y = -1, so the flip part has turned half a
		// revolution.
		Assert.Equal(-1f, (Host.FindAny("flippart0").transform.localRotation * Vector3.up).y, 3);
		Assert.Equal(1f, ImageView.Find("title2_en").opacity);
		Assert.Equal(0f, ImageView.Find("title1_en").opacity);
		Assert.True(Support.Printed("[sound] play voice_1_2_en") && Support.Printed("[sound] play voice_1_2_cn") && Support.Printed("[sound] play effect_1"));
		// Frame names for page 1 start with animate_1_.
		Assert.StartsWith("animate_1_", TextureOf("animate0"));
		Assert.True(Host.FindAny("next").activeSelf && Host.FindAny("pre").activeSelf);

		Support.Do("wait 2.4");
		// An empty name, not null: when the frame animation ends, animate0 still holds a texture,
		// one without a name.
		Assert.Equal(string.Empty, TextureOf("animate0"));
		Assert.Equal(fingerHome, finger.localPosition);
		Assert.Equal(0f, ImageView.Find("finger").opacity);

		// In this test odd pages show on cardc0 and even pages on cardc1, so page 2 is read from
		// cardc1.
		Support.Do("tap next", "wait 1");
		Assert.Equal("card_2_c", TextureOf("cardc1"));
		Assert.True(Support.Printed("[sound] play voice_2_1_en"));
		// A drag upward (+400) also flips the page and plays page 2's effect.
		Support.Do("drag slidebutton 0 400", "wait 1.5");
		Assert.True(Support.Printed("[sound] play effect_2"));

		Support.Do("tap pre", "wait 1");
		Assert.Equal("card_1_c", TextureOf("cardc0"));
		// Going back replays page 1's voice, so it has now been printed twice.
		Assert.Equal(2, Support.Count("[sound] play voice_1_1_en"));
	}

	[Fact]
	public void MenuOpensClosesJumpsAndBackLoadsTheLessons() {
		Support.Load("FlipGameScene");
		GameObject menu = Host.FindAny("menu");
		// The menu button does nothing while the cover is up.
		Support.Do("send FlipGame OnButtonClick menubutton");
		Assert.False(menu.activeSelf);

		Support.Do("wait 1.5", "tap coverbutton", "wait 1");
		Assert.True(Host.FindAny("menubutton").activeSelf);
		Support.Do("send FlipGame OnButtonClick menubutton");
		// An open menu sets SWMain.locked, and the back button clears it.
		Assert.True(menu.activeSelf && SWMain.locked);
		Assert.Equal(Vector3.zero, menu.transform.localPosition);
		Assert.True(Support.Printed("[sound] play left"));
		Support.Do("send FlipGame OnButtonClick menuback");
		Assert.False(menu.activeSelf || SWMain.locked);
		Assert.True(Support.Printed("[sound] play left2"));

		// The button name "3" jumps straight to page 3 and closes the menu.
		Support.Do("send FlipGame OnButtonClick menubutton", "send FlipGame OnButtonClick 3", "wait 1");
		Assert.False(menu.activeSelf || SWMain.locked);
		Assert.Equal("card_3_c", TextureOf("cardc0"));
		Assert.True(Support.Printed("[sound] play voice_3_1_en"));

		Support.Do("send FlipGame OnButtonClick menubutton", "send FlipGame OnButtonClick cover", "wait 1");
		Assert.True(Host.FindAny("cover").activeSelf);
		Assert.False(Host.FindAny("menubutton").activeSelf);
		// Returning to the cover plays the title sound a second time.
		Assert.Equal(2, Support.Count("[sound] play title"));

		Support.Do("wait 1.5", "tap back", "wait 1.5");
		Assert.True(Support.Printed("[scene] ChapterPickScene"));
		Assert.False(SWMain.locked);
	}

	// The paid path past the locked pages: the last page's next shows the end board, then the
	// book goes back to its cover.
	[Fact]
	public void EndOfTheBookGoesBackToTheCover() {
		Support.Load("FlipGameScene");
		// The static purchase flag opens the pages past the lock. The finally block resets it so
		// later tests see an unpurchased game.
		UnitySecurity.isPurchased = true;
		try {
			Support.Do("wait 1.5", "tap coverbutton", "wait 1");
			// Seven presses step through pages 2 to 8, each given 0.5 s to settle.
			for (int page = 2; page <= 8; page++) Support.Do("send FlipGame nextButtonPressed", "wait 0.5");
			Assert.Equal("card_8_c", TextureOf("cardc1"));
			Assert.False(Host.FindAny("bgEnd").activeSelf);

			// "next" on the last page shows the end board and locks SWMain instead of turning the
			// page.
			Support.Do("send FlipGame nextButtonPressed");
			Assert.True(Host.FindAny("bgEnd").activeSelf && Host.FindAny("star").activeSelf && SWMain.locked);
			Assert.True(Support.Printed("[sound] play audioend") && Support.Printed("[sound] play great"));
			Support.Do("wait 2.5");
			Assert.False(Host.FindAny("bgEnd").activeSelf || SWMain.locked);
			Assert.True(Host.FindAny("cover").activeSelf);
			Assert.Equal(2, Support.Count("[sound] play title"));
		} finally {
			UnitySecurity.isPurchased = false;
		}
	}
}
