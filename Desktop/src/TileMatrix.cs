/*
 * Builds tile matrix descriptions from XML in one of two ways. The first reads one element whose
 * child holds the matrix attributes, while the outer element holds min and max corners parsed by
 * Vector2D.Parse. The second reads a separate extent element and matrix element, taking the
 * corners from four numeric attributes. Both paths fill the same public fields, then store the
 * bounds and a derived resolution in a TileExtent. TileExtent can also be built straight from an
 * extent element with the same formula. A missing attribute or child makes the code read Value
 * from null and throw, and unparsable numbers throw FormatException.
 */
using System;
using System.Xml.Linq;

/// <summary>Describes one tile matrix of a tiled map layer.</summary>
public sealed class TileMatrix
{
    public string Identifier;
    public int ZoomLevel;
    public int TileWidth;
    public int MatrixWidth;
    public int TileHeight;
    public int Rows;
    public string Format;
    public bool IsEnabled;
    /// <summary>
    /// Precision is only read by FromElement. FromElements leaves it at 0.
    /// </summary>
    public int Precision;
    public TileMatrix.TileExtent Extent;

    public static TileMatrix FromElement(XElement element)
    {
        // If the element has no such child, Element returns null and the next attribute read
        // throws NullReferenceException.
        XElement matrixElement = element.Element(StringResolver.GetString(1490408593));
        TileMatrix matrix = new TileMatrix();
        matrix.Identifier = matrixElement.Attribute(StringResolver.GetString(1490417275)).Value;
        matrix.ZoomLevel = int.Parse(matrixElement.Attribute(StringResolver.GetString(1490408611)).Value, InvariantFormats.InvariantCulture2);
        matrix.MatrixWidth = int.Parse(matrixElement.Attribute(StringResolver.GetString(1490408629)).Value, InvariantFormats.InvariantCulture2);
        matrix.TileWidth = int.Parse(matrixElement.Attribute(StringResolver.GetString(1490408516)).Value, InvariantFormats.InvariantCulture2);
        matrix.TileHeight = int.Parse(matrixElement.Attribute(StringResolver.GetString(1490408530)).Value, InvariantFormats.InvariantCulture2);
        matrix.Rows = int.Parse(matrixElement.Attribute(StringResolver.GetString(1490408546)).Value, InvariantFormats.InvariantCulture2);
        matrix.Format = matrixElement.Attribute(StringResolver.GetString(1490408563)).Value;
        matrix.IsEnabled = bool.Parse(matrixElement.Attribute(StringResolver.GetString(1490412002)).Value);
        // Unlike the other integers, Precision is parsed without a format provider, so it uses the
        // current culture.
        matrix.Precision = int.Parse(matrixElement.Attribute(StringResolver.GetString(1490417852)).Value);
        // The corners come from the outer element, not from the child that supplied the other
        // fields.
        Vector2D min = Vector2D.Parse(element.Attribute(StringResolver.GetString(1490412984)).Value);
        Vector2D max = Vector2D.Parse(element.Attribute(StringResolver.GetString(1490412876)).Value);
        BoundingBox3 bounds = new BoundingBox3(min, max);
        // Example: min.X 0, max.X 1000, MatrixWidth 4 and ZoomLevel 2 give 1000 / 4 * 4 = 1000.
        // The division is in double, so a MatrixWidth of 0 yields infinity or NaN rather than an
        // exception.
        double resolution = (max.X - min.X) / matrix.MatrixWidth * Math.Pow(2d, matrix.ZoomLevel);
        matrix.Extent = new TileMatrix.TileExtent(bounds, resolution);
        return matrix;
    }

