/*
 * Wraps one invitable-friend entry from a Facebook JSON dictionary, keeping its id token, its
 * name, and whether its profile picture is a silhouette along with the picture URL.
 */
using Facebook.Unity;
using System.Collections.Generic;
using UnityEngine;


public class FacebookInvitableFriend {

	private string tokenId;
	private string name;
	public bool is_silhouette;
	private string url;
	
	public FacebookInvitableFriend (Dictionary<string, object> json )
	{
		Utilities.TryGetValue(json, "id", out tokenId);
		Utilities.TryGetValue(json, "name", out name);
		// The picture is nested under picture.data. Unlike id and name, a missing picture or data
		// key throws from the dictionary indexer.
		Dictionary<string, object> picture = (Dictionary<string, object>)json["picture"];
		picture = (Dictionary<string, object>)picture["data"];
		Utilities.TryGetValue(picture, "is_silhouette", out is_silhouette);
		Utilities.TryGetValue(picture, "url", out url);
	}

	public string TokenId {
		get {
			return this.tokenId;
		}
	}

	public string Name {
		get {
			return this.name;
		}
	}
	
	public bool Is_silhouette {
		get {
			return this.is_silhouette;
		}
	}
	
	public string Url {
		get {
			return this.url;
		}
	}

}
