/*
 * Keeps one unit name and factor in two fields that every method reads or replaces. The
 * constructor sets the defaults. Serialize writes both values into a fixed text form, and
 * Deserialize reads that same form back by position instead of parsing it as JSON. ApplyUnitCode
 * replaces both values from a fixed table of numeric codes through updateSpatial.
 */
using System;
using System.Globalization;

/// <summary>
/// Holds a unit name and its metre factor, with a small JSON-like text form.
/// </summary>
internal sealed class UnitConversion : RandomizableObject, ILocatable
{
    /// <summary>
    /// Holds the unit name that GetName returns and Serialize writes under the "Wkid" key.
    /// </summary>
    private string Wkid;
    /// <summary>
    /// Holds the factor that GetFactor and GetMetersPerUnit return.
    /// </summary>
    private double Scale;

    public UnitConversion()
    {
        // Without any other call, the object reports name "WGS84" and factor 1.
        SetFactor(1);
        SetName("WGS84");
    }

    public string GetName()
    {
        return Wkid;
    }

    public void SetName(string a)
    {
        Wkid = a;
    }

    public double GetFactor()
    {
        return Scale;
    }

    /// <summary>
    /// Returns the same value as GetFactor.
    /// </summary>
    public double GetMetersPerUnit() => GetFactor();

    public void SetFactor(double a)
    {
        Scale = a;
    }

    /// <summary>
    /// For example, FOOT with factor 0.3048 gives {"Conversion":{"Wkid": "FOOT", "Scale": 0.3048}};
    /// the name is written as it stands, without escaping.
    /// </summary>
    public string Serialize()
    {
        // InvariantCulture keeps a '.' decimal separator so the factor parses back on any locale.
        return "{\"Conversion\":{\"Wkid\": \"" + GetName() + "\", \"Scale\": " + Convert.ToString(GetFactor(), CultureInfo.InvariantCulture) + "}}";
    }

    /// <summary>
    /// Tracing the example above: i lands on the quote before FOOT, and end lands on "}}". The text
    /// between them splits into "\"FOOT\"" and " \"Scale\": 0.3048", giving name FOOT and factor
    /// 0.3048.
    /// </summary>
    public void Deserialize(string data)
    {
        // Input without the expected marker leaves the current name and factor unchanged.
        if (!data.Contains("\"Conversion\":{"))
        {
            return;
        }
        // The name text begins after the marker and the "Wkid" key; the name
        // substring below then strips one character from each end.
        int i = data.IndexOf("\"Conversion\":{", System.StringComparison.Ordinal) + "\"Conversion\":{\"Wkid\": ".Length;
        // The search starts at i, so a "}}" found earlier in the text does not count.
        int end = data.IndexOf("}}", i, System.StringComparison.Ordinal);

        // When "}}" is missing, IndexOf gives -1 and the method returns with nothing changed.
        if (end < i)
        {
            return;
        }

        // Expects exactly "name,factor" between the marker and "}}"; a missing comma throws
        // IndexOutOfRangeException and a bad number throws FormatException.
        string[] details = data.Substring(i, end - i).Split(',');

        SetName(details[0]);
        // The name is set before the factor is parsed, so a factor that fails to parse leaves the
        // new name in place; a name part shorter than two characters throws
        // ArgumentOutOfRangeException here.
        SetName(GetName().Substring(1, GetName().Length - 2));

        // Everything after the first ':' of the second part is parsed; the leading space is
        // accepted by double.Parse.
        SetFactor(double.Parse(details[1].Substring(details[1].IndexOf(':') + 1), CultureInfo.InvariantCulture));
    }

