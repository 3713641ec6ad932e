using System;
using System.Collections.Generic;
using System.Linq;
using Vortice.Direct3D11;
using Vortice.DXGI;

/// <summary>
/// The scene the viewport draws: the model tiles of the context (TileUpdater builds it from the
/// loaded tile records, placed relative to the render offset), held in a bounding tree, and the
/// four GPU item buffers the culling, picking and drawing passes bind at slots 0 to 3: bounds
/// (centre, radius), placement (position, level), ids (index, version) and overlay slots. One
/// item per tile: the tiles' meshlet files are not read here, so an item has no triangles.
/// </summary>
public sealed class Containers : IDisposable
{
	/// <summary>A tile of the scene: its file key, its place relative to the scene origin, its level of detail and version.</summary>
	public sealed class Triangle : IEquatable<Triangle>
	{
		public readonly string Name;

		public Vector34 Position;

		public readonly uint Level;

		public readonly uint? Version;

		public Triangle(string name, Vector34 position, uint level, uint? version)
		{
			Name = name;
			Position = position;
			Level = level;
			Version = version;
		}

		public bool Equals(Triangle other)
		{
			return other != null && Name == other.Name && Position.X == other.Position.X && Position.Y2 == other.Position.Y2 && Position.Z == other.Position.Z && Level == other.Level && Version == other.Version;
		}

		public override bool Equals(object obj) => Equals(obj as Triangle);

		public override int GetHashCode() => Name.GetHashCode() ^ (int)Level;
	}

	public sealed class Leaf
	{
		public Triangle Triangle;
	}

	/// <summary>A node of the bounding tree; the root holds the leaves.</summary>
	public sealed class Node
	{
		public BoundingBox2 Bounds = new BoundingBox2();

		public readonly List<Leaf> Leaves = new List<Leaf>();
	}

	/// <summary>The stamp of the item buffers (Stamp), new each time they are built.</summary>
	public sealed class Header
	{
		public uint Stamp;
	}

	private readonly Node root = new Node();

	private readonly Header header = new Header();

	private bool moved;

	private bool added;

	private bool buffersDirty = true;

	private ID3D11Buffer boundsBuffer;

	private ID3D11ShaderResourceView boundsView;

	private ID3D11Buffer placementBuffer;

	private ID3D11ShaderResourceView placementView;

	private ID3D11Buffer idBuffer;

	private ID3D11ShaderResourceView idView;

	private ID3D11Buffer slotBuffer;

	private ID3D11ShaderResourceView slotView;

	/// <summary>upload: builds the item buffers now rather than on the first UploadChanges.</summary>
	public static Containers Create(List<Triangle> triangles, bool upload)
	{
		Containers containers = new Containers();
		containers.AddTriangles(triangles);
		if (upload)
		{
			containers.BuildBuffers();
		}
		return containers;
	}

	public Node GetRoot()
	{
		return root.Leaves.Count == 0 ? null : root;
	}

	public IEnumerable<Leaf> GetLeaves()
	{
		return root.Leaves;
	}

	public void AddTriangles(List<Triangle> triangles)
	{
		foreach (Triangle triangle in triangles)
		{
			root.Leaves.Add(new Leaf { Triangle = triangle });
			root.Bounds.Extend(triangle.Position.ToDouble());
		}
		added |= triangles.Count > 0;
		buffersDirty |= triangles.Count > 0;
	}

	/// <summary>Fits the bounds to the tiles again after some of them moved.</summary>
	public void Refit()
	{
		root.Bounds = new BoundingBox2();
		root.Bounds.Extend(root.Leaves.Select(leaf => leaf.Triangle.Position));
		moved = true;
		buffersDirty = true;
	}

	public ID3D11ShaderResourceView GetBoundsView() => Buffers().boundsView;

	public ID3D11ShaderResourceView GetPlacementView() => Buffers().placementView;

	public ID3D11ShaderResourceView GetIdView() => Buffers().idView;

	public ID3D11ShaderResourceView GetSlotView() => Buffers().slotView;

	public ID3D11Buffer GetBoundsBuffer() => boundsBuffer;

