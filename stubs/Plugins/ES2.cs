// Replacement for Easy Save 2: one file per key in the ES2 folder of the persistent data folder,
// for ints, bools, strings, enums, colours and transforms (position, rotation, scale).
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

public static class ES2 {
	static string Folder { get { return Path.Combine (Application.persistentDataPath, "ES2"); } }

	static string File (string key) { return Path.Combine (Folder, key); }

	static string F (float f) { return f.ToString ("R", CultureInfo.InvariantCulture); }

	public static void Save<T> (T value, string key) {
		string text;
		if (value is Transform) {
			Transform t = value as Transform;
			Quaternion r = t.rotation;
			text = string.Join (" ", F (t.position.x), F (t.position.y), F (t.position.z), F (r.x), F (r.y), F (r.z), F (r.w),
				F (t.localScale.x), F (t.localScale.y), F (t.localScale.z));
		} else if (value is Color) {
			Color c = (Color)(object)value;
			text = string.Join (" ", F (c.r), F (c.g), F (c.b), F (c.a));
		} else {
			// Other values are stored as invariant text, so only types that Convert.ChangeType
			// reads back will load again; Easy Save 2 itself also saves types such as Vector3 and
			// lists.
			text = Convert.ToString (value, CultureInfo.InvariantCulture);
		}
		Directory.CreateDirectory (Folder);
		System.IO.File.WriteAllText (File (key), text);
	}

	static float[] Floats (string key) {
		return Array.ConvertAll (System.IO.File.ReadAllText (File (key)).Split (' '), s => float.Parse (s, CultureInfo.InvariantCulture));
	}

	public static T Load<T> (string key) {
		if (typeof (T) == typeof (Color)) {
			float[] c = Floats (key);
			return (T)(object)new Color (c [0], c [1], c [2], c [3]);
		}
		string text = System.IO.File.ReadAllText (File (key));
		if (typeof (T).IsEnum) return (T)Enum.Parse (typeof (T), text);
		return (T)Convert.ChangeType (text, typeof (T), CultureInfo.InvariantCulture);
	}

	// loads a saved transform into the one given
	public static void Load<T> (string key, Transform target) {
		float[] v = Floats (key);
		target.position = new Vector3 (v [0], v [1], v [2]);
		target.rotation = new Quaternion (v [3], v [4], v [5], v [6]);
		target.localScale = new Vector3 (v [7], v [8], v [9]);
	}

	public static bool Exists (string key) {
		return System.IO.File.Exists (File (key));
	}

	public static void DeleteDefaultFolder () {
		if (Directory.Exists (Folder)) Directory.Delete (Folder, true);
	}
}