    /// <summary>
    /// Unknown codes leave the current name and factor unchanged, which defaults to "WGS84" with
    /// factor 1.
    /// </summary>
    public void ApplyUnitCode(int wkid)
    {
        // Matching is by exact code only; for example, ApplyUnitCode(9002) leaves name FOOT and
        // factor 0.3048, which Serialize then writes out.
        switch (wkid)
        {
            // Each case replaces the name and factor together; the "* 1" on some factors leaves
            // the value unchanged.
            case 9001:
                updateSpatial("MILLIMETER", 1);
                break;
            case 9002:
                updateSpatial("FOOT", 0.3048);
                break;
            case 9003:
                updateSpatial("US SURVEY FOOT", 0.304800609601219);
                break;
            case 9005:
                updateSpatial("SPANISH YARD", 0.3047972654);
                break;
            case 9014:
                updateSpatial("SPANISH YARD2", 1.8288);
                break;
            case 9030:
                updateSpatial("NAUTICAL_MILE_ANCIENT", 1852);
                break;
            case 9031:
                updateSpatial("NAUTICAL_MILE_1929", 1.0000135965);
                break;
            case 9033:
                updateSpatial("CABLE_BRITAIN", 20.1168402336805000 * 1);
                break;
            case 9034:
                updateSpatial("CABLE_BRITAIN_1964A", 0.2011684023368050);
                break;
            case 9035:
                updateSpatial("MILE_UK_STATUTE", 1609.34721869444);
                break;
            case 9036:
                updateSpatial("KILOMETRE", 1000.0000000000);
                break;
            case 9037:
                updateSpatial("YARD_CLARKE", 0.91439179620000000 * 1);
                break;
            case 9038:
                updateSpatial("CABLE_CLARKE", 20.11661951640000 * 1);
                break;
            case 9039:
                updateSpatial("CABLE_CLARKE_1858", 0.201166195164 * 1);
                break;
            case 9040:
                updateSpatial("YARD_BENOIT_1895A", 0.914398414616029 * 1);
                break;
            case 9041:
                updateSpatial("FOOT_BENOIT_1895A", 0.304799471538676 * 1);
                break;
            case 9042:
                updateSpatial("CABLE_BENOIT_1895A", 20.1167651215526 * 1);
                break;
            case 9043:
                updateSpatial("CABLE_BENOIT_1895A_DEFINED", 0.201167651215526);
                break;
            case 9050:
                updateSpatial("YARD_BENOIT_1895B", 0.9143992 * 1);
                break;
            case 9051:
                updateSpatial("FOOT_BENOIT_1895B", 0.304799733333333 * 1);
                break;
            case 9052:
                updateSpatial("CABLE_BENOIT_1895B", 20.1167824 * 1);
                break;
            case 9053:
                updateSpatial("CABLE_BENOIT_1895B_DEFINED", 0.201167824);
                break;
            case 9060:
                updateSpatial("YARD_INDUSTRIAL", 0.914399204289812 * 1);
                break;
            case 9061:
                updateSpatial("FOOT_INDUSTRIAL", 0.304799734763271 * 1);
                break;
            case 9062:
                updateSpatial("CABLE_INDUSTRIAL", 20.1167824943759 * 1);
                break;
            case 9063:
                updateSpatial("CABLE_INDUSTRIAL_DEFINED", 0.201167824943759);
                break;
            case 9070:
                updateSpatial("US STATUTE_MILE", 0.304800833333333);
                break;
            case 9080:
                updateSpatial("FOOT_SEARS", 0.304799510248147 * 1);
                break;
            case 9081:
                updateSpatial("YARD_SEARS", 0.30479841 * 1);
                break;
            case 9082:
                updateSpatial("FOOT_1865", 0.3047996 * 1);
                break;
            case 9083:
                updateSpatial("YARD_1865", 0.3047995 * 1);
                break;
            case 9084:
                updateSpatial("YARD_1922", 0.914398530744441 * 1);
                break;
            case 9085:
                updateSpatial("FOOT_1922", 0.91439523 * 1);
                break;
            case 9086:
                updateSpatial("YARD_INDIAN_1937", 0.9143988 * 1);
                break;
            case 9087:
                updateSpatial("FOOT_INDIAN_1937", 0.9143985 * 1);
                break;
            case 9093:
                updateSpatial("IRISH_MILE_INDEFINITE", 1609.344 * 1);
                break;
            case 9094:
                updateSpatial("FOOT_GUNTER", 0.30479971018150900 * 1);
                break;
            case 9095:
                updateSpatial("ROD_INDIAN_1937", 0.3048007491);
                break;
            case 9096:
                updateSpatial("LINK_CLARKE", 0.9144);
                break;
            case 9097:
                updateSpatial("CABLE_ORDNANCE_SURVEY_1936", 20.1168 * 1);
                break;
            case 9098:
                updateSpatial("CABLE_ORDNANCE_SURVEY_DEFINED", 0.201168);
                break;
            case 9099:
                updateSpatial("YARD_INDIAN", 0.914398 * 1);
                break;
            case 9204:
                updateSpatial("CHAIN_USEST-C5", 100.584201168402);
                break;
            case 9205:
                updateSpatial("LINK_USSUSC5", 50.2921005842012);
                break;
            case 9206:
                updateSpatial("LINK_USSUSC5_DEFINED", 25.1460502921006);
                break;
            case 9207:
                updateSpatial("CHAIN_BENOIT_1895A", 37.5);
                break;
            case 9208:
                updateSpatial("LINK_BENOIT_1895A", 25);
                break;
            case 9209:
                updateSpatial("LINK_BENOIT_1895A_DEFINED", 12.5);
                break;
            case 9210:
                updateSpatial("LINK_SEARS_1922_TRUNCATED", 6.25);
                break;
            case 9211:
                updateSpatial("LINK_SEARS_1922", 3.125);
                break;
            case 9300:
                updateSpatial("FOOT_EURO33", 0.304799333333333);
                break;
            case 9301:
                updateSpatial("CABLE_EURO33", 20.116756);
                break;
            case 9302:
                updateSpatial("CENTIMETER_EURO33", 0.20116756);
                break;
        };
    }

    /// <summary>
    /// Sets the name and then the factor, the same pair that Serialize writes.
    /// </summary>
    void updateSpatial(string a, double b)
    {
        SetName(a); SetFactor(b);
    }
}
