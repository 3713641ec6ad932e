using System.Collections.Generic;

/// <summary>
/// The render passes pushed onto the viewport (the compare pass of Commands; null pushes none):
/// the top one takes part in every frame. With yan set (the settings window's debug rendering) the
/// debug shading pass takes its place.
/// </summary>
public sealed class bhz
{
	public static bool yan;

	private readonly Stack<IRenderPass> passes = new Stack<IRenderPass>();

	private ShaderDebugPass debugPass;

	public IRenderPass yar()
	{
		if (yan)
		{
			return debugPass ?? (debugPass = new ShaderDebugPass());
		}
		return passes.Count > 0 ? passes.Peek() : null;
	}

	/// <summary>Whether no pass takes part, so the culler may size the splatted items.</summary>
	public bool yaq() => yar() == null;

	public void yas(IRenderPass pass) => passes.Push(pass);

	public IRenderPass yat() => passes.Count > 0 ? passes.Pop() : null;
}
