using System;
using Newtonsoft.Json;

/// <summary>
/// The reading entry of FloatOrArrayConverter: a float array goes through ReadFloatArray (so whole
/// numbers are widened); any other array type through ReadArray of its element type.
/// </summary>
internal sealed partial class FloatOrArrayConverter
{
    public override object ReadJson(JsonReader r, Type t, object existing, JsonSerializer s) {
        if (t == typeof(float[]))
            return ReadFloatArray(r);
        return GetType().GetMethod(nameof(ReadArray), System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
            .MakeGenericMethod(t.GetElementType()).Invoke(this, new object[] { r });
    }
}
