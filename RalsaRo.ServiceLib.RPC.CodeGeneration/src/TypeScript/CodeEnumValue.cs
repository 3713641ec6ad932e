namespace RalsaRo.ServiceLib.RPC.CodeGeneration.TypeScript;

internal struct CodeEnumValue
{
    public int Flag;
    public string Value;

    /// <summary>
    /// The label (Value) comes first here, while the Flag field is declared first.
    /// </summary>
    public CodeEnumValue(string label, int value)
    {
        Flag = value;
        Value = label;
    }
}
