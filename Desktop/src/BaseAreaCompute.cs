/*
 * Runs two compute kernels from one shader library over a span of grid cells. ComputeBaseArea
 * binds a constant buffer, a zeroed per-cell uint scratch buffer, the cache and two atlas textures
 * as inputs, and the tile data as an output. It dispatches the first kernel in batches of 512×512
 * groups and the second kernel once across the cache, then disposes the temporary buffers and
 * views and clears the compute slots it used.
 */
using System.Runtime.InteropServices;
using System;
using Vortice.Mathematics;
using Vortice.Direct3D11;
using Vortice.DXGI;
using WinDX.DXUtils;

internal sealed class BaseAreaCompute
{
	/// <summary>
	/// Shared by all calls and replaced whenever BuildShader runs, from the static constructor,
	/// from EnsurePipeline or after a device change.
	/// </summary>
	private static ShaderLibrary<EmptyEnum, EmptyEnum, ComputeKernel> csProgram;

	private enum ComputeKernel
	{
		CS_CalculateBaseArea,
		CS_WriteRelativeArea
	};
	
	static BaseAreaCompute()
	{
		BuildShader();
	}

	public static void EnsurePipeline()
	{
		BuildShader();
	}
	
	private static void BuildShader()
	{
		csProgram = new ShaderLibrary<EmptyEnum, EmptyEnum, ComputeKernel>(GraphicsDevice.Device11, StringResolver.GetString(1490172102), StringResolver.GetString(1490172151), StringResolver.GetString(1490419578), null, new ShaderMacro2[]{CommonShaderMacros.tertiaryShader});
	}

	public static void ComputeBaseArea(Containers.Handle2<ChunkCodec.ChunkDescriptor> tileInfo, Containers.Handle2<ChunkCodec.GridRegion> cache, ID3D11ShaderResourceView buildingMapAtlasTex, ID3D11ShaderResourceView terrainMapAtlasTex, float buildingBias, float terrainBias, int low, int high)
	{
		// Rebuilds the library so the kernels set below belong to the current device.
		if (csProgram.HasDeviceChanged())
			BuildShader();
		
		// Create and update the constant buffer
		ComputeParams constants = new ComputeParams { Start = low, End = high, Count = cache.ipk(), Scale = buildingBias, Bias = terrainBias };
		var constBuf = D3D11BufferExtensions.CreateBuffer(GraphicsDevice.Device11, constants, BindFlags.ConstantBuffer);

		int cellCount = high - low;
		// One uint per cell in [low, high); for example low 100 and high 612 give 512 entries, or
		// 2048 bytes. The buffer is cleared to zero before the first kernel runs.
		var newIdInput = GraphicsDevice.Device11.CreateBuffer(cellCount*sizeof(uint), BindFlags.ShaderResource | BindFlags.UnorderedAccess);
		var newIdInputView = GraphicsDevice.Device11.CreateShaderResourceView(newIdInput, new ShaderResourceViewDescription(newIdInput, Format.R32_UInt, 0, cellCount, BufferExtendedShaderResourceViewFlags.None));
		var newIdInputUAV = GraphicsDevice.Device11.CreateUnorderedAccessView(newIdInput, new UnorderedAccessViewDescription(newIdInput, Format.R32_UInt, 0, cellCount, BufferUnorderedAccessViewFlags.None));
		GraphicsDevice.Context11.ClearUnorderedAccessView(newIdInputUAV, Int4.Zero);

		// Attach data
		var tilesUAV = tileInfo.ipm();
		GraphicsDevice.Context11.CSSetConstantBuffer(0, constBuf);
		GraphicsDevice.Context11.CSSetShaderResources(0, new []{cache.inb(), buildingMapAtlasTex, terrainMapAtlasTex});
		GraphicsDevice.Context11.CSSetUnorderedAccessViews(0, new []{tilesUAV, newIdInputUAV});

		GraphicsDevice.Context11.CSSetShader(csProgram.GetComputeShaderByKind(ComputeKernel.CS_CalculateBaseArea));
		int groupX = 512, groupY = 512;
		// Start and End are overwritten with zero-based batch bounds. For example, 600,000 cells
		// give CeilDivide(600000, 512) = 1172, then CeilDivide(1172, 512) = 3 batches of 262,144,
		// with the last one ending at 600,000.
		for (int i = 0, batchCount = CeilDivide(CeilDivide(cellCount, groupX), groupY); i < batchCount; ++i)
		{
			constants.Start = i*groupX*groupY;
			constants.End = Math.Min(cellCount, (i + 1)*groupX*groupY);
			GraphicsDevice.Context11.UpdateSubresource(ref constants, constBuf);
			GraphicsDevice.Context11.Dispatch(groupX, groupY, 1);
			GraphicsDevice.Context11.Flush();
		}
		GraphicsDevice.Context11.CSSetShader(csProgram.GetComputeShaderByKind(ComputeKernel.CS_WriteRelativeArea));
		// For example, 1000 cache entries need CeilDivide(1000, 512) = 2 groups.
		GraphicsDevice.Context11.Dispatch(CeilDivide(cache.ipk(), 512), 1, 1);
		
		// Dispose of intermediates
		newIdInput.Dispose();
		newIdInputView.Dispose();
		newIdInputUAV.Dispose();
		tilesUAV.Dispose();
		GraphicsDevice.Context11.CSUnsetConstantBuffer(0);
		GraphicsDevice.Context11.CSUnsetShaderResources(0, 3);
		GraphicsDevice.Context11.CSUnsetUnorderedAccessViews(0, 2);
		constBuf.Dispose();
	}

	/// <summary>
	/// Integer ceiling for a positive divisor: (1000 + 511) / 512 = 2.
	/// </summary>
	internal static int CeilDivide(int value, int divisor)
	{
		return (value + divisor - 1)/divisor;
	}

	// Constant buffer for the compute shaders
	[StructLayout(LayoutKind.Sequential, Size = 32, Pack = 16)]
	private struct ComputeParams
	{
		/// <summary>
		/// Five 4-byte fields fill 20 bytes, and Size = 32 pads the struct to a multiple of 16
		/// bytes, as constant buffers require.
		/// </summary>
		public Int32 Start;
		public Int32 End;
		public Int32 Count;
		public float Scale;
		public float Bias;
	}
}
