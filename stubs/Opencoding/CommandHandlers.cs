// Stand-in for the Opencoding console's command handler system: [CommandHandler] methods of a
// registered object are kept by name for the console to call.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Opencoding.CommandHandlerSystem
{
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class CommandHandlerAttribute : Attribute
    {
        public string Description { get; set; }
    }

    public static class CommandHandlers
    {
        internal static readonly Dictionary<string, (object target, MethodInfo method)> handlers =
            new Dictionary<string, (object, MethodInfo)>(StringComparer.OrdinalIgnoreCase);

        public static void RegisterCommandHandlers(object target)
        {
            foreach (MethodInfo method in target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (method.IsDefined(typeof(CommandHandlerAttribute)))
                {
                    handlers[method.Name] = (target, method);
                }
            }
        }

        public static void UnregisterCommandHandlers(object target)
        {
            foreach (var entry in new List<KeyValuePair<string, (object target, MethodInfo method)>>(handlers))
            {
                if (entry.Value.target == target)
                {
                    handlers.Remove(entry.Key);
                }
            }
        }
    }
}
