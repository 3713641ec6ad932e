/*
 * Builds a tree of nodes that may each carry a WxList; Visit adds a child holding the given list,
 * and SumValues adds up Metrics.GetValue over a node and all its descendants.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

internal partial class TreeNode : TreeNode2
{
	private WxList payload;

	public WxList GetPayload()
	{
		return this.payload;
	}

	private void SetPayload(WxList value)
	{
		this.payload = value;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public override TreeNode2 Visit(WxList list)
	{
		// The new node gets this node in its constructor, then receives the list and joins
		// children.
		TreeNode2 node = new TreeNode(this);
		(node as TreeNode).SetPayload(list);
		this.children.Add(node);
		return node;
	}

	public new TreeNode this[int index]
	{
		get
		{
			// An index outside 0..Count-1 throws InvalidOperationException.
			if (index < 0 || index >= this.children.Count)
			{
				throw new InvalidOperationException();
			}
			return (TreeNode)this.children[index];
		}
	}

	public TreeNode GetAt(int index)
	{
		if (index < 0 || index >= this.children.Count)
		{
			throw new InvalidOperationException();
		}
		return (TreeNode)this.children[index];
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public double SumValues()
	{
		// A node with a null payload adds 0, but its children are still summed.
		double sum = (this.GetPayload() == null) ? 0.0 : Metrics.GetValue(this.GetPayload());
		foreach (TreeNode child in this.children)
		{
			sum += child.SumValues();
		}
		return sum;
	}
}

