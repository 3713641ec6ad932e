/// <summary>
/// Declares one method, ApplyParameters, which takes a ParameterValue array and an object array.
/// </summary>
internal interface IParameterBinder {
void ApplyParameters(ParameterValue[] parameters, object[] values);
}
