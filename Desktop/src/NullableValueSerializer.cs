using System;
using System.Globalization;

  /// <summary>
  /// Сериализатор значений допускающих null типов.
  /// </summary>
  public class NullableValueSerializer : XElementSerializer
  {
    /// <summary>
    /// Заменяет пустые значения на null.
    /// </summary>
    public override object TransformValue(Type type, object value)
    {
      // The int? check is chained with else, so a zero is nulled only when the boxed type matches
      // the declared one. A boxed long 0 passes through unchanged.
      if (type == typeof(int?))
      {
        if (object.Equals(value, 0))
        {
          return null;
        }
      }
      else if (type == typeof(uint?) && object.Equals(value, 0u))
      {
        return null;
      }
      // A boxed float NaN equals only float.NaN, and a boxed double NaN equals only double.NaN.
      // Both checks are needed to catch either boxing.
      if (type == typeof(float?) && (object.Equals(value, float.NaN) || object.Equals(value, double.NaN)))
      {
        return null;
      }
      if (type == typeof(double?) && (object.Equals(value, float.NaN) || object.Equals(value, double.NaN)))
      {
        return null;
      }
      return value;
    }

    /// <summary>
    /// Приводит тип и значение к сериализуемому виду.
    /// </summary>
    public override void AdjustValue(ref Type type, ref object value)
    {
      if (type == typeof(string))
      {
        // Null strings are written as empty, so null and "" read back the same.
        value = ((value == null) ? string.Empty : value);
      }
      else if (type == typeof(int?))
      {
        type = typeof(int);
        value = ((value == null) ? StringResolver.GetString(1490415993) : value);
      }
      else if (type == typeof(float?) || type == typeof(double?))
      {
        type = typeof(double);
        // Nullable floats and doubles are both stored as double, with NaN standing for null, so
        // TransformValue turns them back into null.
        value = ((value == null) ? double.NaN : Convert.ToDouble(value, CultureInfo.InvariantCulture));
      }
      else if (type == typeof(float))
      {
        type = typeof(double);
        if (value != null)
        {
          value = (double)(float)value;
        }
      }
      else if (type == typeof(DateTime?) || type == typeof(DateTime))
      {
        type = typeof(long);
        if (value == null)
        {
          // A null value and the epoch itself both store as 0, so they can't be told apart when
          // read back.
          value = 0L;
          return;
        }
        if (type != typeof(DateTime?))
        {
          _ = (DateTime)value;
        }
        else
        {
          _ = (DateTime?)value;
        }
        DateTime? dateTime = (DateTime?)value;
        long milliseconds = 0L;
        if (dateTime.HasValue)
        {
          DateTime? dateTime2 = (DateTime?)value;
          DateTime date = dateTime2.Value;
          // DateTime.Subtract ignores Kind, so a local time counts as if it were UTC. Example: 2
          // Jan 1970 00:00 gives 86400000. Earlier dates give negative values. Fractions of a
          // millisecond are truncated toward zero.
          TimeSpan timeSpan = date.Subtract(new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc));
          milliseconds = (long)timeSpan.TotalMilliseconds;
        }
        value = milliseconds;
      }
      else
      {
        if (!(type == typeof(DateTimeOffset?)) && !(type == typeof(DateTimeOffset)))
        {
          return;
        }
        type = typeof(long);
        if (value == null)
        {
          value = 0L;
          return;
        }
        if (type != typeof(DateTimeOffset?))
        {
          _ = (DateTimeOffset)value;
        }
        else
        {
          _ = (DateTimeOffset?)value;
        }
        DateTimeOffset? dateTimeOffset = (DateTimeOffset?)value;
        long milliseconds2 = 0L;
        if (dateTimeOffset.HasValue)
        {
          DateTimeOffset? dateTimeOffset2 = (DateTimeOffset?)value;
          DateTimeOffset date2 = dateTimeOffset2.Value;
          // DateTimeOffset subtraction compares UTC instants, so the offset counts. Example: 03:00
          // at +03:00 on 1 Jan 1970 gives 0.
          TimeSpan timeSpan2 = date2.Subtract(new DateTimeOffset(1970, 1, 1, 0, 0, 0, TimeSpan.FromHours(0.0)));
          milliseconds2 = (long)timeSpan2.TotalMilliseconds;
        }
        value = milliseconds2;
      }
    }
  }
