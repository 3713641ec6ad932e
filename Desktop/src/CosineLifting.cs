using System;

internal sealed class CosineLifting : ProjectionBase
{
	public CosineLifting()
	{
		SetName(StringResolver.GetString(1490176434));
		SetDescription(StringResolver.GetString(1490176327));
	}

	/// <summary>
	/// Arrays hold interleaved pairs: even slots longitude or x, odd slots latitude or y. offset
	/// and count are in points, not slots.
	/// </summary>
	protected override void OnForward(double[] source, double[] target, int offset, int count)
	{
		for (int i = offset; i < offset + count; i++)
		{
			int latIndex = i * 2 + 1;
			int lonIndex = i * 2;
			int xIndex = i * 2;
			int yIndex = i * 2 + 1;
			target[xIndex] = 0.4410127717245515 * (1.0 + Math.Cos(source[latIndex])) * source[lonIndex];
			target[yIndex] = 0.882025543449103 * source[latIndex];
		}
	}

	protected override void OnInverse(double[] source, double[] target, int offset, int count)
	{
		for (int i = offset; i < offset + count; i++)
		{
			int latIndex = i * 2 + 1;
			int lonIndex = i * 2;
			int xIndex = i * 2;
			int yIndex = i * 2 + 1;
			// Latitude is written first and then reused inside the cosine.
			target[lonIndex] = 2.267508027238226 * source[xIndex] / (1.0 + Math.Cos(target[latIndex] = 1.133754013619113 * source[yIndex]));
		}
	}
}
