// Stand-in for the Unity engine, which is not here: objects, game objects, components,
// transforms and behaviours with their coroutines, only the members the scripts and the host use.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public class Object {
		string objectName;
		internal bool destroyed;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		// false for null or destroyed, as in Unity
		public static implicit operator bool (Object o) {
			return !ReferenceEquals (o, null) && !o.destroyed;
		}

		// takes effect at the end of the frame
		public static void Destroy (Object o) {
			if (o) Host.destroyQueue.Add (o);
		}

		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation) {
			GameObject copy = Clone ((GameObject)original, null);
			copy.name = original.name + "(Clone)";
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			Host.Wake (copy);
			return copy;
		}

		static GameObject Clone (GameObject original, Transform parent) {
			GameObject copy = new GameObject (original.name);
			copy.active = original.active;
			copy.components.Clear ();
			foreach (Component c in original.components) {
				Component clone = (Component)c.MemberwiseClone ();
				clone.gameObject = copy;
				clone.Cloned ();
				copy.components.Add (clone);
			}
			if (parent != null) copy.transform.SetParent (parent);
			foreach (Transform child in original.transform) Clone (child.gameObject, copy.transform);
			return copy;
		}

		public override string ToString () {
			return name;
		}
	}

	public sealed class GameObject : Object {
		internal List<Component> components = new List<Component> ();
		internal bool active = true;

		public GameObject (string name) {
			this.name = name;
			AddComponent<RectTransform> ();
			Host.roots.Add (this);
		}

		public Transform transform { get { return (Transform)components [0]; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return active; } }

		public bool activeInHierarchy {
			get {
				Transform t = transform;
				for (; t.parent != null; t = t.parent) if (!t.gameObject.active) return false;
				return t.gameObject.active && Host.roots.Contains (t.gameObject);
			}
		}

		public void SetActive (bool value) {
			active = value;
			if (value) Host.Wake (this);
			else Host.Stop (this);
		}

		public T AddComponent<T> () where T : Component {
			return (T)AddComponent (typeof (T));
		}

		public Component AddComponent (Type type) {
			foreach (RequireComponent r in type.GetCustomAttributes (typeof (RequireComponent), true))
				if (GetComponent (r.type) == null) AddComponent (r.type);
			Component c = (Component)Activator.CreateInstance (type);
			c.gameObject = this;
			components.Add (c);
			return c;
		}

		public T GetComponent<T> () where T : class {
			return GetComponent (typeof (T)) as T;
		}

		public Component GetComponent (Type type) {
			foreach (Component c in components) if (type.IsInstanceOfType (c)) return c;
			return null;
		}

		public Component[] GetComponents () {
			return components.ToArray ();
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public T GetComponent<T> () where T : class { return gameObject.GetComponent<T> (); }
		internal virtual void Cloned () { }
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class Transform : Component, IEnumerable {
		public Transform parent { get; internal set; }
		internal List<Transform> children = new List<Transform> ();
		public Vector3 position;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = new Vector3 (1, 1, 1);

		public Quaternion rotation {
			get { return parent == null ? localRotation : parent.rotation * localRotation; }
			set { localRotation = parent == null ? value : Quaternion.Inverse (parent.rotation) * value; }
		}

		public Transform FindChild (string path) {
			Transform t = this;
			foreach (string part in path.Split ('/')) {
				t = t.children.Find (c => c.gameObject.name == part);
				if (t == null) return null;
			}
			return t;
		}

		public void SetParent (Transform p) {
			if (parent != null) parent.children.Remove (this);
			else Host.roots.Remove (gameObject);
			parent = p;
			if (p != null) p.children.Add (this);
			else Host.roots.Add (gameObject);
		}

		public IEnumerator GetEnumerator () {
			return new List<Transform> (children).GetEnumerator ();
		}

		internal override void Cloned () {
			parent = null;
			children = new List<Transform> ();
		}
	}

	public class RectTransform : Transform {
		public Vector2 anchoredPosition;
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken, started;
		internal List<Coroutine> coroutines = new List<Coroutine> ();

		public Coroutine StartCoroutine (IEnumerator routine) {
			if (!gameObject.activeInHierarchy) {
				Debug.LogError ("Coroutine couldn't be started because " + name + " is inactive");
				return null;
			}
			Coroutine co = new Coroutine (routine);
			coroutines.Add (co);
			co.Step ();
			return co;
		}

		public Coroutine StartCoroutine (string methodName) {
			return StartCoroutine (methodName, null);
		}

		public Coroutine StartCoroutine (string methodName, object value) {
			System.Reflection.MethodInfo m = Host.Method (GetType (), methodName);
			return StartCoroutine ((IEnumerator)m.Invoke (this, m.GetParameters ().Length == 0 ? null : new[] { value }));
		}

		public void StopAllCoroutines () {
			foreach (Coroutine co in coroutines) co.done = true;
			coroutines.Clear ();
		}

		internal override void Cloned () {
			awoken = started = false;
			coroutines = new List<Coroutine> ();
		}
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction {
		internal float seconds;
		public WaitForSeconds (float seconds) { this.seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction {
		IEnumerator routine;
		object wait;
		float until;
		int frame;
		internal bool done;

		internal Coroutine (IEnumerator routine) { this.routine = routine; }

		internal void Step () {
			frame = Host.frame;
			try {
				if (!routine.MoveNext ()) { done = true; return; }
			} catch (Exception e) {
				Debug.LogError (e);
				done = true;
				return;
			}
			wait = routine.Current;
			if (wait is WaitForSeconds) until = Time.time + ((WaitForSeconds)wait).seconds;
		}

		internal bool Ready () {
			if (done || frame == Host.frame) return false;
			if (wait is WaitForSeconds) return Time.time + 0.0001f >= until;
			if (wait is Coroutine) return ((Coroutine)wait).done;
			if (wait is AsyncOperation) return ((AsyncOperation)wait).isDone;
			return true;
		}
	}

	public class AsyncOperation : YieldInstruction {
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
		public bool allowSceneActivation = true;
		internal string scene;
	}
}
