/// <summary>
/// The model side of the point-distance comparison: the meshlets cloud points are measured against,
/// up to the comparison distance. The compute pass that measures the points against it is not in
/// the tree (its kernels are GPU-only); this keeps what that pass reads. Dirty once the meshlets'
/// item count changed since they were taken (models loaded or unloaded); Invalidate takes them again.
/// </summary>
public sealed class GradientTexture
{
	private Containers meshlets;

	private int itemCount;

	public GradientTexture(Containers meshlets, float maxDistance)
	{
		this.meshlets = meshlets;
		Invalidate();
	}

	/// <summary>Compiles nothing ahead: the comparison's kernels are not in the tree.</summary>
	public static void Initialize()
	{
	}

	public bool IsDirty()
	{
		return meshlets != null && meshlets.GetItemCount() != itemCount;
	}

	public void Invalidate()
	{
		itemCount = meshlets?.GetItemCount() ?? 0;
	}

	public void Release()
	{
		meshlets = null;
	}
}
