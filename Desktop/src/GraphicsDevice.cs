using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Vortice.Direct3D;
using Vortice.Direct3D11;
using Vortice.Direct3D11.Debug;
using Vortice.Direct3D12;
using Vortice.DXGI;

/// <summary>
/// Class for working with DirectX environment and video memory. Should persist as singleton within an application.
/// </summary>
internal sealed partial class GraphicsDevice : IDisposable
{
	/// <summary>
	/// DXGI device.
	/// </summary>
	public IDXGIDevice3 dxgiDevice;
	/// <summary>
	/// True if the adapter is treated as integrated graphics.
	/// </summary>
	public static bool IsIntegrated;
	/// <summary>
	/// True if resources may be created concurrently.
	/// </summary>
	public static bool HasConcurrentCreates;
	/// <summary>
	/// Dedicated video memory, megabytes.
	/// </summary>
	private static int TotalDedicatedMemory;
	/// <summary>
	/// Additional memory, megabytes.
	/// </summary>
	public static int ExtraMemory;
	/// <summary>
	/// Adapter name.
	/// </summary>
	public static string AdapterName;
	/// <summary>
	/// Current video memory usage, megabytes.
	/// </summary>
	private static int CurrentUsage;
	/// <summary>
	/// Video memory budget, megabytes.
	/// </summary>
	private static int ExpectedAvailableBudget;

	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="AdapterIndex">Index of desired device.</param>
	/// <param name="DebugOutput">System log.</param>
	/// <param name="DeviceCreationFlags">Device creation flags.</param>
	/// <param name="FeatureLevels">Feature levels.</param>
	/// <param name="AdapterLookOut">Adapter lookup.</param>
	/// <param name="TileArchDevicesLookup">Selects adapters whose device is created on top of D3D12.</param>
	public GraphicsDevice(int AdapterIndex, Action<string> DebugOutput = null, DeviceCreationFlags DeviceCreationFlags = 0, FeatureLevel[] FeatureLevels = null, Func<IDXGIAdapter, bool> AdapterLookOut = null, Func<IDXGIAdapter, bool> TileArchDevicesLookup = null)
	{
		Initialize(AdapterIndex, DebugOutput, DeviceCreationFlags, FeatureLevels, AdapterLookOut, TileArchDevicesLookup);
	}
	/// <summary>
	/// Constructor for the first adapter.
	/// </summary>
	/// <param name="DebugOutput">System log.</param>
	public GraphicsDevice(Action<string> DebugOutput = null)
	{
		Initialize(0, DebugOutput, 0, null, null, null);
	}

	/// <summary>
	/// DirectX device.
	/// </summary>
	public static ID3D11Device2 Device11 = null;
	/// <summary>
	/// D3D12 device.
	/// </summary>
	public static ID3D12Device8 Device12 = null;
	/// <summary>
	/// Device context.
	/// </summary>
	public static ID3D11DeviceContext2 Context11 = null;
	/// <summary>
	/// Vendor ID.
	/// </summary>
	public static int VendorId = 0;

	/// <summary>
	/// Accepted vendor IDs.
	/// </summary>
	private static List<int> SavelyIDAdapterIDs = new List<int>()
	{
		4130,
		4098,
		5140,
		4318,
		4818,
		32902,
		20803,
		6091
	};
	/// <summary>
	/// Adapter names accepted regardless of the vendor ID.
	/// </summary>
	private static List<string> PotentialBadAdapters = new List<string>()
	{
		StringResolver.GetString(1490170737),
		StringResolver.GetString(1490170631),
		StringResolver.GetString(1490170653),
		StringResolver.GetString(1490170669),
		StringResolver.GetString(1490170656),
		StringResolver.GetString(1490170676),
		StringResolver.GetString(1490170567)
	};

	/// <summary>
	/// Device feature level.
	/// </summary>
	public static FeatureLevel MaxFeatureLevel = FeatureLevel.Level_9_1;

	/// <summary>
	/// True if the device is created on top of D3D12.
	/// </summary>
	private static bool TileBasedArchitectureDetected = false;

	/// <summary>
	/// Last moment when usage has been estimated.
	/// </summary>
	private static DateTime LastUsageEstimation = DateTime.MinValue;

