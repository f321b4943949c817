/// <summary>
/// Gives a friend and an invitable friend one shape for a selection list. Type records which source
/// built it. For a friend, TokenId holds the Facebook id, Url is empty and is_silhouette is false;
/// for an invitable friend, TokenId holds its invitation token. Both constructors start unselected,
/// and Select is the only settable property.
/// </summary>
public class FacebookSelectableFriend{
    public enum FacebookSelectableFriendType{
        FRIEND,
        INVITABLE_FRIEND
    }

    private FacebookSelectableFriendType selectableFriendType;

    private string tokenId;
    private string name;
    public bool is_silhouette;
    private string url;

    private bool select;

    public FacebookSelectableFriend(FacebookInvitableFriend facebookInvitableFriend){
        this.selectableFriendType = FacebookSelectableFriendType.INVITABLE_FRIEND;

        this.tokenId = facebookInvitableFriend.TokenId;
        this.name = facebookInvitableFriend.Name;
        this.is_silhouette = facebookInvitableFriend.Is_silhouette;
        this.url = facebookInvitableFriend.Url;

        this.select = false;
    }

    public FacebookSelectableFriend(FacebookFriend facebookFriend){
        this.selectableFriendType = FacebookSelectableFriendType.FRIEND;

        this.tokenId = facebookFriend.FacebookId;
        this.name = facebookFriend.Name;
        this.is_silhouette = false;
        this.url = string.Empty;

        this.select = false;
    }

    public FacebookSelectableFriendType SelectableFriendType{
        get{return this.selectableFriendType;}
    }

    public string TokenId{
        get{return this.tokenId;}
    }

    public string Name{
        get{return this.name;}
    }

    public bool Is_silhouette{
        get{return this.is_silhouette;}
    }

    public string Url{
        get{return this.url;}
    }

    public bool Select{
        get{return this.select;}
        set{this.select = value;}
    }
}
