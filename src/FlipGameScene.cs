/*
 * Runs a picture-card flip game for one asset folder: Start reads info.json (page count, layout
 * type, per-page positions and loop settings), then each page loads its card faces and word images
 * from streaming assets. The player drags a card half open, and on release it snaps shut or fully
 * open and plays the matching narration. Further narration, frame animation and the prev/next
 * buttons follow from there. Page turns go through moveCard, which sets currentPage and
 * currentFlipType before updateImage reloads textures, so every name lookup built from those two
 * fields depends on that order. A menu, an activation-code panel and a purchase flow decide which
 * pages can be reached.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;
using LitJson;
using DG.Tweening;
using UniRx;

public class FlipGameScene : MonoBehaviour {
	/// <summary>
	/// Parent of both flip boards; moveCard slides it sideways during a page turn and then puts it
	/// back at the origin.
	/// </summary>
	GameObject boardAll;
	Transform flipPart0;
	Transform flipPart1;
	
	public Texture2D fakeColor;
	/// <summary>
	/// Name of the asset subfolder used in every streaming-asset and sound path built in this
	/// class; static, so one value is shared by all instances and lasts across scene loads.
	/// </summary>
	public static string flipGameFolder = "abc";
	
	/// <summary>
	/// Menu state is static too, so it persists across scene loads; it stays none while the cover
	/// (page 0) is shown, is normal on content pages, and is show while the menu panel is slid in.
	/// </summary>
	public static MenuState menuState = MenuState.none;
	JsonData pageInfo;
	/// <summary>
	/// Index of the active board and flip part for the current page, set in moveCard as (page + 1)
	/// % 2: odd pages use 0, even pages use 1.
	/// </summary>
	int currentFlipType;
	/// <summary>
	/// Set by the first slide call after a press and cleared by pressCard, so the titles fade out
	/// only once per drag.
	/// </summary>
	bool isSlide;
	/// <summary>
	/// Layout read from info.json: 0 means one letter image plus the title2 pair; 1 means two title
	/// pairs (title1 and title2) with separate narrations.
	/// </summary>
	int type = 1;
	int currentPage;
	int pageCount;
	/// <summary>
	/// Animation frames for the current page; null means not yet loaded, and updateImage resets it
	/// to null on each page change.
	/// </summary>
	ArrayList animationImages;
	/// <summary>
	/// Makes the guide animation play at most once per scene instance.
	/// </summary>
	bool guidePlayed;
	Vector3 menuStartPos;
	/// <summary>
	/// Passed to SizeToFit for every word and title texture.
	/// </summary>
	float titleDecreaseSize = 1.7f; // 标题缩小倍数
	
	private float _angle = 0;
	/// <summary>
	/// The card's fold angle; setting it rotates the flip part for the current page about its x
	/// axis, so tweens and drags both act on the card through this property.
	/// </summary>
	public float angle {
		get {
			return _angle;
		}
		set {
			_angle = value;
			// currentPage odd gives (page + 1) % 2 == 0 and rotates flipPart0; for example page 2
			// gives 1 and rotates flipPart1, the same index as currentFlipType.
			if ((currentPage + 1) % 2 == 0) {
				flipPart0.localEulerAngles = new Vector3(value, 0, 0);	
			} else {
				flipPart1.localEulerAngles = new Vector3(value, 0, 0);	
			}
			
			// Within 10 degrees of fully open (-180 for type 0, +180 for type 1) the fold shadow
			// fades out; slide fades it back in.
			if(_angle < -170 && currentFlipType == 0) {
				SWAnimator.AlphaFadeTo("shadow" + currentFlipType, 0, 0.3f, false, AnimatorEaseType.Linear);
			}else if(_angle > 170 && currentFlipType == 1) {
				SWAnimator.AlphaFadeTo("shadow" + currentFlipType, 0, 0.3f, false, AnimatorEaseType.Linear);	
			}	
		}
	}
	
	public GameObject QcodeTip;
	public GameObject purchaseTip;
	public Transform menuScrollRect;
	public GameObject menubutton;
	public GameObject bgEnd;
	public GameObject pre;
	public GameObject next;
	public GameObject cover;
	public GameObject coverButton;
	
	private InputField codeInputField;
	
	void Awake () {
		// Moves the scene root far off to the side while Start loads assets; Start moves it back
		// to the origin only after the first page is ready.
		GameObject.Find("root").transform.localPosition = new Vector3(9999f, 0f, 0f);
		
		SoundMgr.PlayBGSound("flipgame/"+flipGameFolder+"/bgm", true);
	}
	
	IEnumerator Start () {
		// UpdateLock and the code panel both depend on serialized references, so these lookups run
		// before anything else in Start.
		codeInputField = QcodeTip.transform.FindChild("Image/codeinput").GetComponent<InputField>();
		
		UpdateLock();
		
		boardAll = GameObject.Find("boardall");
		flipPart0 = GameObject.Find("flippart0").transform;
		flipPart1 = GameObject.Find("flippart1").transform;
		
		menuStartPos = menuScrollRect.localPosition;
		
		// Waits for info.json to load before anything reads pageInfo, pageCount or type.
		WWW www = new WWW(StreamingAssetsPath.path+"/flipgame/"+flipGameFolder+"/info.json");
		yield return www;
		pageInfo = JSON.JsonDecode(www.text);
		
		pageCount = pageInfo["pagecount"].ToInt();
		type = pageInfo["type"].ToInt();
		
		// The title2 pair starts invisible; it only fades in when the card is released fully open.
		var title2_en = ImageView.Find("title2_en");
		title2_en.opacity = 0;
		var title2_cn = ImageView.Find("title2_cn");
		title2_cn.opacity = 0;
		
		// currentPage is 0 here, so updateImage shows the cover and yields at once.
		yield return StartCoroutine(updateImage());
		updateButtons();
		
		GameObject.Find("root").transform.localPosition = new Vector3(0, 0, 0);
	}
	
	/// <summary>
	/// Called when the card is pressed: re-arms the title fade in slide and cancels any running
	/// snap tween on the active flip part, so the drag starts from the current angle.
	/// </summary>
	public void pressCard () {
		isSlide = false;
		if ((currentPage + 1) % 2 == 0) {
			SWAnimator.RemoveAnimation(flipPart0);
		} else if ((currentPage + 1) % 2 == 1) {
			SWAnimator.RemoveAnimation(flipPart1);
		}
	}
	
	/// <summary>
	/// Drag handler: adds half of the vertical drag offset to angle, so a drag of -40 turns the
	/// card -20 degrees, and then clamps to the side allowed for this flip type.
	/// </summary>
	public void slide (Button bu) {
		if (!isSlide) {
			isSlide = true;
			if (type == 1) {
				SWAnimator.AlphaFadeTo("title1_cn", 0, 0.3f, false, AnimatorEaseType.Linear);
				SWAnimator.AlphaFadeTo("title1_en", 0, 0.3f, false, AnimatorEaseType.Linear);
				SWAnimator.AlphaFadeTo("title2_cn", 0, 0.3f, false, AnimatorEaseType.Linear);
				SWAnimator.AlphaFadeTo("title2_en", 0, 0.3f, false, AnimatorEaseType.Linear);
			}
		}
		
		StopCoroutine("_playWord");
		// Each assignment goes through the angle setter, so the flip part rotates on every drag
		// step.
		angle += bu.slideOffset.y /2;
		
		// Type 0 cards open downward through negative angles, clamped to [-180, 0]; type 1 cards
		// open through positive angles, clamped to [0, 180].
		if (currentFlipType == 0) {
			if (angle < -180) {
				angle = -180;	
			} else if (angle > 0) {
				angle = 0;	
			}
		} else if (currentFlipType == 1) {
			if (angle > 180) {
				angle = 180;	
			} else if (angle < 0) {
				angle = 0;	
			}
		}

		// Any running frame animation stops as soon as the card moves; it is replayed only after
		// the word-2 narration finishes.
		stopAnimation();
		
		SWAnimator.AlphaFadeTo("shadow" + currentFlipType, 1, 0.3f, false, AnimatorEaseType.Linear);
	}
	
	/// <summary>
	/// Snaps the card to closed (0) or fully open (±180) over 0.3 s, cross-fades the title pairs to
	/// match, and then queues the matching narration: 1 for closed, 2 for open.
	/// </summary>
	public void releaseCard () {
		// The branch follows the current page's parity, which picks the same flip part the angle
		// setter rotates.
		if (currentPage % 2 == 1) {
			if (flipPart0.transform.localEulerAngles.y < 45) {
				SWAnimator.DoAnimation(this, "angle", 0, 0.3f, AnimatorEaseType.AnimationCurve);
				SWAnimator.AlphaFadeTo("title2_cn", 0, 0.3f, false, AnimatorEaseType.Linear);
				SWAnimator.AlphaFadeTo("title2_en", 0, 0.3f, false, AnimatorEaseType.Linear);
				if (type == 1) {
					SWAnimator.AlphaFadeTo("title1_cn", 1, 0.3f, false, AnimatorEaseType.Linear);
					SWAnimator.AlphaFadeTo("title1_en", 1, 0.3f, false, AnimatorEaseType.Linear);
				}
				StartCoroutine("tryPlayWordAndAnimation", 1);
			} else {
				SWAnimator.DoAnimation(this, "angle", -180, 0.3f, AnimatorEaseType.AnimationCurve);
				SWAnimator.AlphaFadeTo("title2_cn", 1, 0.3f, false, AnimatorEaseType.Linear);
				SWAnimator.AlphaFadeTo("title2_en", 1, 0.3f, false, AnimatorEaseType.Linear);
				if (type == 1) {
					SWAnimator.AlphaFadeTo("title1_cn", 0, 0.3f, false, AnimatorEaseType.Linear);
					SWAnimator.AlphaFadeTo("title1_en", 0, 0.3f, false, AnimatorEaseType.Linear);
				}
				StartCoroutine("tryPlayWordAndAnimation", 2);
			}
		} else {
			if (flipPart1.transform.localEulerAngles.y > 45) {
				SWAnimator.DoAnimation(this, "angle", 180, 0.3f, AnimatorEaseType.AnimationCurve);
				SWAnimator.AlphaFadeTo("title2_cn", 1, 0.3f, false, AnimatorEaseType.Linear);
				SWAnimator.AlphaFadeTo("title2_en", 1, 0.3f, false, AnimatorEaseType.Linear);
				if (type == 1) {
					SWAnimator.AlphaFadeTo("title1_cn", 0, 0.3f, false, AnimatorEaseType.Linear);
					SWAnimator.AlphaFadeTo("title1_en", 0, 0.3f, false, AnimatorEaseType.Linear);
				}
				StartCoroutine("tryPlayWordAndAnimation", 2);
			} else {
				SWAnimator.DoAnimation(this, "angle", 0, 0.3f, AnimatorEaseType.AnimationCurve);
				SWAnimator.AlphaFadeTo("title2_cn", 0, 0.3f, false, AnimatorEaseType.Linear);
				SWAnimator.AlphaFadeTo("title2_en", 0, 0.3f, false, AnimatorEaseType.Linear);
				if (type == 1) {
					SWAnimator.AlphaFadeTo("title1_cn", 1, 0.3f, false, AnimatorEaseType.Linear);
					SWAnimator.AlphaFadeTo("title1_en", 1, 0.3f, false, AnimatorEaseType.Linear);
				}
				StartCoroutine("tryPlayWordAndAnimation", 1);
			}
		}
	}
	
	/// <summary>
	/// Loads an image file from this game's folder and assigns it to the named ImageView, with
	/// clamped wrapping so edge pixels do not repeat.
	/// </summary>
	IEnumerator assignTexture (string imageViewName, string name) {	
		WWW www = getWWW(name);
		yield return www;
		var imgView = ImageView.Find(imageViewName);
		
		imgView.texture = www.texture;
		
		imgView.texture.wrapMode = TextureWrapMode.Clamp;
	}
	
	/// <summary>
	/// Loads an audio file from the game folder and plays it; the coroutine ends only once the
	/// clip's length has passed, so a caller that yields on it waits for the whole clip.
	/// </summary>
	IEnumerator playSound (string name) {
		WWW www = getWWW(name);
		yield return www;
		
		AudioClip ac =  SoundMgr.PlaySoundClip(www.audioClip, false);
		yield return new WaitForSeconds(ac.length);
	}
	
	/// <summary>
	/// Every asset path is streaming assets + /flipgame/ + folder + file name.
	/// </summary>
	WWW getWWW (string name) {
		return new WWW(StreamingAssetsPath.path + "/flipgame/"+flipGameFolder+"/"+name);
	}
	
	/// <summary>
	/// Starts loading the frames, then waits 0.31 s, just past the 0.3 s snap tween. The narration
	/// plays only if the angle is within 1 degree of 0, 180 or -180, so it is skipped when the card
	/// was grabbed again before the snap finished.
	/// </summary>
	IEnumerator tryPlayWordAndAnimation(int wordIndex) {
		// Started by name so it runs alongside this wait and does not block it.
		StartCoroutine("loadAnimationImages");
		yield return new WaitForSeconds(0.31f);
		
		if (Mathf.Abs(angle) < 1 || Mathf.Abs(angle -180) < 1 || Mathf.Abs(angle + 180) < 1) {
			StartCoroutine("playWord", wordIndex);
		} 
	}
	
	/// <summary>
	/// Loads animate_&lt;page&gt;_&lt;n&gt;.jpg for n = 1, 2, 3, … until a request returns an
	/// error, so the number of frames comes from the files present. Later calls do nothing until
	/// updateImage clears the list.
	/// </summary>
	IEnumerator loadAnimationImages () {
		if (animationImages == null) {
			animationImages = new ArrayList();
			for (int i = 1; ; i++) {
				WWW www = getWWW("animate_"+ currentPage +"_"+i+".jpg");
				yield return www;
				if (www.error != null) {
					break;
				} else {
					Texture2D tex = www.texture;
					tex.wrapMode = TextureWrapMode.Clamp;
					if (tex) {
						animationImages.Add(tex);
					} else {
						break;
					}

				}
			}
			ImageView animate = ImageView.Find("animate"+currentFlipType);
			var pos = animate.transform.localPosition;
			// Moves the animation view vertically to the location given for this page in
			// info.json.
			pos.y = pageInfo["location"][currentPage].ToFloat();
			animate.transform.localPosition = pos;
		}
	}
	
	/// <summary>
	/// Needs animationImages to hold at least one frame; the view is sized to half the first
	/// frame's pixel size and loops with the per-page duration and times from info.json.
	/// </summary>
	void playAnimation () {
		var an = ImageView.Find("animate" + (currentPage + 1) % 2);
		
		an.width = ((Texture2D)animationImages[0]).width /2f;
		an.height = ((Texture2D)animationImages[0]).height /2f;

		an.PlayImageAnimation(animationImages, pageInfo["loop"][currentPage]["duration"].ToFloat(), pageInfo["loop"][currentPage]["times"].ToInt(), ImageLastFrame.Clear, ImageLoopType.ABBA);
	}
	
	/// <summary>
	/// Uses the same (page + 1) % 2 index as the flip part, so it stops the animation view of the
	/// active board.
	/// </summary>
	void stopAnimation () {// 停止动画
		ImageView.Find("animate" + (currentPage + 1) % 2).StopAnimation();
	}
	
	/// <summary>
	/// Moves to the next page unless the gating sends the player elsewhere. Unpurchased players who
	/// have not redeemed a code stop at page 3 and get the code panel. Those who have redeemed a
	/// code stop at page 5 and get the purchase panel. For example, an unpurchased player with a
	/// redeemed code on page 4 moves to 5, and on 5 sees the purchase panel.
	/// </summary>
	public void nextButtonPressed () {
		if (currentPage < pageCount - 1) {
			if (!AppPrefs.GetBool("IsGetFree", false) && currentPage >=3 && !UnitySecurity.isPurchased) {
				// Locks input for the panel; the panel's back button or a valid code releases it.
				SWMain.locked = true;
				
				QcodeTip.SetActive(true);
				
				// Polls focus every 0.2 s after 0.5 s so the panel can move up while its input
				// field is being edited.
				InvokeRepeating("CheckSelect", 0.5f, 0.2f);
				codeInputField.onEndEdit.AddListener(InputEnd);
			} else if (!UnitySecurity.isPurchased && currentPage >= 5) {
				SWMain.locked = true;
				
				purchaseTip.SetActive(true);
			} else {
				SoundMgr.StopAllEffectSounds();
				
				// Stops narration started by name so the old page's voice cannot keep playing over
				// the new page.
				StopCoroutine("_playWord0");	
				StopCoroutine("_playWord");	
				// dir 0 slides the boards left, which means forward.
				StartCoroutine(moveCard(0, currentPage + 1));
			}
		} else {
			// On the last page, plays the ending stars and sounds. When the tip has scaled in (1
			// s) and out after a further 1 s, it resets to page 0 and slides back with dir 1.
			SWMain.locked = true;
			
			bgEnd.SetActive(true);
			SoundMgr.PlaySound("flipgame/shareAudio/audioend", false);
			SoundMgr.PlaySound("flipgame/shareAudio/great", false);
			
			bgEnd.transform.FindChild("star").gameObject.SetActive(true);
			
			bgEnd.transform.FindChild("goodtip").DOScale(1f, 1f).OnComplete(()=>{
				bgEnd.transform.FindChild("goodtip").DOScale(0f, 0f).SetDelay(1f).OnComplete(()=>{
					bgEnd.SetActive(false);
					bgEnd.transform.FindChild("star").gameObject.SetActive(true);
					currentPage = 0;
					SWMain.locked = false;
					
					StartCoroutine(moveCard(1, currentPage));
				});
			});
		}
	}
	
	/// <summary>
	/// Going back needs no purchase checks; on page 0 the button does nothing.
	/// </summary>
	public void prevButtonPressed () {
		if (currentPage > 0) {
			SoundMgr.StopAllEffectSounds();
			
			StopCoroutine("_playWord0");	
			StopCoroutine("_playWord");	
			StartCoroutine(moveCard(1, currentPage - 1));	
		}
	}
	
	/// <summary>
	/// Rebuilds the visuals for currentPage on the flip index derived from it. Page 0 shows the
	/// animated cover, clears card and word textures, hides the flip part and plays the title
	/// sound. Other pages load the three card faces and the word images one after another, in the
	/// pattern set by type. Prev and next are hidden here and come back only after the word-2
	/// narration ends.
	/// </summary>
	IEnumerator updateImage () {
		int flipIndex = (currentPage +1) % 2;
		
		pre.SetActive(false);
		next.SetActive(false);
		
		if (currentPage != 0) {
			cover.SetActive(false);
			coverButton.SetActive(false);
				
			var cardc = ImageView.Find("cardc"+flipIndex);	
			cardc.hidden = false;
			
			// Leaving the cover for the first time turns on the menu button; menuState none marks
			// that the button is still hidden.
			if (menuState == MenuState.none) {
				menuState = MenuState.normal;
				
				menubutton.SetActive(true);
			}
		}
		
		if (currentPage == 0) {
			cover.SetActive(true);
			
			cover.transform.FindChild("title").localEulerAngles = new Vector3(282f, 0f, 0f);
			cover.transform.FindChild("fingertip").localPosition = new Vector3(66f, 0f, -31f);
			
			cover.transform.FindChild("fingertip").DOBlendableLocalMoveBy(new Vector3(0f, -167f, 0f), 2f);
			cover.transform.FindChild("title").DOLocalRotate(new Vector3(0f, 0f, 0f), 2f).OnComplete(()=> {
				coverButton.SetActive(true);
			});
			
			var carda = ImageView.Find("carda"+flipIndex);
			var cardb = ImageView.Find("cardb"+flipIndex);
			var cardc = ImageView.Find("cardc"+flipIndex);
			carda.texture = null;
			cardb.texture = null;
			cardc.hidden = true;
			
			if (menuState != MenuState.none) {
				menuState = MenuState.none;
				
				menubutton.gameObject.SetActive(false);
			}
			
			// Scaling flipPart1 and the drag finger to zero on the cover keeps the card from being
			// dragged there.
			flipPart1.localScale = Vector3.zero;
			GameObject.Find("fingerbu").transform.localScale = Vector3.zero;
			
			ImageView.Find("title1_cn").texture = null;
			ImageView.Find("title1_en").texture = null;
			ImageView.Find("title2_cn").texture = null;
			ImageView.Find("title2_en").texture = null;
			ImageView.Find("letter").texture = null;
			
			SoundMgr.PlaySound("flipgame/"+flipGameFolder+"/title", false);
			
			yield break;
		} 
		
		SWAnimator.ScaleTo("fingerbu", Vector3.one, 0.3f, AnimatorEaseType.EaseOutBack);
		
		flipPart1.localScale = Vector3.one;
		
		// Resets the fold without a tween so the new page starts closed.
		angle = 0;

		stopAnimation();
		
		// Faces are loaded in sequence (a, b, c) using the page-numbered file names, such as
		// card_3_a.jpg for page 3.
		yield return StartCoroutine(assignTexture("carda"+flipIndex, "card_"+currentPage+"_a.jpg"));
		yield return StartCoroutine(assignTexture("cardb"+flipIndex, "card_"+currentPage+"_b.jpg"));
		yield return StartCoroutine(assignTexture("cardc"+flipIndex, "card_"+currentPage+"_c.jpg"));
		
		if (type == 0) {
			// Type 0 keeps the letter image at zero scale; updatePosition scales it in after the
			// page turn.
			yield return StartCoroutine(assignTexture("letter", "word_"+currentPage+".png"));
			ImageView.Find("letter").SizeToFit(titleDecreaseSize);
			SWAnimator.RemoveAnimation("letter");
			ImageView.Find("letter").transform.localScale = Vector3.zero;
			
			yield return StartCoroutine(assignTexture("title2_cn", "word_"+currentPage+"_cn.png"));
			ImageView.Find("title2_cn").SizeToFit(titleDecreaseSize);
			yield return StartCoroutine(assignTexture("title2_en", "word_"+currentPage+"_en.png"));
			ImageView.Find("title2_en").SizeToFit(titleDecreaseSize);
		} else if (type == 1) {
			yield return StartCoroutine(assignTexture("title1_cn", "word_"+currentPage+"_1_cn.png"));
			ImageView.Find("title1_cn").SizeToFit(titleDecreaseSize);
			yield return StartCoroutine(assignTexture("title1_en", "word_"+currentPage+"_1_en.png"));
			ImageView.Find("title1_en").SizeToFit(titleDecreaseSize);
			
			yield return StartCoroutine(assignTexture("title2_cn", "word_"+currentPage+"_2_cn.png"));
			ImageView.Find("title2_cn").SizeToFit(titleDecreaseSize);
			yield return StartCoroutine(assignTexture("title2_en", "word_"+currentPage+"_2_en.png"));
			ImageView.Find("title2_en").SizeToFit(titleDecreaseSize);
		}
		
		// Makes the next loadAnimationImages call fetch this page's frames.
		animationImages = null;
		// Page 1 is the first content page, so the drag guide runs there (once, per guidePlayed).
		if (currentPage == 1) {
			guideButtonPressed();	
		}
		
		Resources.UnloadUnusedAssets();
	}
	
	void updateButtons() {
		// The cover page disables dragging.
		Button.Find("slidebutton").buttonEnabled = !(currentPage == 0);
	}

	/// <summary>
	/// Page turn: sets the page state first, then clones the outgoing board as a placeholder and
	/// loads the new page into the other board. It slides both boards by 653 units over 0.3 s,
	/// destroys the clone after 0.31 s, re-centers, and starts the word-1 narration.
	/// </summary>
	IEnumerator moveCard (int dir, int pnum) {
		currentFlipType = (pnum +1) % 2;
		currentPage = pnum;

		// 当前卡片
		GameObject currentBoard = GameObject.Find("flipboard"+((currentFlipType +1 )%2));
		GameObject nextBoard = GameObject.Find("flipboard"+currentFlipType);
		GameObject.Find("flipboard"+currentFlipType).transform.localScale = Vector3.zero;
		
		GameObject currentCard = GameObject.Instantiate(currentBoard);
		
		// Renaming the clone's card, flip part children and shadow to "xxx" stops name lookups
		// during updateImage from matching the clone instead of the live board.
		currentCard.transform.FindChild("carda"+((currentFlipType +1 )%2)).name = "xxx";
		currentCard.transform.FindChild("flippart"+((currentFlipType +1 )%2)).FindChild("cardb"+((currentFlipType +1 )%2)).name = "xxx";
		currentCard.transform.FindChild("flippart"+((currentFlipType +1 )%2)).FindChild("cardc"+((currentFlipType +1 )%2)).name = "xxx";
		currentCard.transform.FindChild("flippart"+((currentFlipType +1 )%2)).FindChild("shadow"+((currentFlipType +1 )%2)).name = "xxx";
		
		currentCard.transform.parent = (GameObject.Find("boardbg2").transform);
		currentCard.transform.localPosition = currentBoard.transform.localPosition;		
		currentBoard.transform.localScale = Vector3.zero;
		ImageView.Find("title2_cn").opacity = 0;
		ImageView.Find("title2_en").opacity = 0;
		ImageView.Find("title1_cn").opacity = 0;
		ImageView.Find("title1_en").opacity = 0;
		
		
		yield return StartCoroutine(updateImage());
		// The incoming board had been hidden at zero scale; it is restored to its display scale
		// before it slides in.
		nextBoard.transform.localScale = Vector3.one * 1.524284f;
		if (dir == 0) {
			// Parenting under boardbg0 or boardbg1 places the incoming board beside the outgoing
			// one so the shared slide brings it into view.
			nextBoard.transform.parent = (GameObject.Find("boardbg"+dir).transform);
			SWAnimator.MoveTo(boardAll.transform, new Vector3(-653, 0, 0), 0.3f, AnimatorEaseType.AnimationCurve);
		} else {
			nextBoard.transform.parent = (GameObject.Find("boardbg"+dir).transform);
			SWAnimator.MoveTo(boardAll.transform, new Vector3(653, 0, 0), 0.3f, AnimatorEaseType.AnimationCurve);
		}
		
		if (currentFlipType == 0) {
			nextBoard.transform.localPosition = new Vector3(-3f, -108f, -1f);
		} else {
			nextBoard.transform.localPosition = new Vector3(-3f, 126f, -1f);
		}
		
		ImageView.Find("shadow"+currentFlipType).opacity = 1;
		
		// Moving forward onto page 1 starts with shadow1 hidden.
		if (currentPage == 1 && dir == 0) {
			ImageView.Find("shadow1").opacity = 0;	
		}
		
		yield return new WaitForSeconds(0.31f);
		
		GameObject.DestroyImmediate(currentCard);
		
		nextBoard.transform.parent = (GameObject.Find("boardbg2").transform);
		
		// The cover page has no word narration.
		if (currentPage != 0) {
			StartCoroutine("playWord", 1);
		}

		boardAll.transform.localPosition = Vector3.zero;
		
		if (type == 1) {
			SWAnimator.AlphaFadeTo("title1_cn", 1, 0.3f, false, AnimatorEaseType.Linear);
			SWAnimator.AlphaFadeTo("title1_en", 1, 0.3f, false, AnimatorEaseType.Linear);
		}
		
		updatePosition();
		updateButtons();
	}
	
	/// <summary>
	/// Places the active board, and for type 0 the letter image, at fixed spots for the current
	/// flip type. It then positions each title from the page's "x,y,z" string in info.json; for
	/// example "12,-40,-2" becomes (12, -40, -2). For type 1, a missing entry or a parse error
	/// leaves the titles where they were.
	/// </summary>
	void updatePosition () {
		if (type == 0) {
			float offset = 0f;
			if (currentPage != 0) {
				offset = ImageView.Find("title2_en").texture.width / 2f / titleDecreaseSize - ImageView.Find("title2_cn").texture.width / 2f /titleDecreaseSize;
			}
			
			GameObject currentBoard = GameObject.Find("flipboard"+currentFlipType);
			
			if (currentFlipType == 0) {
				GameObject.Find("letter").transform.localPosition = new Vector3(0f, -228.1993f, -2.452545f);
				SWAnimator.ScaleTo("letter", Vector3.one, 0.3f, AnimatorEaseType.AnimationCurve);
				currentBoard.transform.localPosition = new Vector3(-3f, -108f, -1f);
			} else {
				GameObject.Find("letter").transform.localPosition = new Vector3(0f, 266.4449f, -2.452545f);
				SWAnimator.ScaleTo("letter", Vector3.one, 0.3f, AnimatorEaseType.AnimationCurve);
				currentBoard.transform.localPosition = new Vector3(-3f, 126f, 0f);
			}
			
			string[] titlecn = pageInfo["title2_cn"][currentPage].ToString().Split(',');
			string[] titleen = pageInfo["title2_en"][currentPage].ToString().Split(',');

			GameObject.Find("title2_cn").transform.localPosition = new Vector3(float.Parse(titlecn[0]), float.Parse(titlecn[1]), float.Parse(titlecn[2]));
			GameObject.Find("title2_en").transform.localPosition = new Vector3(float.Parse(titleen[0]), float.Parse(titleen[1]), float.Parse(titleen[2]));
		} else {
			GameObject currentBoard = GameObject.Find("flipboard"+currentFlipType);
			
			if (currentFlipType == 0) {
				currentBoard.transform.localPosition = new Vector3(-3f, -108f, -1f);
			} else {
				currentBoard.transform.localPosition = new Vector3(-3f, 126f, -1f);
			}
			
			try {
				string[] title1_cn = pageInfo["title1_cn"][currentPage].ToString().Split(',');
				string[] title1_en = pageInfo["title1_en"][currentPage].ToString().Split(',');
				string[] title2_cn = pageInfo["title2_cn"][currentPage].ToString().Split(',');
				string[] title2_en = pageInfo["title2_en"][currentPage].ToString().Split(',');

				GameObject.Find("title1_cn").transform.localPosition = new Vector3(float.Parse(title1_cn[0]), float.Parse(title1_cn[1]), float.Parse(title1_cn[2]));
				GameObject.Find("title1_en").transform.localPosition = new Vector3(float.Parse(title1_en[0]), float.Parse(title1_en[1]), float.Parse(title1_en[2]));
				GameObject.Find("title2_cn").transform.localPosition = new Vector3(float.Parse(title2_cn[0]), float.Parse(title2_cn[1]), float.Parse(title2_cn[2]));
				GameObject.Find("title2_en").transform.localPosition = new Vector3(float.Parse(title2_en[0]), float.Parse(title2_en[1]), float.Parse(title2_en[2]));
			} catch {}
		}
	}
	
	/// <summary>
	/// Waits 0.1 s, stops the previous _playWord and all effect sounds, and restarts it by name.
	/// Coroutines started with a string are the only ones StopCoroutine(string) can stop.
	/// </summary>
	IEnumerator playWord (int wordInx) {
		yield return new WaitForSeconds(0.1f);
		StopCoroutine("_playWord");
		SoundMgr.StopAllEffectSounds();
		StartCoroutine("_playWord", wordInx);
	}
	
	/// <summary>
	/// Word 1 is the closed-card line: one voice for type 0, English then Chinese for type 1. Word
	/// 2 is the open-card line: English then Chinese, each waiting out its clip length, then the
	/// page effect sound. After that the frame animation starts and prev/next are shown.
	/// </summary>
	IEnumerator _playWord (int wordInx) { // 中英混合
		if (wordInx == 1) {
			if (type == 0) {
				SoundMgr.PlaySound("flipgame/"+flipGameFolder+"/voice_" + currentPage, false);
			} else {
				AudioClip ac = SoundMgr.PlaySound("flipgame/"+flipGameFolder+"/voice_" + currentPage + "_1_en", false);
				yield return new WaitForSeconds(ac.length);
				ac = SoundMgr.PlaySound("flipgame/"+flipGameFolder+"/voice_" + currentPage + "_1_cn", false);
			}
		} else if (wordInx == 2) {
			if (type == 0) {
				AudioClip ac = SoundMgr.PlaySound("flipgame/"+flipGameFolder+"/voice_" + currentPage+"_en", false);
				yield return new WaitForSeconds(ac.length);
				ac = SoundMgr.PlaySound("flipgame/"+flipGameFolder+"/voice_" + currentPage+"_cn", false);
				yield return new WaitForSeconds(ac.length);
				
				
				SoundMgr.PlaySound("flipgame/"+flipGameFolder+"/effect_" + currentPage, false);
			} else if (type == 1) {
				AudioClip ac = SoundMgr.PlaySound("flipgame/"+flipGameFolder+"/voice_" + currentPage+"_2_en", false);
				yield return new WaitForSeconds(ac.length);
				ac = SoundMgr.PlaySound("flipgame/"+flipGameFolder+"/voice_" + currentPage+"_2_cn", false);
				yield return new WaitForSeconds(ac.length);
				
				
				ac = SoundMgr.PlaySound("flipgame/"+flipGameFolder+"/effect_" + currentPage, false);
			}
			
			playAnimation();
			pre.SetActive(true);
			next.SetActive(true);
		}
	}
	
	/// <summary>
	/// Stops sounds and every coroutine on this object before the scene change, so no pending load
	/// or narration runs during the transition.
	/// </summary>
	public void backToLessonScene () {
		SoundMgr.StopAllSounds();
		StopAllCoroutines();
		SceneMgr.LoadScene("ChapterPickScene", SceneChageEffect.TurnBlack, 0.3f, AnimatorEaseType.EaseOutCubic);
	}
	
	/// <summary>
	/// Moves the guide finger over the card: t == 0 starts at the bottom and drags up, t == 1
	/// starts at the top and drags down. In each case the finger presses (tilts and shrinks to
	/// 0.9), drags, fades over 0.5 s, and is then parked back at its rest position.
	/// </summary>
	IEnumerator playGuideAnimation (int t) {
		Vector3 topPosition = new Vector3(-14.10913f, 177.7659f, -430.6859f);
		Vector3 bottomPosition = new Vector3(-14.10913f, -165.7381f, -430.6859f);
		
		ImageView.Find("finger").opacity = 1;
		ImageView.Find("finger").transform.localEulerAngles = Vector3.one;
		ImageView.Find("finger").transform.localScale = Vector3.one;
		
		if (t == 0) {
			SWAnimator.MoveTo("finger", bottomPosition, 0.7f, AnimatorEaseType.AnimationCurve);
			yield return new WaitForSeconds(0.7f);
			SWAnimator.RotateTo("finger", new Vector3(25f, 5.010422f, 1.515504f), 0.5f, AnimatorEaseType.AnimationCurve);
			SWAnimator.ScaleTo("finger", new Vector3(0.9f, 0.9f, 0.9f), 0.5f, AnimatorEaseType.AnimationCurve);
			yield return new WaitForSeconds(0.5f);
			SWAnimator.MoveTo("finger", topPosition, 0.7f, AnimatorEaseType.AnimationCurve);
			SWAnimator.RotateTo("finger", Vector3.one, 0.7f, AnimatorEaseType.AnimationCurve);
			yield return new WaitForSeconds(0.7f);
			SWAnimator.AlphaFadeTo("finger", 0, 0.5f, false, AnimatorEaseType.Linear);
			yield return new WaitForSeconds(0.5f);
		} else {
			SWAnimator.MoveTo("finger", topPosition, 0.7f, AnimatorEaseType.AnimationCurve);
			yield return new WaitForSeconds(0.7f);
			SWAnimator.RotateTo("finger", new Vector3(6.0538f, 13.02488f, 4.363898f), 0.5f, AnimatorEaseType.AnimationCurve);
			SWAnimator.ScaleTo("finger", new Vector3(0.9f, 0.9f, 0.9f), 0.5f, AnimatorEaseType.AnimationCurve);
			yield return new WaitForSeconds(0.5f);
			SWAnimator.MoveTo("finger", bottomPosition, 0.7f, AnimatorEaseType.AnimationCurve);
			SWAnimator.RotateTo("finger", Vector3.one, 0.7f, AnimatorEaseType.AnimationCurve);
			yield return new WaitForSeconds(0.7f);
			SWAnimator.AlphaFadeTo("finger", 0, 0.5f, false, AnimatorEaseType.Linear);
			yield return new WaitForSeconds(0.5f);
		}
		
		GameObject.Find("finger").transform.localPosition = new Vector3(273.7171f, -524.6025f, -430.6859f);
	}
	
	public void guideButtonPressed () {
		if (guidePlayed) {
			return;
		}
		guidePlayed = true;
		
		// The guide runs in the opening direction of the card: type 0 above -90 or type 1 above 90
		// picks t = 1. On page 1 after updateImage, for example, type is 0 and the angle is 0, so
		// the finger drags top to bottom.
		if (currentFlipType == 0 && angle > -90 ||currentFlipType == 1 && angle > 90 ) {
			StartCoroutine(playGuideAnimation(1));
		} else {
			StartCoroutine(playGuideAnimation(0));
		}
	}
	
	/// <summary>
	/// Dispatches all scene buttons by name; any name not listed is parsed as a menu cover index.
	/// </summary>
	public void OnButtonClick (string name) {
		if (name == "menubutton") {
			if (menuState == MenuState.normal) {
				SWMain.locked = true;
				
				menuScrollRect.gameObject.SetActive(true);
				SoundMgr.PlaySound("flipgame/shareAudio/left", false);
				// menuState becomes show only when the slide-in finishes, so a menuback press
				// during the slide does nothing.
				menuScrollRect.DOLocalMove(Vector3.zero, 0.4f).SetEase(Ease.InCirc).OnComplete(()=>{menuState = MenuState.show;});
			}
		} else if (name == "menuback") {
			if (menuState == MenuState.show) {
				SoundMgr.PlaySound("flipgame/shareAudio/left2", false);
				menuScrollRect.DOLocalMove(menuStartPos, 0.4f).OnComplete(()=>{
					SWMain.locked = false;
					
					menuState = MenuState.normal;
					menuScrollRect.gameObject.SetActive(false);
				});
			}
		} else if (name == "backbutton") {
			QcodeTip.SetActive(false);
			
			CancelInvoke("CheckSelect");
			
			// Input is unlocked only if the menu is not open; with the menu shown it stays locked.
			if (menuState == MenuState.normal) {
				SWMain.locked = false;
			}
		} else if (name == "cover") {
			SoundMgr.PlaySound("flipgame/shareAudio/click", false);
			
			// The cover entry always returns to page 0, sliding backward once the menu has moved
			// out.
			currentPage = 0;
			
			menuState = MenuState.normal;
			menuScrollRect.DOLocalMove(menuStartPos, 0.4f).OnComplete(()=>{
				SWMain.locked = false;
				
				StopCoroutine("_playWord0");	
				StopCoroutine("_playWord");	
				StartCoroutine(moveCard(1, currentPage ));
				menuScrollRect.gameObject.SetActive(false);
			});
		} else if (name == "purchase") {
			Purchase();
		} else if (name == "restorepurchase") {
			RestorePurchase();
		} else if (name == "GetFreeCard") {
			QcodeTip.SetActive(true);
			
			InvokeRepeating("CheckSelect", 0.5f, 0.2f);
			codeInputField.onEndEdit.AddListener(InputEnd);
		} else if (name == "purchaseTipBack") {
			if (menuState == MenuState.normal) {
				SWMain.locked = false;
			}
			
			purchaseTip.SetActive(false);
		} else {
			SoundMgr.PlaySound("flipgame/shareAudio/click", false);
			
			// GameObject.Find returns only active objects, so a cover whose lock child is hidden
			// counts as unlocked. Locked covers up to index 5 open the code panel and higher ones
			// open the purchase panel; int.Parse throws on a name that is not a number.
			if (GameObject.Find("cover"+int.Parse(name)+"/lock") == null) {
				menuState = MenuState.normal;
				menuScrollRect.DOLocalMove(menuStartPos, 0.4f).OnComplete(()=>{
					SWMain.locked = false;
					
					StopCoroutine("_playWord0");	
					StopCoroutine("_playWord");	
					
					menuScrollRect.gameObject.SetActive(false);
					if (int.Parse(name) != currentPage) {
						// A higher target index slides forward (dir 0), a lower one slides
						// backward; choosing the current page only closes the menu.
						int dir = (int.Parse(name) > currentPage)? 0 : 1;
						
						currentPage = int.Parse(name);
						
						StartCoroutine(moveCard(dir, currentPage));
					}
				});
			} else if (int.Parse(name) <= 5) {
				QcodeTip.SetActive(true);
				
				InvokeRepeating("CheckSelect", 0.5f, 0.2f);
				codeInputField.onEndEdit.AddListener(InputEnd);
			} else {
				purchaseTip.SetActive(true);
			}
		}
	}
	
	/// <summary>
	/// Runs when editing of the code field ends. A matching code hides cover4's lock, stores the
	/// IsGetFree flag that nextButtonPressed and UpdateLock read, closes the panel, and removes the
	/// free entry, shrinking the grid height by 261.
	/// </summary>
	void InputEnd(string str = "") {
		if (str == "YOUR_ACTIVATION_CODE") {
			Belvator.AndroidBridge.AndroidToastUtil.Instance.MakeToast("激活成功", Belvator.AndroidBridge.AndroidToastUtil.Duration.LENGTH_SHORT);
			
			for (int i = 4; i < 5; i ++) {
				menuScrollRect.FindChild("ScrollRect/Grid/cover"+i+"/lock").gameObject.SetActive(false);
			}
			
			AppPrefs.SetBool("IsGetFree", true);
			
			CancelInvoke("CheckSelect");
			
			QcodeTip.SetActive(false);
			
			// With the menu open, input stays locked until menuback.
			if (menuState != MenuState.show) {
				SWMain.locked = false;	
			}
			
			DestroyImmediate(menuScrollRect.transform.FindChild("ScrollRect/Grid/free").gameObject);
			
			var sizeDelta =menuScrollRect.transform.FindChild("ScrollRect/Grid").GetComponent<RectTransform>().sizeDelta;
			menuScrollRect.transform.FindChild("ScrollRect/Grid").GetComponent<RectTransform>().sizeDelta = new Vector2(sizeDelta.x, sizeDelta.y - 261);
		}
	}
	
	/// <summary>
	/// Moves the code panel up to y = 276 while its field has focus and back to the origin
	/// otherwise; it keeps polling until the panel is closed or a code is accepted.
	/// </summary>
	void CheckSelect() {
		if (codeInputField != null) {
			if (codeInputField.isFocused) {
				codeInputField.transform.parent.localPosition = new Vector3(0, 276, 0);	
			} else if (!codeInputField.isFocused) {
				codeInputField.transform.parent.localPosition = new Vector3(0, 0, 0);	
			}
		}
	}
	
	/// <summary>
	/// Starts payment only when payment info exists and a network is reachable; otherwise it shows
	/// a network toast.
	/// </summary>
	public void Purchase () {
		if (PayInfo.Info == null || Application.internetReachability == NetworkReachability.NotReachable) {
			Belvator.AndroidBridge.AndroidToastUtil.Instance.MakeToast("您好像没有开启网络功能，请打开WIFI或3G/4G", Belvator.AndroidBridge.AndroidToastUtil.Duration.LENGTH_SHORT);
		} else {
			Belvator.AndroidBridge.AndroidAlipayPay.Instance.pay(PayInfo.Info.payInfo);
		}
	}
	
	/// <summary>
	/// Restore needs a network. Auth info is fetched once and cached in AuthInfo.Info, so later
	/// calls go straight to login. Status 0 starts login, 10001 and 10002 show toasts, and any
	/// other status is ignored.
	/// </summary>
	public void RestorePurchase () {
		if (Application.internetReachability != NetworkReachability.NotReachable) {
			if (AuthInfo.Info == null) {
				UniRx.ObservableWWW.Get("http://api.kidsapp.example/v1/alipay/auth?bundle=com.kidsapp.letters")
					.Subscribe(
						data => {
							LitJson.JsonData jsondata = JsonMapper.ToObject (data);
							int status_code = (int)jsondata ["status_code"];
							if (status_code == 0) {                         
								string authInfo = (string)jsondata ["result"] ["auth_info"];
								AuthInfo.Info = new AuthInfo(authInfo);
								Belvator.AndroidBridge.AndroidAlipayAuth.Instance.login (AuthInfo.Info.authInfo);
							} else if (status_code == 10001) {
								Belvator.AndroidBridge.AndroidToastUtil.Instance.MakeToast("没有提供bundle查询参数", Belvator.AndroidBridge.AndroidToastUtil.Duration.LENGTH_SHORT);
							} else if (status_code == 10002) {
								Belvator.AndroidBridge.AndroidToastUtil.Instance.MakeToast("没有此bundle对应的产品信息", Belvator.AndroidBridge.AndroidToastUtil.Duration.LENGTH_SHORT);
							}
						}
					);	
			} else {
				Belvator.AndroidBridge.AndroidAlipayAuth.Instance.login (AuthInfo.Info.authInfo);
			}
		} else {
			Belvator.AndroidBridge.AndroidToastUtil.Instance.MakeToast("您好像没有开启网络功能，请打开WIFI或3G/4G", Belvator.AndroidBridge.AndroidToastUtil.Duration.LENGTH_SHORT);
		}
	}
	
	/// <summary>
	/// Sets the menu's locks from the stored state at startup. With only a redeemed code, grid
	/// children 7 and 8 are unlocked. With a purchase, children 7 through childCount - 2 are
	/// unlocked, leaving the last child as it is. In both cases the free entry is removed and the
	/// grid shrinks by 261.
	/// </summary>
	void UpdateLock () {
		var grid = menuScrollRect.FindChild("ScrollRect/Grid");
		
		if (!UnitySecurity.isPurchased) {
			if (AppPrefs.GetBool("IsGetFree", false)) {
				for (int i = 7; i <= 8; i ++) {
					grid.GetChild(i).FindChild("lock").gameObject.SetActive(false);
				}
				
				DestroyImmediate(grid.transform.FindChild("free").gameObject);
				var sizeDelta =grid.GetComponent<RectTransform>().sizeDelta;
				grid.GetComponent<RectTransform>().sizeDelta = new Vector2(sizeDelta.x, sizeDelta.y - 261);
			}
		} else {
			for (int i = 7; i < grid.childCount - 1; i ++) {
				grid.GetChild(i).FindChild("lock").gameObject.SetActive(false);
			}
			
			DestroyImmediate(grid.transform.FindChild("free").gameObject);
			var sizeDelta =grid.GetComponent<RectTransform>().sizeDelta;
			grid.GetComponent<RectTransform>().sizeDelta = new Vector2(sizeDelta.x, sizeDelta.y - 261);
		}
	}
}