	/// <summary>
	/// Check device safety.
	/// </summary>
	/// <param name="VendorID">ID of a device vendor.</param>
	/// <param name="Adapter">Adapter name.</param>
	/// <exception cref="DeviceException"></exception>
	private static void CheckSafety(int VendorID, string Adapter)
	{
		// Any adapter that is not accepted stops initialization before a device is created.
		if (!CheckSavelyID(VendorID, Adapter))
			throw new DeviceException(VendorID, Adapter);
	}
	/// <summary>
	/// True if the vendor or the adapter name is accepted.
	/// </summary>
	/// <param name="VendorID">ID</param>
	/// <param name="Adapter">Adapter name.</param>
	/// <returns>Answer</returns>
	private static bool CheckSavelyID(int VendorID, string Adapter)
	{
		bool Safe = false;

		foreach (var ID in SavelyIDAdapterIDs)
			if (VendorID == ID)
			{
				Safe = true;
				break;
			}

		// The adapter name is checked only when the vendor ID did not match. A null name never
		// passes this step.
		if (!Safe && Adapter != null)
			foreach (var Bad in PotentialBadAdapters)
				if (Adapter.IndexOf(Bad, StringComparison.OrdinalIgnoreCase) >= 0)
				{
					Safe = true;
					break;
				}

		return Safe;
	}
	/// <summary>
	/// Total memory.
	/// </summary>
	/// <returns>Value.</returns>
	public static int GetTotalMemory() => TotalDedicatedMemory + ExtraMemory;
	/// <summary>
	/// True if the device is created on top of D3D12.
	/// </summary>
	/// <returns>Value.</returns>
	public static bool IsSoftware()
		=> TileBasedArchitectureDetected;

	/// <summary>
	/// Continuously drains the debug message queue of the device.
	/// </summary>
	private static void DisposeRenderer(ID3D11Device2 Renderer)
	{
		// This runs an endless loop and returns only when the debug interfaces cannot be obtained.
		// It is meant for a dedicated thread.
		try
		{
			var d3d11Debug = Renderer.QueryInterface<ID3D11Debug>();
			var d3d11InfoQueue = d3d11Debug.QueryInterface<ID3D11InfoQueue>();

			ulong Start = 0;

			while (true)
			{
				try
				{
					// Start carries over between passes, so each stored message is fetched only
					// once until the queue is cleared.
					while (Start < d3d11InfoQueue.NumStoredMessages)
						d3d11InfoQueue.GetMessage(Start++);

					// The queue is cleared shortly before reaching its limit so that reading
					// restarts from index 0.
					if (Start > d3d11InfoQueue.MessageCountLimit - 10)
					{
						d3d11InfoQueue.ClearStoredMessages();
						Start = 0;
					}
				}
				catch (Exception) { Thread.Sleep(100); }

				Thread.Sleep(10);
			}
		}
		catch (Exception) { }
	}

