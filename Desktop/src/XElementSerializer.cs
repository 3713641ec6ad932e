/*
 * Converts object trees to and from XML with LINQ to XML and reflection. To write,
 * SerializeToString calls ToElement, which passes each readable property and each field to
 * WriteMember. WriteMember writes scalars, doubles, singles, dates, enums and byte arrays as
 * attributes of the parent node, and writes nested managed types and lists as child elements;
 * WriteListElements adds one child per item. To read, Deserialize<T> builds the object through
 * CreateObject and fills it with PopulateMembers, while typed getters such as GetInt32Value read
 * attributes back and raise InvalidValueException with a path from GetElementPath. Virtual hooks
 * CreateObject, AdjustValue, TransformValue, GetBinary, GetStream and WriteBase64Attribute let
 * subclasses change how objects are created and encoded.
 */
using System;
using System.Runtime.Serialization;
using System.Runtime.CompilerServices;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using System.IO;
using System.Reflection;
using System.Linq;
using System.Globalization;
using System.Collections;
using System.Collections.Generic;

public partial class XElementSerializer
{
    /// <summary>
    /// Instantiates a new instance of the XElementSerializer class.
    /// </summary>
    public XElementSerializer()
    {
    }

    /// <summary>
    /// When true, WriteMember writes an array or List&lt;&gt; of Int32, Single, Double or
    /// DynamicType as one attribute, with the items joined by a separator, instead of as child
    /// elements. Because the field is readonly and set here, this path is always taken for those
    /// element types.
    /// </summary>
    private readonly bool EncodeArraysViaAttributes = true;

    /// <summary>
    /// Looked up by IsNullableScalarType. Matching is by exact Type, so the plain value types such
    /// as int are not members; only their Nullable&lt;&gt; forms are.
    /// </summary>
    private static readonly HashSet<Type> NullablePrimitives = new HashSet<Type>
    {
        typeof( Nullable<Boolean> ),
        typeof( Nullable<Int32> ),
        typeof( Nullable<UInt32> ),
        typeof( Nullable<Int64> ),
        typeof( Nullable<UInt64> ),
        typeof( Nullable<Double> ),
        typeof( Nullable<Single> ),
        typeof( Nullable<DateTime> ),
        typeof( Nullable<DateTimeOffset> ),
        typeof( Nullable<Float2> ),
        typeof( Nullable<Vector34> ),
        typeof( Nullable<Vector4> ),
        typeof( Nullable<Vector2D> ),
        typeof( Nullable<Vector3> ),
        typeof( Nullable<Vector4D> ),
        typeof( Nullable<DynamicType> ),
    };
    /// <summary>
    /// Types that WriteMember writes as a single attribute through their own ToString(). double,
    /// float and DateTime are absent because WriteMember handles them in separate branches, with
    /// invariant culture or epoch milliseconds. A null Nullable&lt;&gt; value reaches WriteMember
    /// as a null object and is written as an empty string.
    /// </summary>
    private static readonly HashSet<Type> Primitives = new HashSet<Type>
    {
        typeof(int),
        typeof(long),
        typeof(bool),
        typeof( string ),
        typeof(uint),
        typeof(Guid),
        typeof( Nullable<Int32> ),
        typeof( Nullable<Int64> ),
        typeof( Nullable<Boolean> ),
        typeof( Nullable<UInt32> ),
        typeof( Float2 ),
        typeof( Vector34 ),
        typeof( Vector4 ),
        typeof( Nullable<Float2> ),
        typeof( Nullable<Vector34> ),
        typeof( Nullable<Vector4> ),
        typeof( Vector2D ),
        typeof( Vector3 ),
        typeof( Vector4D ),
        typeof( Nullable<Vector2D> ),
        typeof( Nullable<Vector3> ),
        typeof( Nullable<Vector4D> ),
        typeof( Matrix4x4 ),
        typeof( DynamicType ),
        typeof( Nullable<DynamicType> ),
    };

    /// <summary>
    /// Returns the DBNull sentinel. It is passed to Deserialize as the "no fallback" value, both by
    /// ParseHomogenousCollection and by GetDataMemberValue when a member has no optional DataMember
    /// attribute.
    /// </summary>
    public static object GetDbNull()
    {
        return Convert.DBNull;
    }

    /// <summary>
    /// Returns an element from an Xml element, but if required throws a MissingElementException exception.
    /// </summary>
    public XElement GetElement( XElement e, string elementName, bool required )
    {
        // The child element is looked up first; the attribute check below runs only when there is
        // no such child.
        XElement element = e.Element( elementName );
        if ( element == null )
        {
            // An attribute with the same name and an empty value marks a null member, so null is
            // returned even when required is true.
            if ( e.Attribute(elementName) != null && e.Attribute(elementName).Value == string.Empty )
            {
                return null;
            }
        }
        // A required element that is missing and has no empty marker attribute throws, and the
        // message starts with the element path.
        if ( required && element == null )  throw new MissingElementException( GetElementPath(e, elementName) + StringResolver.GetString(1490410640) );
        return element;
    }

