/*
 * Event payload carrying one Angle, which GetCoordinate returns unchanged.
 */
using System;

internal sealed class CoordinateEventArgs : EventArgs
{
	private readonly Angle angle;

	public CoordinateEventArgs(Angle a)
	{
		angle = a;
	}

	public Angle GetCoordinate()
	{
		return angle;
	}
}
