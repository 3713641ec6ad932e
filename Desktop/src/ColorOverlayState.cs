/*
 * Holds one packed colour per model element and turns it into the array the renderer uploads.
 * Loaders write the base layer _rawColours, usually from decompressed server filter bytes copied
 * into uint arrays. These are the ApplyLoadedColors overloads, ApplyRangeColors and
 * ApplySelectionFilter. RecomputeRenderColours then copies that layer into Colors and applies
 * selection, overrides, highlights, mask and hidden ids on top. Resize allocates Colors and
 * _rawColours together at one length, which the layering loops rely on. HasChanged hashes the
 * result so callers can decide when to push it to a ShaderBuffer sized with EnsureBuffer.
 */
using Desktop.RPC;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using Vortice.Direct3D11;
using Vortice.DXGI;

/// <summary>
/// A class representing the colouration of the 3d building (or infrastructure) model
/// </summary>
public sealed class ColorOverlayState
{
	/// <summary>
	/// Resize and Reset give every element this colour. BlendInRenderColours skips fetched entries
	/// equal to it, so in a fetched map it means no colour for that element.
	/// </summary>
	const uint DefaultColour = 0x0F000000;
	/// <summary>
	/// Marker in ColorOverrides meaning keep the colour beneath; any other entry, including 0,
	/// replaces the element's colour in Colors.
	/// </summary>
	const uint NoOverride = 0x0F000001;

	/// <summary>
	/// Hash stored by HasChanged whenever it reports a change; the full check compares against it.
	/// </summary>
	ulong _lastRenderHash;
	public uint[] Colors;
	/// <summary>
	/// Base layer before selection, overrides, highlights, mask and hiding are applied; Resize
	/// allocates it with Colors at the same length.
	/// </summary>
	uint[] _rawColours;
	internal MeshletBuilder heatmapModel;
	/// <summary>
	/// Static, so one set of enabled flags is shared by every instance; written by SetEnabledFlags
	/// and read by CountEnabledVisible.
	/// </summary>
	static bool[] _flatState;
	int[] _highlightIds;
	uint[] _highlightColours;
	/// <summary>
	/// When set, every other element has its top byte cleared in Colors.
	/// </summary>
	int? _selection;
	public uint[] ColorOverrides;
	public uint[] ColorMask;
	/// <summary>
	/// Set true after in-place edits (ApplyRangeColors, ApplySelectionFilter) and false after a
	/// fresh load, Resize or Reset.
	/// </summary>
	bool _isDirty;
	public MeshletBuilder.MeshletInfo[] ranges;
	/// <summary>
	/// Resize and Reset set this to null; SetSelectionFromItems fills it only while it is null.
	/// </summary>
	public ISet<int> allowedIndices;
	/// <summary>
	/// Multicast handler list, changed lock-free by AddChangedHandler and RemoveChangedHandler.
	/// </summary>
	Action<bool> _changed;
	/// <summary>
	/// Forces the next HasChanged call to return true; starting true makes the first call report a
	/// change.
	/// </summary>
	bool _renderPending = true;
	/// <summary>
	/// Keyed by filter string; each value pairs a context key (handle plus version hash) with the
	/// fetched colours. FetchColours keeps it at 15 entries or fewer.
	/// </summary>
	readonly Dictionary<string, (string, uint[])> _globalColourCache = new Dictionary<string, (string, uint[])>();
	/// <summary>
	/// Hidden element ids; only ids passing IsAnObject are stored.
	/// </summary>
	readonly HashSet<int> _disabled = new HashSet<int>();
	DateTime _loadTime = DateTime.MinValue;

	public ColorOverlayState()
	{
		// Initialize or Resize must run before any method that reads _rawColours or Colors.
		Colors = _rawColours = null;
	}

	public void SetSizeFromItems(ContextLoader loader, bool enabled)
	{
		if (enabled && loader.IsLoaded() && CollectionHelpers.HasElements(loader.loadedItems))
		{
			// Sizes the arrays so every Level + Id is a valid index. Example: items (Level 0, Id
			// 9) and (Level 2, Id 5) give max(10, 8) = 10 entries. Nothing happens when disabled,
			// not loaded or empty.
			var max = loader.loadedItems.Max(item => item.Level + item.Id + 1);
			Resize(max);
		}
	}

	public static void SetEnabledFlags(uint[] flat)
	{
		// One flag per input entry, true only where the value is exactly 1.
		_flatState = new bool[flat.Length];
		for (var i = 0; i < _flatState.Length; i++)
			_flatState[i] = flat[i] == 1;
	}

	public bool IsDirty() => _isDirty;

	void SetDirty(bool v) => _isDirty = v;

	/// <summary>
	/// Ensures the number of objects matches the given value
	/// If actually resized, this ends up clearing all colours
	/// </summary>
	public bool Resize(int size)
	{
		// Range data and the allowed set are dropped on every call, even when the size is
		// unchanged, so ComputeRanges and SetSelectionFromItems rebuild them next time.
		ranges = null;
		allowedIndices = null;

		// Only a size change reallocates and refills with DefaultColour. Overrides, highlights,
		// mask and hidden ids are kept; RecomputeRenderColours clips each to the new length.
		if (Colors == null || Colors.Length != size)
		{
			Colors = new uint[size];
			_rawColours = new uint[Colors.Length];

			for (var i = 0; i < Colors.Length; i++)
				Colors[i] = _rawColours[i] = DefaultColour;

			SetDirty(false);
			return true;
		}

		return false;
	}

