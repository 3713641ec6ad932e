using System;
using System.ComponentModel;
using System.Globalization;

/// <summary>Represents the accuracy of the HDOP, PDOP, and VDOP observations.</summary>
[TypeConverter("DotSpatial.Positioning.Design.DilutionOfPrecisionConverter, DotSpatial.Positioning.Design, Culture=neutral, Version=1.0.0.0, PublicKeyToken=b4b0b185210c9dae")]
internal struct DilutionOfPrecision : IFormattable, IComparable<DilutionOfPrecision>, IEquatable<DilutionOfPrecision>
{
    /// <summary>The float value.</summary>
    private readonly float Value;

    #region Constructors
    /// <summary>Instantiates this dilution of precision structure.</summary>
    /// <param name="value">The value.</param>
    /// <exception cref="System.ArgumentException"> value is equal to or dips below 0.</exception>
    public DilutionOfPrecision(float value)
    {
        #region Parameters check
        // NaN is not rejected here, because NaN <= 0 is false; Unknown depends on that. Zero and
        // negatives throw, so a constructed value is either positive, infinite or NaN.
        if (value <= 0)
        {
            throw new ArgumentException(StringResolver.GetString(1490353141));
        }
        #endregion
        //Set the value.
        Value = value;
    }
    #endregion

    #region Fields
    /// <summary>Default unit of measure, six units.</summary>
    public static readonly Altitude DefaultUnit = Altitude.pam(6);
    /// <summary>Alternate unit of measure, two units.</summary>
    public static readonly Altitude AlternateUnit = Altitude.pam(2);
    /// <summary>DOP value that tells us the HDOP, PDOP and VDOP are in a poor range.</summary>
    public static readonly DilutionOfPrecision Poor = new DilutionOfPrecision(50f);
    /// <summary>DOP value that tells us the HDOP, PDOP and VDOP are in ideal range.</summary>
    public static readonly DilutionOfPrecision Ideal = new DilutionOfPrecision(1f);
    /// <summary>DOP value that tells us the HDOP, PDOP and VDOP are an excellent range.</summary>
    public static readonly DilutionOfPrecision Excellent = new DilutionOfPrecision(3f);
    /// <summary>DOP value that tells us the HDOP, PDOP and VDOP are an fair range.</summary>
    public static readonly DilutionOfPrecision Fair = new DilutionOfPrecision(20f);
    /// <summary>Worst DOP value.</summary>
    public static readonly DilutionOfPrecision Worst = new DilutionOfPrecision(50f);
    /// <summary>Best DOP value.</summary>
    public static readonly DilutionOfPrecision Best = new DilutionOfPrecision(1f);
    /// <summary>DOP value that tells us the HDOP, PDOP and VDOP are an moderate range.</summary>
    public static readonly DilutionOfPrecision Moderate = new DilutionOfPrecision(8f);
    /// <summary>DOP value that tells us the HDOP, PDOP and VDOP are an in good range.</summary>
    public static readonly DilutionOfPrecision Good = new DilutionOfPrecision(6f);
    /// <summary>NaN value.</summary>
    public static readonly DilutionOfPrecision Unknown = new DilutionOfPrecision(float.NaN);
    /// <summary>Interanal value.</summary>
    private static Altitude UnitsOfMeasure = DefaultUnit;
    #endregion

    #region Public Methods
    #region GetValue
    /// <summary>Gets the value.</summary>
    /// <returns>value as float.</returns>
    public float GetValue()
    {
        // The raw DOP number with no unit applied. GetDistance is the method that scales it.
        return Value;
    }
    #endregion

    #region IsZero
    /// <summary>Determines if the value is zero.</summary>
    /// <returns><see langword="true" /> if this instance is zero; otherwise, <see langword="false" />.</returns>
    public bool IsZero()
    {
        // Exact float comparison. The constructor refuses zero, so only
        // default(DilutionOfPrecision) can hold it.
        return Value.Equals(0f);
    }
    #endregion

