using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;

/// <summary>
/// Model document built from an XML node.
/// </summary>
public sealed class ModelDocument : IDisposable
{
	/// <summary>
	/// Initial bounds.
	/// </summary>
	public BoundingBox3 BaseTransform;
	/// <summary>
	/// Current bounds.
	/// </summary>
	public BoundingBox3 CurrentTransform;
	/// <summary>
	/// Visibility.
	/// </summary>
	public bool IsVisible;
	/// <summary>
	/// Meshes collection.
	/// </summary>
	public List<Mesh> Meshes = new List<Mesh>();
	/// <summary>
	/// Model sets collection.
	/// </summary>
	public List<ModelSet> Animations = new List<ModelSet>();
	/// <summary>
	/// Images by ID.
	/// </summary>
	public Dictionary<int, ImageEntry> Materials = new Dictionary<int, ImageEntry>();
	/// <summary>
	/// Streams.
	/// </summary>
	public Dictionary<string, Stream> Streams = new Dictionary<string, Stream>();
	/// <summary>
	/// True while the resources are owned by this document.
	/// </summary>
	private bool ownsResources = true;

	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="Node">Determining node.</param>
	/// <param name="Textures">Textures.</param>
	/// <param name="SharedStreams">Streams shared with the meshes.</param>
	/// <param name="Bounds">Initial bounds.</param>
	/// <param name="Predecessor">Predecessor. Its images and streams are taken over.</param>
	/// <param name="Parent">True to skip the meshes.</param>
	public ModelDocument(XElement Node, List<Stream> Textures, Dictionary<string, Stream> SharedStreams, BoundingBox3 Bounds, ModelDocument Predecessor = null, bool Parent = false)
	{
		BaseTransform = Bounds;
		// CurrentTransform starts as a copy, so later calls to ApplyTransform never change
		// BaseTransform.
		CurrentTransform = BaseTransform.Copy();

		foreach (var Image in Node.Element(StringResolver.GetString(1490418299)).Elements(StringResolver.GetString(1490418190)))
			Materials.Add(int.Parse(Image.Attribute(StringResolver.GetString(1490418510)).Value), new ImageEntry(Textures, Image));

		if (Predecessor != null)
		{
			// override.
			foreach (var pair in Predecessor.Materials)
				Materials[pair.Key] = pair.Value;
			// The predecessor's streams go into SharedStreams, not this document's Streams, before
			// the meshes read from them.
			foreach (var pair in Predecessor.Streams)
				SharedStreams[pair.Key] = pair.Value;
			// The predecessor no longer releases anything, so the resources it handed over are not
			// disposed twice.
			Predecessor.ownsResources = false;
		}

		var e = Node.Element(StringResolver.GetString(1490418178));
		if (e != null)
			foreach (var Set in e.Elements(StringResolver.GetString(1490418216)))
				Animations.Add(new ModelSet(Set, Textures, Materials));

		if (!Parent)
		{
			e = Node.Element(StringResolver.GetString(1490418236));
			if (e != null)
			{
				foreach (var Item in e.Elements(StringResolver.GetString(1490418216)))
				{
					// Meshes are built only after the predecessor streams have been merged in.
					Meshes.Add(new Mesh(Item, Textures, SharedStreams));
				}
			}
		}

		XAttribute A = Node.Attribute(StringResolver.GetString(1490413003));

		if (A != null)
		{
			// IsVisible stays false when the attribute is absent. A value that is not a boolean
			// throws.
			IsVisible = bool.Parse(A.Value);
		}
	}
	/// <summary>
	/// Dispose.
	/// </summary>
	public void Dispose()
	{
		DisposeResources(true);
		GC.SuppressFinalize(this);
	}
	/// <summary>
	/// Dispose.
	/// </summary>
	/// <param name="Complete">True to release all resources.</param>
	public void DisposeResources(bool Complete)
	{
		// Release happens at most once. A call with Complete set to false only gives up ownership.
		if (ownsResources)
		{
			if (Complete)
			{
				ReleaseBuffers();

				foreach (var Item in Meshes)
				{
					Item.Dispose();
				}
				Meshes.Clear();

				foreach (var Set in Animations)
				{
					Set.Dispose();
				}
				Animations.Clear();

				foreach (var Image in Materials.Values)
				{
					Image.Dispose();
				}
				Materials.Clear();

				if (Streams != null)
				{
					foreach (var S in Streams.Values)
						S.Dispose();
					Streams.Clear();
				}
			}

			ownsResources = false;
		}
	}
	/// <summary>
	/// Releases the buffers of meshes and model sets.
	/// </summary>
	public void ReleaseBuffers()
	{
		foreach (var Item in Meshes)
			Item.Unload();

		foreach (var Set in Animations)
			Set.RefreshAll();
	}
	/// <summary>
	/// Applies the matrix to all elements, markers and decals.
	/// </summary>
	/// <param name="Matrix">Matrix.</param>
	public void Visit(Matrix4x4 Matrix)
	{
		foreach (var Item in Meshes)
		{
			foreach (var E in Item.Sections)
				E.UpdateBounds(Matrix);

			foreach (var M in Item.Overlays)
				M.UpdateBounds(Matrix);

			foreach (var D in Item.Effects)
				D.UpdateBounds(Matrix);
		}
	}
	/// <summary>
	/// Restricts the bounds and passes them to the meshes.
	/// </summary>
	/// <param name="Bounds">Restricting bounds.</param>
	public void ApplyTransform(BoundingBox3 Bounds)
	{
		CurrentTransform = BoundingBox3.Intersection(BaseTransform, Bounds);

		foreach (var Item in Meshes)
			Item.Render(CurrentTransform);
	}
	/// <summary>
	/// Undoes delta coding of each member.
	/// </summary>
	/// <param name="Bytes">Bytes.</param>
	/// <param name="Type">Member type.</param>
	public static void UndoDeltaEncoding(byte[] Bytes, Type Type)
	{
		var Container = new SceneNode2.SampleBuffer
		{
			Bytes = Bytes
		};
		if (Type == typeof(byte))
		{
			for (int i = 1; i < Bytes.Length; i++)
			{
				// Each byte becomes a running sum, wrapping modulo 256: the input 1, 2, 3 becomes
				// 1, 3, 6.
				Bytes[i] += Bytes[i - 1];
			}
		}
		else
		if (Type == typeof(ushort))
		{
			var p = Container.UShorts;
			// Trailing bytes that do not fill a whole member are left unchanged.
			for (int i = 1; i < Bytes.Length / 2; i++)
			{
				p[i] += p[i - 1];
			}
		}
		else
		if (Type == typeof(uint))
		{
			var p = Container.UInts;
			for (int i = 1; i < Bytes.Length / 4; i++)
			{
				p[i] += p[i - 1];
			}
		}
	}
	/// <summary>
	/// Restores the byte order of 8-byte members stored plane by plane.
	/// </summary>
	/// <param name="Bytes">Input.</param>
	public static void DeinterleaveBytes(byte[] Bytes)
	{
		var Stride = 8;
		var Length = Bytes.Length;

		byte[] b = new byte[Length];
		Array.Copy(Bytes, b, Length);

		for (int i = 0; i < Length; i += Stride)
		{
			for (int j = 0; j < Stride; j++)
			{
				// Input byte j of member k sits in plane j at offset Length / 8 * j + k. This
				// requires Length to be a multiple of 8; otherwise the index goes out of range.
				Bytes[i + j] = b[Length / Stride * j + i / Stride];
			}
		}
	}
}
