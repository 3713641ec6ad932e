/*
 * DeepClone calls Clone and casts the result to T, so a null source gives null.
 */
using System;

internal static class CloneExtensions
{
    public static T DeepClone<T>(this T source) where T : class, ICloneable
    {
        return source?.Clone() as T;
    }
}
