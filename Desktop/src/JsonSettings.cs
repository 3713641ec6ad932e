/*
 * Returns a new array holding the two custom JSON converters on each call.
 */
using Newtonsoft.Json;

internal sealed class JsonSettings
{
    public static JsonConverter[] CreateConverters()
    {
        return new JsonConverter[] { new ResultParser(), new NumericConverter() };
    }
}
