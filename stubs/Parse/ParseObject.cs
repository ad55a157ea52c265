// Stand-in for the Parse SDK's objects, users, queries, ACLs and cloud calls, talking to the
// in-memory backend in ParseBackend.cs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Parse
{
    public class ParseObject
    {
        internal string className;
        internal readonly Dictionary<string, object> data = new Dictionary<string, object>();

        public string ObjectId { get; internal set; }
        /// <summary>
        /// The ACL is only held on the object here; saves never send or enforce it, unlike Parse
        /// Server, which applies it to later reads and writes.
        /// </summary>
        public ParseACL ACL { get; set; }

        public static ParseObject Create(string className) => new ParseObject { className = className };

        public static ParseObject CreateWithoutData(string className, string objectId) =>
            new ParseObject { className = className, ObjectId = objectId };

        internal readonly HashSet<string> removedKeys = new HashSet<string>();

        public object this[string key]
        {
            get => data[key];
            set
            {
                data[key] = value;
                removedKeys.Remove(key);
            }
        }

        public bool ContainsKey(string key) => data.ContainsKey(key);

        /// <summary>The next save removes the key on the server too.</summary>
        public void Remove(string key)
        {
            data.Remove(key);
            removedKeys.Add(key);
        }

        /// <summary>Throws KeyNotFoundException for a missing key; numbers convert to the type asked for.</summary>
        public T Get<T>(string key) => Convert<T>(data[key]);

        public bool TryGetValue<T>(string key, out T result)
        {
            result = default;
            if (!data.TryGetValue(key, out object value))
            {
                return false;
            }
            try
            {
                result = Convert<T>(value);
                return true;
            }
            catch (Exception e) when (e is InvalidCastException || e is FormatException)
            {
                return false;
            }
        }

        public virtual Task SaveAsync() => ParseClient.Request(b => { b.Save(this); return true; });

        public Task<ParseObject> FetchAsync() => ParseClient.Request(b =>
        {
            ParseObject stored = b.Load<ParseObject>(className, ObjectId);
            data.Clear();
            foreach (var field in stored.data)
            {
                data[field.Key] = field.Value;
            }
            return this;
        });

        private static T Convert<T>(object value) =>
            value is T t ? t : (T)System.Convert.ChangeType(value, typeof(T), System.Globalization.CultureInfo.InvariantCulture);

        public override string ToString() => className + " " + ObjectId;
    }

    public class ParseUser : ParseObject
    {
        public ParseUser()
        {
            className = "_User";
        }

        public string Username
        {
            get => data.TryGetValue("username", out object name) ? (string)name : null;
            set => data["username"] = value;
        }

        public string Password { internal get; set; }

        /// <summary>Throws until ParseClient.Initialize has run.</summary>
        public static ParseUser CurrentUser => ParseClient.Backend.currentUser;

        public static ParseQuery<ParseUser> Query => new ParseQuery<ParseUser>("_User");

        /// <summary>Refuses a taken username, then signs the new user in.</summary>
        public Task SignUpAsync() => ParseClient.Request(b =>
        {
            if (b.Query<ParseUser>("_User", new[] { new KeyValuePair<string, object>("username", Username) }).Any())
            {
                throw new ParseException(ParseException.ErrorCode.UsernameTaken, "Account already exists for this username.");
            }
            b.Save(this, Password);
            b.currentUser = this;
            return true;
        });

        public override Task SaveAsync() => ParseClient.Request(b => { b.Save(this, Password); return true; });

        public static Task<ParseUser> LogInAsync(string username, string password) => ParseClient.Request(b =>
        {
            ParseUser user = b.Query<ParseUser>("_User", new[] { new KeyValuePair<string, object>("username", username) }).FirstOrDefault();
            if (user == null || !b.PasswordMatches(user, password))
            {
                throw new ParseException(ParseException.ErrorCode.ObjectNotFound, "Invalid username/password.");
            }
            return b.currentUser = user;
        });

        public static Task LogOutAsync() => ParseClient.Request(b => b.currentUser = null);

        public static void LogOut() => ParseClient.Backend.currentUser = null;
    }

    /// <summary>Each Where gives a new query with one more constraint.</summary>
    public class ParseQuery<T> where T : ParseObject, new()
    {
        private readonly string _className;
        private readonly List<KeyValuePair<string, object>> _constraints = new List<KeyValuePair<string, object>>();

        public ParseQuery(string className)
        {
            _className = className;
        }

        public ParseQuery<T> WhereEqualTo(string key, object value)
        {
            var query = new ParseQuery<T>(_className);
            query._constraints.AddRange(_constraints);
            query._constraints.Add(new KeyValuePair<string, object>(key, value));
            return query;
        }

        public Task<IEnumerable<T>> FindAsync() => ParseClient.Request(b => (IEnumerable<T>)b.Query<T>(_className, _constraints));
    }

    public class ParseACL
    {
        public ParseACL()
        {
        }

        /// <summary>
        /// In Parse this constructor grants the owner read and write access; here it only records
        /// Owner, and both public flags stay false.
        /// </summary>
        public ParseACL(ParseUser owner)
        {
            Owner = owner;
        }

        public ParseUser Owner { get; }
        public bool PublicReadAccess { get; set; }
        public bool PublicWriteAccess { get; set; }
    }

    public static class ParseCloud
    {
        /// <summary>Runs one of the game's cloud functions on the backend.</summary>
        public static Task<T> CallFunctionAsync<T>(string name, IDictionary<string, object> parameters) =>
            ParseClient.Request(b => (T)b.CallFunction(name, parameters));
    }
}