    /// <summary>
    /// Identifier, widths, rows, format and enabled flag come from matrixElement, while the zoom
    /// level and corners come from extentElement.
    /// </summary>
    public static TileMatrix FromElements(XElement extentElement, XElement matrixElement)
    {
        TileMatrix matrix = new TileMatrix();
        matrix.Identifier = matrixElement.Attribute(StringResolver.GetString(1490408451)).Value;
        matrix.ZoomLevel = int.Parse(extentElement.Attribute(StringResolver.GetString(1490408576)).Value, InvariantFormats.InvariantCulture2);
        matrix.MatrixWidth = int.Parse(matrixElement.Attribute(StringResolver.GetString(1490408469)).Value, InvariantFormats.InvariantCulture2);
        matrix.TileWidth = int.Parse(matrixElement.Attribute(StringResolver.GetString(1490408489)).Value, InvariantFormats.InvariantCulture2);
        matrix.TileHeight = int.Parse(matrixElement.Attribute(StringResolver.GetString(1490408508)).Value, InvariantFormats.InvariantCulture2);
        matrix.Rows = int.Parse(matrixElement.Attribute(StringResolver.GetString(1490409421)).Value, InvariantFormats.InvariantCulture2);
        matrix.Format = matrixElement.Attribute(StringResolver.GetString(1490409438)).Value;
        matrix.IsEnabled = bool.Parse(matrixElement.Attribute(StringResolver.GetString(1490409454)).Value);
        // These four corner attribute ids are the same ones TileExtent(XElement) reads, so one
        // extent element can serve both.
        Vector2D min = new Vector2D(double.Parse(extentElement.Attribute(StringResolver.GetString(1490408641)).Value, InvariantFormats.InvariantCulture2), double.Parse(extentElement.Attribute(StringResolver.GetString(1490408661)).Value, InvariantFormats.InvariantCulture2));
        Vector2D max = new Vector2D(double.Parse(extentElement.Attribute(StringResolver.GetString(1490408681)).Value, InvariantFormats.InvariantCulture2), double.Parse(extentElement.Attribute(StringResolver.GetString(1490408701)).Value, InvariantFormats.InvariantCulture2));
        BoundingBox3 bounds = new BoundingBox3(min, max);
        double resolution = (max.X - min.X) / matrix.MatrixWidth * Math.Pow(2d, matrix.ZoomLevel);
        matrix.Extent = new TileMatrix.TileExtent(bounds, resolution);
        return matrix;
    }

    /// <summary>The bounds of a tile matrix and its resolution.</summary>
    public sealed class TileExtent
    {
        public BoundingBox3 Bounds;
        public double Resolution;

        /// <summary>
        /// Stores the bounds and resolution as given, without checking them.
        /// </summary>
        public TileExtent(BoundingBox3 bounds, double resolution)
        {
            Bounds = bounds;
            Resolution = resolution;
        }

        public TileExtent(XElement element)
        {
            Vector2D min = new Vector2D(double.Parse(element.Attribute(StringResolver.GetString(1490408641)).Value, InvariantFormats.InvariantCulture2), double.Parse(element.Attribute(StringResolver.GetString(1490408661)).Value, InvariantFormats.InvariantCulture2));
            Vector2D max = new Vector2D(double.Parse(element.Attribute(StringResolver.GetString(1490408681)).Value, InvariantFormats.InvariantCulture2), double.Parse(element.Attribute(StringResolver.GetString(1490408701)).Value, InvariantFormats.InvariantCulture2));
            // Width comes from this element's own attribute, not from any TileMatrix's
            // MatrixWidth. The zoom level uses the same id as FromElements.
            int width = int.Parse(element.Attribute(StringResolver.GetString(1490408689)).Value, InvariantFormats.InvariantCulture2);
            int zoomLevel = int.Parse(element.Attribute(StringResolver.GetString(1490408576)).Value, InvariantFormats.InvariantCulture2);
            Bounds = new BoundingBox3(min, max);
            // Uses the same formula as the factories. For example, width 256 over an x-span of 512
            // at zoom level 0 gives 2.
            Resolution = (max.X - min.X) / width * Math.Pow(2d, zoomLevel);
        }
    }
}