	public static void EnsureBuffer(ref ShaderBuffer buffer, int capacity)
	{
		// Recreates the buffer when missing or of another capacity, disposing the old one first;
		// the ref parameter hands the new instance back.
		if (buffer == null || buffer.Capacity != capacity)
		{
			buffer?.Dispose();
			buffer = new ShaderBuffer(capacity);
		}
	}

	public static void UploadBuffer(ShaderBuffer buffer, uint[] colourData)
	{
		var deviceContext = GraphicsDevice.Device11.ImmediateContext;

		// A null box makes UpdateSubresource write the whole resource from colourData on the
		// immediate context.
		deviceContext.UpdateSubresource(colourData, buffer.Buffer, 0, 0, 0, null);
	}

	/// <summary>
	/// Index 0 is excluded; valid ids run from 1 to Colors.Length - 1.
	/// </summary>
	public bool IsValidIndex(int id) => id > 0 && id < Colors.Length;

	/// <summary>
	/// Returns 0 when nothing is selected, which IsValidIndex never accepts.
	/// </summary>
	public int GetSelectedIndex() => _selection.GetValueOrDefault(0);

	public void SetSelectedIndex(int id, string value)
	{
		// Selecting the same id again does nothing, so there is no recompute and no forced upload.
		if (!_selection.HasValue || _selection.Value != id)
		{
			_renderPending = true;
			_selection = id;
			RecomputeRenderColours();
		}
	}

	public List<int> GetHiddenIndices() => _disabled.ToList();

	public void SetHiddenIndices(IEnumerable<int> disabledObjectIds)
	{
		_renderPending = true;
		_disabled.Clear();
		// Ids outside 1 to Colors.Length - 1 are dropped and duplicates collapse in the set.
		_disabled.UnionWith(disabledObjectIds.Where(IsAnObject));
		RecomputeRenderColours();
	}

	public bool IsHidden(int id) => _disabled.Contains(id);

	public IEnumerable<int> GetHighlightIndices() => _highlightIds;

	public IEnumerable<uint> GetHighlightColors() => _highlightColours;

	public void SetHighlights(int[] objIds, uint[] objColours)
	{
		// Both arrays are kept by reference and paired by position: colour i goes to element id i.
		// With colours null, every highlighted element gets one fixed colour.
		_highlightIds = objIds;
		_highlightColours = objColours;
		RecomputeRenderColours();
	}

	public void SetHighlightsOrClear(int[] objIds, uint[] objColours)
		=> SetHighlights(objIds != null && objIds.Length != 0 ? objIds : null, objColours != null && objColours.Length != 0 ? objColours : null);

	public void Reset()
	{
		// Clears the colour cache and hidden ids and returns every base colour to DefaultColour
		// while keeping the current size.
		_globalColourCache.Clear();
		_disabled.Clear();

		for (var i = 0; i < _rawColours.Length; i++)
		{
			_rawColours[i] = DefaultColour;
		}

		SetDirty(false);

		// RecomputeRenderColours runs after the selection, highlights and overrides are cleared,
		// so Colors no longer reflects them.
		ColorMask = null;
		_renderPending = true;
		_highlightIds = null;
		_highlightColours = null;
		_selection = null;
		ColorOverrides = null;
		ranges = null;
		allowedIndices = null;
		RecomputeRenderColours();
	}

	public void Initialize(int cs)
	{
		// Example: 0 becomes 1. Resize allocates if needed and Reset then clears every layer;
		// Reset alone never reallocates.
		cs = System.Math.Max(cs, 1);

		Resize(cs);
		Reset();
	}

	public void AddChangedHandler(Action<bool> onDone)
	{
		// Delegate.Combine builds a new list from a snapshot. CompareExchange installs it only if
		// _changed still equals that snapshot; after a race the loop retries from the value
		// another thread installed.
		var current = _changed;
		Action<bool> previous;
		do
		{
			previous = current;
			var replacedWith = (Action<bool>)Delegate.Combine(previous, onDone);
			current = Interlocked.CompareExchange(ref _changed, replacedWith, previous);
		} while ((object)current != (object)previous);
	}

	public void RemoveChangedHandler(Action<bool> handler)
	{
		// Same retry loop using Delegate.Remove; removing a handler that is not present leaves the
		// list as it was.
		var current = _changed;
		Action<bool> previous;
		do
		{
			previous = current;
			var replacedWith = (Action<bool>)Delegate.Remove(previous, handler);
			current = Interlocked.CompareExchange(ref _changed, replacedWith, previous);
		} while ((object)current != (object)previous);
	}

	public int CountEnabledVisible()
	{
		var n = 0;

		{
			// Only the overlapping prefix of the flags and Colors is counted, and 0 is returned
			// when either is null. An element counts when enabled with a nonzero top byte.
			var limit = System.Math.Min(_flatState?.Length ?? 0, Colors?.Length ?? 0);
			for (var i = 0; i < limit; i++)
				if (_flatState[i] && (Colors[i] & 0xFF000000) != 0)
					n++;
		}

		return n;
	}

