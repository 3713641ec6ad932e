/*
 * Converts between interleaved angle pairs and planar pairs using piecewise cubic tables, one
 * cubic per 5-degree band of latitude stored as four consecutive coefficients. Forward evaluates
 * the band's x and y cubics. Inverse finds the band whose y table entries bracket the input, then
 * solves the y cubic by Newton iteration.
 */
using System;

internal sealed class LookupTableTransform : ProjectionBase {
    private readonly double[] xCoefficients;
    private readonly double[] yCoefficients;
    /// <summary>
    /// Point i uses index 2i (longitude or x) and 2i+1 (latitude or y) in both arrays, so each must
    /// hold at least 2*(startIndex+numPoints) values.
    /// </summary>
    protected override void OnForward(double[] lp, double[] xy, int startIndex, int numPoints) {
        for (int i = startIndex; i < startIndex + numPoints; i++) {
            int phi = i * 2 + 1;
            int lam = i * 2;
            int x = i * 2;
            int y = i * 2 + 1;
            double dphi = Math.Abs(lp[phi]);
            // The multiplier is the reciprocal of 0.0872... (5 degrees in radians), giving the
            // band index; at the pole 90/5 = 18, clamped to the last band 17. Example: |phi| 0.5
            // gives floor(5.73) = 5, and the next line yields 57.2958*(0.5-0.4363) ≈ 3.65 degrees
            // into that band.
            int segment = (int)Math.Floor(dphi * 11.459155902616464);
            if (segment >= 18) {
                segment = 17;
            }
            dphi = 57.29577951308232 * (dphi - 0.08726646259971647 * segment);
            // x is linear in longitude scaled by the band's x cubic; y depends only on |phi| and
            // takes phi's sign below.
            xy[x] = EvaluatePolynomial(xCoefficients, segment * 4, dphi) * 0.8487 * lp[lam];
            xy[y] = EvaluatePolynomial(yCoefficients, segment * 4, dphi) * 1.3523;
            if (lp[phi] < 0d) {
                xy[y] = -xy[y];
            }
        }
    }
    protected override void OnInverse(double[] xy, double[] lp, int startIndex, int numPoints) {
        for (int i = startIndex; i < startIndex + numPoints; i++) {
            int phi = i * 2 + 1;
            int lam = i * 2;
            int x = i * 2;
            int y = i * 2 + 1;
            double[] coefficients = new double[4];
            lp[lam] = xy[x] / 0.8487;
            lp[phi] = Math.Abs(xy[y] / 1.3523);
            // Values up to 1.000001 count as the pole to absorb rounding; anything larger is
            // outside the mapped range and becomes NaN.
            if (lp[phi] >= 1d) {
                if (lp[phi] > 1.000001) {
                    lp[lam] = double.NaN;
                    lp[phi] = double.NaN;
                } else {
                    lp[phi] = xy[y] < 0d ? -1.5707963267948966 : 1.5707963267948966;
                    // Index 72 is the constant term of band 18, the table entry at 90 degrees.
                    lp[lam] /= xCoefficients[72];
                }
            } else {
                // floor(v*18) is only a first guess; the loop steps down or up until
                // yCoefficients[seg*4] <= v < yCoefficients[(seg+1)*4].
                int segment = (int)Math.Floor(lp[phi] * 18d);
                while (segment < 100000) {
                    if (yCoefficients[segment * 4] > lp[phi]) {
                        segment--;
                    } else {
                        if (!(yCoefficients[(segment + 1) * 4] <= lp[phi])) {
                            break;
                        }
                        segment++;
                    }
                }
                Array.Copy(yCoefficients, segment * 4, coefficients, 0, 4);
                // The starting guess interpolates linearly inside the band, scaled to 0..5
                // degrees; subtracting v from the constant term makes the cubic's root the wanted
                // offset.
                double t = 5d * (lp[phi] - coefficients[0]) / (yCoefficients[(segment + 1) * 4] - coefficients[0]);
                coefficients[0] -= lp[phi];
                double step;
                do {
                    // Newton steps continue until one is smaller than 1e-08 degrees.
                    t -= step = EvaluatePolynomial(coefficients, 0, t) / EvaluateDerivative(coefficients, 0, t);
                } while (!(Math.Abs(step) < 1e-08));
                // Band start 5*segment plus the offset t gives degrees, converted to radians.
                lp[phi] = (5 * segment + t) * 0.017453292519943295;
                if (xy[y] < 0d) {
                    lp[phi] = -lp[phi];
                }
                lp[lam] /= EvaluatePolynomial(xCoefficients, segment * 4, t);
            }
        }
    }
    /// <summary>
    /// Horner form of c0 + c1·v + c2·v² + c3·v³ over the four values starting at offset.
    /// </summary>
    private static double EvaluatePolynomial(double[] coefficients, int offset, double value) {
        return coefficients[offset] + value * (coefficients[offset + 1] + value * (coefficients[offset + 2] + value * coefficients[offset + 3]));
    }
    /// <summary>
    /// Derivative c1 + 2·c2·v + 3·c3·v², used as the Newton denominator.
    /// </summary>
    private static double EvaluateDerivative(double[] coefficients, int offset, double value) {
        return coefficients[offset + 1] + value * (coefficients[offset + 2] + coefficients[offset + 2] + value * 3d * coefficients[offset + 3]);
    }
}
