using System.Collections.Generic;

public sealed class GraphFactory
    {
        public int Rows;

        public int FirstCount;

        public int SecondCount;

        public bool IsSymmetric;

        public List<int> Counts = new List<int>();

        public List<int> Weights = new List<int>();

        public string Description = string.Empty;

        /// <summary>
        /// This does the same as Build on a. Counts needs FirstCount + SecondCount entries and
        /// Weights needs SecondCount entries, or ArgumentOutOfRangeException is thrown.
        /// </summary>
        public static AdjacencyGraph BuildFrom(GraphFactory a)
        {
            int j;
            int i;
            var tmp = new AdjacencyGraph();
            tmp.Ids = new int[a.FirstCount];
            tmp.Offsets = new int[a.SecondCount];
            tmp.Flags = new short[a.SecondCount];
            var ret = tmp;

            var idxElementStart = 0;
            for (i = 0; i < a.FirstCount; i++)
            {
                idxElementStart += a.Counts[i];
                ret.Ids[i] = idxElementStart;
            }
            var idxElementEnd = 0;
            for (j = 0; j < a.SecondCount; j++)
            {
                idxElementEnd += a.Counts[a.FirstCount + j];
                ret.Offsets[j] = idxElementEnd;
                ret.Flags[j] = (short) a.Weights[j];
            }
            return ret;
        }

        public AdjacencyGraph Build()
        {
            int j;
            int i;
            var tmp = new AdjacencyGraph();
            tmp.Ids = new int[FirstCount];
            tmp.Offsets = new int[SecondCount];
            tmp.Flags = new short[SecondCount];
            var ret = tmp;

            // Ids and Offsets hold running totals. Counts [2,3,1,4] with FirstCount 2 and
            // SecondCount 2 gives Ids [2,5] and Offsets [1,5].
            var idxElementStart = 0;
            for (i = 0; i < FirstCount; i++)
            {
                idxElementStart += Counts[i];
                ret.Ids[i] = idxElementStart;
            }
            var idxElementEnd = 0;
            for (j = 0; j < SecondCount; j++)
            {
                idxElementEnd += Counts[FirstCount + j];
                ret.Offsets[j] = idxElementEnd;
                // In an unchecked context, the cast drops the high bits of weights outside the
                // short range.
                ret.Flags[j] = (short) Weights[j];
            }
            return ret;
        }
    }
