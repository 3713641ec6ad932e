/*
 * Renders an array of some element type and passes the element's import strings through unchanged.
 */
using System.Collections.Generic;

namespace RalsaRo.ServiceLib.RPC.CodeGeneration.TypeScript
{
    public class TsArrayType : BaseTypeScriptType
    {
        public readonly ITypeScriptType ElementType;

        public TsArrayType(ITypeScriptType elementType)
        {
            ElementType = elementType;
        }

        public sealed override string GetString()
        {
            // Unions need parentheses because [] binds tighter: string | null becomes (string |
            // null)[], whereas string | null[] would mean a string or an array of null.
            if (ElementType is TsUnionType unionType)
            {
                return $"({unionType.GetString()})[]";
            }
            else
            {
                return ElementType.GetString() + "[]";
            }
        }

        public sealed override IReadOnlyList<string> GetImportStrings() => ElementType.GetImportStrings();
    }
}
