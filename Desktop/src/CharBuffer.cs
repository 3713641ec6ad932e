/// <summary>
/// The characters a delimited-text reader or writer works with: the separator (ReadFirst), the
/// quote (ReadSecond), and with the line breaks the set that makes a written field need quotes.
/// </summary>
internal abstract class CharBuffer
{
    protected char[] Chars = { ',', '"', '\r', '\n' };

    protected char ReadFirst()
    {
        return Chars[0];
    }

    protected char ReadSecond()
    {
        return Chars[1];
    }
}
