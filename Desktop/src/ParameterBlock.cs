/*
 * Builds a fixed set of eleven coordinate-system handles, and every text input comes from a
 * StringResolver lookup by numeric key. The constructor works in three stages: it creates each
 * handle from a Proj4-style string, then names it, then sets two shared values on it. Those values
 * are the system name of its geographic part and the name of that part's datum, and they are
 * identical for all eleven handles. The later stages call methods on the handles made in the first
 * stage, so that stage must run first. The fields are readonly, so the handles cannot be swapped
 * after construction, although the constructor itself changes the objects they refer to.
 */
using System.Text;
using System.Drawing;
using System.Drawing.Imaging;
using System.Web;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using SharpGen.Runtime;
using Vortice.Direct3D;
using Vortice.Direct3D11;
using Vortice.Direct3D12;
using Vortice.DXGI;
using Vortice.Mathematics;
using Vortice.D3DCompiler;
using Color = System.Drawing.Color;
using Pen = System.Drawing.Pen;
using Point = System.Drawing.Point;
using Rectangle = System.Drawing.Rectangle;
/// <summary>
/// Holds no state besides the eleven handle fields, and the constructor below sets all of them
/// once.
/// </summary>
internal sealed class ParameterBlock : ReflectiveModel {
    /// <summary>
    /// The constructor assigns each ControlNN field exactly once, and every field passes through
    /// the same creation, naming and shared-property steps. Adding a twelfth handle therefore means
    /// adding one line to each of the four groups, or it will be left unnamed or without the shared
    /// values.
    /// </summary>
    public readonly ResourceHandle2 Control01;
    public readonly ResourceHandle2 Control02;
    public readonly ResourceHandle2 Control03;
    public readonly ResourceHandle2 Control04;
    public readonly ResourceHandle2 Control05;
    public readonly ResourceHandle2 Control06;
    public readonly ResourceHandle2 Control07;
    public readonly ResourceHandle2 Control08;
    public readonly ResourceHandle2 Control09;
    public readonly ResourceHandle2 Control10;
    public readonly ResourceHandle2 Control11;
    /// <summary>
    /// Takes no arguments. Every value it uses is fetched by numeric key from StringResolver, so
    /// those keys alone decide which definitions and names the handles receive.
    /// </summary>
    public ParameterBlock() {
        // Each handle is built from its own resolved definition string, with null and -1 as the
        // other two arguments for all eleven. Each control uses a different key here, so the
        // controls can start from different definitions.
        this.Control01 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490134787), null, -1);
        this.Control02 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490134670), null, -1);
        this.Control03 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490134650), null, -1);
        this.Control04 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490133478), null, -1);
        this.Control05 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490133330), null, -1);
        this.Control06 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490133214), null, -1);
        this.Control07 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490133068), null, -1);
        this.Control08 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490133048), null, -1);
        this.Control09 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490133950), null, -1);
        this.Control10 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490133798), null, -1);
        this.Control11 = ResourceHandle2.FromProj4String(StringResolver.GetString(1490133652), null, -1);
        // Naming starts only after all eleven handles exist. Each handle gets a different key, so
        // names are per control, while the two later groups apply one key to every handle.
        this.Control01.AssignName(StringResolver.GetString(1490133504));
        this.Control02.AssignName(StringResolver.GetString(1490133563));
        this.Control03.AssignName(StringResolver.GetString(1490136534));
        this.Control04.AssignName(StringResolver.GetString(1490136561));
        this.Control05.AssignName(StringResolver.GetString(1490136492));
        this.Control06.AssignName(StringResolver.GetString(1490136384));
        this.Control07.AssignName(StringResolver.GetString(1490136442));
        this.Control08.AssignName(StringResolver.GetString(1490136366));
        this.Control09.AssignName(StringResolver.GetString(1490136257));
        this.Control10.AssignName(StringResolver.GetString(1490136199));
        this.Control11.AssignName(StringResolver.GetString(1490136224));
        // Every setting receives the same resolved value through GetGeographicPart(); changing one line without
        // the others makes that setting differ from the rest.
        this.Control01.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305458));
        this.Control02.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305458));
        this.Control03.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305458));
        this.Control04.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305458));
        this.Control05.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305458));
        this.Control06.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305458));
        this.Control07.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305458));
        this.Control08.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305458));
        this.Control09.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305458));
        this.Control10.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305458));
        // The lookup for this shared key is written out eleven times rather than stored once, so
        // each line goes through StringResolver again.
        this.Control11.GetGeographicPart().SetSystemName(StringResolver.GetString(1490305458));
        // The second shared property goes one level deeper through GetGeodeticDatum() and is again identical
        // for all eleven, so these lines rely on GetGeographicPart() returning an object whose GetGeodeticDatum() result
        // accepts SetDatumName().
        this.Control01.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490337401));
        this.Control02.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490337401));
        this.Control03.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490337401));
        this.Control04.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490337401));
        this.Control05.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490337401));
        this.Control06.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490337401));
        this.Control07.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490337401));
        this.Control08.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490337401));
        this.Control09.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490337401));
        this.Control10.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490337401));
        // After this last call the constructor returns, leaving every handle with its own
        // definition and name but with the same system name and datum name.
        this.Control11.GetGeographicPart().GetGeodeticDatum().SetDatumName(StringResolver.GetString(1490337401));
    }
}