    public string GetStringValue( XElement e, string elementName, string @default, bool required )
    {
        // An attribute wins over a child element of the same name, and its text is returned
        // exactly as stored, including the empty string.
        XAttribute a = GetAttribute( e, elementName, false );
        if( a != null ) return a.Value;
        XElement element = e.Element( elementName );
        bool isnull = false;
        // A child element counts only as a null marker: null comes back when its marker attribute
        // parses as true. Its inner text is never read as the value.
        if( element != null && Boolean.TryParse( element.Attribute(StringResolver.GetString(1490410656))?.Value, out isnull ) && isnull ) return null;
        // required throws only when there is also no default, so a caller that supplies a default
        // always gets that default when the attribute is missing.
        if ( required && @default == null ) throw new MissingElementException( GetElementPath(e, elementName) );
        return @default;
    }

    public Int64 GetInt64Value( XElement e, string elementName, Int64? @default )
    {
        // A non-null default is turned into a string and passed as the fallback, so a missing
        // attribute goes through the same Parse as a present one. Without a default the attribute
        // is required.
        Int64 result = 0;
        try
        {
            string s = @default.HasValue ? GetStringValue( e, elementName, @default.Value.ToString(), true ) : GetStringValue( e, elementName, null, true );
            // Int64.Parse uses the current culture. Only FormatException is wrapped below;
            // OverflowException and MissingElementException pass through unchanged.
            result = Int64.Parse( s );
        }
        catch( FormatException exc )
        {
            throw new InvalidValueException( GetElementPath(e, elementName) + StringResolver.GetString(1490413397) + exc.Message );
        }
        return result;
    }
    // ---------------------------------------------------------------------------------------------

    public Int32 GetInt32Value( XElement e, string elementName, Int32? @default )
    {
        // Follows the same pattern as GetInt64Value but parses into Int32, so a value such as
        // "3000000000" raises an OverflowException that is not wrapped.
        Int32 result = 0;
        try
        {
            string s = @default.HasValue ? GetStringValue( e, elementName, @default.Value.ToString(), true ) : GetStringValue( e, elementName, null, true );
            result = Int32.Parse( s );
        }
        catch( FormatException exc )
        {
            throw new InvalidValueException( GetElementPath(e, elementName) + StringResolver.GetString(1490413397) + exc.Message );
        }
        return result;
    }
    // ---------------------------------------------------------------------------------------------

    public long GetInt64Alternate( XElement e, string elementName, long? @default )
    {
        // Uses the same flow as GetInt64Value; long and Int64 are the same type.
        long result = 0;
        try
        {
            string s = @default.HasValue ? GetStringValue( e, elementName, @default.Value.ToString(), true ) : GetStringValue( e, elementName, null, true );
            result = long.Parse( s );
        }
        catch( FormatException exc )
        {
            throw new InvalidValueException( GetElementPath(e, elementName) + StringResolver.GetString(1490413397) + exc.Message );
        }
        return result;
    }
    // ---------------------------------------------------------------------------------------------

    public int? GetNullableInt32( XElement e, string elementName )
    {
        // There is no default, so a missing attribute throws MissingElementException from
        // GetStringValue instead of returning null.
        int? result = null;
        try
        {
            int iResult = Int32.Parse( GetStringValue( e, elementName, null, true ) );
            // Every parsed value is kept, so "0" and "-3" come back as 0 and -3.
            result = iResult;
        }
        catch( FormatException exc )
        {
            throw new InvalidValueException( GetElementPath(e, elementName) + StringResolver.GetString(1490413397) + exc.Message );
        }
        return result;
    }

    /// <summary>
    /// Returns the value of an element as an unsigned integer.
    /// </summary>
    /// <param name="e">The xml element to query</param>
    /// <param name="elementName">Name of elements value to get</param>
    /// <param name="default">The default value used if the element is not found</param>
    /// <returns>The unsigned integer value of it, or the default</returns>
    /// <exception cref="InvalidValueException">If the element cannot be parsed</exception>
    public uint GetUInt32Value( XElement e, string elementName, uint? @default )
    {
        // A negative text such as "-1" makes UInt32.Parse throw OverflowException, which passes
        // through unwrapped; only malformed text becomes InvalidValueException.
        uint result = 0;
        try
        {
            string s = @default.HasValue ? GetStringValue( e, elementName, @default.Value.ToString(), true ) : GetStringValue( e, elementName, null, true );
            result = UInt32.Parse( s );
        }
        catch( FormatException exc )
        {
            throw new InvalidValueException( GetElementPath(e, elementName) + StringResolver.GetString(1490413397) + exc.Message );
        }
        return result;
    }

