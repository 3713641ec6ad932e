using System;

internal sealed class EqualAreaProjection : ProjectionBase
	{
	public EqualAreaProjection()
		{
		SetProjectionName(StringResolver.GetString(1490176484));
		SetProj4Name(StringResolver.GetString(1490176505));
		}
	/// <summary>
	/// Coordinates are interleaved as x,y pairs: point index i uses slots 2i and 2i+1 in both
	/// arrays.
	/// </summary>
	protected override void OnForward(double[] input, double[] output, int start, int count)
		{
		for (int index = start; index < start + count; index++)
			{
			int outY;
			int inY = index * 2 + 1;
			int inX = index * 2;
			int outX = index * 2;
			outY = index * 2 + 1;
			// The square-root term is stored in the y slot as a temporary and reused on the next
			// line before being replaced by the final y. Only |y| is used, and the sign is
			// restored afterwards.
			output[outX] = 0.46065886596178063 * input[inX] * (output[outY] = Math.Sqrt(4 - 3 * Math.Sin(Math.Abs(input[inY]))));
			output[outY] = 1.4472025091165353 * (2 - output[outY]);
			if (input[inY] < 0)
				output[outY] = -output[outY];
			}
		}

	protected override void OnInverse(double[] input, double[] output, int start, int count)
		{
		{
			int outY;
			for (int index = start; index < start + count; index++)
				{
				outY = index * 2 + 1;
				int outX = index * 2;
				int inY;
				int inX = index * 2;
				inY = index * 2 + 1;
				// The inverse recovers the same temporary from |y|, divides x by it, then forms
				// the sine of the latitude from it.
				output[outX] = input[inX] / (0.46065886596178063 * (output[outY] = 2 - Math.Abs(input[inY]) / 1.4472025091165353));
				output[outY] = (4 - output[outY] * output[outY]) * 0.3333333333333333;
				// Values just past ±1 from rounding are clamped to ±π/2; anything beyond 1.0000001
				// lies outside the projection and yields NaN for both coordinates.
				if (Math.Abs(output[outY]) >= 1)
					{
					if (Math.Abs(output[outY]) > 1.0000001)
						{
						output[outX] = double.NaN;
						output[outY] = double.NaN;
						continue;
						}
					output[outY] = output[outY] < 0 ?
						-(Math.PI / 2) : Math.PI / 2;
					}
				else
					output[outY] = Math.Asin(output[outY]);

				if (input[inY] < 0)
					output[outY] = -output[outY];
				}
		}
		}
	}
