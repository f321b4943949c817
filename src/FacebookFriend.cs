/*
 * Holds a Facebook friend's id and name, read from a JSON dictionary, plus a picture-updated flag
 * that starts false and is changed only by callers.
 */
using Facebook.Unity;
using System.Collections.Generic;
using UnityEngine;


public class FacebookFriend {

	private string facebookId;
	private string name;
	public bool pictureUpdated;
	
	public FacebookFriend (Dictionary<string, object> json )
	{
		Utilities.TryGetValue(json, "id", out facebookId);
		Utilities.TryGetValue(json, "name", out name);

		this.pictureUpdated = false;
	}

	public string FacebookId {
		get {
			return this.facebookId;
		}
	}

	public string Name {
		get {
			return this.name;
		}
	}
	
	public bool PictureUpdated
	{
		get
		{
			return pictureUpdated;
		}
		set
		{
			pictureUpdated = value;
		}
	}

}