    public DateTime? GetNullableDateTime( XElement e, string elementName, DateTime? @default )
    {
        // A missing attribute returns the default, so the required read below runs only when the
        // attribute is present.
        if( GetAttribute( e, elementName, false ) == null ) return @default;
        // The value is milliseconds since 1970-01-01 UTC, the form WriteMember writes.
        long l = GetInt64Value( e, elementName, null );
        // Zero means null, so an instant exactly at the epoch reads back as null.
        if( l == 0 ) return null;
        // Example: "86400000" gives 1970-01-02 00:00:00 UTC. The result always has
        // DateTimeKind.Utc.
        return new DateTime( 1970, 1, 1, 0, 0, 0, DateTimeKind.Utc ).AddMilliseconds( l );
    }

    public DateTime GetDateTime( XElement e, string elementName )
    {
        // A missing attribute and a zero value both become null here, and both lead to the
        // exception below.
        DateTime? result = GetNullableDateTime( e, elementName, null );
        if( ! result.HasValue ) throw new InvalidValueException( GetElementPath(e, elementName) + StringResolver.GetString(1490410678) );
        return result.Value;
    }
    // ---------------------------------------------------------------------------------------------

    public double GetDoubleValue( XElement e, string elementName, double? @default )
    {
        double result = 0;
        try
        {
            // The default is formatted with the invariant culture, so a fallback of 1.5 becomes
            // "1.5" and parses back the same way whatever the current culture is.
            string s = @default.HasValue ? GetStringValue( e, elementName, @default.Value.ToString( CultureInfo.InvariantCulture ), true ) : GetStringValue( e, elementName, null, true );
            result = Double.Parse( s, CultureInfo.InvariantCulture );
        }
        catch( FormatException exc )
        {
            throw new InvalidValueException( GetElementPath(e, elementName) + StringResolver.GetString(1490413397) + exc.Message );
        }
        return result;
    }

    public double? GetNullableDouble( XElement e, string elementName )
    {
        double? result = null;
        try
        {
            double dResult = Double.Parse( GetStringValue( e, elementName, null, true ), CultureInfo.InvariantCulture );
            // "NaN" parses under the invariant culture and is turned into null. Infinities are
            // kept as values.
            result = Double.IsNaN( dResult ) ? null : (double?) dResult;
        }
        catch( FormatException exc )
        {
            throw new InvalidValueException( GetElementPath(e, elementName) + StringResolver.GetString(1490413397) + exc.Message );
        }
        return result;
    }

    public bool? GetOptionalBool( XElement e, string elementName )
    {
        // An empty attribute value gives null. A missing attribute throws, because the read is
        // required and has no default.
        if ( String.IsNullOrEmpty( GetStringValue(e, elementName, null, true) ) )
            return null;

        // The attribute is read a second time and parsed strictly, so any text other than the
        // accepted true or false forms throws.
        return GetBoolValue( e, elementName, null );    
    }

    public bool GetBoolValue( XElement e, string elementName, Boolean? @default )
    {
        // The default is written with Boolean.ToString ("True" or "False"), so the lowercasing
        // below accepts it.
        string s = ( @default.HasValue ? GetStringValue( e, elementName, @default.Value.ToString(), true ) : GetStringValue( e, elementName, null, true ) );
        // Lowercasing makes the match case-insensitive: "TRUE" and "True" both become "true". A
        // null from a nil element stays null and reaches the throw below.
        s = s?.ToLower();
        if( s == StringResolver.GetString(1490419027) || s == Boolean.TrueString.ToLower() ) return true;
        if( s == StringResolver.GetString(1490415993) || s == Boolean.FalseString.ToLower() ) return false;
        throw new InvalidValueException( GetElementPath(e, elementName) + StringResolver.GetString(1490410588) );
    }

    public T GetEnumValue<T>( XElement e, string elementName )
    {
        string s = GetStringValue(e, elementName, null, true);
        // ParseEnum accepts both the number-separator-name form written by WriteMember and a plain
        // enum name.
        return (T)this.ParseEnum(typeof(T), s);
    }

