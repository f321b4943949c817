/*
 * Turns one app-request entry from the Graph response into read-only strings. The sender and
 * recipient are read from the nested "from" and "to" objects when present. Each key and value is
 * logged as the entry is parsed.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.SocialPlatforms;

using Facebook.Unity;

public class FacebookRequest{
    private string data;
    private string createdTime;

    private string fromName;
    private string fromId;
    private string toName;
    private string toId;

    private string id;
    private string message;

    public FacebookRequest(Dictionary<string, object> json){
        foreach (string key in json.Keys) {
            // Every value is logged through ToString, including nested objects.
            Debug.Log(key + ": " + json[key].ToString());
        }

        Utilities.TryGetValue<string>(json, "data", out data);
        Utilities.TryGetValue<string>(json, "created_time", out createdTime);

        // A request the app sent has no "from"; the fields of a missing key stay null.
        Dictionary<string, object> from;
        if (Utilities.TryGetValue<Dictionary<string, object>>(json, "from", out from)) {
            Utilities.TryGetValue<string>(from, "name", out fromName);
            Utilities.TryGetValue<string>(from, "id", out fromId);
        }

        Dictionary<string, object> to;
        if (Utilities.TryGetValue<Dictionary<string, object>>(json, "to", out to)) {
            Utilities.TryGetValue<string>(to, "name", out toName);
            Utilities.TryGetValue<string>(to, "id", out toId);
        }

        // This Id is the value FacebookManager.DeleteRequest matches when it removes a request
        // from its list.
        Utilities.TryGetValue<string>(json, "id", out id);
        Utilities.TryGetValue<string>(json, "message", out message);
    }

    public string Data{
        get{return this.data;}
    }

    public string CreatedTime{
        get{return this.createdTime;}
    }

    public string FromName{
        get{return this.fromName;}
    }

    public string FromId{
        get{return this.fromId;}
    }

    public string ToName{
        get{return this.toName;}
    }

    public string ToId{
        get{return this.toId;}
    }

    public string Id{
        get{return this.id;}
    }

    public string Message{
        get{return this.message;}
    }
}
