/// <summary>
/// Set of effect variables.
/// </summary>
/// <seealso cref="ReflectiveModel" />
internal sealed class EffectVariables : ReflectiveModel {
  /// <summary>
  /// Each field is readonly, so only this constructor can assign it; the handle objects themselves
  /// are still changed afterwards through SetValue, GetInfo and GetTags.
  /// </summary>
  public readonly ResourceHandle2 variable01;
  public readonly ResourceHandle2 variable02;
  public readonly ResourceHandle2 variable03;
  public readonly ResourceHandle2 variable04;
  public readonly ResourceHandle2 variable05;
  public readonly ResourceHandle2 variable06;
  public readonly ResourceHandle2 variable07;
  public readonly ResourceHandle2 variable08;
  public readonly ResourceHandle2 variable09;
  public readonly ResourceHandle2 variable10;
  public readonly ResourceHandle2 variable11;
  public readonly ResourceHandle2 variable12;
  public readonly ResourceHandle2 variable13;
  public readonly ResourceHandle2 variable14;
  public readonly ResourceHandle2 variable15;
  public readonly ResourceHandle2 variable16;
  public readonly ResourceHandle2 variable17;
  public readonly ResourceHandle2 variable18;
  public readonly ResourceHandle2 variable19;
  public readonly ResourceHandle2 variable20;
  public readonly ResourceHandle2 variable21;
  public readonly ResourceHandle2 variable22;
  public readonly ResourceHandle2 variable23;
  public readonly ResourceHandle2 variable24;
  public readonly ResourceHandle2 variable25;
  public readonly ResourceHandle2 variable26;
  public readonly ResourceHandle2 variable27;
  public readonly ResourceHandle2 variable28;
  public readonly ResourceHandle2 variable29;
  public readonly ResourceHandle2 variable30;
  public readonly ResourceHandle2 variable31;
  /// <summary>
  /// Initializes a new instance of the <see cref="EffectVariables"/> class.
  /// </summary>
  public EffectVariables() {
    // Every handle is created before any is configured: the later SetValue, SetKind and tag calls
    // dereference these fields, and a field not yet created is null, so moving such a call above
    // its Create would throw NullReferenceException. Each Create passes null and -1 after the
    // resolved string, and many handles get the string from the same resolver id.
    variable01 = ResourceHandle2.Create(StringResolver.GetString(1490179853), null, -1);
    variable02 = ResourceHandle2.Create(StringResolver.GetString(1490179853), null, -1);
    variable03 = ResourceHandle2.Create(StringResolver.GetString(1490179902), null, -1);
    variable04 = ResourceHandle2.Create(StringResolver.GetString(1490179853), null, -1);
    variable05 = ResourceHandle2.Create(StringResolver.GetString(1490179714), null, -1);
    variable06 = ResourceHandle2.Create(StringResolver.GetString(1490179853), null, -1);
    variable07 = ResourceHandle2.Create(StringResolver.GetString(1490179853), null, -1);
    variable09 = ResourceHandle2.Create(StringResolver.GetString(1490179853), null, -1);
    variable08 = ResourceHandle2.Create(StringResolver.GetString(1490179688), null, -1);
    variable10 = ResourceHandle2.Create(StringResolver.GetString(1490179639), null, -1);
    variable11 = ResourceHandle2.Create(StringResolver.GetString(1490179853), null, -1);
    variable12 = ResourceHandle2.Create(StringResolver.GetString(1490178438), null, -1);
    variable13 = ResourceHandle2.Create(StringResolver.GetString(1490178424), null, -1);
    variable14 = ResourceHandle2.Create(StringResolver.GetString(1490179853), null, -1);
    variable15 = ResourceHandle2.Create(StringResolver.GetString(1490178270), null, -1);
    variable16 = ResourceHandle2.Create(StringResolver.GetString(1490179853), null, -1);
    variable17 = ResourceHandle2.Create(StringResolver.GetString(1490179853), null, -1);
    variable18 = ResourceHandle2.Create(StringResolver.GetString(1490178221), null, -1);
    variable19 = ResourceHandle2.Create(StringResolver.GetString(1490178054), null, -1);
    variable20 = ResourceHandle2.Create(StringResolver.GetString(1490179047), null, -1);
    variable21 = ResourceHandle2.Create(StringResolver.GetString(1490179853), null, -1);
    variable22 = ResourceHandle2.Create(StringResolver.GetString(1490178998), null, -1);
    variable23 = ResourceHandle2.Create(StringResolver.GetString(1490179853), null, -1);
    variable24 = ResourceHandle2.Create(StringResolver.GetString(1490178844), null, -1);
    variable25 = ResourceHandle2.Create(StringResolver.GetString(1490178794), null, -1);
    variable26 = ResourceHandle2.Create(StringResolver.GetString(1490179853), null, -1);
    variable27 = ResourceHandle2.Create(StringResolver.GetString(1490178745), null, -1);
    variable28 = ResourceHandle2.Create(StringResolver.GetString(1490135974), null, -1);
    variable29 = ResourceHandle2.Create(StringResolver.GetString(1490179853), null, -1);
    variable30 = ResourceHandle2.Create(StringResolver.GetString(1490179853), null, -1);
    variable31 = ResourceHandle2.Create(StringResolver.GetString(1490179853), null, -1);
    // Each SetValue call in this block resolves a different id, unlike the creation block where
    // many ids repeat.
    variable01.SetValue(StringResolver.GetString(1490178562));
    variable02.SetValue(StringResolver.GetString(1490178606));
    variable03.SetValue(StringResolver.GetString(1490178616));
    variable04.SetValue(StringResolver.GetString(1490181573));
    variable05.SetValue(StringResolver.GetString(1490181606));
    variable09.SetValue(StringResolver.GetString(1490181506));
    variable07.SetValue(StringResolver.GetString(1490181548));
    variable06.SetValue(StringResolver.GetString(1490181557));
    variable08.SetValue(StringResolver.GetString(1490181469));
    variable11.SetValue(StringResolver.GetString(1490181478));
    variable10.SetValue(StringResolver.GetString(1490181488));
    variable12.SetValue(StringResolver.GetString(1490181401));
    variable13.SetValue(StringResolver.GetString(1490181434));
    variable14.SetValue(StringResolver.GetString(1490181333));
    variable15.SetValue(StringResolver.GetString(1490181365));
    variable16.SetValue(StringResolver.GetString(1490181269));
    variable17.SetValue(StringResolver.GetString(1490181306));
    variable18.SetValue(StringResolver.GetString(1490181186));
    variable19.SetValue(StringResolver.GetString(1490181228));
    variable20.SetValue(StringResolver.GetString(1490181132));
    variable21.SetValue(StringResolver.GetString(1490181141));
    variable22.SetValue(StringResolver.GetString(1490181179));
    variable23.SetValue(StringResolver.GetString(1490182084));
    variable24.SetValue(StringResolver.GetString(1490182118));
    variable25.SetValue(StringResolver.GetString(1490182128));
    variable26.SetValue(StringResolver.GetString(1490182040));
    variable27.SetValue(StringResolver.GetString(1490182053));
    variable28.SetValue(StringResolver.GetString(1490181958));
    variable30.SetValue(StringResolver.GetString(1490181988));
    variable31.SetValue(StringResolver.GetString(1490181901));
    // One shared kind id is passed to every handle in this block except variable28.
    variable01.GetInfo().SetKind(StringResolver.GetString(1490292772));
    variable02.GetInfo().SetKind(StringResolver.GetString(1490292772));
    variable03.GetInfo().SetKind(StringResolver.GetString(1490292772));
    variable04.GetInfo().SetKind(StringResolver.GetString(1490292772));
    variable05.GetInfo().SetKind(StringResolver.GetString(1490292772));
    variable09.GetInfo().SetKind(StringResolver.GetString(1490292772));
    variable07.GetInfo().SetKind(StringResolver.GetString(1490292772));
    variable06.GetInfo().SetKind(StringResolver.GetString(1490292772));
    variable08.GetInfo().SetKind(StringResolver.GetString(1490292772));
    variable11.GetInfo().SetKind(StringResolver.GetString(1490292772));
    variable10.GetInfo().SetKind(StringResolver.GetString(1490292772));
    variable12.GetInfo().SetKind(StringResolver.GetString(1490292772));
    variable13.GetInfo().SetKind(StringResolver.GetString(1490292772));
    variable14.GetInfo().SetKind(StringResolver.GetString(1490292772));
    variable15.GetInfo().SetKind(StringResolver.GetString(1490292772));
    variable16.GetInfo().SetKind(StringResolver.GetString(1490292772));
    variable17.GetInfo().SetKind(StringResolver.GetString(1490292772));
    variable18.GetInfo().SetKind(StringResolver.GetString(1490292772));
    variable19.GetInfo().SetKind(StringResolver.GetString(1490292772));
    variable20.GetInfo().SetKind(StringResolver.GetString(1490292772));
    variable21.GetInfo().SetKind(StringResolver.GetString(1490292772));
    variable22.GetInfo().SetKind(StringResolver.GetString(1490292772));
    variable23.GetInfo().SetKind(StringResolver.GetString(1490292772));
    variable24.GetInfo().SetKind(StringResolver.GetString(1490292772));
    variable25.GetInfo().SetKind(StringResolver.GetString(1490292772));
    variable26.GetInfo().SetKind(StringResolver.GetString(1490292772));
    variable27.GetInfo().SetKind(StringResolver.GetString(1490292772));
    // variable28 stands apart twice: it gets a kind id of its own here and a tag id of its own in
    // the next block.
    variable28.GetInfo().SetKind(StringResolver.GetString(1490295676));
    variable30.GetInfo().SetKind(StringResolver.GetString(1490292772));
    variable31.GetInfo().SetKind(StringResolver.GetString(1490292772));
    // Tags are added to the collection GetTags returns, after the kinds are set; one tag id is
    // shared by every handle here, variable28 again excepted.
    variable01.GetInfo().GetTags().Add(StringResolver.GetString(1490295962));
    variable02.GetInfo().GetTags().Add(StringResolver.GetString(1490295962));
    variable03.GetInfo().GetTags().Add(StringResolver.GetString(1490295962));
    variable04.GetInfo().GetTags().Add(StringResolver.GetString(1490295962));
    variable05.GetInfo().GetTags().Add(StringResolver.GetString(1490295962));
    variable09.GetInfo().GetTags().Add(StringResolver.GetString(1490295962));
    variable07.GetInfo().GetTags().Add(StringResolver.GetString(1490295962));
    variable06.GetInfo().GetTags().Add(StringResolver.GetString(1490295962));
    variable08.GetInfo().GetTags().Add(StringResolver.GetString(1490295962));
    variable11.GetInfo().GetTags().Add(StringResolver.GetString(1490295962));
    variable10.GetInfo().GetTags().Add(StringResolver.GetString(1490295962));
    variable12.GetInfo().GetTags().Add(StringResolver.GetString(1490295962));
    variable13.GetInfo().GetTags().Add(StringResolver.GetString(1490295962));
    variable14.GetInfo().GetTags().Add(StringResolver.GetString(1490295962));
    variable15.GetInfo().GetTags().Add(StringResolver.GetString(1490295962));
    variable16.GetInfo().GetTags().Add(StringResolver.GetString(1490295962));
    variable17.GetInfo().GetTags().Add(StringResolver.GetString(1490295962));
    variable18.GetInfo().GetTags().Add(StringResolver.GetString(1490295962));
    variable19.GetInfo().GetTags().Add(StringResolver.GetString(1490295962));
    variable20.GetInfo().GetTags().Add(StringResolver.GetString(1490295962));
    variable21.GetInfo().GetTags().Add(StringResolver.GetString(1490295962));
    variable22.GetInfo().GetTags().Add(StringResolver.GetString(1490295962));
    variable23.GetInfo().GetTags().Add(StringResolver.GetString(1490295962));
    variable24.GetInfo().GetTags().Add(StringResolver.GetString(1490295962));
    variable25.GetInfo().GetTags().Add(StringResolver.GetString(1490295962));
    variable26.GetInfo().GetTags().Add(StringResolver.GetString(1490295962));
    variable27.GetInfo().GetTags().Add(StringResolver.GetString(1490295962));
    variable28.GetInfo().GetTags().Add(StringResolver.GetString(1490337368));
    variable30.GetInfo().GetTags().Add(StringResolver.GetString(1490295962));
    variable31.GetInfo().GetTags().Add(StringResolver.GetString(1490295962));
  }
}
