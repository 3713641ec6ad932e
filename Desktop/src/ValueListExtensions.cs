/// <summary>
/// Extensions taking IdSet by ref, so each result replaces the caller's variable in place.
/// </summary>
internal static class ValueListExtensions {
    public static void AppendValue<T>(this ref IdSet<T> a, T e) {
        a = a.jeg(e);
    }
    
    public static void AppendInt<T>(this ref IdSet<T> a, int e) {
        a = a.jeh(e);
    }
    
    public static void Clear<T>(this ref IdSet<T> a) {
        IdSet<T>.jei(ref a);
    }
}
