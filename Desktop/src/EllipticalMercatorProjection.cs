/*
 * Projects ellipsoid coordinates in three steps: it maps latitude onto a conformal sphere, rotates
 * that sphere by the conformal origin latitude, then applies a spherical Mercator formula to the
 * rotated coordinates. Initialize must run before either transform, because it derives every
 * shared field from the origin latitude, eccentricity and scale factor. OnInverse gets geodetic
 * latitude back by a bounded iteration and writes NaN when that iteration does not settle.
 */
using System;

/// <summary>
/// Defines the Mercator projection.
/// </summary>
internal sealed class EllipticalMercatorProjection : ProjectionBase
{
      /// <summary>
      /// Sets the most latitude steps OnInverse takes, and the step size below which a step counts
      /// as converged.
      /// </summary>
      private const int PJ_TOL_MAXITER = 6;
      private const double TOL = 1e-10;

      /// <summary>
      /// Set by Initialize: exponent scales isometric latitude and longitude onto the sphere,
      /// sinChi0 and cosChi0 hold the conformal origin latitude, offsetK aligns the origin and
      /// scale is the radius applied to x and y.
      /// </summary>
      double exponent;
      double cosChi0;
      double halfEccentricity;
      double offsetK;
      double scale;
      double sinChi0;

      /// <summary>
      /// The constructor method.
      /// </summary>
      public EllipticalMercatorProjection()
      {
            SetProjectionName(StringResolver.GetString(1490171831));
            SetProj4Name(StringResolver.GetString(1490171722));
      }

      protected override void Initialize(ResourceHandle2 handle)
      {
            halfEccentricity = 0.5 * EccentricityValue();
            double t = System.Math.Cos(GetOriginLatitude());
            t *= t;
            // t is cos² of the origin latitude, so this is sqrt(1 + e²cos⁴φ0/(1 − e²)). For a
            // sphere (e = 0) it is exactly 1.
            exponent = System.Math.Sqrt(1 + EccentricitySquaredValue() * t * t * ReciprocalOneMinusEccentricitySquared());
            t = System.Math.Sin(GetOriginLatitude());
            double ts;
            cosChi0 = System.Math.Cos(ts = MathUtil.SafeArcSin(sinChi0 = t / exponent));
            // From here t is e·sin φ0, which both offsetK and the 1 − e²sin²φ0 divisor of scale
            // use.
            t *= EccentricityValue();
            // Makes the origin latitude land on chi0. With e = 0, both log terms match and offsetK
            // is 0.
            offsetK = System.Math.Log(System.Math.Tan(Math.PI / 4.0 + 0.5 * ts)) - exponent * (System.Math.Log(System.Math.Tan(Math.PI / 4.0 + 0.5 * GetOriginLatitude())) - halfEccentricity * System.Math.Log((1.0 + t) / (1.0 - t)));
            scale = ScaleFactor() * System.Math.Sqrt(GetOneMinusEccentricitySquared()) / (1.0 - t * t);
      }

      /// <summary>
      /// Performs the ellipsoidal Mercator forward projection.
      /// </summary>
      /// <param name="xy">Array of (lambda,phi) pairs.</param>
      /// <param name="xyz">Array of x,y pairs.</param>
      /// <param name="offset">Index to first coordinate pair of input array.</param>
      /// <param name="count">Number of points to transform.</param>
      protected override void OnForward(
                   double[] xy,
                   double[] xyz,
                   int offset,
                   int count)
      {
            for (int i = offset; i < offset + count; i++)
            {
                  int iLambda = i * 2 + 1;
                  int iPhi = i * 2;

                  int iX = i * 2;
                  int iY = i * 2 + 1;
                  // The odd slot, read through iLambda, is used as latitude and becomes the
                  // conformal-sphere latitude ts. The even slot, read through iPhi, is the
                  // longitude that exponent scales below.
                  double sinphi = EccentricityValue() * System.Math.Sin(xy[iLambda]);
                  double ts = 2.0 * System.Math.Atan(System.Math.Exp(exponent * (System.Math.Log(System.Math.Tan(Math.PI / 4.0 + 0.5 * xy[iLambda])) - halfEccentricity * System.Math.Log((1.0 + sinphi) / (1.0 - sinphi))) + offsetK)) - Math.PI / 2.0;
                  double @long = exponent * xy[iPhi];
                  double sinz = System.Math.Cos(ts);
                  // Rotates by chi0: z is latitude and x is longitude in the rotated frame, and y
                  // is then ln tan(π/4 + z/2).
                  double z = MathUtil.SafeArcSin(cosChi0 * System.Math.Sin(ts) - sinChi0 * sinz * System.Math.Cos(@long));

                  double x = MathUtil.SafeArcSin(sinz * System.Math.Sin(@long) / System.Math.Cos(z));

                  xyz[iX] = scale * x;
                  xyz[iY] = scale * System.Math.Log(System.Math.Tan(Math.PI / 4.0 + 0.5 * z));
            }
      }

      /// <summary>
      /// Performs the ellipsoidal Mercator inverse projection.
      /// </summary>
      /// <param name="xyz">Array of x,y pairs.</param>
      /// <param name="xy">Array of (lambda,phi) pairs.</param>
      /// <param name="offset">Index to first coordinate pair of input array.</param>
      /// <param name="count">Number of points to transform.</param>
      protected override void OnInverse(
                   double[] xyz,
                   double[] xy,
                   int offset,
                   int count)
      {
            for (int i = offset; i < offset + count; i++)
            {
                  int iLambda = i * 2 + 1;
                  int iPhi = i * 2;

                  int iX = i * 2;
                  int iY = i * 2 + 1;
                  double x = 2.0 * (System.Math.Atan(System.Math.Exp(xyz[iY] / scale)) - Math.PI / 4.0);
                  double y = xyz[iX] / scale;
                  double sinz = System.Math.Cos(x);
                  double z = MathUtil.SafeArcSin(cosChi0 * System.Math.Sin(x) + sinChi0 * sinz * System.Math.Cos(y));
                  double @long = MathUtil.SafeArcSin(sinz * System.Math.Sin(y) / System.Math.Cos(z));
                  // lastz is minus the target isometric latitude, and the sphere latitude z is the
                  // first guess for geodetic latitude.
                  double lastz = (offsetK - System.Math.Log(System.Math.Tan(Math.PI / 4.0 + 0.5 * z))) / exponent;
                  {
                        int j;

                        for (j = PJ_TOL_MAXITER; j > 0; j--)
                        {
                              double sinphi = EccentricityValue() * System.Math.Sin(z);
                              // Takes a Newton step: the bracket is the isometric latitude of z
                              // minus the target, and the factor after it is the inverse slope.
                              double delta = (lastz + System.Math.Log(System.Math.Tan(Math.PI / 4.0 + 0.5 * z)) - halfEccentricity * System.Math.Log((1.0 + sinphi) / (1.0 - sinphi))) * (1.0 - sinphi * sinphi) * System.Math.Cos(z) * ReciprocalOneMinusEccentricitySquared();
                              z -= delta;
                              if (System.Math.Abs(delta) < TOL)
                                    break;
                        }

                        // j reaches 0 only when all six steps ran without one falling under TOL.
                        // Convergence on the last step breaks with j = 1 and is kept.
                        if (j <= 0)
                        {
                              xy[iPhi] = double.NaN;
                              xy[iLambda] = double.NaN;
                        }
                        else
                        {
                              xy[iLambda] = z;
                              xy[iPhi] = @long / exponent;
                        }
                  }
            }
      }
}
