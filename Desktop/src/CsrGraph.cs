/// <summary>
/// Compressed sparse row graph: RowStarts holds each node's row start, NeighborIds the neighbour ids and EdgeWeights the
/// edge weights; a row ends at the next start, and the last row ends at NeighborIds.Length.
/// </summary>
internal sealed class CsrGraph {
	/// <summary>
	/// GetGraph returns this directly, so a caller's edits to its arrays show up here.
	/// </summary>
	private AdjacencyGraph graph;

	public CsrGraph() {
		// Starts with zero nodes and zero edges, so GetGraph yields empty arrays rather than null
		// ones.
		this.graph = new AdjacencyGraph {
			RowStarts = new int[0],
			NeighborIds = new int[0],
			EdgeWeights = new short[0],
			NodeBoxes = new float[0],
			xqf = default(Vector3)
		};
	}

	/// <summary>
	/// Deep-copies RowStarts, NeighborIds and EdgeWeights so that edits do not reach the source, while NodeBoxes, xqf and xqg
	/// stay shared with it.
	/// </summary>
	public CsrGraph(AdjacencyGraph source) {
		this.graph = new AdjacencyGraph {
			RowStarts = new int[source.RowStarts.Length],
			NeighborIds = new int[source.NeighborIds.Length],
			EdgeWeights = new short[source.EdgeWeights.Length],
			NodeBoxes = source.NodeBoxes,
			xqf = source.xqf,
			xqg = source.xqg
		};
		int nodeCount = this.graph.RowStarts.Length;
		// With zero source rows the loop never runs, so NeighborIds and EdgeWeights stay
		// zero-filled even if the source has edges.
		int start = 0;
		// RowStarts[0] stays 0 from the new array, so only the offsets from index 1 onward are copied.
		for (int i = 0; i < nodeCount; i++) {
			int next;
			if (i < nodeCount - 1) {
				int offset = source.RowStarts[i + 1];
				this.graph.RowStarts[i + 1] = offset;
				next = offset;
			} else {
				next = source.NeighborIds.Length;
			}
			int end = next;
			// With non-decreasing RowStarts, the rows together copy every slot exactly once and in
			// order.
			for (int k = start; k < end; k++) {
				this.graph.NeighborIds[k] = source.NeighborIds[k];
				this.graph.EdgeWeights[k] = source.EdgeWeights[k];
			}
			start = end;
		}
	}

	public static readonly string Label = StringResolver.GetString(1490417221);

	/// <summary>
	/// Maps Standard and Expanded to resolved strings; any other kind gives an empty string.
	/// </summary>
	public static string DescribeNodeKind(NodeKind kind) {
		NodeKind value = kind;
		if (value == NodeKind.Standard) {
			return StringResolver.GetString(1490417245);
		}
		if (value == NodeKind.Expanded) {
			return StringResolver.GetString(1490417292);
		}
		return string.Empty;
	}

	/// <summary>
	/// Converts running values to differences in place, walking backwards so each subtraction sees
	/// the unmodified previous value: [3, 5, 9] becomes [3, 2, 4], and index 0 keeps its value.
	/// </summary>
	public static void ToDeltas(System.Collections.Generic.List<int> values) {
		for (int i = values.Count - 1; i > 0; i--) {
			values[i] -= values[i - 1];
		}
	}

	public AdjacencyGraph GetGraph() {
		return this.graph;
	}

