/// <summary>
/// Looks up localized strings from one embedded resource set. A single lazily created
/// ResourceManager serves every getter. Each getter turns a numeric key id into a key through
/// StringResolver and asks the manager for that key in the culture last passed to SetCulture. No
/// setup call is needed, and SetCulture can run at any time and affects every lookup made after it.
/// Debuggers treat the class as non-user code, so stepping passes over it.
/// </summary>
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
internal sealed class LocalizedStrings2 {

  /// <summary>
  /// Shared by all 51 getters. Within this class only GetResourceManager assigns it, so once
  /// created it stays for the life of the process.
  /// </summary>
  private static global::System.Resources.ResourceManager resourceManager;

  /// <summary>
  /// Starts null and changes only through SetCulture. Every getter reads it at call time rather
  /// than capturing it.
  /// </summary>
  private static global::System.Globalization.CultureInfo resourceCulture;

  /// <summary>
  /// Every getter calls this first, so whichever getter runs first builds the manager; later calls
  /// get the stored one.
  /// </summary>
  internal static global::System.Resources.ResourceManager GetResourceManager() {
    // Created on first use and then reused; the check is not locked, so concurrent first calls may
    // each build a manager.
    if (resourceManager == null) {
      // The base-name id is resolved only when the manager is created, and resources are searched
      // in the assembly that contains this class. Creating the manager loads nothing. A base name
      // that matches no embedded resource therefore shows up only later, as a
      // MissingManifestResourceException from a GetString call.
      resourceManager = new global::System.Resources.ResourceManager(StringResolver.GetString(1490175038), typeof(LocalizedStrings2).Assembly);
    }
    // Never null here: the field was either already set or assigned just above.
    return resourceManager;
  }

  internal static global::System.Globalization.CultureInfo GetCulture() {
    // Returns null until SetCulture has stored a culture, and after that whatever was stored last,
    // null included.
    return resourceCulture;
  }

  /// <summary>
  /// A null culture lets the resource manager fall back to the current UI culture for every lookup.
  /// </summary>
  internal static void SetCulture(global::System.Globalization.CultureInfo culture) {
    // The new culture applies to every getter on every thread from the next call on; strings
    // already returned stay as they were.
    resourceCulture = culture;
  }

  internal static string GetLocalizedString01() {
    // Each call resolves the key id again and reads resourceCulture at that moment. If the
    // resolved key is missing from the resource set and its fallbacks, ResourceManager.GetString
    // returns null, so the caller gets null rather than an exception.
    return GetResourceManager().GetString(StringResolver.GetString(1490175027), resourceCulture);
  }

  internal static string GetLocalizedString02() {
    // Every getter follows the pattern of GetLocalizedString01 and differs only in its key id. The
    // 51 key ids and the base-name id are all different, so no two getters pass the same id to
    // StringResolver.
    return GetResourceManager().GetString(StringResolver.GetString(1490175959), resourceCulture);
  }

  internal static string GetLocalizedString03() {
    return GetResourceManager().GetString(StringResolver.GetString(1490175998), resourceCulture);
  }

  internal static string GetLocalizedString04() {
    return GetResourceManager().GetString(StringResolver.GetString(1490175879), resourceCulture);
  }

  internal static string GetLocalizedString05() {
    return GetResourceManager().GetString(StringResolver.GetString(1490175913), resourceCulture);
  }

  internal static string GetLocalizedString06() {
    return GetResourceManager().GetString(StringResolver.GetString(1490175817), resourceCulture);
  }

  internal static string GetLocalizedString07() {
    return GetResourceManager().GetString(StringResolver.GetString(1490175853), resourceCulture);
  }

  internal static string GetLocalizedString08() {
    return GetResourceManager().GetString(StringResolver.GetString(1490175859), resourceCulture);
  }

  internal static string GetLocalizedString09() {
    return GetResourceManager().GetString(StringResolver.GetString(1490175765), resourceCulture);
  }

  internal static string GetLocalizedString10() {
    return GetResourceManager().GetString(StringResolver.GetString(1490175807), resourceCulture);
  }

  internal static string GetLocalizedString11() {
    return GetResourceManager().GetString(StringResolver.GetString(1490175687), resourceCulture);
  }

  internal static string GetLocalizedString12() {
    return GetResourceManager().GetString(StringResolver.GetString(1490175715), resourceCulture);
  }

  internal static string GetLocalizedString13() {
    return GetResourceManager().GetString(StringResolver.GetString(1490175620), resourceCulture);
  }

  internal static string GetLocalizedString14() {
    return GetResourceManager().GetString(StringResolver.GetString(1490175658), resourceCulture);
  }

  internal static string GetLocalizedString15() {
    return GetResourceManager().GetString(StringResolver.GetString(1490175669), resourceCulture);
  }

  internal static string GetLocalizedString16() {
    return GetResourceManager().GetString(StringResolver.GetString(1490175569), resourceCulture);
  }

  internal static string GetLocalizedString17() {
    return GetResourceManager().GetString(StringResolver.GetString(1490175602), resourceCulture);
  }

  internal static string GetLocalizedString18() {
    return GetResourceManager().GetString(StringResolver.GetString(1490175513), resourceCulture);
  }

