/*
 * Holds one node of a point-cloud level tree: its integer key, level and shared layer-size table
 * give a cube and an enclosing sphere, and the node lazily holds a decoded reader in a
 * thread-synchronised box. A caller asks RequestLoad to fill the box through the supplied loader
 * and optional post-processor, and ResetContent to dispose and empty it again. Visibility, load
 * flags, last-used frame and geometric error are plain state for the caller to drive.
 * UpdateGeometricError and IntersectsPlanes use the sphere to rank and cull nodes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using BimServer.Rendering.PointClouds.Contracts;

public sealed class CacheEntry
{
	/// <summary>
	/// Shared cell for the decoded reader; every change goes through Update, so loading,
	/// post-processing and reset each replace the value inside the box rather than assigning it
	/// directly.
	/// </summary>
	public readonly SyncBox<ScopedReader> Content = new SyncBox<ScopedReader>(null);

	private Func<byte[], int, int, ScopedReader> _loader;

	private bool _visible;

	private bool _loaded;

	private int _pointCount;

	private string _key;

	private int _level;

	private Vector34 _offset;

	private CacheEntry[] _children;

	private PointCloudLayerSet _scaleTable;

	private double _geometricError;

	private ulong _lastUsedFrame;

	public BoundingBox2 Bounds;

	public Vector4D Sphere;

	private Func<CacheEntry, ScopedReader, ScopedReader> _postProcessor;

	public bool IsPrepared;

	/// <summary>
	/// Bounds is a cube of edge ScaleTable().GetLayerSizes()[level] starting at the offset; e.g.
	/// edge 2 and key "1_0_3" give offset (2,0,6), bounds (2,0,6)-(4,2,8) and a sphere radius of
	/// sqrt(12)/2 ≈ 1.73.
	/// </summary>
	public CacheEntry(string key, int level, PointCloudLayerSet scaleTable, Func<byte[], int, int, ScopedReader> loader, CacheEntry[] children = null, Func<CacheEntry, ScopedReader, ScopedReader> postProcessor = null)
	{
		SetKey(key);
		SetLevel(level);
		SetScaleTable(scaleTable);
		_loader = loader;
		// A key equal to the resolved string gets a zero offset instead of being parsed; any other
		// key must hold three numeric parts.
		SetOffset(key != StringResolver.GetString(1490413857) ? ParseOffset(key, scaleTable.GetLayerSizes()[level]) : new Vector34(0f, 0f, 0f));
		SetChildren(children);
		Bounds = new BoundingBox2(Offset().ToDouble(), Offset().ToDouble() + new Vector3(ScaleTable().GetLayerSizes()[Level()], ScaleTable().GetLayerSizes()[Level()], ScaleTable().GetLayerSizes()[Level()]));
		// Radius is half the box diagonal, so the sphere fully encloses the cube.
		Sphere = new Vector4D(Bounds.Center(), (Bounds.Max - Bounds.Min).Length() * 0.5);
		SetLastUsedFrame(0uL);
		_postProcessor = postProcessor;
	}

	public bool IsVisible()
	{
		return _visible;
	}

	public void SetVisible(bool visible)
	{
		_visible = visible;
	}

	public bool IsLoaded()
	{
		return _loaded;
	}

	public void SetLoaded(bool loaded)
	{
		_loaded = loaded;
	}

	public int PointCount()
	{
		return _pointCount;
	}

	private void SetPointCount(int count)
	{
		_pointCount = count;
	}

	public string Key()
	{
		return _key;
	}

	private void SetKey(string key)
	{
		_key = key;
	}

	public int Level()
	{
		return _level;
	}

	private void SetLevel(int level)
	{
		_level = level;
	}

	public Vector34 Offset()
	{
		return _offset;
	}

	private void SetOffset(Vector34 offset)
	{
		_offset = offset;
	}

	public CacheEntry[] Children()
	{
		return _children;
	}

	private void SetChildren(CacheEntry[] children)
	{
		_children = children;
	}

	public PointCloudLayerSet ScaleTable()
	{
		return _scaleTable;
	}

	private void SetScaleTable(PointCloudLayerSet scaleTable)
	{
		_scaleTable = scaleTable;
	}

	public double GeometricError()
	{
		return _geometricError;
	}

	public void SetGeometricError(double error)
	{
		_geometricError = error;
	}

	public ulong LastUsedFrame()
	{
		return _lastUsedFrame;
	}

	public void SetLastUsedFrame(ulong frame)
	{
		_lastUsedFrame = frame;
	}

	/// <summary>
	/// Stricter than HasContent: the reader's source must also report ready and not disposed.
	/// </summary>
	public bool HasUsableContent()
	{
		ScopedReader reader = Content.Get();
		if (reader != null && reader.source != null)
		{
			return reader.source.IsReady() && !reader.source.IsDisposed();
		}
		return false;
	}

	public bool HasContent()
	{
		ScopedReader reader = Content.Get();
		return reader != null && reader.source != null;
	}

	public bool HasPostProcessor()
	{
		return _postProcessor != null;
	}

	/// <summary>
	/// Returns at once when there is no loader or a reader is already present, so repeated calls do
	/// not reload; call ResetContent first to force a reload.
	/// </summary>
	public void RequestLoad(Context2 context, string fname, ref byte[] buffer, ref byte[] cumSizeBuffer)
	{
		if (_loader == null || HasContent())
		{
			return;
		}
		Action<byte[], int, int> action = delegate(byte[] data, int offset, int count)
		{
			// The callback ignores chunks whose offset is 0 or negative, leaving the content
			// unchanged.
			if (offset > 0)
			{
				Content.Update((ScopedReader previous) => _loader(data, offset, count));
				if (_postProcessor != null)
				{
					// The post-processor runs on the freshly loaded reader and its result replaces
					// it in the box.
					Content.Update((ScopedReader loaded) => _postProcessor(this, loaded));
				}
				// The point count is the loaded reader's position, or 0 when the box ended up
				// empty.
				SetPointCount((!(Content.Get() is ScopedReader reader)) ? 0 : reader.position);
			}
		};
		context.ProcessPoints(this, action, fname, ref buffer, ref cumSizeBuffer);
	}

	/// <summary>
	/// The old reader is disposed inside the update and replaced by null, after which HasContent is
	/// false and RequestLoad may load again.
	/// </summary>
	public void ResetContent()
	{
		Content.Update((ScopedReader content) =>
		{
			content?.Dispose();
			return null;
		});
	}

	/// <summary>
	/// Returns true when the sphere lies wholly beyond at least one plane; an empty list yields
	/// false.
	/// </summary>
	public bool IntersectsPlanes(List<Line3> planes)
	{
		if (planes.Count == 0)
		{
			return false;
		}
		return planes.Any(IsBeyondPlane);
	}

	/// <summary>
	/// Error = (screenHeight/2) * radius / ((1/M22) * distance from sphere centre to the view
	/// translation); e.g. height 1000, M22 = 2, radius 1, distance 10 gives 500 / 5 = 100.
	/// </summary>
	public void UpdateGeometricError(int screenHeight, Matrix4x4 view, Matrix4x4 projection)
	{
		double num = 1.0 / projection.M22;
		double num2 = (double)screenHeight / 2.0;
		double w = Sphere.W;
		double num3 = num;
		Vector3 zkf = Sphere.XYZ;
		double num4 = num2 * (w / (num3 * zkf.Distance(new Vector3(view.M41, view.M42, view.M43))));
		SetGeometricError(num4);
		if (Level() == 0)
		{
			// Level-0 nodes get 1 + error squared instead, so 100 becomes 10001.
			SetGeometricError(1.0 + Math.Pow(GeometricError(), 2.0));
		}
	}

	/// <summary>
	/// Splits the key on '_' and scales the first three parts; invariant culture makes "1.5" parse
	/// the same on any locale, and fewer than three parts throws IndexOutOfRangeException.
	/// </summary>
	private static Vector34 ParseOffset(string key, double scale)
	{
		string[] array = key.Split('_');
		return new Vector34((float)scale * float.Parse(array[0], CultureInfo.InvariantCulture), (float)scale * float.Parse(array[1], CultureInfo.InvariantCulture), (float)scale * float.Parse(array[2], CultureInfo.InvariantCulture));
	}

	public static CacheEntry FromProcessingNode(PointCloudProcessingNode node, PointCloudLayerSet scaleTable, Func<byte[], int, int, ScopedReader> loader, Func<CacheEntry, ScopedReader, ScopedReader> postProcessor)
	{
		// Builds the whole subtree eagerly, passing the same scale table, loader and
		// post-processor to every descendant.
		return new CacheEntry(node.Key, node.Layer, scaleTable, loader, node.Children.Select((PointCloudProcessingNode child) => FromProcessingNode(child, scaleTable, loader, postProcessor)).ToArray(), postProcessor);
	}

	private bool IsBeyondPlane(Line3 plane)
	{
		// The sphere counts as beyond when the plane's distance for the negated centre is at least
		// the radius.
		return plane.Distance(-Sphere.XYZ) >= Sphere.W;
	}
}
