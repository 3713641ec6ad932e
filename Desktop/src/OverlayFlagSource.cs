using System.Linq;

/// <summary>The overlay's enable flags of a scene: one per item, 1 (enabled) for every item.</summary>
public sealed class OverlayFlagSource
{
	public uint[] GetEnabledFlags(Containers scene)
	{
		return Enumerable.Repeat(1u, scene.GetItemCount()).ToArray();
	}
}
