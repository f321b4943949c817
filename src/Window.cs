/*
 * Base UI window that shows and hides by fading a CanvasGroup over
 * GameManager.Instance.transitionTime in unscaled time, so fades run while the game is paused.
 * Awake hides it unless showOnStart is set and stretches it to its anchors; IsShowing is true from
 * the first nonzero alpha.
 */
using UnityEngine;
using System.Collections;
 
public class Window :  MonoBehaviour
{
	private CanvasGroup canvasGroup;

	public bool showOnStart;

	private void Awake()
	{
		canvasGroup = GetComponent<CanvasGroup>();

		if(!showOnStart)
		{
			canvasGroup.interactable = false;
			canvasGroup.blocksRaycasts = false;

			canvasGroup.alpha = 0;
		}

		GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);
		GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);
	}

	public virtual void Show()
	{
		canvasGroup.interactable = true;
		canvasGroup.blocksRaycasts = true;


		StartCoroutine(FadeIn(GameManager.Instance.transitionTime));
	}

	/// <summary>
	/// Input is cut off at once, while the fade-out takes the full transition time.
	/// </summary>
	public virtual void Hide()
	{
		StartCoroutine(FadeOut(GameManager.Instance.transitionTime));

		canvasGroup.interactable = false;
		canvasGroup.blocksRaycasts = false;
	}

	public virtual void UpdateWindow()
	{

	}

	public bool IsShowing()
	{
		return canvasGroup.alpha > 0;
	}

	private IEnumerator FadeIn(float time)
	{
		yield return 0;

		float t = 0.0f;
		
		while(t < time)
		{  
			// InverseLerp maps t into 0 to 1, e.g. time 0.5 and t 0.25 give 0.5; after the loop
			// alpha is set to exactly 1 because t steps past time.
			canvasGroup.alpha = Mathf.InverseLerp(0, time, t);
			t += Time.unscaledDeltaTime;
			yield return 0;
		}
		canvasGroup.alpha = 1;
		
		yield return 0;
	}
	
	private IEnumerator FadeOut(float time)
	{
		yield return 0;
		
		float t = 0.0f;
		
		while(t < time)
		{  
			// Swapped bounds give 1 - t / time, e.g. t 0.25 of 0.5 gives 0.5, then 0 is set after
			// the loop.
			canvasGroup.alpha = Mathf.InverseLerp(time, 0, t);
			t += Time.unscaledDeltaTime;
			yield return 0;
		}
		
		canvasGroup.alpha = 0;
		
		yield return 0;
	}

}