	uint[] FetchColours(string extraRpc, int persp, bool doExtra)
	{
		{
			// Fetches a colour array for a filter string through a cache, padded to at least persp
			// entries; returns an empty array when no context is set.
			if (Desktop.Settings.Context == null || Desktop.Settings.Context.Handle == null)
				return new uint[0];

			// The regex strips every non-hex character; if nothing remains, no request is made.
			if (string.IsNullOrEmpty(extraRpc) || Regex.Replace(extraRpc, @"[^\da-fA-F]", string.Empty) == "")
				return new uint[0];
		}

		byte[] bytesRaw;
		uint[] colours;
		// Cache entries match only this context handle and version hash, so a new model version
		// refetches.
		var key = Desktop.Settings.Context.Handle + "." + Desktop.Settings.Context.VersionHash.ToString();
		if (_globalColourCache.TryGetValue(extraRpc, out var cachedColours))
		{
			// A cached array is reused only when it is long enough for persp and comes from the
			// same context; otherwise it is dropped and fetched again.
			if (cachedColours.Item2.Length >= persp && cachedColours.Item1 == key)
				return cachedColours.Item2;

			_globalColourCache.Remove(extraRpc); // not a match, refetch
		}

		var rpc = ClientFactory.CreateDefaultClient();
		var unique3dContext = Desktop.Settings.Context.Handle;
		var modelCounter3dContxt = Desktop.Settings.Context.VersionHash;
		// doExtra false passes -1 as the last argument; true passes null.
		bytesRaw = ValueRule.Decompress(
			rpc.GetElementFilterBytes(
				unique3dContext, modelCounter3dContxt, null, extraRpc, doExtra ? (int?)null : -1));

		// Example: 40 bytes and persp 16 give max(10, 16) = 16 entries, with the last 6 left at 0.
		colours = new uint[Math.Max(bytesRaw.Length / 4, persp)];
		Buffer.BlockCopy(bytesRaw, 0, colours, 0, bytesRaw.Length);
		// Removes the first enumerated entries until fewer than 15 remain, so after the Add the
		// cache holds at most 15.
		while (_globalColourCache.Count >= 15)
		{
			_globalColourCache.Remove(_globalColourCache.First().Key);
		}

		_globalColourCache.Add(extraRpc, (key, colours));

		return colours;
	}

	public uint[] GetColorsForKey(string rpcModule)
	{
		// Works on a copy, so _rawColours is not changed.
		var base0 = new uint[_rawColours.Length];
		for (var i = 0; i < _rawColours.Length; i++)
			base0[i] = _rawColours[i];

		BlendInRenderColours(base0, rpcModule);
		return base0;
	}

	public uint[][] LoadColorSets(string rpcModuleOne, string rpcModuleTwo)
	{
		var count = 2;
		var res = new uint[count][];
		// Copies the base layer twice in parallel, then blends a different map into each copy;
		// _rawColours stays as it was.
		Parallel.For(0, count, i =>
		{
			res[i] = new uint[_rawColours.Length];
			for (var j = 0; j < _rawColours.Length; j++)
				res[i][j] = _rawColours[j];
		});

		BlendInRenderColours(res[0], rpcModuleOne);
		BlendInRenderColours(res[1], rpcModuleTwo);

		return res;
	}

	public uint[][] LoadColorSets(int simpleIdxOne, int simpleIdxTwo, string rpcModuleOne, string rpcModuleTwo)
	{
		var simpleIdxs = new List<int>
		{
			simpleIdxOne,
			simpleIdxTwo
		};
		var result = new uint[simpleIdxs.Count][];

		// Each index uses its own client and writes its own slot, so the parallel loop shares no
		// writable state.
		Parallel.For(0, simpleIdxs.Count, simpleIndex =>
		{
			var simpleIdx = simpleIdxs[simpleIndex];
			var fetched = ValueRule.Decompress(ClientFactory.CreateDefaultClient().GetElementFilterBytes(Desktop.Settings.Context.Handle,
				Desktop.Settings.Context.VersionHash, simpleIdx, null, null));
			var colours = new uint[fetched.Length / 4];
			// Bytes past a multiple of 4 are dropped: 10 bytes give 2 colours from the first 8.
			Buffer.BlockCopy(fetched, 0, colours, 0, fetched.Length / 4 * 4);

			result[simpleIndex] = colours;
		});

		var maxLength = Math.Max(result[0].Length, result[1].Length);

		// The shorter array is zero-padded to the longer length.
		if (result[0].Length != result[1].Length)
		{
			Array.Resize(ref result[0], maxLength);
			Array.Resize(ref result[1], maxLength);
		}

		BlendInRenderColours(result[0], rpcModuleOne);
		BlendInRenderColours(result[1], rpcModuleTwo);
		// Sets this state to the loaded length. If that changes the size, base colours reset to
		// DefaultColour; the returned arrays are separate and keep their contents.
		Resize(maxLength);

		return result;
	}

