/*
 * Projects interleaved coordinate pairs, with angles in radians, relative to an origin latitude
 * φ0. OnForward computes y = Δφ = φ − φ0 and x = lon·Δφ / ln(tan(π/4+φ/2) / tan(π/4+φ0/2)), and
 * OnInverse solves the same formula for lon. Both use the cosine and tangent that Initialize
 * caches.
 */
using System;

internal sealed class ConformalProjection : ProjectionBase {
    private double originCosine;
    private double originLatitude;
    private double originTangent;

    public ConformalProjection() {
        SetProjectionName(StringResolver.GetString(1490176589));
        SetProj4Name(StringResolver.GetString(1490176577));
    }

    protected override void OnForward(double[] a, double[] e, int p, int bb) {
        int i = p;
        // Pair i sits at index 2i and 2i+1, and bb pairs starting at pair p are converted.
        for (int j = p + bb; i < j; i++) {
            int k;
            int l = 2 * i + 1;
            int m = 2 * i;
            int m2 = m;
            k = 2 * i + 1;
            e[k] = a[l] - originLatitude;

            // On the origin latitude the log ratio is zero, so x falls back to lon·cos φ0.
            if (Math.Abs(e[k]) < 1e-8) {
                e[m2] = a[m] * originCosine;
                continue;
            }

            e[m2] = (Math.PI / 4) + (0.5 * a[l]);

            // The tangent argument reaches 0 or π/2 only at the poles, where x is set to 0.
            if (Math.Abs(e[m2]) < 1e-8 ||
                Math.Abs(Math.Abs(e[m2]) - (Math.PI / 2)) < 1e-8)
                e[m2] = 0d;
            else
                e[m2] = (a[m] * e[k]) / Math.Log(Math.Tan(e[m2]) / originTangent);
        }
    }

    protected override void OnInverse(double[] a, double[] e, int p, int bb) {
        int i = p;
        for (int j = p + bb; i < j; i++) {
            int l = 2 * i + 1;
            int m;
            int m2 = 2 * i;
            int m3 = m = 2 * i;
            int m4 = m + 1;
            e[l] = a[m4] + originLatitude;

            // Uses the same origin case as OnForward, then recovers lon = x·ln(ratio)/y, with the
            // same pole case.
            if (Math.Abs(a[m4]) < 1e-8) {
                e[m3] = a[m] / originCosine;
            } else if (Math.Abs(e[m2] = (Math.PI / 4) + (0.5 * e[l])) < 1e-8 ||
                       Math.Abs(Math.Abs(e[m2]) - (Math.PI / 2)) < 1e-8)
                e[m2] = 0d;
            else {
                e[m2] = a[m] * Math.Log(Math.Tan(e[m2]) / originTangent) / a[m4];
            }
        }
    }

    protected override void Initialize(ResourceHandle2 a) {
        // Without a latitude of true scale the origin keeps its current value, 0 for a new
        // instance, so the cosine and tangent are both 1. A latitude of ±90 degrees gives a cosine
        // near zero and throws.
        if (a.GetOptionalLatitudeOfTrueScale().HasValue) {
            originLatitude = a.GetTrueScaleLatitudeRadians();
            originCosine = Math.Cos(originLatitude);
            if (originCosine < 1e-8) {
                throw new ProjectionException(22);
            }
        }

        originCosine = Math.Cos(originLatitude);
        originTangent = Math.Tan((Math.PI / 4) + (0.5 * originLatitude));
    }
}
