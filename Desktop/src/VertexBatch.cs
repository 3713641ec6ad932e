/*
 * Builds immutable Direct3D 11 vertex and index buffers from arrays, records their input elements,
 * and draws them. Each AddVertexData overload appends an InputElementDescription whose slot is the
 * current VertexBuffers count, and CreateVertexBuffer then adds the binding at that position, so
 * elements and bindings stay in step. When enableShaderResources is set, each buffer also gets a
 * shader resource view, so compute shaders can read the geometry through BindResources. Draw
 * creates input layouts on demand and caches them by signature hash, and every buffer change drops
 * that cache through ReleaseInputLayouts.
 */
using Vortice.Direct3D11;
using Vortice.DXGI;
using System;
using System.Collections.Generic;
using System.Linq;
using Vortice.D3DCompiler;
using Vortice.Direct3D;

public partial class VertexBatch : BatchBase
{
	/// <summary>
	/// Only CreateIndexBuffer sets this, as index count divided by three. Draw without ranges
	/// issues TriangleCount * 3 indices.
	/// </summary>
	protected int TriangleCount;

	/// <summary>
	/// Holds the largest vertex count among buffers of certain semantics and is used as the vertex
	/// count for line and point draws.
	/// </summary>
	protected int VertexCount;

	/// <summary>
	/// Bindings are kept in input slot order; each input element names the index its buffer gets
	/// here.
	/// </summary>
	protected List<VertexBufferBinding> VertexBuffers = new List<VertexBufferBinding>();

	protected List<InputElementDescription> InputElements = new List<InputElementDescription>();

	private ID3D11Buffer indexBuffer;

	/// <summary>
	/// Views bound to geometry shader slots from 0 in Draw, also searched by semantic in HasElement
	/// and HasAllElements.
	/// </summary>
	private List<ResourceSlot> resourceSlots = new List<ResourceSlot>();

	/// <summary>
	/// Stays R32_UInt until an index buffer is created with 16-bit indices.
	/// </summary>
	private Format indexFormat = Format.R32_UInt;

	protected bool enableShaderResources;

	/// <summary>
	/// Layouts are keyed by the signature's hash code and match the current InputElements, so they
	/// must be released whenever elements or buffers change.
	/// </summary>
	protected Dictionary<int, ID3D11InputLayout> InputLayouts = new Dictionary<int, ID3D11InputLayout>();

	/// <summary>
	/// Caches HasAllElements results by the exact query string; it is cleared together with the
	/// layouts.
	/// </summary>
	private Dictionary<string, bool> elementSetCache = new Dictionary<string, bool>();

	/// <summary>
	/// Views in buffer creation order; views past InputElements.Count belong to buffers added
	/// without an input binding.
	/// </summary>
	private List<ID3D11ShaderResourceView> vertexResourceViews;

	private ID3D11ShaderResourceView indexResourceView;

	/// <summary>
	/// Index view first, then the vertex views; BindResources builds it and it is nulled whenever
	/// those views change.
	/// </summary>
	private ID3D11ShaderResourceView[] combinedResourceViews;

	/// <summary>
	/// Four null views that clear the four compute shader slots from startSlot after BindResources.
	/// </summary>
	private static ID3D11ShaderResourceView[] emptyResourceViews = new ID3D11ShaderResourceView[4];

	public VertexBatch(bool enableShaderResources = false)
	{
		this.enableShaderResources = enableShaderResources;
	}

	public int GetTriangleCount()
	{
		return TriangleCount;
	}

	public int GetVertexCount()
	{
		return VertexCount;
	}

	public bool HasPrimarySemantic()
	{
		return HasElement(StringResolver.GetString(1490373194));
	}

	public Format GetIndexFormat()
	{
		return indexFormat;
	}

	private void SetIndexFormat(Format format)
	{
		indexFormat = format;
	}

	public bool HasIndexBuffer()
	{
		return indexBuffer != null;
	}

	/// <summary>
	/// Input elements are searched first, then resource slots, so a semantic present only as a
	/// geometry shader view still counts.
	/// </summary>
	public bool HasElement(string semantic)
	{
		if (HasInputSemantic(semantic))
		{
			return true;
		}
		foreach (ResourceSlot item in resourceSlots)
		{
			if (item.SemanticName == semantic)
			{
				return true;
			}
		}
		return false;
	}