	public uint[][] LoadColorSets(int[] simpleIdxs, string rpcModule)
	{
		var result = new uint[simpleIdxs.Length][];

		// Same per-index fetch as the two-filter overload for any count, with at most three
		// requests running at once.
		Parallel.For(0, simpleIdxs.Length, new ParallelOptions { MaxDegreeOfParallelism = 3 }, simpleIndex =>
		{
			var simpleIdx = simpleIdxs[simpleIndex];
			var fetched = ValueRule.Decompress(ClientFactory.CreateDefaultClient().GetElementFilterBytes(Desktop.Settings.Context.Handle,
				Desktop.Settings.Context.VersionHash, simpleIdx, null, null));
			var colours = new uint[fetched.Length / 4];
			Buffer.BlockCopy(fetched, 0, colours, 0, fetched.Length / 4 * 4);

			result[simpleIndex] = colours;
		});

		// put all the arrays the same dimension
		var max = result.Select(arr => arr.Length).Max();
		for (var i = 0; i < result.Length; i++)
			if (result[i].Length != max)
				Array.Resize(ref result[i], max);

		// Every padded array is blended with the same map.
		for (var i = 0; i < result.Length; i++)
			BlendInRenderColours(result[i], rpcModule);

		Resize(max);

		return result;
	}

	public void ApplyLoadedColors(List<int> simpleIdxs, string extraRpc, int? caseIdx, int? variant, ContextLoader scene)
	{
		// Merges several filters into the base layer, optionally adding a second context's colours
		// and a case filter or constant colour. With one filter or fewer in total, the
		// single-filter overload does the work. Example: no ids and caseIdx 5 pass 5, one id 3
		// passes 3, none passes null.
		if (simpleIdxs.Count + (caseIdx.HasValue ? 1 : 0) <= 1)
		{
			var single = CollectionHelpers.HasElements(simpleIdxs) ? simpleIdxs[0] : caseIdx;
			ApplyLoadedColors(single, extraRpc, variant, scene);
			return;
		}

		var parts = new uint[simpleIdxs.Count][];
		var historyCounter = 0;
		Response3DContext hysteryContext = null;
		// historyCounter is the offset at which the second context's colours are placed in each
		// combined array.
		if (scene.IsLoaded())
			scene.GetState(out historyCounter, out hysteryContext);

		// The second context is queried only when its state is Available.
		var hasOverlay = hysteryContext != null && hysteryContext.StateProperties == Response3DContextReadinessEnum.Available;

		Parallel.For(0, simpleIdxs.Count, simpleIndex =>
		{
			var simpleIdx = simpleIdxs[simpleIndex];
			var fetched = ValueRule.Decompress(ClientFactory.CreateDefaultClient().GetElementFilterBytes(Desktop.Settings.Context.Handle,
				Desktop.Settings.Context.VersionHash, simpleIdx, null, variant));
			byte[] overlay = null;
			if (hasOverlay)
				overlay = ValueRule.Decompress(ClientFactory.CreateDefaultClient().GetElementFilterBytes(hysteryContext.Handle,
					hysteryContext.VersionHash, simpleIdx, null, variant));

			// Example: historyCounter 100 and 80 overlay bytes give 120 entries, with the overlay
			// at 100 to 119. The overlay is copied second, so it wins where the two overlap.
			var combined = new uint[overlay == null ? fetched.Length / 4 : historyCounter + overlay.Length / 4];
			Buffer.BlockCopy(fetched, 0, combined, 0, fetched.Length);
			if (overlay != null)
				Buffer.BlockCopy(overlay, 0, combined, historyCounter * 4, overlay.Length);

			parts[simpleIndex] = combined;
		});

		uint[] allColours = null;
		// A case layer applies when extraRpc is a real string (not null, empty or "null") or
		// caseIdx is given.
		if ((!string.IsNullOrEmpty(extraRpc) && extraRpc != "null") || caseIdx.HasValue)
		{
			// Without a second context, a string CanParseStride accepts fills every element with
			// that one colour and no request is made.
			if (!hasOverlay && CanParseStride(extraRpc, out var stride))
			{
				var length = Colors.Length;
				allColours = new uint[length];
				for (var i = 0; i < length; i++)
					allColours[i] = stride;
			}
			else
			{
				var response = ValueRule.Decompress(ClientFactory.CreateDefaultClient().GetElementFilterBytes(Desktop.Settings.Context.Handle,
					Desktop.Settings.Context.VersionHash, caseIdx, extraRpc, variant));
				byte[] priorityResult2d = null;
				if (hasOverlay)
					priorityResult2d = ValueRule.Decompress(ClientFactory.CreateDefaultClient().GetElementFilterBytes(hysteryContext.Handle,
						hysteryContext.VersionHash, caseIdx, extraRpc, null));

				var priorityPart2d = new uint[priorityResult2d == null ? response.Length / 4 : historyCounter + priorityResult2d.Length / 4];
				Buffer.BlockCopy(response, 0, priorityPart2d, 0, response.Length);
				if (priorityResult2d != null)
					Buffer.BlockCopy(priorityResult2d, 0, priorityPart2d, historyCounter * 4, priorityResult2d.Length);

				allColoursRawAssign(out allColours, priorityPart2d);
			}
		}

		// The longest part sets the size, so every part fits in the merge loop below.
		Resize(parts.Max(p => p.Length));

		// Starting from 0 means elements no part colours end at 0.
		for (var i = 0; i < _rawColours.Length; i++)
		{
			_rawColours[i] = 0;
		}

		// Later parts win where several give a nonzero colour, and zeros never overwrite. Example:
		// part 0 gives element 4 colour A, part 1 gives 0, part 2 gives B, so the result is B.
		for (var i = 0; i < parts.Length; i++)
		{
			var colours = parts[i];
			for (var j = 0; j < colours.Length; j++)
			{
				if (colours[j] != 0)
					_rawColours[j] = colours[j];
			}
		}

		if (allColours != null)
		{
			// The case colour set only recolours elements some part already made nonzero, so it
			// cannot bring back elements the parts left out. Entries past the end of
			// _rawColours are ignored.
			for (var i = 0; i < Math.Min(allColours.Length, _rawColours.Length); i++)
			{
				if (_rawColours[i] != 0)
					_rawColours[i] = allColours[i];
			}
		}

		// A fresh load counts as clean; only in-place edits set the dirty flag.
		SetDirty(false);
		RecomputeRenderColours();
	}

