/*
 * Holds a named record made of a header, a body and a footer, and converts it to and from text.
 * Serialize joins the name and each part's own text between resolved delimiter strings.
 * Deserialize locates the name between markers in the text, then gives the same full text to each
 * part to parse its own section. The extra getters and SetSystemName are aliases that return or
 * set the same three parts and the name.
 */
using Microsoft.Win32;
using SharpGen.Runtime;
using System;
using System.Management;
using System.Security.Cryptography;

internal sealed class ResourceRecord : RandomizableObject, ILocatable
{
    SectionHeader header;
    MeridianLocation body;
    string name;
    SectionFooter footer;

    public ResourceRecord() : base()
    {
        // All three parts start non-null so Serialize, Deserialize and GetSummary can call into
        // them; the name starts null and concatenates as empty text.
        header = new SectionHeader();
        body = new MeridianLocation();
        footer = new SectionFooter();
    }

    public SectionHeader GetHeader()
    {
        return this.header;
    }

    public SectionHeader GetGeodeticDatum() => GetHeader();
    public SectionHeader GetDatum() => GetHeader();
    public MeridianLocation GetPrimeMeridian() => GetBody();
    public SectionFooter GetAngleUnit() => GetFooter();
    public SectionFooter GetAngularUnit() => GetFooter();
    public void SetSystemName(string value) => SetName(value);

    public void SetHeader(SectionHeader value)
    {
        this.header = value;
    }

    public MeridianLocation GetBody()
    {
        return this.body;
    }

    public void SetBody(MeridianLocation value)
    {
        this.body = value;
    }

    public string GetName()
    {
        return this.name;
    }

    public void SetName(string value)
    {
        this.name = value;
    }

    public SectionFooter GetFooter()
    {
        return this.footer;
    }

    public void SetFooter(SectionFooter value)
    {
        this.footer = value;
    }

    public string Serialize()
    {
        // The same resolved separator sits between header and body and between body and footer.
        return StringResolver.GetString(1490295561)
            + this.name
            + StringResolver.GetString(1490337783)
            + this.GetHeader().BuildSignature()
            + StringResolver.GetString(1490414984)
            + this.GetBody().Serialize()
            + StringResolver.GetString(1490414984)
            + this.GetFooter().Serialize()
            + StringResolver.GetString(1490394864);
    }

    public void Deserialize(string readContent)
    {
        if (string.IsNullOrEmpty(readContent) == true)
        {
            // Null or empty input, or text lacking the start marker, returns with every field
            // unchanged.
            return;
        }

        // test text existence
        if (readContent.Contains(StringResolver.GetString(1490295578)) == false)
        {
            return;
        } // root tag is not used

        // Get character position of start of Name
        var index1 = readContent.IndexOf(StringResolver.GetString(1490295578), StringComparison.Ordinal) + 8;

        // Get character position of end of Name
        int index2 = readContent.IndexOf(StringResolver.GetString(1490337783), index1, StringComparison.Ordinal) - 1;

        // check string read size
        if (index2 >= index1)
        {
            // Example: index1 = 10 and the end marker at 15 give index2 = 14, so Substring(10, 5)
            // takes characters 10 to 14.
            this.name = readContent.Substring(index1, index2 - index1 + 1);
        }

        // The parts are parsed even when no name was found.
        this.header.LoadFromSpec(readContent);
        this.body.Deserialize(readContent);
        this.footer.Deserialize(readContent);
    }

    public string GetSummary()
    {
        // Body label comes first, then the header description.
        return this.GetBody().BuildLabel()
                + this.GetHeader().Describe();
    }
}
