using System;
using Vortice.Direct3D;
using Vortice.Direct3D11;
using Vortice.DXGI;

internal sealed partial class GraphicsDevice
{
	/// <summary>
	/// The first adapter the lookup accepts. Without a lookup, or when it accepts none, the adapter
	/// at AdapterIndex; an index with no adapter is reported to DebugOutput and the first adapter is
	/// used instead.
	/// </summary>
	private static IDXGIAdapter GetAdapter(int AdapterIndex, Action<string> DebugOutput, Func<IDXGIAdapter, bool> AdapterLookOut)
	{
		using (var factory = DXGI.CreateDXGIFactory1<IDXGIFactory>())
		{
			if (AdapterLookOut != null)
				for (int i = 0; i < factory.CountAdapters(); i++)
				{
					var adapter = factory.GetAdapter(i);
					if (AdapterLookOut(adapter))
						return adapter;
					adapter.Dispose();
				}

			try
			{
				return factory.GetAdapter(AdapterIndex);
			}
			catch (SharpGen.Runtime.SharpGenException e)
			{
				DebugOutput?.Invoke(e.Message);
				return factory.GetAdapter(0);
			}
		}
	}

	/// <summary>
	/// The highest feature level the adapter offers: that of a device created on it with the
	/// runtime's default list, released at once.
	/// </summary>
	private static FeatureLevel GetFeatureLevel(IDXGIAdapter a)
	{
		Vortice.Direct3D11.D3D11.D3D11CreateDevice(a, DriverType.Unknown, DeviceCreationFlags.None, null, out var d).CheckError();
		using (d)
			return d.FeatureLevel;
	}
}
