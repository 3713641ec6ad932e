/*
 * XML serialization maps a Datums root element to a list of its Datum child elements, each held as
 * a ParameterRecord.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

[XmlRoot("Datums")]
internal sealed class DatumList
{
    private List<ParameterRecord> _sridData;

    public DatumList()
    {
        _sridData = new List<ParameterRecord>();
    }

    [XmlElement("Datum")]
    public List<ParameterRecord> Datums
    {
        get
        {
            return _sridData;
        }
        set { _sridData = value; }
    }
}
