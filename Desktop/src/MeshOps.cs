internal static partial class MeshOps
{
	/// <summary>
	/// Pooled face record; Reject resets every field to its default, so a reused instance carries
	/// nothing over from its last use.
	/// </summary>
	internal sealed class Face : IPoolItem<Face>
	{
		internal Face prevFace;

		internal Face nextFace;

		internal HalfEdge edge;

		internal Vector33 material;

		internal float centerX;

		internal float centerY;

		internal Handle2 handle;

		internal int index;

		internal object tag;

		public void Accept(NodeAllocator allocator)
		{
		}

		public void Reject(NodeAllocator allocator)
		{
			nextFace = null;
			prevFace = null;
			edge = null;
			material = Vector33.Zero;
			centerX = 0f;
			centerY = 0f;
			handle = default(Handle2);
			index = 0;
			tag = null;
		}
	}

	/// <summary>
	/// Half of an edge pair. The Get/Set helpers read or write fields of the twin, of the
	/// rotation's twin or of the previous edge's twin, so each one changes a neighbour rather than
	/// this edge.
	/// </summary>
	internal sealed class HalfEdge : IPoolItem<HalfEdge>
	{
		internal EdgePair ring;

		internal HalfEdge next;

		internal HalfEdge twin;

		internal HalfEdge rotation;

		internal HalfEdge previous;

		internal Face face;

		internal Loop loop;

		internal Graph.Shader texture;

		internal int flags;

		internal Loop GetLoop()
		{
			return twin.loop;
		}

		internal void SetLoop(Loop value)
		{
			twin.loop = value;
		}

		internal Face GetFace()
		{
			return twin.face;
		}

		internal void SetFace(Face value)
		{
			twin.face = value;
		}

		internal HalfEdge GetTwinPrev()
		{
			return twin.previous;
		}

		internal void SetTwinPrev(HalfEdge value)
		{
			twin.previous = value;
		}

		internal HalfEdge GetNextTwin()
		{
			return rotation.twin;
		}

		internal void SetNextTwin(HalfEdge value)
		{
			rotation.twin = value;
		}

		internal HalfEdge GetPrevTwin()
		{
			return previous.twin;
		}

		internal void SetPrevTwin(HalfEdge value)
		{
			previous.twin = value;
		}

		internal HalfEdge GetTwinNext()
		{
			return twin.rotation;
		}

		internal void SetTwinNext(HalfEdge value)
		{
			twin.rotation = value;
		}

		internal HalfEdge GetNextFaceEdge()
		{
			return GetTwinNext().twin;
		}

		internal void SetNextFaceEdge(HalfEdge value)
		{
			GetTwinNext().twin = value;
		}

		internal HalfEdge GetPrevFaceEdge()
		{
			return GetTwinPrev().twin;
		}

		internal void SetPrevFaceEdge(HalfEdge value)
		{
			GetTwinPrev().twin = value;
		}

		/// <summary>
		/// Replaces a reference to the pair's last half with its twin. When twins are linked as
		/// AddEdge sets them, callers then work from the pair's first half.
		/// </summary>
		internal static void Unlink(ref HalfEdge edge)
		{
			if (edge == edge.ring.last)
			{
				edge = edge.twin;
			}
		}

		public void Accept(NodeAllocator allocator)
		{
		}

		public void Reject(NodeAllocator allocator)
		{
			// ring is a struct field, so calling Unlink on it clears first and last in this object
			// directly.
			ring.Unlink(allocator);
			flags = 0;
			next = null;
			twin = null;
			rotation = null;
			previous = null;
			face = null;
			loop = null;
			texture = null;
		}
	}

	internal sealed class Loop : IPoolItem<Loop>
	{
		internal Loop prev;

		internal Loop next;

		internal HalfEdge edge;

		internal Loop cache;

		internal int count;

		internal bool isHole;

		internal bool isMarked;

		/// <summary>
		/// Follows previous links from edge until it comes back there, so a single edge linked to
		/// itself counts 1; edge must not be null.
		/// </summary>
		internal int CountEdges()
		{
			int num = 0;
			HalfEdge current = edge;
			do
			{
				num++;
				current = current.previous;
			}
			while (current != edge);
			return num;
		}

		public void Accept(NodeAllocator allocator)
		{
		}

		public void Reject(NodeAllocator allocator)
		{
			next = null;
			prev = null;
			edge = null;
			cache = null;
			count = 0;
			isHole = false;
			isMarked = false;
		}
	}

	internal partial struct EdgePair
	{
		internal HalfEdge first;

		internal HalfEdge last;

		public void Unlink(NodeAllocator allocator)
		{
			last = null;
			first = null;
		}
	}

	/// <summary>
	/// Exchanges the rotation links of the two edges and repoints the previous link on the twin of
	/// each old rotation, so both rings are cut and rejoined.
	/// </summary>
	public static void SwapEdgeLinks(HalfEdge first, HalfEdge second)
	{
		HalfEdge firstRotation = first.rotation;
		HalfEdge secondRotation = second.rotation;
		firstRotation.twin.previous = second;
		secondRotation.twin.previous = first;
		first.rotation = secondRotation;
		second.rotation = firstRotation;
	}

	/// <summary>
	/// Splices the new pair into the next links between edge and its twin's old successor. Each new
	/// half starts as its own rotation, with previous pointing to its twin, and the first half is
	/// returned.
	/// </summary>
	public static HalfEdge AddEdge(NodeAllocator allocator, HalfEdge edge)
	{
		EdgePair pair = EdgePair.Create(allocator);
		HalfEdge result = pair.first;
		HalfEdge other = pair.last;
		// edge is a by-value parameter, so this normalizes only the local copy.
		HalfEdge.Unlink(ref edge);
		HalfEdge following = edge.twin.next;
		other.next = following;
		following.twin.next = result;
		result.next = edge;
		edge.twin.next = other;
		result.twin = other;
		result.rotation = result;
		result.previous = other;
		result.face = null;
		result.loop = null;
		result.flags = 0;
		result.texture = null;
		other.twin = result;
		other.rotation = other;
		other.previous = result;
		other.face = null;
		other.loop = null;
		other.flags = 0;
		other.texture = null;
		return result;
	}

	public static void DeleteEdge(NodeAllocator allocator, HalfEdge edge)
	{
		HalfEdge.Unlink(ref edge);
		HalfEdge prior = edge.next;
		HalfEdge following = edge.twin.next;
		prior.twin.next = following;
		following.twin.next = prior;
		// The twin is reached through edge, so it is freed while edge is still intact.
		allocator.Free<HalfEdge>(ref edge.twin);
		allocator.Free<HalfEdge>(ref edge);
	}

	/// <summary>
	/// Moves every half-edge on the rotation ring from face.edge to replacement, then unlinks the
	/// face from its circular list; both of its neighbours must be non-null.
	/// </summary>
	public static void DeleteFace(NodeAllocator allocator, Face face, Face replacement)
	{
		HalfEdge start = face.edge;
		HalfEdge current = start;
		do
		{
			current.face = replacement;
			current = current.rotation;
		}
		while (current != start);
		Face prior = face.prevFace;
		Face following = face.nextFace;
		following.prevFace = prior;
		prior.nextFace = following;
		allocator.Free<Face>(ref face);
	}

	/// <summary>
	/// Follows the same pattern as DeleteFace, but walks previous links and removes the loop from
	/// the loop list.
	/// </summary>
	public static void DeleteLoop(NodeAllocator allocator, Loop loop, Loop replacement)
	{
		HalfEdge start = loop.edge;
		HalfEdge current = start;
		do
		{
			current.loop = replacement;
			current = current.previous;
		}
		while (current != start);
		Loop prior = loop.prev;
		Loop following = loop.next;
		following.prev = prior;
		prior.next = following;
		allocator.Free<Loop>(ref loop);
	}

	/// <summary>
	/// Sums (x1 − x2)(y1 + y2) over the face centres on both sides of each edge. When each twin
	/// face is the next step's face, this gives twice the signed area; for example, centres (0,0),
	/// (1,0), (0,1) give 1.
	/// </summary>
	public static float ComputeArea(Loop loop)
	{
		float area = 0f;
		HalfEdge current = loop.edge;
		do
		{
			area += (current.face.centerX - current.GetFace().centerX) * (current.face.centerY + current.GetFace().centerY);
			current = current.previous;
		}
		while (current != loop.edge);
		return area;
	}
}
