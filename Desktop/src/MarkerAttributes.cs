using System;

/// <summary>
/// Marks a vector property that only rearranges the components (XY, ZYX, ...). It carries no data.
/// </summary>
[AttributeUsage(AttributeTargets.Property)]
internal sealed class SwizzleAttribute : Attribute
{
}

/// <summary>
/// Marks a member that only reports on a value without changing it. It carries no data.
/// </summary>
[AttributeUsage(AttributeTargets.Method)]
internal sealed class DiagnosticAttribute : Attribute
{
}