	static void allColoursRawAssign(out uint[] target, uint[] source) => target = source;

	public void ApplyLoadedColors(int? simpleIdx, string extraRpc, int? extraNum, ContextLoader scene)
	{
		if (Desktop.Settings.Context == null)
			return;

		byte[] response;
		byte[] priorityResult2d;
		int historyCounter;
		Response3DContext hysteryContext;

		// The server is queried when any of these holds: a simple index, an extraNum other than
		// -1, a loaded scene, or a string CanParseStride rejects. Only when all fail does stride
		// paint every element.
		if (simpleIdx.HasValue || (extraNum.HasValue && extraNum.GetValueOrDefault() != -1) || scene.IsLoaded() || !CanParseStride(extraRpc, out var stride))
		{
			response = ValueRule.Decompress(ClientFactory.CreateClientWithTimeout().GetElementFilterBytes(
				Desktop.Settings.Context.Handle, Desktop.Settings.Context.VersionHash, simpleIdx, extraRpc, extraNum));

			priorityResult2d = null;
			historyCounter = 0;
			if (scene.IsLoaded())
			{
				scene.GetState(out historyCounter, out hysteryContext);
				if (hysteryContext != null && hysteryContext.StateProperties == Response3DContextReadinessEnum.Available)
					priorityResult2d = ValueRule.Decompress(ClientFactory.CreateDefaultClient().GetElementFilterBytes(hysteryContext.Handle,
						hysteryContext.VersionHash, simpleIdx, extraRpc, extraNum));
			}

			// Grows the arrays when the response has more entries, which resets all base colours
			// before the copy. It never shrinks, so a shorter response leaves the old tail colours
			// in place.
			if (response.Length > _rawColours.Length * 4)
				Resize(response.Length / 4);

			// Example: historyCounter 50 and 40 overlay bytes need 60 entries.
			if (priorityResult2d != null && priorityResult2d.Length / 4 + historyCounter > _rawColours.Length)
				Resize(priorityResult2d.Length / 4 + historyCounter);

			{
				// Copies no more than the arrays' byte size, so excess bytes are cut.
				var limit = Math.Min(response.Length, _rawColours.Length * 4);
				Buffer.BlockCopy(response, 0, _rawColours, 0, limit);
			}

			// Second-context colours overwrite the main result from historyCounter onward.
			if (priorityResult2d != null)
				Buffer.BlockCopy(priorityResult2d, 0, _rawColours, historyCounter * 4, priorityResult2d.Length);
		}
		else
		{
			for (var i = 0; i < _rawColours.Length; i++)
			{
				_rawColours[i] = stride;
			}
		}

		{
			SetDirty(false);
			RecomputeRenderColours();
		}
	}

	public void ApplyLoadedColors(byte[] colours)
	{
		// Grows the arrays when the bytes hold more entries.
		if (colours.Length > _rawColours.Length * 4)
		{
			Resize(colours.Length / 4);
		}
		{
			var limit = Math.Min(colours.Length, _rawColours.Length * 4);
			Buffer.BlockCopy(colours, 0, _rawColours, 0, limit);
		}

		{
			// Adds 1 to every nonzero entry: 5 becomes 6, while 0 stays 0.
			var limit = _rawColours.Length;
			for (var i = 0; i < limit; i++)
				if (_rawColours[i] != 0)
					_rawColours[i]++;
		}

		SetDirty(false);
		RecomputeRenderColours();
	}

	public void ResetLoadTime() => _loadTime = DateTime.MinValue;

	void BlendInRenderColours(uint[] fillObjectIds, string colourByAreaMap)
	{
		// Null, empty or the text "null" leave the array untouched.
		if (string.IsNullOrEmpty(colourByAreaMap) || colourByAreaMap == "null" || colourByAreaMap == "")
		{
			return;
		}

		{
			var limit = fillObjectIds.Length;
			// FetchColours pads to limit with 0, which differs from DefaultColour, so elements
			// past the fetched data are set to 0. Only DefaultColour entries are skipped.
			var parseObjFill = FetchColours(colourByAreaMap, limit, false);
			for (var i = 0; i < Math.Min(parseObjFill.Length, limit); i++)
				if (parseObjFill[i] != DefaultColour)
					fillObjectIds[i] = parseObjFill[i];
		}
	}

