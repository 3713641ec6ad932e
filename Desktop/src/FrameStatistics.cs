/// <summary>
/// Picks a frame target of 16 or 32 from useLowTarget, unless the configured TargetMS is below 25.
/// UpdateQuality moves a score held within -5..5, and useLowTarget follows whether that score is
/// positive.
/// </summary>
internal sealed class FrameStatistics
{
    public bool useLowTarget;

    private int score = -5;

    public int GetTargetFrameRate()
    {
        if (Desktop.Settings.Instance.TargetMS < 25)
        {
            return Desktop.Settings.Instance.TargetMS;
        }
        return useLowTarget ? 16 : 32;
    }

    public bool UpdateQuality(int load, bool measuring, bool forceLow)
    {
        int upperLimit = 50000000;
        int lowerLimit = 15000000;
        int step = (!measuring) ? (-1) : ((load > upperLimit || forceLow) ? 1 : ((load >= lowerLimit) ? (useLowTarget ? 1 : (-1)) : (-1)));
        score = global::System.Math.Min(global::System.Math.Max(score + step, -5), 5);
        bool flag = score > 0;
        if (flag != useLowTarget)
        {
            useLowTarget = flag;
            // After a switch the score jumps to 3 or -3, so three steps down undo a switch to the
            // low target and four steps up redo it.
            score = (flag ? 3 : (-3));
            return true;
        }
        return false;
    }
}
