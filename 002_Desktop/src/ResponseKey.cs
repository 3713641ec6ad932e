using Desktop.RPC;

/// <summary>
/// An element of the model: its index within a context (Slot) and that context; Create takes an
/// index of the current context (Settings.Context).
/// </summary>
public sealed class ResponseKey
{
	public Response3DContext Context;

	public int Slot;

	public static ResponseKey Create(int slot)
	{
		return new ResponseKey { Context = Desktop.Settings.Context, Slot = slot };
	}
}