	void RecomputeRenderColours()
	{
		// The layers below apply in a fixed order: selection, overrides, highlights, mask, hidden.
		// Each step sees the earlier results.
		for (var i = 0; i < _rawColours.Length; i++)
			Colors[i] = _rawColours[i];

		if (_selection.HasValue)
		{
			// Every element other than the selected one keeps its low three bytes but loses its
			// top byte.
			for (var i = 0; i < _rawColours.Length; i++)
				if (i != _selection.Value)
					Colors[i] &= 0x00FFFFFF;
		}

		if (ColorOverrides != null)
		{
			// Overrides apply by position up to the shorter length; a short override array leaves
			// the rest alone.
			var n = Math.Min(ColorOverrides.Length, Colors.Length);
			for (var i = 0; i < n; i++)
			{
				if (ColorOverrides[i] != NoOverride)
					Colors[i] = ColorOverrides[i];
			}
		}

		if (_highlightIds != null)
		{
			var limit = Math.Min(_highlightIds.Length, Colors.Length);
			for (var i = 0; i < limit; ++i)
			{
				var tmp = _highlightIds[i];
				// Ids must be 1 to length - 1 and still have a nonzero top byte. Elements dimmed
				// by the selection or zeroed by an override are therefore not highlighted.
				if (tmp > 0 && tmp < _rawColours.Length && (Colors[tmp] & 0xFF000000) > 0)
					Colors[tmp] = _highlightColours != null
						? _highlightColours[i]
						: 0x0F86E4BC;
			}
		}

		if (ColorMask != null)
		{
			var limit = Math.Min(ColorMask.Length, Colors.Length);
			for (var i = 0; i < limit; ++i)
			{
				// Elements still shown whose mask entry is 0 get an extra top-byte bit OR-ed in;
				// nonzero mask entries leave them unchanged.
				if (ColorMask[i] == 0 && (Colors[i] & 0xFF000000) > 0)
					Colors[i] |= 0x20000000;
			}
		}

		foreach (var disabledId in _disabled)
		{
			// Hidden ids run last, so hiding outranks selection, overrides, highlights and mask.
			if (disabledId < _rawColours.Length)
				Colors[disabledId] &= 0x00FFFFFF;
		}
	}

	uint Redgreen(float f)
	{
		float blendScale;
		// Values above 1 clamp to 1. Up to 0.5 the blend runs from green to yellow with scale 2f;
		// above 0.5 it runs from yellow to red with scale 2f - 1. Example: 0.75 gives scale 0.5,
		// so R 255, G 127, B 0.
		var val = Math.Min(f, 1f);
		if (val <= 0.5)
		{
			blendScale = 2f * val;
		}
		else
		{
			blendScale = 2f * val - 1f;
		}

		Color lower = val <= 0.5
			? Color.Green
			: Color.Yellow;
		Color upper = val <= 0.5
			? Color.Yellow
			: Color.Red;

		uint blendR = (uint)(lower.R * (1 - blendScale) + upper.R * blendScale);
		uint blendG = (uint)(lower.G * (1 - blendScale) + upper.G * blendScale);
		uint blendB = (uint)(lower.B * (1 - blendScale) + upper.B * blendScale);
		// R goes in the low byte, then G, then B, with top byte 0x0F; UnpackColor reads the same
		// order.
		return blendR + (blendG << 8) + (blendB << 16) + 0x0F000000; // byte ordering!
	}

	public void SetColorOverrides(int[] objIds, uint[] progressFractions, uint[] startedness,
		bool isFilled)
	{
		_renderPending = true;
		// A new array starts all 0, and entries are filled by position i, so objIds must not be
		// longer than the base layer. Entries past objIds.Length stay 0, which differs from
		// NoOverride and sets those elements to 0.
		ColorOverrides = new uint[_rawColours == null ? 0 : _rawColours.Length];

		if (objIds != null)
		{
			for (var i = 0; i < objIds.Length; i++)
			{
				// For a positive id, a nonzero progress entry takes priority over a nonzero
				// startedness entry. With both 0 the entry stays 0.
				if (objIds[i] > 0)
				{
					if (progressFractions[i] != 0)
					{
						ColorOverrides[i] = 0x0F25C4F7;
					}
					else if (startedness[i] != 0)
					{
						ColorOverrides[i] = 0x0F0066FF;
					}
				}
				else if (objIds[i] == 0)
				{
					// Id 0 keeps the colour beneath unless isFilled, which sets 0.
					if (isFilled)
					{
						ColorOverrides[i] = 0x0;
					}
					else
					{
						ColorOverrides[i] = NoOverride;
					}
				}
				else
				{
					// A negative id gets 0 when isFilled and a fixed colour otherwise.
					if (isFilled)
					{
						ColorOverrides[i] = 0x0;
					}
					else
					{
						ColorOverrides[i] = 0x0F808080;
					}
				}
			}
		}

		RecomputeRenderColours();
	}

