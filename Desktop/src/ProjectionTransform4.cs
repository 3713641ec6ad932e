/*
 * Projects longitude/latitude pairs in radians with the Lambert azimuthal equal-area formulas and
 * inverts them. Initialize picks the aspect from the origin latitude and precomputes the constants
 * the four Apply methods read, so it must run before them. A zero squared eccentricity is treated
 * as a sphere: UseCoreSolver gets false and only the sine and cosine of the origin latitude are
 * set, which with the aspect is all the Fallback methods read. Otherwise the Core methods work
 * through the authalic q and a latitude series. Point i sits at slots 2i (longitude or x) and 2i+1
 * (latitude or y); points with no image become NaN.
 */
using System;

/// <summary>
/// Azimuthal equal-area projection for all aspects (polar, equatorial, oblique).
/// </summary>
internal sealed class ProjectionTransform4 : DualStepSolver {
  /// <summary>
  /// Below this size a denominator or distance counts as zero; it also decides whether the origin
  /// latitude is polar or equatorial.
  /// </summary>
  const double Epsilon = 1e-10;
  const double HalfPi = 1.5707963267948966;
  const double QuarterPi = 0.7853981633974483;

  /// <summary>
  /// Series coefficients for the authalic latitude.
  /// </summary>
  private double[] m_apa;
  /// <summary>
  /// With m_sin_beta1, the cosine and sine of the origin's authalic latitude on the ellipsoid,
  /// where sine = q(origin)/qp; on the sphere, the plain cosine and sine of the origin latitude.
  /// </summary>
  private double m_cos_beta1;
  /// <summary>
  /// D: the inverse divides x and multiplies y by it; 1 for polar aspects, 1/m_rq for the
  /// equatorial one.
  /// </summary>
  private double m_dd;
  private ProjectionBase.Aspect m_aspect;
  private double m_qp;
  private double m_rq;
  private double m_sin_beta1;
  /// <summary>
  /// Forward multipliers: oblique uses m_rq·D for x and m_rq/D for y, equatorial 1 and qp/2.
  /// </summary>
  private double m_x_scale;
  private double m_y_scale;

  public ProjectionTransform4() {
    SetName(StringResolver.GetString(1490176881));
    SetDescription(StringResolver.GetString(1490176814));
  }

  /// <summary>
  /// Forward projection on the ellipsoid.
  /// </summary>
  /// <param name="a">Input array [2 x count].</param>
  /// <param name="r">Output array [2 x count].</param>
  /// <param name="o">Start position in arrays.</param>
  /// <param name="n">Count of transformed elements.</param>
  protected override void ApplyForwardCore(double[] a, double[] r, int o, int n) {
    // o and n count points, not array elements, so point i reads and writes slots 2i and 2i+1.
    for (int i = o; i < o + n; ++i) {
      int j = i * 2, k = i * 2 + 1;
      double x = 0, y = 0, b = 0, cos_lam = Math.Cos(a[j]), sin_lam = Math.Sin(a[j]);
      double q = MathUtil.AuthalicQ(Math.Sin(a[k]), Eccentricity(), OneMinusEccentricitySquared());
      if (m_aspect == ProjectionBase.Aspect.Oblique || m_aspect == ProjectionBase.Aspect.Equatorial) {
        // q/qp is the sine of the authalic latitude and y its cosine, non-negative because it
        // comes from a square root.
        x = q / m_qp;
        y = Math.Sqrt(1.0 - x * x);
      }
      switch (m_aspect) {
        case ProjectionBase.Aspect.Oblique:
          // b equals 1 + cos c, c being the angular distance from the centre on the authalic
          // sphere; it reaches 0 only at the antipode, which becomes NaN below.
          b = 1.0 + m_sin_beta1 * x + m_cos_beta1 * y * cos_lam;
          break;
        case ProjectionBase.Aspect.Equatorial:
          b = 1.0 + y * cos_lam;
          break;
        case ProjectionBase.Aspect.NorthPole:
          // For the north aspect b vanishes at latitude −π/2, the opposite pole; q becomes qp − q,
          // so the north pole itself gives q = 0 and maps to (0, 0).
          b = HalfPi + a[k];
          q = m_qp - q;
          break;
        case ProjectionBase.Aspect.SouthPole:
          b = a[k] - HalfPi;
          q = m_qp + q;
          break;
      }
      if (Math.Abs(b) < Epsilon) {
        r[j] = r[k] = double.NaN;
      } else {
        switch (m_aspect) {
          case ProjectionBase.Aspect.Oblique: {
              b = Math.Sqrt(2.0 / b);
              r[k] = m_y_scale * b * (m_cos_beta1 * x - m_sin_beta1 * y * cos_lam);
              r[j] = m_x_scale * b * y * sin_lam;
              break;
            }
          case ProjectionBase.Aspect.Equatorial: {
              b = Math.Sqrt(2.0 / (1.0 + y * cos_lam));
              r[k] = b * x * m_y_scale;
              r[j] = m_x_scale * b * y * sin_lam;
              break;
            }
          case ProjectionBase.Aspect.NorthPole:
          case ProjectionBase.Aspect.SouthPole: {
              // The radius is sqrt(q); a negative q gets no square root and the point is placed at
              // the centre instead.
              if (q >= 0) {
                b = Math.Sqrt(q);
                r[j] = b * sin_lam;
                // The north aspect negates y so the meridian of longitude 0 runs downward from the
                // pole; the south aspect runs it upward.
                r[k] = cos_lam * (m_aspect == ProjectionBase.Aspect.SouthPole ? b : -b);
              } else {
                r[j] = r[k] = 0;
              }
              break;
            }
        }
      }
    }
  }

