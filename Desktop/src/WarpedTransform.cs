/*
 * Implements a projection whose forward step scales x by half the sum of a cached reference cosine
 * and the cosine of y, leaving y unchanged. The inverse divides that scaling back out. Initialize
 * caches the reference cosine, which both conversion methods read.
 */
using System;
using System.Text;
using System.Drawing;
using System.Drawing.Imaging;
using System.Web;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using SharpGen.Runtime;
using Color = System.Drawing.Color;
using Pen = System.Drawing.Pen;
using Point = System.Drawing.Point;
using Rectangle = System.Drawing.Rectangle;
internal sealed class WarpedTransform : ProjectionBase {
    /// <summary>
    /// Stays zero until Initialize runs.
    /// </summary>
    private double referenceCosine;
    public WarpedTransform() {
        this.SetProjectionName(StringResolver.GetString(1490171487));
        this.SetProj4Name(StringResolver.GetString(1490171475));
    }
    /// <summary>
    /// Runs once per parameter change; the angle from GetTrueScaleLatitudeRadians() must be in radians, as Math.Cos
    /// expects.
    /// </summary>
    protected override void Initialize(ResourceHandle2 parameter) {
        this.referenceCosine = System.Math.Cos(parameter.GetTrueScaleLatitudeRadians());
    }
    /// <summary>
    /// Points are interleaved pairs: point i has x at 2i and y at 2i+1, for i from start to
    /// start+count-1. Example: with referenceCosine 1, x 0.2 and y π/3 give 0.5·0.2·(1+0.5) = 0.15.
    /// </summary>
    protected override void OnForward(double[] source, double[] target, int start, int count) {
        int index = start;
        while (index < start + count) {
            int sourceY = index * 2 + 1;
            int sourceX = index * 2;
            int targetX = index * 2;
            int targetY = index * 2 + 1;
            target[targetX] = 0.5 * source[sourceX] * (this.referenceCosine + System.Math.Cos(source[sourceY]));
            target[targetY] = source[sourceY];
            index++;
        }
    }
    protected override void OnInverse(double[] source, double[] target, int start, int count) {
        int index = start;
        while (index < start + count) {
            int targetY = index * 2 + 1;
            int targetX = index * 2;
            int sourceX = index * 2;
            int sourceY = index * 2 + 1;
            // Y is written first because the x formula reads it back from target. Dividing 2·0.15
            // by the same sum, 1.5, returns 0.2.
            target[targetY] = source[sourceY];
            target[targetX] = 2d * source[sourceX] / (this.referenceCosine + System.Math.Cos(target[targetY]));
            index++;
        }
    }
}
