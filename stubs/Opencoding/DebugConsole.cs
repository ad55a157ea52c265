// Stand-in for the Opencoding console's UI component: a typed command line runs the registered
// handler of that name.
using Opencoding.CommandHandlerSystem;
using UnityEngine;

namespace Opencoding.Console
{
    public class DebugConsole : MonoBehaviour
    {
        /// <summary>Null when the command ran, otherwise the console's answer.</summary>
        public string RunCommand(string commandLine)
        {
            string name = commandLine.Trim().Split(' ')[0];
            if (!CommandHandlers.handlers.TryGetValue(name, out var handler))
            {
                return "Unknown command: " + name;
            }
            handler.method.Invoke(handler.target, null);
            return null;
        }
    }
}
