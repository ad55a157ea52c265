using System.IO;

namespace Utils
{
    /// <summary>
    /// Text entries kept as files under the player's persistent data path.
    /// </summary>
    public static class UserData
    {
        private static string PathOf(string location)
        {
            return Path.Combine(UnityEngine.Application.persistentDataPath, location);
        }

        /// <summary>
        /// Null when there is no such entry.
        /// </summary>
        public static string ReadString(string location)
        {
            string path = PathOf(location);
            return File.Exists(path) ? File.ReadAllText(path) : null;
        }

        public static void WriteString(string location, string text)
        {
            string path = PathOf(location);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
        }

        public static void RemoveEntry(string location)
        {
            File.Delete(PathOf(location));
        }
    }
}