	public bool HasInputSemantic(string semantic)
	{
		foreach (InputElementDescription item in InputElements)
		{
			if (item.SemanticName == semantic)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Splits on commas and requires each name to match exactly; for "A,B" with only A present the
	/// result is false, and a space after a comma becomes part of the next name.
	/// </summary>
	public bool HasAllElements(string semantics)
	{
		if (!elementSetCache.TryGetValue(semantics, out var value))
		{
			value = true;
			string[] names = semantics.Split(new char[1] { ',' });
			foreach (string text in names)
			{
				bool found = false;
				foreach (InputElementDescription item in InputElements)
				{
					found |= item.SemanticName == text;
				}
				foreach (ResourceSlot item2 in resourceSlots)
				{
					found |= item2.SemanticName == text;
				}
				value &= found;
			}
			elementSetCache.Add(semantics, value);
		}
		return value;
	}

	/// <summary>
	/// Disposes every GPU object the batch holds and empties its lists, so fresh data can be added
	/// afterwards.
	/// </summary>
	public void ReleaseBuffers()
	{
		foreach (VertexBufferBinding item in VertexBuffers)
		{
			ID3D11Buffer buffer = item.GetBuffer();
			if (buffer != null)
			{
				buffer.Dispose();
			}
		}
		VertexBuffers.Clear();
		foreach (ResourceSlot item2 in resourceSlots)
		{
			// The resource is read before the view is disposed, because the view is the only
			// handle to it kept here.
			ID3D11Resource resource = item2.View.Resource;
			item2.View.Dispose();
			resource.Dispose();
		}
		resourceSlots.Clear();
		ResourceHelper.DisposeAndClear(ref indexBuffer);
		InputElements.Clear();
		// The view list is cleared as well, so later AddVertexData calls compare against an empty
		// list.
		if (vertexResourceViews != null)
		{
			foreach (ID3D11ShaderResourceView item3 in vertexResourceViews)
			{
				item3.Dispose();
			}
			vertexResourceViews.Clear();
		}
		// Nulling this makes BindResources rebuild the combined array from the views added later.
		combinedResourceViews = null;
		VertexCount = 0;
		ResourceHelper.DisposeAndClear(ref indexResourceView);
		ReleaseInputLayouts();
	}

	public void ReleaseInputLayouts()
	{
		foreach (ID3D11InputLayout value in InputLayouts.Values)
		{
			value.Dispose();
		}
		InputLayouts.Clear();
		elementSetCache.Clear();
	}

	/// <summary>
	/// byteSize may be less than data.Length. With addBinding false, no input element or vertex
	/// binding is made; only a view is added when enableShaderResources is set, and Draw binds such
	/// views to vertex shader slots.
	/// </summary>
	public void AddVertexData(byte[] data, int byteSize, int stride, string semantic, Format format, bool addBinding)
	{
		if (addBinding)
		{
			if (vertexResourceViews == null)
			{
				vertexResourceViews = new List<ID3D11ShaderResourceView>();
			}
			// The check passes only while each input element so far has its own view, which holds
			// when enableShaderResources is set and no unbound buffer came first; this keeps a
			// bound buffer's view at its element's index.
			if (InputElements.Count != vertexResourceViews.Count)
			{
				throw new Exception(StringResolver.GetString(1490173411));
			}
			// The slot is VertexBuffers.Count taken before CreateVertexBuffer appends the binding,
			// so it equals that binding's index.
			InputElements.Add(new InputElementDescription(semantic, 0, format, VertexBuffers.Count));
		}
		CreateVertexBuffer(data, stride, format, byteSize, addBinding);
		if (semantic == StringResolver.GetString(1490373194) || semantic == StringResolver.GetString(1490390038) || semantic == StringResolver.GetString(1490373218) || semantic == StringResolver.GetString(1490389467))
		{
			// Example: byteSize 96 with stride 12 gives 8 vertices; an earlier larger count is
			// kept.
			VertexCount = Math.Max(VertexCount, byteSize / stride);
		}
	}

	public void AddVertexData(byte[] data, int stride, string semantic, Format format)
	{
		AddVertexData(data, data.Length, stride, semantic, format, true);
	}

	public void AddVertexData(short[] data, string semantic, Format format)
	{
		// Stride comes from the 16-bit format: 2, 4 or 8 bytes for one, two or four components,
		// and 1 for any other format. Example: 30 shorts as R16G16 are 60 bytes and 15 vertices.
		int stride = 1;
		switch (format)
		{
		case Format.R16_Typeless:
		case Format.R16_UNorm:
		case Format.R16_UInt:
		case Format.R16_SNorm:
		case Format.R16_SInt:
			stride = 2;
			break;
		case Format.R16G16_Typeless:
		case Format.R16G16_UNorm:
		case Format.R16G16_UInt:
		case Format.R16G16_SNorm:
		case Format.R16G16_SInt:
			stride = 4;
			break;
		case Format.R16G16B16A16_Typeless:
		case Format.R16G16B16A16_UNorm:
		case Format.R16G16B16A16_UInt:
		case Format.R16G16B16A16_SNorm:
		case Format.R16G16B16A16_SInt:
			stride = 8;
			break;
		}
		InputElements.Add(new InputElementDescription(semantic, 0, format, VertexBuffers.Count));
		CreateVertexBuffer(data, stride, format, data.Length * 2, addBinding: true);
		if (semantic == StringResolver.GetString(1490373194) || semantic == StringResolver.GetString(1490390038) || semantic == StringResolver.GetString(1490373218))
		{
			VertexCount = Math.Max(VertexCount, data.Length * 2 / stride);
		}
	}

	public void AddVertexData(int[] data, string semantic, Format format)
	{
		InputElements.Add(new InputElementDescription(semantic, 0, format, VertexBuffers.Count));
		// byteSize 0 makes CreateVertexBuffer use data.Length * stride; these overloads leave
		// VertexCount unchanged.
		CreateVertexBuffer(data, 4, format, 0, addBinding: true);
	}

	public void AddVertexData(uint[] data, string semantic, Format format)
	{
		InputElements.Add(new InputElementDescription(semantic, 0, format, VertexBuffers.Count));
		CreateVertexBuffer(data, 4, format, 0, addBinding: true);
	}

	public void AddVertexData(float[] data, string semantic)
	{
		InputElements.Add(new InputElementDescription(semantic, 0, Format.R32_Float, VertexBuffers.Count));
		CreateVertexBuffer(data, 4, Format.R32_Float, 0, addBinding: true);
	}

	public void AddVertexData(Float2[] data, string semantic)
	{
		InputElements.Add(new InputElementDescription(semantic, 0, Format.R32G32_Float, VertexBuffers.Count));
		CreateVertexBuffer(data, 8, Format.R32G32_Float, 0, addBinding: true);
	}

	public void AddVertexData(Vector34[] data, string semantic)
	{
		InputElements.Add(new InputElementDescription(semantic, 0, Format.R32G32B32_Float, VertexBuffers.Count));
		CreateVertexBuffer(data, 12, Format.R32G32B32_Float, 0, addBinding: true);
		// Of the float-typed overloads, only this one updates VertexCount, and only for one
		// semantic.
		if (semantic == StringResolver.GetString(1490390038))
		{
			VertexCount = Math.Max(VertexCount, data.Length);
		}
	}

	public void AddVertexData(Vector4[] data, string semantic)
	{
		InputElements.Add(new InputElementDescription(semantic, 0, Format.R32G32B32A32_Float, VertexBuffers.Count));
		CreateVertexBuffer(data, 16, Format.R32G32B32A32_Float, 0, addBinding: true);
	}

	/// <summary>
	/// indexSize 2 selects R16_UInt; any other value selects R32_UInt.
	/// </summary>
	public void SetIndices(byte[] data, int byteSize, int indexSize)
	{
		CreateIndexBuffer(data, byteSize, indexSize);
	}

	public void SetIndices(byte[] data, int indexSize)
	{
		CreateIndexBuffer(data, data.Length, indexSize);
	}

	public void SetIndices(ushort[] data)
	{
		CreateIndexBuffer(data, data.Length * 2, 2);
	}

	public void SetIndices(uint[] data)
	{
		CreateIndexBuffer(data, data.Length * 4, 4);
	}

	public void SetIndices(short[] data)
	{
		CreateIndexBuffer(data, data.Length * 2, 2);
	}

	public void SetIndices(int[] data)
	{
		CreateIndexBuffer(data, data.Length * 4, 4);
	}

	public ID3D11ShaderResourceView GetResourceView(int index)
	{
		return vertexResourceViews[index];
	}

	/// <summary>
	/// With no index view and one vertex view, that view alone goes to startSlot + 1, the same slot
	/// it takes in the combined layout, where the index view sits at startSlot.
	/// </summary>
	public void BindResources(int startSlot, ID3D11DeviceContext context, Action action, bool unbind)
	{
		if (indexResourceView == null && vertexResourceViews.Count == 1)
		{
			context.CSSetShaderResource(startSlot + 1, vertexResourceViews[0]);
			action();
			if (unbind)
			{
				context.CSSetShaderResource(startSlot + 1, null);
			}
			return;
		}
		// The array is rebuilt when the view count has changed; if enableShaderResources is off,
		// this throws instead.
		if (combinedResourceViews == null || combinedResourceViews.Length != 1 + vertexResourceViews.Count)
		{
			if (!enableShaderResources)
			{
				throw new Exception(StringResolver.GetString(1490173365));
			}
			combinedResourceViews = new ID3D11ShaderResourceView[1 + vertexResourceViews.Count];
			combinedResourceViews[0] = indexResourceView;
			vertexResourceViews.CopyTo(combinedResourceViews, 1);
		}
		context.CSSetShaderResources(startSlot, combinedResourceViews);
		action();
		if (unbind)
		{
			context.CSSetShaderResources(startSlot, emptyResourceViews);
		}
	}

	public virtual void Draw(ShaderInputSignature signature, ID3D11DeviceContext context)
	{
		Draw(signature, context, null, PrimitiveTopology.TriangleList);
	}

	public void Draw(ShaderInputSignature signature, ID3D11DeviceContext context, int[] ranges, PrimitiveTopology topology)
	{
		// A layout is created once per signature hash and reused until ReleaseInputLayouts clears
		// the cache.
		if (!InputLayouts.TryGetValue(signature.GetHashCode(), out var value))
		{
			value = D3D11BufferExtensions.CreateInputLayout(context.Device, InputElements.ToArray(), signature);
			InputLayouts[signature.GetHashCode()] = value;
		}
		if (VertexBuffers.Count == 1)
		{
			DeviceContextExtensions.SetVertexBuffer(context, 0, VertexBuffers[0]);
		}
		else if (VertexBuffers.Count == 2)
		{
			DeviceContextExtensions.SetVertexBuffer(context, 0, VertexBuffers[0]);
			DeviceContextExtensions.SetVertexBuffer(context, 1, VertexBuffers[1]);
		}
		else
		{
			DeviceContextExtensions.SetVertexBuffers(context, 0, VertexBuffers);
		}
		context.IASetInputLayout(value);
		if (indexBuffer != null)
		{
			context.IASetIndexBuffer(indexBuffer, indexFormat, 0);
		}
		// Views without input bindings go to vertex shader slots from 1; with 2 elements and 4
		// views, views 2 and 3 land in slots 1 and 2.
		if (vertexResourceViews != null && InputElements.Count < vertexResourceViews.Count)
		{
			for (int i = InputElements.Count; i < vertexResourceViews.Count; i++)
			{
				GraphicsDevice.Context11.VSSetShaderResource(1 + i - InputElements.Count, vertexResourceViews[i]);
			}
		}
		if (0 < resourceSlots.Count)
		{
			// Resource slot views are bound in list order, starting at geometry shader slot 0.
			context.GSSetShaderResources(0, resourceSlots.Select((ResourceSlot slot) => slot.View).ToArray());
		}
		context.IASetPrimitiveTopology(topology);
		// Without ranges, a TriangleList is drawn indexed and needs an index buffer; line and
		// point lists draw VertexCount vertices without indices, and other topologies draw
		// nothing.
		if (ranges == null)
		{
			if (topology == PrimitiveTopology.TriangleList)
			{
				context.DrawIndexed(TriangleCount * 3, 0, 0);
			}
			else if (topology == PrimitiveTopology.LineList)
			{
				context.Draw(VertexCount, 0);
			}
			else if (topology == PrimitiveTopology.PointList)
			{
				context.Draw(VertexCount, 0);
			}
		}
		else
		{
			// ranges holds start and end index pairs: {0, 30, 30, 48} draws 30 indices from 0,
			// then 18 from 30. An odd trailing value is ignored.
			for (int j = 0; j < ranges.Length - 1; j += 2)
			{
				context.DrawIndexed(ranges[j + 1] - ranges[j], ranges[j], 0);
			}
		}
		// The same vertex shader slots are cleared after drawing so these views are not left
		// bound.
		if (vertexResourceViews != null && InputElements.Count < vertexResourceViews.Count)
		{
			for (int k = InputElements.Count; k < vertexResourceViews.Count; k++)
			{
				GraphicsDevice.Context11.VSSetShaderResource(1 + k - InputElements.Count, null);
			}
		}
		for (int l = 0; l < resourceSlots.Count; l++)
		{
			context.GSSetShaderResource(l, null);
		}
	}

	/// <summary>
	/// The buffer size is rounded up to a multiple of 4, as raw views need: 3 ushort indices (6
	/// bytes) become 8 bytes, while 12 bytes stay 12.
	/// </summary>
	private void CreateIndexBuffer<T>(T[] data, int byteSize, int indexSize) where T : unmanaged
	{
		BindFlags bindFlags = BindFlags.IndexBuffer;
		ResourceOptionFlags resourceOptionFlags = ResourceOptionFlags.None;
		if (enableShaderResources)
		{
			bindFlags |= BindFlags.ShaderResource;
			resourceOptionFlags |= ResourceOptionFlags.BufferAllowRawViews;
		}
		BufferDescription desc = new BufferDescription(4 * ((byteSize + 3) / 4), bindFlags, ResourceUsage.Immutable, (CpuAccessFlags)0, resourceOptionFlags, 0);
		indexBuffer?.Dispose();
		indexBuffer = GraphicsDevice.Device11.CreateBuffer<T>(data.AsSpan(), desc);
		// Example: 36 bytes of 4-byte indices are 9 indices and 3 triangles; indices beyond a
		// whole triangle are not counted.
		TriangleCount = byteSize / indexSize / 3;
		SetIndexFormat(indexSize == 2 ? Format.R16_UInt : Format.R32_UInt);
		if (enableShaderResources)
		{
			ShaderResourceViewDescription viewDesc = new ShaderResourceViewDescription
			{
				ViewDimension = ShaderResourceViewDimension.BufferExtended,
				Format = Format.R32_Typeless,
				BufferEx = new BufferExtendedShaderResourceView
				{
					NumElements = ((indexSize == 2) ? ((TriangleCount * 3 + 1) / 2) : (TriangleCount * 3)),
					FirstElement = 0,
					Flags = BufferExtendedShaderResourceViewFlags.Raw
				}
			};
			indexResourceView = GraphicsDevice.Device11.CreateShaderResourceView(indexBuffer, viewDesc);
			combinedResourceViews = null;
		}
		// Clears the cached layouts and HasAllElements answers.
		ReleaseInputLayouts();
	}

	protected void CreateVertexBuffer<T>(T[] data, int stride, Format format, int byteSize, bool addBinding) where T : unmanaged
	{
		// byteSize 0 means the whole array: data.Length * stride.
		if (byteSize == 0)
		{
			byteSize = data.Length * stride;
		}
		BindFlags bindFlags = BindFlags.VertexBuffer;
		if (enableShaderResources)
		{
			bindFlags |= BindFlags.ShaderResource;
		}
		BufferDescription desc = new BufferDescription(byteSize, bindFlags, ResourceUsage.Immutable, (CpuAccessFlags)0, (ResourceOptionFlags)0, 0);
		ID3D11Buffer buffer = GraphicsDevice.Device11.CreateBuffer<T>(data.AsSpan(), desc);
		if (addBinding)
		{
			VertexBuffers.Add(new VertexBufferBinding(buffer, stride, 0));
		}
		if (enableShaderResources)
		{
			int elementCount = byteSize / stride;
			// Three-float elements are viewed as single floats: 8 vertices of 12 bytes give 24
			// R32_Float elements.
			if (format == Format.R32G32B32_Float)
			{
				format = Format.R32_Float;
				elementCount *= 3;
			}
			ShaderResourceViewDescription viewDesc = new ShaderResourceViewDescription
			{
				ViewDimension = ShaderResourceViewDimension.Buffer,
				Format = format,
				Buffer = new BufferShaderResourceView
				{
					NumElements = elementCount,
					FirstElement = 0
				}
			};
			if (vertexResourceViews == null)
			{
				vertexResourceViews = new List<ID3D11ShaderResourceView>();
			}
			vertexResourceViews.Add(GraphicsDevice.Device11.CreateShaderResourceView(buffer, viewDesc));
		}
		ReleaseInputLayouts();
	}

	/// <summary>
	/// Only the two index formats are accepted; any other format throws.
	/// </summary>
	private int GetIndexSize(Format format)
	{
		switch (format)
		{
		case Format.R32_UInt:
			return 4;
		case Format.R16_UInt:
			return 2;
		default:
			throw new Exception(StringResolver.GetString(1490173266));
		}
	}

	/// <summary>
	/// Rebuilds each index from the bytes returned by saa, least significant byte first: 16-bit
	/// bytes 0x34, 0x12 give 0x1234. Trailing bytes that do not fill a whole index are dropped.
	/// </summary>
	public int[] ReadIndices()
	{
		byte[] bytes = saa();
		int indexSize = GetIndexSize(GetIndexFormat());
		int[] indices = new int[bytes.Length / indexSize];
		for (int i = 0; i < indices.Length; i++)
		{
			for (int b = indexSize - 1; b >= 0; b--)
			{
				indices[i] <<= 8;
				indices[i] |= bytes[indexSize * i + b];
			}
		}
		return indices;
	}

	/// <summary>
	/// Pairs a view with the semantic name HasElement and HasAllElements look for.
	/// </summary>
	private struct ResourceSlot
	{
		public ID3D11ShaderResourceView View;

		public string SemanticName;
	}
}
