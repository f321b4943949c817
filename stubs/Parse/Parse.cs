// Stand-in for the Parse SDK (the game's cloud server): not rebuilt; a store kept in the file named by PARSE_FILE
// (read at first use, written after each save), or in memory for the run when PARSE_FILE is unset.
namespace Parse
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Text.Json;
    using System.Threading.Tasks;

    public static class ParseClient
    {
        internal class Row { public string ClassName; public DateTime CreatedAt; public Dictionary<string, object> Data; }
        internal static readonly Dictionary<string, Row> rows = new Dictionary<string, Row>();               // objectId -> as last saved
        internal static readonly Dictionary<string, string> facebookUsers = new Dictionary<string, string>(); // Facebook id -> user objectId
        internal static int lastId;
        static readonly string file = Environment.GetEnvironmentVariable("PARSE_FILE");

        static ParseClient() { if (!string.IsNullOrEmpty(file) && File.Exists(file)) Read(JsonDocument.Parse(File.ReadAllText(file)).RootElement); }

        // For tests: empties the store and logs the current user out.
        public static void Reset() { rows.Clear(); facebookUsers.Clear(); ParseUser.CurrentUser = null; }

        // Each value is written as {type: value}, so that it reads back as the type it was saved as.
        internal static void Write()
        {
            if (string.IsNullOrEmpty(file)) return;
            var store = new Dictionary<string, object> {
                { "lastId", lastId }, { "facebookUsers", facebookUsers },
                { "rows", rows.ToDictionary(r => r.Key, r => new Dictionary<string, object> {
                    { "class", r.Value.ClassName }, { "createdAt", r.Value.CreatedAt.ToString("o") },
                    { "data", r.Value.Data.ToDictionary(d => d.Key, d => Typed(d.Value)) } }) } };
            File.WriteAllText(file, JsonSerializer.Serialize(store));
        }

        /// <summary>
        /// This is used only when a store file is named. Then only null, int, bool, string,
        /// DateTime and ParseObject values can be saved, and any other type, such as a double or a
        /// list, throws NotSupportedException, while the Parse SDK stores numbers and arrays. A
        /// ParseObject of any class is written as a user reference and reads back as a ParseUser.
        /// </summary>
        static object Typed(object v) => v switch
        {
            null => null,
            int i => new Dictionary<string, object> { { "int", i } },
            bool b => new Dictionary<string, object> { { "bool", b } },
            string s => new Dictionary<string, object> { { "string", s } },
            DateTime t => new Dictionary<string, object> { { "date", t.ToString("o") } },
            ParseObject o => new Dictionary<string, object> { { "user", o.ObjectId } },
            _ => throw new NotSupportedException("Parse stand-in: no " + v.GetType().Name + " values")
        };

        static void Read(JsonElement store)
        {
            lastId = store.GetProperty("lastId").GetInt32();
            foreach (var u in store.GetProperty("facebookUsers").EnumerateObject()) facebookUsers[u.Name] = u.Value.GetString();
            foreach (var r in store.GetProperty("rows").EnumerateObject())
                rows[r.Name] = new Row {
                    ClassName = r.Value.GetProperty("class").GetString(),
                    CreatedAt = Date(r.Value.GetProperty("createdAt")),
                    Data = r.Value.GetProperty("data").EnumerateObject().ToDictionary(d => d.Name, d => Value(d.Value)) };
        }

        static object Value(JsonElement e)
        {
            if (e.ValueKind == JsonValueKind.Null) return null;
            var p = e.EnumerateObject().First();
            switch (p.Name)
            {
                case "int": return p.Value.GetInt32();
                case "bool": return p.Value.GetBoolean();
                case "date": return Date(p.Value);
                case "user": return new ParseUser { ObjectId = p.Value.GetString() };   // a reference, as the SDK gives one
                default: return p.Value.GetString();
            }
        }

        static DateTime Date(JsonElement e) { return DateTime.Parse(e.GetString(), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind); }
    }

    public class ParseObject
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        string ClassName { get; }
        internal string ObjectId { get; set; }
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
            // The id comes from a local counter written as ten hex digits, and CreatedAt from the
            // local clock. The save finishes before the returned task, which is already complete,
            // whereas the SDK gets both values from its server over the network.
            if (ObjectId == null) { ObjectId = (++ParseClient.lastId).ToString("x10"); CreatedAt = DateTime.UtcNow; }
            ParseClient.rows[ObjectId] = new ParseClient.Row { ClassName = ClassName, CreatedAt = CreatedAt.Value, Data = new Dictionary<string, object>(data) };
            ParseClient.Write();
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
            // The token is only checked for being non-empty and unexpired. Unlike the SDK, nothing
            // asks Facebook or a server whether it is valid.
            if (string.IsNullOrEmpty(facebookId) || string.IsNullOrEmpty(accessToken) || expiration <= DateTime.UtcNow)
                return Task.FromException<ParseUser>(new InvalidOperationException("A Facebook id and a valid access token are required"));
            ParseUser user;
            if (ParseClient.facebookUsers.TryGetValue(facebookId, out string id) && ParseClient.rows.ContainsKey(id)) user = (ParseUser)ParseObject.Load(id);
            else
            {
                user = new ParseUser();
                user.SaveAsync();
                ParseClient.facebookUsers[facebookId] = user.ObjectId;
                ParseClient.Write();
            }
            return Task.FromResult(ParseUser.CurrentUser = user);
        }
    }
}
