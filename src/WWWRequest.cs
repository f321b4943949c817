using System.Collections;
using UnityEngine;

/// <summary>
/// Yielded through StartCoroutine: goes on frame after frame while its WWW is not done.
/// </summary>
public class WWWRequest : IEnumerator {
	private WWW www;

	public WWWRequest(WWW www) {
		this.www = www;
	}

	public object Current {
		get {
			return null;
		}
	}

	public bool MoveNext() {
		return !www.isDone;
	}

	public void Reset() {
	}
}