    public virtual byte[] GetBinary(XElement e, string elementName, byte[] @default)
    {
        // The attribute is required only when the caller gives no default; otherwise a missing
        // attribute returns that default.
        XAttribute a = GetAttribute(e, elementName, @default == null);
        if (a == null)
            return @default;
        
        try
        {
            // An empty value means null. The resolved marker means a zero-length array, matching
            // what WriteBase64Attribute writes for empty input. Any other value is decoded as
            // base64.
            if (a.Value == string.Empty)
                return null;
            else if (a.Value == StringResolver.GetString(1490410618))
                return new byte[0];
            else
                return Convert.FromBase64String(a.Value);
        }
        catch (Exception exc)
        {
            // Every failure, including malformed base64, is rethrown as InvalidValueException with
            // the element path.
            throw new InvalidValueException(GetElementPath(e, elementName) + StringResolver.GetString(1490413397) + exc.Message);
        }
    }

    public virtual Stream GetStream(XElement e, string elementName, Stream @default)
    {
        // A missing attribute gives the default stream, and is required when there is none; a null
        // value gives the default stream. An empty array still gives an empty MemoryStream.
        if (GetAttribute(e, elementName, @default == null) == null)
            return @default;
        // A null default makes GetBinary require the attribute, and the check above already
        // confirmed it is present.
        var raw = GetBinary(e, elementName, null);
        if (raw == null)
            return @default;

        // The stream wraps the decoded array and starts at position 0.
        return new MemoryStream(raw);
    }

    private T DoXmlEvent<T>( XElement e, string elementName, Func<string, T> fn )
    {
        // The try block covers the read as well as fn, so a MissingElementException from
        // GetStringValue also comes out as InvalidValueException.
        T retVal = default(T);
        try
        {
            T val = fn( GetStringValue( e, elementName, null, true ) );
            retVal = val;
        }
        catch( Exception ex )
        {
            throw new InvalidValueException( GetElementPath(e, elementName) + StringResolver.GetString(1490413397) + ex.Message );
        }

        return retVal;
    }

    #region ----- Dealing with the .net specific stuff ----------------------------------------------

    /// <summary>
    /// Returns a 'where' string for a given xml element/attribute combination.
    /// </summary>
    protected static string GetElementPath( XElement e, string elementName )
    {
        // When e is a root element, the path comes from a format string that takes the element
        // name and the member name.
        if( e.Parent == null ) return string.Format( StringResolver.GetString(1490410608), e.Name, elementName );

        // Walks up the tree, putting each element name in front, and stops at the root, whose own
        // name is left out. Example: in <a><b><c/></b></a>, with e = c and elementName "x", the
        // path is b, separator, c, separator, x.
        string path = elementName;
        while( e.Parent != null )
        {
            path = e.Name + StringResolver.GetString(1490417977) + path;
            e = e.Parent;
        }
        return path;
    }

    protected static XAttribute GetAttribute( XElement e, string elementName, bool required )
    {
        // Reads an attribute only; child elements are not checked here.
        XAttribute result = e.Attribute( elementName );
        if( required && result == null ) throw new MissingElementException( GetElementPath(e, elementName) );
        return result;
    }

    /// <summary>
    /// The base version returns the value unchanged; subclasses can override it to map values.
    /// </summary>
    public virtual object TransformValue(Type parentType, object memberVal)
    {
        // this method provides a 'tweak' point for work-alike typed objects...
        return memberVal;
    }

    protected static bool IsNullableScalarType( Type t )
    {
        // True only for the exact Nullable<> types in NullablePrimitives.
        return NullablePrimitives.Contains( t );
    }

    #endregion //---------------------------------------------------------------------------------

    #region Enumerable Getters & Setters (non-idiom)
    // ---------------------------------------------------------------------------------------------

    private static IList<T> ParseArray<T>(string str, Func<string, CultureInfo, T> cast, bool toArray)
    {
        // Both branches produce an IList<T>: a T[] when toArray is true, otherwise a List<T>.
        IEnumerable<T> ts;

        // Blank input gives an empty collection. Items are split on the separator WriteMember joins
        // them with, so two separators in a row pass an empty string to cast.
        if (string.IsNullOrWhiteSpace(str))
            ts = new List<T>();
        else
            ts = str.Split(new[] { StringResolver.GetString(1490414976) }, StringSplitOptions.None).Select(x => cast(x, CultureInfo.InvariantCulture));

        // The Select is lazy, so cast runs while the result is built here, and any exception from
        // cast comes out of this call.
        if (toArray)
            return ts.ToArray();
        else
            return ts.ToList();
    }

    #endregion //---------------------------------------------------------------------------------
    /********** Serialising a primitive object of any type into XML ***************/
    #region Serialising a primitive object of any type into XML

