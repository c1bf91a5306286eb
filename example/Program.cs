// The host's part, as the Unity player would do it: loads the menu scene, steps frames and reads
// commands from standard input, one a line, each followed by a frame (see README).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

// Sets Scenes.Build as the scene builder before loading the menu, and steps one frame before any
// input is read. Each line then goes to Commands.Run and is followed by one Host.Step, even when
// the command throws; a failure prints "? " and its message. Commands find objects by slash paths
// through Scenes.Find and name members as TYPE.MEMBER, turning words into typed values by
// reflection.
Host.sceneBuilder = Scenes.Build;
Host.LoadScene ("menu");
Host.Step ();
string line;
while (!Host.quit && (line = Console.ReadLine ()) != null) {
	try {
		Commands.Run (line);
	} catch (Exception e) {
		// Invoke wraps an exception thrown by the called method in a TargetInvocationException, so
		// the inner message is shown when there is one.
		Console.WriteLine ("? " + (e.InnerException ?? e).Message);
	}
	Host.Step ();
}

public static class Commands {
	public static void Run (string line) {
		string[] w = line.Split (new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) return;
		// The text after the second word, with inner spaces kept: "type Canvas/Mail_InputField Ann
		// Lee" gives "Ann Lee". With two words or fewer it is empty, so "type PATH" clears the
		// field.
		string rest = w.Length > 2 ? line.Substring (line.IndexOf (w [1]) + w [1].Length + 1) : "";
		switch (w [0]) {
		// call PATH TYPE.METHOD ARGS: each later word is one argument, so an argument cannot hold
		// a space.
		case "call": Call (Object (w [1]), w [2], w.Skip (3).ToArray ()); break;
		case "type": Object (w [1]).GetComponent<InputField> ().text = rest; break;
		case "toggle": Object (w [1]).GetComponent<Toggle> ().isOn = w [2] == "on"; break;
		case "select": Object (w [1]).GetComponent<Dropdown> ().value = int.Parse (w [2]); break;
		case "set":
			// set PATH TYPE.FIELD VALUE: the value is the remaining words joined by single spaces
			// and converted to the field's type; GetField finds public fields only.
			object target = Part (Object (w [1]), w [2]);
			FieldInfo field = target.GetType ().GetField (w [2].Split ('.') [1]);
			field.SetValue (target, Value (string.Join (" ", w.Skip (3)), field.FieldType));
			break;
		case "key": Host.Press ((KeyCode)Enum.Parse (typeof (KeyCode), w [1])); break;
		case "tilt": Input.gyro.gravity = new Vector3 (F (w [1]), F (w [2]), F (w [3])); break;
		case "wait":
			// Seconds become frames at the target frame rate, or 30 when none is set. The loop
			// starts at 1 because the main loop steps once more after the command, so "wait 0.5"
			// at 30 gives 15 frames in all.
			int frames = (int)Math.Ceiling (F (w [1]) * (Application.targetFrameRate > 0 ? Application.targetFrameRate : 30));
			for (int i = 1; i < frames && !Host.quit; i++) Host.Step ();
			break;
		case "show": Show (w.Length > 1 ? w [1] : null); break;
		case "quit": Application.Quit (); break;
		default: Console.WriteLine ("? commands: call type toggle select set key tilt wait show quit"); break;
		}
	}

	static float F (string s) { return float.Parse (s, CultureInfo.InvariantCulture); }

	static GameObject Object (string path) {
		GameObject go = Scenes.Find (path);
		if (go == null) throw new ArgumentException ("no object " + path);
		return go;
	}

	// the component named TYPE of TYPE.MEMBER
	static Component Part (GameObject go, string member) {
		string type = member.Split ('.') [0];
		// Matches the exact short class name, so a base class's name does not find a subclass; the
		// first matching component is used.
		Component c = go.GetComponents ().FirstOrDefault (x => x.GetType ().Name == type);
		if (c == null) throw new ArgumentException ("no " + type + " on " + go.name);
		return c;
	}

	// as a click would: each argument converted to its parameter's type
	static void Call (GameObject go, string member, string[] args) {
		Component c = Part (go, member);
		string name = member.Split ('.') [1];
		MethodInfo m = c.GetType ().GetMethods ().First (x => x.Name == name && x.GetParameters ().Length == args.Length);
		ParameterInfo[] ps = m.GetParameters ();
		object result = m.Invoke (c, args.Select ((a, i) => Value (a, ps [i].ParameterType)).ToArray ());
		if (m.ReturnType != typeof (void)) Console.WriteLine (result);
	}

	/// <summary>
	/// GameObject and Component parameters are given as paths, NetworkPlayer by IP address and
	/// enums by name; anything else goes through Convert.ChangeType with invariant culture.
	/// </summary>
	static object Value (string s, Type t) {
		if (t == typeof (GameObject)) return Object (s);
		if (typeof (Component).IsAssignableFrom (t)) return Object (s).GetComponent (t);
		if (t == typeof (NetworkPlayer)) return Network.connections.First (p => p.ipAddress == s);
		if (t.IsEnum) return Enum.Parse (t, s);
		return Convert.ChangeType (s, t, CultureInfo.InvariantCulture);
	}

	// what a user would see
	static void Show (string path) {
		Console.WriteLine ("scene " + Host.sceneName);
		if (path != null) Print (Object (path).transform, "");
		else foreach (GameObject root in Host.roots.ToArray ()) Print (root.transform, "");
		if (Scenes.mixer) {
			Console.Write ("mixer snapshot " + Scenes.mixer.snapshot);
			foreach (string level in new[] { "MasterVol", "MusicVol", "SfxVol", "GUIVol", "AmbianceVol" }) {
				float value;
				if (Scenes.mixer.GetFloat (level, out value)) Console.Write (", " + level + " " + value);
			}
			Console.WriteLine ();
		}
		Console.WriteLine ("push notifications " + (OneSignal.subscribed ? "subscribed" : "unsubscribed"));
	}

	static void Print (Transform t, string indent) {
		string line = indent + t.name;
		IEnumerable<Transform> siblings = t.parent == null ? Host.roots.Select (r => r.transform) : t.parent.Cast<Transform> ();
		// Same-named siblings get #N by their place among themselves, matching Scenes.Find: three
		// children named Friend print as Friend, Friend#1 and Friend#2.
		int n = siblings.Where (s => s.name == t.name).ToList ().IndexOf (t);
		if (n > 0) line += "#" + n;
		if (!t.gameObject.activeSelf) line += " (inactive)";
		foreach (Component c in t.gameObject.GetComponents ()) {
			if (c is Text) line += " text \"" + ((Text)c).text + "\"";
			if (c is InputField) line += " input \"" + ((InputField)c).text + "\"";
			if (c is Toggle) line += ((Toggle)c).isOn ? " on" : " off";
			if (c is Dropdown) line += " value " + ((Dropdown)c).value;
			if (c is Camera) line += " depth " + ((Camera)c).depthTextureMode;
			if (c is Image) line += " sprite " + (((Image)c).sprite ? ((Image)c).sprite.name : "none") + " alpha " + ((Image)c).color.a;
		}
		if (!t.position.Equals (new Vector3 ())) line += " position " + t.position;
		if (!t.localRotation.Equals (Quaternion.identity)) line += " rotation " + t.localRotation;
		if (!t.localScale.Equals (new Vector3 (1, 1, 1))) line += " scale " + t.localScale;
		Console.WriteLine (line);
		foreach (Transform child in t) Print (child, indent + "  ");
	}
}
