/// <summary>
/// Exposes the value read by the base class through a public getter.
/// </summary>
internal sealed class ValueSource : DoubleSourceBase
{
	public double GetValue()
	{
		return ReadValue();
	}
}
