/*
 * A UI entry for one Facebook request that the user can accept, delete or answer with a donation.
 * UpdateData picks the power-up from the request data, the locally stored request info or a random
 * draw, and it removes the buttons that do not apply. Accept grants that power-up and saves it
 * locally and to the cloud. Donate sends a "donate" request back and deletes this entry once the
 * response validates.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Message : MonoBehaviour {
	public Image imageFriend;
	public Image imagePowerUp;

	public Text textTitle;
	public Text textMessage;
	public Button buttonDonate;
	public Button buttonAccept;

	private FacebookRequest facebookRequest;
	private PowerUpType powerUp;

	public FacebookRequest FacebookRequest {
		get {
			return facebookRequest;
		}
	}

	public PowerUpType PowerUp {
		get {
			return powerUp;
		}
	}

	public void UpdateData(FacebookRequest facebookRequest) {
		this.facebookRequest = facebookRequest;
		textTitle.text = facebookRequest.FromName;
		textMessage.text = facebookRequest.Message;

		// Null data means a plain message. The donate button and the power-up image's container
		// are removed, and the text is widened to 330 to fill the space.
		if (facebookRequest.Data == null) {
			Destroy (buttonDonate.gameObject);
			Destroy (imagePowerUp.transform.parent.parent.gameObject);
			textMessage.GetComponent<RectTransform> ().sizeDelta = new Vector2 (330, textMessage.GetComponent<RectTransform> ().sizeDelta.y);
		} else {
			if (facebookRequest.Data == "donate") {
				// FindPowerUp sets powerUp as a side effect when the sender is known. Otherwise,
				// one of indices 0–3 is drawn at random, because the integer Range excludes its
				// upper bound.
				if (FindPowerUp(facebookRequest.FromId)) {
					Destroy (buttonDonate.gameObject);
					buttonAccept.gameObject.SetActive (true);
					imagePowerUp.sprite = GameManager.Instance.gameData.powerUps [(int)powerUp].sprite;
				} else {
					Destroy (buttonDonate.gameObject);
					buttonAccept.gameObject.SetActive (true);
					int random = UnityEngine.Random.Range(0, 4);
					powerUp = (PowerUpType) random;
					imagePowerUp.sprite = GameManager.Instance.gameData.powerUps [random].sprite;
				}
			} else {
				// A named power-up in the data maps to its type, and any unknown name falls back
				// to MOVES.
				switch(facebookRequest.Data) {
				case "TIME":
					powerUp = PowerUpType.TIME;
					break;
				case "CELL":
					powerUp = PowerUpType.CELL;
					break;
				case "MULTICOLOR":
					powerUp = PowerUpType.MULTICOLOR;
					break;
				case "BOMB":
					powerUp = PowerUpType.BOMB;
					break;
				default:
					powerUp = PowerUpType.MOVES;
					break;
				}
				imagePowerUp.sprite = GameManager.Instance.gameData.powerUps[(int) powerUp].sprite;
			}
		}

		Texture2D friendPicture = Storage.LoadPicture (facebookRequest.FromId);
		if (friendPicture != null) {
			imageFriend.sprite = Sprite.Create (friendPicture, new Rect (0, 0, friendPicture.width, friendPicture.height), new Vector2 (50, 50));
		}
	}

	public void Accept() {
		AudioManager.Instance.Success2 ();
		// Unity defers Destroy to the end of the frame, so the grant and saves below still run
		// after Delete.
		Delete ();
		User.PowerUps [(int) powerUp] += 1;
		Storage.SaveUser ();
		User.Achievement [(int)AchievementType.ACHIEVEMENT10_HELP]++;
		Storage.SaveAchievement ();
		Cloud.SaveUser ();
	}

	public void Delete() {
		AudioManager.Instance.Click ();
		FacebookManager.Instance.DeleteRequest (FacebookRequest.Id);
		Destroy (gameObject);
	}

	public void Donate() {
		AudioManager.Instance.Click ();
		// The achievement counter is raised when the request is sent, whatever the response. The
		// entry is removed only in responseCallback.
		FacebookManager.Instance.SendRequest (I2.Loc.LocalizationManager.GetTermTranslation ("sendPowerUpMessage"), new String[]{FacebookRequest.FromId}, "donate", I2.Loc.LocalizationManager.GetTermTranslation ("sendPowerUpTitle"), responseCallback);
		User.Achievement [(int)AchievementType.ACHIEVEMENT16_GENEROUS_FRIEND]++;
		Storage.SaveAchievement ();
		Cloud.SaveUser ();
	}
	public void responseCallback (Facebook.Unity.IResult result)
	{
		if (FacebookManager.Instance.ValidateResult (result))
		{
			Delete ();
		}
	}

	private bool FindPowerUp(string fromId) {
		Dictionary<string, string> friendsRequestInfo = Storage.LoadFriendsRequestInfo ();
		if (friendsRequestInfo.ContainsKey (fromId)) {
			switch(friendsRequestInfo[fromId]) {
			case "TIME":
				powerUp = PowerUpType.TIME;
				break;
			case "CELL":
				powerUp = PowerUpType.CELL;
				break;
			case "MULTICOLOR":
				powerUp = PowerUpType.MULTICOLOR;
				break;
			case "BOMB":
				powerUp = PowerUpType.BOMB;
				break;
			default:
				powerUp = PowerUpType.MOVES;
				break;
			}
			return true;
		}
		return false;
	}
}
