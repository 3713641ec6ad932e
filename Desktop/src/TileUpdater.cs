/*
 * Builds a triangle Containers from tile records and reuses the cached one from the previous call
 * when possible. ComputeDiff places each record relative to origin and matches records by name
 * against the cached leaves. An exact match is consumed, a same-name mismatch moves a cached
 * triangle, and an unknown name is queued for addition. ReplacePrevious disposes the current cache
 * and stores the given structure as the cache for the next diff.
 */
using System.Collections.Generic;

public sealed class TileUpdater
{
    private Containers _octreeTriangle;

    public void ReplacePrevious(Containers containers)
    {
        _octreeTriangle?.Dispose();
        _octreeTriangle = containers;
    }

    public Containers ComputeDiff(List<TileRecord> records, Vector3 origin)
    {
        List<Containers.Triangle> triangles = new List<Containers.Triangle>();

        foreach (TileRecord record in records)
        {
            Vector3 offset = record.Position - origin;
            triangles.Add(new Containers.Triangle(record.GetSecondaryKey(), offset.ToFloatVector(), (uint)record.Level, record.Version));
        }

        if (_octreeTriangle != null)
        {
            // Groups the cached leaves by triangle name, because several triangles may share a
            // name.
            Dictionary<string, List<Containers.Triangle>> existing = new Dictionary<string, List<Containers.Triangle>>();
            foreach (Containers.Leaf leaf in _octreeTriangle.GetLeaves())
            {
                if (existing.TryGetValue(leaf.Triangle.Name, out List<Containers.Triangle> sameName))
                {
                    sameName.Add(leaf.Triangle);
                }
                else
                {
                    existing.Add(leaf.Triangle.Name, new List<Containers.Triangle> { leaf.Triangle });
                }
            }

            bool moved = false;
            List<Containers.Triangle> added = new List<Containers.Triangle>();
            foreach (Containers.Triangle triangle in triangles)
            {
                if (existing.TryGetValue(triangle.Name, out List<Containers.Triangle> candidates))
                {
                    if (candidates.Contains(triangle))
                    {
                        candidates.Remove(triangle);
                    }
                    else
                    {
                        // No equal candidate exists, so the last same-name cached triangle takes
                        // the new position and is consumed. The structure then needs a refit.
                        candidates[candidates.Count - 1].Position = triangle.Position;
                        candidates.RemoveAt(candidates.Count - 1);
                        moved = true;
                    }

                    if (candidates.Count == 0)
                    {
                        existing.Remove(triangle.Name);
                    }
                }
                else
                {
                    added.Add(triangle);
                }
            }

            // The cache is reused only if every cached triangle was matched. Any leftover means a
            // record disappeared, so the structure is rebuilt.
            if (existing.Count == 0 && _octreeTriangle.GetRoot() != null)
            {
                Containers result = _octreeTriangle;
                // Clearing the field hands ownership of the returned structure to the caller, so
                // the next ReplacePrevious will not dispose it.
                _octreeTriangle = null;
                if (moved)
                {
                    result.Refit();
                }
                result.AddTriangles(added);
                return result;
            }

            ResourceHelper.DisposeAndClear(ref _octreeTriangle);
        }

        return Containers.Create(triangles, true);
    }
}