  /// <summary>
  /// Forward projection on the sphere.
  /// </summary>
  /// <param name="a">Input array [2 x count].</param>
  /// <param name="r">Output array [2 x count].</param>
  /// <param name="o">Start position in arrays.</param>
  /// <param name="n">Count of transformed elements.</param>
  protected override void ApplyForwardFallback(double[] a, double[] r, int o, int n) {
    for (int i = o; i < o + n; ++i) {
      int j = i * 2, k = i * 2 + 1;
      double sin_phi = Math.Sin(a[k]), cos_phi = Math.Cos(a[k]), cos_lam = Math.Cos(a[j]);
      if (m_aspect == ProjectionBase.Aspect.Equatorial || m_aspect == ProjectionBase.Aspect.Oblique) {
        if (m_aspect == ProjectionBase.Aspect.Equatorial) {
          r[j] = 1.0 + cos_phi * cos_lam;
        }
        if (m_aspect == ProjectionBase.Aspect.Oblique) {
          // r[k] holds 1 + cos c as scratch before the real y is written; a value at or under
          // Epsilon means the antipode and gives NaN.
          r[k] = 1.0 + m_sin_beta1 * sin_phi + m_cos_beta1 * cos_phi * cos_lam;
        }
        if (r[k] <= Epsilon) {
          r[j] = r[k] = double.NaN;
        } else {
          // Example, origin (0, 0): λ = π/2, φ = 0 gives 1 + cos c = 1, factor √2, so x ≈ 1.414
          // and y = 0 on the unit sphere.
          r[j] = (r[k] = Math.Sqrt(2.0 / r[k])) * cos_phi * Math.Sin(a[j]);
          r[k] *= m_aspect == ProjectionBase.Aspect.Equatorial ? sin_phi : m_cos_beta1 * sin_phi - m_sin_beta1 * cos_phi * cos_lam;
        }
      } else {
        if (m_aspect == ProjectionBase.Aspect.NorthPole) {
          cos_lam = -cos_lam;
        }
        // φ + φ0 is 0 at the pole opposite the origin, which has no image.
        if (Math.Abs(a[k] + OriginLatitude()) < Epsilon) {
          r[j] = r[k] = double.NaN;
        } else {
          r[k] = QuarterPi - a[k] * 0.5;
          // The radius is 2·sin(π/4 − φ/2) for the north aspect and 2·cos of the same angle for
          // the south; φ = 0 gives ≈ 1.414 in both, the origin pole gives 0.
          r[k] = 2.0 * (m_aspect == ProjectionBase.Aspect.SouthPole ? Math.Cos(r[k]) : Math.Sin(r[k]));
          r[j] = r[k] * Math.Sin(a[j]);
          r[k] *= cos_lam;
        }
      }
    }
  }

