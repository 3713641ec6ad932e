/*
 * Maps lon/lat pairs through an auxiliary angle. The forward pass solves t + sin t = C·sin φ by
 * Newton's method, halves t, and returns x = A·λ·cos and y = B·sin of that half-angle. The inverse
 * undoes each step in reverse. A, B and C come from InitializeParams or from a subclass's
 * Initialize override, which must run before either transform. Point i uses slots 2i and 2i+1.
 */
using System;

internal class ShapeBase : ProjectionBase
{
	private const double HalfPi = Math.PI / 2;

	private double paramC;
	private double paramA;
	private double paramB;

	/// <summary>
	/// Constructor
	/// </summary>
	public ShapeBase()
	{
		SetProjectionName(StringResolver.GetString(1490171250));
		SetProj4Name(StringResolver.GetString(1490171143));
	}

	protected double GetParamA()
	{
		return paramA;
	}

	protected void SetParamA(double value)
	{
		paramA = value;
	}

	protected double GetParamB()
	{
		return paramB;
	}

	protected void SetParamB(double value)
	{
		paramB = value;
	}

	protected double GetParamC()
	{
		return paramC;
	}

	protected void SetParamC(double value)
	{
		paramC = value;
	}

	protected override void OnForward(double[] input, double[] output, int offset, int count)
	{
		for (int i = offset; i < offset + count; i++)
		{
			int lonIndex = i * 2;
			int latIndex = i * 2 + 1;
			double target = paramC * Math.Sin(input[latIndex]);
			int iterations;
			for (iterations = 10; iterations > 0; iterations--)
			{
				// Newton step for t + sin t − target, starting from t = φ; it runs at most ten
				// steps and overwrites the caller's input latitude slot.
				double delta = (input[latIndex] + Math.Sin(input[latIndex]) - target) / (1d + Math.Cos(input[latIndex]));
				input[latIndex] -= delta;
				if (Math.Abs(delta) < 1e-07)
				{
					break;
				}
			}

			// No convergence within ten steps, as when 1 + cos t approaches 0, snaps the angle to
			// ±π/2.
			if (iterations == 0)
			{
				input[latIndex] = input[latIndex] < 0d ? -HalfPi : HalfPi;
			}
			else
			{
				input[latIndex] *= 0.5;
			}

			output[lonIndex] = paramA * input[lonIndex] * Math.Cos(input[latIndex]);
			output[latIndex] = paramB * Math.Sin(input[latIndex]);
		}
	}

	protected override void OnInverse(double[] input, double[] output, int offset, int count)
	{
		for (int i = offset; i < offset + count; i++)
		{
			int lonIndex = i * 2;
			int latIndex = i * 2 + 1;
			output[latIndex] = MathUtil.SafeArcSin(input[latIndex] / paramB);
			output[lonIndex] = input[lonIndex] / (paramA * Math.Cos(output[latIndex]));
			// Doubling turns the half-angle back into t before φ is recovered from (t + sin t)/C.
			output[latIndex] += output[latIndex];
			output[latIndex] = MathUtil.SafeArcSin((output[latIndex] + Math.Sin(output[latIndex])) / paramC);
		}
	}

	protected override void Initialize(ResourceHandle2 e)
	{
		InitializeParams(HalfPi);
	}

	protected void InitializeParams(double latitude)
	{
		double doubled = latitude + latitude;
		SetEccentricitySquared(0d);
		double sine = Math.Sin(latitude);
		// For latitude π/2: doubled = π and sin ≈ 1, so radius = √2, A = 2√2/π ≈ 0.9003, B ≈
		// 1.4142 and C ≈ π.
		double radius = Math.Sqrt(2d * Math.PI * sine / (doubled + Math.Sin(doubled)));
		paramA = 2d * radius / Math.PI;
		paramB = radius / sine;
		paramC = doubled + Math.Sin(doubled);
	}
}
