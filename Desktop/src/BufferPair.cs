/*
 * Pairs a GpuBufferSet with a UintGpuBuffer so that they are disposed together and bound together.
 * It also supplies the matching two-element input layout: four floats from input slot 0 and one
 * uint from input slot 1.
 */
using Vortice.Direct3D11;
using Vortice.DXGI;
using System;
using Vortice.Direct3D;

public sealed class BufferPair : IDisposable
{
	public readonly GpuBufferSet Primary;

	public readonly UintGpuBuffer Secondary;

	public BufferPair(GpuBufferSet primary, UintGpuBuffer secondary)
	{
		Primary = primary;
		Secondary = secondary;
	}

	public void Dispose()
	{
		Primary.Dispose();
		Secondary.Dispose();
	}

	public static InputElementDescription[] GetDefaultInputElements()
	{
		return new InputElementDescription[2]
		{
			new InputElementDescription(StringResolver.GetString(1490390038), 0, Format.R32G32B32A32_Float, 0),
			new InputElementDescription(StringResolver.GetString(1490377552), 0, Format.R32_UInt, 1)
		};
	}

	/// <summary>
	/// Secondary goes to slot 1, which is the slot the second element from GetDefaultInputElements
	/// reads.
	/// </summary>
	public void ApplyState(bool enable)
	{
		Primary.BindIndexBuffer(0, enable);
		Secondary.BindToSlot(1);
	}
}
