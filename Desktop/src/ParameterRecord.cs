/*
 * Holds one named parameter entry for XML serialization, where each property maps to an XML
 * attribute of the same name, Type as an enum and the rest as strings. P1 through P7 and Shift are
 * kept as raw text; nothing is parsed, checked or defaulted here, so any string or null passes
 * straight through the setters and getters.
 */
using System.Xml.Serialization;

internal sealed class ParameterRecord
{
  private string name;
  /// <summary>
  /// XmlSerializer writes and reads this as the name of a ParamKind2 member rather than its number.
  /// </summary>
  private ParamKind2 type;
  private string p1;
  private string p2;
  private string p3;
  private string p4;
  private string p5;
  private string p6;
  private string p7;
  private string shift;

  [XmlAttribute("Name")]
  public string Name
  {
    get
    {
      return this.name;
    }
    set
    {
      this.name = value;
    }
  }

  [XmlAttribute("Type")]
  public ParamKind2 Type
  {
    get
    {
      return this.type;
    }
    set
    {
      this.type = value;
    }
  }

  [XmlAttribute("P1")]
  public string P1
  {
    get
    {
      return this.p1;
    }
    set
    {
      this.p1 = value;
    }
  }

  [XmlAttribute("P2")]
  public string P2
  {
    get
    {
      return this.p2;
    }
    set
    {
      this.p2 = value;
    }
  }

  [XmlAttribute("P3")]
  public string P3
  {
    get
    {
      return this.p3;
    }
    set
    {
      this.p3 = value;
    }
  }

  [XmlAttribute("P4")]
  public string P4
  {
    get
    {
      return this.p4;
    }
    set
    {
      this.p4 = value;
    }
  }

  [XmlAttribute("P5")]
  public string P5
  {
    get
    {
      return this.p5;
    }
    set
    {
      this.p5 = value;
    }
  }

  [XmlAttribute("P6")]
  public string P6
  {
    get
    {
      return this.p6;
    }
    set
    {
      this.p6 = value;
    }
  }

  [XmlAttribute("P7")]
  public string P7
  {
    get
    {
      return this.p7;
    }
    set
    {
      this.p7 = value;
    }
  }

  [XmlAttribute("Shift")]
  public string Shift
  {
    get
    {
      return this.shift;
    }
    set
    {
      this.shift = value;
    }
  }
}
