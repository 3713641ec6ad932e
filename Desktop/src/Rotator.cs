/*
 * Keeps two intervals whose End values are reported as the primary and secondary angles. It turns
 * a degree amount into whole steps and splits them between the two by the ratio frameTimer
 * reports. SetInputState adjusts the intervals for the requested kind and stores the frame state.
 * Apply and the predicate methods then read both the intervals and that stored state, so the last
 * state passed decides their results. Apply leaves the degrees it could not use in its ref
 * argument, for the caller to pass again.
 */
using System;

public sealed class Rotator : System.IDisposable
{
    public readonly SampleHistogram frameTimer;

    private Interval primary;

    private Interval secondary;

    private TransparencyPass.FrameState state;

    public float degreesPerStep = 90f;

    public Rotator()
    {
        frameTimer = new SampleHistogram();
    }

    public float GetPrimaryAngle()
    {
        return primary.End;
    }

    public float GetSecondaryAngle()
    {
        return secondary.End;
    }

    public void Dispose()
    {
        frameTimer.Dispose();
    }

    /// <summary>
    /// True only when both interval starts are exactly 0 and the stored state asks for the
    /// second-pass check; in that case Apply returns without changing anything.
    /// </summary>
    public bool IsBlocked()
    {
        if (primary.Start != 0f)
        {
            return false;
        }

        if (secondary.Start != 0f)
        {
            return false;
        }

        return state.ShouldCheckSecondPass();
    }

    public bool CanRotate()
    {
        if (!IsMoving())
        {
            return false;
        }

        return state.ShouldCheckFirstPass();
    }

    public bool IsMoving()
    {
        if (!primary.EndsAtOrBeforeZero())
        {
            return false;
        }

        return secondary.EndsAtOrBeforeZero();
    }

    public bool IsPrimaryOnly()
    {
        if (primary.Start != 0f)
        {
            return false;
        }

        return state.ShouldCheckSecondPass();
    }

    public bool HasPrimaryStep()
    {
        if (primary.End != 0f)
        {
            return false;
        }

        return state.ShouldCheckFirstPass();
    }

    public bool IsInputIdle()
    {
        if (!state.ShouldCheckSecondPass())
        {
            return true;
        }

        return primary.IsInverted();
    }

    public bool IsPrimaryMoving()
    {
        return primary.IsInverted();
    }

    /// <summary>
    /// Reset unbounds both intervals and ResetSecondary unbounds only the secondary. Advance moves
    /// the primary start to its end, and the secondary start too when a sequence starts. Any other
    /// kind changes only the stored state.
    /// </summary>
    public void SetInputState(TransparencyPass.FrameState newState)
    {
        if (newState.Kind == TransparencyPass.RequestKind.Reset)
        {
            primary.SetUnbounded();
            secondary.SetUnbounded();
        }
        else if (newState.Kind == TransparencyPass.RequestKind.ResetSecondary)
        {
            secondary.SetUnbounded();
        }
        else if (newState.Kind == TransparencyPass.RequestKind.Advance)
        {
            primary.Start = primary.End;
            if (newState.IsSequenceStart)
            {
                secondary.Start = secondary.End;
            }
        }

        state = newState;
    }

    public void Apply(ref int degrees)
    {
        if (IsBlocked())
        {
            return;
        }

        if (state.IsInitial())
        {
            frameTimer.Reset();
        }

        // Example with degreesPerStep 90: 270 degrees give 3 steps. With 1 secondary sample out of
        // 4 the ratio is 0.25, so (int)0.75 gives 0 secondary and 3 primary steps. An empty timer
        // gives ratio 1 and puts every step on the secondary.
        int steps = (int)(degrees / degreesPerStep);
        float ratio = frameTimer.TotalCount() == 0 ? 1f : (float)frameTimer.SecondaryCount / (float)frameTimer.TotalCount();

        int secondarySteps = (int)(steps * ratio);
        int primarySteps = steps - secondarySteps;

        float limit = frameTimer.ValueAtOffset(primary.Start, primarySteps, false);
        // The secondary steps are capped by how many secondary samples lie between the secondary
        // end and the value the primary steps reach, and the primary takes back the rest.
        secondarySteps = Math.Min(secondarySteps, frameTimer.CountBetween(secondary.End, limit, true));
        primarySteps = steps - secondarySteps;

        int applied = primary.ExtendEnd(frameTimer, false, primarySteps) + secondary.ExtendEnd(frameTimer, true, secondarySteps);
        // Only the steps the intervals actually extended are subtracted, so if 2 of 3 applied, 270
        // becomes 90 and stays with the caller.
        degrees = degrees - (int)(applied * degreesPerStep);
    }
}
