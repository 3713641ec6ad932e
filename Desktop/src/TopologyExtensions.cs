/// <summary>
/// Lazily creates per-object helper objects and reads them back: each EnsureTopology fills ihj only
/// while it is null, with Element, SubModel and Decal passing a Vortice Direct3D line-list or
/// triangle-list topology. Each GetTopology casts ihj to the matching type and gives null if Ensure
/// has not run. SubModel first creates a MeshBuffers for czu, which its object wraps. EnsureCache
/// builds BufferResources, for a Mesh only when cds is null and cdq and cdr both have lvc above 0,
/// and for a ModelSet whenever ExtraHandle is null.
/// </summary>
public static class TopologyExtensions {
	internal static void EnsureTopology(this Element element) {
		if (element.ihj == null) {
			element.ihj = new QuadDrawer(element.wxq, Vortice.Direct3D.PrimitiveTopology.LineList, element.ihf);
		}
	}

	internal static void EnsureTopology(this Marker marker) {
		if (marker.ihj == null) {
			marker.ihj = new aol(marker.umd, marker.ume, marker.ihf);
		}
	}

	internal static void EnsureTopology(this SubModel subModel) {
		if (subModel.czu.uqw == null) {
			subModel.czu.uqw = new MeshBuffers(subModel.czu);
		}
		if (subModel.ihj == null) {
			subModel.ihj = new bhd((MeshBuffers)subModel.czu.uqw, subModel.czv, Vortice.Direct3D.PrimitiveTopology.TriangleList);
		}
	}

	internal static void EnsureTopology(this Decal decal) {
		if (decal.ihj == null) {
			decal.ihj = new TexturedQuad(decal.xor, decal.xot, decal.xos, decal.xou, Vortice.Direct3D.PrimitiveTopology.TriangleList, decal.ihf, 5);
		}
	}

	internal static void EnsureCache(this Mesh mesh) {
		if (mesh.cds == null && mesh.cdq?.lvc > 0 && mesh.cdr?.lvc > 0) {
			mesh.cds = new BufferResources(mesh.cdq, mesh.cdr, null);
		}
	}

	internal static void EnsureCache(this ModelSet modelSet) {
		if (modelSet.ExtraHandle == null) {
			modelSet.ExtraHandle = new BufferResources(modelSet.FirstLoader, modelSet.SecondLoader, modelSet.ThirdLoader);
		}
	}

	internal static QuadDrawer GetTopology(this Element element) {
		return (QuadDrawer)element.ihj;
	}

	internal static aol GetTopology(this Marker marker) {
		return (aol)marker.ihj;
	}

	internal static bhd GetTopology(this SubModel subModel) {
		return (bhd)subModel.ihj;
	}

	internal static TexturedQuad GetTopology(this Decal decal) {
		return (TexturedQuad)decal.ihj;
	}

	internal static BufferResources GetCache(this Mesh mesh) {
		return (BufferResources)mesh.cds;
	}

	internal static BufferResources GetCache(this ModelSet modelSet) {
		return (BufferResources)modelSet.ExtraHandle;
	}
}
