internal sealed partial class CircularList<TValue>
{
    private void Initialize()
    {
        this.sentinel = this.allocator.Get<Node>();
        this.sentinel.next = this.sentinel;
        this.sentinel.previous = this.sentinel;
    }

    /// <summary>
    /// Walks back from node to the first node whose value the matcher puts no later than value (or
    /// to the sentinel) and links a new node for value after it.
    /// </summary>
    public Node InsertAfter(Node node, TValue value)
    {
        do
        {
            node = node.previous;
        }
        while (node.value != null && !this.matcher(node.value, value));
        Node added = this.allocator.Get<Node>();
        added.value = value;
        added.next = node.next;
        node.next.previous = added;
        added.previous = node;
        node.next = added;
        return added;
    }
}
