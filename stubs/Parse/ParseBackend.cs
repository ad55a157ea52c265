// Stand-in for the Parse backend server and the game's cloud functions: one in-memory store behind
// the SDK stand-in. Calls are answered on pool threads, as a network client's are.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Parse
{
    public static class ParseClient
    {
        internal static ParseBackend backend;

        /// <summary>
        /// The application id and key are ignored here; the real Parse client uses them to identify
        /// the app to its server, while this one only makes a fresh in-memory backend.
        /// </summary>
        public static void Initialize(string applicationId, string dotnetKey)
        {
            backend = new ParseBackend();
        }

        /// <summary>Puts the client back as it is before Initialize (host use).</summary>
        public static void Reset()
        {
            backend = null;
        }

        internal static ParseBackend Backend =>
            backend ?? throw new ParseException(ParseException.ErrorCode.NotInitialized, "ParseClient.Initialize has not been called");

        /// <summary>Runs a request against the backend on a pool thread.</summary>
        internal static Task<T> Request<T>(Func<ParseBackend, T> request) => Task.Run(() =>
        {
            ParseBackend b = Backend;
            lock (b)
            {
                return request(b);
            }
        });
    }

    public class ParseException : Exception
    {
        public enum ErrorCode
        {
            NotInitialized = -1,
            ObjectNotFound = 101,
            ScriptFailed = 141,
            UsernameTaken = 202
        }

        public ParseException(ErrorCode code, string message) : base(message)
        {
            Code = code;
        }

        public ErrorCode Code { get; }
    }

    internal class ParseBackend
    {
        private class Row
        {
            public Dictionary<string, object> fields;
            public string password;
        }

        private readonly Dictionary<(string className, string id), Row> _rows = new Dictionary<(string, string), Row>();
        private int _nextId;

        public ParseUser currentUser;

        public void Save(ParseObject obj, string password = null)
        {
            Row row;
            if (obj.ObjectId == null)
            {
                row = new Row { fields = new Dictionary<string, object>() };
                // Ids here come from a running counter written as ten hex digits, so the tenth
                // object gets 000000000a, not Parse's random ten-character ids.
                obj.ObjectId = (++_nextId).ToString("x10");
                _rows[(obj.className, obj.ObjectId)] = row;
            }
            else
            {
                row = Find(obj.className, obj.ObjectId);
            }
            foreach (string removed in obj.removedKeys)
            {
                row.fields.Remove(removed);
            }
            obj.removedKeys.Clear();
            foreach (var field in obj.data)
            {
                row.fields[field.Key] = Normalise(field.Value);
            }
            row.password = password ?? row.password;
        }

        public T Load<T>(string className, string id) where T : ParseObject, new() =>
            Materialise<T>(className, id, Find(className, id));

        public bool PasswordMatches(ParseUser user, string password) => Find(user.className, user.ObjectId).password == password;

        /// <summary>The stored objects of a class whose fields equal every constraint.</summary>
        public List<T> Query<T>(string className, IEnumerable<KeyValuePair<string, object>> constraints) where T : ParseObject, new() =>
            _rows.Where(r => r.Key.className == className && constraints.All(c => r.Value.fields.TryGetValue(c.Key, out object v) && Same(v, Normalise(c.Value))))
                .Select(r => Materialise<T>(className, r.Key.id, r.Value)).ToList();

        public object CallFunction(string name, IDictionary<string, object> parameters)
        {
            long P(string key) => Convert.ToInt64(parameters[key]);
            bool InVersion(ParseObject o) => o.TryGetValue("version", out long v) && v >= P("minVersion") && v <= P("maxVersion");
            var none = new KeyValuePair<string, object>[0];
            switch (name)
            {
                case "refreshFeed":
                    return new Dictionary<string, object>
                    {
                        { "playthroughs", Query<ParseObject>("Playthrough", none).Where(p => InVersion(p) && p.TryGetValue("gameSeed", out long seed) && seed == P("gameSeed")).Take((int)P("playthroughLimit")).Cast<object>().ToList() },
                        { "incidents", Query<ParseObject>("Incident", none).Where(InVersion).Take((int)P("incidentLimit")).Cast<object>().ToList() }
                    };
                case "incidentsForPlaythrough":
                    return Query<ParseObject>("Incident", new[] { new KeyValuePair<string, object>("playthrough", ParseObject.CreateWithoutData("Playthrough", (string)parameters["playthroughId"])) });
                default:
                    throw new ParseException(ParseException.ErrorCode.ScriptFailed, "Invalid function: " + name);
            }
        }

        private Row Find(string className, string id) =>
            _rows.TryGetValue((className, id), out Row row) ? row : throw new ParseException(ParseException.ErrorCode.ObjectNotFound, "Object not found: " + className + " " + id);

        private static T Materialise<T>(string className, string id, Row row) where T : ParseObject, new()
        {
            var obj = new T { className = className, ObjectId = id };
            foreach (var field in row.fields)
            {
                obj.data[field.Key] = field.Value;
            }
            return obj;
        }

        /// <summary>The form a value takes on the wire: whole numbers as long, others as double, lists and dictionaries of the same.</summary>
        private static object Normalise(object value)
        {
            switch (value)
            {
                case ParseObject pointer:
                    return ParseObject.CreateWithoutData(pointer.className, pointer.ObjectId);
                case string _:
                    return value;
                case float _:
                case double _:
                case decimal _:
                    return Convert.ToDouble(value);
                case IConvertible c when c.GetTypeCode() >= TypeCode.SByte && c.GetTypeCode() <= TypeCode.UInt64:
                    return Convert.ToInt64(value);
                case IDictionary dictionary:
                    return dictionary.Keys.Cast<object>().ToDictionary(k => k.ToString(), k => Normalise(dictionary[k]));
                case IEnumerable list:
                    return list.Cast<object>().Select(Normalise).ToList();
                default:
                    return value;
            }
        }

        private static bool Same(object a, object b) =>
            a is ParseObject p && b is ParseObject q ? p.className == q.className && p.ObjectId == q.ObjectId : Equals(a, b);
    }
}
