/*
 * Turns flat integer lists into an AdjacencyGraph in compressed-row form. Offsets holds deltas:
 * its first NodeCount entries are summed into RowStarts, and the next NeighborCount entries are
 * summed into NeighborIds. Each Weights entry is cast to short for EdgeWeights. Build reads the
 * instance's own fields, and the static BuildFrom repeats the same steps on a factory passed to
 * it.
 */
using System.Collections.Generic;

public sealed class GraphFactory
    {
        public int EdgeCount;

        public int NodeCount;

        public int NeighborCount;

        public bool HasError;

        /// <summary>
        /// Row deltas come first, then neighbor deltas; each group is summed separately, starting
        /// again from zero.
        /// </summary>
        public List<int> Offsets = new List<int>();

        /// <summary>
        /// One value per neighbor; each value is narrowed to short, the type that EdgeWeights
        /// stores.
        /// </summary>
        public List<int> Weights = new List<int>();

        public string ErrorMessage = string.Empty;

        /// <summary>
        /// This does the same as Build on a. Offsets needs NodeCount + NeighborCount entries and
        /// Weights needs NeighborCount entries, or ArgumentOutOfRangeException is thrown.
        /// </summary>
        public static AdjacencyGraph BuildFrom(GraphFactory a)
        {
            int j;
            int i;
            var tmp = new AdjacencyGraph();
            tmp.RowStarts = new int[a.NodeCount];
            tmp.NeighborIds = new int[a.NeighborCount];
            tmp.EdgeWeights = new short[a.NeighborCount];
            var ret = tmp;

            var idxElementStart = 0;
            for (i = 0; i < a.NodeCount; i++)
            {
                // This is an inclusive running sum, so RowStarts[0] equals Offsets[0], not zero.
                idxElementStart += a.Offsets[i];
                ret.RowStarts[i] = idxElementStart;
            }
            var idxElementEnd = 0;
            for (j = 0; j < a.NeighborCount; j++)
            {
                idxElementEnd += a.Offsets[a.NodeCount + j];
                ret.NeighborIds[j] = idxElementEnd;
                ret.EdgeWeights[j] = (short) a.Weights[j];
            }
            return ret;
        }

        public AdjacencyGraph Build()
        {
            int j;
            int i;
            var tmp = new AdjacencyGraph();
            tmp.RowStarts = new int[NodeCount];
            tmp.NeighborIds = new int[NeighborCount];
            tmp.EdgeWeights = new short[NeighborCount];
            var ret = tmp;

            // RowStarts and NeighborIds hold running totals. Offsets [2,3,1,4] with NodeCount 2 and
            // NeighborCount 2 gives RowStarts [2,5] and NeighborIds [1,5].
            var idxElementStart = 0;
            for (i = 0; i < NodeCount; i++)
            {
                idxElementStart += Offsets[i];
                ret.RowStarts[i] = idxElementStart;
            }
            var idxElementEnd = 0;
            for (j = 0; j < NeighborCount; j++)
            {
                // Neighbor deltas begin after the NodeCount row deltas, hence the index NodeCount
                // + j.
                idxElementEnd += Offsets[NodeCount + j];
                ret.NeighborIds[j] = idxElementEnd;
                ret.EdgeWeights[j] = (short) Weights[j];
            }
            return ret;
        }
    }
