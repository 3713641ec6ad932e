/*
 * Models a TypeScript union of two or more distinct member types, printed joined by " | ", with
 * every member's import strings concatenated in order. MakeNonNullable derives the same union
 * without null members, for uses such as record keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RalsaRo.ServiceLib.RPC.CodeGeneration.TypeScript
{
    public class TsUnionType : BaseTypeScriptType
    {
        public class NotEnoughTypesException : Exception
        {
            public NotEnoughTypesException(int nrOfTypes) : base(
                $"A '{nameof(TsUnionType)}' was given {nrOfTypes} types, but it requires at least 2 types")
            {

            }
        }
        
        public readonly IReadOnlyList<ITypeScriptType> Types;

        public TsUnionType(params ITypeScriptType[] types)
        {
            // Duplicates are removed before counting, using the members' Equals; for
            // BaseTypeScriptType members that compares rendered text. So (string, string, null)
            // keeps two members, while (string, string) keeps one and throws.
            Types = types.Distinct().ToList();

            if (Types.Count < 2)
            {
                throw new NotEnoughTypesException(Types.Count);
            }
        }

        public sealed override string GetString() => string.Join(" | ", Types.Select(t => t.GetString()));

        public sealed override System.Collections.Generic.IReadOnlyList<string> GetImportStrings() => Types.SelectMany(t => t.GetImportStrings()).ToList();

        public ITypeScriptType MakeNonNullable()
        {
            var nonNullableTypes = Types.Where(t => !(t is TsNullType)).ToArray();

            var nothingChanged = nonNullableTypes.Length == Types.Count;
            if (nothingChanged)
            {
                return this;
            }

            // Once null is removed, a single remaining member is returned on its own, because the
            // constructor rejects one-member unions; for example, string | null gives string.
            switch (nonNullableTypes.Length)
            {
                case 0:
                    throw new InvalidOperationException("Cannot make a union type non-nullable if it only contains 'null'");
                case 1:
                    return nonNullableTypes.Single();
                default:
                    return new TsUnionType(nonNullableTypes);
            }
        }
    }
}
