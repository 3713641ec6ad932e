/*
 * Turns names into camel case for TypeScript output. The four instance methods all call the static
 * ToCamelCase, so method, class, interface and argument names are treated alike.
 */
using System;

namespace RalsaRo.ServiceLib.RPC.CodeGeneration.TypeScript
{
    public class CaseFormatter
    {
        public string GetMethodName(string methodName)
        {
            return ToCamelCase(methodName);
        }
        public string GetClassName(string className)
        {
            return ToCamelCase(className);
        }
        public string GetInterfaceName(string interfaceName)
        {
            return ToCamelCase(interfaceName);
        }
        public string GetArgumentCase(string argumentName)
        {
            return ToCamelCase(argumentName);
        }

        public static string ToCamelCase(string input)
        {
            // Null and empty input come back unchanged.
            if (string.IsNullOrEmpty(input))
                return input;

            // Lowers the first letter only when the second letter is not uppercase, so acronyms
            // keep their case. "GetName" becomes "getName", while "ID", "A" and "getName" stay the
            // same.
            var isCamel = input.Length <= 1 || char.IsUpper(input, 1);
            if (!isCamel)
                return input.Substring(0, 1).ToLower() + input.Substring(1);
            else
                return input;
        }
    }
}