  /// <summary>
  /// Inverse projection on the ellipsoid.
  /// </summary>
  /// <param name="a">Input array [2 x count].</param>
  /// <param name="r">Output array [2 x count].</param>
  /// <param name="o">Start position in arrays.</param>
  /// <param name="n">Count of transformed elements.</param>
  protected override void ApplyInverseCore(double[] a, double[] r, int o, int n) {
    for (int i = o; i < o + n; ++i) {
      int j = i * 2, k = i * 2 + 1;
      double x = a[j], y = a[k], ab;
      if (m_aspect == ProjectionBase.Aspect.Equatorial || m_aspect == ProjectionBase.Aspect.Oblique) {
        // Removes the D factor folded into the forward x and y scales.
        x /= m_dd;
        y *= m_dd;
        double rho = MathUtil.Hypotenuse(x, y);
        if (rho < Epsilon) {
          r[j] = 0.0;
          r[k] = OriginLatitude();
          continue;
        }
        // c = 2·asin(ρ / 2Rq) is the angular distance on the authalic sphere; beyond ρ = 2Rq
        // Math.Asin returns NaN, which carries into the result.
        double c = 2.0 * Math.Asin(0.5 * rho / m_rq);
        double cos_c = Math.Cos(c), sin_c = Math.Sin(c);
        x *= sin_c;
        if (m_aspect == ProjectionBase.Aspect.Oblique) {
          ab = cos_c * m_sin_beta1 + y * sin_c * m_cos_beta1 / rho;
          y = rho * m_cos_beta1 * cos_c - y * m_sin_beta1 * sin_c;
        } else {
          ab = y * sin_c / rho;
          y = rho * cos_c;
        }
      } else {
        if (m_aspect == ProjectionBase.Aspect.NorthPole) {
          y = -y;
        }
        double q;
        if ((q = x * x + y * y) == 0.0) {
          r[j] = 0.0;
          r[k] = OriginLatitude();
          continue;
        }
        // North: ρ² = qp − q, so q/qp = 1 − ρ²/qp; south: q = ρ² − qp, which flips the sign.
        // Example: ρ² = qp gives ab = 0, the equator.
        ab = 1.0 - q / m_qp;
        if (m_aspect == ProjectionBase.Aspect.SouthPole) {
          ab = -ab;
        }
      }
      r[j] = Math.Atan2(x, y);
      // MathUtil.EvaluateSineSeries with m_apa turns the authalic latitude from Math.Asin into
      // latitude.
      r[k] = MathUtil.EvaluateSineSeries(Math.Asin(ab), m_apa);
    }
  }

  /// <summary>
  /// Inverse projection on the sphere.
  /// </summary>
  /// <param name="a">Input array [2 x count].</param>
  /// <param name="r">Output array [2 x count].</param>
  /// <param name="o">Start position in arrays.</param>
  /// <param name="n">Count of transformed elements.</param>
  protected override void ApplyInverseFallback(double[] a, double[] r, int o, int n) {
    for (int i = o; i < o + n; ++i) {
      int j = i * 2, k = i * 2 + 1;
      double sin_z = 0, cos_z = 0, x = a[j], y = a[k];
      double rh = MathUtil.Hypotenuse(x, y);
      // r[k] = ρ/2 is sin(c/2); above 1 the point lies outside the radius-2 disc holding the whole
      // unit sphere, so it becomes NaN. Example: ρ = 2 is c = π, the antipode.
      if ((r[k] = rh * 0.5) > 1.0) {
        r[j] = r[k] = double.NaN;
      } else {
        r[k] = 2.0 * Math.Asin(r[k]);
        if (m_aspect == ProjectionBase.Aspect.Oblique || m_aspect == ProjectionBase.Aspect.Equatorial) {
          sin_z = Math.Sin(r[k]);
          cos_z = Math.Cos(r[k]);
        }
        switch (m_aspect) {
          case ProjectionBase.Aspect.Equatorial:
            r[k] = Math.Abs(rh) <= Epsilon ? 0.0 : Math.Asin(y * sin_z / rh);
            x *= sin_z;
            y = cos_z * rh;
            break;
          case ProjectionBase.Aspect.Oblique:
            r[k] = Math.Abs(rh) <= Epsilon ? OriginLatitude() : Math.Asin(cos_z * m_sin_beta1 + y * sin_z * m_cos_beta1 / rh);
            x *= sin_z * m_cos_beta1;
            y = (cos_z - Math.Sin(r[k]) * m_sin_beta1) * rh;
            break;
          case ProjectionBase.Aspect.NorthPole:
            y = -y;
            // For polar aspects c is the distance from the pole: north φ = π/2 − c, south φ = c −
            // π/2; ρ ≈ 1.414 gives c = π/2, the equator.
            r[k] = HalfPi - r[k];
            break;
          case ProjectionBase.Aspect.SouthPole:
            r[k] -= HalfPi;
            break;
        }
        r[j] = y == 0.0 && (m_aspect == ProjectionBase.Aspect.Equatorial || m_aspect == ProjectionBase.Aspect.Oblique) ? 0.0 : Math.Atan2(x, y);
      }
    }
  }

