/// <summary>
/// What the point-distance comparison measures cloud points against: the scene's meshlets of one
/// context version. The context handle and version hash key the prepared tiles saved on disk
/// (CacheFileHelper), so a tile prepared against another model version is prepared again. The
/// parameterless map has no model.
/// </summary>
public sealed class ColorMap
{
	private readonly string contextHandle;

	private readonly int versionHash;

	private readonly Containers meshlets;

	public ColorMap()
	{
	}

	public ColorMap(string contextHandle, int versionHash, Containers meshlets)
	{
		this.contextHandle = contextHandle;
		this.versionHash = versionHash;
		this.meshlets = meshlets;
	}

	/// <summary>The context handle.</summary>
	public string GetRangeMin()
	{
		return contextHandle;
	}

	/// <summary>The context's version hash.</summary>
	public int GetRangeMax()
	{
		return versionHash;
	}

	/// <summary>The meshlets; CloudRenderer rebuilds its GradientTexture only when these change.</summary>
	public Containers GetGradient()
	{
		return meshlets;
	}
}
