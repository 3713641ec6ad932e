/*
 * Holds the folder names and flags read during TypeScript generation, and rewrites import paths
 * that contain a configured library key so they point into that library's contracts folder
 * instead.
 */
namespace RalsaRo.ServiceLib.RPC.CodeGeneration.TypeScript
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class TypeScriptSettings
    {
        public string ClassName { get; set; }

        public string TargetNamespace { get; }

        public string ContractRoot { get; } = "contracts";

        public string BaseClassRoot { get; } = "baseClasses";

        public string ServiceRoot { get; } = String.Empty;

        public bool ServiceIsPartOfShared = false;

        public bool LocalRpc = false;

        public bool WebViewRpc = false;

        public string WebViewAbstractClientNamespace = null;

        public string WebViewServiceNamespace = null;

        public Dictionary<string, string> LibraryPathMapping = new Dictionary<string, string>();

        public TypeScriptSettings()
        {
            TargetNamespace = null;
        }

        /// <summary>
        /// Replaces the whole mapping; ToLookup groups duplicate keys and First keeps the earliest
        /// value, so [("lib","a/"),("lib","b/")] maps "lib" to "a/" instead of throwing on the
        /// duplicate key.
        /// </summary>
        public void SetLibraryPaths(List<Tuple<string, string>> libraryPaths)
        {
            LibraryPathMapping = libraryPaths.ToLookup(x => x.Item1, x => x.Item2).ToDictionary(x => x.Key, x => x.First());
        }

        /// <summary>
        /// The first key, in dictionary enumeration order, that occurs in input wins; text before
        /// it is dropped and every occurrence of the key is replaced. Example: "../../lib/x" with
        /// lib→"pkg/" becomes "lib/x", then "pkg/contracts/lib/x".
        /// </summary>
        public string ReplaceLibraryPath(string input)
        {
            foreach (var libraryPath in LibraryPathMapping)
            {
                if (input.Contains(libraryPath.Key))
                {
                    input = input.Substring(input.IndexOf(libraryPath.Key));
                    return input.Replace(libraryPath.Key, libraryPath.Value + ContractRoot + '/' + libraryPath.Key);
                }
            }
            return input;
        }

        public bool HasLibraryPath(string input)
        {
            return LibraryPathMapping.Any(x => input.Contains(x.Key));
        }

        public bool StartsWithLibraryPath(string input)
        {
            return LibraryPathMapping.Any(x => input.StartsWith(x.Key));
        }
    }
}
