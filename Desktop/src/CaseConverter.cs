/// <summary>
/// Lowercases a string's first character unless its second character is uppercase. All four
/// instance methods delegate to DecapitalizeFirst. Example: "Name" becomes "name", while "ID" and
/// "A" stay unchanged.
/// </summary>
internal sealed class CaseConverter
{
    public string ToCamelCase(string input) => DecapitalizeFirst(input);

    public string ToCamelCaseAlt(string input) => DecapitalizeFirst(input);

    public string ToCamelCaseSecond(string input) => DecapitalizeFirst(input);

    public string ToCamelCaseThird(string input) => DecapitalizeFirst(input);

    public static string DecapitalizeFirst(string input)
    {
        if (string.IsNullOrEmpty(input))
        {
            return input;
        }

        if (input.Length <= 1 || char.IsUpper(input, 1))
        {
            return input;
        }
        else
        {
            return input.Substring(0, 1).ToLower() + input.Substring(1);
        }
    }
}