	public void LoadColorMask(string key)
	{
		// The mask is padded to the base length. With no context it is an empty array, so no
		// element is marked.
		ColorMask = FetchColours(key, _rawColours.Length, false);
		RecomputeRenderColours();
	}

	public void ApplyRangeColors(float f)
	{
		// Runs only after ComputeRanges has built ranges.
		if (ranges == null)
			return;
		// First totals the weight of ranges whose element, at the index in PolyCount, has a
		// nonzero base colour.
		int processed = 0;
		foreach (var range in ranges)
		{
			if (_rawColours[range.PolyCount] != 0)
				processed += (int)range.Weight;
		}

		int found = 0;
		int stop = -1;
		float floatingMax = 0f;
		float floatingMin = float.MaxValue;
		{
			{
				// Example: total weight 200 and f 0.25 give count 50. The walk advances range by
				// range and stops once found passes 50. Min and max Area are taken only from
				// ranges still within the limit.
				var count = (int)(processed * f);
				while (found <= count && stop + 1 < ranges.Length)
				{
					var bI = ranges[++stop].PolyCount;
					if (_rawColours[bI] != 0)
					{
						var plus = (int)ranges[stop].Weight;
						found += plus;
						if (found <= count && plus != 0)
						{
							floatingMax = Math.Max(ranges[stop].Area, floatingMax);
							floatingMin = Math.Min(ranges[stop].Area, floatingMin);
						}
					}
				}

				// Example: areas from 10 to 30 give a span of 20 above 2, so area 20 maps to 0.5.
				// A span of 2 or less gives every coloured range 0.5, which Redgreen turns into
				// yellow.
				var scalarRange = 1f / (floatingMax - floatingMin);
				var strideRange = 2f;

				for (var index = 0; index < ranges.Length; index++)
				{
					var i = ranges[index].PolyCount;
					// Ranges before stop with a nonzero element get a gradient colour. All others,
					// including the range that crossed the limit, are set to 0.
					if (index < stop && _rawColours[i] != 0)
					{
						var native = ranges[index].Area;
						var gradientPercentage = strideRange < floatingMax - floatingMin ? (native - floatingMin) * scalarRange : 0.5f;

						_rawColours[i] = Redgreen(gradientPercentage);
					}
					else
					{
						_rawColours[i] = 0;
					}
				}

				// Marked dirty because the base layer was edited in place.
				SetDirty(true);
				RecomputeRenderColours();
			}
		}
	}

	public void ApplySelectionFilter()
	{
		if (allowedIndices == null)
			return;

		// Zeroes every base colour whose index is not in the allowed set.
		for (var i = 0; i < _rawColours.Length; i++)
		{
			if (!allowedIndices.Contains(i))
				_rawColours[i] = 0;
		}

		SetDirty(true);
		RecomputeRenderColours();
	}

	/// <summary>
	/// If a set of items was given, mark only those objects as permitted to exist in new colour computations
	/// </summary>
	internal void SetSelectionFromItems(List<TileRecord> permitted)
	{
		if (allowedIndices == null)
		{
			// The set from ElementSnapshot.FindDuplicates is built only while none exists, so a
			// different list has no effect until Resize or Reset clears it.
			allowedIndices = ElementSnapshot.FindDuplicates(permitted);
		}

		ApplySelectionFilter();
	}

	internal void ComputeRanges(float f, Containers modelLoader)
	{
		// Creates the builder on first use and builds ranges only when null, sized by Colors
		// length or 0; later calls just reapply f.
		if (heatmapModel == null)
			heatmapModel = new MeshletBuilder();

		if (ranges == null)
		{
			heatmapModel.BuildMeshlets(modelLoader, Colors?.Length ?? 0, ref ranges);
		}

		ApplyRangeColors(f);
	}

	// @formatter:off
	internal static string ParseXmlLayout(string flattened, out bool isMarked, out float? offSurveyFloatFromXml)
	{
		// Parses the layout, removes an optional offSurveyShift element and a myAnna marker, and
		// returns the remaining XML text. Malformed XML becomes LayoutParseException carrying the
		// parser's message.
		var x = new XmlDocument();
		try
		{
			x.LoadXml(flattened);
		}
		catch (XmlException xex)
		{
			throw new LayoutParseException(xex.Message);
		}

		var offSurveyTags = x.GetElementsByTagName("offSurveyShift");
		offSurveyFloatFromXml = null;
		var defaultOffSurveyValue = 0.15f;
		// The value is read only when exactly one element exists. With any attribute, "value" is
		// parsed with invariant culture so "0.2" reads the same in every locale; with none, 0.15
		// is used. Two or more leave it null and in place.
		if (offSurveyTags.Count == 1)
		{
			offSurveyFloatFromXml = offSurveyTags[0].Attributes.Count > 0
				? float.Parse(offSurveyTags[0].Attributes.GetNamedItem("value").Value,
					CultureInfo.InvariantCulture)
				: defaultOffSurveyValue;
			x.FirstChild.RemoveChild(offSurveyTags[0]);
		}

		// isMarked is true when at least one marker exists, but only the first one is removed.
		var markerTags = x.GetElementsByTagName("myAnna");
		isMarked = markerTags.Count > 0;
		if (isMarked)
		{
			x.FirstChild.RemoveChild(markerTags[0]);
		}

		return x.InnerXml;
	}
	// @formatter:on

