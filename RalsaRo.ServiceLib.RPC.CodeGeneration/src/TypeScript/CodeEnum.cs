using System;
using System.Linq;
namespace RalsaRo.ServiceLib.RPC.CodeGeneration.TypeScript;

/// <summary>
/// An enum to write as a TypeScript enum, named as its members and imports name it.
/// </summary>
sealed class CodeEnum : CodeType {
    readonly string Label;
    public CodeEnumValue[] Values;

    public CodeEnum(Type _EnumType, CodeEnumValue[] _Values) : base(_EnumType) {
        Label = TypeScriptUtilities.GetTypeScriptType(_EnumType, TsTypeContext.Other).GetImportStrings().First();
        Values = _Values;
    }

    public override string Name => Label;
}