	/// <summary>
	/// Create D3D 11 device.
	/// </summary>
	/// <param name="a">Adapter.</param>
	/// <param name="d">Flags.</param>
	/// <param name="f">Feature levels.</param>
	/// <returns>Device.</returns>
	private static ID3D11Device2 CreateD3D11Device(IDXGIAdapter a, DeviceCreationFlags d, FeatureLevel[] f)
	{
		// An explicit adapter needs DriverType.Unknown. With no adapter, the hardware driver is
		// used.
		Vortice.Direct3D11.D3D11.D3D11CreateDevice(a, a == null ? DriverType.Hardware : DriverType.Unknown, d, f, out var r).CheckError();
		// The base device is released after the query; only the ID3D11Device2 reference is kept.
		using (r)
			return r.QueryInterface<ID3D11Device2>();
	}
	/// <summary>
	/// Create D3D 12 device.
	/// </summary>
	/// <param name="a">Adapter.</param>
	/// <param name="d">Flags.</param>
	/// <param name="f">Feature levels.</param>
	/// <returns>Device.</returns>
	private static DeviceBundle CreateD3D12Dev(IDXGIAdapter a, DeviceCreationFlags d, FeatureLevel[] f)
	{
		ID3D12Device8 r12 = default;

		// The D3D12 device is created at the highest requested level, and the same list is then
		// passed to the 11-on-12 layer.
		using (var dev12 = Vortice.Direct3D12.D3D12.D3D12CreateDevice<ID3D12Device>(a, f.Max()))
		{
			r12 = dev12.QueryInterface<ID3D12Device8>();

			// Create the D3D11 device on top of the D3D12 device.
			Vortice.Direct3D11on12.Apis.D3D11On12CreateDevice(
					r12,
					d,
					f,
					new ID3D12CommandQueue[0],
					0, out var r3d11Dev, out var r3d11DevCtx, out var _).CheckError();

			using (var r = r3d11Dev)
				return new DeviceBundle() { Device11Handle = r.QueryInterface<ID3D11Device2>(), Device12Handle = r12 };
		}
	}
	/// <summary>
	/// Selecting method to create device.
	/// </summary>
	/// <param name="a">Adapter.</param>
	/// <param name="d">Device creation flags.</param>
	/// <param name="f">Feature levels.</param>
	/// <param name="TileArchMode">True for creating the device on top of D3D12.</param>
	/// <returns>Device.</returns>
	private static DeviceBundle CreateDev(IDXGIAdapter a, DeviceCreationFlags d, FeatureLevel[] f, bool TileArchMode)
	{
		DeviceBundle Dev = null;

		// An empty or missing list falls back to level 11_0 only.
		if (f == null || f.Length == 0)
			f = new[] { FeatureLevel.Level_11_0 };

		if (TileArchMode)
			Dev = CreateD3D12Dev(a, d, f);
		else
			Dev = new DeviceBundle() { Device11Handle = CreateD3D11Device(a, d, f) };

		return Dev;
	}
	/// <summary>
	/// Creates the device and reads the adapter properties.
	/// </summary>
	/// <param name="AdapterIndex">Index of desired device.</param>
	/// <param name="DebugOutput">System log.</param>
	/// <param name="DeviceCreationFlags">Device creation flags.</param>
	/// <param name="FeatureLevels">Feature levels.</param>
	/// <param name="AdapterLookOut">Adapter lookup.</param>
	/// <param name="TileArchDevicesLookup">Selects adapters whose device is created on top of D3D12.</param>
	private void Initialize(int AdapterIndex, Action<string> DebugOutput, DeviceCreationFlags DeviceCreationFlags, FeatureLevel[] FeatureLevels, Func<IDXGIAdapter, bool> AdapterLookOut, Func<IDXGIAdapter, bool> TileArchDevicesLookup)
	{
		var A = GetAdapter(AdapterIndex, DebugOutput, AdapterLookOut);

		VendorId = A.Description.VendorId;
		AdapterName = A.Description.Description;

		// This throws before any static field other than VendorId and AdapterName is changed.
		CheckSafety(VendorId, AdapterName);

		// Without a lookup, the plain D3D11 path is always used.
		TileBasedArchitectureDetected = TileArchDevicesLookup != null ? TileArchDevicesLookup(A) : false;

		var D = CreateDev(A, DeviceCreationFlags, FeatureLevels, TileBasedArchitectureDetected);

		MaxFeatureLevel = GetFeatureLevel(A);

		Device11 = D.Device11Handle;
		Device12 = D.Device12Handle;

		// The device fields are static, so constructing a second instance replaces them.
		Context11 = Device11.ImmediateContext2;

		dxgiDevice = Device11.QueryInterface<IDXGIDevice3>();

		var Dedicated = A.Description.DedicatedVideoMemory;
		var Shared = A.Description.SharedSystemMemory;

		var featureDataD3D11Options = Device11.CheckFeatureSupport<FeatureDataD3D11Options>(Feature.Options);

		Device11.CheckThreadingSupport(out HasConcurrentCreates, out var cmdThreadingSupported);

		// For vendor IDs 0x10de, 0x1002 and 0x1022, only 0x1002 with DeviceId below 0x2000 counts
		// as integrated. Vendor 0x8086 counts as discrete only with at least 4 GiB of dedicated
		// memory. Every other vendor counts as integrated.
		if (A.Description.VendorId == 0x10de || A.Description.VendorId == 0x1002 || A.Description.VendorId == 0x1022)
			IsIntegrated = A.Description.VendorId == 0x1002 && A.Description.DeviceId < 0x2000;
		else
		if (A.Description.VendorId == 0x8086 && (long)Dedicated >= 0x100000000L)
			IsIntegrated = false;
		else
			IsIntegrated = true;

		// No dedicated memory reported: use shared memory.
		if (Dedicated == 0)
			Dedicated = Shared;

		// Integrated adapters budget from shared memory. Discrete adapters report at least 512 MB,
		// so 256 MB dedicated is reported as 512.
		TotalDedicatedMemory = IsIntegrated ? (int)(Shared / 1048576) : Math.Max(0x200, (int)(Dedicated / 1048576));

		// Concurrent creates are disabled on integrated adapters below level 11_0, which is
		// 0xB000.
		if (IsIntegrated && (int)Device11.FeatureLevel < 0xB000)
			HasConcurrentCreates = false;
	}

