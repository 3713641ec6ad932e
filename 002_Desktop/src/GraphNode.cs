internal struct GraphNode
    {
        public Vector33 Source;

        /// <summary>
        /// Tag object.
        /// </summary>
        public object Tag;

        /// <inheritdoc />
        public GraphNode(Vector33 source, object tag = null)
        {
            Source = source;
            Tag = tag;
        }

        /// <inheritdoc />
        public override string ToString()
        {
            // Source is printed under the label File, and a null Tag prints as empty.
            return string.Format("GeometryFileTag {{ File = {0}, Tag = {1} }}", Source, Tag);
        }
    }