    private object DoGetObject( Type t, string name, XElement e, string parentType, bool optional, MappingOptions options )
    {
        // The element is required unless optional is set; GetElement may also return null for an
        // empty attribute of the same name.
        XElement v = GetElement( e, name, !optional );
        // && binds tighter than ||, so null is returned when the element is missing or when its
        // marker attribute, lowercased, equals the resolved null value that WriteMember writes.
        if( v == null || v.Attribute(StringResolver.GetString(1490410656))!=null && v.Attribute(StringResolver.GetString(1490410656)).Value.ToLower()==StringResolver.GetString(1490411734) ) 
            return null;

        
        // An array is created with a length equal to the number of child elements, so the loop
        // below can fill every index. Other types are created with no constructor arguments.
        object val = t.IsArray ? CreateObject( t, new object[] {v.Elements().Count()} ) : CreateObject( t, Array.Empty<object>() );
        
        // This only triggers when an overridden CreateObject returns null; the message names both
        // the type and the parent type.
        if (val == null) throw new InvalidValueException( StringResolver.GetString(1490411468) + t.ToString() + StringResolver.GetString(1490410539) + parentType );

        // this is used to switch to array handling or not...
        if( t.IsArray )
        {
            // The items are read in document order, and each child element becomes one array slot.
            Type elementType = t.GetElementType();
            IList valueArray = (IList)val;
            int i = 0;
            foreach( object obj in ParseHomogenousCollection(v.Elements(), elementType, name, options ) )
            {
                valueArray[i] = obj;
                i++;
            }
        }
        else if( TypeInspector.IsGenericType(t) && t.GetGenericTypeDefinition() == typeof(List<>) )
        {
            // A List<> starts empty from CreateObject, and the parsed items are added one by one.
            Type genericType = TypeInspector.GetFirstGenericArgument(t);
            IList listValue = (IList)val;
            foreach( object obj in ParseHomogenousCollection( v.Elements(), genericType, name, options ) )
            {
                listValue.Add( obj );
            }
        }
        else
        {
            // in this case we need to manually do a PUT using the name/value pairs from
            // this object...
            PopulateMembers( v, val, t, options );
        }

        return val;
    }

    private IEnumerable<object> ParseHomogenousCollection( IEnumerable<XElement> e, Type t, string name, MappingOptions options )
    {
        // This is a lazy iterator, so each child is parsed only when the caller enumerates it.
        foreach( XElement x in e )
        {
            // A managed type other than string becomes a new object filled from the child
            // element's own attributes.
            if( TypeInspector.CanManageType( t ) && t != typeof(string) )
            {
                object item = CreateObject( t, Array.Empty<object>() );
                PopulateMembers( x, item, t, options );
                yield return item;
            }
            else
            {
                // Scalar items are read from the attribute name that WriteListElements gives each
                // item element. DBNull is passed as the fallback, so no default applies.
                yield return Deserialize( t, StringResolver.GetString(1490410652), GetDbNull(), x, name, options );
            }
        }
    }

    protected object ParseEnum( Type t, string s )
    {
        // The separator must come after at least one character, so a value that starts with it
        // falls through to plain Enum.Parse. The split uses the separator written by WriteMember.
        if (s.IndexOf(StringResolver.GetString(1490411475)) > 0)
        {
            // Only the first two parts are used; any text after a second separator is ignored.
            var parts = s.Split(new[] { StringResolver.GetString(1490411475) }, StringSplitOptions.None);
            // The name is preferred when it still exists in the enum; Enum.IsDefined is
            // case-sensitive, though Enum.Parse then ignores case. Example: the number 2, the
            // separator, then "Green" gives Green if Green is defined, and otherwise the member
            // with value 2.
            if (Enum.IsDefined(t, parts[1]))
                return Enum.Parse(t, parts[1], true);
            return Enum.ToObject(t, Int32.Parse(parts[0]));
        }
        else
            return Enum.Parse(t, s, true);
    }

    /// <summary>
    /// Support for the null(missing) optional element
    /// </summary>
    protected object GetDataMemberValue( MemberInfo info, object o )
    {
        // DBNull is the result unless the member has a DataMember attribute with IsRequired false.
        // In that case the member's current value, usually the one set by the constructor, becomes
        // the fallback for when the XML lacks the member.
        object result = GetDbNull();
        foreach( object attr in info.GetCustomAttributes( typeof(DataMemberAttribute), true ) )
        {
            if( !((DataMemberAttribute)attr).IsRequired )
                result = info is FieldInfo ? ((FieldInfo)info).GetValue( o ) : ((PropertyInfo)info).GetValue( o, null );
        }
        return result;
    }

    public void PopulateMembers( XElement ele, object obj, MappingOptions options )
    {
        // Uses the runtime type of obj, so members declared on a derived type are filled too.
        PopulateMembers( ele, obj, obj.GetType(), options );
    }