	/// <summary>
	/// Merges two graphs row by row, dropping weight-0 entries and letting the second graph's
	/// weight win for a shared neighbour: a row with (4, 2), (7, 0) in the first and (4, 5), (9, 1)
	/// in the second yields (4, 5), (9, 1). Graphs with different node counts give a graph with no
	/// rows, and NodeBoxes and xqf of the result are not set.
	/// </summary>
	public static AdjacencyGraph Union(AdjacencyGraph first, AdjacencyGraph second) {
		if (first.RowStarts.Length != second.RowStarts.Length) {
			return new AdjacencyGraph {
				RowStarts = new int[0],
				NeighborIds = new int[0],
				EdgeWeights = new short[0]
			};
		}
		int nodeCount = first.RowStarts.Length;
		int capacity = first.NeighborIds.Length + second.NeighborIds.Length;
		AdjacencyGraph result = new AdjacencyGraph {
			RowStarts = new int[first.RowStarts.Length],
			NeighborIds = new int[capacity],
			EdgeWeights = new short[capacity]
		};
		int firstStart = 0;
		int secondStart = 0;
		int count = 0;
		for (int i = 0; i < nodeCount; i++) {
			int firstEnd;
			int secondEnd;
			if (i < first.RowStarts.Length - 1) {
				firstEnd = first.RowStarts[i + 1];
				secondEnd = second.RowStarts[i + 1];
			} else {
				firstEnd = first.NeighborIds.Length;
				secondEnd = second.NeighborIds.Length;
			}
			// A per-row dictionary removes duplicate neighbours, and its enumeration sets their
			// output order.
			System.Collections.Generic.Dictionary<int, short> merged = new System.Collections.Generic.Dictionary<int, short>();
			for (int k = firstStart; k < firstEnd; k++) {
				if (first.EdgeWeights[k] != 0) {
					merged[first.NeighborIds[k]] = first.EdgeWeights[k];
				}
			}
			for (int l = secondStart; l < secondEnd; l++) {
				if (second.EdgeWeights[l] != 0) {
					merged[second.NeighborIds[l]] = second.EdgeWeights[l];
				}
			}
			foreach (int neighbor in merged.Keys) {
				result.NeighborIds[count] = neighbor;
				result.EdgeWeights[count++] = merged[neighbor];
			}
			// RowStarts[0] stays 0, and each later row starts at the count written so far.
			if (i < nodeCount - 1) {
				result.RowStarts[i + 1] = count;
			}
			firstStart = firstEnd;
			secondStart = secondEnd;
		}
		System.Array.Resize<int>(ref result.NeighborIds, count);
		System.Array.Resize<short>(ref result.EdgeWeights, count);
		return result;
	}

	/// <summary>
	/// Returns one mark per index below count, which must exceed every node and neighbour id: 1 for
	/// a node touching a qualifying edge, else -1 if excluded flags it, else 0. A later qualifying
	/// edge overwrites -1, and an earlier 1 is never downgraded.
	/// </summary>
	public static int[] MarkEdges(AdjacencyGraph source, int count, short threshold, bool withinRange, bool[] excluded) {
		int[] marks = new int[count];
		int start = 0;
		for (int i = 0; i < source.RowStarts.Length; i++) {
			int end;
			if (i < source.RowStarts.Length - 1) {
				end = source.RowStarts[i + 1];
			} else {
				end = source.NeighborIds.Length;
			}
			if (excluded != null && excluded[i] && marks[i] != 1) {
				marks[i] = -1;
			}
			int j = start;
			while (j < end) {
				int neighbor = source.NeighborIds[j];
				short weight = source.EdgeWeights[j];
				bool flag;
				// An edge qualifies when its weight lies in (0, threshold] with withinRange, or
				// otherwise when it is at least threshold; with threshold 5, weight 3 passes only
				// the first test and 7 only the second.
				if (withinRange) {
					flag = weight > 0 && weight <= threshold;
				} else {
					flag = weight >= threshold;
				}
				if (!flag) {
					j++;
				} else {
					marks[i] = 1;
					marks[neighbor] = 1;
					j++;
				}
			}
			start = end;
		}
		return marks;
	}

