/*
 * Interface for creating a BaseCodeGenerator from TypeScript settings, function and
 * constructor-parameter lists, and a service version.
 */
using System.Collections.Generic;
namespace RalsaRo.ServiceLib.RPC.CodeGeneration.TypeScript;

public interface CodeGeneratorFactory {
BaseCodeGenerator CreateCodeGenerator(TypeScriptSettings settings, List<FlexFunction> flexFunctions, List<FlexParameter> constructorArguments, int serviceVersion);
}
