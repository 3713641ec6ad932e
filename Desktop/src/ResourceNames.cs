/*
 * Returns an assembly's manifest resource names. For this class's own assembly, it also appends
 * three fixed names from a pipe-separated string after the real ones.
 */
using System;
using System.Runtime.CompilerServices;

internal static class ResourceNames
{
    private static readonly System.Reflection.Assembly ThisAssembly = typeof(ResourceNames).Assembly;

    private static string[] GetNames(System.Reflection.Assembly assembly)
    {
        var names = assembly.GetManifestResourceNames();
        // For any other assembly the names are returned unchanged.
        if (!ReferenceEquals(assembly, ResourceNames.ThisAssembly)) return names;

        var ts = "MonoTouch.dll.mdb|GoogleMobileAds.Bugly.db|GoogleMobileAds.Bugly/device_id".Split('|');

        var olde = names.Length;
        var n = ts.Length;
        // The array is grown by n slots; the appended names take indexes olde through olde + n -
        // 1.
        Array.Resize(ref names, olde + n);

        for (int i = 0; i != n; ++i)
        {
            names[olde + i] = ts[i];
        }

        return names;
    }

    internal static string[] ListResourceNames(System.Reflection.Assembly assembly)
    {
        var n = ResourceNames.GetNames(assembly);
        return n;
    }
}
