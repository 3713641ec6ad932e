using System;
using System.Collections.Generic;
using System.Linq;
using Vortice.Direct3D11;

/// <summary>
/// What SunExposureRenderer publishes from its background work: the elevation bands with their cell trees, the
/// edges and region keys the bands share, the band-order texture and the plan-to-unit-cube transform, with the
/// width, default colour and space colours they were built for. Rasterized once every band has been published.
/// </summary>
public sealed class LayerGeometryModel
{
    public List<SunExposureRenderer.ElevationBand> Bands = new List<SunExposureRenderer.ElevationBand>();
    public BoundarySegment.EdgeRecord[] Edges = new BoundarySegment.EdgeRecord[0];
    public uint[] Keys = new uint[0];
    public ID3D11Texture1D OrderTexture;
    public Matrix4x4 Transform;
    public uint Width;
    public uint DefaultColor;
    private List<uint> colors;
    private volatile bool finished;

    public bool Rasterized() => finished;

    public bool ColorsEqual(List<uint> spaceColors) => colors != null && colors.SequenceEqual(spaceColors);

    public void ClearData()
    {
        finished = false;
        colors = null;
        OrderTexture?.Dispose();
        OrderTexture = null;
        Bands = new List<SunExposureRenderer.ElevationBand>();
        Edges = new BoundarySegment.EdgeRecord[0];
        Keys = new uint[0];
    }

    /// <summary>Takes the latest bands in place of the previous ones, then calls changed (the redraw request).</summary>
    public void Update(List<SunExposureRenderer.ElevationBand> bands, BoundarySegment.EdgeRecord[] edges, uint[] keys, ID3D11Texture1D orderTexture,
        Matrix4x4 transform, uint width, uint defaultColor, Action changed, List<uint> spaceColors)
    {
        OrderTexture?.Dispose();
        Bands = bands;
        Edges = edges;
        Keys = keys;
        OrderTexture = orderTexture;
        Transform = transform;
        Width = width;
        DefaultColor = defaultColor;
        colors = spaceColors;
        changed?.Invoke();
    }

    public void Finish() => finished = true;
}
