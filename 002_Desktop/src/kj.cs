/// <summary>
/// What the viewport draws with besides the scene (Commands sets its context lookup): the ambient
/// occlusion volume, if any, and the video memory it takes in megabytes.
/// </summary>
public interface kj : System.IDisposable
{
	VolumeTexture fer();

	int fes();
}
