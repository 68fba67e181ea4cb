/*
 * Scene switching with a transition effect, driven by a temporary "CameraMask" GameObject that
 * survives the level load. LoadScene either fades a full-screen colour View to opaque and then
 * loads through ChangeScene, or captures the screen into an ImageView and slides the camera away
 * from it through Transition. Both paths end in DestoryMask, which destroys the mask and unlocks
 * SWMain. The static changed flag blocks a new LoadScene until that happens.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;

public class SceneMgr : MonoBehaviour
{
	private static SceneMgr _sharedSceneMgr;
	private static string _sceneName;
	private static float _duration;
	private static EaseType _easeType;

	/// <summary>
	/// Reset to true by every LoadScene. If set to false before loading finishes, ChangeScene
	/// leaves the mask opaque until ShowScene is called.
	/// </summary>
	public static bool shouldShowScene = true;
	
	public static ImageView maskImageView;

	private static bool changed;

	public static void LoadScene(string sceneName, SceneChageEffect sceneChageEffect = SceneChageEffect.TurnBlack, float duration = 0.4f, AnimatorEaseType easeType = AnimatorEaseType.EaseOutCubic)
	{
		// Calls made while a transition is in progress are ignored. Only DestoryMask clears the
		// flag.
		if(changed)
		{
			return ;
		}
		
		shouldShowScene = true;
		
		SoundMgr.fgSoundSource.pitch = 1f;
		SoundMgr.bgSoundSource.pitch = 1f;
		
		SWMain.locked = true;
		
		changed = true;
		
		if(_sharedSceneMgr != null)
		{
			Destroy(_sharedSceneMgr.gameObject);
		}
		
		GameObject group = new GameObject();
		group.name = "CameraMask";
		
		_sharedSceneMgr = group.AddComponent<SceneMgr>();
		_sceneName = sceneName;
		_duration = duration;
		_easeType = (EaseType)easeType;
		
		if(sceneChageEffect == SceneChageEffect.TurnBlack || sceneChageEffect == SceneChageEffect.TurnWhite)
		{
			View mask = group.AddComponent<View>();
			
			mask.GetComponent<Renderer>().sharedMaterial.shader = Shader.Find("Swift/PureColorCamera");
			mask.width = 99999;
			mask.height = 99999;

			mask.UpdateMesh(true);

			if(sceneChageEffect == SceneChageEffect.TurnBlack)
			{
				// The mask starts fully transparent and is tweened to the opaque colour below,
				// before ChangeScene starts loading after the same duration.
				mask.backgroundColor = new Color(0,0,0,0);
			}
			else if(sceneChageEffect == SceneChageEffect.TurnWhite)
			{
				mask.backgroundColor = new Color(1,1,1,0);
			}

			group.transform.localPosition = new Vector3(0,0,Camera.main.transform.position.z + 1f);

			Color toColor = Color.black;

			if(sceneChageEffect == SceneChageEffect.TurnBlack)
			{
				toColor = Color.black;
			}
			else if(sceneChageEffect == SceneChageEffect.TurnWhite)
			{
				toColor = Color.white;	
			}

			TweenParms parms = new TweenParms();
			parms.Prop("backgroundColor",toColor);
			
			if(_easeType != EaseType.Linear)
			{
				parms.Ease((EaseType)easeType);
			}

			HOTween.To(mask, duration, parms);
			
			_sharedSceneMgr.StartCoroutine("ChangeScene",duration);
		}
		else if(sceneChageEffect == SceneChageEffect.PushInFromLeft 
				|| sceneChageEffect == SceneChageEffect.PushInFromRight
				|| sceneChageEffect == SceneChageEffect.PushInFromTop
				|| sceneChageEffect == SceneChageEffect.PushInFromBottom
				|| sceneChageEffect == SceneChageEffect.Still)
		{
			ImageView mask = group.AddComponent<ImageView>();
			
			maskImageView = mask;

			mask.GetComponent<Renderer>().enabled = false;
			_sharedSceneMgr.StartCoroutine("Transition",sceneChageEffect);
		}

		// Keeps the mask and its coroutines alive across the level load, so the mask can fade or
		// slide out in the new scene.
		DontDestroyOnLoad(group);
	}
	
	IEnumerator ChangeScene(float delay = 0)
	{
		AsyncOperation async = Application.LoadLevelAsync(_sceneName);
		
		// With activation disabled, the load stops at a progress of 0.9. The loop below waits for
		// that point, and activation is allowed only once the fade has finished.
		async.allowSceneActivation = false;

		yield return new WaitForSeconds(delay);



		while(async.progress < 0.9f)
		{
			yield return new WaitForSeconds(0.033f);
		}
		
		// All tweens are killed before the new scene activates. Tweens started afterwards, such as
		// the ShowScene fade, survive.
		SWAnimator.RemoveAllAnimation();
		
		async.allowSceneActivation = true;
		
		while(async.progress < 1)
		{
			yield return new WaitForSeconds(0.033f);
		}
		
		if(shouldShowScene)
		{
			ShowScene(_duration);
		}
	}
	
	public static void ShowScene(float duration = 0.3f)
	{
		try
		{
		// If no transition is active, _sharedSceneMgr is null, and the resulting exception is
		// swallowed by the empty catch.
		View mask = _sharedSceneMgr.gameObject.GetComponent<View>();

		TweenParms parms = new TweenParms();
		parms.Prop("backgroundColor",new Color(0,0,0,0));
		
		if(_easeType != EaseType.Linear)
		{
			parms.Ease(_easeType);
		}

		HOTween.To(mask, duration, parms);
		
		_sharedSceneMgr.Invoke("DestoryMask", duration + 0.1f);
		}
		catch
		{}
	}
	
	void DestoryMask()
	{
		SWMain.locked = false;

		changed = false;

		ImageView mask = _sharedSceneMgr.GetComponent<ImageView>();
		// The screenshot texture is created at runtime and is destroyed explicitly, apart from the
		// GameObject.
		if(mask) Destroy(mask.texture);
		Destroy(_sharedSceneMgr.gameObject);
		_sharedSceneMgr = null;
	}
	
	IEnumerator Transition(SceneChageEffect effect) 
	{
		ImageView mask = _sharedSceneMgr.GetComponent<ImageView>();
		
		int width = Camera.main.pixelWidth;
		int height = Camera.main.pixelHeight;
		
		// ReadPixels must run after the frame has rendered to capture the finished screen.
		yield return new WaitForEndOfFrame();
		
		Texture2D tex = new Texture2D(width, height, TextureFormat.ARGB32, false);
		tex.ReadPixels(new Rect(0f, 0f, width, height), 0, 0);
		tex.Apply();

		// Sizes the mask in world units for an orthographic camera: height is 2 * orthographicSize
		// and width is that times the aspect ratio. For example, 1280x720 pixels with size 360
		// gives 1280 by 720.
		mask.width = (int)Mathf.Round(Camera.main.pixelWidth * 2f * Camera.main.orthographicSize / (Camera.main.pixelHeight));
		mask.height = (int)Mathf.Round(Camera.main.orthographicSize * 2f);
		
		mask.UpdateMesh(true);
		
		mask.texture = tex;
		mask.GetComponent<Renderer>().enabled = true;
		
		if(effect == SceneChageEffect.PushInFromRight)
		{
			SWMain.initCameraPosition = new Vector3(-mask.width,0,-7000);	
		}
		else if(effect == SceneChageEffect.PushInFromLeft)
		{
			SWMain.initCameraPosition = new Vector3(mask.width,0,-7000);	
		}
		else if(effect == SceneChageEffect.PushInFromTop)
		{
			SWMain.initCameraPosition = new Vector3(0,-mask.height,-7000);	
		}
		else if(effect == SceneChageEffect.PushInFromBottom)
		{
			SWMain.initCameraPosition = new Vector3(0,mask.height,-7000);	
		}
		else if(effect == SceneChageEffect.Still)
		{
			SWMain.initCameraPosition = new Vector3(0,0,-7000);	
		}
		
		// Placing the mask at the camera's starting x and y keeps the screenshot in view. The
		// camera's tween to (0,0,-7000) then slides it off in the chosen direction.
		mask.transform.position = new Vector3(SWMain.initCameraPosition.x,SWMain.initCameraPosition.y,Camera.main.transform.position.z + 1000);

		mask.GetComponent<Renderer>().enabled = true;

		Camera.main.transform.position = SWMain.initCameraPosition;

		AsyncOperation async = Application.LoadLevelAsync(_sceneName);

		yield return async;
		
		TweenParms parms = new TweenParms();

		parms.Prop("position",new Vector3(0,0,-7000));
		
		if(_easeType != EaseType.Linear)
		{
			parms.Ease(_easeType);
		}

		HOTween.To(Camera.main.transform, _duration, parms);
		
		Invoke("DestoryMask" , _duration + 0.1f);
	}
}
