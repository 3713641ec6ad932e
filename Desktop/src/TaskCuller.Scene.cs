using System;

public sealed partial class TaskCuller
{
	/// <summary>
	/// The bucket groups of a frame, six buckets each (BucketBuffers.GetRange): what the draw
	/// passes take, in the order they lie in the buckets.
	/// </summary>
	public enum PassKind
	{
		Opaque,
		Masked,
		Transparent,
		Overlay,
		Lines
	}

	/// <summary>
	/// Sizes the buckets for a scene: every bucket can take all items. The see-through items
	/// follow the opaque ones.
	/// </summary>
	public void SizeBuckets(Containers scene)
	{
		ReleaseBuckets();
		int[] counts = new int[Enum.GetValues(typeof(PassKind)).Length * 6];
		for (int i = 0; i < counts.Length; i++)
		{
			counts[i] = scene.GetItemCount();
		}
		Buckets = new BucketBuffers(counts, scene.GetItemCount());
		numFragments = scene.GetOpaqueItemCount();
		numTransparentObjects = scene.GetTransparentItemCount();
	}
}
