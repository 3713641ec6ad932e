/*
 * Renders a scene on Direct3D 11 into a window-hosted swap chain, drawing in passes spread over
 * frames and also capturing offscreen images. CreateDevice builds the device, the renderables and
 * the helper objects, and InitializeWindow creates a small swap chain. ResizeRenderTargets then
 * sizes the scene texture and depth targets from the host size and DPI scale. Each DrawFrame lets
 * every renderable draw part of the picture into the scene texture. It then calls RenderFrame,
 * which resizes the swap chain to the render size when needed, copies the scene to the back
 * buffer, adds the overlay and presents. RenderableEntry objects carry each renderable's per-frame
 * progress and reach back into this class for shared targets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Desktop;
using Vortice.Direct3D;
using Vortice.Direct3D11;
using Vortice.DXGI;
using Vortice.Mathematics;

public sealed class ViewRenderer
{
	/// <summary>
	/// Set by CreateDevice and disposed and nulled by ReleaseResources; ResizeRenderTargets only
	/// builds GPU targets while it is non-null.
	/// </summary>
	private GraphicsDevice device;
	private IDXGISwapChain swapChain;
	/// <summary>
	/// Offscreen color target that renderables draw into; it has 4 samples when the scheduler is
	/// progressive and 1 otherwise, and ComposeFrame resolves or copies it to the back buffer.
	/// </summary>
	private ID3D11Texture2D sceneTexture;
	private ID3D11Texture2D backBuffer;
	private ID3D11RenderTargetView sceneTargetView;
	private ID3D11RenderTargetView backBufferView;
	/// <summary>
	/// Depth and auxiliary targets sized like sceneTexture; CaptureImage swaps this field out for
	/// the duration of a capture.
	/// </summary>
	private RenderTargetSet renderTargets;
	private MipDownsampler mipDownsampler;
	private ID3D11Buffer dummyBuffer;
	private System.Windows.Forms.Control hostControl;
	private nint hostHandle;
	/// <summary>
	/// Client size of the top-level form in pixels, used with dpiScale to turn layout units into
	/// render pixels and margins.
	/// </summary>
	private Extent hostSize;
	private double dpiScale;
	public SceneOverlayRenderer postProcessor;
	private RenderStateTracker stateTracker;
	/// <summary>
	/// Incremented once per DrawFrame that has a scene target.
	/// </summary>
	public int frameIndex;
	/// <summary>
	/// Set when a restart begins, so UpdateFrameStats can measure how long the whole picture took
	/// to complete.
	/// </summary>
	public DateTime lastCaptureTime;
	/// <summary>
	/// Start of the window of a little over three seconds over which peakFrameTime keeps its
	/// maximum.
	/// </summary>
	private DateTime peakWindowStart;
	private int peakFrameTime;
	/// <summary>
	/// Counts rendered frames since the picture last completed; the first two only report a
	/// placeholder text in UpdateFrameStats.
	/// </summary>
	private int framesSinceComplete;
	private RenderCallback renderCallback;
	/// <summary>
	/// Replaced by InitializeWindow with 1x1 and by ResizeRenderTargets with the scaled size.
	/// </summary>
	private Extent renderSize = new Extent(16, 16);
	private Extent renderOffset = new Extent(0, 0);
	private List<RenderableEntry> renderables = new List<RenderableEntry>();
	internal readonly DebugOverlay Overlay = new DebugOverlay();
	private DateTime lastFrameTime = DateTime.Now;
	private RenderScheduler scheduler = new RenderScheduler();
	/// <summary>
	/// Entries to restart on the next DrawFrame; guarded by a lock on itself because
	/// SelectRenderable may be called from another thread.
	/// </summary>
	private List<RenderableEntry> selectedRenderables = new List<RenderableEntry>();
	public static bool DebugCapture = false;
	public static readonly Color4 ClearColor = new Color4(0.72f, 0.82f, 0.95f, 1f);

	public ViewRenderer(System.Windows.Forms.Control host)
	{
		hostControl = host;
		hostHandle = host.Handle;
	}

	public Extent GetRenderSize()
	{
		return renderSize;
	}

	/// <summary>
	/// Adds the callback without a lock: it combines it with the last read value and retries until
	/// no other thread has replaced renderCallback in between, so concurrent attaches are not lost.
	/// </summary>
	public void AttachRenderCallback(RenderCallback callback)
	{
		RenderCallback current = renderCallback;
		RenderCallback previous;
		do
		{
			previous = current;
			RenderCallback combined = (RenderCallback)System.Delegate.Combine(previous, callback);
			current = System.Threading.Interlocked.CompareExchange(ref renderCallback, combined, previous);
		}
		while (current != previous);
	}

	/// <summary>
	/// Lock-free removal mirroring AttachRenderCallback; removing a callback that was never
	/// attached leaves the delegate unchanged.
	/// </summary>
	public void DetachRenderCallback(RenderCallback callback)
	{
		RenderCallback current = renderCallback;
		RenderCallback previous;
		do
		{
			previous = current;
			RenderCallback remaining = (RenderCallback)System.Delegate.Remove(previous, callback);
			current = System.Threading.Interlocked.CompareExchange(ref renderCallback, remaining, previous);
		}
		while (current != previous);
	}

	public IEnumerable<IRenderable2> GetRenderables()
	{
		return renderables.Select((RenderableEntry entry) => entry.renderable);
	}

	/// <summary>
	/// Entries keep a back reference to this renderer so their RenderableState overrides can reach
	/// the shared lists and targets.
	/// </summary>
	public void AddRenderable(IRenderable2 renderable)
	{
		renderables.Add(new RenderableEntry
		{
			renderable = renderable,
			owner = this
		});
		renderable.SetDebugOverlay(Overlay);
	}

	/// <summary>
	/// Returns the first renderable of type T in insertion order, or null when none matches.
	/// </summary>
	public T FindRenderable<T>() where T : class, IRenderable2
	{
		return renderables.FirstOrDefault((RenderableEntry entry) => entry.renderable is T)?.renderable as T;
	}

	/// <summary>
	/// Only renderables already added are queued; unknown ones are ignored, and the same entry may
	/// be queued more than once.
	/// </summary>
	public void SelectRenderable(IRenderable2 renderable)
	{
		List<RenderableEntry> list = selectedRenderables;
		lock (list)
		{
			RenderableEntry entry = renderables.FirstOrDefault((RenderableEntry candidate) => candidate.renderable == renderable);
			if (entry != null)
			{
				selectedRenderables.Add(entry);
			}
		}
	}

	/// <summary>
	/// The worker task builds two renderables and adds a third while this thread builds the
	/// viewport renderer and preloads shaders. Because TileRenderer2 is added inside the task, it
	/// becomes the first entry, ahead of primary, secondary and viewport. Wait must finish before
	/// primary and secondary are read, since the task assigns them.
	/// </summary>
	private void CreateRenderables()
	{
		IRenderable2 primary = null;
		IRenderable2 secondary = null;
		Task task = Task.Run(delegate
		{
			try
			{
				primary = new MainRenderable();
				secondary = new CloudRenderer();
				AddRenderable(new TileRenderer2());
			}
			catch (Exception ex)
			{
				DiagnosticsReporter.ReportFatal(ex.Message, true, StringResolver.GetString(1490374494), ex, true, false);
			}
		});
		ViewportRenderer viewport = new ViewportRenderer();
		ShaderLoader.PreloadShaders();
		task.Wait();
		AddRenderable(primary);
		AddRenderable(secondary);
		AddRenderable(viewport);
		postProcessor = new SceneOverlayRenderer();
	}

	/// <summary>
	/// DXGI needs every back-buffer reference released before ResizeBuffers, so the view and
	/// texture are disposed first and the context state is cleared in the resize branch. The first
	/// call creates the swap chain from the factory that owns the device's adapter. Later calls
	/// only resize its two buffers, and both paths then fetch buffer 0 and a new render-target view
	/// for it.
	/// </summary>
	private void CreateSwapChain(nint windowHandle, int width, int height)
	{
		SwapChainDescription swapChainDescription = new SwapChainDescription
		{
			BufferCount = 2,
			BufferDescription = new ModeDescription(width, height, new Rational(60, 1), Format.R8G8B8A8_UNorm),
			SampleDescription = new SampleDescription(1, 0),
			SwapEffect = SwapEffect.FlipSequential,
			BufferUsage = Usage.RenderTargetOutput,
			Windowed = true,
			OutputWindow = windowHandle
		};
		ResourceHelper.DisposeAndClear(ref backBufferView);
		ResourceHelper.DisposeAndClear(ref backBuffer);
		if (swapChain == null)
		{
			using (IDXGIFactory3 dXGIFactory = ((IDXGIDevice)device.dxgiDevice).GetAdapter().GetParent<IDXGIFactory3>())
			{
				swapChain = dXGIFactory.CreateSwapChain(GraphicsDevice.Device11, swapChainDescription);
			}
		}
		else
		{
			GraphicsDevice.Context11.ClearState();
			swapChain.ResizeBuffers(2, width, height, Format.R8G8B8A8_UNorm, SwapChainFlags.None);
		}
		backBuffer = swapChain.GetBuffer<ID3D11Texture2D>(0);
		backBufferView = GraphicsDevice.Device11.CreateRenderTargetView(backBuffer);
	}

	/// <summary>
	/// Walks up to the top-level control to read DPI scale and client size from a WebViewForm, and
	/// otherwise falls back to the host control's size with scale 1. The 2x2 swap chain is a
	/// placeholder; RenderFrame resizes it once a real render size exists.
	/// </summary>
	public void InitializeWindow()
	{
		try
		{
			renderSize = new Extent(1, 1);
			System.Windows.Forms.Control control = hostControl.Parent;
			System.Windows.Forms.Control topLevel = control;
			while (topLevel.Parent != null)
			{
				topLevel = topLevel.Parent;
			}
			dpiScale = (topLevel is WebViewForm) ? ((WebViewForm)topLevel).GetDpiScale() : 1f;
			hostSize = (topLevel is WebViewForm) ? new Extent(topLevel.ClientSize.Width, topLevel.ClientSize.Height) : new Extent(hostControl.Width, hostControl.Height);
			CreateSwapChain(hostControl.Handle, 2, 2);
		}
		catch (Exception ex)
		{
			// Failures whose message contains a particular resolved string get a separate fatal
			// report, worded differently when the application started recently.
			if (ex.Message.Contains(StringResolver.GetString(1490391073)))
			{
				if (DiagnosticsReporter.IsRecentlyStarted())
				{
					DiagnosticsReporter.ReportFatal(StringResolver.GetString(1490374502), true, StringResolver.GetString(1490374361), ex, true, true);
				}
				else
				{
					DiagnosticsReporter.ReportFatal(StringResolver.GetString(1490374376), true, StringResolver.GetString(1490374361), ex, true, true);
				}
			}
			else
			{
				DiagnosticsReporter.ReportFatal(ex.Message, true, StringResolver.GetString(1490374237), ex, true, false);
			}
		}
	}

	/// <summary>
	/// Picks a suffix for the resolved prefix text: by message content first, then by a device
	/// feature level of at least 11_0, then by adapter-name matches. When none applies it returns a
	/// different text without the prefix.
	/// </summary>
	private static string BuildDeviceErrorMessage(string message)
	{
		string text = StringResolver.GetString(1490374252);
		if (message.Contains(StringResolver.GetString(1490392001)))
		{
			return text + StringResolver.GetString(1490374179);
		}
		if (GraphicsDevice.MaxFeatureLevel >= FeatureLevel.Level_11_0)
		{
			return text + StringResolver.GetString(1490373099);
		}
		string value = GraphicsDevice.AdapterName;
		if (value != null && (value.Contains(StringResolver.GetString(1490373051)) || value.Contains(StringResolver.GetString(1490373041)) || value.Contains(StringResolver.GetString(1490372930)) || value.Contains(StringResolver.GetString(1490372947)) || value.Contains(StringResolver.GetString(1490372964)) || value.Contains(StringResolver.GetString(1490372977)) || value.Contains(StringResolver.GetString(1490372895)) || value.Contains(StringResolver.GetString(1490372909))))
		{
			return text + StringResolver.GetString(1490372924);
		}
		return StringResolver.GetString(1490372761);
	}

	/// <summary>
	/// On failure, onCreated receives true before the fatal report; on success it receives false.
	/// After creation it records the adapter's vendor id and resets the scheduler's sampler. It
	/// then builds the renderables, the state tracker, the mip downsampler and a one-byte buffer.
	/// </summary>
	public void CreateDevice(Action<bool> onCreated)
	{
		try
		{
			try
			{
				device = new GraphicsDevice(AppState.AdapterIndex, message => System.Windows.Forms.MessageBox.Show(message), DeviceCreationFlags.None, null, null, ShouldUseD3D11On12);
				if (onCreated != null)
				{
					onCreated(false);
				}
			}
			catch (GraphicsDevice.DeviceException ex)
			{
				if (onCreated != null)
				{
					onCreated(true);
				}
				DiagnosticsReporter.ReportFatal(ex.BuildMessage(), true, StringResolver.GetString(1490374361), ex, true, true);
			}
			catch (Exception ex2)
			{
				if (onCreated != null)
				{
					onCreated(true);
				}
				DiagnosticsReporter.ReportFatal(BuildDeviceErrorMessage(ex2.Message), true, StringResolver.GetString(1490374361), ex2, true, true);
			}
			GraphicsDevice.VendorId = ((IDXGIDevice)device.dxgiDevice).GetAdapter().Description.VendorId;
			scheduler.ResetSampler();
			CreateRenderables();
			stateTracker = new RenderStateTracker();
			mipDownsampler = new MipDownsampler();
			dummyBuffer = GraphicsDevice.Device11.CreateBuffer(1, BindFlags.None, ResourceUsage.Default, CpuAccessFlags.None, ResourceOptionFlags.None, 0);
		}
		catch (Exception ex3)
		{
			DiagnosticsReporter.ReportFatal(ex3.Message, true, StringResolver.GetString(1490374237), ex3, true, false);
		}
	}

	/// <summary>
	/// Only records the new DPI scale and client size; the render targets change on the next
	/// ResizeRenderTargets call.
	/// </summary>
	public void OnHostResized(object sender, EventArgs eventArgs)
	{
		// Resize events are ignored while AppState.DisableCustomFrame is set.
		if (AppState.DisableCustomFrame)
		{
			return;
		}
		WebViewForm form = sender as WebViewForm;
		dpiScale = form.GetDpiScale();
		System.Drawing.Size size = form.ClientSize;
		hostSize = new Extent(size.Width, size.Height);
	}

	/// <summary>
	/// Creates the device again and then runs InitializeWindow synchronously on the main window's
	/// thread through Invoke. That step is skipped when the window is disposed or has no handle
	/// yet.
	/// </summary>
	public void RefreshDevice()
	{
		CreateDevice(null);
		if (!AppState.MainWindow.IsDisposed)
		{
			if (AppState.MainWindow.IsHandleCreated)
			{
				AppState.MainWindow.Invoke((Action)delegate
				{
					InitializeWindow();
				});
			}
		}
	}

	/// <summary>
	/// The swap chain and back buffer go before the context and device are disposed. Afterwards the
	/// static Device11 and Context11 are set to null, so nothing may render until CreateDevice runs
	/// again.
	/// </summary>
	public void ReleaseResources()
	{
		Overlay?.ReleaseCanvas();
		ResourceHelper.DisposeAndClear(ref backBufferView);
		ResourceHelper.DisposeAndClear(ref backBuffer);
		ResourceHelper.DisposeAndClear(ref swapChain);
		GraphicsDevice.Context11.ClearState();
		GraphicsDevice.Context11.Flush();
		GraphicsDevice.Context11.Dispose();
		device.Dispose();
		device = null;
		ResourceHelper.DisposeAndClear(ref stateTracker);
		renderables.Clear();
		ResourceHelper.DisposeAndClear(ref sceneTexture);
		ResourceHelper.DisposeAndClear(ref sceneTargetView);
		GraphicsDevice.Context11 = null;
		GraphicsDevice.Device11 = null;
		ResourceHelper.DisposeAndClear(ref mipDownsampler);
		ResourceHelper.DisposeAndClear(ref dummyBuffer);
	}

	/// <summary>
	/// Scales layout units to pixels through hostSize.czy / dpiScale / referenceWidth. For example,
	/// 1920 / 1.5 / 1280 = 1.0, so a width of 800 gives 800 pixels. Any zero or negative input or
	/// result collapses to 1x1. The targets are rebuilt when the size changes, no scene texture
	/// exists, or its multisampling disagrees with the scheduler's progressive mode. It returns
	/// true only when it rebuilds them.
	/// </summary>
	public bool ResizeRenderTargets(int width, int height, int left, int top, int referenceWidth)
	{
		double scale = hostSize.czy / dpiScale / referenceWidth;
		int scaledWidth = (int)System.Math.Round(scale * width);
		int scaledHeight = (int)System.Math.Round(scale * height);
		if (width <= 0 || height <= 0 || scaledWidth <= 0 || scaledHeight <= 0)
		{
			scaledWidth = 1;
			scaledHeight = 1;
		}
		if (scaledWidth != GetRenderSize().czy || scaledHeight != GetRenderSize().czz || sceneTexture == null || sceneTexture.Description.SampleDescription.Count > 1 != scheduler.IsProgressive())
		{
			// Offsets skip the DPI division: with hostSize.czy 1920 and referenceWidth 1280 the
			// factor is 1.5, so left 100 becomes 150.
			double offsetScale = (double)hostSize.czy / referenceWidth;
			int offsetX = (int)System.Math.Round(offsetScale * left);
			int offsetY = (int)System.Math.Round(offsetScale * top);
			renderOffset = new Extent(offsetX, offsetY);
			renderSize = new Extent(scaledWidth, scaledHeight);
			// Without a device only size and offset are stored, and the method returns false.
			if (device != null)
			{
				ResourceHelper.DisposeAndClear(ref sceneTexture);
				ResourceHelper.DisposeAndClear(ref sceneTargetView);
				ResourceHelper.DisposeAndClear(ref renderTargets);
				Texture2DDescription texture2DDescription = new Texture2DDescription
				{
					Width = scaledWidth,
					Height = scaledHeight,
					Format = Format.R8G8B8A8_UNorm,
					SampleDescription = new SampleDescription(scheduler.IsProgressive() ? 4 : 1, 0),
					ArraySize = 1,
					CPUAccessFlags = CpuAccessFlags.None,
					MipLevels = 1,
					BindFlags = BindFlags.ShaderResource | BindFlags.RenderTarget,
					Usage = ResourceUsage.Default,
					MiscFlags = ResourceOptionFlags.None
				};
				sceneTexture = GraphicsDevice.Device11.CreateTexture2D(texture2DDescription);
				sceneTargetView = GraphicsDevice.Device11.CreateRenderTargetView(sceneTexture);
				renderTargets = new RenderTargetSet(scaledWidth, scaledHeight, texture2DDescription.SampleDescription);
				// The state tracker and every renderable are told the new size and sample count so
				// their own resources match the new targets.
				stateTracker.OnSceneTargetsCreated(texture2DDescription);
				foreach (RenderableEntry item in renderables)
				{
					item.renderable.SetFrameSize(scaledWidth, scaledHeight, texture2DDescription.SampleDescription.Count);
				}
				return true;
			}
		}
		return false;
	}

	public void RegisterRenderCallback(RenderCallback callback)
	{
		AttachRenderCallback(callback);
	}

	public void UnregisterRenderCallback(RenderCallback callback)
	{
		DetachRenderCallback(callback);
	}

	/// <summary>
	/// Called through RenderableEntry.ResetFrameState when a restart begins.
	/// </summary>
	private void ClearSceneTarget()
	{
		renderTargets.ClearDepth();
		GraphicsDevice.Context11.ClearRenderTargetView(sceneTargetView, ClearColor);
	}

	/// <summary>
	/// Frame times within the window keep the largest value. Once more than 3 seconds pass since
	/// the window started, the peak restarts from this sample.
	/// </summary>
	private void RecordFrameTime(DateTime now, int milliseconds, bool complete)
	{
		if ((now - peakWindowStart).TotalSeconds > 3.0)
		{
			peakWindowStart = now;
			peakFrameTime = 0;
		}
		peakFrameTime = System.Math.Max(peakFrameTime, milliseconds);
		scheduler.AddSample(milliseconds, complete);
	}

	/// <summary>
	/// Called with true when the picture was not yet complete before this frame. The picture counts
	/// as complete when every entry's HasPendingPasses returns true. A completed picture reports
	/// the time since lastCaptureTime and a partial one reports the last frame's time. Partial
	/// times are reported only from the third frame after completion on; earlier frames show a
	/// placeholder. Both timed cases feed the scheduler.
	/// </summary>
	private void UpdateFrameStats(bool rendered)
	{
		DateTime now = DateTime.Now;
		if (rendered)
		{
			framesSinceComplete++;
			string text;
			if (renderables.All((RenderableEntry entry) => entry.renderable.HasPendingPasses(entry)))
			{
				int elapsed = (int)(now - lastCaptureTime).TotalMilliseconds;
				RecordFrameTime(now, elapsed, true);
				text = string.Format(StringResolver.GetString(1490417600), elapsed);
				framesSinceComplete = 0;
			}
			else if (framesSinceComplete > 2)
			{
				int frameTime = (int)(now - lastFrameTime).TotalMilliseconds;
				RecordFrameTime(now, frameTime, false);
				text = string.Format(StringResolver.GetString(1490417600), frameTime);
			}
			else
			{
				text = StringResolver.GetString(1490372724);
			}
			Overlay.FrameStats.Add(string.Format(StringResolver.GetString(1490372618), text, peakFrameTime));
		}
		else
		{
			framesSinceComplete = 0;
			Overlay.PendingLines.Add(DateTime.Now.Millisecond.ToString());
		}
		lastFrameTime = now;
	}

	/// <summary>
	/// Draws the next part of the picture into the scene texture and presents it. restart clears the
	/// scene and starts every renderable over; otherwise they go on where they stopped, apart from
	/// the ones selected since the last frame, which start over on top of the picture. Every
	/// renderable draws within the frame's polygon budget, then all are called again for their
	/// foreground part. Returns true while a renderable has passes left.
	/// </summary>
	public bool DrawFrame(bool restart)
	{
		if (sceneTargetView == null)
		{
			return false;
		}
		frameIndex++;
		Overlay.UpdateFrameStats();
		// The selection is copied and cleared under the lock, so selections made during drawing
		// wait for the next frame.
		List<RenderableEntry> selected;
		lock (selectedRenderables)
		{
			selected = selectedRenderables.ToList();
			selectedRenderables.Clear();
		}
		// ResetFrameState on any entry resets every entry and clears the scene target, so taking
		// the first entry is enough.
		if (restart && renderables.Count > 0)
		{
			lastCaptureTime = DateTime.Now;
			Overlay.ClearPendingLines();
			renderables[0].ResetFrameState();
		}
		foreach (RenderableEntry entry in selected)
		{
			entry.frameCount = entry.index = 0;
			entry.isInitialized = entry.isQueued = false;
		}
		// Taken before drawing so UpdateFrameStats can tell whether this frame did any work.
		bool finishedBefore = renderables.All((RenderableEntry entry) => entry.renderable.HasPendingPasses(entry));
		// Pass 0 draws every renderable with a fresh polygon budget. The mip chain is then built
		// from the depth targets before pass 1, so the foreground pass can read it.
		for (int i = 0; i < 2; i++)
		{
			foreach (RenderableEntry entry in renderables)
			{
				if (i == 0)
				{
					entry.sortKey = scheduler.GetPolyBudget();
				}
				entry.BindTargets();
				entry.renderable.RenderFrame(i == 1, sceneTexture, sceneTargetView, renderTargets, entry);
			}
			if (i == 0)
			{
				mipDownsampler.Build(renderTargets);
			}
		}
		UpdateFrameStats(!finishedBefore);
		scheduler.UpdateFrame(GetRenderSize());
		renderCallback?.Invoke();
		RenderFrame();
		return !renderables.All((RenderableEntry entry) => entry.renderable.HasPendingPasses(entry));
	}

	/// <summary>
	/// Recreates the swap chain at the render size when it differs from the back buffer, composes
	/// the scene, draws the post-processing overlay and, while DebugCapture is set, the debug
	/// overlay. It unbinds the outputs before Present. After a resize it waits for the GPU and
	/// posts UpdateHostLayout to the UI thread.
	/// </summary>
	public void RenderFrame()
	{
		if (sceneTargetView == null)
		{
			return;
		}
		bool flag = false;
		if (backBufferView == null || (GetRenderSize().czy != backBuffer.Description.Width || GetRenderSize().czz != backBuffer.Description.Height))
		{
			try
			{
				CreateSwapChain(hostHandle, GetRenderSize().czy, GetRenderSize().czz);
				flag = true;
			}
			catch (Exception)
			{
				// When AppState.DisableCustomFrame is set, a failed resize skips this frame instead of throwing.
				if (AppState.DisableCustomFrame)
				{
					return;
				}
				throw;
			}
		}
		ComposeFrame(renderables, sceneTexture, backBuffer, backBufferView);
		postProcessor?.DrawOverlay(GetRenderSize(), backBufferView, renderTargets.GetTexture());
		if (DebugCapture)
		{
			Overlay.Draw(GetRenderSize());
		}
		GraphicsDevice.Context11.OMSetRenderTargets((ID3D11RenderTargetView)null, null);
		swapChain.Present(0);
		if (flag)
		{
			GraphicsDevice.WaitForGpuIdle();
			hostControl.BeginInvoke(new Action(UpdateHostLayout));
		}
	}

	/// <summary>
	/// Chooses one of three paths. If any entry's IsSupported returns true, that renderable's
	/// RenderUnsupported writes the target directly. Otherwise, when the state tracker asks for it,
	/// the target is cleared and the scene is drawn as a full-screen quad. Otherwise the scene is
	/// resolved or copied straight into the target. Every path leaves the target bound with a
	/// viewport of the source size.
	/// </summary>
	private void ComposeFrame(List<RenderableEntry> entries, ID3D11Texture2D source, ID3D11Texture2D target, ID3D11RenderTargetView targetView)
	{
		int width = source.Description.Width;
		int height = source.Description.Height;
		IRenderable2 direct = entries.FirstOrDefault((RenderableEntry entry) => entry.renderable.IsSupported())?.renderable;
		if (direct != null)
		{
			GraphicsDevice.Context11.OMSetRenderTargets(targetView);
			GraphicsDevice.Context11.RSSetViewport(0f, 0f, width, height);
			direct.RenderUnsupported(source, targetView);
			return;
		}
		if (stateTracker.MustDrawSceneTexture)
		{
			GraphicsDevice.Context11.ClearRenderTargetView(targetView, ClearColor);
			GraphicsDevice.Context11.OMSetRenderTargets(targetView);
			GraphicsDevice.Context11.RSSetViewport(0f, 0f, width, height);
			stateTracker.DrawFullScreenQuad(source);
			return;
		}
		// A 1x1 source gives 1 + 1 = 2, so that placeholder size skips the copy.
		if (width + height > 2)
		{
			if (source.Description.SampleDescription.Count > 1)
			{
				DeviceContextExtensions.ResolveSubresource(GraphicsDevice.Context11, source, 0, target, 0, target.Description.Format);
			}
			else
			{
				DeviceContextExtensions.CopySubresource(GraphicsDevice.Context11, source, 0, null, target, 0);
			}
		}
		GraphicsDevice.Context11.OMSetRenderTargets(targetView);
		GraphicsDevice.Context11.RSSetViewport(0f, 0f, width, height);
	}

	/// <summary>
	/// Renders a full picture at the given size offscreen and returns it as rows of 4-byte RGBA
	/// pixels. During rendering, sceneTargetView and renderTargets point at the capture targets, so
	/// code reading them, such as BindTargets, uses those targets. The capture then goes through a
	/// render-target texture into a CPU-readable staging texture. Afterwards the fields, the
	/// renderables' frame sizes, the state tracker and the back-buffer binding are put back to the
	/// on-screen setup.
	/// </summary>
	public byte[] CaptureImage(int width, int height)
	{
		Texture2DDescription texture2DDescription = new Texture2DDescription
		{
			Format = Format.R8G8B8A8_UNorm,
			Width = width,
			Height = height,
			CPUAccessFlags = CpuAccessFlags.Read,
			ArraySize = 1,
			MipLevels = 1,
			Usage = ResourceUsage.Staging,
			BindFlags = BindFlags.None,
			SampleDescription = new SampleDescription(1, 0)
		};
		ID3D11Texture2D stagingTexture = GraphicsDevice.Device11.CreateTexture2D(texture2DDescription);
		Texture2DDescription captureDescription = sceneTexture.Description;
		captureDescription.Width = width;
		captureDescription.Height = height;
		ID3D11Texture2D captureTexture = GraphicsDevice.Device11.CreateTexture2D(captureDescription);
		ID3D11RenderTargetView captureView = GraphicsDevice.Device11.CreateRenderTargetView(captureTexture);
		int count = captureDescription.SampleDescription.Count;
		RenderTargetSet captureTargets = new RenderTargetSet(width, height, renderTargets.GetSampleDescription());
		stateTracker.OnSceneTargetsCreated(captureDescription);
		stateTracker.ForgetBoundTargets();
		captureTargets.ClearDepth();
		GraphicsDevice.Context11.ClearRenderTargetView(captureView, ClearColor);
		ID3D11RenderTargetView savedView = sceneTargetView;
		sceneTargetView = captureView;
		RenderTargetSet savedTargets = renderTargets;
		renderTargets = captureTargets;
		GraphicsDevice.Context11.RSSetViewport(0f, 0f, width, height);
		// Capture uses fresh entries with a zero index and frame count, so the on-screen entries
		// keep their progress.
		List<RenderableEntry> list = renderables.Select(CreateCaptureEntry).ToList();
		for (int i = 0; i < 2; i++)
		{
			foreach (RenderableEntry entry in list)
			{
				IRenderable2 renderable = entry.renderable;
				if (i == 0)
				{
					renderable.SetFrameSize(width, height, count);
				}
				renderable.RenderFrame(i == 1, captureTexture, captureView, captureTargets, entry);
			}
		}
		// ComposeFrame and the overlay need a bindable render target, so they draw into a
		// default-usage copy of the staging description, which is then copied into the staging
		// texture for reading.
		Texture2DDescription desc = stagingTexture.Description;
		desc.Usage = ResourceUsage.Default;
		desc.BindFlags = BindFlags.RenderTarget;
		desc.CPUAccessFlags = CpuAccessFlags.None;
		ID3D11Texture2D outputTexture = GraphicsDevice.Device11.CreateTexture2D(desc);
		ID3D11RenderTargetView outputView = GraphicsDevice.Device11.CreateRenderTargetView(outputTexture);
		GraphicsDevice.Context11.OMSetRenderTargets(outputView);
		GraphicsDevice.Context11.RSSetViewport(0f, 0f, width, height);
		ComposeFrame(list, captureTexture, outputTexture, outputView);
		Extent captureSize = new Extent(width, height);
		// renderTargets still holds the capture targets here, so the overlay samples the capture's
		// texture.
		postProcessor?.DrawOverlay(captureSize, outputView, renderTargets.GetTexture());
		DeviceContextExtensions.CopyResourceFrom(GraphicsDevice.Context11, outputTexture, stagingTexture);
		sceneTargetView = savedView;
		renderTargets = savedTargets;
		ResourceHelper.DisposeAndClear(ref outputTexture);
		ResourceHelper.DisposeAndClear(ref outputView);
		ResourceHelper.DisposeAndClear(ref captureTexture);
		ResourceHelper.DisposeAndClear(ref captureView);
		ResourceHelper.DisposeAndClear(ref captureTargets);
		foreach (IRenderable2 renderable in renderables.Select((RenderableEntry entry) => entry.renderable))
		{
			renderable.SetFrameSize(sceneTexture.Description.Width, sceneTexture.Description.Height, count);
		}
		stateTracker.OnSceneTargetsCreated(sceneTexture.Description);
		GraphicsDevice.Context11.OMSetRenderTargets(backBufferView);
		GraphicsDevice.Context11.RSSetViewport(0f, 0f, GetRenderSize().czy, GetRenderSize().czz);
		byte[] array = new byte[height * width * 4];
		MappedTexture mapped = DeviceContextExtensions.MapTexture(GraphicsDevice.Context11, stagingTexture);
		try
		{
			// The mapped row pitch (Pitch) can exceed width * 4, so each row is read from its own
			// offset instead of in one block.
			for (int row = 0; row < height; row++)
			{
				((System.IO.Stream)mapped.qkx).Seek(mapped.Pitch * row, System.IO.SeekOrigin.Begin);
				((System.IO.Stream)mapped.qkx).Read(array, width * 4 * row, width * 4);
			}
		}
		finally
		{
			if (mapped != null)
			{
				((IDisposable)mapped).Dispose();
			}
		}
		GraphicsDevice.Context11.Unmap(stagingTexture, 0);
		ResourceHelper.DisposeAndClear(ref stagingTexture);
		return array;
	}

	public void NotifyRenderables(ClipVolume clipVolume)
	{
		foreach (IRenderable2 renderable in GetRenderables())
		{
			renderable.ApplySettings(clipVolume);
		}
	}

	/// <summary>
	/// A D3D12-capable adapter at feature level 11_0 is required. The EnableDX11On12 setting
	/// decides when set; otherwise only the listed vendor and device id pairs use D3D11On12.
	/// </summary>
	private bool ShouldUseD3D11On12(IDXGIAdapter adapter)
	{
		if (!Vortice.Direct3D12.D3D12.IsSupported(adapter, FeatureLevel.Level_11_0))
		{
			return false;
		}
		if (Settings.Instance.EnableDX11On12.HasValue)
		{
			return Settings.Instance.EnableDX11On12.Value;
		}
		return adapter.Description.VendorId == 4318 && (adapter.Description.DeviceId == 10370 || adapter.Description.DeviceId == 10400);
	}

	/// <summary>
	/// Hides the host while the render size is 1x1. The right and bottom margins place the scaled
	/// render area inside the host, for example 1920 - 150 - 800 * 1.5 = 570 on the right.
	/// </summary>
	private void UpdateHostLayout()
	{
		hostControl.Visible = GetRenderSize().czy * GetRenderSize().czz > 1;
		hostControl.Margin = new System.Windows.Forms.Padding(renderOffset.czy, renderOffset.czz, (int)(hostSize.czy - renderOffset.czy - GetRenderSize().czy * dpiScale), (int)(hostSize.czz - renderOffset.czz - GetRenderSize().czz * dpiScale));
	}

	/// <summary>
	/// The largest int serves as the budget, where DrawFrame assigns the scheduler's polygon
	/// budget.
	/// </summary>
	private RenderableEntry CreateCaptureEntry(RenderableEntry source)
	{
		return new RenderableEntry
		{
			owner = this,
			renderable = source.renderable,
			sortKey = int.MaxValue
		};
	}

	private sealed class RenderableEntry : RenderableState
	{
		public IRenderable2 renderable;
		public ViewRenderer owner;
		public int sortIndex;

		public RenderableEntry()
		{
			index = 0;
			frameCount = 0;
			isInitialized = isQueued = false;
		}

		/// <summary>
		/// Resets only index and queue state for every entry and unbinds targets, keeping frame
		/// counts, initialization and the picture drawn so far.
		/// </summary>
		public override void ResetOrdering()
		{
			foreach (RenderableEntry entry in owner.renderables)
			{
				entry.index = 0;
				entry.isQueued = false;
			}
			owner.stateTracker.UnbindTargets();
		}

		/// <summary>
		/// Unlike ResetOrdering, it also zeroes frame counts and initialization, and it clears the
		/// scene and depth targets so drawing starts from an empty picture.
		/// </summary>
		public override void ResetFrameState()
		{
			foreach (RenderableEntry entry in owner.renderables)
			{
				entry.frameCount = 0;
				entry.index = 0;
				entry.isInitialized = entry.isQueued = false;
			}
			owner.ClearSceneTarget();
			owner.stateTracker.UnbindTargets();
		}

		/// <summary>
		/// Reads the owner's current fields at call time, so during CaptureImage it binds the
		/// capture targets.
		/// </summary>
		public override void BindTargets()
		{
			owner.stateTracker.BindSceneTargets(owner.renderTargets.GetDepthView(), owner.sceneTargetView);
		}

		public override bool AllInitialized()
		{
			return owner.renderables.All((RenderableEntry entry) => entry.isInitialized);
		}

		/// <summary>
		/// True only when exactly one renderable reports IsActive.
		/// </summary>
		public override bool HasSingleMatch()
		{
			return owner.renderables.Where((RenderableEntry entry) => entry.renderable.IsActive()).Count() == 1;
		}
	}

	public delegate void RenderCallback();

	/// <summary>
	/// Per-renderable progress passed to IRenderable2.RenderFrame. The abstract methods let a
	/// renderable query or reset the state shared by all entries of its owner.
	/// </summary>
	public abstract class RenderableState
	{
		public int frameCount;
		public int index;
		public bool isInitialized;
		public bool isQueued;
		/// <summary>
		/// Set each frame to the polygon budget for that renderable's pass.
		/// </summary>
		public int sortKey;
		public abstract bool HasSingleMatch();
		public abstract bool AllInitialized();
		public abstract void BindTargets();
		public abstract void ResetOrdering();
		public abstract void ResetFrameState();
	}
}
