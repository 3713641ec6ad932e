/// <summary>
/// Eighteen named parameters, each created with a null second argument and -1 as its third. Their
/// meaning comes from the resolved names, so the field order only needs to stay consistent with
/// whatever reads these fields.
/// </summary>
internal sealed class ParameterSet : ReflectiveModel
{
    /// <summary>
    /// The fields are readonly, so the constructor sets each one once and it cannot be replaced
    /// afterwards; every reader of an instance shares the same handle objects.
    /// </summary>
    public readonly ResourceHandle2 Parameter1;
    public readonly ResourceHandle2 Parameter2;
    public readonly ResourceHandle2 Parameter3;
    public readonly ResourceHandle2 Parameter4;
    public readonly ResourceHandle2 Parameter5;
    public readonly ResourceHandle2 Parameter6;
    public readonly ResourceHandle2 Parameter7;
    public readonly ResourceHandle2 Parameter8;
    public readonly ResourceHandle2 Parameter9;
    public readonly ResourceHandle2 Parameter10;
    public readonly ResourceHandle2 Parameter11;
    public readonly ResourceHandle2 Parameter12;
    public readonly ResourceHandle2 Parameter13;
    public readonly ResourceHandle2 Parameter14;
    public readonly ResourceHandle2 Parameter15;
    public readonly ResourceHandle2 Parameter16;
    public readonly ResourceHandle2 Parameter17;
    public readonly ResourceHandle2 Parameter18;

    /// <summary>
    /// All eighteen handles are built eagerly, in field order, when an instance is created: each
    /// key is resolved to text, and that text is passed to FromProj4String. If any of these calls
    /// throws, the constructor fails and no partly filled instance is returned.
    /// </summary>
    public ParameterSet()
    {
        // Each line pairs one field with one key. Swapping two keys silently swaps what the two
        // fields hold, because nothing here checks the resolved text.
        Parameter1 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490269583), null, -1);
        Parameter2 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490269539), null, -1);
        Parameter3 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490269399), null, -1);
        Parameter4 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490269259), null, -1);
        Parameter5 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490269247), null, -1);
        Parameter6 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490270099), null, -1);
        Parameter7 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490269959), null, -1);
        Parameter8 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490269947), null, -1);
        Parameter9 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490269807), null, -1);
        Parameter10 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490268611), null, -1);
        Parameter11 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490268599), null, -1);
        Parameter12 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490268459), null, -1);
        Parameter13 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490268319), null, -1);
        Parameter14 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490268275), null, -1);
        Parameter15 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490269159), null, -1);
        Parameter16 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490269019), null, -1);
        Parameter17 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490268879), null, -1);
        // This is the last assignment, so every field has been set once the constructor returns
        // normally.
        Parameter18 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490268835), null, -1);
    }
}
