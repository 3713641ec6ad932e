using System;
using System.Collections.Generic;
using System.Linq;
namespace RalsaRo.ServiceLib.RPC.CodeGeneration.TypeScript;

sealed class CodeClass : CodeType {
    readonly string Label;
    readonly bool GenericConstruct;
    public CodeClassMember[] Members;
    public List<CodeDependency> Dependencies;

    public CodeClass(Type _ClassType, CodeClassMember[] _Members, List<CodeDependency> _Entries) : base(_ClassType) {
        // Only the first import name is kept, so the type's TypeScript type must give at least
        // one or First throws.
        Label = TypeScriptUtilities.GetTypeScriptType(_ClassType, TsTypeContext.Other).GetImportStrings().First();
        Members = _Members;
        Dependencies = _Entries;
        GenericConstruct = TypeScriptUtilities.IsGenericConstruct(_ClassType);
    }

    public override string Name => Label;
    public bool IsGeneric => GenericConstruct;
}
