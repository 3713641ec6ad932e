/// <summary>A projection error.</summary>
internal sealed class ProjectionException : System.Exception {
	/// <summary>
	/// Keeps the code with its sign as given; only the message lookup ignores the sign.
	/// </summary>
	private readonly int errorCode;

	/// <summary>
	/// The message is computed through the static GetErrorMessage, because base-constructor
	/// arguments cannot use instance state.
	/// </summary>
	public ProjectionException(int code) : base(GetErrorMessage(code)) {
		errorCode = code;
	}

	/// <summary>
	/// Returns the signed code, so -24 and 24 stay distinguishable here even though their messages
	/// match.
	/// </summary>
	public int ErrorCode() {
		int code = errorCode;
		return code;
	}
	/// <summary>
	/// Maps a code to a localized message, but the string numbers do not follow the codes in order:
	/// code 1 gives GetLocalizedString03 and code 10 gives GetLocalizedString04.
	/// </summary>
	public static string GetErrorMessage(int code) {
		// Math.Abs makes negative codes share the positive messages, so SphericalProjection's -24
		// selects case 24. For int.MinValue, Math.Abs throws OverflowException, so constructing
		// with that code throws instead.
		switch (System.Math.Abs(code)) {
		case 1: return LocalizedStrings2.GetLocalizedString03();
		case 2: return LocalizedStrings2.GetLocalizedString14();
		case 3: return LocalizedStrings2.GetLocalizedString25();
		case 4: return LocalizedStrings2.GetLocalizedString36();
		case 5: return LocalizedStrings2.GetLocalizedString44();
		case 6: return LocalizedStrings2.GetLocalizedString45();
		case 7: return LocalizedStrings2.GetLocalizedString46();
		case 8: return LocalizedStrings2.GetLocalizedString47();
		case 9: return LocalizedStrings2.GetLocalizedString48();
		case 10: return LocalizedStrings2.GetLocalizedString04();
		case 11: return LocalizedStrings2.GetLocalizedString05();
		case 12: return LocalizedStrings2.GetLocalizedString06();
		case 13: return LocalizedStrings2.GetLocalizedString07();
		case 14: return LocalizedStrings2.GetLocalizedString08();
		case 15: return LocalizedStrings2.GetLocalizedString09();
		case 16: return LocalizedStrings2.GetLocalizedString10();
		case 17: return LocalizedStrings2.GetLocalizedString11();
		case 18: return LocalizedStrings2.GetLocalizedString12();
		case 19: return LocalizedStrings2.GetLocalizedString13();
		case 20: return LocalizedStrings2.GetLocalizedString15();
		case 21: return LocalizedStrings2.GetLocalizedString16();
		case 22: return LocalizedStrings2.GetLocalizedString17();
		case 23: return LocalizedStrings2.GetLocalizedString18();
		case 24: return LocalizedStrings2.GetLocalizedString19();
		case 25: return LocalizedStrings2.GetLocalizedString20();
		case 26: return LocalizedStrings2.GetLocalizedString21();
		case 27: return LocalizedStrings2.GetLocalizedString22();
		case 28: return LocalizedStrings2.GetLocalizedString23();
		case 29: return LocalizedStrings2.GetLocalizedString24();
		case 30: return LocalizedStrings2.GetLocalizedString26();
		case 31: return LocalizedStrings2.GetLocalizedString27();
		case 32: return LocalizedStrings2.GetLocalizedString28();
		case 33: return LocalizedStrings2.GetLocalizedString29();
		case 34: return LocalizedStrings2.GetLocalizedString30();
		case 35: return LocalizedStrings2.GetLocalizedString31();
		case 36: return LocalizedStrings2.GetLocalizedString32();
		case 37: return LocalizedStrings2.GetLocalizedString33();
		case 38: return LocalizedStrings2.GetLocalizedString34();
		case 39: return LocalizedStrings2.GetLocalizedString35();
		case 40: return LocalizedStrings2.GetLocalizedString37();
		case 41: return LocalizedStrings2.GetLocalizedString38();
		case 42: return LocalizedStrings2.GetLocalizedString39();
		case 43: return LocalizedStrings2.GetLocalizedString40();
		case 44: return LocalizedStrings2.GetLocalizedString41();
		case 45: return LocalizedStrings2.GetLocalizedString42();
		case 46: return LocalizedStrings2.GetLocalizedString43();
		// Zero and any magnitude above 46 fall through to this resolved default string.
		default: return StringResolver.GetString(1490181934);
		}
	}
}
