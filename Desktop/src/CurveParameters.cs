/*
 * Precomputes count values running from start toward end along a chosen easing curve, so reads
 * through the indexer are plain array lookups. Every constructor and setter changes fields and
 * calls Recalculate inside the same lock. Setters return early when the value is unchanged, so the
 * array is not rebuilt needlessly. SwapBounds exchanges the two ends and rebuilds, which runs the
 * curve in the other direction.
 */
using System;
using System.ComponentModel;

/// <summary>
/// 開始値と終了値の間をイージングで補間した値の列を保持します。
/// </summary>
[TypeConverter(typeof(ExpandableObjectConverter))]
internal sealed class CurveParameters
{
    private int count;
    private double start;
    private double end;
    private EasingType easing;
    private double[] values;
    private readonly object syncRoot = new object();

    public CurveParameters()
    {
        // With start and end left at zero, the ten linear steps all evaluate to zero.
        lock (this.syncRoot)
        {
            this.count = 10;
            this.easing = EasingType.Linear;
            this.Recalculate();
        }
    }

    public CurveParameters(int count, EasingType easing)
    {
        lock (this.syncRoot)
        {
            this.count = count;
            this.easing = easing;
            this.Recalculate();
        }
    }

    public CurveParameters(double start, double end, int count)
    {
        lock (this.syncRoot)
        {
            this.start = start;
            this.end = end;
            this.count = count;
            this.Recalculate();
        }
    }

    public CurveParameters(double start, double end, int count, EasingType easing)
    {
        lock (this.syncRoot)
        {
            this.start = start;
            this.end = end;
            this.count = count;
            this.easing = easing;
            this.Recalculate();
        }
    }

    public double GetStart()
    {
        return this.start;
    }

    public void SetStart(double value)
    {
        lock (this.syncRoot)
        {
            if (this.start == value)
            {
                return;
            }

            this.start = value;
            this.Recalculate();
        }
    }

    public double GetEnd()
    {
        return this.end;
    }

    public void SetEnd(double value)
    {
        lock (this.syncRoot)
        {
            if (this.end == value)
            {
                return;
            }

            this.end = value;
            this.Recalculate();
        }
    }

    public EasingType GetEasing()
    {
        return this.easing;
    }

    public void SetEasing(EasingType value)
    {
        lock (this.syncRoot)
        {
            if (this.easing == value)
            {
                return;
            }

            this.easing = value;
            this.Recalculate();
        }
    }

    public int GetCount()
    {
        return this.count;
    }

    public void SetCount(int value)
    {
        lock (this.syncRoot)
        {
            if (this.count == value)
            {
                return;
            }

            this.count = value;
            this.Recalculate();
        }
    }

    /// <summary>
    /// 開始値と終了値を入れ替えます。
    /// </summary>
    public void SwapBounds()
    {
        lock (this.syncRoot)
        {
            double temp = this.start;
            this.start = this.end;
            this.end = temp;
            this.Recalculate();
        }
    }

    public double this[int index]
    {
        get
        {
            // Out-of-range indices clamp to the ends: with count 5, index 9 returns values[4] and
            // index -3 returns values[0].
            if (index > this.GetCount() - 1)
            {
                return this.values[this.GetCount() - 1];
            }

            if (index < 0)
            {
                return this.values[0];
            }

            return this.values[index];
        }
    }

    private void Recalculate()
    {
        // A count of zero gives an empty array and the loop below does not run.
        this.values = new double[this.count];
        // A single value takes end directly, because Evaluate divides by count - 1, which would be
        // zero here.
        if (this.count == 1)
        {
            this.values[0] = this.end;
            return;
        }

        for (int i = 0; i < this.count; i++)
        {
            this.values[i] = this.Evaluate(i);
        }
    }

    private double Evaluate(double step)
    {
        // step is a position from 0 to last; most cases normalize it to t from 0 to 1, so the
        // result runs from start to start + range.
        int last = this.count - 1;
        double range = this.end - this.start;

        switch (this.GetEasing())
        {
            case EasingType.Constant:
                return this.end;

            case EasingType.Linear:
                // With start 0, end 10 and count 3 this yields 0, 5, 10.
                return range * step / last + this.start;

            case EasingType.QuadraticIn:
                {
                    // Same example: t is 0, 0.5 and 1, giving 0, 2.5 and 10.
                    double t = step / last;
                    return range * t * t + this.start;
                }

            case EasingType.QuadraticOut:
                {
                    double t = step / last;
                    return -range * t * (t - 2d) + this.start;
                }

            case EasingType.QuadraticInOut:
                {
                    // t runs from 0 to 2; the first half accelerates and the second half, after
                    // shifting t back by one, decelerates. With last 4 and step 2, t is 1, the
                    // second branch sets t to 0 and returns start + range / 2.
                    double t = step / (last * 0.5);
                    if (t < 1d)
                    {
                        return range * 0.5 * t * t + this.start;
                    }

                    t -= 1d;
                    return -range * 0.5 * (t * (t - 2d) - 1d) + this.start;
                }

            case EasingType.CubicIn:
                {
                    double t = step / last;
                    return range * t * t * t + this.start;
                }

            case EasingType.CubicOut:
                {
                    // t runs from -1 to 0, so t cubed plus one rises from 0 to 1, quickly at
                    // first.
                    double t = step / last - 1d;
                    return range * (t * t * t + 1d) + this.start;
                }

            case EasingType.CubicInOut:
                {
                    double t = step / (last * 0.5);
                    if (t < 1d)
                    {
                        return range * 0.5 * t * t * t + this.start;
                    }

                    // Shifting by two maps the second half onto -1 to 0; at the last step t is 0
                    // and the result is start + range.
                    t -= 2d;
                    return range * 0.5 * (t * t * t + 2d) + this.start;
                }

            case EasingType.QuarticIn:
                {
                    double t = step / last;
                    return range * t * t * t * t + this.start;
                }

            case EasingType.ExponentialIn:
                // The formula would give range times 2^-10 at step 0 instead of zero, so the first
                // value is pinned to start.
                if (step == 0d)
                {
                    return this.start;
                }

                return range * Math.Pow(2d, 10d * (step / last - 1d)) + this.start;

            case EasingType.ExponentialOut:
                // Likewise the formula would stop at range times 1 - 2^-10, so the last value is
                // pinned to start + range.
                if (step == last)
                {
                    return this.start + range;
                }

                return range * (-Math.Pow(2d, -10d * step / last) + 1d) + this.start;

            default:
                // Easing values without a case yield 0 for every step.
                return 0d;
        }
    }
}
