/// <summary>
/// Стереографическая проекция
/// </summary>
internal sealed class TangentProjection : ProjectionBase
{
  public TangentProjection()
  {
    this.SetProjectionName(StringResolver.GetString(1490176217));
    this.SetProj4Name(StringResolver.GetString(1490176238));
  }

  protected override void OnForward(
    double[] unprojected,double[] projected,
    int firstPointIndex,
    int pointsCount)
  {
    int index = firstPointIndex;
    while (index < firstPointIndex + pointsCount)
    {
      // Coordinates are interleaved pairs: slot 2i is the east value and slot 2i + 1 the north
      // value, so both arrays need at least 2 × (firstPointIndex + pointsCount) entries.
      int num1 = index * 2 + 1;
      int num2 = index * 2;
      int num3 = index * 2;
      int num4 = index * 2 + 1;
      projected[num3] = 0.7071067811865476 * unprojected[num2];
      // At a north value of 0 this gives tan 0 = 0, so the output y is 0.
      projected[num4] = 1.7071067811865475 * System.Math.Tan(0.5 * unprojected[num1]);
      ++index;
    }
  }

  protected override void OnInverse(
    double[] projected,double[] unprojected,
    int firstPointIndex,
    int pointsCount)
  {
    int index = firstPointIndex;
    while (index < firstPointIndex + pointsCount)
    {
      int num1 = index * 2 + 1;
      int num2 = index * 2;
      int num3 = index * 2;
      int num4 = index * 2 + 1;
      unprojected[num2] = 1.4142135623730951 * projected[num3];
      // 1.4142… and 0.5858… are the reciprocals of the forward constants 0.7071… and 1.7071…, and
      // 2·atan undoes tan of the half angle, so this loop inverts OnForward point by point.
      unprojected[num1] = 2.0 * System.Math.Atan(projected[num4] * 0.585786437626905);
      ++index;
    }
  }
}