    #region IsInvalid
    /// <summary>Determines if the dilution of precision value is invalid.</summary>
    /// <returns><see langword="true" /> if this instance is NaN or infinite; otherwise, <see langword="false" />.</returns>
    public bool IsInvalid()
    {
        // Unknown is NaN, so it reports invalid. PositiveInfinity passes the constructor and is
        // also reported invalid here.
        if (float.IsNaN(Value))
        {
            return true;
        }
        else
        {
            return float.IsInfinity(Value);
        }
    }
    #endregion

    #region GetDistance
    /// <summary>Gets the distance this dilution of precision value stands for.</summary>
    /// <returns>Gets value as an Altitude object.</returns>
    public Altitude GetDistance()
    {
        //Retrieve the value.
        var TempValue = UnitsOfMeasure.InMeters();
        //Multiply the units of measure by this value.
        TempValue = Altitude.pam(TempValue.ToDouble() * Value);
        //Return the temp value.
        return TempValue.InLocalUnit();
    }
    #endregion

    #region GetRating
    /// <summary>Gets the rating for this dilution of precision value.</summary>
    /// <returns>Gets the rating.</returns>
    public Rating GetRating()
    {
        //Determine if the dop value is unknown
        if (Value <= 0 || float.IsNaN(Value))
        {
            // Only a default-initialised or NaN value can arrive here. Both are rated Unknown.
            return Rating.Unknown;
        }
        //Determine if the dop value is within ideal range.
        else if (Value > 0 && Value <= 1)
        {
            // Each band below includes its upper bound: exactly 1 is Ideal, 3 Excellent, 6 Good, 8
            // Moderate and 20 Fair. Anything above 20, such as 20.5, is Poor. These limits match
            // the named static values above, so change both together.
            return Rating.Ideal;
        }
        else if (Value <= 3)
        {
            //Returns rating, Excellent.
            return Rating.Excellent;
        }
        else if (Value <= 6)
        {
            //Returns rating, Good.
            return Rating.Good;
        }
        //Determine if the dop value is moderate
        else if (Value <= 8)
        {
            //Returns rating, Moderate.
            return Rating.Moderate;
        }
        //Determine if the dop value is fair
        else if (Value <= 20)
        {
            //Returns rating, Fair.
            return Rating.Fair;
        }
        else
        {
            //Returns rating, Poor.
            return Rating.Poor;
        }
    }
    #endregion

    #region Equals
    /// <summary>Determines if this object is equal to the specified object</summary>
    /// <param name="obj">
    /// <see cref="System.Object"></see>to compare with this object.</param>
    /// <returns>
    /// <see langword="true"></see> if this instance is equal to the supplied object; otherwise, <see langword="false"></see>.</returns>
    public override bool Equals(object obj)
    {
        //Determine if this is a dilution of precision object.
        if (obj is DilutionOfPrecision)
        {
            //Convert this object.
            return Equals((DilutionOfPrecision)obj);
        }
        else
        {
            // Boxed values of any other type, including raw floats, are never equal, even when
            // they hold the same number.
            return false;
        }
    }
    #endregion

    #region GetHashCode
    /// <summary>Gets a hashcode for this object.</summary>
    public override int GetHashCode()
    {
        // This hashes the float itself, so it stays consistent with Equals for ordinary values.
        return Value.GetHashCode();
    }
    #endregion

    #region ToString
    /// <summary>Converts this instance to its string representaion.</summary>
    /// <returns>
    /// <see cref="System.String"></see>that represents this instance.</returns>
    public override string ToString()
    {
        // The default format key goes through the same substitution as any explicit format, so
        // both paths produce the same output.
        return ToString(StringResolver.GetString(1490367175), CultureInfo.CurrentCulture);
    }
    #endregion

