// Stand-in for the Unity engine's small types and services: vectors, colours, time, input,
// application, player prefs, JSON, scenes, camera and log, as far as the scripts use them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine {
	public struct Vector2 {
		public float x, y;
		public Vector2 (float x, float y) { this.x = x; this.y = y; }
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3 (float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		/// <summary>
		/// Prints components in full; Unity's ToString rounds them.
		/// </summary>
		public override string ToString () { return "(" + x + ", " + y + ", " + z + ")"; }
	}

	public struct Quaternion {
		public float x, y, z, w;
		public static readonly Quaternion identity = new Quaternion (0, 0, 0, 1);
		public Quaternion (float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

		// z degrees around z, then x around x, then y around y
		public static Quaternion Euler (float x, float y, float z) {
			return Axis (0, 1, 0, y) * Axis (1, 0, 0, x) * Axis (0, 0, 1, z);
		}

		static Quaternion Axis (float ax, float ay, float az, float degrees) {
			double half = degrees * Math.PI / 360;
			float s = (float)Math.Sin (half);
			return new Quaternion (ax * s, ay * s, az * s, (float)Math.Cos (half));
		}

		public static Quaternion Inverse (Quaternion q) { return new Quaternion (-q.x, -q.y, -q.z, q.w); }

		public static Quaternion operator * (Quaternion a, Quaternion b) {
			return new Quaternion (a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
				a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		public override string ToString () { return string.Format ("({0:0.###}, {1:0.###}, {2:0.###}, {3:0.###})", x, y, z, w); }
	}

	public struct Color {
		public float r, g, b, a;
		public Color (float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public Color (float r, float g, float b) : this (r, g, b, 1) { }
	}

	public static class Time {
		public static float time;
		public static float deltaTime;
		public static float timeScale = 1;
	}

	public enum KeyCode { None, Escape }

	public sealed class Gyroscope {
		public bool enabled;
		/// <summary>
		/// Writable so the host can tilt; in Unity gravity is read-only.
		/// </summary>
		public Vector3 gravity;
	}

	public static class Input {
		public static Gyroscope gyro = new Gyroscope ();
		internal static HashSet<KeyCode> pressed = new HashSet<KeyCode> (), down = new HashSet<KeyCode> ();

		// true in the frame after the host pressed the key
		public static bool GetKeyDown (KeyCode key) { return down.Contains (key); }
	}

	public static class Application {
		public static int targetFrameRate = -1;
		public static bool isLoadingLevel { get { return Host.loading != null || Host.pendingScene != null; } }

		public static string persistentDataPath {
			get {
				// From $PERSISTENT_DATA_PATH or ./PersistentData; Unity picks a folder per
				// platform.
				string path = Path.GetFullPath (Environment.GetEnvironmentVariable ("PERSISTENT_DATA_PATH") ?? "PersistentData");
				Directory.CreateDirectory (path);
				return path;
			}
		}

		public static void Quit () { Host.quit = true; }

		// no browser here: the address is printed
		public static void OpenURL (string url) { Console.WriteLine ("OpenURL: " + url); }

		public static void LoadLevel (string name) { SceneManagement.SceneManager.LoadScene (name); }
	}

	public static class Debug {
		public static void Log (object message) { Console.WriteLine (message); }
		public static void LogWarning (object message) { Console.WriteLine ("Warning: " + message); }
		public static void LogError (object message) { Console.WriteLine ("Error: " + message); }
	}

	public static class Resources {
		/// <summary>
		/// Already done on return; in Unity the operation finishes later.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets () { return new AsyncOperation { isDone = true, progress = 1 }; }
	}

	// kept as one JSON object in PlayerPrefs.json of the persistent data folder
	public static class PlayerPrefs {
		static Dictionary<string, object> values;
		static string file;

		static Dictionary<string, object> Values {
			get {
				string path = Path.Combine (Application.persistentDataPath, "PlayerPrefs.json");
				if (path != file) {
					file = path;
					values = new Dictionary<string, object> ();
					if (File.Exists (path)) {
						foreach (JsonProperty p in JsonDocument.Parse (File.ReadAllText (path)).RootElement.EnumerateObject ())
							values [p.Name] = p.Value.ValueKind == JsonValueKind.Number ? (object)p.Value.GetInt32 () : p.Value.GetString ();
					}
				}
				return values;
			}
		}

		public static bool HasKey (string key) { return Values.ContainsKey (key); }
		public static int GetInt (string key) { object v; return Values.TryGetValue (key, out v) && v is int ? (int)v : 0; }
		public static string GetString (string key) { object v; Values.TryGetValue (key, out v); return v as string ?? ""; }
		public static void SetInt (string key, int value) { Set (key, value); }
		public static void SetString (string key, string value) { Set (key, value); }

		static void Set (string key, object value) {
			Values [key] = value;
			// Written to disk on every set; Unity writes on Save or quit.
			File.WriteAllText (file, JsonSerializer.Serialize (values));
		}
	}

	public static class JsonUtility {
		static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
		public static T FromJson<T> (string json) { return JsonSerializer.Deserialize<T> (json, options); }
	}

	public sealed class Sprite : Object {
		public Sprite (string name) { this.name = name; }
	}

	public enum DepthTextureMode { None = 0, Depth = 1, DepthNormals = 2 }

	public sealed class Camera : Behaviour {
		public DepthTextureMode depthTextureMode;
	}

	public sealed class HeaderAttribute : Attribute {
		public HeaderAttribute (string header) { }
	}

	public sealed class HideInInspector : Attribute { }

	[AttributeUsage (AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute {
		public Type type;
		public RequireComponent (Type type) { this.type = type; }
	}
}

namespace UnityEngine.SceneManagement {
	public static class SceneManager {
		// the scene is loaded at the end of the frame
		public static void LoadScene (string name) { Host.pendingScene = name; }

		public static AsyncOperation LoadSceneAsync (string name) {
			Host.loading = new AsyncOperation { scene = name };
			return Host.loading;
		}
	}
}
