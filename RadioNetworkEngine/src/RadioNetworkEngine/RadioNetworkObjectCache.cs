using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace DalleTro.RadioNetworkEngine
{
    /// <summary>
    /// The registry of the assemblies (modules) whose RadioNetworkObject types network files name.
    /// Modules are known by their file name, as network files list them.
    /// </summary>
    public static class RadioNetworkObjectCache
    {
        private static readonly Dictionary<string, Assembly> modules = new Dictionary<string, Assembly>(StringComparer.OrdinalIgnoreCase);

        public static void AddAssembly(Assembly asm)
        {
            // Keyed by file name only, so a second assembly with the same file name from another
            // folder replaces the first.
            lock (modules)
                modules[Path.GetFileName(asm.Location)] = asm;
        }

        public static bool ContainsModule(string module)
        {
            // A path may be passed, but only its file name is compared.
            lock (modules)
                return modules.ContainsKey(Path.GetFileName(module));
        }

        public static string[] GetModules()
        {
            lock (modules)
                return new List<string>(modules.Keys).ToArray();
        }

        /// <summary>The RadioNetworkObject type of that full name in a registered module, or null.</summary>
        public static Type GetType(string fullName)
        {
            lock (modules)
            {
                foreach (Assembly asm in modules.Values)
                {
                    Type t = asm.GetType(fullName);
                    // A matching type that is not a RadioNetworkObject is skipped and the search
                    // continues.
                    if (t != null && typeof(RadioNetworkObject).IsAssignableFrom(t))
                        return t;
                }
            }
            return null;
        }
    }
}
