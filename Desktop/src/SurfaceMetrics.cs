/*
 * Derives accuracy estimates from a list of point-cloud layer sets by combining two measures: a
 * level factor (log base 8 of the largest layer tree size, scaled by average step) and a fill
 * ratio (mean over maximum depth of non-leaf subtrees). ComputeScore returns factor / level⁴ ×
 * fill unclamped with factor 20, while the three band methods pass their own factor and limits to
 * ComputeBounded, which clamps the result. ComputeBounded also falls back to six times its minimum
 * when any set has fewer points than the threshold. No state changes; only the two static
 * constants are shared.
 */
using System.Collections.Generic;
using System.Linq;

internal static class SurfaceMetrics
{
  /// <summary>
  /// Граничное количество точек. Свыше этого количества точность считается приемлемой
  /// </summary>
  private static readonly ulong PointCountThreshold = 1000000;
  /// <summary>
  /// Dividing this by the average step scales the tree size, so a step of exactly 125 leaves the
  /// count unchanged and a step of 62.5 doubles it.
  /// </summary>
  private static readonly double ReferenceLength = 125d;

  /// <summary>
  /// Оценка точности
  /// </summary>
  /// <param name="sketches">Опорные сетки</param>
  /// <returns>Оценка точности</returns>
  public static double ComputeScore(List<PointCloudLayerSet> sketches)
  {
    double num1 = SurfaceMetrics.ComputeLevelFactor(sketches);
    double num2 = SurfaceMetrics.ComputeFillRatio(sketches);
    // With level factor 2 and fill ratio 0.5 this gives 20 / 16 × 0.5 = 0.625.
    return 20.0 / System.Math.Pow(num1, 4.0) * num2;
  }

  public static double ComputeWideBand(List<PointCloudLayerSet> sketches)
  {
    return SurfaceMetrics.ComputeBounded(sketches, 20.0, 0.002, 0.05);
  }

  public static double ComputeNarrowBand(List<PointCloudLayerSet> sketches)
  {
    return SurfaceMetrics.ComputeBounded(sketches, 4.5, 0.002, 1.5);
  }

  public static double ComputeEarthScale(List<PointCloudLayerSet> sketches)
  {
    return SurfaceMetrics.ComputeBounded(sketches, 6400.0, 5.0, 600.0);
  }

  /// <summary>
  /// Расчет ограниченного значения параметра точности
  /// </summary>
  /// <param name="sketches">Последовательность опорной сетки</param>
  /// <param name="factor">Коэффициент параметра точности</param>
  /// <param name="minValue">Нижний предел параметра точности</param>
  /// <param name="maxValue">Верхний предел параметра точности</param>
  /// <returns>Рассчитанный числовой параметр точности</returns>
  private static double ComputeBounded(
    List<PointCloudLayerSet> sketches,double factor,
    double minValue,
    double maxValue)
  {
    double num1 = SurfaceMetrics.ComputeLevelFactor(sketches);
    double num2 = SurfaceMetrics.ComputeFillRatio(sketches);
    // The point-count check overrides the formula, so the narrow band, for example, returns 0.002
    // × 6 = 0.012 whatever the grid shape.
    if (sketches.Any<PointCloudLayerSet>(sketch => sketch.GetProcessingData().NumberOfPoints < SurfaceMetrics.PointCountThreshold))
      return minValue * 6.0;
    double num3 = factor / System.Math.Pow(num1, 4.0) * num2;
    // Clamps into [minValue, maxValue]: the wide band with level 2 and fill 1 computes 20 / 16 =
    // 1.25 and returns the cap 0.05.
    return System.Math.Max(minValue, System.Math.Min(maxValue, num3));
  }

  private static double ComputeLevelFactor(List<PointCloudLayerSet> sketches)
  {
    List<int> list = sketches.Aggregate(new List<int>(), (counts, sketch) =>
    {
      // Each layer contributes its own node plus all descendants, giving one size per layer across
      // every set.
      counts.AddRange(sketch.GetLayers().Select(grid => 1 + ParallelTree.CountDescendants<CacheEntry>(grid.Children(), child => child.Children(), true)));
      return counts;
    }).ToList<int>();
    double averageStep = sketches.Select(sketch => sketch.GetProcessingData().Step).Sum() / sketches.Count;
    // The result is log base 8 of the largest size times the step scale: 4096 nodes at step 125
    // give log₈ 4096 = 4; an empty list gives Log(0), negative infinity.
    return System.Math.Log(CollectionHelper.IsNullOrEmpty<int>(list) ? 0.0 : list.Max() * (SurfaceMetrics.ReferenceLength / averageStep)) / System.Math.Log(8.0);
  }

  private static double ComputeFillRatio(List<PointCloudLayerSet> sketches)
  {
    List<CacheEntry> grids = sketches.Aggregate(new List<CacheEntry>(), (parts, sketch) =>
    {
      // Only children of a layer that themselves have children are kept, so leaf children do not
      // lower the ratio.
      sketch.GetLayers().ToList<CacheEntry>().ForEach(layer => parts.AddRange(layer.Children().Where(child => child.Children().Length != 0)));
      return parts;
    });
    if (grids.Count < 1)
      return 1.0;
    List<int> counts = grids.Select(grid => 1 + ParallelTree.MaxDepth<CacheEntry>(new List<CacheEntry> { grid }, child => child.Children())).ToList<int>();
    double average = (double) counts.Sum() / counts.Count;
    double max = counts.Max();
    // Depths 3, 3 and 6 average 4 against a maximum of 6, giving 0.667; equal depths give 1.
    return average / max;
  }
}
