using System;

/// <summary>
/// Defines the spherical Aitoff projection.
/// </summary>
internal sealed class AzimuthalInverseProjection : ProjectionBase
{
      /// <summary>
      /// The constructor method.
      /// </summary>
      public AzimuthalInverseProjection()
      {
            SetProjectionName(StringResolver.GetString(1490177801));
            SetProj4Name(StringResolver.GetString(1490177820));
      }

      /// <summary>
      /// Performs the spherical Aitoff forward projection.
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
            // Points are stored as interleaved pairs, so point i uses elements 2i and 2i+1 of both
            // arrays; both arrays must hold at least 2*(offset+count) values.
            int end = offset + count;

            for (int i = offset; i < end; i++)
            {
                  int iLambda = i * 2 + 1;
                  int iPhi = i * 2;
                  int iX = i * 2;
                  int iY = i * 2 + 1;

                  // alpha is the angular distance from the centre; the latitude is read from the
                  // odd slot and the longitude, halved, from the even slot.
                  double alpha = System.Math.Acos(System.Math.Cos(xy[iLambda]) * System.Math.Cos(0.5 * xy[iPhi]));
                  // At the centre alpha/sin(alpha) is 0/0, so that point is mapped to the origin
                  // directly instead.
                  if (alpha != 0.0)
                  {
                        // The x value is doubled, which gives Aitoff its 2:1 width-to-height
                        // ratio.
                        xyz[iX] = 2.0 * alpha * System.Math.Cos(xy[iLambda]) * System.Math.Sin(0.5 * xy[iPhi]) / System.Math.Sin(alpha);
                        xyz[iY] = alpha * System.Math.Sin(xy[iLambda]) / System.Math.Sin(alpha);
                  }
                  else
                  {
                        xyz[iX] = 0.0;
                        xyz[iY] = 0.0;
                  }
            }
      }
}