    public void PopulateMembers( XElement ele, object obj, Type t2, MappingOptions options )
    {
        // Fields are filled first, then properties. Members whose type full name matches the
        // resolved skip name are left untouched, the same type that WriteMember leaves out.
        foreach( FieldInfo fi in TypeInspector.GetFields( t2 ) )
        {
            if ( fi.FieldType.FullName == StringResolver.GetString(1490411499) ) continue;
            fi.SetValue(obj, Deserialize( fi.FieldType, fi.Name, GetDataMemberValue( fi, obj ), ele, t2.ToString(), options ) );        
        }
        foreach( PropertyInfo pi in TypeInspector.GetProperties( t2 ) )
        {
            // A property needs a getter, for the GetDataMemberValue fallback, and a setter;
            // properties without both are skipped.
            if( !pi.CanWrite || !pi.CanRead || pi.PropertyType.FullName == StringResolver.GetString(1490411499) ) continue;
            pi.SetValue(obj, Deserialize( pi.PropertyType, pi.Name, GetDataMemberValue(pi, obj), ele, t2.ToString(), options ), null );
        }
    }

    /// <summary>
    /// Helper method to pull the data out of XML and handle whether we should create stub objects by default...
    /// </summary>
    public T Deserialize<T>( XElement e ) where T: new()
    {
        // The object comes from CreateObject rather than new T(), so a subclass's creation
        // override applies here as well. Options are passed as null.
        T result = (T) CreateObject( typeof( T ), Array.Empty<object>() );
        PopulateMembers( e, result, typeof( T ), null );
        return result;
    }

    public static XElement LoadElement(Stream stream )
    {
        // The StreamReader detects the text encoding from the stream before the XML is parsed.
        return LoadElement((TextReader)new StreamReader(stream));
        
    }

    private static XElement LoadElement(TextReader stream )
    {
        XElement returnValue;
        XmlReaderSettings settings = new XmlReaderSettings();
        // Turning CheckCharacters off lets characters that are invalid in XML through, matching
        // the writer settings in SerializeToString.
        settings.CheckCharacters = false;
        // DTDs are parsed, but with no XmlResolver, external DTDs and entities are not loaded.
        settings.DtdProcessing = DtdProcessing.Parse;
        settings.XmlResolver = null;

        using (XmlReader xr = XmlReader.Create(stream, settings))
        {
            XElement e = XElement.Load(xr);
            returnValue = e;
        }

        return returnValue;
    }

    #endregion //----------------------------------------------------------------------------------

    /****************************************************************************
         * 
         *  Simple serialiser methods
         * 
        *****************************************************************************/
    #region Simple Serialiser methods

    /// <summary>Override this in your subclass to provide your own object creator... 
    /// It defaults to a constructor (which you may want.)</summary>
    /// <param name="t">The Type object representing the object type to create</param>
    /// <param name="constructorArguments">The arguments to pass to the constructor</param>
    public virtual object CreateObject(Type t, object[] constructorArguments )
    {
        // With an empty argument array, Activator picks the parameterless constructor; for an
        // array type, a single int argument sets the length.
        return Activator.CreateInstance( t, constructorArguments );
    }

    /// <summary>
    /// The base version does nothing. WriteMember calls it after an object-typed member has been
    /// switched to its runtime type and before the type checks, so an override can change both the
    /// type and the value that get written.
    /// </summary>
    public virtual void AdjustValue(ref Type parentType, ref object memberVal)
    {
    }

    #endregion //---------------------------------------------------------------------------------

    #region Serialisation (writing me an object tree as XML)

    protected virtual void WriteBase64Attribute(XElement e, string elementName, byte[] val)
    {
        XElement xe = e;
        // An empty array is written as a marker, so it reads back as empty rather than as null;
        // WriteMember writes a null array as an empty string.
        if (val.Length == 0)
            xe.SetAttributeValue(elementName, StringResolver.GetString(1490410618));
        else
            xe.SetAttributeValue(elementName, Convert.ToBase64String(val));
    }

