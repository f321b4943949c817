/*
 * Manages the Facebook session through one state value that moves from LOGGED_OUT to LOGGING and
 * then to LOGGED_IN or back to LOGGED_OUT. Start initializes the SDK, or reuses an existing
 * session. Login asks for read permissions. Either path issues one Graph query, and LogginResponse
 * turns it into User fields and lists of friends, invitable friends and app requests. Every
 * profile seen queues a picture request whose URL is downloaded by a coroutine, stored through
 * Storage and flagged on the matching friend. Invites, shares, app requests and request deletion
 * are thin SDK calls whose results pass through ValidateResult.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.SocialPlatforms;

using Facebook.Unity;

public class FacebookManager:Singleton<FacebookManager>{
	/// <summary>
	/// Holds the recipient ids of the latest SendRequest only, since each call replaces it. Only
	/// SendRequestResult writes it to storage.
	/// </summary>
	private Dictionary<string, string> temporalFriendsRequestInfo;
    private int downloadDataComplete;
    private FacebookStateType facebookState;
    /// <summary>
    /// These three lists stay null until the first LogginResponse runs, which is why GetFriendName
    /// and DownloadPictureFinalURL test for null.
    /// </summary>
    private List<FacebookFriend> friends;
    private List<FacebookInvitableFriend> invitableFriends;
    private List<FacebookRequest> request;

    public FacebookStateType FacebookState{
        get{return this.facebookState;}
    }

    public List<FacebookFriend> Friends{
        get{return this.friends;}
    }

    public List<FacebookInvitableFriend> InvitableFriends{
        get{return this.invitableFriends;}
    }

    public List<FacebookRequest> Request{
        get{return this.request;}
    }

    private void Start(){
        DontDestroyOnLoad(this.gameObject);

        this.facebookState = FacebookStateType.LOGGED_OUT;

        // FB.Init runs only once per process. If the SDK is already initialized with a live
        // session, the profile fetch starts directly.
        if(!FB.IsInitialized){
            FB.Init(OnInitComplete, OnHideUnity, null);
        }else if (FB.IsLoggedIn){
            this.StartLogging();
        }
    }

    private void OnInitComplete(){
        // Initialization only restores an existing session, and Login must be called to start a
        // new one.
        if (FB.IsLoggedIn){
            this.StartLogging();
        }
    }

    private void StartLogging(){
        try{
            this.facebookState = FacebookStateType.LOGGING;

            var token = AccessToken.CurrentAccessToken;
            // One query fetches the profile, up to 500 friends with their install flag, up to 500
            // invitable friends and pending app requests. No further pages are requested.
            FB.API("/me?fields=id,name,email,friends.limit(500){id,name,installed},invitable_friends.limit(500),apprequests.access_token(" + AccessToken.CurrentAccessToken.TokenString + ")", HttpMethod.GET, this.LogginResponse);

            // The user's own picture is requested alongside the profile query and does not wait
            // for it.
            this.DownloadPicture(token.UserId);
        }catch(System.Exception e){
            Debug.Log(e.Message);
            this.facebookState = FacebookStateType.LOGGED_OUT;
        }
    }

    private void OnHideUnity(bool isGameShown){
        Debug.Log("Is game shown: " + isGameShown);
    }

    public void Login(){
        try{
            this.facebookState = FacebookStateType.LOGGING;

            var perms = new List<string>() { "public_profile", "email", "user_friends" };
            // The state stays LOGGING until LoginResult, and later LogginResponse, settles it.
            FB.LogInWithReadPermissions(perms, this.LoginResult);
        }catch(System.Exception e){
            Debug.Log(e.Message);
            this.facebookState = FacebookStateType.LOGGED_OUT;
        }
    }

    public void Logout(){
        FB.LogOut();
        this.facebookState = FacebookStateType.LOGGED_OUT;
    }

    private void LoginResult(IResult result){
        if(this.ValidateResult(result)){
            FB.API("/me?fields=id,name,email,friends.limit(500){id,name,installed},invitable_friends.limit(500),apprequests.access_token(" + AccessToken.CurrentAccessToken.TokenString + ")", HttpMethod.GET, this.LogginResponse);

            // The login result may carry the user id under either "user_id" or "userID", so both
            // keys are tried.
            if(result.ResultDictionary.ContainsKey("user_id")){
                this.DownloadPicture((string)result.ResultDictionary["user_id"]);
            }else{
                this.DownloadPicture((string)result.ResultDictionary["userID"]);
            }
        }else{
            this.facebookState = FacebookStateType.LOGGED_OUT;
        }
    }

    private void LogginResponse(IResult result){
        try{
            // The lists are replaced before the result is validated, so a failed response leaves
            // them empty rather than holding the previous data.
            this.friends = new List<FacebookFriend>();
            this.invitableFriends = new List<FacebookInvitableFriend>();
            this.request = new List<FacebookRequest>();

            if(this.ValidateResult(result)){
                string tempString = string.Empty;

				// A field missing from the response keeps whatever value User already had.
				if(Utilities.TryGetValue<string>(result.ResultDictionary, "id", out tempString)){
                    User.FacebookID = tempString;
                }

				if(Utilities.TryGetValue<string>(result.ResultDictionary, "name", out tempString)){
					User.Name = tempString;
				}

				if(Utilities.TryGetValue<string>(result.ResultDictionary, "email", out tempString)){
                    User.Mail = tempString;
                }

                if(result.ResultDictionary.Keys.Contains("friends")){
                    string friendId = string.Empty;
                    Dictionary<string, object> tempFriends = (Dictionary<string, object>)result.ResultDictionary["friends"];
                    List<object> data = (List<object>)tempFriends["data"];
                    // Each friend queues its own picture request, so 500 friends mean 500 extra
                    // Graph calls.
                    foreach(Dictionary<string, object> friend in data){
                        this.friends.Add(new FacebookFriend(friend));

                        Utilities.TryGetValue<string>(friend, "id", out friendId);

                        this.DownloadPicture(friendId);
                    }
                }

                if(result.ResultDictionary.Keys.Contains("invitable_friends")){
                    Dictionary<string, object> tempFriends = (Dictionary<string, object>)result.ResultDictionary["invitable_friends"];
                    List<object> data = (List<object>)tempFriends["data"];
                    foreach(Dictionary<string, object> friend in data){
                        this.invitableFriends.Add(new FacebookInvitableFriend(friend));
                    }
                }

                if(result.ResultDictionary.Keys.Contains("apprequests")){
                    Dictionary<string, object> tempRequest = (Dictionary<string, object>)result.ResultDictionary["apprequests"];
                    List<object> data = (List<object>)tempRequest["data"];
                    foreach(Dictionary<string, object> requestData in data){
                        this.request.Add(new FacebookRequest(requestData));
                    }
                }

                // LOGGED_IN is set only after all three sections have been parsed without
                // throwing.
                this.facebookState = FacebookStateType.LOGGED_IN;
            }else{
                this.facebookState = FacebookStateType.LOGGED_OUT;
            }
        }catch (System.Exception e){
            this.facebookState = FacebookStateType.LOGGED_OUT;
            Debug.LogError(e);
        }
    }

    public void Invite(){
        FB.Mobile.AppInvite(new Uri("https://fb.me/APP_LINK_ID"), new Uri("http://www.game-studio.example/honeymaker/images/logo.jpg"), this.InviteResult);
    }

    /// <summary>
    /// A successful invite counts toward the friendly achievement and is saved both locally and to
    /// the cloud.
    /// </summary>
    public void InviteResult(IResult result){
        if(this.ValidateResult(result)){
			User.Achievement[(int)AchievementType.ACHIEVEMENT3_FRIENDLY]++;
            Storage.SaveAchievement();
			Cloud.SaveUser();
        }
    }

    public void Share(string title, string description){
        FB.ShareLink(new Uri("https://play.google.com/store/apps/details?id=com.example.honeymaker"), title, description, new Uri("http://www.game-studio.example/honeymaker/images/share.jpg"), this.ShareResult);
    }

    public void ShareResult(IResult result){
        if(this.ValidateResult(result)){
        }
    }

    public void SendRequest(string message, string[] to, string aditionalData, string title){
		this.temporalFriendsRequestInfo = new Dictionary<string, string>();

		// Dictionary.Add throws if the same id appears twice in to, and then the request is never
		// sent.
		foreach(string id in to){
            this.temporalFriendsRequestInfo.Add(id, aditionalData);
        }
        FB.AppRequest(message, to, null, null, null, aditionalData, title, this.SendRequestResult);
    }

	/// <summary>
	/// Nueva version sobrecargada para poder obtener el resultado del callback
	/// </summary>
	/// <param name="message">Message.</param>
	/// <param name="to">To.</param>
	/// <param name="aditionalData">Aditional data.</param>
	/// <param name="title">Title.</param>
	/// <param name="callback">Callback.</param>
	public void SendRequest(string message, string[] to, string aditionalData, string title, FacebookDelegate<IAppRequestResult> callback){
		// This overload hands the result to the caller's callback. SendRequestResult is not
		// called, so the recipient map is not saved here.
		this.temporalFriendsRequestInfo = new Dictionary<string, string>();

		foreach(string id in to){
			this.temporalFriendsRequestInfo.Add(id, aditionalData);
		}

		FB.AppRequest(message, to, null, null, null, aditionalData, title, callback);
	}

    public void SendRequestResult(IResult result){
        if(this.ValidateResult(result)){
            // Merges the latest recipients into the stored map, and a repeated id takes the newer
            // additional data.
            Dictionary<string, string> temFriendsRequestInfo = Storage.LoadFriendsRequestInfo();

            foreach(KeyValuePair<string, string> temporalFriend in this.temporalFriendsRequestInfo){
                if(temFriendsRequestInfo.ContainsKey(temporalFriend.Key)){
                    temFriendsRequestInfo[temporalFriend.Key] = temporalFriend.Value;
                }else{
                    temFriendsRequestInfo.Add(temporalFriend.Key, temporalFriend.Value);
                }
            }

            Storage.SaveFriendsRequestInfo(temFriendsRequestInfo);
        }
    }

    public void DeleteRequest(string requestId){
        FacebookRequest temporalRequest = null;
        // The last request with a matching id is removed locally before the server call, whether
        // or not the server deletion succeeds.
        foreach(FacebookRequest request in this.request){
            if(request.Id == requestId){
                temporalRequest = request;
            }
        }
        if(temporalRequest != null){
            this.request.Remove(temporalRequest);
        }

        // The deletion is sent as a GET carrying method=delete.
        FB.API("/" + requestId + "?method=delete", HttpMethod.GET, this.DeleteRequestResult);
    }

    public void DeleteRequestResult(IResult result){
        this.ValidateResult(result);
    }

    /// <summary>
    /// Checks run in this order: null, then error text, then cancellation, then an empty raw body.
    /// Only a non-empty raw body with no error or cancel passes.
    /// </summary>
    public bool ValidateResult(IResult result){
        if(result == null){
            Debug.LogWarning("Null Response");
            return false;
        }

        if(!String.IsNullOrEmpty(result.Error)){
            Debug.LogError("Error Response:" + result.Error);
            return false;
        }else if(result.Cancelled){
            Debug.LogError("Cancelled Response:" + result.RawResult);
            return false;
        }else if(!String.IsNullOrEmpty(result.RawResult)){
            return true;
        }else{
            Debug.LogWarning("Empty Response");
            return false;
        }
    }

    private void DownloadPicture(string facebookId){
		FB.API("/" + facebookId + "?fields=id,picture", HttpMethod.GET, this.DownloadPictureResult);
    }

    public void DownloadPictureResult(IResult result){
        if(this.ValidateResult(result)){
            string id = null;
            string url = null;

            // Either the id or the url can stay null if its key is absent. Both are passed on as
            // they are.
            if(result.ResultDictionary.Keys.Contains("id")){
                id = (string)result.ResultDictionary["id"];
            }
            if(result.ResultDictionary.Keys.Contains("picture")){
                Dictionary<string, object> temporal = (Dictionary<string, object>)result.ResultDictionary["picture"];
                temporal = (Dictionary<string, object>)temporal["data"];
                url = (string)temporal["url"];
            }

            StartCoroutine(this.DownloadPictureFinalURL(id, url));
        }
    }

    private IEnumerator DownloadPictureFinalURL(string facebookId, string url){
		WWW www = new WWW(url);

		yield return StartCoroutine(new WWWRequest(www));

        // On a download error nothing is saved and no friend is flagged.
        if(!string.IsNullOrEmpty(www.error)){
            yield break;
        }

        Storage.SavePicture(facebookId, www.texture);

        // Marks every friend with this id, so the UI can tell that a saved picture now exists.
        if(this.friends != null){
            foreach(FacebookFriend friend in this.friends){
                if(friend.FacebookId == facebookId){
                    friend.PictureUpdated = true;
                }
            }
        }
    }

    /// <summary>
    /// Returns an empty string both before any friends are loaded and when the id is not among
    /// them.
    /// </summary>
    public string GetFriendName(string facebookId){
        if(this.friends != null){
            foreach (FacebookFriend friend in this.friends){
				if(friend.FacebookId == facebookId){
					return friend.Name;
				}
			}
        }
		return string.Empty;
    }
}
