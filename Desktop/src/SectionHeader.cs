/*
 * Holds a kind together with either numeric parameters or names, a key and a GeoPoint reference.
 * LoadFromSpec pulls the key out of a "VO|" string and looks it up in a shared ItemCatalog that is
 * loaded once, to fill in the kind and its data; it then hands the same string to the reference.
 * BuildSignature writes the key and the reference signature in that form. ParseParameters fills
 * the parameters from 3 or 7 text values and rescales the last four of a 7-value set, and Describe
 * reverses that scaling for display. IsSameAs compares the kind, then the reference axes, then the
 * kind's own data.
 */
using System;
using System.Globalization;
using System.Linq;

internal sealed partial class SectionHeader : RandomizableObject, ILocatable
    {
    private ParamKind2 kind;

    private string label;

    /// <summary>
    /// Used only for the Matrix kind: Describe joins these names and IsSameAs compares them.
    /// </summary>
    private string[] names;

    /// <summary>
    /// Filled by LoadFromSpec or SetKey; GetKeyText maps it, and BuildSignature writes it out.
    /// </summary>
    private string key;

    /// <inheritdoc />
    public SectionHeader()
    {
        // The default constructor always creates a GeoPoint, so reference starts out non-null for
        // Describe, IsSameAs and BuildSignature.
        reference = new GeoPoint();
        SetKind(ParamKind2.Unspecified);
    }

    public SectionHeader(string name) : this()
    {
        SetInitialName(name);
    }

    /// <summary>
    /// Shared by all instances and loaded on the first read of catalog.Value, which only
    /// LoadFromSpec performs; the true flag makes the Lazy thread-safe, so LoadItems runs once even
    /// when first use is concurrent.
    /// </summary>
    private static readonly System.Lazy<ItemCatalog> catalog = new System.Lazy<ItemCatalog>(() =>
    {
        ItemCatalog items = new ItemCatalog();
        items.LoadItems();
        return items;
    }, true);

    private GeoPoint reference;

    /// <summary>
    /// A key listed in GetKeyText takes precedence, and the reference text is then not appended.
    /// Otherwise the kind text is followed by GetReference().GetNameSuffix(). Unspecified and Identity add no
    /// text of their own.
    /// </summary>
    public string Describe()
    {
        string text = GetKeyText();
        if (text == null)
        {
            switch (GetKind())
            {
                case ParamKind2.Offset:
                {
                    // Needs at least three parameters. N4 with invariant culture prints four
                    // decimals with comma grouping, so 1234.5 becomes 1,234.5000.
                    text = string.Format((IFormatProvider)CultureInfo.InvariantCulture, "(offset_{0:N4}_{1:N4}_{2:N4})", new object[]
                    {
                    parameters[0],
                    parameters[1],
                    parameters[2]
                    });
                    break;
                }
                case ParamKind2.Transform:
                {
                    // Needs seven parameters; values 3 to 6 undo the scaling applied in
                    // ParseParameters, so the printed numbers match the parsed input.
                    text = string.Format((IFormatProvider)CultureInfo.InvariantCulture, "(transform_{0:N4}_{1:N4}_{2:N4}_{3:N4}_{4:N4}_{5:N4}_{6:N4})", new object[]
                    {
                    parameters[0],
                    parameters[1],
                    parameters[2],
                    parameters[3] / 4.84813681109536E-06,
                    parameters[4] / 4.84813681109536E-06,
                    parameters[5] / 4.84813681109536E-06,
                    (parameters[6] - 1.0) * 1000000.0
                    });
                    break;
                }
                case ParamKind2.Matrix:
                {
                    // string.Join throws ArgumentNullException when names is null.
                    text = string.Format("(matrix_{0})", string.Join("_", GetNames()));
                    break;
                }
                case ParamKind2.Unspecified:
                case ParamKind2.Identity:
                {
                    break;
                }
                default:
                {
                    // Any kind other than the five listed throws.
                    throw new ArgumentOutOfRangeException("kind");
                }
            }
            // For Unspecified and Identity, text is still null, and concatenation treats null as
            // empty, so only the suffix is returned.
            return text + GetReference().GetNameSuffix();
        }
        return string.Format("(procedure_{0})", GetKeyText());
    }

    /// <summary>
    /// other must not be null. Identity is equal without looking at the reference, axes compare
    /// with exact double equality, and Unspecified falls through to the final false, so two
    /// Unspecified headers are never equal.
    /// </summary>
    public bool IsSameAs(SectionHeader other)
    {
        if (kind != other.GetKind())
        {
            return false;
        }
        if (kind == ParamKind2.Identity)
        {
            return true;
        }
        if (reference.SemiMajorAxis() != other.GetReference().SemiMajorAxis())
        {
            return false;
        }
        if (reference.SemiMinorAxis() != other.GetReference().SemiMinorAxis())
        {
            return false;
        }
        if (kind == ParamKind2.Offset)
        {
            // Only the first three entries are compared, each by exact equality.
            if (parameters[0] != other.GetParameters()[0])
            {
                return false;
            }
            if (parameters[1] != other.GetParameters()[1])
            {
                return false;
            }
            if (parameters[2] != other.GetParameters()[2])
            {
                return false;
            }
            return true;
        }
        if (kind == ParamKind2.Transform)
        {
            if (parameters[0] != other.GetParameters()[0])
            {
                return false;
            }
            if (parameters[1] != other.GetParameters()[1])
            {
                return false;
            }
            if (parameters[2] != other.GetParameters()[2])
            {
                return false;
            }
            if (parameters[3] != other.GetParameters()[3])
            {
                return false;
            }
            if (parameters[4] != other.GetParameters()[4])
            {
                return false;
            }
            if (parameters[5] != other.GetParameters()[5])
            {
                return false;
            }
            if (parameters[6] != other.GetParameters()[6])
            {
                return false;
            }
            return true;
        }
        if (kind == ParamKind2.Matrix)
        {
            if (names.Length != other.GetNames().Length)
            {
                return false;
            }
            // Names are compared in order, with ordinal string equality at each index i.
            return !names.Where((x, i) => x != other.GetNames()[i]).Any();
        }
        return false;
    }

    public string GetKey()
    {
        return key;
    }

    public void SetKey(string value)
    {
        key = value;
    }

    public GeoPoint GetReference()
    {
        return reference;
    }

    public void SetReference(GeoPoint value)
    {
        reference = value;
    }

    public double[] GetParameters()
    {
        return parameters;
    }

    public void SetParameters(double[] value)
    {
        parameters = value;
    }

    /// <summary>
    /// Holds 3 entries for Offset and 7 for Transform; GetParameters returns this same array, so a
    /// caller's changes show up here.
    /// </summary>
    private double[] parameters;

    public ParamKind2 GetKind()
    {
        return kind;
    }

    public void SetKind(ParamKind2 value)
    {
        kind = value;
    }

    public string GetLabel()
    {
        return label;
    }

    public void SetLabel(string value)
    {
        label = value;
    }

    public string[] GetNames()
    {
        return names;
    }

    public void SetNames(string[] value)
    {
        names = value;
    }

    public string GetKeyText()
    {
        // An exact, case-sensitive match on one of four fixed keys returns its paired text; any
        // other key, including null, gives null, and Describe then builds the text from the kind.
        if (GetKey() == null)
        {
            return null;
        }
        string text = GetKey();
        if (text == "1.29dd7c6b6bf80159533b5b6ef39805a6A")
        {
            return "177b20a415159b90ef9a8e8b242c4006";
        }
        if (text == "1.a4252d8fccc4b16459c0c82b1bd0e92bA")
        {
            return "052d55e92039247e4b91c7eb2b886f53";
        }
        if (text == "1.ce340e385cc7c402fc40bd4e0d229365A")
        {
            return "735ed9b23c7f48dbe34fa6ce2ee3369b";
        }
        if (text == "1.1cd77397be7b8734b5f2458e5e32d4b6A")
        {
            return "a40b77f35d712815ed9cf8019a943ec1";
        }
        return null;
    }

    /// <inheritdoc />
    public string BuildSignature()
    {
        return "VO|" + key + "." + GetReference().BuildSignature() + ".|";
    }

    /// <inheritdoc />
    public void LoadFromSpec(string str)
    {
        if (string.IsNullOrEmpty(str))
        {
            return;
        }
        if (!str.Contains("VO|"))
        {
            return;
        }
        // num is 7 past the start of "VO|", and the key runs up to the character before the next
        // dot. Example: "VO|abcdKEY.rest" gives num = 7, num2 = 9, key "KEY".
        int num = str.IndexOf("VO|") + 7;
        int num2 = str.IndexOf(".", num) - 1;
        // With no dot after num, or a dot exactly at num, nothing changes. If fewer than four
        // characters follow "VO|", num passes the end of the string and IndexOf throws
        // ArgumentOutOfRangeException.
        if (num2 < num)
        {
            return;
        }
        key = str.Substring(num, num2 - num + 1);
        // If the indexer returns null, the kind and its data stay unchanged, and only the
        // reference is loaded below.
        ParameterRecord record = catalog.Value[key];
        if (record != null)
        {
            SetKind(record.Type);
            switch (GetKind())
            {
                case ParamKind2.Offset:
                {
                    // Empty or missing catalog fields become 0.0 through ParseValue.
                    SetParameters(new double[]
                    {
                        ParseValue(record.P1),
                        ParseValue(record.P2),
                        ParseValue(record.P3)
                    });
                    break;
                }
                case ParamKind2.Transform:
                {
                    SetParameters(new double[]
                    {
                        ParseValue(record.P1),
                        ParseValue(record.P2),
                        ParseValue(record.P3),
                        ParseValue(record.P4),
                        ParseValue(record.P5),
                        ParseValue(record.P6),
                        ParseValue(record.P7)
                    });
                    break;
                }
                case ParamKind2.Matrix:
                {
                    // An empty Shift leaves names unchanged; otherwise it is split on spaces with
                    // empty entries dropped, so "A  B" gives [A, B].
                    if (!string.IsNullOrEmpty(record.Shift))
                    {
                        SetNames(record.Shift.Split(new string[]
                        {
                            " "
                        }, StringSplitOptions.RemoveEmptyEntries));
                    }
                    break;
                }
            }
        }
        // The whole spec string goes to the reference, whether or not the key was found.
        reference.LoadFromSpec(str);
    }

    /// <summary>
    /// Null or empty text gives 0.0; any other text must parse in invariant culture, or
    /// double.Parse throws FormatException.
    /// </summary>
    private static double ParseValue(string parametrValue) => !string.IsNullOrEmpty(parametrValue) ? double.Parse(parametrValue, (IFormatProvider)CultureInfo.InvariantCulture) : 0.0;

    public void ParseParameters(string[] geometryOffsetValue)
    {
        if (geometryOffsetValue == null)
        {
            throw new System.ArgumentNullException("geometryOffsetValue");
        }
        if (geometryOffsetValue.Length != 3 && geometryOffsetValue.Length != 7)
        {
            throw new System.ArgumentOutOfRangeException("geometryOffsetValue", "geometryOffsetValue");
        }
        parameters = new double[geometryOffsetValue.Length];
        for (int i = 0; i < geometryOffsetValue.Length; i++)
        {
            // Invariant culture means '.' is the decimal separator, whatever the machine locale.
            parameters[i] = double.Parse(geometryOffsetValue[i], (IFormatProvider)CultureInfo.InvariantCulture);
        }
        if (parameters.Length == 3)
        {
            kind = ParamKind2.Offset;
            return;
        }
        // A 7-value set whose last four values are all zero becomes Offset but keeps its 7-element
        // array.
        if (parameters[3] == 0.0 && parameters[4] == 0.0 && parameters[5] == 0.0 && parameters[6] == 0.0)
        {
            kind = ParamKind2.Offset;
            return;
        }
        kind = ParamKind2.Transform;
        // Values 3 to 5 are multiplied by the constant, and value 6 becomes 1 + value/1e6, so 2.5
        // turns into 1.0000025; Describe divides and subtracts to get back 2.5.
        parameters[3] *= 4.84813681109536E-06;
        parameters[4] *= 4.84813681109536E-06;
        parameters[5] *= 4.84813681109536E-06;
        parameters[6] = parameters[6] / 1000000.0 + 1.0;
    }
    }
