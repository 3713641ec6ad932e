internal struct LabeledValue
{
    public int Value;
    public string Label;

    /// <summary>
    /// Label comes first here, while the Value field is declared first.
    /// </summary>
    public LabeledValue(string label, int value)
    {
        Value = value;
        Label = label;
    }
}
