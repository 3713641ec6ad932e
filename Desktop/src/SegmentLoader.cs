/*
 * Reads a text grid header: the first line becomes the display name, and the remaining text is
 * split into tokens that set the dimension, record count and two angular points. Both constructors
 * request deferred loading, and Initialize does the parsing.
 */
using System;
using System.IO;

sealed class SegmentLoader : GridDataBase
{
    public SegmentLoader(string fileName)
        : base(fileName)
    {
        SetHeader(LoadMode.Deferred);
    }

    public SegmentLoader(string fileName, bool option1, bool option2)
        : base(fileName, option1, option2)
    {
        SetHeader(LoadMode.Deferred);
    }

    public override void Initialize()
    {
        string text;
        StreamReader streamReader;
        using (Stream stream = OpenStream())
        {
            if (stream == null)
            {
                // With no stream, Initialize returns without setting any values.
                return;
            }

            streamReader = new StreamReader(stream);
            try
            {
                string value = streamReader.ReadLine();
                SetDisplayName(value);
                text = streamReader.ReadToEnd();
            }
            finally
            {
                streamReader.Dispose();
            }
        }

        char[] separator = new char[] { ' ', ',', ':', '\n' };
        // For example, the remaining text "2 5 x 10 20 30 40" gives first = (10°, 30°) and second
        // = (20°, 40°); token 2 is never read.
        string[] array = text.Split(separator, StringSplitOptions.RemoveEmptyEntries);
        SetDimension(int.Parse(array[0]));
        SetRecordCount(int.Parse(array[1]));
        AngularPoint first;
        // Degrees become radians, so 180 becomes π; invariant culture keeps '.' as the decimal
        // point.
        first.Easting = double.Parse(array[3], System.Globalization.CultureInfo.InvariantCulture) * (Math.PI / 180.0);
        first.Northing = double.Parse(array[5], System.Globalization.CultureInfo.InvariantCulture) * (Math.PI / 180.0);
        SetRootNode(first);
        AngularPoint second;
        second.Easting = double.Parse(array[4], System.Globalization.CultureInfo.InvariantCulture) * (Math.PI / 180.0);
        second.Northing = double.Parse(array[6], System.Globalization.CultureInfo.InvariantCulture) * (Math.PI / 180.0);
        SetCurrentNode(second);
        SetLoaded(false);
    }
}
