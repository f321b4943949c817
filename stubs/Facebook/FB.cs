// Stand-in for the Facebook SDK (sign-in and social service): not rebuilt; answers from a local social graph file.
// Graph file (FB_GRAPH_FILE): {"me": {"id","name","email","picture"}, "friends": [{"id","name","installed","picture"}], "invitable_friends": [{"id","name","picture":{"data":{"is_silhouette","url"}}}], "apprequests": [{"id","from":{"id","name"},"to":{"id","name"},"message","data"?,"created_time"}]}; pictures are local file paths.
// A login is kept on the device (facebook_session.txt in Application.persistentDataPath) and resumed at Init until LogOut.
namespace Facebook.Unity
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text.Json;
    using System.Text.RegularExpressions;
    using UnityEngine;
    using Dict = System.Collections.Generic.Dictionary<string, object>;

    public interface IFacebookCallbackHandler { }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }
        public string TokenString { get; private set; }
        public string UserId { get; private set; }
        public DateTime ExpirationTime { get; private set; }
        internal AccessToken(string tokenString, string userId, DateTime expirationTime) { TokenString = tokenString; UserId = userId; ExpirationTime = expirationTime; }
    }

    public static class Utilities
    {
        public static bool TryGetValue<T>(IDictionary<string, object> dictionary, string key, out T value)
        {
            if (dictionary != null && dictionary.TryGetValue(key, out object o) && o is T t) { value = t; return true; }
            value = default(T);
            return false;
        }
    }

    class FBResult : ILoginResult, IGraphResult, IAppRequestResult, IShareResult
    {
        public string Error { get; set; }
        public bool Cancelled { get; set; }
        public IDictionary<string, object> ResultDictionary { get; set; }
        public string RawResult { get; set; }
        public AccessToken AccessToken { get; set; }
        public IList<object> ResultList { get { return null; } }
        /// <summary>
        /// In this stub ResultList and Texture are always null; the real SDK sets Texture when a
        /// graph request answers with an image.
        /// </summary>
        public Texture2D Texture { get { return null; } }
        public string RequestID { get; set; }
        public IEnumerable<string> To { get; set; }
        public string PostId { get; set; }

        public FBResult(Dict answer) { ResultDictionary = answer; RawResult = JsonSerializer.Serialize(answer); }
        public static FBResult Fail(string error) { return new FBResult(new Dict { { "error", new Dict { { "message", error } } } }) { Error = error }; }
        public static FBResult Cancel() { return new FBResult(new Dict { { "cancelled", true } }) { Cancelled = true }; }
    }

    public static class FB
    {
        public class SentRequest { public string Data; public string[] To; }
        public class SharedLink { public string Title, Description; }

        static Dict graph;
        static bool graphHanded;
        static int lastId;
        public static readonly List<SentRequest> sentRequests = new List<SentRequest>();
        public static readonly List<SharedLink> shared = new List<SharedLink>();

        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn { get; private set; }

        // Hands the graph text directly (null: no graph) and logs out; FB_GRAPH_FILE is then not read.
        public static void UseGraph(string json)
        {
            graph = json == null ? null : (Dict)Parse(JsonDocument.Parse(json).RootElement);
            graphHanded = true;
            LogOut();
        }

        /// <summary>
        /// This stub ignores onHideUnity and authResponse and finishes at once; the real SDK calls
        /// onHideUnity when its own screens hide or show the game.
        /// </summary>
        public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity, string authResponse)
        {
            if (!graphHanded)
            {
                string file = Environment.GetEnvironmentVariable("FB_GRAPH_FILE");
                graph = null;
                try { if (!string.IsNullOrEmpty(file)) graph = (Dict)Parse(JsonDocument.Parse(File.ReadAllText(file)).RootElement); }
                catch (Exception e) { Debug.LogError("Facebook graph file " + file + ": " + e.Message); }
            }
            // The session kept on the device resumes while it is the graph's "me" and has not expired.
            string[] kept = File.Exists(TokenFile) ? File.ReadAllLines(TokenFile) : new string[0];
            if (Me != null && kept.Length == 3 && kept[0] == Str(Me, "id"))
            {
                DateTime expiration = DateTime.Parse(kept[2], null, System.Globalization.DateTimeStyles.RoundtripKind);
                if (expiration > DateTime.UtcNow) { AccessToken.CurrentAccessToken = new AccessToken(kept[1], kept[0], expiration); IsLoggedIn = true; }
            }
            IsInitialized = true;
            onInitComplete?.Invoke();
        }

        static string TokenFile { get { return Path.Combine(Application.persistentDataPath, "facebook_session.txt"); } }

        /// <summary>
        /// This stub ignores permissions and shows no login dialog, so the graph's "me" is logged
        /// in at once; the real SDK asks the user first.
        /// </summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            if (Me == null) { callback?.Invoke(FBResult.Cancel()); return; }   // nobody to log in as
            string id = Str(Me, "id");
            AccessToken.CurrentAccessToken = new AccessToken(Guid.NewGuid().ToString("N"), id, DateTime.UtcNow.AddDays(60));
            IsLoggedIn = true;
            AccessToken t = AccessToken.CurrentAccessToken;
            File.WriteAllLines(TokenFile, new[] { t.UserId, t.TokenString, t.ExpirationTime.ToString("o") });
            callback?.Invoke(new FBResult(new Dict { { "user_id", id } }) { AccessToken = t });
        }

        public static void LogOut() { IsLoggedIn = false; AccessToken.CurrentAccessToken = null; File.Delete(TokenFile); }

        /// <summary>
        /// Here the callback runs before API returns; the real SDK calls it later, once the Graph
        /// API server answers.
        /// </summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback) { callback?.Invoke(Graph(query, method)); }

        static FBResult Graph(string query, HttpMethod method)
        {
            string[] parts = query.Split('?');
            string path = parts[0].Trim('/');
            var args = parts.Length < 2 ? new Dictionary<string, string>() : parts[1].Split('&').Where(a => a.Contains('='))
                .ToDictionary(a => a.Substring(0, a.IndexOf('=')), a => Uri.UnescapeDataString(a.Substring(a.IndexOf('=') + 1)));
            if (!IsLoggedIn) return FBResult.Fail("An active access token must be used");
            if (method == HttpMethod.DELETE || args.GetValueOrDefault("method") == "delete")
            {
                var request = List("apprequests").FirstOrDefault(o => Str(o as Dict, "id") == path);
                if (request == null) return FBResult.Fail("Unknown object " + path);
                List("apprequests").Remove(request);
                return new FBResult(new Dict { { "success", true } });
            }
            bool isMe = path == "me" || path == Str(Me, "id");
            Dict node = isMe ? Me : List("friends").OfType<Dict>().FirstOrDefault(f => Str(f, "id") == path);
            if (method != HttpMethod.GET || node == null) return FBResult.Fail("Unsupported request " + query);
            var answer = new Dict();
            foreach (string field in Fields(args.GetValueOrDefault("fields") ?? "id,name"))
            {
                if (isMe && (field == "friends" || field == "invitable_friends" || field == "apprequests"))
                {   // friends' entries without their picture
                    var data = List(field).Select(o => field == "friends" ? ((Dict)o).Where(kv => kv.Key != "picture").ToDictionary(kv => kv.Key, kv => kv.Value) : Copy(o));
                    answer[field] = new Dict { { "data", data.ToList() } };
                }
                else if (field == "picture")
                {
                    if (Str(node, "picture") == null) return FBResult.Fail("No picture for " + path);
                    answer[field] = new Dict { { "data", new Dict { { "url", Str(node, "picture") } } } };
                }
                else if (node.TryGetValue(field, out object v)) answer[field] = Copy(v);
            }
            return new FBResult(answer);
        }

        /// <summary>
        /// This stub shows no dialog and ignores message, filters, excludeIds, maxRecipients and
        /// title; the real SDK opens a request dialog, where the user sends or cancels.
        /// </summary>
        public static void AppRequest(string message, IEnumerable<string> to, IEnumerable<object> filters, IEnumerable<string> excludeIds,
            int? maxRecipients, string data, string title, FacebookDelegate<IAppRequestResult> callback)
        {
            string[] ids = to == null ? new string[0] : to.ToArray();
            if (!IsLoggedIn) { callback?.Invoke(FBResult.Fail("An active access token must be used")); return; }
            if (ids.Length == 0) { callback?.Invoke(FBResult.Cancel()); return; }   // nobody picked
            string id = (++lastId).ToString();
            sentRequests.Add(new SentRequest { Data = data, To = ids });
            Debug.Log("Facebook app request sent to " + string.Join(", ", ids) + ": " + data);
            callback?.Invoke(new FBResult(new Dict { { "request", id }, { "to", ids.Cast<object>().ToList() } }) { RequestID = id, To = ids });
        }

        /// <summary>
        /// This stub ignores contentURL and photoURL and opens no share dialog, unlike the real
        /// SDK.
        /// </summary>
        public static void ShareLink(Uri contentURL, string contentTitle, string contentDescription, Uri photoURL, FacebookDelegate<IShareResult> callback)
        {
            if (Me == null) { callback?.Invoke(FBResult.Cancel()); return; }
            string id = Str(Me, "id") + "_" + (++lastId);
            shared.Add(new SharedLink { Title = contentTitle, Description = contentDescription });
            Debug.Log("Facebook link shared: " + contentTitle + ": " + contentDescription);
            callback?.Invoke(new FBResult(new Dict { { "postId", id } }) { PostId = id });
        }

        public static class Mobile
        {
            /// <summary>
            /// This stub ignores both URLs and opens no invite dialog, unlike the real SDK.
            /// </summary>
            public static void AppInvite(Uri appLinkUrl, Uri previewImageUrl, FacebookDelegate<IResult> callback)
            {
                if (Me == null) { callback?.Invoke(FBResult.Cancel()); return; }
                Debug.Log("Facebook app invite sent: " + appLinkUrl);
                callback?.Invoke(new FBResult(new Dict { { "didComplete", true } }));
            }
        }

        static Dict Me { get { return graph?.GetValueOrDefault("me") as Dict; } }
        static string Str(Dict d, string key) { return d?.GetValueOrDefault(key) as string; }

        static List<object> List(string key)
        {
            if (graph == null) return new List<object>();
            if (!(graph.GetValueOrDefault(key) is List<object> l)) graph[key] = l = new List<object>();
            return l;
        }

        // Top-level names of a fields list: "id,friends.limit(5){id,name},x" -> id, friends, x
        static IEnumerable<string> Fields(string fields)
        {
            for (string f = null; f != fields; ) { f = fields; fields = Regex.Replace(f, @"\([^()]*\)|\{[^{}]*\}", ""); }
            return fields.Split(',').Select(f => f.Split('.')[0].Trim()).Where(f => f.Length > 0);
        }

        static object Parse(JsonElement e) => e.ValueKind switch
        {
            JsonValueKind.Object => e.EnumerateObject().ToDictionary(p => p.Name, p => Parse(p.Value)),
            JsonValueKind.Array => e.EnumerateArray().Select(Parse).ToList(),
            JsonValueKind.String => e.GetString(),
            JsonValueKind.True => true,
            JsonValueKind.False => false,
            JsonValueKind.Number => e.TryGetInt64(out long n) ? (object)n : e.GetDouble(),
            _ => null
        };

        static object Copy(object o)
        {
            if (o is Dict d) return d.ToDictionary(kv => kv.Key, kv => Copy(kv.Value));
            return o is List<object> l ? l.Select(Copy).ToList() : o;
        }
    }
}