	/// <summary>
	/// Builds a symmetric graph: an edge is dropped if excludedPairs holds it in either orientation
	/// (only the key's presence counts), if the group test fails, or if keepAll is false and its
	/// weight is at most minWeight. Only slots with node below neighbour are used, so self-loops
	/// vanish and a source storing both directions contributes each edge once, written into both
	/// endpoints' rows.
	/// </summary>
	public static AdjacencyGraph FilterAdjacency(AdjacencyGraph source, uint[] sourceGroups, uint[] targetGroups, short minWeight, System.Collections.Generic.Dictionary<System.ValueTuple<int, int>, bool> excludedPairs, uint group, bool keepAll) {
		// Capacity is twice the source's, since each kept edge fills a slot in two rows; the
		// arrays are trimmed to the final offset.
		AdjacencyGraph result = new AdjacencyGraph {
			RowStarts = new int[source.RowStarts.Length],
			NeighborIds = new int[source.NeighborIds.Length * 2],
			EdgeWeights = new short[source.EdgeWeights.Length * 2],
			NodeBoxes = source.NodeBoxes,
			xqf = source.xqf
		};
		System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<int>> neighbors = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<int>>();
		System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<short>> weights = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<short>>();
		for (int i = 0; i < source.RowStarts.Length; i++) {
			neighbors.Add(i, new System.Collections.Generic.List<int>());
			weights.Add(i, new System.Collections.Generic.List<short>());
		}
		int start = 0;
		for (int j = 0; j < source.RowStarts.Length; j++) {
			int node = j;
			int next;
			if (j < source.RowStarts.Length - 1) {
				next = source.RowStarts[j + 1];
			} else {
				next = source.NeighborIds.Length;
			}
			int end = next;
			for (int k = start; k < end; k++) {
				int neighbor = source.NeighborIds[k];
				bool ignored;
				if (excludedPairs != null && (excludedPairs.TryGetValue(new System.ValueTuple<int, int>(node, neighbor), out ignored) || excludedPairs.TryGetValue(new System.ValueTuple<int, int>(neighbor, node), out ignored))) {
					continue;
				}
				// An edge survives when, in some orientation, the first end's sourceGroups and the
				// second end's targetGroups both differ from group: with group 2 and
				// sourceGroups[node] = 2, it stays only if sourceGroups[neighbor] and
				// targetGroups[node] both differ from 2.
				if (sourceGroups != null && targetGroups != null && !((sourceGroups[node] != group && targetGroups[neighbor] != group) || (sourceGroups[neighbor] != group && targetGroups[node] != group))) {
					continue;
				}
				if (!keepAll && source.EdgeWeights[k] <= minWeight) {
					continue;
				}
				if (node >= neighbor) {
					continue;
				}
				// Neighbour ids must lie below the node count, or these lookups throw
				// KeyNotFoundException.
				neighbors[neighbor].Add(node);
				neighbors[node].Add(neighbor);
				weights[neighbor].Add(source.EdgeWeights[k]);
				weights[node].Add(source.EdgeWeights[k]);
			}
			start = end;
		}
		int offset = 0;
		// Each row starts at the summed lengths of the rows before it.
		for (int l = 0; l < source.RowStarts.Length; l++) {
			if (l < source.RowStarts.Length - 1) {
				result.RowStarts[l + 1] = neighbors[l].Count + offset;
			}
			for (int m = 0; m < neighbors[l].Count; m++) {
				result.NeighborIds[offset + m] = neighbors[l][m];
				result.EdgeWeights[offset + m] = weights[l][m];
			}
			offset += neighbors[l].Count;
		}
		System.Array.Resize<int>(ref result.NeighborIds, offset);
		System.Array.Resize<short>(ref result.EdgeWeights, offset);
		return result;
	}

	/// <summary>
	/// Lays out adjacency as CSR with every entry's weight negated, so 3 is stored as -3. adjacency
	/// needs keys 0 to nodeCount minus 1, and edgeCount must cover the total set size; surplus
	/// slots keep neighbour 0 and weight 0 inside the last row.
	/// </summary>
	public static AdjacencyGraph FromAdjacency(System.Collections.Generic.Dictionary<int, System.Collections.Generic.HashSet<int>> adjacency, short weight, int nodeCount, int edgeCount) {
		AdjacencyGraph result = default(AdjacencyGraph);
		result.RowStarts = new int[nodeCount];
		result.NeighborIds = new int[edgeCount];
		result.EdgeWeights = new short[edgeCount];
		int offset = 0;
		int i;
		for (i = 0; i < result.RowStarts.Length; i++) {
			if (i < result.RowStarts.Length - 1) {
				result.RowStarts[i + 1] = adjacency[i].Count + offset;
			}
			int index = 0;
			using (System.Collections.Generic.HashSet<int>.Enumerator enumerator = adjacency[i].GetEnumerator()) {
				while (enumerator.MoveNext()) {
					int neighbor = enumerator.Current;
					result.NeighborIds[offset + index] = neighbor;
					result.EdgeWeights[offset + index] = (short)(-weight);
					index++;
				}
			}
			offset += adjacency[i].Count;
		}
		return result;
	}

