/// <summary>
/// How CurveParameters spreads its values from start to end.
/// </summary>
internal enum EasingType
{
    Constant,
    Linear,
    QuadraticIn,
    QuadraticOut,
    QuadraticInOut,
    CubicIn,
    CubicOut,
    CubicInOut,
    QuarticIn,
    ExponentialIn,
    ExponentialOut,
}
