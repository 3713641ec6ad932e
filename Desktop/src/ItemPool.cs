/*
 * Hands out reusable SceneNode objects from the inherited items array. RentItem takes the slot at
 * count, creates a node if the slot is empty or resets the existing one, then advances count.
 * Clear2 runs the base clear, then walks the slots from index 0, drops each node's references and
 * marks it with the shared metadata list. The walk stops at the first empty slot or at a node
 * already marked.
 */
using System;
using System.Runtime.CompilerServices;

internal sealed class ItemPool : ReferenceList<SceneNode>
{
    private static readonly WxList sharedMetadata = new WxList();

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public SceneNode RentItem()
    {
        // Runs before items[count] is read, so that the slot at count is there to index.
        this.GrowIfFull();

        // get object at index
        var obj = this.items[this.count];
        if (obj == null)
        {
            obj = new SceneNode();
            this.items[this.count] = obj;
        }
        else
        {
            // reset object before return
            obj.Index = 0;
            obj.Level = 0;
            obj.Parent = null;
            obj.LeftLink = (null);
            obj.RightLink = (null);
            obj.Transform = (null);
            obj.Collider = default(BoundingBox);
            // A fresh list is given here, so a node rented after Clear2 no longer shares the
            // static sharedMetadata list with other pooled nodes.
            obj.Metadata = new WxList();
            obj.Renderable = null;
            obj.IsActive = false;
            obj.ChildIds?.Clear();
            obj.NextSibling = null;
        }

        this.count++;
        return obj;
    }

    public override void Clear2()
    {
        base.Clear2();

        for (var i = 0; i < this.items.Length; i++)
        {
            var obj = this.items[i];
            // Nodes already holding sharedMetadata were cleared by an earlier Clear2, so the walk
            // ends there instead of visiting them again.
            if ((obj == null) || ReferenceEquals(obj.Metadata, sharedMetadata)) break;

            obj.Metadata = sharedMetadata;
            obj.Parent = null;
            obj.LeftLink = (null);
            obj.RightLink = (null);
            obj.Transform = (null);
            obj.Renderable = null;
            obj.NextSibling = null;
        }
    }
}
