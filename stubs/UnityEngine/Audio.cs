// Stand-in for the Unity engine: audio clips (length read from a WAV header), audio sources that
// play over the frame clock and show each sound they play, the listener, and the plain animation
// components (Animator triggers are shown, nothing is animated).
using System;
using System.Text;

namespace UnityEngine {
	public class AudioClip : Object {
		public float length { get; private set; }

		// A clip from WAV bytes; other data gives a clip of no length.
		internal static AudioClip FromWav(string name, byte[] bytes) {
			AudioClip clip = new AudioClip { name = name };
			if (bytes == null || bytes.Length < 12 || Encoding.ASCII.GetString(bytes, 0, 4) != "RIFF") return clip;
			int channels = 1, rate = 44100, bits = 16;
			for (int i = 12; i + 8 <= bytes.Length;) {
				string id = Encoding.ASCII.GetString(bytes, i, 4);
				int size = BitConverter.ToInt32(bytes, i + 4);
				if (id == "fmt ") {
					channels = BitConverter.ToInt16(bytes, i + 10);
					rate = BitConverter.ToInt32(bytes, i + 12);
					bits = BitConverter.ToInt16(bytes, i + 22);
				} else if (id == "data") {
					clip.length = (float)size / (channels * Math.Max(1, bits / 8)) / rate;
					break;
				}
				i += 8 + size + (size & 1);
			}
			return clip;
		}
	}

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public bool loop;
		public float volume = 1;
		public float panStereo;
		public float pitch = 1;
		bool playing;
		double startedAt;
		float offset;

		public float time {
			get { return playing ? offset + (float)(World.time - startedAt) * pitch : offset; }
			set {
				offset = value;
				startedAt = World.time;
			}
		}

		public bool isPlaying {
			get { return playing && clip != null && (loop || World.time >= startedAt && time < clip.length); }
		}

		public void Play() {
			PlayDelayed(0);
		}

		public void PlayDelayed(float delay) {
			if (clip == null) return;
			playing = true;
			offset = 0;
			startedAt = World.time + delay;
			Host.Print("[sound] play " + clip.name + (loop ? " (loop)" : string.Empty) + (delay > 0 ? " after " + delay + "s" : string.Empty));
		}

		public void Stop() {
			if (isPlaying) Host.Print("[sound] stop " + clip.name);
			playing = false;
		}
	}

	public class AudioListener : Behaviour {
	}

	public class Animator : Behaviour {
		public void SetTrigger(string name) {
			Host.Print("[animator] " + gameObject.name + " trigger " + name);
		}
	}

	public class Animation : Behaviour {
	}

	public class AssetBundle : Object {
	}
}
