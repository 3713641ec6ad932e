internal struct GraphNode
    {
        public Vector33 Position;

        /// <summary>
        /// Tag object.
        /// </summary>
        public object Tag;

        /// <inheritdoc />
        public GraphNode(Vector33 source, object tag = null)
        {
            Position = source;
            Tag = tag;
        }

        /// <inheritdoc />
        public override string ToString()
        {
            // Position is printed under the label File, and a null Tag prints as empty.
            return string.Format("GeometryFileTag {{ File = {0}, Tag = {1} }}", Position, Tag);
        }
    }
