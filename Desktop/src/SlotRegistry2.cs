/*
 * Keeps named OverlayBatch entries, starting with a default entry created with int.MaxValue. A
 * null name sends an item to the default entry, and an unknown name gets a new batch built with
 * the next value of _entryIndex. The Try methods add the item first and then check the entry's
 * count against a limit. The default entry's limit is one times the base maximum, and other
 * entries use MinSegmentCount times it. When a count is over the limit they set a formatted
 * message and return false, and the item stays added.
 */
using System.Collections.Generic;
using System.Linq;
using System.Numerics;

public sealed class SlotRegistry2
{
	/// <summary>
	/// Grows with each entry created. Reset does not restore it.
	/// </summary>
	private int _entryIndex;

	private Dictionary<string, OverlayBatch> entries = new Dictionary<string, OverlayBatch>() {
		{ OverlayBatch.DefaultStyleName, new OverlayBatch(int.MaxValue) }
	};

	public static readonly int DefaultCapacity = 8;

	public IEnumerable<OverlayBatch> GetOrderedEntries()
	{
		// Leaves out the default entry and orders the rest by MaxCount.
		return entries.Keys.Where(name => name != OverlayBatch.DefaultStyleName).Select(GetEntry).OrderBy(entry => entry.MaxCount);
	}

	public OverlayBatch GetDefaultEntry()
	{
		return entries[OverlayBatch.DefaultStyleName];
	}

	public int GetCustomCount()
	{
		// Assumes the default entry is present, so only the named entries are counted.
		return entries.Count - 1;
	}

	public bool HasEntry(string name)
	{
		return entries.ContainsKey(name);
	}

	public bool IsEntryEmpty(string name)
	{
		return HasEntry(name) && entries[name].IsEmpty();
	}

	public void EnsureEntry(string name, SceneOverlayRenderer renderer)
	{
		if (!HasEntry(name))
		{
			if (renderer.IsLayerVisible(name))
			{
				renderer.IsLayerHidden(name);
			}

			// The entry is created only when the name is missing, so repeated calls keep the
			// existing batch.
			entries[name] = new OverlayBatch(_entryIndex++);
		}
	}

	public void ConfigureEntry(string name, SceneOverlayRenderer renderer, string text, Vector3 position, Vector2D offset, int order, Extent extent, Vector34 from, Vector34 to, bool firstFlag, bool secondFlag)
	{
		if (name != null)
		{
			EnsureEntry(name, renderer);
		}

		entries[name ?? OverlayBatch.DefaultStyleName].AddContour(text, position, offset, order, extent, from, to, firstFlag, secondFlag);
	}

	public bool TryConfigureEntry(string name, SceneOverlayRenderer renderer, TextureLoader textureLoader, Matrix4x4 transform, Vector4D tint, Desktop.Commands.OverlayDepthMode overlayDepthMode, out string statusMessage)
	{
		if (name != null)
		{
			EnsureEntry(name, renderer);
		}

		name = name ?? OverlayBatch.DefaultStyleName;

		entries[name].AddText(textureLoader, transform, tint, overlayDepthMode);

		statusMessage = null;

		// For example, a named entry allows MinSegmentCount × MaxTextLength texts, and the default
		// entry allows MaxTextLength.
		var limit = (name == OverlayBatch.DefaultStyleName ? 1 : OverlayBatch.MinSegmentCount) * OverlayBatch.MaxTextLength;

		if (entries[name].TextCount > limit)
		{
			statusMessage = string.Format(StringResolver.GetString(1490378521), limit, entries[name].TextCount);

			return false;
		}

		return true;
	}

	public void ConfigureEntryScale(string name, SceneOverlayRenderer renderer, TextureLoader textureLoader, Vector34 position, int count, float scale, Vector4 color, Desktop.Commands.OverlayDepthMode overlayDepthMode)
	{
		if (name != null)
		{
			EnsureEntry(name, renderer);
		}

		entries[name ?? OverlayBatch.DefaultStyleName].AddShape(textureLoader, position, count, scale, color, overlayDepthMode);
	}