	/// <summary>
	/// contacts.ContactCounts and contacts.ContactBoxes are indexed by edge slot, with six floats per edge (min xyz,
	/// then max xyz). Every edge must also be stored in reverse, or the second pass throws
	/// KeyNotFoundException.
	/// </summary>
	public static ArrayBundle ExtractPairs(AdjacencyGraph source, ContactMap contacts, short weight, out long totalProduct, out int pairCount, out AdjacencyGraph remaining) {
		// With no edges, returns zero totals, a remaining graph whose rows all start at 0, and
		// empty arrays, including an empty UintValues instead of contacts.PairList.
		if (source.NeighborIds.Length == 0) {
			totalProduct = 0L;
			pairCount = 0;
			remaining = new AdjacencyGraph {
				RowStarts = new int[source.RowStarts.Length],
				NeighborIds = new int[0],
				EdgeWeights = new short[0]
			};
			return new ArrayBundle {
				ShortValues = new short[0],
				IntValues = new int[0],
				IntIndices = new int[0],
				IntOffsets = new int[0],
				FloatValues = new float[0],
				UintValues = new uint[0]
			};
		}
		totalProduct = 0L;
		int pairs = 0;
		System.Collections.Generic.Dictionary<int, System.Collections.Generic.HashSet<int>> pending = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.HashSet<int>>();
		for (int i = 0; i < source.RowStarts.Length; i++) {
			pending.Add(i, new System.Collections.Generic.HashSet<int>());
		}
		System.Collections.Generic.Dictionary<System.Tuple<int, int>, int> counts = new System.Collections.Generic.Dictionary<System.Tuple<int, int>, int>();
		System.Collections.Generic.Dictionary<System.Tuple<int, int>, BoundingBox2> boxes = new System.Collections.Generic.Dictionary<System.Tuple<int, int>, BoundingBox2>();
		// The first pass records each directed edge's contact count and box, and a repeated
		// directed edge makes Dictionary.Add throw. Once an edge's reverse has been seen, the
		// undirected edge is judged: it counts as a pair if both directions have contacts, and is
		// otherwise added to pending both ways.
		for (int j = 0; j < source.RowStarts.Length; j++) {
			int node = j;
			int rowStart = source.RowStarts[j];
			int rowEnd;
			if (j < source.RowStarts.Length - 1) {
				rowEnd = source.RowStarts[j + 1];
			} else {
				rowEnd = source.NeighborIds.Length;
			}
			int k = rowStart;
			while (k < rowEnd) {
				int neighbor = source.NeighborIds[k];
				int contactCount = contacts.ContactCounts[k];
				BoundingBox2 box = new BoundingBox2(new Vector3(contacts.ContactBoxes[k * 6], contacts.ContactBoxes[k * 6 + 1], contacts.ContactBoxes[k * 6 + 2]), new Vector3(contacts.ContactBoxes[k * 6 + 3], contacts.ContactBoxes[k * 6 + 4], contacts.ContactBoxes[k * 6 + 5]));
				System.Tuple<int, int> key = new System.Tuple<int, int>(node, neighbor);
				System.Tuple<int, int> reverseKey = new System.Tuple<int, int>(neighbor, node);
				counts.Add(key, contactCount);
				boxes.Add(key, box);
				int reverseCount;
				if (counts.TryGetValue(reverseKey, out reverseCount)) {
					if (reverseCount > 0 && counts[key] > 0) {
						pairs++;
					} else {
						pending[node].Add(neighbor);
						pending[neighbor].Add(node);
					}
				}
				k++;
			}
		}
		int edgeCount = System.Linq.Enumerable.Sum<System.Collections.Generic.KeyValuePair<int, System.Collections.Generic.HashSet<int>>>(pending, (System.Collections.Generic.KeyValuePair<int, System.Collections.Generic.HashSet<int>> pair) => pair.Value.Count);
		// Pending edges become the remaining graph, with negated weights.
		remaining = CsrGraph.FromAdjacency(pending, weight, source.RowStarts.Length, edgeCount);
		// Each pair gets two counts, two endpoints, one weight and two six-float boxes; edgeSlots
		// stays -1 for slots that belong to no pair.
		int[] pairCounts = new int[pairs * 2];
		int[] endpoints = new int[pairs * 2];
		short[] pairWeights = new short[pairs];
		int[] edgeSlots = new int[source.NeighborIds.Length];
		float[] bounds = new float[pairs * 2 * 6];
		for (int l = 0; l < edgeSlots.Length; l++) {
			edgeSlots[l] = -1;
		}
		System.Collections.Generic.Dictionary<System.Tuple<int, int>, int> slots = new System.Collections.Generic.Dictionary<System.Tuple<int, int>, int>();
		int pairOffset = 0;
		// Rows run in ascending order, so the lower id's row allocates a pair before the higher
		// id's row looks it up in slots.
		for (int m = 0; m < source.RowStarts.Length; m++) {
			int node = m;
			int rowStart = source.RowStarts[m];
			int rowEnd;
			if (m < source.RowStarts.Length - 1) {
				rowEnd = source.RowStarts[m + 1];
			} else {
				rowEnd = source.NeighborIds.Length;
			}
			int added = 0;
			for (int n = rowStart; n < rowEnd; n++) {
				int neighbor = source.NeighborIds[n];
				System.Tuple<int, int> key = new System.Tuple<int, int>(node, neighbor);
				System.Tuple<int, int> reverseKey = new System.Tuple<int, int>(neighbor, node);
				int forwardCount = counts[key];
				int backwardCount = counts[reverseKey];
				BoundingBox2 forwardBox = boxes[key];
				BoundingBox2 backwardBox = boxes[reverseKey];
				if (forwardCount > 0 && backwardCount > 0) {
					// For pair (1, 4) at index 0, slot 1→4 gets 0 and slot 4→1 gets 1; pairCounts
					// holds the 1→4 count then the 4→1 count, while bounds floats 0 to 5 come from
					// the 4→1 box and floats 6 to 11 from the 1→4 box.
					if (node > neighbor) {
						edgeSlots[n] = slots[new System.Tuple<int, int>(neighbor, node)];
					} else {
						int pairIndex = pairOffset + added;
						edgeSlots[n] = pairIndex * 2;
						slots.Add(new System.Tuple<int, int>(node, neighbor), pairIndex * 2 + 1);
						pairCounts[pairIndex * 2] = forwardCount;
						pairCounts[pairIndex * 2 + 1] = backwardCount;
						bounds[pairIndex * 2 * 6] = (float)backwardBox.Min.X;
						bounds[pairIndex * 2 * 6 + 1] = (float)backwardBox.Min.Y;
						bounds[pairIndex * 2 * 6 + 2] = (float)backwardBox.Min.Z;
						bounds[pairIndex * 2 * 6 + 3] = (float)backwardBox.Max.X;
						bounds[pairIndex * 2 * 6 + 4] = (float)backwardBox.Max.Y;
						bounds[pairIndex * 2 * 6 + 5] = (float)backwardBox.Max.Z;
						bounds[(pairIndex * 2 + 1) * 6] = (float)forwardBox.Min.X;
						bounds[(pairIndex * 2 + 1) * 6 + 1] = (float)forwardBox.Min.Y;
						bounds[(pairIndex * 2 + 1) * 6 + 2] = (float)forwardBox.Min.Z;
						bounds[(pairIndex * 2 + 1) * 6 + 3] = (float)forwardBox.Max.X;
						bounds[(pairIndex * 2 + 1) * 6 + 4] = (float)forwardBox.Max.Y;
						bounds[(pairIndex * 2 + 1) * 6 + 5] = (float)forwardBox.Max.Z;
						endpoints[pairIndex * 2] = node;
						endpoints[pairIndex * 2 + 1] = neighbor;
						pairWeights[pairOffset + added] = source.EdgeWeights[n];
						added++;
						totalProduct += forwardCount * backwardCount;
					}
				}
			}
			if (added > 0) {
				pairOffset += added;
			}
		}
		ArrayBundle bundle = new ArrayBundle {
			ShortValues = pairWeights,
			IntValues = endpoints,
			IntIndices = pairCounts,
			IntOffsets = edgeSlots,
			FloatValues = bounds,
			UintValues = contacts.PairList
		};
		pairCount = pairs;
		return bundle;
	}

	/// <summary>
	/// Picks count distinct items by partially shuffling their indices with an unseeded Random:
	/// position j swaps with a random position from j to the end, so with 5 items and count 2,
	/// position 0 draws from 0 to 4 and position 1 from 1 to 4. Chosen indices are set true in
	/// picked and the others are left untouched; a count above items.Count throws.
	/// </summary>
	public static Node[] SampleItems(int count, System.Collections.Generic.List<Node> items, ref bool[] picked) {
		int[] order = new int[items.Count];
		for (int i = 0; i < items.Count; i++) {
			order[i] = i;
		}
		System.Random random = new System.Random();
		for (int j = 0; j < count; j++) {
			int swapIndex = random.Next(j, items.Count);
			int temp = order[j];
			order[j] = order[swapIndex];
			order[swapIndex] = temp;
		}
		Node[] sample = new Node[count];
		for (int k = 0; k < count; k++) {
			int index = order[k];
			sample[k] = items[index];
			picked[index] = true;
		}
		return sample;
	}
}
