/*
 * Creates the TypeScript service generator, setting the service version and turning on
 * UseInterfaces for every generator it returns.
 */
using System.Collections.Generic;
using System.Linq;

namespace RalsaRo.ServiceLib.RPC.CodeGeneration.TypeScript
{
    public class ServiceCodeGeneratorFactory : CodeGeneratorFactory
    {
        public BaseCodeGenerator CreateCodeGenerator(TypeScriptSettings settings, List<FlexFunction> flexFunctions, List<FlexParameter> constructorArguments, int ServiceVersion)
        {
            // The functions list is copied with ToList, so later changes to the caller's list do
            // not reach the generator.
            return new ServiceCodeGenerator(settings, flexFunctions.ToList(), constructorArguments)
            {
                UseInterfaces = true,
                ServiceVersion = ServiceVersion
            };
        }
    }
}
