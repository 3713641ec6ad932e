using System;
using System.Globalization;
using Newtonsoft.Json;

/// <summary>
/// JSON has no NaN or infinity, and the page's JSON.stringify writes them as null: a float or double read
/// from null is NaN, and a non-finite one is written as null.
/// </summary>
internal sealed class NumericConverter : JsonConverter
{
    public override bool CanConvert(Type objectType)
    {
        return objectType == typeof(double) || objectType == typeof(float);
    }

    public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
    {
        double value = reader.TokenType == JsonToken.Null ? double.NaN : Convert.ToDouble(reader.Value, CultureInfo.InvariantCulture);
        return objectType == typeof(float) ? (object)(float)value : value;
    }

    public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
    {
        double number = Convert.ToDouble(value, CultureInfo.InvariantCulture);
        if (double.IsNaN(number) || double.IsInfinity(number))
            writer.WriteNull();
        else if (value is float single)
            writer.WriteValue(single);
        else
            writer.WriteValue(number);
    }
}
