/*
 * Models a TypeScript Record whose key is a number, string or TsRpcIdType, or a union of those.
 * The constructor rejects any other key type, and the rendered key drops null.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RalsaRo.ServiceLib.RPC.CodeGeneration.TypeScript
{
    public class TsRecordType : BaseTypeScriptType
    {
        readonly ITypeScriptType KeyType;
        readonly ITypeScriptType ValueType;

        public TsRecordType(ITypeScriptType keyType, ITypeScriptType valueType)
        {
            KeyType = keyType;
            ValueType = valueType;

            if (!KeyTypeIsSupported(keyType))
            {
                throw new Exception("Unsupported dictionary key type");
            }
        }

        /// <summary>
        /// A nullable key union such as string | null prints as Record&lt;string, V&gt;, since
        /// MakeNonNullable strips the null member.
        /// </summary>
        public sealed override string GetString() => "Record<" + (KeyType is TsUnionType union ? union.MakeNonNullable() : KeyType).GetString() + ", " + ValueType.GetString() + ">";

        public sealed override IReadOnlyList<string> GetImportStrings() => KeyType.GetImportStrings().Concat(ValueType.GetImportStrings()).ToList();

        private static bool KeyTypeIsSupported(ITypeScriptType keyType)
        {
            // Null members of a key union are skipped, and every remaining member is checked
            // recursively, so number | string | null passes.
            if (keyType is TsUnionType unionType)
            {
                return unionType.Types
                    .Where(t => !(t is TsNullType))
                    .All(KeyTypeIsSupported);
            }

            return keyType is TsNumberType || keyType is TsStringType || keyType is TsRpcIdType;
        }
    }
}
