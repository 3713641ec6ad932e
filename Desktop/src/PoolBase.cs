/// <summary>
/// Reads and writes one value typed as object; callers cast it.
/// </summary>
internal interface PoolBase {
object GetValue();
void SetValue(object value);
}
