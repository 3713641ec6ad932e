using System;
using System.Collections.Generic;
using Vortice.Direct3D;
using Vortice.Direct3D11;
using Vortice.DXGI;

/// <summary>
/// The vertex streams of a model part (element lines, decals) for the input assembler: elements
/// read from its geometry streams, an optional index stream and texture, and an input layout per
/// vertex shader signature. BindTo binds them and draws.
/// </summary>
public abstract class VertexSource : ResourceHandle
{
	protected readonly List<VertexBufferBinding> VertexBuffers = new List<VertexBufferBinding>();

	protected readonly PrimitiveTopology Topology;

	public readonly BoundingBox3 Bounds;

	protected int VertexCount;

	protected ID3D11Buffer IndexBuffer;

	protected Format IndexFormat = Format.R32_UInt;

	protected int IndexCount;

	protected TextureLoader ConstantData;

	protected ID3D11ShaderResourceView TextureView;

	private readonly List<InputElementDescription> elements = new List<InputElementDescription>();

	private readonly Dictionary<int, ID3D11InputLayout> inputLayouts = new Dictionary<int, ID3D11InputLayout>();

	protected VertexSource(PrimitiveTopology topology, BoundingBox3 bounds)
	{
		Topology = topology;
		Bounds = bounds;
	}

	public abstract void BindTo(ShaderInputSignature signature, ID3D11DeviceContext context);

	/// <summary>Adds a stream read from the geometry as its own vertex buffer slot.</summary>
	protected void AddElementFromStream(BinaryAccessor accessor, string semantic, int semanticIndex, Format format, InputClassification classification, int stepRate)
	{
		byte[] data = accessor.ReadBytes();
		int stride = FormatHelper.GetBitsPerPixel(format) / 8;
		ID3D11Buffer buffer = GraphicsDevice.Device11.CreateBuffer(data, BindFlags.VertexBuffer);
		elements.Add(new InputElementDescription(semantic, semanticIndex, format, 0, VertexBuffers.Count, classification, stepRate));
		VertexBuffers.Add(new VertexBufferBinding(buffer, stride, 0));
		if (classification == InputClassification.PerVertexData)
		{
			VertexCount = data.Length / stride;
		}
	}

	/// <summary>Reads the index stream; 2-byte indices stay 16-bit.</summary>
	protected void SetIndexStream(BinaryAccessor accessor)
	{
		IndexFormat = accessor.GetComponentSize() == 2 ? Format.R16_UInt : Format.R32_UInt;
		IndexBuffer = GraphicsDevice.Device11.CreateBuffer(accessor.ReadBytes(), BindFlags.IndexBuffer);
		IndexCount = accessor.Count;
	}

	/// <summary>Drops the input layouts made so far, so the next bind makes them for the current elements.</summary>
	protected void ClearCaches()
	{
		foreach (ID3D11InputLayout layout in inputLayouts.Values)
		{
			layout.Dispose();
		}
		inputLayouts.Clear();
	}

	protected void ApplyInputLayout(ShaderInputSignature signature, ID3D11DeviceContext context)
	{
		if (!inputLayouts.TryGetValue(signature.GetHashCode(), out ID3D11InputLayout layout))
		{
			layout = D3D11BufferExtensions.CreateInputLayout(GraphicsDevice.Device11, elements.ToArray(), signature);
			inputLayouts[signature.GetHashCode()] = layout;
		}
		context.IASetInputLayout(layout);
	}

	public void Dispose()
	{
		ClearCaches();
		foreach (VertexBufferBinding binding in VertexBuffers)
		{
			binding.GetBuffer().Dispose();
		}
		VertexBuffers.Clear();
		ResourceHelper.DisposeAndClear(ref IndexBuffer);
		ResourceHelper.DisposeAndClear(ref TextureView);
		ResourceHelper.DisposeAndClear(ref ConstantData);
	}
}
