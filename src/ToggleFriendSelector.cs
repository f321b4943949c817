/*
 * One selectable friend row that shows a name and picture and writes the toggle state onto the
 * bound FacebookSelectableFriend. UpdateData must run first, since it fetches the CanvasGroup and
 * sets the friend that FixedUpdate reads. Each FixedUpdate hides the row and blocks its input when
 * its world y is outside 0 to 800. The first FixedUpdate after binding loads the picture:
 * invitable friends through PoolDownloadManager with ApplyTexture as the callback, others from
 * Storage by TokenId. Disabling the row during a download cancels it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


public class ToggleFriendSelector : MonoBehaviour
{
	public Image imageFriend;
	public Text textName;

	/// <summary>
	/// True once a picture load has started for the current friend; UpdateData clears it for a new
	/// binding.
	/// </summary>
	private bool donwloadPicture = false;
	/// <summary>
	/// False while an asynchronous download is pending.
	/// </summary>
	private bool finishiDonwloadPicture = true;

	private FacebookSelectableFriend facebookSelectableFriend;

	private CanvasGroup canvasGroup;

	public void UpdateData(FacebookSelectableFriend facebookSelectableFriend)
	{
		canvasGroup = GetComponent<CanvasGroup>();

		this.facebookSelectableFriend = facebookSelectableFriend;
		textName.text = facebookSelectableFriend.Name;

		donwloadPicture = false;
	}
	
	private void FixedUpdate()
	{
		float posY = GetComponent<Transform>().position.y;
		
		// E.g. posY 900 gives alpha 0 and no input; the alpha checks make the change only when the
		// row crosses the range.
		if(posY > 0 && posY < 800)
		{
			if(canvasGroup.alpha == 0)
			{
				canvasGroup.alpha = 1;
				canvasGroup.interactable = true;
			}
		}
		else
		{
			if(canvasGroup.alpha == 1)
			{
				canvasGroup.alpha = 0;
				canvasGroup.interactable = false;
			}
		}
		
		if(!donwloadPicture)
		{
			if(facebookSelectableFriend.SelectableFriendType == FacebookSelectableFriend.FacebookSelectableFriendType.INVITABLE_FRIEND)
			{
				StartCoroutine(PoolDownloadManager.AddDownload(facebookSelectableFriend.Url, new PoolDownloadManager.Callback(ApplyTexture)));
				finishiDonwloadPicture = false;
			}
			else
			{
				Texture2D texture = Storage.LoadPicture(facebookSelectableFriend.TokenId); 
				
				ApplyTexture(texture);
			}
			
			donwloadPicture = true;
		}
	}

	public void ApplyTexture(Texture2D texture)
	{
		if(imageFriend != null && texture != null)
		{
			// Only a non-null texture clears the pending flag, so a null result leaves the
			// download counted as pending until OnDisable.
			Sprite sprite = Sprite.Create(texture, new Rect( 0, 0, texture.width, texture.height), new Vector2(50, 50 ));
			imageFriend.sprite = sprite;
			finishiDonwloadPicture = true;
		}
	}

	public void OnToggle(bool selected)
	{
		facebookSelectableFriend.Select = selected;
	}

	public FacebookSelectableFriend GetFacebookSelectableFriend()
	{
		return facebookSelectableFriend;
	}

	private void OnDisable()
	{
		// Only a pending download is cancelled; clearing donwloadPicture makes the next
		// FixedUpdate after re-enabling start the load again.
		if(donwloadPicture && !finishiDonwloadPicture)
		{
			PoolDownloadManager.CancelDownload();
			donwloadPicture = false;
			finishiDonwloadPicture = true;
		}
	}
}
