// The UI views (meshes, materials, SizeToFit, textures) and frame animation.
using System.Text;
using UnityEngine;
using Xunit;

/// <summary>
/// The facts load the Controls scene through Support and advance time with Host. They then read
/// each view back through its Renderer material and MeshFilter mesh, so each check covers what
/// reaches rendering and not just the view's own fields.
/// </summary>
public class ViewTests {
	/// <summary>
	/// Reads sharedMaterial rather than material, because Unity's material getter would make a
	/// per-object copy instead of returning what the view assigned.
	/// </summary>
	static Material MaterialOf(Component c) {
		return c.GetComponent<Renderer>().sharedMaterial;
	}

	/// <summary>
	/// Uses sharedMesh for the same reason, since Unity's mesh getter would clone the mesh under
	/// test.
	/// </summary>
	static Mesh MeshOf(Component c) {
		return c.GetComponent<MeshFilter>().sharedMesh;
	}

	[Fact]
	public void ControlsViewsShowTheirTexturesProgressAndDots() {
		Support.Load("Controls", 1.2f);
		ImageView photo = ImageView.Find("photo");
		Assert.Equal("card_1_a", photo.texture.name);
		Assert.Same(photo.texture, MaterialOf(photo).mainTexture);
		Assert.Equal(new Vector3(130, 75, 0), MeshOf(photo).vertices[2]);
		ProgressView progress = ProgressView.Find("progress");
		Assert.Equal(0.75f, progress.progress, 3);
		Assert.Equal(0.75f, progress.progressBar.transform.localScale.x, 3);
		Assert.Equal("progressfg", MaterialOf(progress.progressBar).mainTexture.name);
		int[] fans = MeshOf(CircleProgressView.Find("circle")).triangles;
		// Each fan triangle is taken to use centre vertex 0 once plus two other vertices, so
		// dividing the non-zero indices by two counts triangles. The expected count is 64 / 4 =
		// 16.
		Assert.Equal(64 / 4, System.Array.FindAll(fans, i => i != 0).Length / 2);
		Transform dots = GameObject.Find("pagecontrol").transform;
		Assert.Equal(3, dots.childCount);
		Assert.Equal("currentdot", MaterialOf(dots.Find("page0")).mainTexture.name);
		Assert.Equal("dot", MaterialOf(dots.Find("page2")).mainTexture.name);
		GameObject field = GameObject.Find("textfield");
		// The newline in the typed input is expected to be dropped, so once 0.1 s has run the
		// field reads abcd.
		Host.TypeInGui(field, "ab\ncd");
		Host.Run(0.1f);
		Assert.Equal("abcd", field.GetComponent<TextField>().text);
	}

	[Fact]
	public void TexturesComeFromUrlsAndMissingOnesShowClear() {
		Support.Load("Controls");
		Button button = Button.Find("button");
		// With the trailing argument 2, a texture 64 pixels wide is expected to give a button 32
		// wide, since 64 / 2 = 32.
		button.LoadTextureAsyn("http://s3.cn-north-1.amazonaws.com.cn/dorranos3/activity/gift.png", 2);
		ImageView photo = ImageView.Find("photo");
		// A path that loads nothing leaves texture null, and the material falls back to
		// View.clearTexture.
		photo.LoadTextureAsyn("flipgame/abc/missing.jpg");
		Host.Run(0.5f);
		Assert.Equal(64, button.texture.width);
		Assert.Same(button.texture, MaterialOf(button).mainTexture);
		Assert.Equal(32, button.width);
		Assert.Null(photo.texture);
		Assert.Same(View.clearTexture, MaterialOf(photo).mainTexture);
	}

	[Fact]
	public void ProgressClampsSnapsToBlocksAndReverses() {
		Support.Load("Controls", 1.2f);
		ProgressView progress = ProgressView.Find("progress");
		// Values outside 0 to 1 are clamped. Setting 1.5 reads back as 1, and -0.5 scales the bar
		// to 0.
		progress.progress = 1.5f;
		Assert.Equal(1f, progress.progress);
		progress.progress = -0.5f;
		Assert.Equal(0f, progress.progressBar.transform.localScale.x);
		// With four blocks, 0.3 snaps down to a whole block: 0.3 × 4 = 1.2, which drops to 1, and
		// 1 / 4 = 0.25.
		progress.progressBlock = 4;
		progress.progress = 0.3f;
		Assert.Equal(0.25f, progress.progressBar.transform.localScale.x);
		progress.reverseProgress = true;
		// Reversing moves the first UV to 1 − 0.25 = 0.75.
		Assert.Equal(new Vector2(0.75f, 0), MeshOf(progress.progressBar).uv[0]);
		CircleProgressView circle = CircleProgressView.Find("circle");
		// Setting 2 reads back as 0.25, not 1, so the circle does not clamp the way the bar does.
		circle.progress = 2;
		Assert.Equal(0.25f, circle.progress);
	}

	[Fact]
	public void SizeToFitAndMeshShapesFollowTheView() {
		Support.Load("Controls");
		ImageView photo = ImageView.Find("photo");
		// The bound is square, yet the result is 130 by 75, so the height follows the texture's
		// proportions.
		photo.SizeToFit(new Vector2(130, 130));
		Assert.Equal(new Vector2(130, 75), new Vector2(photo.width, photo.height));
		photo.anchorPoint = Vector2.zero;
		photo.meshType = MeshType.Rectangle;
		Assert.Equal(new Vector3(130, 75, 0), MeshOf(photo).vertices[2]);
		photo.meshType = MeshType.Ellipse;
		// An ellipse has one more vertex than ellipseFans.
		Assert.Equal(photo.ellipseFans + 1, MeshOf(photo).vertexCount);
		photo.meshType = MeshType.Extendable;
		Assert.Equal(16, MeshOf(photo).vertexCount);
		Mask mask = new GameObject("mask").AddComponent<Mask>();
		Assert.Equal("Swift/Mask", MaterialOf(mask).shader.name);
		mask.texture = photo.texture;
		mask.maskType = MaskType.Texture;
		Assert.Equal("Swift/TextureAlphaMask", MaterialOf(mask).shader.name);
		Assert.Same(photo.texture, MaterialOf(mask).mainTexture);
		mask.depth = 5;
		// Depth is written as negative z, so depth 5 gives z = -5.
		Assert.Equal(-5, MeshOf(mask).vertices[0].z);
	}

