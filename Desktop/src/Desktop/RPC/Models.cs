/*
 * Data-only shapes for RPC calls: each class holds public fields and no methods, so values are
 * filled and read directly by whatever serializes them. The classes nest by reference.
 * ViewElementUI carries lists of ViewElementUIKeyValue pairs and ViewElementUIPropertyGroup
 * groups, ViewRoom holds ViewRoomParameter entries, ViewUVTransformation holds three
 * ViewUVTransformationVec3 values, and ViewLevel points to a ViewDrawingGeoInfo. Fields tagged
 * DataMember(IsRequired = false) are marked as optional members, and the field type's default
 * applies when nothing is assigned.
 */
using DotSpatial.Positioning;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Desktop.RPC
{
    public class ViewElementUI
    {
        public string Name;
        public string UniqueID;
        public int RenderColor;

        /// <summary>
        /// None of the lists here has an initializer, so each stays null until assigned, and
        /// readers must handle null as well as an empty list.
        /// </summary>
        public List<ViewElementUIKeyValue> NativesProperties;

        public List<ViewElementUIKeyValue> Properties;

        public List<ViewElementUIKeyValue> References;

        [DataMember(IsRequired = false)]
        public List<ViewElementUIPropertyGroup> PropertyGroups;

        [DataMember(IsRequired = false)]
        public List<ViewElementUIPropertyGroup> NativePropertyGroups;
    }

    public class ViewElementUIKeyValue
    {
        public string Key;
        public string Value;
    }

    public class ViewElementUIPropertyGroup
    {
        public string Name;
        public List<ViewElementUIKeyValue> Properties;
    }

    public class ViewElementViewElementReference
    {
        public string Name;
        public string Value;
        /// <summary>
        /// A reference that was never set holds 0, which matches no named member of the enum below.
        /// </summary>
        public ViewElementViewElementReferenceReferenceTypeEnum Type;
    }

    public enum ViewElementViewElementReferenceReferenceTypeEnum
    {
        /// <summary>
        /// Numbering starts at 1, so the default value 0 is outside the named members.
        /// </summary>
        Document = 1,
        Classification = 2,
        Library = 3
    }

    public class ViewFragment
    {
        public int ID;
        public string ExternalID;
        public int SizePolygons;
        public int RoomCount;
        public int GrossPolyCount;
        public int Revision;
        public string ContentMD5;
        public string GeometrySelection;

        /// <summary>
        /// Marked optional, so it may be null when absent.
        /// </summary>
        [DataMember(IsRequired = false)]
        public string BoundingVolume;

        public int BaseID;
        public string PackagePath;
        public bool IsDeletable;
        public string FileName;
        public string UploadedByUserEMail;

        public System.DateTime UploadedDate;
        /// <summary>
        /// Nullable, so null means no upload id is attached.
        /// </summary>
        public long? PayloadUploadId;
    }

    public class ViewLevel
    {
        public int ID;
        public string Name;
        public string ExternalID;

        [DataMember(IsRequired = false)]
        public string DefaultDrawingExternalID;

        /// <summary>
        /// Nullable, unlike CameraOffset, so a level can exist without any known elevation.
        /// </summary>
        public double? Elevation;
        public bool Has3D;
        public bool HasGPS;

        [DataMember(IsRequired = false)]
        public string GrossPolyUniqueID;	// Reference to element

        public double CameraOffset;
        public int BuildingID;
        public string CachePath;

        /// <summary>
        /// The initializer means a new ViewLevel starts as FixedHeight rather than the enum's zero
        /// value.
        /// </summary>
        [DataMember(IsRequired = false)]
        public LevelTypeEnum Type = LevelTypeEnum.FixedHeight;

        /// <summary>
        /// Likewise starts as Normal unless a value is assigned.
        /// </summary>
        [DataMember(IsRequired = false)]
        public LevelUserTypeEnum UserType = LevelUserTypeEnum.Normal;

        [DataMember(IsRequired = false)]
        public ViewDrawingGeoInfo Geometry;	// Drawing geometry azimuth and transposition position
    }

    public class ViewLog
    {
        public LogActivityTypeEnum Activity;
        public System.DateTime Time;
        public int SiteID;
        public string Message;
        /// <summary>
        /// UserID, BuildingID and BuildingModelID are nullable, so an entry can omit any of them;
        /// the matching name and e-mail strings may then be null too.
        /// </summary>
        public int? UserID;

        public int? BuildingID;
        public int? BuildingModelID;

        public string BuildingOriginalName;
        public string BuildingModelOriginalName;

        public string UserEMail;
    }

    public class ViewModelCache
    {
        public int ModelId;
        public string CachePath;
    }

    public class ViewModelTransform
    {
        public int BuildingModelID;
        public int BuildingID;
        public bool Surroundings;

        [DataMember(IsRequired = false)]
        public bool Gridlines;

        [DataMember(IsRequired = false)]
        public bool Rooms;
    }

    public class ViewPolygon
    {
        public string Name;	// Name of Polygon, usally URN of the creation module
        public string Triangles;	// Triangle defining
        /// <summary>
        /// Nullable, so a polygon may carry no elevation while Area is always a number, 0 when
        /// unset.
        /// </summary>
        public double? OriginalElevation;
        public double Area;
        public string ExternalID;	// BIM ID if available
    }

    /// <summary>
    /// Type stays Invalid until a value is set.
    /// </summary>
    public class ViewProcessingTask
    {
        public int ID;
        public int BaseBuildingID;
        public ProcessingTaskTypeEnum Type = ProcessingTaskTypeEnum.Invalid;
        public string Definition;
        public string Name;
    }

    public class ViewProjectInfo
    {
        public string Name;
        public string Url;
        public bool IsStarred;
    }

    public class ViewRoom
    {
        public string DisplayName;
        public string Name;	// Name if individual and pulled from some model
        public string RoomNumber;	// Room number if individual and pulled from some model
        public string ExternalID;	// ModelId.RoomNumber
        public string BimID;
        public double Area;
        public double? MinElevation;
        public double? MaxElevation;
        public string Triangles;
        /// <summary>
        /// Null until assigned; each entry keeps its value and unit as separate strings.
        /// </summary>
        public List<ViewRoomParameter> Parameters;
    }

    public class ViewRoomParameter
    {
        public string Value;
        public string Name;
        public string UnitType;
        public string Unit;
    }

    public class ViewSearchTerm
    {
        public string Name;
        public string Value;
        /// <summary>
        /// Value is stored as a string in both cases, and this flag records whether it holds a
        /// number.
        /// </summary>
        public bool IsNumeric;

        [DataMember(IsRequired = false)]
        public string Group;
    }

    public class ViewSite
    {
        public int ID;
        public string Name;
        public bool IsMetric;

        public int MaxBuildingPolygons;
        public int MaxDrawings;

        public bool HasElements;
        public bool AutoPublishing;
        public bool NewTransformPerBuilding;

        public string ElementIDProperty;
        public string RoomIDProperty;

        public int DrawingListMode;

        [DataMember(IsRequired = false)]
        public int RegionID;

        /// <summary>
        /// Marked optional; when unassigned it holds DateTime's default, not a real creation time.
        /// </summary>
        [DataMember(IsRequired = false)]
        public System.DateTime Created;

        [DataMember(IsRequired = false)]
        public bool Keep3D;

        [DataMember(IsRequired = false)]
        public bool IsSecret;

        /// <summary>
        /// Nullable, so null means no element filter is set, as distinct from an id of 0.
        /// </summary>
        [DataMember(IsRequired = false)]
        public int? ElementFilterID;

        [DataMember(IsRequired = false)]
        public bool ManualModelTransformUpdate;

        /// <summary>
        /// Optional and a plain double, so an unassigned value reads as 0.0.
        /// </summary>
        [DataMember(IsRequired = false)]
        public double MaxAreaSizeModifier;

        [DataMember(IsRequired = false)]
        public int Max3DModelCount;

        [DataMember(IsRequired = false)]
        public bool RoomNamesOnAutoDrawings;
    }

    public class ViewSiteRights
    {
        public int ID;
        public int SiteID;
        public bool IsAdmin;
        public string Description;
        public string ProjectName;
        public ApplicationTypeEnum Application;
        public string ApplicationTag;
    }

    public class ViewUVTransformation
    {
        /// <summary>
        /// Origin, UVec and VVec are class-typed, so each is null until assigned.
        /// </summary>
        public ViewUVTransformationVec3 Origin;
        public ViewUVTransformationVec3 UVec;
        public ViewUVTransformationVec3 VVec;
    }

    public class ViewUVTransformationVec3
    {
        public double X;
        public double Y;
        public double Z;
    }
}