	/// <summary>
	/// Estimate usage.
	/// </summary>
	private static void UsageCheck()
	{
		var dt = DateTime.Now;

		// The adapter is queried at most once every 50 ms. Calls in between return the cached
		// values.
		if ((dt - LastUsageEstimation).TotalMilliseconds > 50)
		{
			LastUsageEstimation = dt;
			using (var dd = Device11.QueryInterface<IDXGIDevice3>())
			using (var ad = dd.GetAdapter())
			using (var ad3 = ad.QueryInterface<IDXGIAdapter3>())
			{
				var mv = ad3.QueryVideoMemoryInfo(0, MemorySegmentGroup.Local);
				CurrentUsage = (int)(mv.CurrentUsage / 1024 / 1024);
				// The budget covers only the local segment group, converted from bytes to whole
				// megabytes.
				ExpectedAvailableBudget = (int)(mv.Budget / 1024 / 1024);
			}
		}
	}
	/// <summary>
	/// Processing query for usage.
	/// </summary>
	/// <returns>Usage in MB.</returns>
	public static int GetCurrentUsage()
	{
		UsageCheck();
		return CurrentUsage;
	}
	/// <summary>
	/// Updating budget.
	/// </summary>
	/// <returns>Budget in MB.</returns>
	public static int GetAvailableMemory()
	{
		UsageCheck();
		return ExpectedAvailableBudget + ExtraMemory;
	}

	/// <summary>
	/// Waits until the GPU has processed the issued commands.
	/// </summary>
	static public void WaitForGpuIdle()
	{
		using (var query = Device11.CreateQuery(new QueryDescription { QueryType = QueryType.Event, MiscFlags = QueryFlags.None }))
		{
			Device11.ImmediateContext.End(query);
			Context11.Flush();
			int i = 0;

			// Waits for at most about 1000 polls of 1 ms each, then returns whether or not the GPU
			// has finished.
			while (!Context11.IsDataAvailable(query) && i++ < 1000)
				Thread.Sleep(1);
		}
	}

	/// <summary>
	/// Dispose object.
	/// </summary>
	public void Dispose()
	{
		// The D3D11 device is released before the D3D12 device it may sit on.
		ResourceHelper.DisposePropagate(ref Device11);
		ResourceHelper.DisposePropagate(ref Device12);
		ResourceHelper.DisposePropagate(ref dxgiDevice);
	}
	/// <summary>
	/// Exception connected to problematic adapters.
	/// </summary>
	public sealed class DeviceException : Exception
	{
		private readonly int vendorID;
		private readonly string adapter;

		public DeviceException(int VendorID, string Adapter) : base(string.Format(StringResolver.GetString(1490170822), Adapter ?? StringResolver.GetString(1490391368), VendorID))
		{
			vendorID = VendorID;
			adapter = Adapter;
		}
		public DeviceException(int VendorID, string Adapter, Exception Inner) : base(string.Format(StringResolver.GetString(1490170822), Adapter ?? StringResolver.GetString(1490391368), VendorID), Inner)
		{
			vendorID = VendorID;
			adapter = Adapter;
		}

		public int GetVendorId()
		{
			return vendorID;
		}

		public string GetAdapterName()
		{
			return adapter;
		}

		public string BuildMessage()
		{
			string p = StringResolver.GetString(1490170814);
			var adp = GetAdapterName();
			if (adp == null)
				adp = StringResolver.GetString(1490391368);
			return p + adp + StringResolver.GetString(1490170747);
		}
	}
	/// <summary>
	/// Created D3D11 device and, if any, the D3D12 device beneath it.
	/// </summary>
	private sealed class DeviceBundle
	{
		public ID3D12Device8 Device12Handle;
		public ID3D11Device2 Device11Handle;
	}
}