    public bool WriteListElements(Type parentType, object parentValue, XElement parentXmlNode, Type containerType)
    {
        object nullValue = null;

        // get the type of value being managed as an element in the container (list/array)
        Type itemType = parentType.IsArray ? parentType.GetElementType() : TypeInspector.GetFirstGenericArgument(parentType);

        // iterate through the items in the collection (IList<>)
        foreach (var obj in (System.Collections.IList)parentValue)
        {
            nullValue = obj;

            // manage string, int, DateTime and other basic primitive types...
            if (!TypeInspector.CanManageType(itemType) || !(itemType != typeof(string) && itemType != typeof(DateTime) && itemType != typeof(DateTimeOffset)))
            {
                XElement xe = new XElement(StringResolver.GetString(1490411412));
                parentXmlNode.Add(xe); // insert before we go recursive here!!!
                WriteMember(itemType, StringResolver.GetString(1490410652), nullValue, xe, containerType);
            }
            else
            {
                // A managed item becomes a child element built by ToElement from the item's own
                // members.
                parentXmlNode.Add(ToElement(nullValue, StringResolver.GetString(1490411412)));
            }
        }
        // The result is always true, whatever the list holds.
        return true;
    }

    /// <summary>
    /// Writes a XML stream from a C# piece of data
    /// </summary>
    public string SerializeToString(object obj, string rootTag)
    {
        // A blank rootTag gives null, so ToElement names the root after the object's type.
        XElement rootXmlElement = string.IsNullOrWhiteSpace(rootTag) ? null : new XElement( rootTag );
        XElement xmlRoot = ToElement( obj, rootXmlElement );

        StringWriter sw = new StringWriter();
        try
        {
            XmlWriterSettings settings = new XmlWriterSettings();
            // Turning CheckCharacters off matches LoadElement, so text holding characters that are
            // invalid in XML can still round-trip.
            settings.CheckCharacters = false;
            
            // Disposing the XmlWriter flushes it, so sw.ToString() must run after this block to
            // get the complete output.
            using (XmlWriter xw = XmlWriter.Create(sw, settings))
            {
                xmlRoot.WriteTo(xw);
            }

            return sw.ToString();
        }
        finally
        {
            sw.Dispose();
        }
    }

