/*
 * Stores one set of projection parameters in one of three kinds, fixed by whichever constructor
 * runs. Each constructor sets Kind and fills only the fields that kind uses, so the rest keep
 * their defaults of 0, null or false. The copy constructor carries every field across, Kind
 * included. The getters return the stored fields without checking Kind.
 */
using System;
using System.Security.Policy;
using ProjectionKind = ParamKind2;

[Serializable]
internal sealed class ProjectionParameters : Body
{
    /// <summary>
    /// Only the GridFile constructor sets this and TextValue; the other constructors leave them
    /// false and null.
    /// </summary>
    protected bool IsFlagged;

    protected double SeventhValue;

    protected double FirstValue;

    protected double SecondValue;

    protected double ThirdValue;

    protected string Identifier;

    protected GeoPoint FirstRef;

    /// <summary>
    /// FourthValue through SeventhValue are set only by the seven-value constructor.
    /// </summary>
    protected double FourthValue;

    protected double FifthValue;

    protected double SixthValue;

    protected string TextValue;

    /// <summary>
    /// Callers should check Kind before reading values, because a field the kind does not use reads
    /// as 0 rather than failing.
    /// </summary>
    protected ProjectionKind Kind;

    protected string Title;

    protected GeoPoint SecondRef;

    /// <summary>
    /// After this constructor, GetFourthValue returns 0.0 and GetTextValue returns null.
    /// </summary>
    public ProjectionParameters(string identifier, string title, GeoPoint firstRef, GeoPoint secondRef, double firstValue, double secondValue, double thirdValue)
    {
        Identifier = identifier;
        Title = title;
        FirstRef = firstRef;
        SecondRef = secondRef;
        FirstValue = firstValue;
        SecondValue = secondValue;
        ThirdValue = thirdValue;
        Kind = ProjectionKind.ThreeParameter;
    }

    /// <summary>
    /// All seven numeric values stay 0.0 for this kind.
    /// </summary>
    public ProjectionParameters(string identifier, string title, GeoPoint firstRef, GeoPoint secondRef, string textValue, bool isFlagged)
    {
        Identifier = identifier;
        Title = title;
        FirstRef = firstRef;
        SecondRef = secondRef;
        Kind = ProjectionKind.GridFile;
        TextValue = textValue;
        IsFlagged = isFlagged;
    }

    public ProjectionParameters(string identifier, string title, GeoPoint firstRef, GeoPoint secondRef, double firstValue, double secondValue, double thirdValue, double fourthValue, double fifthValue, double sixthValue, double seventhValue)
    {
        Identifier = identifier;
        Title = title;
        FirstRef = firstRef;
        SecondRef = secondRef;
        Kind = ProjectionKind.SevenParameter;
        FirstValue = firstValue;
        SecondValue = secondValue;
        ThirdValue = thirdValue;
        FourthValue = fourthValue;
        FifthValue = fifthValue;
        SixthValue = sixthValue;
        SeventhValue = seventhValue;
    }

    /// <summary>
    /// A null other throws NullReferenceException on its first read, and the two GeoPoint values
    /// are assigned as they are, with no cloning here.
    /// </summary>
    public ProjectionParameters(ProjectionParameters other)
    {
        Identifier = other.Identifier;
        Title = other.Title;
        FirstRef = other.FirstRef;
        SecondRef = other.SecondRef;
        Kind = other.Kind;
        FirstValue = other.FirstValue;
        SecondValue = other.SecondValue;
        ThirdValue = other.ThirdValue;
        FourthValue = other.FourthValue;
        FifthValue = other.FifthValue;
        SixthValue = other.SixthValue;
        SeventhValue = other.SeventhValue;
        TextValue = other.TextValue;
        IsFlagged = other.IsFlagged;
    }

    public string GetIdentifier()
    {
        return Identifier;
    }

    public string GetTitle()
    {
        return Title;
    }

    public ProjectionKind GetKind()
    {
        return Kind;
    }

    public double GetFirstValue()
    {
        return FirstValue;
    }

    public double GetSecondValue()
    {
        return SecondValue;
    }

    public double GetThirdValue()
    {
        return ThirdValue;
    }

    public double GetFourthValue()
    {
        return FourthValue;
    }

    public double GetFifthValue()
    {
        return FifthValue;
    }

    public double GetSixthValue()
    {
        return SixthValue;
    }

    public double GetSeventhValue()
    {
        return SeventhValue;
    }

    public string GetTextValue()
    {
        return TextValue;
    }

    public bool GetIsFlagged()
    {
        return IsFlagged;
    }

    /// <summary>
    /// Every constructor sets both reference points, whatever the kind.
    /// </summary>
    public GeoPoint GetFirstRef()
    {
        return FirstRef;
    }

    public GeoPoint GetSecondRef()
    {
        return SecondRef;
    }
}

