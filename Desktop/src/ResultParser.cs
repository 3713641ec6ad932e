using System;
using Newtonsoft.Json.Converters;

/// <summary>
/// The status of a page call (ResultCode2) goes to the page by name; it is read from its name or number.
/// </summary>
internal sealed class ResultParser : StringEnumConverter
{
    public override bool CanConvert(Type objectType)
    {
        return objectType == typeof(ResultCode2);
    }
}
