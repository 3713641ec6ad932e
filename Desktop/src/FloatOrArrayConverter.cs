/*
 * Turns a JSON value that is either a single scalar or an array of scalars into an array, with the
 * float path converting integer and floating tokens to float. Writing is disabled, so the
 * converter only reads.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

internal sealed partial class FloatOrArrayConverter : JsonConverter {
    /// <summary>
    /// Each raw token value is unboxed straight to T, so its boxed type must match T exactly.
    /// </summary>
    T[] ReadArray<T>(JsonReader r) {
        if (r.TokenType != JsonToken.StartArray)
            return new T[] { (T)r.Value };
        
        // Steps past StartArray, so [] yields an empty array.
        r.Read();
        
        List<T> results = new List<T>();
        while (r.TokenType != JsonToken.EndArray) {
            results.Add((T)r.Value);
            r.Read();
        }
        return results.ToArray();
    }

    object ReadFloatArray(JsonReader r) {
        if (r.TokenType != JsonToken.StartArray)
            return new float[] { ToFloat(r.TokenType, r.Value) };
        
        r.Read();
        
        List<float> results = new List<float>();
        while (r.TokenType != JsonToken.EndArray) {
            results.Add(ToFloat(r.TokenType, r.Value));
            r.Read();
        }
        return results.ToArray();
    }

    float ToFloat(JsonToken t, object v) {
        switch (t) {
            case JsonToken.Integer:
                // Integer tokens arrive boxed as long and widen implicitly, so 3 becomes 3f.
                return (long)v;
            case JsonToken.Float:
                return (float)(double)v;
        }
        // Strings, nulls and nested arrays end up here.
        throw new NotSupportedException(t.ToString());
    }
    
    public override bool CanConvert(Type t) {
        return true;
    }

    public override bool CanWrite {
        get {
            return false;
        }
    }

    public override void WriteJson(JsonWriter w, object v, JsonSerializer s) {
        throw new NotSupportedException();
    }
}
