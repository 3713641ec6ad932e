/*
 * Collects a circular ring's items by following Previous links, starting one node back, so the
 * given node's item comes last.
 */
#nullable enable

internal sealed class VertexRingCollector : GeometryBase
{
	private static WxList CollectRing(ItemNode? node)
	{
		WxList items = new WxList();
		// A null node, or a single node linked to itself, yields an empty list.
		if (node == null || ReferenceEquals(node, node.Previous))
		{
			return items;
		}

		node = node.Previous;
		items.Add(node.Item);
		for (ItemNode current = node.Previous; !ReferenceEquals(current, node); current = current.Previous)
		{
			items.Add(current.Item);
		}

		return items;
	}
}
