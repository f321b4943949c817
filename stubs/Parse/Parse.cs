// Stand-in for the Parse SDK (the game's cloud server): not rebuilt; an in-memory store that lasts one run.
namespace Parse
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Threading.Tasks;

    public static class ParseClient
    {
        internal class Row { public string ClassName; public DateTime CreatedAt; public Dictionary<string, object> Data; }
        internal static readonly Dictionary<string, Row> rows = new Dictionary<string, Row>();               // objectId -> as last saved
        internal static readonly Dictionary<string, string> facebookUsers = new Dictionary<string, string>(); // Facebook id -> user objectId
        internal static int lastId;

        // For tests: empties the store and logs the current user out.
        public static void Reset() { rows.Clear(); facebookUsers.Clear(); ParseUser.CurrentUser = null; }
    }

    public class ParseObject
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        string ClassName { get; }
        internal string ObjectId { get; private set; }
        public DateTime? CreatedAt { get; private set; }

        public ParseObject(string className) { ClassName = className; }

        public object this[string key] { get { return data[key]; } set { data[key] = value; } }
        public ICollection<string> Keys { get { return data.Keys; } }
        public T Get<T>(string key) { return (T)Convert(data[key], typeof(T)); }

        public bool TryGetValue<T>(string key, out T result)
        {
            result = default(T);
            if (!data.TryGetValue(key, out object v)) return false;
            try { result = (T)Convert(v, typeof(T)); return true; } catch (Exception) { return false; }
        }

        static object Convert(object v, Type t) { return v == null || t.IsInstanceOfType(v) ? v : System.Convert.ChangeType(v, t, CultureInfo.InvariantCulture); }

        // Stores a copy of the fields; the first save gives the object its id and CreatedAt.
        public Task SaveAsync()
        {
            if (ObjectId == null) { ObjectId = (++ParseClient.lastId).ToString("x10"); CreatedAt = DateTime.UtcNow; }
            ParseClient.rows[ObjectId] = new ParseClient.Row { ClassName = ClassName, CreatedAt = CreatedAt.Value, Data = new Dictionary<string, object>(data) };
            return Task.CompletedTask;
        }

        internal static ParseObject Load(string id)
        {
            var row = ParseClient.rows[id];
            ParseObject o = row.ClassName == "_User" ? new ParseUser() : new ParseObject(row.ClassName);
            o.ObjectId = id; o.CreatedAt = row.CreatedAt; o.data = new Dictionary<string, object>(row.Data);
            return o;
        }

        public static ParseQuery<ParseObject> GetQuery(string className) { return new ParseQuery<ParseObject>(className, o => true); }
    }

    public class ParseUser : ParseObject
    {
        internal ParseUser() : base("_User") { }
        public static ParseUser CurrentUser { get; internal set; }
        public static Task LogOutAsync() { CurrentUser = null; return Task.CompletedTask; }
    }

    public class ParseQuery<T> where T : ParseObject
    {
        readonly string className;
        readonly Func<ParseObject, bool> filter;
        internal ParseQuery(string className, Func<ParseObject, bool> filter) { this.className = className; this.filter = filter; }

        public ParseQuery<T> WhereContainedIn<TIn>(string key, IEnumerable<TIn> values)
        {
            var set = values.Cast<object>().ToList();
            return new ParseQuery<T>(className, o => filter(o) && o.Keys.Contains(key) && set.Any(v => Equals(v, o[key])));
        }

        public Task<IEnumerable<T>> FindAsync()
        {
            var found = ParseClient.rows.Where(r => r.Value.ClassName == className).Select(r => ParseObject.Load(r.Key)).Where(filter).Cast<T>().ToList();
            return Task.FromResult<IEnumerable<T>>(found);
        }
    }

    public static class ParseFacebookUtils
    {
        // The user saved for that Facebook id, or a new one created now; it becomes CurrentUser.
        public static Task<ParseUser> LogInAsync(string facebookId, string accessToken, DateTime expiration)
        {
            if (string.IsNullOrEmpty(facebookId) || string.IsNullOrEmpty(accessToken) || expiration <= DateTime.UtcNow)
                return Task.FromException<ParseUser>(new InvalidOperationException("A Facebook id and a valid access token are required"));
            ParseUser user;
            if (ParseClient.facebookUsers.TryGetValue(facebookId, out string id) && ParseClient.rows.ContainsKey(id)) user = (ParseUser)ParseObject.Load(id);
            else
            {
                user = new ParseUser();
                user.SaveAsync();
                ParseClient.facebookUsers[facebookId] = user.ObjectId;
            }
            return Task.FromResult(ParseUser.CurrentUser = user);
        }
    }
}
