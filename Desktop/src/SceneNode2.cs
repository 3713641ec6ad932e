/// <summary>
/// A node of the scene; GroupId is the capture group it belongs to, null for the primary scene.
/// </summary>
public partial class SceneNode2
{
    public int? GroupId;
}