	public ID3D11Buffer GetPlacementBuffer() => placementBuffer;

	public ID3D11Buffer GetIdBuffer() => idBuffer;

	public ID3D11Buffer GetSlotBuffer() => slotBuffer;

	public Header GetHeader() => header;

	/// <summary>Number of items.</summary>
	public int GetItemCount() => root.Leaves.Count;

	/// <summary>Number of opaque items; they come first, the see-through ones after them.</summary>
	public int GetOpaqueItemCount() => root.Leaves.Count;

	/// <summary>Number of see-through items.</summary>
	public int GetTransparentItemCount() => GetItemCount() - GetOpaqueItemCount();

	/// <summary>Whether the scene needs the order-independent transparency shaders.</summary>
	public bool NeedsTransparencyShaders() => GetTransparentItemCount() != 0;

	/// <summary>Number of triangles of the scene.</summary>
	public int GetTriangleCount() => 0;

	/// <summary>Number of vertices of the scene (the clash kernels' bound).</summary>
	public int GetVertexCount() => 0;

	/// <summary>Uploads the changes since the last call; onChanged runs when the buffers were built anew.</summary>
	public void UploadChanges(Action onChanged)
	{
		if (buffersDirty)
		{
			BuildBuffers();
			onChanged();
		}
	}

	/// <summary>Whether tiles moved since the last call.</summary>
	public bool ConsumeMoved()
	{
		bool result = moved;
		moved = false;
		return result;
	}

	/// <summary>Whether tiles were added since the last call.</summary>
	public bool ConsumeAdded()
	{
		bool result = added;
		added = false;
		return result;
	}

	private Containers Buffers()
	{
		if (buffersDirty)
		{
			BuildBuffers();
		}
		return this;
	}

	private void BuildBuffers()
	{
		ReleaseBuffers();
		// Buffers hold at least one item, as Direct3D makes no empty buffers.
		int count = Math.Max(1, root.Leaves.Count);
		Vector4[] bounds = new Vector4[count];
		Vector4[] placement = new Vector4[count];
		uint[] ids = new uint[count * 4];
		uint[] slots = new uint[count];
		for (int i = 0; i < root.Leaves.Count; i++)
		{
			Triangle triangle = root.Leaves[i].Triangle;
			bounds[i] = new Vector4(triangle.Position, 0f);
			placement[i] = new Vector4(triangle.Position, triangle.Level);
			ids[i * 4] = (uint)i;
			ids[i * 4 + 1] = triangle.Version ?? 0u;
			slots[i] = (uint)i;
		}
		CreateView(bounds, Format.R32G32B32A32_Float, count, out boundsBuffer, out boundsView);
		CreateView(placement, Format.R32G32B32A32_Float, count, out placementBuffer, out placementView);
		CreateView(ids, Format.R32G32B32A32_UInt, count, out idBuffer, out idView);
		CreateView(slots, Format.R32_UInt, count, out slotBuffer, out slotView);
		header.Stamp++;
		buffersDirty = false;
	}

	private static void CreateView<T>(T[] data, Format format, int count, out ID3D11Buffer buffer, out ID3D11ShaderResourceView view) where T : unmanaged
	{
		buffer = GraphicsDevice.Device11.CreateBuffer(data, BindFlags.ShaderResource);
		view = GraphicsDevice.Device11.CreateShaderResourceView(buffer, new ShaderResourceViewDescription(buffer, format, 0, count, BufferExtendedShaderResourceViewFlags.None));
	}

	private void ReleaseBuffers()
	{
		ResourceHelper.DisposeAndClear(ref boundsView);
		ResourceHelper.DisposeAndClear(ref boundsBuffer);
		ResourceHelper.DisposeAndClear(ref placementView);
		ResourceHelper.DisposeAndClear(ref placementBuffer);
		ResourceHelper.DisposeAndClear(ref idView);
		ResourceHelper.DisposeAndClear(ref idBuffer);
		ResourceHelper.DisposeAndClear(ref slotView);
		ResourceHelper.DisposeAndClear(ref slotBuffer);
	}

	public void Dispose()
	{
		ReleaseBuffers();
	}
}
