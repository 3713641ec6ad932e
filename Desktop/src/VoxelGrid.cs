using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class VoxelGrid
{
	private VoxelCell[,,] Grid;
	private int OriginX, OriginY, OriginZ;
	private ushort VoxelSize;
	private double MaxVoxelRadius;
	private ushort GridDimX, GridDimY, GridDimZ;
	private Vector3 WorldTranslation;
	private int Version, HeaderKeyB, HeaderKeyA, HeaderKeyC;

	// Walks a ray through the voxel grid using DDA and collects triangle indices
	public ISet<int> QueryRay(Vector3 origin, Vector3 dir, float maxDist)
	{
		var tris = new HashSet<int>();

		var start = ToGridSpace(origin);
		var x = (int)(start.X / VoxelSize);
		var y = (int)(start.Y / VoxelSize);
		var z = (int)(start.Z / VoxelSize);

		if (!InGrid(x, y, z))
		{
			// The box runs from 0 to the grid's extent in grid space, so a ray starting outside is
			// moved to its entry point before walking; a miss gives an empty set.
			var hit = LineBoxInt(start, dir, new Vector3(GridDimX * VoxelSize, GridDimY * VoxelSize, GridDimZ * VoxelSize), new Vector3(0, 0, 0));
			if (hit == null) return tris;

			start = hit.Value;
			// The entry point can sit exactly on the far face, and float rounding can push it one
			// cell out, so indices are clamped into the grid.
			x = Math.Max(0, Math.Min(GridDimX - 1, (int)(start.X / VoxelSize)));
			y = Math.Max(0, Math.Min(GridDimY - 1, (int)(start.Y / VoxelSize)));
			z = Math.Max(0, Math.Min(GridDimZ - 1, (int)(start.Z / VoxelSize)));
		}

		var cell = Grid[x, y, z];
		var cellCenter = new Vector3((x + 0.5) * VoxelSize, (y + 0.5) * VoxelSize, (z + 0.5) * VoxelSize);

		if (cell != null) tris.UnionWith(cell.indices);

		var stepX = Math.Sign(dir.X);
		var stepY = Math.Sign(dir.Y);
		var stepZ = Math.Sign(dir.Z);

		// TMax is the distance along the ray to the first cell boundary on each axis; an axis with
		// zero direction gets double.MaxValue so it is never chosen.
		double tMaxX = TMax(stepX, dir.X, start.X, cellCenter.X);
		double tMaxY = TMax(stepY, dir.Y, start.Y, cellCenter.Y);
		double tMaxZ = TMax(stepZ, dir.Z, start.Z, cellCenter.Z);

		// tDelta is the ray distance needed to cross one whole cell on an axis. For VoxelSize 8
		// and dir.X -0.5 it is 8 / -0.5 * -1 = 16. With a zero component it becomes NaN, but that
		// axis is never stepped because its tMax stays at double.MaxValue.
		double tDeltaX = VoxelSize / dir.X * stepX;
		double tDeltaY = VoxelSize / dir.Y * stepY;
		double tDeltaZ = VoxelSize / dir.Z * stepZ;

		// With a positive step the walk leaves at index GridDim; with a negative step it leaves at
		// -1.
		var gridLimX = stepX > 0 ? GridDimX : -1;
		var gridLimY = stepY > 0 ? GridDimY : -1;
		var gridLimZ = stepZ > 0 ? GridDimZ : -1;

		while (true)
		{
			if (tMaxX < tMaxY)
			{
				if (tMaxX < tMaxZ)
				{
					x += stepX;
					// The boundary and distance checks run before the next cell is read, so Grid
					// is never indexed outside its bounds.
					if (x == gridLimX || tMaxX > maxDist) return tris;
					tMaxX += tDeltaX;
				}
				else
				{
					z += stepZ;
					if (z == gridLimZ || tMaxZ > maxDist) return tris;
					tMaxZ += tDeltaZ;
				}
			}
			else if (tMaxY < tMaxZ)
			{
				y += stepY;
				if (y == gridLimY || tMaxY > maxDist) return tris;
				tMaxY += tDeltaY;
			}
			else
			{
				z += stepZ;
				if (z == gridLimZ || tMaxZ > maxDist) return tris;
				tMaxZ += tDeltaZ;
			}

			cell = Grid[x, y, z];
			if (cell != null) tris.UnionWith(cell.indices);
		}
	}

	private bool InGrid(int x, int y, int z) =>
	x >= 0 && y >= 0 && z >= 0 && x < GridDimX && y < GridDimY && z < GridDimZ;

	private Vector3 ToGridSpace(Vector3 worldPos)
	{
		var translated = Translate(worldPos);
		return SubtractOrigin(translated);
	}

	private Vector3 SubtractOrigin(Vector3 position)
	{
		return position - new Vector3(OriginX, OriginY, OriginZ);
	}

	private Vector3 Translate(Vector3 position)
	{
		return position + WorldTranslation;
	}

	public ISet<int> QueryVolume(Frustum frustum, List<Vector4> planes)
	{
		var lower = new Vector3() { X = double.MaxValue, Y = double.MaxValue, Z = double.MaxValue };
		var upper = new Vector3() { X = double.MinValue, Y = double.MinValue, Z = double.MinValue };

		foreach (var corner in frustum.GetCorners())
		{
			var vv = corner + WorldTranslation;
			lower.X = Math.Min(lower.X, (vv.X - OriginX) / VoxelSize);
			lower.Y = Math.Min(lower.Y, (vv.Y - OriginY) / VoxelSize);
			lower.Z = Math.Min(lower.Z, (vv.Z - OriginZ) / VoxelSize);
			upper.X = Math.Max(upper.X, (vv.X - OriginX) / VoxelSize);
			upper.Y = Math.Max(upper.Y, (vv.Y - OriginY) / VoxelSize);
			upper.Z = Math.Max(upper.Z, (vv.Z - OriginZ) / VoxelSize);
		}
		// The corner bounds are floored at the low end and rounded up at the high end, then
		// clamped to the grid, so the cells the frustum touches are covered. Each loop's upper
		// limit is exclusive.
		int bx = Math.Max(0, (int)lower.X), by = Math.Max(0, (int)lower.Y), bz = Math.Max(0, (int)lower.Z);
		int max = Math.Min(GridDimX, (int)Math.Ceiling(upper.X)), maxB = Math.Min(GridDimY, (int)Math.Ceiling(upper.Y)), maxC = Math.Min(GridDimZ, (int)Math.Ceiling(upper.Z));
		var result = new HashSet<int>();
		for (int x = bx; x < max; x++)
			for (int y = by; y < maxB; y++)
				for (int z = bz; z < maxC; z++)
				{
					var cell = Grid[x, y, z];
					// A cell is kept when its bounding sphere meets the frustum and its centre is
					// no more than half a voxel behind any extra plane.
					if (cell != null && frustum.IntersectsSphere(cell.center, MaxVoxelRadius) && !planes.Any(plane => cell.center.Dot(new Vector3(plane.X, plane.Y, plane.Z)) + plane.W + VoxelSize * 0.5 < 0))
						result.UnionWith(cell.indices);
				}
		return result;
	}

	// Deserializes voxel grid from stream
	public static VoxelGrid Load(System.IO.Stream stream, Vector3 worldTranslation)
	{
		var sw = System.Diagnostics.Stopwatch.StartNew();
		var header = new byte[4];
		// The version comes from the first four bytes in the platform's byte order; only version 3
		// is supported, and any other value throws.
		stream.Read(header, 0, 4);
		int version = BitConverter.ToInt32(header, 0);

		if (version == 3)
		{
			var picker = LoadVersion3(stream);
			picker.Version = version;
			picker.WorldTranslation = worldTranslation;
			var grid = picker.Grid;
			var max = grid.GetUpperBound(0);
			var maxY = grid.GetUpperBound(1);
			var maxZ = grid.GetUpperBound(2);
			for (var i = grid.GetLowerBound(0); i <= max; ++i)
				for (var j = grid.GetLowerBound(1); j <= maxY; ++j)
					for (var k = grid.GetLowerBound(2); k <= maxZ; ++k)
					{
						var cell = grid[i, j, k];
						// Centres are built from the stored origin alone; subtracting the
						// translation here puts them in the same space as the frustum, while ray
						// and volume queries add WorldTranslation before indexing cells.
						if (cell != null) cell.center = cell.center - worldTranslation;
					}
			return picker;
		}
		throw new NotImplementedException(string.Format(StringResolver.GetString(1490415238), version));
	}

	private static VoxelGrid LoadVersion3(System.IO.Stream stream)
	{
		var result = new VoxelGrid();
		var tmp = new byte[32];
		StreamExtensions.ReadFully(stream, tmp, tmp.Length, 0);
		result.HeaderKeyA = BitConverter.ToInt32(tmp, 0);
		result.HeaderKeyB = BitConverter.ToInt32(tmp, 4);
		result.HeaderKeyC = BitConverter.ToInt32(tmp, 8);
		var ox = BitConverter.ToInt32(tmp, 12);
		var oy = BitConverter.ToInt32(tmp, 16);
		var oz = BitConverter.ToInt32(tmp, 20);
		var vs = BitConverter.ToUInt16(tmp, 24);
		result.VoxelSize = vs;
		result.GridDimX = BitConverter.ToUInt16(tmp, 26);
		result.GridDimY = BitConverter.ToUInt16(tmp, 28);
		result.GridDimZ = BitConverter.ToUInt16(tmp, 30);
		result.OriginX = ox; result.OriginY = oy; result.OriginZ = oz;
		var g = new VoxelCell[result.GridDimX, result.GridDimY, result.GridDimZ];
		// Each record is three ushort cell coordinates followed by ushort triangle indices up to a
		// ushort.MaxValue terminator; the loop ends when a read for a new record returns zero
		// bytes.
		while (StreamExtensions.ReadFully(stream, tmp, 6, 0) > 0)
		{
			var x = BitConverter.ToUInt16(tmp, 0);
			var y = BitConverter.ToUInt16(tmp, 2);
			var z = BitConverter.ToUInt16(tmp, 4);
			// A file that ends inside a record ends its index list as the terminator would.
			var idx = StreamExtensions.ReadFully(stream, tmp, 2, 0) == 2 ? BitConverter.ToUInt16(tmp, 0) : ushort.MaxValue;
			while (idx != ushort.MaxValue)
			{
				if (g[x, y, z] == null)
					g[x, y, z] = new VoxelCell() { center = new Vector3(x + 0.5f, y + 0.5f, z + 0.5f) * vs + new Vector3(ox, oy, oz) };
				g[x, y, z].AddIndex(idx);
				idx = StreamExtensions.ReadFully(stream, tmp, 2, 0) == 2 ? BitConverter.ToUInt16(tmp, 0) : ushort.MaxValue;
			}
		}
		// This is the half-diagonal of a cube: for vs 8 it is sqrt(4*4*3) ≈ 6.93, the radius of
		// the sphere that encloses a cell.
		result.MaxVoxelRadius = Math.Sqrt(vs * 0.5 * (vs * 0.5) * 3);
		result.Grid = g;
		return result;
	}

	public bool MatchesKeys(int first, int second, int third)
	{
		// The second argument is compared with HeaderKeyC and the third with HeaderKeyB, so
		// callers must pass them in that order.
		return Version == 3 && first == HeaderKeyA && second == HeaderKeyC && third == HeaderKeyB;
	}

	private Vector3? LineBoxInt(Vector3 lineStart, Vector3 lineDirection,
		Vector3 max, Vector3 min)
	{
		var oneOverDirection = new Vector3(1 / lineDirection.X, 1 / lineDirection.Y, 1 / lineDirection.Z);
		var tMin = MultiplyDir((min - lineStart), oneOverDirection);
		var tMax = MultiplyDir((max - lineStart), oneOverDirection);
		Vector3 smaller = Vector3.Min(tMin, tMax);
		Vector3 bigger = Vector3.Max(tMin, tMax);
		var tFar = Math.Min(Math.Min(bigger.X, bigger.Y), bigger.Z);
		var tNear = Math.Max(Math.Max(smaller.X, smaller.Y), smaller.Z);
		// A box that lies wholly behind the start (tFar negative) is missed.
		if (tFar >= tNear && tFar >= 0)
		{
			return tNear * lineDirection + lineStart;
		}
		return null;
	}

	private Vector3 MultiplyDir(Vector3 left, Vector3 right) =>
	new Vector3(left.X * right.X, left.Y * right.Y, left.Z * right.Z);

	private double TMax(int step, double dir, double orig, double cc)
	{
		if (step != 0)
		{
			return Math.Abs((cc + step * VoxelSize / 2 - orig) / dir);
		}

		return double.MaxValue;
	}

	// Holds all triangle indices for a single voxel cell
	private sealed class VoxelCell
	{
		public Vector3 center;
		public List<int> indices = new List<int>();

		public void AddIndex(int idx)
		{
			indices.Add(idx);
		}
	}
}
