/*
 * Token is a mutable value type that pairs one character symbol with its line, column, length,
 * span and scope, each read and written through a get/set method pair.
 */
#pragma warning disable 1591
internal struct Token
#pragma warning restore 1591
{
int line;
SourceSpan span;
Extent scope;
char symbol;
#pragma warning disable 1591
int column, length;
public int GetLine()
#pragma warning restore 1591
{
return line;
}
#pragma warning disable 1591
/// <summary>
/// Because Token is a struct, a setter called on a copy, such as a returned value, changes only
/// that copy.
/// </summary>
public void SetLine(int a) {
line = a;
}
public SourceSpan GetSpan()
#pragma warning restore 1591
{
return span;
}
#pragma warning disable 1591
public void SetSpan(SourceSpan a) {
span = a;
}
public Extent GetScope()
#pragma warning restore 1591
{
return scope;
}
#pragma warning disable 1591
public void SetScope(Extent a) {
scope = a;
}
public char GetSymbol()
#pragma warning restore 1591
{
return symbol;
}
#pragma warning disable 1591
public void SetSymbol(char a) {
symbol = a;
}
public int GetColumn()
#pragma warning restore 1591
{
return column;
}
#pragma warning disable 1591
public void SetColumn(int a) {
column = a;
}
public int GetLength()
#pragma warning restore 1591
{
return length;
}
#pragma warning disable 1591
public void SetLength(int a) {
length = a;
}
/// <summary>
/// Only the symbol is printed, so a token for 'x' renders as "x" whatever its position fields hold.
/// </summary>
public override string ToString() {
return GetSymbol().ToString();
}
}
#pragma warning restore 1591
