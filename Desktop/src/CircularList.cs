internal sealed partial class CircularList<TValue>
      where TValue: class

   {
private NodeAllocator allocator;

private ItemMatcher matcher;

private Node sentinel;

/// <summary>
/// Holds values in a doubly linked ring with a sentinel node, so an empty list is a sentinel that
/// links to itself.
/// </summary>
public CircularList(NodeAllocator allocator, ItemMatcher matcher)

  {
this.allocator = allocator;
this.matcher = matcher;
Initialize();
  }

// 检查链表是否为空

public bool IsEmpty()

  {
return (object)this.sentinel.next == (object)this.sentinel;
  }

// 清空链表

public void Clear()

  {
// Hands every node, the sentinel last, back to the allocator and starts again with a new
// sentinel, so the list is empty and usable.
while (!IsEmpty()) Remove(First());
this.allocator.Free<Node>(ref this.sentinel);
Initialize();
  }

public Node Add(TValue value)

  {
return InsertAfter(this.sentinel, value);
  }

/// <summary>
/// Walks forward until the matcher accepts a node. The walk stops at the sentinel because its value
/// is null, so the sentinel is what comes back when nothing matches.
/// </summary>
public Node Find(TValue value)

  {
Node node = this.sentinel.next;
while (node.value != null && !this.matcher(value, node.value))

      {
node = node.next;
      }
return node;
  }

// 获取第一个节点

public Node First()

  {
return this.sentinel.next;
  }

// 删除节点

public void Remove(Node node)

  {
// Unlinks the node before freeing it, because freeing clears both of its links.
node.next.previous = node.previous;
node.previous.next = node.next;
this.allocator.Free<Node>(ref node);
  }

public sealed class Node : IPoolItem<Node>

  {
// 节点存储的值
internal TValue value;

// 指向前一个节点
internal Node previous;

// 指向后一个节点
internal Node next;

// 获取值
public TValue GetValue()

  {
return this.value;
  }

// 获取前一个节点

public Node GetPrevious()

  {
return this.previous;
  }

// 获取下一个节点

public Node GetNext()

  {
return this.next;
  }

public void Accept(NodeAllocator allocator)

  {
value = default(TValue);
previous = null;
next = null;
  }

public void Reject(NodeAllocator allocator)

  {
value = default(TValue);
previous = null;
next = null;
  }
  }

// 检查相等

public delegate bool ItemMatcher(TValue first, TValue second);
  }