    #region GetDefaultUnit
    /// <summary>Gets the units of measure for dilution of precision values.</summary>
    /// <returns>Gets value as an Altitude object.</returns>
    public static Altitude GetDefaultUnit()
    {
        // This setting is static and shared by every instance. Changing it alters GetDistance for
        // all existing values at once.
        return UnitsOfMeasure;
    }
    #endregion

    #region SetDefaultUnit
    /// <summary>Sets the units of measure for dilution of precision values.</summary>
    /// <param name="value">The value.</param>
    /// <exception cref="System.ArgumentOutOfRangeException"> value may not be less than or equal to 0.</exception>
    public static void SetDefaultUnit(Altitude value)
    {
        #region Parameters Check
        // Zero or negative units are refused, so GetDistance keeps the sign of the DOP value.
        if (value.ToDouble() <= 0)
        {
            throw new ArgumentOutOfRangeException(StringResolver.GetString(1490353063), StringResolver.GetString(1490352963));
        }
        #endregion
        //Set the units of measure.
        UnitsOfMeasure = value;
    }
    #endregion

    #region Equals
    /// <summary>Determines if the dilution of precision object is equal to another dilution of precision object.</summary>
    /// <param name="other">A DilutionOfPrecision object to compare.</param>
    /// <returns><see langword="true" /> if this instance is equal to the the given object; otherwise, <see langword="false" />.</returns>
    public bool Equals(DilutionOfPrecision other)
    {
        // This uses float ==, so Unknown.Equals(Unknown) is false. CompareTo, by contrast, ranks
        // two NaN values as equal.
        return Value == other.GetValue();
    }
    #endregion

    #region ToString
    /// <summary>Converts this instance to its string representaion using the given format.</summary>
    /// <param name="value">The value.</param>
    /// <param name="provider">The provider.</param>
    /// <returns>A <see cref="System.String"> containing the represention of this object.</see></returns>
    public string ToString(string value, IFormatProvider provider)
    {
        // A provider that is not a CultureInfo throws InvalidCastException here, because of the
        // cast. A null provider falls back to the current culture.
        CultureInfo Provider = (CultureInfo)provider ?? CultureInfo.CurrentCulture;

        //Check if the value is completely void of information.
        if (string.IsNullOrEmpty(value))
        {
            //Set the value to the default value.
            value = StringResolver.GetString(1490367175);
        }
        //Check if the user wishes to use the default format string.
        if (value.Equals(StringResolver.GetString(1490367175), StringComparison.OrdinalIgnoreCase))
        {
            //Set the value to the general format string.
            value = StringResolver.GetString(1490352938);
        }
        //Substitute the value with the rating.
        value = value.Replace(StringResolver.GetString(1490352956), GetRating().ToString());
        // The rating placeholder has already been replaced with the rating name. Float formatting
        // then treats that name as literal text around the number.
        return Value.ToString(value, Provider);
    }
    #endregion

    #region CompareTo
    /// <summary>Compares the current instance with another instance of the same type.</summary>
    /// <param name="other">A DilutionOfPrecision value to compare to this instance.</param>
    /// <returns>
    /// 
    /// <list type="">
    /// <item>
    /// <term>Value</term>
    /// <description>Explanation</description>
    /// </item>
    /// <item>
    /// <term>-1</term>
    /// <description>This instance precedes obj in the sort order.</description>
    /// </item>
    /// <item>
    /// <term>0</term>
    /// <description>This instance occurs in the same position in the sort order as obj.</description>
    /// </item>
    /// <item>
    /// <term>1</term>
    /// <description>This instance follows obj in the sort order.</description>
    /// </item>
    /// </list>
    /// </returns>
    public int CompareTo(DilutionOfPrecision other)
    {
        // float.CompareTo sorts NaN (Unknown) before every number, so Best (1) sorts before Poor
        // (50).
        return Value.CompareTo(other.GetValue());
    }
    #endregion
    #endregion
}
