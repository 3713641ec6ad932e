/*
 * Keeps one shared set of three constant buffers and a shader library on GraphicsDevice.Device11.
 * They are created together and rebuilt as a whole once the device has been removed.
 */
using Vortice.Direct3D11;

using ID3D11Buffer = Vortice.Direct3D11.ID3D11Buffer;

public sealed class ShaderCollection
{
	private static ShaderCollection instance;
	
	/// <summary>
	/// Direct3D 11 requires constant buffer sizes in multiples of 16 bytes, so each struct fixes
	/// its Size at 48, 160 or 16.
	/// </summary>
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 16, Size = 48)]
	public struct FrameConstants
	{
		public Vector4 FirstValue;
		public Vector4 SecondValue;
		public Vector4 ThirdValue;
	}
	
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 16, Size = 160)]
	public struct MaterialConstants
	{
		public CameraBuffer FirstVector;
		public CameraBuffer SecondVector;
		public Vector4 Color;
		public float Opacity;
	}
	
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 16, Size = 16)]
	public struct ObjectConstants
	{
		public Vector4 Value;
	}
	
	public ID3D11Buffer FrameConstantBuffer;
	public ID3D11Buffer ObjectConstantBuffer;
	public ID3D11Buffer MaterialConstantBuffer;
	
	public enum VertexStage
	{
		VSTexturedScreenQuad,
		
		VSTileQuad,
		
		VSText,
		
		VSOITResolve
	}
	
	public enum PixelStage
	{
		PSTexturedScreenQuad,
		
		PSTileQuad,
		PSTileQuadOIT,
		
		PSText,
		PSTextOutline,
		
		PSOITResolve,
		PSOITSetAlphaOne
	}
	
	public enum ComputeStage
	{
		CSMsaa4Resolve
	}
	
	public ShaderLibrary<VertexStage, PixelStage, ComputeStage> Shaders;
	
	/// <summary>
	/// Creates the buffers before the shaders. GetInstance reads FrameConstantBuffer.Device, so
	/// that buffer must exist on every instance.
	/// </summary>
	private ShaderCollection()
	{
		FrameConstantBuffer = ShaderHelper.CreateConstantBuffer<FrameConstants>(GraphicsDevice.Device11);
		ObjectConstantBuffer = ShaderHelper.CreateConstantBuffer<ObjectConstants>(GraphicsDevice.Device11);
		MaterialConstantBuffer = ShaderHelper.CreateConstantBuffer<MaterialConstants>(GraphicsDevice.Device11);
		
		Shaders = CreateShaders();
		
		return;
	}
	
	public static ShaderCollection GetInstance()
	{
		// A removed reason other than Ok means the device is lost, so a new instance with fresh
		// buffers and shaders replaces the cached one. Otherwise the same instance is returned.
		if (instance == null || instance.FrameConstantBuffer.Device.DeviceRemovedReason != SharpGen.Runtime.Result.Ok)
		{
			instance = new ShaderCollection();
		}
		
		return instance;
	}
	
	public static ShaderLibrary<ShaderCollection.VertexStage, ShaderCollection.PixelStage, ShaderCollection.ComputeStage> CreateShaders()
	{
		// The three enums type the library's vertex, pixel and compute entries.
		return new ShaderLibrary<VertexStage, PixelStage, ComputeStage>(GraphicsDevice.Device11, StringResolver.GetString(1490371363), StringResolver.GetString(1490371290), StringResolver.GetString(1490419578), null, null);
	}
}
