using System.Collections.Generic;

/// <summary>
/// The render passes pushed onto the viewport (the compare pass of Commands; null pushes none):
/// the top one takes part in every frame. With DebugRendering set (the settings window's debug rendering) the
/// debug shading pass takes its place.
/// </summary>
public sealed class RenderPassStack
{
	public static bool DebugRendering;

	private readonly Stack<IRenderPass> passes = new Stack<IRenderPass>();

	private ShaderDebugPass debugPass;

	public IRenderPass GetActivePass()
	{
		if (DebugRendering)
		{
			return debugPass ?? (debugPass = new ShaderDebugPass());
		}
		return passes.Count > 0 ? passes.Peek() : null;
	}

	/// <summary>Whether no pass takes part, so the culler may size the splatted items.</summary>
	public bool HasNoActivePass() => GetActivePass() == null;

	public void PushPass(IRenderPass pass) => passes.Push(pass);

	public IRenderPass PopPass() => passes.Count > 0 ? passes.Pop() : null;
}
