/*
 * Holds one scene node's state in public fields, linking it to its parent, its next sibling, its
 * child ids, a transform, a renderable and a collider.
 */
using System.Collections.Generic;

[EncodingAttribute(2)]
[LayoutAttribute(0)]
internal sealed class SceneNode
{
    public int Index;
    public int Level;
    public SceneNode Parent;
    public SceneLink LeftLink;
    public SceneLink RightLink;
    public LinkedNode Transform;
    public TreeNode2 Renderable;
    public BoundingBox Collider;

    public bool IsActive;
    [LayoutAttribute(1)]
    public WxList Metadata = new WxList();
    public List<int> ChildIds;
    public SceneNode NextSibling;
}
