using System;

/// <summary>
/// Event arguments carrying an altitude.
/// </summary>
internal sealed class ContextEventArgs : EventArgs
{
	/// <summary>
	/// The altitude is fixed when the object is created and cannot be changed afterwards.
	/// </summary>
	private readonly Altitude context;

	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="Context">Altitude.</param>
	public ContextEventArgs(Altitude Context)
	{
		context = Context;
	}

	/// <summary>
	/// Altitude.
	/// </summary>
	/// <returns>Value.</returns>
	public Altitude GetContext()
	{
		return context;
	}
}
