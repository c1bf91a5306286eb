// Stand-in for Unity's UI and audio mixer: the values the scripts read and set, nothing drawn or
// heard.
using System.Collections.Generic;

namespace UnityEngine.UI {
	public class Text : Behaviour {
		public string text = "";
	}

	public class InputField : Behaviour {
		public string text = "";
	}

	public class Toggle : Behaviour {
		public bool isOn;
	}

	public class Dropdown : Behaviour {
		public int value;
	}

	public class Image : Behaviour {
		public Sprite sprite;
		public Color color = new Color (1, 1, 1, 1);
	}
}

namespace UnityEngine.Audio {
	public class AudioMixer : Object {
		Dictionary<string, float> values = new Dictionary<string, float> ();
		public string snapshot { get; internal set; }

		public bool SetFloat (string name, float value) {
			values [name] = value;
			return true;
		}

		public bool GetFloat (string name, out float value) {
			return values.TryGetValue (name, out value);
		}

		public AudioMixerSnapshot FindSnapshot (string name) {
			return new AudioMixerSnapshot { name = name, audioMixer = this };
		}
	}

	public class AudioMixerSnapshot : Object {
		public AudioMixer audioMixer;

		// the transition is not heard: the snapshot becomes the current one
		public void TransitionTo (float timeToReach) {
			audioMixer.snapshot = name;
		}
	}
}
