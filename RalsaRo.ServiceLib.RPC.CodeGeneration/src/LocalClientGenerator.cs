/*
 * Generates a TypeScript client for a functions type in a single pass. The service class comes
 * first, then each value-object type the service reported, then the enums the generator gathered,
 * and Flush runs last. When no settings or factory are passed, it uses TypeScript settings with
 * LocalRpc on and a ServiceCodeGeneratorFactory.
 */
using RalsaRo.RPC;
using RalsaRo.ServiceLib.RPC.CodeGeneration.TypeScript;

using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace RalsaRo.ServiceLib.RPC.CodeGeneration
{
    public class LocalClientGenerator
    {
        public static void GenerateCode(Stream outputStream, Type functionsType, string className,
            TypeScriptSettings typeScriptSettings = null, CodeGeneratorFactory codeGeneratorFactory = null, bool zip = false)
        {
            TypeScriptSettings settings = typeScriptSettings ?? new TypeScriptSettings() { LocalRpc = true };
            CodeGeneratorFactory generator = codeGeneratorFactory ?? new ServiceCodeGeneratorFactory();

            TypeScriptGenerator cg = new TypeScriptGenerator(settings, outputStream, generator, zip);
            cg.GenerateService(className, null, null, functionsType, true, out var valueObjectTypes);
            // A single name map is shared across all value objects, so mappings recorded for one
            // type carry over to the next.
            Dictionary<string, string> propertyNameMap = new Dictionary<string, string>();

            // Sorting by type name keeps the output order the same from run to run.
            foreach (Type type in valueObjectTypes.OrderBy(x => x.Name))
            {
                cg.GenerateValueObject(type, propertyNameMap);
            }

            foreach (Type type in cg.Enums.OrderBy(x => x.Name))
            {
                cg.GenerateEnum(type);
            }

            cg.Flush();
        }
    }
}
