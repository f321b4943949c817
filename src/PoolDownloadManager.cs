using System.Collections;
using UnityEngine;

/// <summary>
/// Downloads pictures one at a time; each download waits its turn.
/// </summary>
public static class PoolDownloadManager {
	public delegate void Callback(Texture2D texture);

	// The download under way, null when none.
	private static WWW current;

	public static IEnumerator AddDownload(string url, Callback callback) {
		while (current != null) {
			yield return null;
		}

		WWW www = new WWW(url);
		current = www;

		// At least a frame, as a download takes.
		do {
			yield return null;
		} while (current == www && !www.isDone);

		// A cancelled download is dropped and its callback not called.
		if (current == www) {
			current = null;
			callback(string.IsNullOrEmpty(www.error) ? www.texture : null);
		}
	}

	public static void CancelDownload() {
		current = null;
	}
}
