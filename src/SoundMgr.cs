/*
 * Plays audio loaded from Resources, using one persistent background source, one persistent
 * foreground source, and one temporary AudioSource per effect sound. A clip name that fails to
 * load is retried as name_language. Optional entries in the SoundConfig JSON set volume, pan and
 * delay through ConfigSoundPlay. Awake must run first, since every static method uses the sources
 * and manager it creates.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using LitJson;

public class SoundMgr : MonoBehaviour
{
	//Background sound source
	public static AudioSource bgSoundSource;

	//Foreground sound source
	public static AudioSource fgSoundSource;

	public static SoundMgr sharedSoundMgr;

	public static JsonData soundConfig;

	private void Awake()
	{
		sharedSoundMgr = this;
		bgSoundSource = this.gameObject.AddComponent<AudioSource>();
		fgSoundSource = this.gameObject.AddComponent<AudioSource>();
		DontDestroyOnLoad(sharedSoundMgr.gameObject);

		TextAsset soundJSON = (TextAsset)Resources.Load("SoundConfig");

		if(soundJSON)
		{
		// A missing SoundConfig resource gives an empty object, so config lookups find no entry
		// and defaults are used.
		soundConfig = JSON.JsonDecode(soundJSON.text);
		}
		else
		{
		soundConfig = new JsonData(JsonType.OBJECT);
		}
	}

	public static AudioClip PlayFGSound(string soundName,bool loop = false)
	{
		fgSoundSource.volume = 1;
		fgSoundSource.clip = Resources.Load(soundName) as AudioClip;
		
		if(fgSoundSource.clip == null)
		{
			fgSoundSource.clip = Resources.Load(soundName + "_" + Language.currentLanguage) as AudioClip;
			
			if(fgSoundSource.clip == null)
			{
			Debug.LogWarning("\"" + soundName +"\" can't be played because it's not exist in Resourses folder");
			return null;
			}
		}
		fgSoundSource.loop = loop;

		{
			// Without a config entry the clip plays from the start at full volume and centre pan.
			if(!ConfigSoundPlay(soundName,fgSoundSource ))
			{
					
					fgSoundSource.volume = 1;
					fgSoundSource.panStereo = 0;
					fgSoundSource.time = 0;
					fgSoundSource.Play();
			}
		}
		
		return fgSoundSource.clip;
	}
	
	
	public static void StopFGSound()
	{
		fgSoundSource.Stop();
	}
	
	
	public static AudioClip PlayBGSound(string soundName,bool loop = true)
	{
		// Stops any running fade coroutine so it cannot keep changing the volume reset to 1 below.
		sharedSoundMgr.StopFade();

		bgSoundSource.clip = Resources.Load(soundName) as AudioClip;

		bgSoundSource.volume = 1;

		if(bgSoundSource.clip == null)
		{
			bgSoundSource.clip = Resources.Load(soundName + "_" + Language.currentLanguage) as AudioClip;
			
			if(bgSoundSource.clip == null)
			{
			Debug.LogWarning("\"" + soundName +"\" can't be played because it's not exist in Resourses folder");
			return null;
			}
		}

		bgSoundSource.loop = loop;

		{
			if(!ConfigSoundPlay(soundName,bgSoundSource ))
			{
				bgSoundSource.volume = 1;
				bgSoundSource.panStereo = 0;
				bgSoundSource.time = 0;
				
				bgSoundSource.Play();
			}
		}

		return bgSoundSource.clip;
	}
	
	
	public static void StopBGSound()
	{
		sharedSoundMgr.StopFade();
		bgSoundSource.Stop();
	}	
	
	
	public static AudioClip PlaySound(string soundName,bool loop = false)
	{
		AudioClip ac =  Resources.Load(soundName) as AudioClip;
		
		if(ac == null)
		{
		ac  = Resources.Load(soundName + "_" + Language.currentLanguage) as AudioClip;
		
		if(ac == null)
		{
		Debug.LogWarning("\"" + soundName + "(" + Language.currentLanguage + ")" +"\" can't be played because it's not exist in Resourses folder");
		return null;
		}
		}
		
		JsonData soundInfo = soundConfig[soundName];
		if(soundInfo != null)
		{
			return PlaySoundClip2(ac,loop,soundName);
		}
		else
		{
			return PlaySoundClip(ac,loop);
		}
	}
	
	
	/// <summary>
	/// Each call adds its own AudioSource so sounds overlap. RemoveSound destroys it later with no
	/// extra delay.
	/// </summary>
	public static AudioClip PlaySoundClip(AudioClip soundClip,bool loop = false)
	{
		AudioSource _soundSource = sharedSoundMgr.gameObject.AddComponent<AudioSource>();
		_soundSource.clip = soundClip;
		_soundSource.loop = loop;
		_soundSource.time = 0;
		_soundSource.volume = 1;
		_soundSource.panStereo = 0;

		_soundSource.Play();
		
		// StartCoroutine by name passes a single argument, so the source and delay are packed into
		// an ArrayList.
		ArrayList al = new ArrayList();
		
		al.Add(_soundSource);
		al.Add(0.0f);
		
		sharedSoundMgr.StartCoroutine("RemoveSound",al);
		
		return _soundSource.clip;
	}
	

	private static AudioClip PlaySoundClip2(AudioClip soundClip, bool loop = false, string soundPath = "")
	{
		AudioSource _soundSource = sharedSoundMgr.gameObject.AddComponent<AudioSource>();
		_soundSource.clip = soundClip;
		_soundSource.loop = loop;

		ConfigSoundPlay(soundPath, _soundSource);

		ArrayList al = new ArrayList();
		
		al.Add(_soundSource);
		
		JsonData soundInfo = soundConfig[soundPath];
		al.Add(soundInfo["delay"].ToFloat());

		sharedSoundMgr.StartCoroutine("RemoveSound",al);
		
		return _soundSource.clip;
	}
		
	IEnumerator RemoveSound(ArrayList al)
	{
		AudioSource audioSource = (AudioSource)(al[0]);
	
		if(audioSource.clip == null)
		{
			Destroy(audioSource);
			yield break;
		}
		float delay = (float)(al[1]);
		
		// Waits for clip length plus delay plus one second. For example, a 2 s clip with delay 0.5
		// is removed after 3.5 s, looping or not.
		yield return new WaitForSeconds(audioSource.clip.length + delay  + 1);
		Destroy(audioSource);
	}
	
	void StopFade()
	{
		StopCoroutine("_FadeOutBGSound");
		StopCoroutine("_FadeInBGSound");
		StopCoroutine("_FadeSlowBGSound");
	}

	public static void StopAllSounds()
	{
		if(sharedSoundMgr == null)
		{
			return ;
		}
		
		bgSoundSource.Stop();
		fgSoundSource.Stop();
		sharedSoundMgr.StopFade();
		
		StopAllEffectSounds();
	}
	
	public static void StopAllEffectSounds()
	{
		if(sharedSoundMgr == null)
		{
			return ;
		}
		AudioSource[] sources = sharedSoundMgr.GetComponents<AudioSource>();
		foreach(AudioSource source in sources)
		{
			if(source != bgSoundSource && source != fgSoundSource)
			{
				// Every source other than the background and foreground ones was added for an
				// effect sound.
				DestroyImmediate(source);
			}
		}
	}

	
	public static void FadeBGSound(float volume,float fadeTime = 0.5f)
	{
		if(sharedSoundMgr == null)
		{
			return ;
		}
		
		sharedSoundMgr.StopFade();
		
		float[] v = new float[2];
		
		v[0] = volume;
		v[1] = fadeTime;
		
		sharedSoundMgr.StartCoroutine("_FadeSlowBGSound",v);
	}
	
	IEnumerator _FadeSlowBGSound(float [] sv)
	{
		float t 	= sv[1];
		float v		= sv[0];
		
		// Steps the volume every 0.033 s. For example, fadeTime 0.5 gives (int)(0.5 / 0.033) + 1 =
		// 16 steps; fading from 1 to 0.2 changes the volume by -0.05 per step.
		int count = (int)(t  / 0.033f) + 1;
		
		float off = (v - bgSoundSource.volume) / count;
		
		for(int i = 0 ; i < count ; ++ i)
		{
			bgSoundSource.volume += off;
			yield return new WaitForSeconds(0.033f);
		}
		
		// Sets the exact target volume after the steps, in case the per-step float additions fall
		// short or overshoot.
		bgSoundSource.volume = v;
	}
	
	
	static void AddSoundClip(AudioClip soundClip,string soundPath)
	{
	}
	
	static bool ConfigSoundPlay(string soundPath,AudioSource audioSource)
	{
		JsonData soundInfo = soundConfig[soundPath];
		
		if(soundInfo != null)
		{
			audioSource.volume = soundInfo["volume"].ToFloat();
			audioSource.panStereo = soundInfo["pan"].ToFloat();
			float delay = soundInfo["delay"].ToFloat();

			float timeLag = 0f;

			// A positive delay postpones playback. A zero or negative delay starts at once,
			// skipping -delay seconds into the clip. For example, -0.2 starts 0.2 s in.
			if(delay > 0)
			{
				audioSource.PlayDelayed(delay - timeLag);
			}
			else
			{
				audioSource.Play();
				audioSource.time = -delay + timeLag;
			}

			return true;
		}
		
		return false;
	}
}
