using UnityEngine;
using System.Collections;

/// <summary>
/// Runs target as a coroutine of owner and keeps the last value it yielded in result.
/// </summary>
public class CoroutineWithData {
	public Coroutine coroutine;
	public object result;
	private IEnumerator target;

	public CoroutineWithData (MonoBehaviour owner, IEnumerator target) {
		this.target = target;
		this.coroutine = owner.StartCoroutine (this.Run ());
	}

	private IEnumerator Run () {
		while (this.target.MoveNext ()) {
			this.result = this.target.Current;
			yield return this.result;
		}
	}
}
