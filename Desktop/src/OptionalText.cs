/// <summary>
/// The outcome of a package update: no text when it went through, else the error text.
/// </summary>
public sealed class OptionalText
{
    private readonly string text;

    public OptionalText()
    {
    }

    public OptionalText(string text)
    {
        this.text = text;
    }

    public bool IsDefault()
    {
        return text == null;
    }

    public string GetText()
    {
        return text;
    }
}