	// Which texture the view shows, sampled between frame changes.
	static string Frames(Component view, int count, float every) {
		StringBuilder seen = new StringBuilder();
		// Sampling starts half an interval in, so each read falls midway between frame changes and
		// not on a boundary.
		Host.Run(every / 2);
		for (int i = 0; i < count; i++) {
			Texture t = MaterialOf(view).mainTexture;
			seen.Append(t == View.clearTexture ? "-" : t.name);
			Host.Run(every);
		}
		return seen.ToString();
	}

	[Fact]
	public void FramePlayersStepThroughTheirFramesAndStayOnTheLast() {
		Support.Load("Controls", 0.05f);
		// The fourth sample repeats frame3 because the player holds its last frame.
		Assert.Equal("frame1frame2frame3frame3", Frames(ImageView.Find("player"), 4, 0.2f));
		Host.Run(0.2f);
		Assert.Equal("anim3", ImageView.Find("animator").texture.name);
	}

	[Fact]
	public void ImageAnimationsFollowLoopTypeLastFrameAndStop() {
		Support.Load("Controls");
		Texture2D[] ab = { new Texture2D(4, 4) { name = "a" }, new Texture2D(4, 4) { name = "b" } };
		ImageView photo = ImageView.Find("photo");
		photo.PlayImageAnimation(ab, 0.1f, 2, ImageLastFrame.Clear, ImageLoopType.ABBA);
		// ABBA plays forward then back, and Clear then blanks the view, shown as "-".
		Assert.Equal("abba-", Frames(photo, 5, 0.1f));
		Button button = Button.Find("button");
		button.PlayImageAnimation(ab, 0.1f, 2, ImageLastFrame.Last);
		Assert.Equal("ababb", Frames(button, 5, 0.1f));
		photo.PlayImageAnimation(ab, 0.1f, 2);
		Host.Run(0.15f);
		photo.StopAnimation();
		// Stopping mid-animation restores the view's own texture.
		Assert.Equal("card_1_acard_1_a", Frames(photo, 2, 0.1f));
		ImagePlayer player = GameObject.Find("player").GetComponent<ImagePlayer>();
		player.loop = true;
		player.Play();
		Assert.Equal("frame1frame2frame3frame1", Frames(player, 4, 0.2f));
		player.keepImageOnStop = false;
		player.Stop();
		// With keepImageOnStop off, Stop leaves the view clear.
		Assert.Equal("--", Frames(player, 2, 0.2f));
		Assert.Equal(3, ImagePlayer.TextureListFromPath("controls/frame1").Length);
		Assert.Null(ImagePlayer.TextureListFromPath("controls/none"));
	}

	[Fact]
	public void ShadowOffsetsReachTheirOwnShaderProperties() {
		Support.Load("Controls");
		ImageView photo = ImageView.Find("photo");
		Button button = Button.Find("button");
		photo.renderMode = RenderMode.RGBA_SHADOW;
		button.renderMode = RenderMode.RGBA_SHADOW;
		photo.shadowOffsetZ = 0.3f;
		button.shadowOffsetZ = 0.4f;
		// Both views share an X offset while each keeps its own Z offset. Toggling the render mode
		// below must not reset it.
		Assert.Equal(0.02f, MaterialOf(photo).GetFloat("_XOffset"));
		Assert.Equal(0.3f, MaterialOf(photo).GetFloat("_ZOffset"));
		Assert.Equal(0.02f, MaterialOf(button).GetFloat("_XOffset"));
		Assert.Equal(0.4f, MaterialOf(button).GetFloat("_ZOffset"));
		button.renderMode = RenderMode.RGBA;
		button.renderMode = RenderMode.RGBA_SHADOW;
		Assert.Equal(0.4f, MaterialOf(button).GetFloat("_ZOffset"));
	}

	[Fact]
	public void HiddenViewStaysHiddenAndLabelsNeedNoFont() {
		Support.Load("Controls");
		View view = new GameObject("plain").AddComponent<View>();
		// Setting backgroundColor after hiding must not re-enable the renderer.
		view.hidden = true;
		view.backgroundColor = Color.gray;
		Assert.False(view.GetComponent<Renderer>().enabled);
		GameObject text = new GameObject("text");
		text.AddComponent<TextMesh>().font = null;
		text.AddComponent<Label>();
		Assert.False(Support.Printed("[exception]"));
		Assert.Equal("Swift/Font", MaterialOf(text.GetComponent<Label>()).shader.name);
	}

	[Fact]
	public void CircleProgressReleasesTheMeshItReplaces() {
		Support.Load("Controls");
		CircleProgressView circle = CircleProgressView.Find("circle");
		Mesh before = MeshOf(circle);
		circle.progress = 0.5f;
		Host.Step();
		// Unity's overloaded == reports a destroyed object as null, whereas Assert.Null would test
		// only the raw reference.
		Assert.True(before == null);
		Assert.False(MeshOf(circle) == null);
	}
}
