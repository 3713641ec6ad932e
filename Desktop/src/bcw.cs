/// <summary>
/// The two switches of the settings window's "Advanced" group.
/// </summary>
internal static class bcw
{
    public static bool wcb;

    public static bool wcc;
}