	public bool TryApplyIndexedEntry(string name, SceneOverlayRenderer renderer, Vector34[] vertices, int[] indices, CameraBuffer camera, Vector4 color, Desktop.Commands.OverlayDepthMode overlayDepthMode, out string statusMessage)
	{
		if (name != null)
		{
			EnsureEntry(name, renderer);
		}

		name = name ?? OverlayBatch.DefaultStyleName;

		entries[name].AddMesh(vertices, indices, camera, color, overlayDepthMode);

		statusMessage = null;

		// TryApplyEntry uses the same triangle limit, so meshes and sprites count against one
		// total.
		var limit = (name == OverlayBatch.DefaultStyleName ? 1 : OverlayBatch.MinSegmentCount) * OverlayBatch.MaxIndexCount;

		if (entries[name].TriangleCount > limit)
		{
			statusMessage = string.Format(StringResolver.GetString(1490378434), limit, entries[name].TriangleCount);

			return false;
		}

		return true;
	}

	public bool TryApplyEntry(string name, SceneOverlayRenderer renderer, BatchBase batch, CameraBuffer camera, Vector4 color, Desktop.Commands.OverlayDepthMode overlayDepthMode, out string statusMessage)
	{
		if (name != null)
		{
			EnsureEntry(name, renderer);
		}

		name = name ?? OverlayBatch.DefaultStyleName;

		entries[name].AddSprite(batch, camera, color, overlayDepthMode);

		statusMessage = null;

		var limit = (name == OverlayBatch.DefaultStyleName ? 1 : OverlayBatch.MinSegmentCount) * OverlayBatch.MaxIndexCount;

		if (entries[name].TriangleCount > limit)
		{
			statusMessage = string.Format(StringResolver.GetString(1490378434), limit, entries[name].TriangleCount);

			return false;
		}

		return true;
	}

	public bool TryApplyEntryRange(string name, SceneOverlayRenderer renderer, Vector34 start, Vector34 end, Vector4 color, Desktop.Commands.OverlayDepthMode overlayDepthMode, float width, List<float> range, out string statusMessage)
	{
		if (name != null)
		{
			EnsureEntry(name, renderer);
		}

		name = name ?? OverlayBatch.DefaultStyleName;

		entries[name].AddDashedLine(start, end, color, overlayDepthMode, width, range);

		statusMessage = null;

		var limit = (name == OverlayBatch.DefaultStyleName ? 1 : OverlayBatch.MinSegmentCount) * OverlayBatch.MaxVertexCount;

		if (entries[name].DashedLineCount > limit)
		{
			statusMessage = string.Format(StringResolver.GetString(1490378370), limit, entries[name].DashedLineCount);

			return false;
		}

		return true;
	}

	public long GetEntryLongValue(string name)
	{
		if (!HasEntry(name))
		{
			return 0L;
		}

		// Returns 0 for a name that has no entry.
		return entries[name].Hash;
	}

	public IEnumerable<string> GetEntryNames()
	{
		return entries.Keys;
	}

	/// <summary>
	/// The other registry must hold the name, otherwise the dictionary lookup throws.
	/// </summary>
	public void CopyEntryFrom(string name, SlotRegistry2 other)
	{
		if (HasEntry(name))
		{
			entries[name].Reset();
			// Resets the current batch and gives its MaxCount to the incoming batch, so the
			// incoming batch takes over the ordering place.
			other.entries[name].MaxCount = entries[name].MaxCount;
		}

		// An empty incoming batch removes the named entry here. The default entry is never
		// removed.
		if (other.entries[name].IsEmpty() && name != OverlayBatch.DefaultStyleName)
		{
			entries.Remove(name);
			return;
		}

		// Both registries then refer to the same OverlayBatch object.
		entries[name] = other.entries[name];
	}

	public void ResetEntry(string name)
	{
		if (HasEntry(name))
		{
			entries[name].Reset();
		}

		// The old batch is reset and replaced by a new one built with the next index, even when
		// the name was missing.
		entries[name] = new OverlayBatch(_entryIndex++);
	}

	public void Reset()
	{
		foreach (OverlayBatch entry in entries.Values)
		{
			entry.Reset();
		}

		// The default entry is rebuilt with int.MaxValue, and every named entry is dropped.
		entries = new Dictionary<string, OverlayBatch>() {
			{ OverlayBatch.DefaultStyleName, new OverlayBatch(int.MaxValue) }
		};
	}

	private OverlayBatch GetEntry(string name)
	{
		return entries[name];
	}
}
