/*
 * Carries a Latitude distance as event data, fixed at construction and returned by GetDistance.
 */
using System;

internal sealed class DistanceEventArgs : EventArgs
{
    private readonly Latitude distance;

    public DistanceEventArgs(Latitude distance)
    {
        this.distance = distance;
    }

    public Latitude GetDistance()
    {
        return distance;
    }
}
