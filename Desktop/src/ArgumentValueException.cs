internal sealed class ArgumentValueException : System.ArgumentException {
  private readonly string argumentValue;

  /// <summary>
  /// The message wraps the value between two resource strings; the raw value stays available
  /// through GetArgumentValue.
  /// </summary>
  public ArgumentValueException(string value)
    : base(string.Concat(StringResolver.GetString(1490295413), value, StringResolver.GetString(1490295327))) {
    argumentValue = value;
  }

  public string GetArgumentValue() {
    return argumentValue;
  }
}
