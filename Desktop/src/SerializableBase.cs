/// <summary>
/// Declares one method that takes two handles, two double arrays, and a start-and-count range.
/// </summary>
internal interface SerializableBase {
void Interpolate(ResourceHandle2 source, ResourceHandle2 target, double[] sourceValues, double[] targetValues, int start, int count);
}
