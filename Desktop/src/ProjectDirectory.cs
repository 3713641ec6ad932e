/*
 * Loads a project's scene description from a directory path and places it in space with a bounding
 * box and an axis frame. The constructor first tries one XML descriptor. If that fails or yields
 * no descriptor, it builds the scene from two other XML documents, both of which must load.
 * BuildTransformMatrix then turns the frame into a 4x4 matrix relative to a caller-chosen origin.
 * Two small types follow: a texture subclass with no aliases, and event args carrying a layer
 * state.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml.Linq;
using Desktop.Commands;
using Vortice.Direct3D11;

public sealed class ProjectDirectory
{
    public ScenePart Scene;
    public AxisFrame Transform;
    public BoundingBox3 Bounds;
    public string RootPath;

    public ProjectDirectory(string path, AppAABS bounds, UVTransformation transformation)
    {
        RootPath = path;
        // This load passes throwOnError false, so a missing or unparsable descriptor gives null
        // and selects the fallback branch below.
        XElement modelInfo = LoadXml(TlsUrlRewriter.RewriteUrl(path + StringResolver.GetString(1490416607)), throwOnError: false);
        string metadataPath = TlsUrlRewriter.RewriteUrl(Path.Combine(path, StringResolver.GetString(1490371810)));
        ModelDescriptor descriptor = null;
        if (modelInfo != null)
        {
            descriptor = ModelDescriptor.FromXml(modelInfo, path);
        }

        if (descriptor != null)
        {
            Scene = new ScenePart(descriptor);
            XElement metadata = LoadXml(metadataPath, throwOnError: false);
            // The tile extent is overridden only when all six attributes checked by
            // HasExtentAttributes are present; otherwise the descriptor's own extent stays.
            if (metadata != null && HasExtentAttributes(metadata))
            {
                TileMatrix.TileExtent extent = new TileMatrix.TileExtent(metadata);
                Scene.Tiles.Extent = extent;
            }
        }
        else
        {
            // Both fallback loads throw on failure, so the constructor fails if either document is
            // missing or invalid.
            XElement cachedMetadata = LoadXml(TlsUrlRewriter.RewriteUrl(Path.Combine(path, StringResolver.GetString(1490371722))), throwOnError: true);
            XElement metadata = LoadXml(metadataPath, throwOnError: true);
            Scene = new ScenePart(metadata, cachedMetadata);
        }

        SetBounds(bounds);
        Transform = new AxisFrame() { Origin = transformation.Origin, UAxis = transformation.UVec, VAxis = transformation.VVec };
    }

    private bool HasExtentAttributes(XElement element)
    {
        if (element.Attribute(StringResolver.GetString(1490408641)) != null && element.Attribute(StringResolver.GetString(1490408661)) != null && element.Attribute(StringResolver.GetString(1490408681)) != null && element.Attribute(StringResolver.GetString(1490408701)) != null && element.Attribute(StringResolver.GetString(1490408689)) != null)
        {
            return element.Attribute(StringResolver.GetString(1490408576)) != null;
        }

        return false;
    }

    public void SetBounds(AppAABS bounds)
    {
        // A null input leaves Bounds null rather than an empty box.
        Bounds = ((bounds != null) ? new BoundingBox3(bounds.Min, bounds.Max) : null);
    }

    private Vector3 GetOffset()
    {
        // Shifts along the unit normal of the UV plane by 0.01, e.g. U=(1,0,0) and V=(0,1,0) give
        // (0,0,0.01).
        return Vector3.Normalized(Vector3.Cross(Transform.UAxis, Transform.VAxis)) * 0.01;
    }

    public Matrix4x4 BuildTransformMatrix(Vector3 origin, bool applyOffset)
    {
        // The translation is relative to the given origin, e.g. frame origin (5,0,0) and origin
        // (2,0,0) give (3,0,0).
        Vector3 translation = Transform.Origin - origin;
        Vector3 u = Transform.UAxis;
        Vector3 v = Transform.VAxis;
        if (applyOffset)
        {
            translation += GetOffset();
        }

        // The normal is not normalized, so its length is the area spanned by u and v.
        Vector3 normal = Vector3.Cross(u, v);
        return new Matrix4x4(u.X, u.Y, u.Z, 0.0, v.X, v.Y, v.Z, 0.0, normal.X, normal.Y, normal.Z, 0.0, translation.X, translation.Y, translation.Z, 1.0);
    }

    private static XElement LoadXml(string path, bool throwOnError)
    {
        XElement result = null;
        Exception error = null;
        // A fresh cache is created per call and disposed in the finally block, whether parsing
        // succeeds or fails.
        StringDownloadCache cache = new StringDownloadCache(10000);
        try
        {
            result = XElement.Parse(cache.Fetch(path));
        }
        catch (Exception ex)
        {
            error = ex;
            if (throwOnError)
            {
                // The wrapped exception keeps the original as its inner exception and names the
                // path in its message.
                throw new Exception(string.Format(StringResolver.GetString(1490371728), path), error);
            }

            result = null;
        }
        finally
        {
            ((IDisposable)cache).Dispose();
        }

        return result;
    }
}

/// <summary>
/// Key returns a fixed resolved string, and each Aliases call returns a new empty list.
/// </summary>
internal sealed class NoOpMetadataProvider : TextureBase
{
    public sealed override string Key()
    {
        return StringResolver.GetString(1490407219);
    }

    public sealed override IReadOnlyList<string> Aliases()
    {
        return new List<string>();
    }
}

internal sealed class StateEventArgs : EventArgs
{
    private readonly LayerState state;

    public StateEventArgs(LayerState state)
    {
        this.state = state;
    }

    public LayerState State()
    {
        return state;
    }
}
