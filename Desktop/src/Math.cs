/*
 * Builds a fixed table of 25 configured resource handles when a ParameterTable is constructed, and
 * exposes them as public read-only fields. For each field, the constructor creates a handle from a
 * numeric id with ResourceHandle2.FromId and resolves three strings through
 * StringResolver.GetString. It passes the handle and the strings to ConfigExtensions.Configure and
 * stores the returned value. The 25 ids together cover 3006 through 3030, each used exactly once.
 * The fields are set only during construction, so callers just read them afterwards and no other
 * call order applies.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.CompilerServices;

#pragma warning disable 1591

/// <summary>
/// Holds 25 handles, each configured once in the constructor and read-only after that. The number
/// in a field name does not follow the id order; for example, Parameter01 uses 3028 and Parameter03
/// uses 3027.
/// </summary>
internal sealed class ParameterTable : ReflectiveModel
{
    /// <summary>
    /// Because these fields are readonly, only the constructor can assign them. A new field needs a
    /// matching assignment below, or it keeps its default value for the object's whole life.
    /// </summary>
    public readonly ResourceHandle2 Parameter01, Parameter02, Parameter03, Parameter04, Parameter05;
    public readonly ResourceHandle2 Parameter06, Parameter07, Parameter08, Parameter09, Parameter10;
    public readonly ResourceHandle2 Parameter11, Parameter12, Parameter13, Parameter14, Parameter15;
    public readonly ResourceHandle2 Parameter16, Parameter17, Parameter18, Parameter19, Parameter20;
    public readonly ResourceHandle2 Parameter21, Parameter22, Parameter23, Parameter24, Parameter25;

    /// <summary>
    /// Within each assignment C# evaluates arguments left to right, so FromId runs before the three
    /// GetString calls, and the 25 assignments run in source order. If any of these calls throws,
    /// construction fails and the caller never receives a partly filled table.
    /// </summary>
    public ParameterTable()
    {
        // Parameter01–06 share the same second and third strings; only the id and first string
        // differ.
        Parameter01 = ConfigExtensions.Configure(ResourceHandle2.FromId(3028), StringResolver.GetString(1490134295), StringResolver.GetString(1490311587), StringResolver.GetString(1490306363));
        // Parameter01–06 use the ids 3025–3030; for example, Parameter02 takes 3029 and
        // Parameter06 takes 3025.
        Parameter02 = ConfigExtensions.Configure(ResourceHandle2.FromId(3029), StringResolver.GetString(1490134310), StringResolver.GetString(1490311587), StringResolver.GetString(1490306363));
        Parameter03 = ConfigExtensions.Configure(ResourceHandle2.FromId(3027), StringResolver.GetString(1490134322), StringResolver.GetString(1490311587), StringResolver.GetString(1490306363));
        Parameter04 = ConfigExtensions.Configure(ResourceHandle2.FromId(3030), StringResolver.GetString(1490134238), StringResolver.GetString(1490311587), StringResolver.GetString(1490306363));
        Parameter05 = ConfigExtensions.Configure(ResourceHandle2.FromId(3026), StringResolver.GetString(1490134251), StringResolver.GetString(1490311587), StringResolver.GetString(1490306363));
        Parameter06 = ConfigExtensions.Configure(ResourceHandle2.FromId(3025), StringResolver.GetString(1490134264), StringResolver.GetString(1490311587), StringResolver.GetString(1490306363));

        // Parameter07–12 share a second group of strings.
        Parameter07 = ConfigExtensions.Configure(ResourceHandle2.FromId(3022), StringResolver.GetString(1490134148), StringResolver.GetString(1490311573), StringResolver.GetString(1490306347));
        // Parameter07–12 use the ids 3019–3024, the block just below the first group's range,
        // again not in field order.
        Parameter08 = ConfigExtensions.Configure(ResourceHandle2.FromId(3023), StringResolver.GetString(1490134163), StringResolver.GetString(1490311573), StringResolver.GetString(1490306347));
        Parameter09 = ConfigExtensions.Configure(ResourceHandle2.FromId(3021), StringResolver.GetString(1490134207), StringResolver.GetString(1490311573), StringResolver.GetString(1490306347));
        Parameter10 = ConfigExtensions.Configure(ResourceHandle2.FromId(3024), StringResolver.GetString(1490134091), StringResolver.GetString(1490311573), StringResolver.GetString(1490306347));
        Parameter11 = ConfigExtensions.Configure(ResourceHandle2.FromId(3020), StringResolver.GetString(1490134104), StringResolver.GetString(1490311573), StringResolver.GetString(1490306347));
        Parameter12 = ConfigExtensions.Configure(ResourceHandle2.FromId(3019), StringResolver.GetString(1490134117), StringResolver.GetString(1490311573), StringResolver.GetString(1490306347));

        // Parameter13–25 share a third group of strings.
        Parameter13 = ConfigExtensions.Configure(ResourceHandle2.FromId(3007), StringResolver.GetString(1490134129), StringResolver.GetString(1490311540), StringResolver.GetString(1490306273));
        // Parameter13–25 use the remaining 13 ids, 3006–3018. The three groups are therefore
        // contiguous ranges that together cover 3006–3030 with no gaps or repeats.
        Parameter14 = ConfigExtensions.Configure(ResourceHandle2.FromId(3008), StringResolver.GetString(1490134044), StringResolver.GetString(1490311540), StringResolver.GetString(1490306273));
        Parameter15 = ConfigExtensions.Configure(ResourceHandle2.FromId(3012), StringResolver.GetString(1490134055), StringResolver.GetString(1490311540), StringResolver.GetString(1490306273));
        Parameter16 = ConfigExtensions.Configure(ResourceHandle2.FromId(3009), StringResolver.GetString(1490134066), StringResolver.GetString(1490311540), StringResolver.GetString(1490306273));
        Parameter17 = ConfigExtensions.Configure(ResourceHandle2.FromId(3013), StringResolver.GetString(1490135005), StringResolver.GetString(1490311540), StringResolver.GetString(1490306273));
        Parameter18 = ConfigExtensions.Configure(ResourceHandle2.FromId(3010), StringResolver.GetString(1490135016), StringResolver.GetString(1490311540), StringResolver.GetString(1490306273));
        Parameter19 = ConfigExtensions.Configure(ResourceHandle2.FromId(3014), StringResolver.GetString(1490135027), StringResolver.GetString(1490311540), StringResolver.GetString(1490306273));
        Parameter20 = ConfigExtensions.Configure(ResourceHandle2.FromId(3011), StringResolver.GetString(1490134942), StringResolver.GetString(1490311540), StringResolver.GetString(1490306273));
        Parameter21 = ConfigExtensions.Configure(ResourceHandle2.FromId(3015), StringResolver.GetString(1490134953), StringResolver.GetString(1490311540), StringResolver.GetString(1490306273));
        Parameter22 = ConfigExtensions.Configure(ResourceHandle2.FromId(3016), StringResolver.GetString(1490134964), StringResolver.GetString(1490311540), StringResolver.GetString(1490306273));
        Parameter23 = ConfigExtensions.Configure(ResourceHandle2.FromId(3017), StringResolver.GetString(1490134879), StringResolver.GetString(1490311540), StringResolver.GetString(1490306273));
        Parameter24 = ConfigExtensions.Configure(ResourceHandle2.FromId(3018), StringResolver.GetString(1490134890), StringResolver.GetString(1490311540), StringResolver.GetString(1490306273));
        // Parameter25 takes 3006, the lowest id in the table, while Parameter13 takes 3007. When
        // adding or changing a handle, check that its id does not already appear among 3006–3030.
        Parameter25 = ConfigExtensions.Configure(ResourceHandle2.FromId(3006), StringResolver.GetString(1490134901), StringResolver.GetString(1490311540), StringResolver.GetString(1490306273));
    }
}
