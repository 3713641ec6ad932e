/*
 * Switches and strings that CSharpGenerator reads to decide which client parts, types and imports
 * to emit.
 */
namespace RalsaRo.ServiceLib.RPC.CodeGeneration
{
    public class CSharpGeneratorSettings
    {
        public bool MakeMethodsVirtual { get; set; }

        public bool SkipEnums { get; set; }

        public bool SkipServiceMethods { get; set; }

        public bool SkipValueObjects { get; set; }

        /// <summary>
        /// By default the sync and async wrappers are made and the callback wrappers are not.
        /// </summary>
        public bool Sync { get; set; } = true;

        public bool ASync { get; set; } = true;

        public bool Callbacks { get; set; } = false;

        public bool PropertyMembers { get; set; }

        /// <summary>
        /// Has no effect on the constructor while CustomCommandPrefix or CommandPrefix is set.
        /// </summary>
        public bool UseCustomHttpClient { get; set; }

        public bool UseApmBaseClient { get; set; }

        /// <summary>
        /// Copied into the generator once, when it is constructed.
        /// </summary>
        public bool EnforceFlexCompatibility { get; set; } = true;

        public bool CustomCommandPrefix { get; set; }

        public string CommandPrefix { get; set; } 
        public string Namespace { get; set; }
        /// <summary>
        /// Namespace prefixes separated by "|". Matching types are skipped and their namespaces are
        /// imported.
        /// </summary>
        public string SharedNamespaces { get; set; }
        public string GeneratedFromUrl { get; set; }
    }
}