  /// <summary>
  /// Prepares the aspect and the constants of the projection.
  /// </summary>
  /// <param name="a">The resource.</param>
  protected override void Initialize(ResourceHandle2 a) {
    // Example: origin latitude −π/2 is within Epsilon of π/2 in magnitude and negative, so the
    // south aspect is chosen.
    double t = Math.Abs(OriginLatitude());
    if (Math.Abs(t - HalfPi) < Epsilon) {
      m_aspect = OriginLatitude() < 0.0 ? ProjectionBase.Aspect.SouthPole : ProjectionBase.Aspect.NorthPole;
    } else if (Math.Abs(t) < Epsilon) {
      m_aspect = ProjectionBase.Aspect.Equatorial;
    } else {
      m_aspect = ProjectionBase.Aspect.Oblique;
    }
    if (EccentricitySquared() == 0.0) {
      UseCoreSolver(false);
      // On the sphere the equatorial aspect runs through the oblique formulas. With sin/cos of the
      // origin latitude being 0 and 1, these reduce to the equatorial case; polar aspects keep theirs.
      m_aspect = m_aspect == ProjectionBase.Aspect.Equatorial ? ProjectionBase.Aspect.Oblique : m_aspect;
      m_sin_beta1 = Math.Sin(OriginLatitude());
      m_cos_beta1 = Math.Cos(OriginLatitude());
      return;
    }
    UseCoreSolver(true);
    // q at sin φ = 1; the forward code divides by it, and the polar inverse divides ρ² by it.
    m_qp = MathUtil.AuthalicQ(1.0, Eccentricity(), OneMinusEccentricitySquared());
    m_apa = MathUtil.ComputeSeriesCoefficients(EccentricitySquared());
    switch (m_aspect) {
      case ProjectionBase.Aspect.NorthPole:
      case ProjectionBase.Aspect.SouthPole:
        // Polar aspects need only m_qp and m_apa; D = 1 leaves nothing to rescale.
        m_dd = 1.0;
        break;
      case ProjectionBase.Aspect.Equatorial:
        m_dd = 1.0 / (m_rq = Math.Sqrt(0.5 * m_qp));
        m_x_scale = 1.0;
        m_y_scale = 0.5 * m_qp;
        break;
      case ProjectionBase.Aspect.Oblique: {
          m_rq = Math.Sqrt(0.5 * m_qp);
          double sin_phi0 = Math.Sin(OriginLatitude());
          // sin β1 = q(φ0)/qp mirrors the per-point x = q/qp in the forward code.
          m_sin_beta1 = MathUtil.AuthalicQ(sin_phi0, Eccentricity(), OneMinusEccentricitySquared()) / m_qp;
          m_cos_beta1 = Math.Sqrt(1.0 - m_sin_beta1 * m_sin_beta1);
          m_dd = Math.Cos(OriginLatitude()) / (Math.Sqrt(1.0 - EccentricitySquared() * sin_phi0 * sin_phi0) * m_rq * m_cos_beta1);
          // m_x_scale takes m_rq first, so the y scale is m_rq/D and the x scale then becomes
          // m_rq·D.
          m_y_scale = (m_x_scale = m_rq) / m_dd;
          m_x_scale *= m_dd;
          break;
        }
    }
  }
}
