/// <summary>
/// Reads bytes from, or opens a stream for, a named item of an XML element.
/// </summary>
public interface MappingOptions {
byte[] ReadBytes(System.Xml.Linq.XElement element, string name);
System.IO.Stream OpenStream(System.Xml.Linq.XElement element, string name);
}
