using Newtonsoft.Json.Linq;

namespace Utils
{
    /// <summary>
    /// JSON reading, handed on to Newtonsoft.
    /// </summary>
    public static class JSON
    {
        public static JToken Deserialise(string json)
        {
            return JToken.Parse(json);
        }

        /// <summary>
        /// The named child as a T, or T's default when there is no such child.
        /// </summary>
        public static T ChildAsObject<T>(this JToken self, string name)
        {
            JToken child = self[name];
            return child == null ? default(T) : child.ToObject<T>();
        }
    }
}
