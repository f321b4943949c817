/*
 * Toggles mainPanel after short delays: ShowPanel opens it after 0.4 s or closes it after 0.2 s,
 * and any touch or left mouse press closes it.
 */
using UnityEngine;
using Parse;

public class PanelRequestPowerUp : MonoBehaviour
{
	public GameObject mainPanel;

	void FixedUpdate()
	{
		if(Input.touchCount > 0 || Input.GetMouseButton(0))
		{
			Invoke("ClosePanel", 0.2f);
		}
	}

	public void ShowPanel()
	{
		if(mainPanel.activeInHierarchy)
		{
			Invoke("ClosePanel", 0.2f);
		}
		else
		{
			Invoke("OpenPanel", 0.4f);
		}
	}

	private void OpenPanel()
	{
		mainPanel.SetActive(true);
	}

	private void ClosePanel()
	{
		mainPanel.SetActive(false);
	}

}
