/*
 * Holds bit and mask arrays with hashed keys, a threshold and a list of partner names, and merges
 * lists of them. GroupBySimilarity buckets items by exact threshold and links each item's bits key
 * to its mask key. It then walks the keys by descending link count and folds each key's unclaimed
 * neighbours into one new item whose mask ORs their arrays. Results come back keyed by a rounded
 * threshold tick.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public sealed class Fingerprint {
	/// <summary>
	/// The keys come from PathHelper.ComputeUrlToken over either the text or the arrays' bytes, and
	/// GroupBySimilarity uses them as graph node names.
	/// </summary>
	public string Name, BitsText, MaskText, BitsKey, MaskKey;
	public float Threshold;
	public uint[] Bits;
	public uint[] Mask;
	public bool IsMarked, IsError, IsReady;
	public string Message;
	public Dictionary<(int, int), bool> EdgeFlags = new Dictionary<(int, int), bool>();
	public List<string> Partners = new List<string>();

	public Fingerprint(string id, uint[] p, List<uint[]> list, float edge, bool byte16) {
		this.Name = id;
		Threshold = edge;
		IsMarked = byte16;
		IsError = false;
		Message = string.Empty;
		Bits = p;
		// Mask is sized to Bits and ORs each list array word by word. Words past a shorter array
		// stay zero, and extra words of a longer one are dropped. For example, two-word Bits with
		// list {[1,4],[2]} gives Mask [3,4].
		Mask = new uint[Bits.Length];
		foreach (uint[] x in list) {
			for (int i = 0; i < Math.Min(Bits.Length, x.Length); ++i) {
				Mask[i] |= x[i];
			}
		}
		BitsKey = ToHex(Bits);
		MaskKey = ToHex(Mask);
	}

	public Fingerprint(string id, uint[] p, uint[] p2, string p3, string p4, float edge, bool byte16) {
		this.Name = id;
		Threshold = edge;
		IsMarked = byte16;
		IsError = false;
		Message = string.Empty;
#pragma warning disable S2589 // Boolean expressions should not be gratuitous
		// A null or empty text falls back to hashing the array, so items with equal arrays but
		// different texts can get different keys.
		BitsKey = p3 != null && p3 != string.Empty ? ToHex(p3) : ToHex(p);
		MaskKey = p4 != null && p4 != string.Empty ? ToHex(p4) : ToHex(p2);
#pragma warning restore S2589 // Boolean expressions should not be gratuitous
		this.BitsText = p3;
		this.MaskText = p4;
		Bits = p;
		// With equal lengths, Mask is the p2 array itself, so later writes to either show in both.
		// Otherwise Mask is a copy trimmed to the shorter length.
		if (p.Length == p2.Length) {
			Mask = p2;
		}
		else {
			Mask = new uint[Math.Min(Bits.Length, p2.Length)];
			for (int i = 0; i < Math.Min(Bits.Length, Mask.Length); ++i) {
				Mask[i] = p2[i];
			}
		}
	}

	public Fingerprint(string id, string byte32, string byte32_2, float edge, bool byte16) {
		this.Name = id;
		Threshold = edge;
		IsMarked = byte16;
		IsError = false;
		Message = string.Empty;
		// Only keys and texts are set here, so Bits and Mask stay null, and Partners starts with
		// this item's own name.
		BitsKey = ToHex(byte32);
		MaskKey = ToHex(byte32_2);
		BitsText = byte32;
		MaskText = byte32_2;
		Partners.Add(id);
	}

	/// <summary>
	/// Carries only an error flag and a message; Name, the keys and the arrays stay null.
	/// </summary>
	public Fingerprint(bool getResult, string resultDebug) {
		IsError = getResult;
		Message = resultDebug;
	}

	public int GetEdgeCount() => EdgeFlags.Count;

	public void SetBits(uint[] ret1, uint[] ret2) {
		Bits = ret1;
		Mask = ret2;
	}

	public static Dictionary<short, List<Fingerprint>> GroupBySimilarity(List<Fingerprint> els, bool byte16) {
		// Thresholds are compared exactly here, so values that differ at all form separate groups
		// before tick rounding.
		Dictionary<float, List<Fingerprint>> ticks = new Dictionary<float, List<Fingerprint>>();
		Fingerprint ele;
		foreach (Fingerprint x in els) {
			ele = x;
			if (!ticks.ContainsKey(ele.Threshold)) {
				ticks.Add(ele.Threshold, new List<Fingerprint>() { ele });
			}
			else {
				ticks[ele.Threshold].Add(ele);
			}
		}
		Dictionary<short, List<Fingerprint>> tickslist = new Dictionary<short, List<Fingerprint>>();
		foreach (KeyValuePair<float, List<Fingerprint>> x in ticks) {
			Dictionary<string, uint[]> dic = new Dictionary<string, uint[]>();
			List<Fingerprint> list = new List<Fingerprint>();
			foreach (Fingerprint y in x.Value) {
				// When keys repeat, the last item's array wins for that key.
				dic[y.BitsKey] = y.Bits;
				dic[y.MaskKey] = y.Mask;
			}
			// Undirected adjacency: each item is an edge between its bits key and its mask key,
			// and an item whose two keys match adds a self-link.
			Dictionary<string, HashSet<string>> dic2 = new Dictionary<string, HashSet<string>>();
			foreach (Fingerprint y in x.Value) {
				string left = y.BitsKey, right = y.MaskKey;
				if (!dic2.ContainsKey(left))
					dic2.Add(left, new HashSet<string>() { right });
				else
					dic2[left].Add(right);
				if (!dic2.ContainsKey(right))
					dic2.Add(right, new HashSet<string>() { left });
				else
					dic2[right].Add(left);
			}
			// Tick key is the threshold times 2000, rounded: 0.0125 gives 25. Thresholds closer
			// than 1/4000 collide here and then share one tick's list.
			short tick = (short)Math.Round(x.Key * 2000f);
			HashSet<(string, string)> done = new HashSet<(string, string)>();
			// Keys with more neighbours go first, so a hub claims all of its edges. For example,
			// with items A-B and A-C, A has two neighbours and yields one result with bits from A
			// and mask B|C. B and C then find their edges done and yield nothing.
			foreach (KeyValuePair<string, HashSet<string>> kvpair in dic2.OrderBy(pair =>
#pragma warning disable S125 // Sections of code should not be commented out
			-pair.Value.Count)) {
#pragma warning restore S125 // Sections of code should not be commented out
				string current = kvpair.Key;
				List<string> colors = new List<string>();
				foreach (string str in kvpair.Value) {
					// done spans the whole threshold group, so an edge joins only the first key
					// that reaches it.
					if (!done.Contains((current, str)) && !done.Contains((str, current))) {
						colors.Add(str);
						done.Add((current, str));
						if (current != str)
							done.Add((str, current));
					}
				}
				// minnimum if one box should have minumum one neighbour to combine
				if (colors.Count > 0) {
					List<uint[]> masks;
					Fingerprint a = new Fingerprint(StringResolver.GetString(1490419116), dic[current], masks = colors.Select(key => dic[key]).ToList(), x.Key, byte16);
					// Partners come from every input item, not only this group, whose key pair is
					// among the edges claimed so far, including edges claimed for earlier results.
					foreach (Fingerprint y in els) {
						if (!a.Partners.Contains(y.Name)) {
							if (done.Contains((y.BitsKey, y.MaskKey)) || done.Contains((y.MaskKey, y.BitsKey)))
								a.Partners.Add(y.Name);
						}
					}
					list.Add(a);
				}
			}
			// Different groups can round to the same tick, so their results are appended.
			if (tickslist.ContainsKey(tick))
				tickslist[tick].AddRange(list);
			else
				tickslist.Add(tick, list);
		}
		return tickslist;
	}

	private string ToHex(string text) {
		return PathHelper.ComputeUrlToken(text);
	}

	/// <summary>
	/// Each word is written as four bytes in BitConverter's machine byte order before hashing.
	/// </summary>
	private string ToHex(uint[] values) {
		byte[] bytes = new byte[values.Length * 4];
		for (int i = 0; i < values.Length; ++i) {
			Array.Copy(BitConverter.GetBytes(values[i]), 0, bytes, i * 4, 4);
		}
		return PathHelper.ComputeUrlToken(bytes);
	}
}
