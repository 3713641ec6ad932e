/*
 * Shape read from XML whose binary data comes from the given streams through a BinaryAccessor,
 * which ReleaseResources releases when it is non-null.
 */
using System.Collections.Generic;

public sealed class Element : ClippedShape {
	public BinaryAccessor Loader;

	public Element(List<System.IO.Stream> streams, System.Xml.Linq.XElement xml)
		: base(xml, true) {
		Loader = BinaryAccessor.FromElement(streams, xml, StringResolver.GetString(1490412827), StringResolver.GetString(1490412834));
	}

	public override void ReleaseResources() {
		Loader?.Release();
	}
}