  internal static string GetLocalizedString19() {
    return GetResourceManager().GetString(StringResolver.GetString(1490175520), resourceCulture);
  }

  internal static string GetLocalizedString20() {
    return GetResourceManager().GetString(StringResolver.GetString(1490174405), resourceCulture);
  }

  internal static string GetLocalizedString21() {
    return GetResourceManager().GetString(StringResolver.GetString(1490174435), resourceCulture);
  }

  internal static string GetLocalizedString22() {
    return GetResourceManager().GetString(StringResolver.GetString(1490174338), resourceCulture);
  }

  internal static string GetLocalizedString23() {
    return GetResourceManager().GetString(StringResolver.GetString(1490174377), resourceCulture);
  }

  internal static string GetLocalizedString24() {
    return GetResourceManager().GetString(StringResolver.GetString(1490174285), resourceCulture);
  }

  internal static string GetLocalizedString25() {
    return GetResourceManager().GetString(StringResolver.GetString(1490174290), resourceCulture);
  }

  internal static string GetLocalizedString26() {
    return GetResourceManager().GetString(StringResolver.GetString(1490174335), resourceCulture);
  }

  internal static string GetLocalizedString27() {
    return GetResourceManager().GetString(StringResolver.GetString(1490174217), resourceCulture);
  }

  internal static string GetLocalizedString28() {
    return GetResourceManager().GetString(StringResolver.GetString(1490174227), resourceCulture);
  }

  internal static string GetLocalizedString29() {
    return GetResourceManager().GetString(StringResolver.GetString(1490174264), resourceCulture);
  }

  /// <summary>
  /// Nothing in this class caches a result, so a getter called in a loop repeats both the
  /// StringResolver call and the resource lookup each time.
  /// </summary>
  internal static string GetLocalizedString30() {
    return GetResourceManager().GetString(StringResolver.GetString(1490174171), resourceCulture);
  }

  internal static string GetLocalizedString31() {
    return GetResourceManager().GetString(StringResolver.GetString(1490174204), resourceCulture);
  }

  internal static string GetLocalizedString32() {
    return GetResourceManager().GetString(StringResolver.GetString(1490174081), resourceCulture);
  }

  internal static string GetLocalizedString33() {
    return GetResourceManager().GetString(StringResolver.GetString(1490174117), resourceCulture);
  }

  internal static string GetLocalizedString34() {
    return GetResourceManager().GetString(StringResolver.GetString(1490174028), resourceCulture);
  }

  internal static string GetLocalizedString35() {
    return GetResourceManager().GetString(StringResolver.GetString(1490174061), resourceCulture);
  }

  internal static string GetLocalizedString36() {
    return GetResourceManager().GetString(StringResolver.GetString(1490174064), resourceCulture);
  }

  internal static string GetLocalizedString37() {
    return GetResourceManager().GetString(StringResolver.GetString(1490173980), resourceCulture);
  }

  internal static string GetLocalizedString38() {
    return GetResourceManager().GetString(StringResolver.GetString(1490173991), resourceCulture);
  }

  internal static string GetLocalizedString39() {
    return GetResourceManager().GetString(StringResolver.GetString(1490174921), resourceCulture);
  }

  /// <summary>
  /// Because resourceCulture is shared, a SetCulture call made for one getter changes the language
  /// of every other getter as well.
  /// </summary>
  internal static string GetLocalizedString40() {
    return GetResourceManager().GetString(StringResolver.GetString(1490174958), resourceCulture);
  }

  internal static string GetLocalizedString41() {
    return GetResourceManager().GetString(StringResolver.GetString(1490174965), resourceCulture);
  }

  internal static string GetLocalizedString42() {
    return GetResourceManager().GetString(StringResolver.GetString(1490174868), resourceCulture);
  }

  internal static string GetLocalizedString43() {
    return GetResourceManager().GetString(StringResolver.GetString(1490174901), resourceCulture);
  }

  internal static string GetLocalizedString44() {
    return GetResourceManager().GetString(StringResolver.GetString(1490174814), resourceCulture);
  }

  internal static string GetLocalizedString45() {
    return GetResourceManager().GetString(StringResolver.GetString(1490174818), resourceCulture);
  }

  internal static string GetLocalizedString46() {
    return GetResourceManager().GetString(StringResolver.GetString(1490174720), resourceCulture);
  }

  internal static string GetLocalizedString47() {
    return GetResourceManager().GetString(StringResolver.GetString(1490174760), resourceCulture);
  }

  internal static string GetLocalizedString48() {
    return GetResourceManager().GetString(StringResolver.GetString(1490174670), resourceCulture);
  }

  internal static string GetLocalizedString49() {
    return GetResourceManager().GetString(StringResolver.GetString(1490174677), resourceCulture);
  }

  internal static string GetLocalizedString50() {
    return GetResourceManager().GetString(StringResolver.GetString(1490174689), resourceCulture);
  }

  /// <summary>
  /// GetLocalizedString51 is the last getter. Each getter stands alone, so adding a string means
  /// adding a method with its own key id; nothing else in this class keeps a count or a table of
  /// them.
  /// </summary>
  internal static string GetLocalizedString51() {
    return GetResourceManager().GetString(StringResolver.GetString(1490174600), resourceCulture);
  }
}