	bool CanParseStride(string rpc, out uint stride)
	{
		string cols = "0x_100_";
		string bits = "_200_";

		// stride starts at DefaultColour, so callers get that value whenever the text is rejected.
		stride = DefaultColour;
		var lower = string.Concat((rpc ?? string.Empty).Where(c => !char.IsWhiteSpace(c))).ToLower();
		if (!lower.StartsWith(cols))
			return false;

		lower = lower.Substring(cols.Length);
		var shaft = lower.Substring(0, lower.IndexOf("xff"));
		if (shaft.Length < 1)
			return false;

		lower = lower.Substring(shaft.Length);
		if (!lower.StartsWith(bits) || lower.Length != bits.Length)
			return false;
		stride = Convert.ToUInt32(shaft);
		return true;
	}

	public static Vector4 UnpackColor(int cardinal)
	{
		// Splits a packed colour into 0 to 1 channels, R from the low byte and alpha from the top.
		// Example: 0x0F0000FF gives (1, 0, 0, 15/255).
		var red = (cardinal & 0xFF) / 255f;
		var green = ((cardinal >> 8) & 0xFF) / 255f;
		var blue = ((cardinal >> 16) & 0xFF) / 255f;
		var alpha = ((cardinal >> 24) & 0xFF) / 255f;
		var out1 = new Vector4(red, green, blue, alpha);

		return out1;
	}

	static ulong ComputeHash(uint[] colours)
	{
		// Hashes one bit per element, so colour changes that keep those bits the same keep the
		// hash. Example: 10 entries in 4 chunks give size 3, split 0-2, 3-5, 6-8 and 9. The chunk
		// hashes are then folded in order, and an empty array hashes to 0.
		var chunks = colours.Length > 2000000 ? 8 : 4;
		var chunkSize = (colours.Length + chunks - 1) / chunks;
		var chunkHashes = new ulong[chunks];

		Parallel.For(0, chunks, chunk =>
		{
			var start = chunk * chunkSize;
			var end = Math.Min(start + chunkSize, colours.Length);
			ulong hash = 0;
			for (var i = start; i < end; i++)
			{
				var visible = (colours[i] & 0xAF000000) != 0;
				hash = hash * 12371981ul ^ (visible ? 1u : 0u);
			}

			chunkHashes[chunk] = hash;
		});

		ulong result = 0;
		foreach (var chunkHash in chunkHashes)
			result = result * 12371981ul ^ chunkHash;

		return result;
	}

	public bool HasChanged(bool quick, uint[] colours)
	{
		// Null colours means Colors.
		if (colours == null)
			colours = Colors;

		// Quick mode skips hashing unless a render is pending. Full mode also reports a change
		// when the hash differs. Either way a true result stores the hash and clears the pending
		// flag.
		if (quick)
		{
			if (_renderPending)
			{
				_renderPending = false;
				_lastRenderHash = ComputeHash(colours);
				return true;
			}

			return false;
		}

		var hash = ComputeHash(colours);
		if (_renderPending || hash != _lastRenderHash)
		{
			_renderPending = false;
			_lastRenderHash = hash;
			return true;
		}

		return false;
	}

	/// <summary>
	/// Same range as IsValidIndex: 1 to Colors.Length - 1.
	/// </summary>
	bool IsAnObject(int id) => id > 0 && id < Colors.Length;

	public sealed class ShaderBuffer : IDisposable
	{
		public readonly int Capacity;
		public readonly ID3D11Buffer Buffer;
		public readonly ID3D11ShaderResourceView ShaderView;

		public ShaderBuffer(int capacity)
		{
			Capacity = capacity;
			// One 32-bit colour per element, so the size is capacity * 4 bytes. The resource view
			// reads each element as four 8-bit unsigned channels, and CreateUnorderedView reads
			// the same bytes as one 32-bit value.
			Buffer = GraphicsDevice.Device11.CreateBuffer(capacity * 4, BindFlags.ShaderResource | BindFlags.UnorderedAccess,
				ResourceUsage.Default, CpuAccessFlags.None, ResourceOptionFlags.None, 0);
			ShaderView = GraphicsDevice.Device11.CreateShaderResourceView(Buffer,
				new ShaderResourceViewDescription(Buffer, Format.R8G8B8A8_UInt, 0, capacity, BufferExtendedShaderResourceViewFlags.None));
		}

		public void Dispose()
		{
			// Releases the buffer and the view created in the constructor.
			Buffer.Dispose();
			ShaderView.Dispose();
		}

		public ID3D11UnorderedAccessView CreateUnorderedView()
		{
			// Each call creates a new view that the caller must dispose; Dispose does not release
			// it.
			var description = new UnorderedAccessViewDescription(Buffer, Format.R32_UInt, 0, Capacity, BufferUnorderedAccessViewFlags.None);
			return GraphicsDevice.Device11.CreateUnorderedAccessView(Buffer, description);
		}
	}
}
