namespace RalsaRo.ServiceLib.RPC.CodeGeneration.TypeScript;

/// <summary>
/// A class or enum that a contract refers to and imports by name.
/// </summary>
sealed class CodeDependency {
    public readonly CodeType CodeType;

    public CodeDependency(CodeType codeType) {
        CodeType = codeType;
    }

    public string Name => CodeType.Name;
}