    public bool WriteMember(Type parentType, string memberName, object parentValue, XElement parentXmlNode, Type containerType)
    {
        // Members of the resolved skip type write nothing, and false is returned; every other path
        // returns true or throws.
        if (parentType.FullName == StringResolver.GetString(1490411499)) return false;

        // compensate for the weirdness of having the runtime change the Type for the object if its null...
        if (parentType == typeof(object) && parentValue != null) parentType = parentValue.GetType();

        AdjustValue(ref parentType, ref parentValue);

        if (Primitives.Contains(parentType)) // quick & dirty way to handle standard primitives
        {
            // This uses the type's own ToString, and therefore the current culture for types that
            // depend on it; bools come out as "True" or "False", which GetBoolValue lowercases.
            parentXmlNode.SetAttributeValue(memberName, parentValue == null ? string.Empty : parentValue.ToString());
        }
        else if (parentType == typeof(double) || parentType == typeof(Nullable<double>)) // weird INF/NaN results from Double
        {
            // The invariant culture keeps the decimal point fixed and writes NaN and infinities in
            // a form GetDoubleValue can parse back.
            parentXmlNode.SetAttributeValue(memberName, parentValue != null ? ((double)parentValue).ToString(CultureInfo.InvariantCulture) : string.Empty);
        }
        else if (parentType == typeof(Single) || parentType == typeof(Nullable<Single>))
        {
            parentXmlNode.SetAttributeValue(memberName, parentValue != null ? ((Single)parentValue).ToString(CultureInfo.InvariantCulture) : string.Empty);
        }
        else if (parentType == typeof(Nullable<DateTime>) || parentType == typeof(DateTime))
        {
            // Written as whole milliseconds since 1970-01-01 UTC, with the fraction cut off.
            // DateTime subtraction ignores Kind, so a local time is treated as if it were UTC.
            // Example: 1970-01-01 00:00:01.5 UTC gives "1500".
            parentXmlNode.SetAttributeValue(memberName, parentValue != null ? ((long)((DateTime)parentValue).Subtract(new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds).ToString() : string.Empty);
        }
        else if (TypeInspector.IsEnum(parentType))
        {
            // Written as the number, the separator, then the name; Color.Green = 2 gives 2,
            // separator, "Green". The cast unboxes to int, so the enum must have int as its
            // underlying type.
            parentXmlNode.SetAttributeValue(memberName, ((int)parentValue).ToString() + StringResolver.GetString(1490411475) + parentValue.ToString());
        }
        // Serialize byte[], which is the .NET type for Base64-encode binary blobs
        else if (parentType == typeof(byte[]))
        {
            if (parentValue == null)
                parentXmlNode.SetAttributeValue(memberName, string.Empty);
            else
                WriteBase64Attribute(parentXmlNode, memberName, (byte[])parentValue);
        }
        else if ((parentType.IsArray || (TypeInspector.CanManageType(parentType)))&&(parentValue == null))
        {
            // A null array or managed object becomes an empty child element carrying the null
            // marker, which DoGetObject checks for.
            XElement xe = new XElement(memberName);
            xe.SetAttributeValue(StringResolver.GetString(1490410656), StringResolver.GetString(1490411734));
            parentXmlNode.Add(xe);
        }
        else if (TypeInspector.CanManageType(parentType))
        {

            bool done = false;

            if (EncodeArraysViaAttributes)
            {
                // shortcut... we just mash the values together
                if (parentType.IsArray || ( TypeInspector.IsGenericType(parentType) && parentType.GetGenericTypeDefinition() == typeof(List<>)))
                {
                    Type containedType = parentType.IsArray ? parentType.GetElementType() : TypeInspector.GetFirstGenericArgument(parentType);
                    string s = null;
                    // Each branch joins the values with the same separator that ParseArray splits
                    // on, using the invariant culture for numbers.
                    if( containedType == typeof(Int32))
                    {
                        s = parentValue == null ? string.Empty : string.Join( StringResolver.GetString(1490414976), ((IList<Int32>) parentValue).Select( box => box.ToString( CultureInfo.InvariantCulture ) ) );
                    }
                    else if( containedType == typeof(Single))
                    {
                        s = parentValue == null ? string.Empty : string.Join(StringResolver.GetString(1490414976), ((IList<Single>)parentValue).Select(box => box.ToString(CultureInfo.InvariantCulture)));
                    }
                    else if( containedType == typeof(Double))
                    {
                        s = parentValue == null ? string.Empty : string.Join( StringResolver.GetString(1490414976), ((IList<Double>) parentValue).Select( box => box.ToString( CultureInfo.InvariantCulture ) ) );
                    }
                    else if( containedType == typeof(DynamicType))
                    {
                        s = parentValue == null ? string.Empty : string.Join(StringResolver.GetString(1490414976), ((IList<DynamicType>)parentValue).Select(box => box.ToString()));
                    }
                    // s stays null for any other element type, so those collections fall through
                    // to child elements.
                    if( s != null ) // we found an appropriate simple type to attribute-encode...
                    {
                        done = true;
                        parentXmlNode.SetAttributeValue(memberName, s);
                    }
                }
            }

            // Lists that were not attribute-encoded, and plain objects, are written as a nested
            // element named after the member.
            if( ! done ) parentXmlNode.Add( ToElement( parentValue, memberName ) );
        }
        else
        {
            // Types that are neither handled above nor managed throw, and the message names the
            // type and its container.
            throw new Exception( StringResolver.GetString(1490411430) + parentType.ToString() + StringResolver.GetString(1490410539) + containerType.ToString() );
        }
        return true;
    }

    /// <summary> Helper-method to name the root element on an Xml fragment just-in-time...</summary>
    public XElement ToElement(object srcObject, string elementName)
    {
        return ToElement( srcObject, new XElement( elementName ) );
    }

    /// <summary>
    /// This method gets a XML node from a supplied data object. We recurse if necessary...
    /// </summary>
    public XElement ToElement(object srcObject, XElement rootNode)
    {
        // With no root given, the root takes the type's name with the resolved substring removed.
        if (rootNode == null) rootNode = new XElement(srcObject.GetType().Name.Replace(StringResolver.GetString(1490411328), string.Empty));

        Type srcType = srcObject.GetType();
        // Arrays and List<> write one child per item and skip the member walk below.
        if (srcType.IsArray || (TypeInspector.IsGenericType(srcType) && srcType.GetGenericTypeDefinition() == typeof(List<>)))
        {
            WriteListElements(srcType, srcObject, rootNode, null);
        }
        else
        {
            bool addedNodes = false;
            // Properties are written before fields. Readable properties are included even without
            // a setter, although PopulateMembers only fills properties that have one.
            foreach (PropertyInfo pi in TypeInspector.GetProperties( srcObject.GetType() ))
            {
                if (pi.CanRead)
                    if (WriteMember(pi.PropertyType, pi.Name, pi.GetValue(srcObject, null), rootNode, srcObject.GetType()))
                        addedNodes = true;
            }

            foreach (FieldInfo fi in TypeInspector.GetFields(srcObject.GetType()))
            {
                if (WriteMember(fi.FieldType, fi.Name, fi.GetValue(srcObject), rootNode, srcObject.GetType()))
                    addedNodes = true;
            }

            // If no member wrote anything, because the type has none or every member is of the
            // skipped type, this throws instead of returning an empty element.
            if (!addedNodes)
            {
                throw new Exception(StringResolver.GetString(1490411352) + srcObject.GetType().ToString());
            }
        }
        return rootNode;
    }

    #endregion //---------------------------------------------------------------------------------
}
