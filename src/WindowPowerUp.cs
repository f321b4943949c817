using I2.Loc;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Offers more of an empty power-up: bought with gold, or asked of Facebook friends.
/// </summary>
public class WindowPowerUp : Window {

	public Image imagePowerUp;
	public Text textBuyX1;
	public Text textBuyX3;
	public Text textBuyX5;

	public GameObject prefabFriendSelector;
	public Transform friendsContent;

	private PowerUpType powerUpType;

	/// <summary>
	/// index is the PowerUpButton slot for the level in PlayerPrefs.
	/// </summary>
	public void UpdateData(int index) {
		powerUpType = Util.GetPowerUpType(PlayerPrefs.GetInt("levelId"), PlayerPrefs.GetInt("chapterId"), index);

		PowerUpData powerUpData = Singleton<GameManager>.Instance.gameData.powerUps[(int)powerUpType];
		imagePowerUp.sprite = powerUpData.sprite;
		textBuyX1.text = powerUpData.buyX1.ToString();
		textBuyX3.text = powerUpData.buyX3.ToString();
		textBuyX5.text = powerUpData.buyX5.ToString();
	}

	/// <summary>
	/// amount is 1, 3 or 5. With too little gold nothing is bought.
	/// </summary>
	public void Buy(int amount) {
		PowerUpData powerUpData = Singleton<GameManager>.Instance.gameData.powerUps[(int)powerUpType];
		int price = amount == 1 ? powerUpData.buyX1 : (amount == 3 ? powerUpData.buyX3 : powerUpData.buyX5);

		if (User.Gold < price) {
			return;
		}

		User.Gold -= price;
		User.PowerUps[(int)powerUpType] += amount;
		Storage.SaveUser();
		Cloud.SaveUser();

		Singleton<WindowsManager>.Instance.Back();
	}

	/// <summary>
	/// A row for each friend and invitable friend; none before the Facebook login.
	/// </summary>
	public void ShowFriends() {
		foreach (Transform child in friendsContent) {
			Destroy(child.gameObject);
		}

		if (Singleton<FacebookManager>.Instance.Friends != null) {
			foreach (FacebookFriend friend in Singleton<FacebookManager>.Instance.Friends) {
				AddFriend(new FacebookSelectableFriend(friend));
			}
		}

		if (Singleton<FacebookManager>.Instance.InvitableFriends != null) {
			foreach (FacebookInvitableFriend friend in Singleton<FacebookManager>.Instance.InvitableFriends) {
				AddFriend(new FacebookSelectableFriend(friend));
			}
		}
	}

	private void AddFriend(FacebookSelectableFriend facebookSelectableFriend) {
		GameObject go = Instantiate(prefabFriendSelector);
		go.transform.SetParent(friendsContent, false);
		go.GetComponent<ToggleFriendSelector>().UpdateData(facebookSelectableFriend);
	}

	/// <summary>
	/// The data is the power-up's name, which Message reads back when the friend's gift comes.
	/// </summary>
	public void Ask() {
		List<string> ids = new List<string>();

		foreach (Transform child in friendsContent) {
			FacebookSelectableFriend facebookSelectableFriend = child.GetComponent<ToggleFriendSelector>().GetFacebookSelectableFriend();
			if (facebookSelectableFriend.Select) {
				ids.Add(facebookSelectableFriend.TokenId);
			}
		}

		if (ids.Count > 0) {
			Singleton<FacebookManager>.Instance.SendRequest(LocalizationManager.GetTermTranslation("askPowerUpMessage"), ids.ToArray(), powerUpType.ToString(), LocalizationManager.GetTermTranslation("askPowerUpTitle"));
		}
	}
}
