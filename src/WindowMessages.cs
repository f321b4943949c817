/*
 * On Show, rebuilds the list: it removes the old rows under messagesContent, adds one prefab row
 * per request held by FacebookManager, fills each with Message.UpdateData, and then opens the
 * window.
 */
using UnityEngine;

/// <summary>
/// A Message row for each Facebook request.
/// </summary>
public class WindowMessages : Window {

	public GameObject prefabMessage;
	public Transform messagesContent;

	public static WindowMessages Instance {
		get {
			return FindObjectOfType<WindowMessages>();
		}
	}

	public override void Show() {
		// Destroy takes effect at the end of the frame, so old and new rows both sit under
		// messagesContent until then.
		foreach (Transform child in messagesContent) {
			Destroy(child.gameObject);
		}

		foreach (FacebookRequest request in Singleton<FacebookManager>.Instance.Request) {
			GameObject go = Instantiate(prefabMessage);
			go.transform.SetParent(messagesContent, false);
			go.GetComponent<Message>().UpdateData(request);
		}
		base.Show();
	}
}
