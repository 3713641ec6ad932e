/*
 * Typed client for a remote procedure service, built on the transport inherited from
 * ServiceClient. Every public method creates one request through CreateRequest, which puts the
 * project key and client id on the request. The method then chains its own arguments onto that
 * request and passes it to the inherited Execute. Methods with a result hand the returned XElement
 * to Serializer.Deserialize with the same two resolved names, the DbNull marker and a null last
 * argument, then cast the object to the expected type. In this class, plain ints, bools, doubles,
 * floats and strings go through SetAttribute, while nullable values, enums, dates, byte arrays,
 * lists and composite objects go through AddParameter.
 */
using Desktop.RPC;
using System;
using System.Collections.Generic;
using System.Xml.Linq;

/// <summary>
/// Execute is called unqualified and is not declared here, so it is inherited from ServiceClient or
/// one of its bases. This class adds only request building and result typing on top of it, and
/// keeps no state besides the three fields below.
/// </summary>
public class ViewRpcClient : ServiceClient
{
    /// <summary>
    /// Stamped onto every request by CreateRequest. The field is protected and not readonly, so a
    /// derived class that reassigns it changes only the requests built afterwards.
    /// </summary>
    protected string ProjectKey;
    /// <summary>
    /// Sent with every request next to ProjectKey. It is read fresh on each CreateRequest call, so
    /// it is never cached in a built request ahead of time.
    /// </summary>
    protected int ClientId;
    /// <summary>
    /// The initialiser runs before the constructor body, so the value is in place before any
    /// request can be built. CreateRequest reads it on each call, which means a derived class that
    /// changes it moves all later requests to the new version.
    /// </summary>
    protected int ApiVersion = 2;

    /// <summary>
    /// The endpoint and a fixed false flag go straight to the ServiceClient constructor. The key
    /// and id are then stored exactly as given: there is no null, empty or range check, so whatever
    /// the caller supplies is what every later request carries.
    /// </summary>
    public ViewRpcClient(string projectKey, int clientId, string endpoint)
        : base(endpoint, false)
    {
        ProjectKey = projectKey;
        ClientId = clientId;
    }

    /// <summary>
    /// The single factory for requests. Every method in the class starts here, so the two identity
    /// attributes set below are present on each call without the public methods repeating them. The
    /// builder is returned so that callers can keep chaining SetAttribute and AddParameter before
    /// passing it to Execute.
    /// </summary>
    protected RequestBuilder CreateRequest(string method)
    {
        // The method name is passed through from the caller. ApiVersion is read at this moment,
        // and the third constructor argument is the constant 1 for every request.
        RequestBuilder result = new RequestBuilder(method, ApiVersion, 1);
        // The return values of these two SetAttribute calls are not used. The code keeps result
        // itself, and the public methods continue their chains on that same object.
        result.SetAttribute(StringResolver.GetString(1490383551), ProjectKey);
        result.SetAttribute(StringResolver.GetString(1490383540), ClientId);
        return result;
    }

    /// <summary>
    /// Sends six scalar attributes and two composite parameters. The volume of interest and the
    /// custom property groups go through AddParameter, while levelOffset, a plain double, goes
    /// through SetAttribute. The modelId and viewName keys are the same ones that GetBimViewByIndex
    /// and ListBimViews use for their model id and view name.
    /// </summary>
    public ViewBimView GetBimView(int modelId, string viewName, bool is3DView, double levelOffset, string levelName, string shortCode, AppAABS volumeOfInterest, List<LabelGroupDefinition> customProperties)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490383425))
                .SetAttribute(StringResolver.GetString(1490383440), modelId)
                .SetAttribute(StringResolver.GetString(1490383483), viewName)
                .SetAttribute(StringResolver.GetString(1490383365), is3DView)
                .SetAttribute(StringResolver.GetString(1490412606), levelOffset)
                .SetAttribute(StringResolver.GetString(1490390217), levelName)
                .SetAttribute(StringResolver.GetString(1490383381), shortCode)
                .AddParameter(StringResolver.GetString(1490383422), volumeOfInterest)
                .AddParameter(StringResolver.GetString(1490383411), customProperties)
            );
        // Every typed method ends with this call shape; only the type token and the cast change
        // between methods. If Deserialize yields an object of some other type, the cast throws
        // InvalidCastException. A null result passes through the cast unchanged, because the
        // target is a reference type.
        return (ViewBimView)Serializer.Deserialize(typeof(ViewBimView), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// A void call: the XElement that Execute returns is discarded, so nothing about the outcome is
    /// handed back to the caller. The id is sent unchanged, with no local check for zero or
    /// negative values.
    /// </summary>
    public void DeleteBimView(int bimViewId)
    {
        Execute(
            CreateRequest(StringResolver.GetString(1490386406))
                .SetAttribute(StringResolver.GetString(1490386418), bimViewId)
            );
    }

    /// <summary>
    /// Selects a view by numeric position rather than by name. viewIndex is sent as is, so a
    /// negative or out-of-range index is not rejected here. The two property flags use the same
    /// keys as in ListBimViews.
    /// </summary>
    public ViewBimView GetBimViewByIndex(int modelId, int viewIndex, bool includeStaticProps, bool includeDynamicProps)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490386306))
                .SetAttribute(StringResolver.GetString(1490383440), modelId)
                .SetAttribute(StringResolver.GetString(1490386339), viewIndex)
                .SetAttribute(StringResolver.GetString(1490386255), includeStaticProps)
                .SetAttribute(StringResolver.GetString(1490386242), includeDynamicProps)
            );
        return (ViewBimView)Serializer.Deserialize(typeof(ViewBimView), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// Has the same attribute set as GetBimViewByIndex, except that the view name replaces the
    /// index. The response is cast to List&lt;ViewBimView&gt;, so the serializer must produce
    /// exactly that generic type; an array or another collection type would fail the cast.
    /// </summary>
    public List<ViewBimView> ListBimViews(int modelId, string viewName, bool includeStaticProps, bool includeDynamicProps)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490386299))
                .SetAttribute(StringResolver.GetString(1490383440), modelId)
                .SetAttribute(StringResolver.GetString(1490383483), viewName)
                .SetAttribute(StringResolver.GetString(1490386255), includeStaticProps)
                .SetAttribute(StringResolver.GetString(1490386242), includeDynamicProps)
            );
        return (List<ViewBimView>)Serializer.Deserialize(typeof(List<ViewBimView>), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// constructionType is an enum and goes through AddParameter under the key that several other
    /// methods in this class use for their enum type argument, such as fileType, elementType and
    /// drawingType. projectId and name are plain attributes.
    /// </summary>
    public ViewBuilding GetBuilding(int projectId, string name, BuildingConstructionTypeEnum constructionType)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490386204))
                .SetAttribute(StringResolver.GetString(1490386218), projectId)
                .SetAttribute(StringResolver.GetString(1490390217), name)
                .AddParameter(StringResolver.GetString(1490386237), constructionType)
            );
        return (ViewBuilding)Serializer.Deserialize(typeof(ViewBuilding), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// Void deletion keyed by the same building-id attribute that GetBuildingById,
    /// ListBuildingModels and many later methods use. The response is discarded.
    /// </summary>
    public void DeleteBuilding(int buildingId)
    {
        Execute(
            CreateRequest(StringResolver.GetString(1490386226))
                .SetAttribute(StringResolver.GetString(1490386141), buildingId)
            );
    }

    /// <summary>
    /// A single-argument lookup; the result is deserialized as one ViewBuilding. Its building-id
    /// key matches DeleteBuilding's, so both calls address a building the same way.
    /// </summary>
    public ViewBuilding GetBuildingById(int buildingId)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490386156))
                .SetAttribute(StringResolver.GetString(1490386141), buildingId)
            );
        return (ViewBuilding)Serializer.Deserialize(typeof(ViewBuilding), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// Adds a coordinate-system flag to the lookup. The id goes under the key that
    /// GetBuildingByName and ListDrawingHierarchy also use for their building id, which is not the
    /// key GetBuildingById uses.
    /// </summary>
    public ViewBuilding GetBuildingByFlag(int buildingId, bool includeCoordSys)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490386170))
                .SetAttribute(StringResolver.GetString(1490386048), buildingId)
                .SetAttribute(StringResolver.GetString(1490386091), includeCoordSys)
            );
        return (ViewBuilding)Serializer.Deserialize(typeof(ViewBuilding), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// The lookup is made by building id, a static-properties flag and a discipline string; no name
    /// value is sent. The discipline string goes through SetAttribute unchanged, so a null or empty
    /// value is passed along as given.
    /// </summary>
    public ViewBuilding GetBuildingByName(int buildingId, bool includeStaticProps, string discipline)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490386107))
                .SetAttribute(StringResolver.GetString(1490386048), buildingId)
                .SetAttribute(StringResolver.GetString(1490386255), includeStaticProps)
                .SetAttribute(StringResolver.GetString(1490385984), discipline)
            );
        return (ViewBuilding)Serializer.Deserialize(typeof(ViewBuilding), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// Lists the buildings for one project id. The two flags choose extra coordinate-system data,
    /// and they use the same keys as in GetBuildingByFlag and ListBuildingsByName.
    /// </summary>
    public List<ViewBuilding> ListBuildings(int projectId, bool includeCoordSys, bool includeSharedCoordinateSystems)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490386006))
                .SetAttribute(StringResolver.GetString(1490386218), projectId)
                .SetAttribute(StringResolver.GetString(1490386091), includeCoordSys)
                .SetAttribute(StringResolver.GetString(1490386045), includeSharedCoordinateSystems)
            );
        return (List<ViewBuilding>)Serializer.Deserialize(typeof(List<ViewBuilding>), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// Despite the name, no building name is sent. The filters are the project id, the
    /// static-properties flag, the discipline and the shared-coordinate-systems flag, each under
    /// the key the other building calls use for it.
    /// </summary>
    public List<ViewBuilding> ListBuildingsByName(int projectId, bool includeStaticProps, string discipline, bool includeSharedCoordinateSystems)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490385932))
                .SetAttribute(StringResolver.GetString(1490386218), projectId)
                .SetAttribute(StringResolver.GetString(1490386255), includeStaticProps)
                .SetAttribute(StringResolver.GetString(1490385984), discipline)
                .SetAttribute(StringResolver.GetString(1490386045), includeSharedCoordinateSystems)
            );
        // The result is cast to List<ViewBuilding>, the same type that ListBuildings returns, so
        // callers can treat both lists alike.
        return (List<ViewBuilding>)Serializer.Deserialize(typeof(List<ViewBuilding>), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// Combines a name, an enum file type sent through AddParameter, the owning building id and a
    /// short code. The fileType goes under the shared enum-type key that GetBuilding's
    /// constructionType also uses.
    /// </summary>
    public ViewBuildingModel GetBuildingModel(string name, FileTypeEnum fileType, int buildingId, string shortCode)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490385938))
                .SetAttribute(StringResolver.GetString(1490390217), name)
                .AddParameter(StringResolver.GetString(1490386237), fileType)
                .SetAttribute(StringResolver.GetString(1490386141), buildingId)
                .SetAttribute(StringResolver.GetString(1490385979), shortCode)
            );
        return (ViewBuildingModel)Serializer.Deserialize(typeof(ViewBuildingModel), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// The same shape as GetBuildingModel, but the owner is a transform id rather than a building
    /// id. The transform id uses the key that GetBuildingTransform and SetBuildingTransform use.
    /// </summary>
    public ViewBuildingModel GetBuildingModelByFile(string name, FileTypeEnum fileType, int transformId, string shortCode)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490386890))
                .SetAttribute(StringResolver.GetString(1490390217), name)
                .AddParameter(StringResolver.GetString(1490386237), fileType)
                .SetAttribute(StringResolver.GetString(1490386923), transformId)
                .SetAttribute(StringResolver.GetString(1490385979), shortCode)
            );
        return (ViewBuildingModel)Serializer.Deserialize(typeof(ViewBuildingModel), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// Looks up one model by id alone. The model-id key here is the one that most later model and
    /// transform calls use, for example GetBuildingModelLight and GetModelTransformById.
    /// </summary>
    public ViewBuildingModel GetBuildingModelById(int modelId)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490386929))
                .SetAttribute(StringResolver.GetString(1490386842), modelId)
            );
        return (ViewBuildingModel)Serializer.Deserialize(typeof(ViewBuildingModel), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// The second flag asks for edit histories. Its value is sent as a bool attribute, and the list
    /// is cast to List&lt;ViewBuildingModel&gt;.
    /// </summary>
    public List<ViewBuildingModel> ListBuildingModels(int buildingId, bool includeEditHistories)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490386852))
                .SetAttribute(StringResolver.GetString(1490386141), buildingId)
                .SetAttribute(StringResolver.GetString(1490386754), includeEditHistories)
            );
        return (List<ViewBuildingModel>)Serializer.Deserialize(typeof(List<ViewBuildingModel>), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// Returns the drawing-oriented model records for one building. The id uses the key that
    /// GetDrawingArea and GetDrawingByName also use for their first id.
    /// </summary>
    public List<ResponseBuildingModelForDrawings> ListBuildingModelDrawings(int buildingId)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490386799))
                .SetAttribute(StringResolver.GetString(1490386698), buildingId)
            );
        return (List<ResponseBuildingModelForDrawings>)Serializer.Deserialize(typeof(List<ResponseBuildingModelForDrawings>), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// The whole id list is handed to AddParameter in one request. The client does not check for a
    /// null or empty list or remove duplicates, so the list goes to the request as the caller built
    /// it.
    /// </summary>
    public List<ResponseBuildingModelForDrawings> ListBuildingModelDrawingsByIds(List<int> buildingIds)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490386710))
                .AddParameter(StringResolver.GetString(1490386740), buildingIds)
            );
        return (List<ResponseBuildingModelForDrawings>)Serializer.Deserialize(typeof(List<ResponseBuildingModelForDrawings>), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// The drawing id is sent under the same key that GetDrawing, DeleteDrawingArea and
    /// GetDrawingLabel use. A single ViewBuildingModel is expected back.
    /// </summary>
    public ViewBuildingModel GetBuildingModelByKey(int drawingId)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490386627))
                .SetAttribute(StringResolver.GetString(1490386657), drawingId)
            );
        return (ViewBuildingModel)Serializer.Deserialize(typeof(ViewBuildingModel), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// Looks a model up by a base id. The same key carries modelBaseId in
    /// ListBuildingModelLightsFiltered.
    /// </summary>
    public ViewBuildingModel GetBuildingModelByIndex(int modelBaseId)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490386673))
                .SetAttribute(StringResolver.GetString(1490386604), modelBaseId)
            );
        return (ViewBuildingModel)Serializer.Deserialize(typeof(ViewBuildingModel), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// The batch form of GetBuildingModelLight. The ids travel as one list parameter, and the
    /// result is cast to List&lt;ViewBuildingModelLight&gt;.
    /// </summary>
    public List<ViewBuildingModelLight> ListBuildingModelLightsByIds(List<int> buildingIds)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490386610))
                .AddParameter(StringResolver.GetString(1490386512), buildingIds)
            );
        return (List<ViewBuildingModelLight>)Serializer.Deserialize(typeof(List<ViewBuildingModelLight>), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// A light-weight model record for one id. It shares the model-id key with
    /// GetBuildingModelById.
    /// </summary>
    public ViewBuildingModelLight GetBuildingModelLight(int modelId)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490386549))
                .SetAttribute(StringResolver.GetString(1490386842), modelId)
            );
        return (ViewBuildingModelLight)Serializer.Deserialize(typeof(ViewBuildingModelLight), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// Lists the light model records of one project. Only the project id is sent besides the
    /// identity attributes that CreateRequest adds.
    /// </summary>
    public List<ViewBuildingModelLight> ListBuildingModelLights(int projectId)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490386457))
                .SetAttribute(StringResolver.GetString(1490386218), projectId)
            );
        return (List<ViewBuildingModelLight>)Serializer.Deserialize(typeof(List<ViewBuildingModelLight>), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// Filters by model base id, with a flag for file streams. The base id uses the same key as in
    /// GetBuildingModelByIndex.
    /// </summary>
    public List<ViewBuildingModelLight> ListBuildingModelLightsFiltered(int modelBaseId, bool includeFileStreams)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490386486))
                .SetAttribute(StringResolver.GetString(1490386604), modelBaseId)
                .SetAttribute(StringResolver.GetString(1490385361), includeFileStreams)
            );
        return (List<ViewBuildingModelLight>)Serializer.Deserialize(typeof(List<ViewBuildingModelLight>), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// Sends only a model id, under the key that DeleteBuildingModel and SendPing also use for
    /// their model id. No code string is passed.
    /// </summary>
    public ViewBuildingModel GetBuildingModelByCode(int modelId)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490385398))
                .SetAttribute(StringResolver.GetString(1490385307), modelId)
            );
        return (ViewBuildingModel)Serializer.Deserialize(typeof(ViewBuildingModel), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// This implementation never builds or sends a request: any call on this class throws an
    /// Exception with a resolved message. The method is virtual, so a derived client can supply a
    /// working version; callers on the base type must expect the exception.
    /// </summary>
    public virtual ViewBuildingModel SaveBuildingModelFiles(int modelId, List<NamedFile> files)
    {
        throw new Exception(StringResolver.GetString(1490385313));
    }

    /// <summary>
    /// Void deletion under the same model-id key as GetBuildingModelByCode. The response is
    /// discarded.
    /// </summary>
    public void DeleteBuildingModel(int modelId)
    {
        Execute(
            CreateRequest(StringResolver.GetString(1490385275))
                .SetAttribute(StringResolver.GetString(1490385307), modelId)
            );
    }

    /// <summary>
    /// The building ids go as one list parameter. The user guid and the static-properties flag are
    /// plain attributes, so a null guid is passed on as is.
    /// </summary>
    public List<BuildingIdBuildingModelIdPair> ListBuildingModelPairs(List<int> buildingIds, string publicUserGuid, bool includeStaticProps)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490385181))
                .AddParameter(StringResolver.GetString(1490385215), buildingIds)
                .SetAttribute(StringResolver.GetString(1490385096), publicUserGuid)
                .SetAttribute(StringResolver.GetString(1490386255), includeStaticProps)
            );
        return (List<BuildingIdBuildingModelIdPair>)Serializer.Deserialize(typeof(List<BuildingIdBuildingModelIdPair>), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// The file contents are passed to AddParameter as a single byte array, so the whole file is
    /// part of this one request; nothing is split into chunks here. The model name and description
    /// keys are shared with the update, add and replace methods below.
    /// </summary>
    public ViewBuildingModel CreateBuildingModel(int buildingId, string modelName, byte[] fileData, string fileName, string modelDescription)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490385111))
                .SetAttribute(StringResolver.GetString(1490385141), buildingId)
                .SetAttribute(StringResolver.GetString(1490385055), modelName)
                .AddParameter(StringResolver.GetString(1490385040), fileData)
                .SetAttribute(StringResolver.GetString(1490385057), fileName)
                .SetAttribute(StringResolver.GetString(1490385075), modelDescription)
            );
        // The created model comes back as a ViewBuildingModel, the same type that the get and
        // update calls return.
        return (ViewBuildingModel)Serializer.Deserialize(typeof(ViewBuildingModel), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// The widest model call in the class. The files list, the property filters and the
    /// transformation box go through AddParameter; the float transparency and the three flags go
    /// through SetAttribute. None of the values is checked here; for example, transparency is sent
    /// even if it is outside any range the caller expects.
    /// </summary>
    public ViewBuildingModel CreateBuildingModelWithFiles(int modelId, string filter, List<NamedFile> files, float transparency, bool addColors, string partFilter, List<string> propertyFilters, AppAABS transformationData, bool useOffsetsToCenter)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490384990))
                .SetAttribute(StringResolver.GetString(1490386842), modelId)
                .SetAttribute(StringResolver.GetString(1490384993), filter)
                .AddParameter(StringResolver.GetString(1490384905), files)
                .SetAttribute(StringResolver.GetString(1490384926), transparency)
                .SetAttribute(StringResolver.GetString(1490384942), addColors)
                .SetAttribute(StringResolver.GetString(1490384929), partFilter)
                .AddParameter(StringResolver.GetString(1490384947), propertyFilters)
                .AddParameter(StringResolver.GetString(1490385887), transformationData)
                .SetAttribute(StringResolver.GetString(1490385873), useOffsetsToCenter)
            );
        return (ViewBuildingModel)Serializer.Deserialize(typeof(ViewBuildingModel), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// Sends nine values. The fileName key here differs from CreateBuildingModel's but matches the
    /// one used by UpdateBuildingModelFile, AddBuildingModelFile, ReplaceBuildingModelFile and
    /// SetBuildingModelFile. The file bytes go through AddParameter, as in the other file calls.
    /// </summary>
    public ViewBuildingModel UpdateBuildingModel(int modelId, string filter, string modelName, byte[] fileData, string fileName, bool addColors, string partFilter, string shortCode, string modelDescription)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490385894))
                .SetAttribute(StringResolver.GetString(1490386842), modelId)
                .SetAttribute(StringResolver.GetString(1490384993), filter)
                .SetAttribute(StringResolver.GetString(1490385055), modelName)
                .AddParameter(StringResolver.GetString(1490385040), fileData)
                .SetAttribute(StringResolver.GetString(1490385801), fileName)
                .SetAttribute(StringResolver.GetString(1490385819), addColors)
                .SetAttribute(StringResolver.GetString(1490385832), partFilter)
                .SetAttribute(StringResolver.GetString(1490385841), shortCode)
                .SetAttribute(StringResolver.GetString(1490385075), modelDescription)
            );
        return (ViewBuildingModel)Serializer.Deserialize(typeof(ViewBuildingModel), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// A reduced form of UpdateBuildingModel without the colour, part-filter and short-code
    /// attributes. The keys it does send are identical to UpdateBuildingModel's.
    /// </summary>
    public ViewBuildingModel UpdateBuildingModelFile(int modelId, string filter, string modelName, byte[] fileData, string fileName, string modelDescription)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490385752))
                .SetAttribute(StringResolver.GetString(1490386842), modelId)
                .SetAttribute(StringResolver.GetString(1490384993), filter)
                .SetAttribute(StringResolver.GetString(1490385055), modelName)
                .AddParameter(StringResolver.GetString(1490385040), fileData)
                .SetAttribute(StringResolver.GetString(1490385801), fileName)
                .SetAttribute(StringResolver.GetString(1490385075), modelDescription)
            );
        return (ViewBuildingModel)Serializer.Deserialize(typeof(ViewBuildingModel), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// Like UpdateBuildingModelFile but with no filter attribute. The model id, name, bytes, file
    /// name and description use the same keys.
    /// </summary>
    public ViewBuildingModel AddBuildingModelFile(int modelId, string modelName, byte[] fileData, string fileName, string modelDescription)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490385785))
                .SetAttribute(StringResolver.GetString(1490386842), modelId)
                .SetAttribute(StringResolver.GetString(1490385055), modelName)
                .AddParameter(StringResolver.GetString(1490385040), fileData)
                .SetAttribute(StringResolver.GetString(1490385801), fileName)
                .SetAttribute(StringResolver.GetString(1490385075), modelDescription)
            );
        return (ViewBuildingModel)Serializer.Deserialize(typeof(ViewBuildingModel), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// Builds exactly the same attributes and parameters as UpdateBuildingModelFile, under the same
    /// keys; only the resolved method name differs.
    /// </summary>
    public ViewBuildingModel ReplaceBuildingModelFile(int modelId, string filter, string modelName, byte[] fileData, string fileName, string modelDescription)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490385688))
                .SetAttribute(StringResolver.GetString(1490386842), modelId)
                .SetAttribute(StringResolver.GetString(1490384993), filter)
                .SetAttribute(StringResolver.GetString(1490385055), modelName)
                .AddParameter(StringResolver.GetString(1490385040), fileData)
                .SetAttribute(StringResolver.GetString(1490385801), fileName)
                .SetAttribute(StringResolver.GetString(1490385075), modelDescription)
            );
        return (ViewBuildingModel)Serializer.Deserialize(typeof(ViewBuildingModel), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// The same fields as AddBuildingModelFile plus a query string, sent under the key that
    /// GetElementFilter and the element queries use for their query.
    /// </summary>
    public ViewBuildingModel SetBuildingModelFile(int modelId, string modelName, byte[] fileData, string fileName, string modelDescription, string query)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490385721))
                .SetAttribute(StringResolver.GetString(1490386842), modelId)
                .SetAttribute(StringResolver.GetString(1490385055), modelName)
                .AddParameter(StringResolver.GetString(1490385040), fileData)
                .SetAttribute(StringResolver.GetString(1490385801), fileName)
                .SetAttribute(StringResolver.GetString(1490385075), modelDescription)
                .SetAttribute(StringResolver.GetString(1490385618), query)
            );
        return (ViewBuildingModel)Serializer.Deserialize(typeof(ViewBuildingModel), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// Void deletion keyed by a building id. It uses the same key and shape as
    /// DeleteBuildingModelDrawing, and the two differ only in the method name.
    /// </summary>
    public void DeleteBuildingModelLight(int buildingId)
    {
        Execute(
            CreateRequest(StringResolver.GetString(1490385633))
                .SetAttribute(StringResolver.GetString(1490386141), buildingId)
            );
    }

    /// <summary>
    /// Shares its argument key with DeleteBuildingModelLight. The response is discarded.
    /// </summary>
    public void DeleteBuildingModelDrawing(int buildingId)
    {
        Execute(
            CreateRequest(StringResolver.GetString(1490385545))
                .SetAttribute(StringResolver.GetString(1490386141), buildingId)
            );
    }

    /// <summary>
    /// The scale is sent as a double attribute unchanged, so zero, negative or NaN values are not
    /// rejected on this side. The model id uses the key that SendPing uses for targetModelId.
    /// </summary>
    public void SetBuildingModelScale(int modelId, double scale)
    {
        Execute(
            CreateRequest(StringResolver.GetString(1490385555))
                .SetAttribute(StringResolver.GetString(1490385485), modelId)
                .SetAttribute(StringResolver.GetString(1490385500), scale)
            );
    }

    /// <summary>
    /// Fetches one transform by id, under the transform-id key also used by GetBuildingModelByFile.
    /// </summary>
    public ViewBuildingTransform GetBuildingTransform(int transformId)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490385505))
                .SetAttribute(StringResolver.GetString(1490386923), transformId)
            );
        return (ViewBuildingTransform)Serializer.Deserialize(typeof(ViewBuildingTransform), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// Lists all transforms of a project, deserialized into List&lt;ViewBuildingTransform&gt;.
    /// </summary>
    public List<ViewBuildingTransform> ListBuildingTransforms(int projectId)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490385414))
                .SetAttribute(StringResolver.GetString(1490386218), projectId)
            );
        return (List<ViewBuildingTransform>)Serializer.Deserialize(typeof(List<ViewBuildingTransform>), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// Writes a name and value pair on a transform. Both strings are sent unchanged, and no result
    /// is read back.
    /// </summary>
    public void SetBuildingTransform(int transformId, string name, string value)
    {
        Execute(
            CreateRequest(StringResolver.GetString(1490385444))
                .SetAttribute(StringResolver.GetString(1490386923), transformId)
                .SetAttribute(StringResolver.GetString(1490390217), name)
                .SetAttribute(StringResolver.GetString(1490380230), value)
            );
    }

    /// <summary>
    /// Like SetBuildingTransform, but the target is addressed by building id and the value goes
    /// under a different key. The response is discarded.
    /// </summary>
    public void UpdateBuildingTransform(int buildingId, string name, string value)
    {
        Execute(
            CreateRequest(StringResolver.GetString(1490380243))
                .SetAttribute(StringResolver.GetString(1490386141), buildingId)
                .SetAttribute(StringResolver.GetString(1490390217), name)
                .SetAttribute(StringResolver.GetString(1490380285), value)
            );
    }

    /// <summary>
    /// Returns a bare string. With a typed cast from object, a null result stays null; a non-string
    /// result would throw InvalidCastException.
    /// </summary>
    public string GetBuildingName(int projectId)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490380172))
                .SetAttribute(StringResolver.GetString(1490386218), projectId)
            );
        return (string)Serializer.Deserialize(typeof(string), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// Both optional ids are nullable and therefore go through AddParameter; the client does not
    /// test them for null before handing them over. The project id is a required attribute.
    /// </summary>
    public string GetBuildingRange(int projectId, int? buildingId, int? drawingBuildingId)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490380186))
                .SetAttribute(StringResolver.GetString(1490386218), projectId)
                .AddParameter(StringResolver.GetString(1490386048), buildingId)
                .AddParameter(StringResolver.GetString(1490386698), drawingBuildingId)
            );
        // The range comes back as a single string. This class does not parse or split it.
        return (string)Serializer.Deserialize(typeof(string), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// Takes two optional ids and a public user guid. The group id uses the key that
    /// ListCaptureGroups also uses.
    /// </summary>
    public string GetBuildingRangeByKey(int groupId, int? firstId, int? secondId, string publicUserGuid)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490380199))
                .SetAttribute(StringResolver.GetString(1490380212), groupId)
                .AddParameter(StringResolver.GetString(1490380103), firstId)
                .AddParameter(StringResolver.GetString(1490380114), secondId)
                .SetAttribute(StringResolver.GetString(1490385096), publicUserGuid)
            );
        return (string)Serializer.Deserialize(typeof(string), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// Another string-returning lookup by project id, with the same deserialization and cast as
    /// GetBuildingName.
    /// </summary>
    public string GetBuildingLabel(int projectId)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490380158))
                .SetAttribute(StringResolver.GetString(1490386218), projectId)
            );
        return (string)Serializer.Deserialize(typeof(string), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// Fire-and-forget: seven values are sent and the response is discarded. The ping list, the
    /// guid list, the optional model ids and the tags all go through AddParameter; only the session
    /// and model ids are attributes.
    /// </summary>
    public void SendPing(int sessionId, int modelId, List<PingData> pings, List<string> guids, int? targetModelId, int? bimModelId, List<string> tags)
    {
        Execute(
            CreateRequest(StringResolver.GetString(1490380034))
                .SetAttribute(StringResolver.GetString(1490380075), sessionId)
                .SetAttribute(StringResolver.GetString(1490385307), modelId)
                .AddParameter(StringResolver.GetString(1490380082), pings)
                .AddParameter(StringResolver.GetString(1490379968), guids)
                .AddParameter(StringResolver.GetString(1490385485), targetModelId)
                .AddParameter(StringResolver.GetString(1490383440), bimModelId)
                .AddParameter(StringResolver.GetString(1490380000), tags)
            );
    }

    /// <summary>
    /// The same ping and guid keys as SendPing, with an enum file type and an optional filter id
    /// added as parameters. There is no session id on this call.
    /// </summary>
    public void SendPingByType(int modelId, List<PingData> pings, List<string> guids, FileTypeEnum fileType, int? filterId)
    {
        Execute(
            CreateRequest(StringResolver.GetString(1490379913))
                .SetAttribute(StringResolver.GetString(1490385307), modelId)
                .AddParameter(StringResolver.GetString(1490380082), pings)
                .AddParameter(StringResolver.GetString(1490379968), guids)
                .AddParameter(StringResolver.GetString(1490379920), fileType)
                .AddParameter(StringResolver.GetString(1490379937), filterId)
            );
    }

    /// <summary>
    /// Deletes by id under the key that GetCaptureElement and GetCaptureElementByDate use for their
    /// capture id.
    /// </summary>
    public void DeletePing(int pingId)
    {
        Execute(
            CreateRequest(StringResolver.GetString(1490379852))
                .SetAttribute(StringResolver.GetString(1490379857), pingId)
            );
    }

    /// <summary>
    /// index is sent unchanged with no bounds check. The editing-UI flag uses the same key as in
    /// the 3D-context calls below.
    /// </summary>
    public ViewCaptureElement GetCaptureElement(int captureId, int index, bool useEditingUI)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490379898))
                .SetAttribute(StringResolver.GetString(1490379857), captureId)
                .SetAttribute(StringResolver.GetString(1490379778), index)
                .SetAttribute(StringResolver.GetString(1490379793), useEditingUI)
            );
        return (ViewCaptureElement)Serializer.Deserialize(typeof(ViewCaptureElement), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// The DateTime goes through AddParameter exactly as passed, so any time-zone handling depends
    /// on its Kind and on the builder; no conversion happens here. count is a plain int attribute.
    /// </summary>
    public ViewCaptureElement GetCaptureElementByDate(int captureId, DateTime date, int count)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490379810))
                .SetAttribute(StringResolver.GetString(1490379857), captureId)
                .AddParameter(StringResolver.GetString(1490380742), date)
                .SetAttribute(StringResolver.GetString(1490380754), count)
            );
        return (ViewCaptureElement)Serializer.Deserialize(typeof(ViewCaptureElement), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// The element type enum, the date and the bounding box go through AddParameter; title and
    /// description are attributes. The description shares its key with the model description in the
    /// create and update calls.
    /// </summary>
    public ViewCaptureElement CreateCaptureElement(int captureGroupId, string title, CaptureElementTypeEnum elementType, DateTime date, AppAABB volumeOfInterest, string description)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490380772))
                .SetAttribute(StringResolver.GetString(1490380680), captureGroupId)
                .SetAttribute(StringResolver.GetString(1490380691), title)
                .AddParameter(StringResolver.GetString(1490386237), elementType)
                .AddParameter(StringResolver.GetString(1490380742), date)
                .AddParameter(StringResolver.GetString(1490380734), volumeOfInterest)
                .SetAttribute(StringResolver.GetString(1490385075), description)
            );
        // The new element is read back as a ViewCaptureElement, the same type as the get calls
        // return.
        return (ViewCaptureElement)Serializer.Deserialize(typeof(ViewCaptureElement), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// Finds a group by owner id and name. The name uses the common name key of this class.
    /// </summary>
    public ViewCaptureGroup GetCaptureGroup(int ownerId, string name)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490380723))
                .SetAttribute(StringResolver.GetString(1490380637), ownerId)
                .SetAttribute(StringResolver.GetString(1490390217), name)
            );
        return (ViewCaptureGroup)Serializer.Deserialize(typeof(ViewCaptureGroup), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// Void deletion. The group id key here is shared with GetCaptureGroupByName.
    /// </summary>
    public void DeleteCaptureGroup(int captureGroupId)
    {
        Execute(
            CreateRequest(StringResolver.GetString(1490380643))
                .SetAttribute(StringResolver.GetString(1490380554), captureGroupId)
            );
    }

    /// <summary>
    /// Lists groups under a group id. The flag asks for elements too, and is sent as a bool
    /// attribute.
    /// </summary>
    public List<ViewCaptureGroup> ListCaptureGroups(int groupId, bool includeElements)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490380565))
                .SetAttribute(StringResolver.GetString(1490380212), groupId)
                .SetAttribute(StringResolver.GetString(1490380600), includeElements)
            );
        return (List<ViewCaptureGroup>)Serializer.Deserialize(typeof(List<ViewCaptureGroup>), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// Looks up by group id plus name. Both keys also occur elsewhere: the id key in
    /// DeleteCaptureGroup and the name key throughout the class.
    /// </summary>
    public ViewCaptureGroup GetCaptureGroupByName(int captureGroupId, string name)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490380507))
                .SetAttribute(StringResolver.GetString(1490380554), captureGroupId)
                .SetAttribute(StringResolver.GetString(1490390217), name)
            );
        return (ViewCaptureGroup)Serializer.Deserialize(typeof(ViewCaptureGroup), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// Sends a package guid, an edit flag and a module site id. The last two keys recur in every
    /// 3D-context call below.
    /// </summary>
    public Response3DContext GetResponse3DContext(string packageGuid, bool canEdit, int moduleSiteId)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490380514))
                .SetAttribute(StringResolver.GetString(1490380529), packageGuid)
                .SetAttribute(StringResolver.GetString(1490380445), canEdit)
                .SetAttribute(StringResolver.GetString(1490380457), moduleSiteId)
            );
        return (Response3DContext)Serializer.Deserialize(typeof(Response3DContext), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// Has six attributes and no parameters; every argument is a plain value. It returns the same
    /// Response3DContext type as the other 3D-context calls.
    /// </summary>
    public Response3DContext Get3DContextByKey(int siteId, bool includeStaticProps, string packageGuid, bool canEdit, int moduleSiteId, bool useEditingUI)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490380361))
                .SetAttribute(StringResolver.GetString(1490379937), siteId)
                .SetAttribute(StringResolver.GetString(1490386255), includeStaticProps)
                .SetAttribute(StringResolver.GetString(1490385984), packageGuid)
                .SetAttribute(StringResolver.GetString(1490380445), canEdit)
                .SetAttribute(StringResolver.GetString(1490380457), moduleSiteId)
                .SetAttribute(StringResolver.GetString(1490379793), useEditingUI)
            );
        return (Response3DContext)Serializer.Deserialize(typeof(Response3DContext), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// Addresses the context by building id, with the same edit, module-site and editing-UI keys as
    /// the other 3D-context calls.
    /// </summary>
    public Response3DContext Get3DContextById(int buildingId, bool canEdit, int moduleSiteId, bool useEditingUI)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490380392))
                .SetAttribute(StringResolver.GetString(1490386141), buildingId)
                .SetAttribute(StringResolver.GetString(1490380445), canEdit)
                .SetAttribute(StringResolver.GetString(1490380457), moduleSiteId)
                .SetAttribute(StringResolver.GetString(1490379793), useEditingUI)
            );
        return (Response3DContext)Serializer.Deserialize(typeof(Response3DContext), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// Addresses the context by model id. The model id uses the model-id key shared with
    /// GetBuildingModelById.
    /// </summary>
    public Response3DContext Get3DContextByIndex(int modelId, int moduleSiteId, bool useEditingUI)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490380300))
                .SetAttribute(StringResolver.GetString(1490386842), modelId)
                .SetAttribute(StringResolver.GetString(1490380457), moduleSiteId)
                .SetAttribute(StringResolver.GetString(1490379793), useEditingUI)
            );
        return (Response3DContext)Serializer.Deserialize(typeof(Response3DContext), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// recursionDepth is passed unchanged, so zero or negative depths are not filtered here. The
    /// region type enum goes through AddParameter, and the result is cast to List&lt;string&gt;.
    /// </summary>
    public List<string> ListRegionNames(int roomId, int recursionDepth, RegionEnum regionType)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490380331))
                .SetAttribute(StringResolver.GetString(1490380339), roomId)
                .SetAttribute(StringResolver.GetString(1490379206), recursionDepth)
                .AddParameter(StringResolver.GetString(1490379226), regionType)
            );
        return (List<string>)Serializer.Deserialize(typeof(List<string>), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// Void deletion under the drawing-id key that GetDrawing and DeleteDrawingByName share.
    /// </summary>
    public void DeleteDrawingArea(int drawingId)
    {
        Execute(
            CreateRequest(StringResolver.GetString(1490379245))
                .SetAttribute(StringResolver.GetString(1490386657), drawingId)
            );
    }

    /// <summary>
    /// The id list is one parameter and the target is an attribute. An empty list is sent as is,
    /// and the response is discarded.
    /// </summary>
    public void SetDrawingAreaIds(List<int> ids, int targetId)
    {
        Execute(
            CreateRequest(StringResolver.GetString(1490379256))
                .AddParameter(StringResolver.GetString(1490386740), ids)
                .SetAttribute(StringResolver.GetString(1490380114), targetId)
            );
    }

    /// <summary>
    /// The two display flags go under keys that differ from those SetDrawingArea uses for the
    /// same-named flags, so the two calls do not share attribute names for them.
    /// </summary>
    public ViewDrawingArea GetDrawingArea(int transformId, bool showDrawingAreas, bool showDrawingAreaForTransform)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490379163))
                .SetAttribute(StringResolver.GetString(1490386698), transformId)
                .SetAttribute(StringResolver.GetString(1490379174), showDrawingAreas)
                .SetAttribute(StringResolver.GetString(1490379184), showDrawingAreaForTransform)
            );
        return (ViewDrawingArea)Serializer.Deserialize(typeof(ViewDrawingArea), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// Lists areas for one site id. The result is cast to List&lt;ViewDrawingArea&gt;.
    /// </summary>
    public List<ViewDrawingArea> ListDrawingAreas(int siteId)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490379099))
                .SetAttribute(StringResolver.GetString(1490379937), siteId)
            );
        return (List<ViewDrawingArea>)Serializer.Deserialize(typeof(List<ViewDrawingArea>), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// A void write of a name and three display flags against a transform id. The third flag has no
    /// counterpart in GetDrawingArea.
    /// </summary>
    public void SetDrawingArea(int transformId, string name, bool showDrawingAreas, bool showDrawingAreaForTransform, bool showDrawingAreasGloballyByDefault)
    {
        Execute(
            CreateRequest(StringResolver.GetString(1490379127))
                .SetAttribute(StringResolver.GetString(1490386698), transformId)
                .SetAttribute(StringResolver.GetString(1490390217), name)
                .SetAttribute(StringResolver.GetString(1490379039), showDrawingAreas)
                .SetAttribute(StringResolver.GetString(1490379048), showDrawingAreaForTransform)
                .SetAttribute(StringResolver.GetString(1490379057), showDrawingAreasGloballyByDefault)
            );
    }

    /// <summary>
    /// The building id is optional: as a nullable value it goes through AddParameter, while the
    /// drawing id is a required attribute.
    /// </summary>
    public ViewDrawing GetDrawing(int drawingId, int? buildingId)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490378947))
                .SetAttribute(StringResolver.GetString(1490386657), drawingId)
                .AddParameter(StringResolver.GetString(1490386141), buildingId)
            );
        return (ViewDrawing)Serializer.Deserialize(typeof(ViewDrawing), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// Returns a dedicated response type rather than a list. Only the project id is sent.
    /// </summary>
    public ResponseDrawingDisciplines GetDrawingDisciplines(int projectId)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490378962))
                .SetAttribute(StringResolver.GetString(1490386218), projectId)
            );
        return (ResponseDrawingDisciplines)Serializer.Deserialize(typeof(ResponseDrawingDisciplines), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// Two flags widen the list to deleted drawings and site plans. Both keys also appear in
    /// ListDrawingsByNames and ListDrawingsByFlag.
    /// </summary>
    public List<ViewDrawing> ListDrawings(int buildingId, bool includeDeleted, bool includeSitePlans)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490378895))
                .SetAttribute(StringResolver.GetString(1490386141), buildingId)
                .SetAttribute(StringResolver.GetString(1490378899), includeDeleted)
                .SetAttribute(StringResolver.GetString(1490378941), includeSitePlans)
            );
        return (List<ViewDrawing>)Serializer.Deserialize(typeof(List<ViewDrawing>), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// Lists drawings by model id, reusing the site-plan flag key from ListDrawings.
    /// </summary>
    public List<ViewDrawing> ListDrawingsByFlag(int modelId, bool includeSitePlans)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490378830))
                .SetAttribute(StringResolver.GetString(1490386842), modelId)
                .SetAttribute(StringResolver.GetString(1490378941), includeSitePlans)
            );
        return (List<ViewDrawing>)Serializer.Deserialize(typeof(List<ViewDrawing>), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// Despite the name, the lookup uses a building id and a short code; no name is sent. The short
    /// code uses the key shared with GetBuildingModel and GetRoom.
    /// </summary>
    public ViewDrawing GetDrawingByName(int buildingId, string shortCode)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490378861))
                .SetAttribute(StringResolver.GetString(1490386698), buildingId)
                .SetAttribute(StringResolver.GetString(1490385979), shortCode)
            );
        return (ViewDrawing)Serializer.Deserialize(typeof(ViewDrawing), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// Adds coordinate-system and site-plan flags to the short-code lookup. The building id uses
    /// the key of GetBuildingByFlag, not the one of GetDrawingByName.
    /// </summary>
    public ViewDrawing GetDrawingByNameFlags(int buildingId, string shortCode, bool includeCoordSys, bool includeSitePlans)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490378766))
                .SetAttribute(StringResolver.GetString(1490386048), buildingId)
                .SetAttribute(StringResolver.GetString(1490385979), shortCode)
                .SetAttribute(StringResolver.GetString(1490386091), includeCoordSys)
                .SetAttribute(StringResolver.GetString(1490378941), includeSitePlans)
            );
        return (ViewDrawing)Serializer.Deserialize(typeof(ViewDrawing), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// The names travel as one list parameter. The list is not deduplicated or checked for null on
    /// this side.
    /// </summary>
    public List<ViewDrawing> ListDrawingsByNames(int buildingId, List<string> names, bool includeDeleted)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490378787))
                .SetAttribute(StringResolver.GetString(1490386698), buildingId)
                .AddParameter(StringResolver.GetString(1490379715), names)
                .SetAttribute(StringResolver.GetString(1490378899), includeDeleted)
            );
        return (List<ViewDrawing>)Serializer.Deserialize(typeof(List<ViewDrawing>), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// The x and y doubles are sent unchanged as attributes and the answer is a plain string. The x
    /// and y keys are reused by SetDrawingBounds.
    /// </summary>
    public string GetDrawingPoint(int drawingId, double x, double y)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490379729))
                .SetAttribute(StringResolver.GetString(1490386657), drawingId)
                .SetAttribute(StringResolver.GetString(1490379768), x)
                .SetAttribute(StringResolver.GetString(1490411131), y)
            );
        return (string)Serializer.Deserialize(typeof(string), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// Single-id lookup that returns a string, deserialized the same way as GetDrawingPoint.
    /// </summary>
    public string GetDrawingLabel(int drawingId)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490379760))
                .SetAttribute(StringResolver.GetString(1490386657), drawingId)
            );
        return (string)Serializer.Deserialize(typeof(string), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// The richest hierarchy query: a path string and seven inclusion flags on top of the project
    /// and building ids. Every argument is a plain attribute, so all nine are always present on the
    /// request.
    /// </summary>
    public List<DrawingHierarchyItem> ListDrawingHierarchy(int projectId, int buildingId, string path, bool includeStaticProps, bool includeDrawings, bool includeModels, bool includeRooms, bool includeLevels, bool includeAreas)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490379666))
                .SetAttribute(StringResolver.GetString(1490386218), projectId)
                .SetAttribute(StringResolver.GetString(1490386048), buildingId)
                .SetAttribute(StringResolver.GetString(1490379703), path)
                .SetAttribute(StringResolver.GetString(1490386255), includeStaticProps)
                .SetAttribute(StringResolver.GetString(1490379614), includeDrawings)
                .SetAttribute(StringResolver.GetString(1490379643), includeModels)
                .SetAttribute(StringResolver.GetString(1490379528), includeRooms)
                .SetAttribute(StringResolver.GetString(1490379563), includeLevels)
                .SetAttribute(StringResolver.GetString(1490379573), includeAreas)
            );
        return (List<DrawingHierarchyItem>)Serializer.Deserialize(typeof(List<DrawingHierarchyItem>), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// The same leading keys as ListDrawingHierarchy, followed by an optional drawing id sent
    /// through AddParameter under the drawing-id key.
    /// </summary>
    public List<DrawingHierarchyItem> ListDrawingHierarchyItems(int projectId, int buildingId, string path, bool includeStaticProps, bool includeDrawings, int? drawingId)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490379486))
                .SetAttribute(StringResolver.GetString(1490386218), projectId)
                .SetAttribute(StringResolver.GetString(1490386048), buildingId)
                .SetAttribute(StringResolver.GetString(1490379703), path)
                .SetAttribute(StringResolver.GetString(1490386255), includeStaticProps)
                .SetAttribute(StringResolver.GetString(1490379614), includeDrawings)
                .AddParameter(StringResolver.GetString(1490386657), drawingId)
            );
        return (List<DrawingHierarchyItem>)Serializer.Deserialize(typeof(List<DrawingHierarchyItem>), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// The minimal hierarchy query, with only the project id.
    /// </summary>
    public List<DrawingHierarchyItem> ListDrawingHierarchyByKey(int projectId)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490379404))
                .SetAttribute(StringResolver.GetString(1490386218), projectId)
            );
        return (List<DrawingHierarchyItem>)Serializer.Deserialize(typeof(List<DrawingHierarchyItem>), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// Project id plus path, with the same path key as the fuller hierarchy calls.
    /// </summary>
    public List<DrawingHierarchyItem> ListDrawingHierarchyByName(int projectId, string path)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490379454))
                .SetAttribute(StringResolver.GetString(1490386218), projectId)
                .SetAttribute(StringResolver.GetString(1490379703), path)
            );
        return (List<DrawingHierarchyItem>)Serializer.Deserialize(typeof(List<DrawingHierarchyItem>), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// A void write of eight values: two ids, two strings and four doubles for position and size.
    /// Width and height are not checked for sign or zero here.
    /// </summary>
    public void SetDrawingBounds(int roomId, int linkedId, string label, string source, double x, double y, double width, double height)
    {
        Execute(
            CreateRequest(StringResolver.GetString(1490379375))
                .SetAttribute(StringResolver.GetString(1490380339), roomId)
                .SetAttribute(StringResolver.GetString(1490379386), linkedId)
                .SetAttribute(StringResolver.GetString(1490379268), label)
                .SetAttribute(StringResolver.GetString(1490379309), source)
                .SetAttribute(StringResolver.GetString(1490379768), x)
                .SetAttribute(StringResolver.GetString(1490411131), y)
                .SetAttribute(StringResolver.GetString(1490379326), width)
                .SetAttribute(StringResolver.GetString(1490379318), height)
            );
    }

    /// <summary>
    /// The link type is a plain int rather than an enum, and the optional target id goes through
    /// AddParameter. The result is a list of links.
    /// </summary>
    public List<ViewDrawingLink> ListDrawingLinks(int drawingId, int linkType, int? targetId)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490382286))
                .SetAttribute(StringResolver.GetString(1490386657), drawingId)
                .SetAttribute(StringResolver.GetString(1490382319), linkType)
                .AddParameter(StringResolver.GetString(1490382324), targetId)
            );
        return (List<ViewDrawingLink>)Serializer.Deserialize(typeof(List<ViewDrawingLink>), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// The same as ListDrawingLinks with an extra depth attribute. The depth is passed as given,
    /// without a range check.
    /// </summary>
    public List<ViewDrawingLink> ListDrawingLinksFiltered(int drawingId, int linkType, int? targetId, int depth)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490382231))
                .SetAttribute(StringResolver.GetString(1490386657), drawingId)
                .SetAttribute(StringResolver.GetString(1490382319), linkType)
                .AddParameter(StringResolver.GetString(1490382324), targetId)
                .SetAttribute(StringResolver.GetString(1490382263), depth)
            );
        return (List<ViewDrawingLink>)Serializer.Deserialize(typeof(List<ViewDrawingLink>), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// Void deletion of one link, with the room id and link id as attributes.
    /// </summary>
    public void DeleteDrawingLink(int roomId, int linkId)
    {
        Execute(
            CreateRequest(StringResolver.GetString(1490382150))
                .SetAttribute(StringResolver.GetString(1490380339), roomId)
                .SetAttribute(StringResolver.GetString(1490382190), linkId)
            );
    }

    /// <summary>
    /// Deletes by drawing id and link name; the response is discarded.
    /// </summary>
    public void DeleteDrawingByName(int drawingId, string linkName)
    {
        Execute(
            CreateRequest(StringResolver.GetString(1490382196))
                .SetAttribute(StringResolver.GetString(1490386657), drawingId)
                .SetAttribute(StringResolver.GetString(1490382102), linkName)
            );
    }

    /// <summary>
    /// Creates from nine values. The type enum and the optional elevation go through AddParameter,
    /// the rest through SetAttribute. The elevation uses the key that GetBimView uses for its
    /// levelOffset.
    /// </summary>
    public ViewDrawing CreateDrawing(int drawingId, string name, string description, string shortCode, string jsonPath, string sourcePath, DrawingTypeEnum drawingType, bool resolveDiscipline, double? elevation)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490382142))
                .SetAttribute(StringResolver.GetString(1490386657), drawingId)
                .SetAttribute(StringResolver.GetString(1490390217), name)
                .SetAttribute(StringResolver.GetString(1490399402), description)
                .SetAttribute(StringResolver.GetString(1490382025), shortCode)
                .SetAttribute(StringResolver.GetString(1490382040), jsonPath)
                .SetAttribute(StringResolver.GetString(1490382052), sourcePath)
                .AddParameter(StringResolver.GetString(1490386237), drawingType)
                .SetAttribute(StringResolver.GetString(1490381966), resolveDiscipline)
                .AddParameter(StringResolver.GetString(1490412606), elevation)
            );
        // The created drawing is returned as a ViewDrawing, like the drawing lookups above.
        return (ViewDrawing)Serializer.Deserialize(typeof(ViewDrawing), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// The filter id and parent id are optional and sent as parameters, as is the byte payload.
    /// Name and query are attributes, so null strings go through unchanged.
    /// </summary>
    public ViewElementFilter GetElementFilter(int? filterId, string name, string query, byte[] data, int? parentId)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490381953))
                .AddParameter(StringResolver.GetString(1490379937), filterId)
                .SetAttribute(StringResolver.GetString(1490390217), name)
                .SetAttribute(StringResolver.GetString(1490385618), query)
                .AddParameter(StringResolver.GetString(1490387217), data)
                .AddParameter(StringResolver.GetString(1490381994), parentId)
            );
        return (ViewElementFilter)Serializer.Deserialize(typeof(ViewElementFilter), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// The result is cast straight to byte[], so the serializer must return exactly a byte array.
    /// The optional id and max count go through AddParameter.
    /// </summary>
    public byte[] GetElementFilterBytes(string filter, int buildingId, int? filterId, string query, int? maxCount)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490382011))
                .SetAttribute(StringResolver.GetString(1490380529), filter)
                .SetAttribute(StringResolver.GetString(1490381911), buildingId)
                .AddParameter(StringResolver.GetString(1490381925), filterId)
                .SetAttribute(StringResolver.GetString(1490385618), query)
                .AddParameter(StringResolver.GetString(1490381942), maxCount)
            );
        return (byte[])Serializer.Deserialize(typeof(byte[]), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// Batch fetch of filters by id list, cast to List&lt;ViewElementFilter&gt;.
    /// </summary>
    public List<ViewElementFilter> ListElementFilters(List<int> filterIds)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490381826))
                .AddParameter(StringResolver.GetString(1490381867), filterIds)
            );
        return (List<ViewElementFilter>)Serializer.Deserialize(typeof(List<ViewElementFilter>), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// Sends a filter string, a building id and a list of filter ids. The result is one
    /// combinations response rather than a list.
    /// </summary>
    public ResponseElementFilterCombinations GetElementFilterCombinations(string filter, int buildingId, List<int> filterIds)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490381883))
                .SetAttribute(StringResolver.GetString(1490380529), filter)
                .SetAttribute(StringResolver.GetString(1490381911), buildingId)
                .AddParameter(StringResolver.GetString(1490381867), filterIds)
            );
        return (ResponseElementFilterCombinations)Serializer.Deserialize(typeof(ResponseElementFilterCombinations), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// The same as GetElementFilterCombinations plus a bounding box, sent as a parameter under the
    /// volume-of-interest key also used by CreateCaptureElement.
    /// </summary>
    public ResponseElementFilterCombinations GetElementFilterCombinationsByBounds(string filter, int buildingId, List<int> filterIds, AppAABB volumeOfInterest)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490382808))
                .SetAttribute(StringResolver.GetString(1490380529), filter)
                .SetAttribute(StringResolver.GetString(1490381911), buildingId)
                .AddParameter(StringResolver.GetString(1490381867), filterIds)
                .AddParameter(StringResolver.GetString(1490380734), volumeOfInterest)
            );
        return (ResponseElementFilterCombinations)Serializer.Deserialize(typeof(ResponseElementFilterCombinations), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// The single id goes under the key that many element and UI calls use for their filterId.
    /// </summary>
    public List<ViewElementFilter> ListElementFiltersByKey(int filterId)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490382836))
                .SetAttribute(StringResolver.GetString(1490379937), filterId)
            );
        return (List<ViewElementFilter>)Serializer.Deserialize(typeof(List<ViewElementFilter>), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// Lists filters for a filter string alone, under the key that GetElements and its variants use
    /// for their filter argument.
    /// </summary>
    public List<ViewElementFilter> ListElementFiltersByName(string filter)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490382766))
                .SetAttribute(StringResolver.GetString(1490380529), filter)
            );
        return (List<ViewElementFilter>)Serializer.Deserialize(typeof(List<ViewElementFilter>), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// Sends only a project id, under the project-id key, and returns one ViewElementFilter.
    /// </summary>
    public ViewElementFilter GetElementFilterById(int projectId)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490382669))
                .SetAttribute(StringResolver.GetString(1490386218), projectId)
            );
        return (ViewElementFilter)Serializer.Deserialize(typeof(ViewElementFilter), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// Void deletion. The filter id here uses the key that GetElementFilterBytes uses for its
    /// optional filter id.
    /// </summary>
    public void DeleteElementFilter(int filterId)
    {
        Execute(
            CreateRequest(StringResolver.GetString(1490382702))
                .SetAttribute(StringResolver.GetString(1490381925), filterId)
            );
    }

    /// <summary>
    /// Sends a project id and a query string; no name value is passed. The response is discarded.
    /// </summary>
    public void UpdateElementFilterName(int projectId, string query)
    {
        Execute(
            CreateRequest(StringResolver.GetString(1490382708))
                .SetAttribute(StringResolver.GetString(1490386218), projectId)
                .SetAttribute(StringResolver.GetString(1490385618), query)
            );
    }

    /// <summary>
    /// Returns bare integer ids. The filter name key recurs in ListElementIdsByName and
    /// GetPolygonByName.
    /// </summary>
    public List<int> ListElementIds(int filterId, string filterName, List<int> filterIds)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490382613))
                .SetAttribute(StringResolver.GetString(1490379937), filterId)
                .SetAttribute(StringResolver.GetString(1490382641), filterName)
                .AddParameter(StringResolver.GetString(1490381867), filterIds)
            );
        // Cast to List<int>, so the serializer must produce that exact list type.
        return (List<int>)Serializer.Deserialize(typeof(List<int>), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// Adds the filter string and building id in front of the arguments of ListElementIds.
    /// </summary>
    public List<int> ListElementIdsByName(string filter, int buildingId, string filterName, List<int> filterIds)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490382530))
                .SetAttribute(StringResolver.GetString(1490380529), filter)
                .SetAttribute(StringResolver.GetString(1490381911), buildingId)
                .SetAttribute(StringResolver.GetString(1490382641), filterName)
                .AddParameter(StringResolver.GetString(1490381867), filterIds)
            );
        return (List<int>)Serializer.Deserialize(typeof(List<int>), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// The same as ListElementIds plus a public user guid under the key shared with the other
    /// guid-scoped calls.
    /// </summary>
    public List<int> ListElementIdsFiltered(int filterId, string filterName, List<int> filterIds, string publicUserGuid)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490382589))
                .SetAttribute(StringResolver.GetString(1490379937), filterId)
                .SetAttribute(StringResolver.GetString(1490382641), filterName)
                .AddParameter(StringResolver.GetString(1490381867), filterIds)
                .SetAttribute(StringResolver.GetString(1490385096), publicUserGuid)
            );
        return (List<int>)Serializer.Deserialize(typeof(List<int>), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// The void counterpart of GetElementFilter with a required id. The name, query, data and
    /// parent id keys are identical to GetElementFilter's.
    /// </summary>
    public void UpdateElementFilter(int elementFilterId, string name, string query, byte[] data, int? parentId)
    {
        Execute(
            CreateRequest(StringResolver.GetString(1490382488))
                .SetAttribute(StringResolver.GetString(1490382526), elementFilterId)
                .SetAttribute(StringResolver.GetString(1490390217), name)
                .SetAttribute(StringResolver.GetString(1490385618), query)
                .AddParameter(StringResolver.GetString(1490387217), data)
                .AddParameter(StringResolver.GetString(1490381994), parentId)
            );
    }

    /// <summary>
    /// maxCount is a plain int here. In GetElements it is nullable and sent through AddParameter,
    /// under the same key.
    /// </summary>
    public ViewSearchTerm GetSearchTerm(int buildingId, int maxCount, string term)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490382408))
                .SetAttribute(StringResolver.GetString(1490386141), buildingId)
                .SetAttribute(StringResolver.GetString(1490382445), maxCount)
                .SetAttribute(StringResolver.GetString(1490382459), term)
            );
        // Returns one ViewSearchTerm, the same type as GetSearchTermByName.
        return (ViewSearchTerm)Serializer.Deserialize(typeof(ViewSearchTerm), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// Adds the filter string and a property name to the search-term lookup. All five values are
    /// plain attributes.
    /// </summary>
    public ViewSearchTerm GetSearchTermByName(string filter, int buildingId, int maxCount, string term, string propertyName)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490382344))
                .SetAttribute(StringResolver.GetString(1490380529), filter)
                .SetAttribute(StringResolver.GetString(1490381911), buildingId)
                .SetAttribute(StringResolver.GetString(1490382445), maxCount)
                .SetAttribute(StringResolver.GetString(1490382459), term)
                .SetAttribute(StringResolver.GetString(1490382380), propertyName)
            );
        return (ViewSearchTerm)Serializer.Deserialize(typeof(ViewSearchTerm), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// The box, the property list and the aggregate operation enum are parameters; the filter,
    /// building id and query are attributes. Several aggregation results come back as a list.
    /// </summary>
    public List<ResponseAggregation> AggregateElements(string filter, int buildingId, string query, AppAABB volumeOfInterest, List<LuceneProperty> luceneProperties, AggregateOperationEnum aggregateOperation)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490382392))
                .SetAttribute(StringResolver.GetString(1490380529), filter)
                .SetAttribute(StringResolver.GetString(1490381911), buildingId)
                .SetAttribute(StringResolver.GetString(1490385618), query)
                .AddParameter(StringResolver.GetString(1490380734), volumeOfInterest)
                .AddParameter(StringResolver.GetString(1490381271), luceneProperties)
                .AddParameter(StringResolver.GetString(1490381286), aggregateOperation)
            );
        return (List<ResponseAggregation>)Serializer.Deserialize(typeof(List<ResponseAggregation>), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// The property id list selects fields, and the measurement flag uses the key shared with
    /// ListElementsByNames and GetRoomFiltered.
    /// </summary>
    public List<ViewElement> ListElements(string filter, int buildingId, List<int> propertyIds, bool includeMeasurements)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490381302))
                .SetAttribute(StringResolver.GetString(1490380529), filter)
                .SetAttribute(StringResolver.GetString(1490381911), buildingId)
                .AddParameter(StringResolver.GetString(1490381210), propertyIds)
                .SetAttribute(StringResolver.GetString(1490381223), includeMeasurements)
            );
        return (List<ViewElement>)Serializer.Deserialize(typeof(List<ViewElement>), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// Four attributes, all passed unchanged; a null search value is sent as is.
    /// </summary>
    public ResponseElementPropertiesDistinctValues GetElementPropertyDistinctValues(int filterId, string discipline, string propertyName, string searchValue)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490381135))
                .SetAttribute(StringResolver.GetString(1490379937), filterId)
                .SetAttribute(StringResolver.GetString(1490385984), discipline)
                .SetAttribute(StringResolver.GetString(1490381158), propertyName)
                .SetAttribute(StringResolver.GetString(1490381180), searchValue)
            );
        return (ResponseElementPropertiesDistinctValues)Serializer.Deserialize(typeof(ResponseElementPropertiesDistinctValues), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// The same as the unfiltered call plus a query string under the common query key.
    /// </summary>
    public ResponseElementPropertiesDistinctValues GetElementPropertyDistinctValuesFiltered(int filterId, string discipline, string propertyName, string searchValue, string query)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490381168))
                .SetAttribute(StringResolver.GetString(1490379937), filterId)
                .SetAttribute(StringResolver.GetString(1490385984), discipline)
                .SetAttribute(StringResolver.GetString(1490381158), propertyName)
                .SetAttribute(StringResolver.GetString(1490381180), searchValue)
                .SetAttribute(StringResolver.GetString(1490385618), query)
            );
        return (ResponseElementPropertiesDistinctValues)Serializer.Deserialize(typeof(ResponseElementPropertiesDistinctValues), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// The element guids go as one list parameter under the key that all the ListElementUIs
    /// variants share.
    /// </summary>
    public List<ViewElement> ListElementsByNames(int filterId, List<string> elementGuids, bool includeMeasurements)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490381094))
                .SetAttribute(StringResolver.GetString(1490379937), filterId)
                .AddParameter(StringResolver.GetString(1490381022), elementGuids)
                .SetAttribute(StringResolver.GetString(1490381223), includeMeasurements)
            );
        return (List<ViewElement>)Serializer.Deserialize(typeof(List<ViewElement>), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// Adds a public user guid to the arguments of ListElementsByNames.
    /// </summary>
    public List<ViewElement> ListElementsByNameFilter(int filterId, string publicUserGuid, List<string> elementGuids, bool includeMeasurements)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490381038))
                .SetAttribute(StringResolver.GetString(1490379937), filterId)
                .SetAttribute(StringResolver.GetString(1490385096), publicUserGuid)
                .AddParameter(StringResolver.GetString(1490381022), elementGuids)
                .SetAttribute(StringResolver.GetString(1490381223), includeMeasurements)
            );
        return (List<ViewElement>)Serializer.Deserialize(typeof(List<ViewElement>), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// ListElementUIs, ListElementUIsForFilter and ListElementUIsByNames build identical attribute
    /// sets and differ only in the resolved method name.
    /// </summary>
    public List<ViewElementUI> ListElementUIs(int filterId, List<string> elementGuids)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490380933))
                .SetAttribute(StringResolver.GetString(1490379937), filterId)
                .AddParameter(StringResolver.GetString(1490381022), elementGuids)
            );
        return (List<ViewElementUI>)Serializer.Deserialize(typeof(List<ViewElementUI>), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// Identical in shape to ListElementUIs; only the request method name is different.
    /// </summary>
    public List<ViewElementUI> ListElementUIsForFilter(int filterId, List<string> elementGuids)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490380987))
                .SetAttribute(StringResolver.GetString(1490379937), filterId)
                .AddParameter(StringResolver.GetString(1490381022), elementGuids)
            );
        return (List<ViewElementUI>)Serializer.Deserialize(typeof(List<ViewElementUI>), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// Addresses elements by filter string and building id instead of a filter id. It has the same
    /// shape as ListElementUIsByNameFilter.
    /// </summary>
    public List<ViewElementUI> ListElementUIsByName(string filter, int buildingId, List<string> elementGuids)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490380880))
                .SetAttribute(StringResolver.GetString(1490380529), filter)
                .SetAttribute(StringResolver.GetString(1490381911), buildingId)
                .AddParameter(StringResolver.GetString(1490381022), elementGuids)
            );
        return (List<ViewElementUI>)Serializer.Deserialize(typeof(List<ViewElementUI>), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// Same arguments and keys as ListElementUIs.
    /// </summary>
    public List<ViewElementUI> ListElementUIsByNames(int filterId, List<string> elementGuids)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490380805))
                .SetAttribute(StringResolver.GetString(1490379937), filterId)
                .AddParameter(StringResolver.GetString(1490381022), elementGuids)
            );
        return (List<ViewElementUI>)Serializer.Deserialize(typeof(List<ViewElementUI>), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// Same arguments and keys as ListElementUIsByName; only the method name differs.
    /// </summary>
    public List<ViewElementUI> ListElementUIsByNameFilter(string filter, int buildingId, List<string> elementGuids)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490380858))
                .SetAttribute(StringResolver.GetString(1490380529), filter)
                .SetAttribute(StringResolver.GetString(1490381911), buildingId)
                .AddParameter(StringResolver.GetString(1490381022), elementGuids)
            );
        return (List<ViewElementUI>)Serializer.Deserialize(typeof(List<ViewElementUI>), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// Adds a public user guid to the filter id and guid list.
    /// </summary>
    public List<ViewElementUI> ListElementUIsFiltered(int filterId, string publicUserGuid, List<string> elementGuids)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490381807))
                .SetAttribute(StringResolver.GetString(1490379937), filterId)
                .SetAttribute(StringResolver.GetString(1490385096), publicUserGuid)
                .AddParameter(StringResolver.GetString(1490381022), elementGuids)
            );
        return (List<ViewElementUI>)Serializer.Deserialize(typeof(List<ViewElementUI>), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// Uses property ids instead of element guids. ListElementUIsByIdsFiltered and
    /// ListElementUIsByIdList build the same attributes and differ only in method name.
    /// </summary>
    public List<ViewElementUI> ListElementUIsByIds(string filter, int buildingId, List<int> propertyIds)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490381700))
                .SetAttribute(StringResolver.GetString(1490380529), filter)
                .SetAttribute(StringResolver.GetString(1490381911), buildingId)
                .AddParameter(StringResolver.GetString(1490381210), propertyIds)
            );
        return (List<ViewElementUI>)Serializer.Deserialize(typeof(List<ViewElementUI>), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// The same request shape as ListElementUIsByIds.
    /// </summary>
    public List<ViewElementUI> ListElementUIsByIdsFiltered(string filter, int buildingId, List<int> propertyIds)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490381735))
                .SetAttribute(StringResolver.GetString(1490380529), filter)
                .SetAttribute(StringResolver.GetString(1490381911), buildingId)
                .AddParameter(StringResolver.GetString(1490381210), propertyIds)
            );
        return (List<ViewElementUI>)Serializer.Deserialize(typeof(List<ViewElementUI>), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// The same request shape as ListElementUIsByIds.
    /// </summary>
    public List<ViewElementUI> ListElementUIsByIdList(string filter, int buildingId, List<int> propertyIds)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490381641))
                .SetAttribute(StringResolver.GetString(1490380529), filter)
                .SetAttribute(StringResolver.GetString(1490381911), buildingId)
                .AddParameter(StringResolver.GetString(1490381210), propertyIds)
            );
        return (List<ViewElementUI>)Serializer.Deserialize(typeof(List<ViewElementUI>), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// Paged query. start and end are plain ints sent unchanged: there is no check that start is at
    /// most end, so for example start 50 and end 10 goes out as given. The sort property,
    /// additional fields, box and optional max count are parameters.
    /// </summary>
    public ResponseElements GetElements(string filter, int buildingId, string queryString, int start, int end, LuceneProperty property, bool desc, List<LuceneProperty> additionalFields, AppAABB volumeOfInterest, int? maxCount)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490381675))
                .SetAttribute(StringResolver.GetString(1490380529), filter)
                .SetAttribute(StringResolver.GetString(1490381911), buildingId)
                .SetAttribute(StringResolver.GetString(1490385618), queryString)
                .SetAttribute(StringResolver.GetString(1490417803), start)
                .SetAttribute(StringResolver.GetString(1490411884), end)
                .AddParameter(StringResolver.GetString(1490381686), property)
                .SetAttribute(StringResolver.GetString(1490381576), desc)
                .AddParameter(StringResolver.GetString(1490381271), additionalFields)
                .AddParameter(StringResolver.GetString(1490380734), volumeOfInterest)
                .AddParameter(StringResolver.GetString(1490382445), maxCount)
            );
        return (ResponseElements)Serializer.Deserialize(typeof(ResponseElements), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// The same as GetElements with an optional filter id added as a parameter between the building
    /// id and the query.
    /// </summary>
    public ResponseElements GetElementsByFilter(string filter, int buildingId, int? filterId, string queryString, int start, int end, LuceneProperty property, bool desc, List<LuceneProperty> additionalFields, AppAABB volumeOfInterest, int? maxCount)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490381594))
                .SetAttribute(StringResolver.GetString(1490380529), filter)
                .SetAttribute(StringResolver.GetString(1490381911), buildingId)
                .AddParameter(StringResolver.GetString(1490381925), filterId)
                .SetAttribute(StringResolver.GetString(1490385618), queryString)
                .SetAttribute(StringResolver.GetString(1490417803), start)
                .SetAttribute(StringResolver.GetString(1490411884), end)
                .AddParameter(StringResolver.GetString(1490381686), property)
                .SetAttribute(StringResolver.GetString(1490381576), desc)
                .AddParameter(StringResolver.GetString(1490381271), additionalFields)
                .AddParameter(StringResolver.GetString(1490380734), volumeOfInterest)
                .AddParameter(StringResolver.GetString(1490382445), maxCount)
            );
        return (ResponseElements)Serializer.Deserialize(typeof(ResponseElements), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// Two flags select read-write and read-only properties. Both are sent even when both are
    /// false.
    /// </summary>
    public List<SearchableProperty> ListSearchableProperties(int buildingId, bool forReadWrite, bool forReadOnly)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490381605))
                .SetAttribute(StringResolver.GetString(1490386141), buildingId)
                .SetAttribute(StringResolver.GetString(1490381507), forReadWrite)
                .SetAttribute(StringResolver.GetString(1490381551), forReadOnly)
            );
        return (List<SearchableProperty>)Serializer.Deserialize(typeof(List<SearchableProperty>), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// Adds a filter string in front of the arguments of ListSearchableProperties and uses the
    /// filter-scoped building-id key.
    /// </summary>
    public List<SearchableProperty> ListSearchablePropertiesByName(string filter, int buildingId, bool forReadWrite, bool forReadOnly)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490381553))
                .SetAttribute(StringResolver.GetString(1490380529), filter)
                .SetAttribute(StringResolver.GetString(1490381911), buildingId)
                .SetAttribute(StringResolver.GetString(1490381507), forReadWrite)
                .SetAttribute(StringResolver.GetString(1490381551), forReadOnly)
            );
        return (List<SearchableProperty>)Serializer.Deserialize(typeof(List<SearchableProperty>), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// The same paging arguments as GetElements, but without a filter string, and with the building
    /// id under the plain building key.
    /// </summary>
    public ResponseElements GetElementsPaged(int buildingId, string queryString, int start, int end, LuceneProperty property, bool desc, List<LuceneProperty> additionalFields, AppAABB volumeOfInterest, int? maxCount)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490381486))
                .SetAttribute(StringResolver.GetString(1490386141), buildingId)
                .SetAttribute(StringResolver.GetString(1490385618), queryString)
                .SetAttribute(StringResolver.GetString(1490417803), start)
                .SetAttribute(StringResolver.GetString(1490411884), end)
                .AddParameter(StringResolver.GetString(1490381686), property)
                .SetAttribute(StringResolver.GetString(1490381576), desc)
                .AddParameter(StringResolver.GetString(1490381271), additionalFields)
                .AddParameter(StringResolver.GetString(1490380734), volumeOfInterest)
                .AddParameter(StringResolver.GetString(1490382445), maxCount)
            );
        return (ResponseElements)Serializer.Deserialize(typeof(ResponseElements), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// GetElementsPaged plus an optional filter id parameter.
    /// </summary>
    public ResponseElements GetElementsPagedByKey(int buildingId, int? filterId, string queryString, int start, int end, LuceneProperty property, bool desc, List<LuceneProperty> additionalFields, AppAABB volumeOfInterest, int? maxCount)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490381490))
                .SetAttribute(StringResolver.GetString(1490386141), buildingId)
                .AddParameter(StringResolver.GetString(1490381925), filterId)
                .SetAttribute(StringResolver.GetString(1490385618), queryString)
                .SetAttribute(StringResolver.GetString(1490417803), start)
                .SetAttribute(StringResolver.GetString(1490411884), end)
                .AddParameter(StringResolver.GetString(1490381686), property)
                .SetAttribute(StringResolver.GetString(1490381576), desc)
                .AddParameter(StringResolver.GetString(1490381271), additionalFields)
                .AddParameter(StringResolver.GetString(1490380734), volumeOfInterest)
                .AddParameter(StringResolver.GetString(1490382445), maxCount)
            );
        return (ResponseElements)Serializer.Deserialize(typeof(ResponseElements), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// Void batch deletion; the id list is one parameter and is not checked for emptiness here.
    /// </summary>
    public void DeleteElements(List<int> bimIds)
    {
        Execute(
            CreateRequest(StringResolver.GetString(1490381397))
                .AddParameter(StringResolver.GetString(1490381439), bimIds)
            );
    }

    /// <summary>
    /// Eight values, including six doubles, each under its own key and each sent unchanged as an
    /// attribute.
    /// </summary>
    public ResponseIntersectElement GetIntersectElement(int buildingId, int filterId, double x, double y, double z, double rX, double rY, double rZ)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490381323))
                .SetAttribute(StringResolver.GetString(1490386141), buildingId)
                .SetAttribute(StringResolver.GetString(1490381332), filterId)
                .SetAttribute(StringResolver.GetString(1490381345), x)
                .SetAttribute(StringResolver.GetString(1490381363), y)
                .SetAttribute(StringResolver.GetString(1490376133), z)
                .SetAttribute(StringResolver.GetString(1490376151), rX)
                .SetAttribute(StringResolver.GetString(1490376172), rY)
                .SetAttribute(StringResolver.GetString(1490376161), rZ)
            );
        // Returns a single intersect response. A null result passes through the reference cast.
        return (ResponseIntersectElement)Serializer.Deserialize(typeof(ResponseIntersectElement), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// Looks up a level by building and name. The name uses the common name key.
    /// </summary>
    public ViewLevel GetLevel(int buildingId, string levelName)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490376182))
                .SetAttribute(StringResolver.GetString(1490386141), buildingId)
                .SetAttribute(StringResolver.GetString(1490390217), levelName)
            );
        return (ViewLevel)Serializer.Deserialize(typeof(ViewLevel), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// Void deletion under the level-id key shared with GetLevelById and GetRoomByKey.
    /// </summary>
    public void DeleteLevel(int levelId)
    {
        Execute(
            CreateRequest(StringResolver.GetString(1490376071))
                .SetAttribute(StringResolver.GetString(1490376085), levelId)
            );
    }

    /// <summary>
    /// A single-id lookup that returns a ViewLevel.
    /// </summary>
    public ViewLevel GetLevelById(int levelId)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490376103))
                .SetAttribute(StringResolver.GetString(1490376085), levelId)
            );
        return (ViewLevel)Serializer.Deserialize(typeof(ViewLevel), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// One flag widens the list to discipline levels.
    /// </summary>
    public List<ViewLevel> ListLevels(int buildingId, bool includeDisciplineLevels)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490376120))
                .SetAttribute(StringResolver.GetString(1490386141), buildingId)
                .SetAttribute(StringResolver.GetString(1490376030), includeDisciplineLevels)
            );
        return (List<ViewLevel>)Serializer.Deserialize(typeof(List<ViewLevel>), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// Uses a short code rather than a level name, under the short-code key.
    /// </summary>
    public ViewLevel GetLevelByName(int buildingId, string shortCode)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490376046))
                .SetAttribute(StringResolver.GetString(1490386141), buildingId)
                .SetAttribute(StringResolver.GetString(1490385979), shortCode)
            );
        return (ViewLevel)Serializer.Deserialize(typeof(ViewLevel), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// The most detailed level query. The optional elevation and the user type enum go through
    /// AddParameter; the other six values are attributes.
    /// </summary>
    public ViewLevel GetLevelDetails(int levelId, string levelName, double? elevation, bool isExactMatch, bool includeInactive, string tenantCode, string levelNameTenant, LevelUserTypeEnum userType)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490376049))
                .SetAttribute(StringResolver.GetString(1490376085), levelId)
                .SetAttribute(StringResolver.GetString(1490390217), levelName)
                .AddParameter(StringResolver.GetString(1490375967), elevation)
                .SetAttribute(StringResolver.GetString(1490375983), isExactMatch)
                .SetAttribute(StringResolver.GetString(1490375971), includeInactive)
                .SetAttribute(StringResolver.GetString(1490375990), tenantCode)
                .SetAttribute(StringResolver.GetString(1490375902), levelNameTenant)
                .AddParameter(StringResolver.GetString(1490375935), userType)
            );
        return (ViewLevel)Serializer.Deserialize(typeof(ViewLevel), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// take and skip are sent under the same keys that GetElements uses for start and end. The two
    /// optional filters go through AddParameter.
    /// </summary>
    public List<ViewLog> ListLogs(int take, int skip, int projectId, int? logLevel, int? logType)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490375920))
                .SetAttribute(StringResolver.GetString(1490417803), take)
                .SetAttribute(StringResolver.GetString(1490411884), skip)
                .SetAttribute(StringResolver.GetString(1490386218), projectId)
                .AddParameter(StringResolver.GetString(1490379937), logLevel)
                .AddParameter(StringResolver.GetString(1490385307), logType)
            );
        return (List<ViewLog>)Serializer.Deserialize(typeof(List<ViewLog>), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// A string list of log types replaces the optional numeric filters of ListLogs, and the model
    /// id uses the key from GetBimView.
    /// </summary>
    public List<ViewLog> ListLogsFiltered(int take, int skip, int modelId, List<string> logTypes)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490375811))
                .SetAttribute(StringResolver.GetString(1490417803), take)
                .SetAttribute(StringResolver.GetString(1490411884), skip)
                .SetAttribute(StringResolver.GetString(1490383440), modelId)
                .AddParameter(StringResolver.GetString(1490375843), logTypes)
            );
        return (List<ViewLog>)Serializer.Deserialize(typeof(List<ViewLog>), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// One list parameter and a list result. An empty key list is still sent.
    /// </summary>
    public List<ViewModelCache> ListModelCaches(List<int> cacheKeyList)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490375857))
                .AddParameter(StringResolver.GetString(1490375764), cacheKeyList)
            );
        return (List<ViewModelCache>)Serializer.Deserialize(typeof(List<ViewModelCache>), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// The building and model ids use the keys of CreateBuildingModel and SetBuildingModelScale.
    /// Two flags pick geometry data and world orientation.
    /// </summary>
    public ViewModelTransform GetModelTransform(int buildingId, int modelId, bool includeGeometryData, bool worldOriented)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490375781))
                .SetAttribute(StringResolver.GetString(1490385141), buildingId)
                .SetAttribute(StringResolver.GetString(1490385485), modelId)
                .SetAttribute(StringResolver.GetString(1490375691), includeGeometryData)
                .SetAttribute(StringResolver.GetString(1490375704), worldOriented)
            );
        return (ViewModelTransform)Serializer.Deserialize(typeof(ViewModelTransform), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// GetModelTransformById and GetModelTransformByKey send the same two keys in the same order
    /// and differ only in the method name.
    /// </summary>
    public ViewModelTransform GetModelTransformById(int modelId, int buildingId)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490375720))
                .SetAttribute(StringResolver.GetString(1490386842), modelId)
                .SetAttribute(StringResolver.GetString(1490386141), buildingId)
            );
        return (ViewModelTransform)Serializer.Deserialize(typeof(ViewModelTransform), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// The id list is a parameter. The orientation flag here uses a key different from the one in
    /// GetModelTransform and ListModelTransformsByName.
    /// </summary>
    public List<ViewModelTransform> ListModelTransforms(List<int> modelIds, bool worldOriented)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490375728))
                .AddParameter(StringResolver.GetString(1490376681), modelIds)
                .SetAttribute(StringResolver.GetString(1490376698), worldOriented)
            );
        return (List<ViewModelTransform>)Serializer.Deserialize(typeof(List<ViewModelTransform>), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// Adds a public user guid to the model id list.
    /// </summary>
    public List<ViewModelTransform> ListModelTransformsByName(List<int> modelIds, string publicUserGuid, bool worldOriented)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490376580))
                .AddParameter(StringResolver.GetString(1490376681), modelIds)
                .SetAttribute(StringResolver.GetString(1490385096), publicUserGuid)
                .SetAttribute(StringResolver.GetString(1490376636), worldOriented)
            );
        return (List<ViewModelTransform>)Serializer.Deserialize(typeof(List<ViewModelTransform>), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// The same request as GetModelTransformById apart from the resolved method name.
    /// </summary>
    public ViewModelTransform GetModelTransformByKey(int modelId, int buildingId)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490376513))
                .SetAttribute(StringResolver.GetString(1490386842), modelId)
                .SetAttribute(StringResolver.GetString(1490386141), buildingId)
            );
        return (ViewModelTransform)Serializer.Deserialize(typeof(ViewModelTransform), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// The void form of the two-argument transform calls. The response is discarded.
    /// </summary>
    public void SetModelTransform(int modelId, int buildingId)
    {
        Execute(
            CreateRequest(StringResolver.GetString(1490376552))
                .SetAttribute(StringResolver.GetString(1490386842), modelId)
                .SetAttribute(StringResolver.GetString(1490386141), buildingId)
            );
    }

    /// <summary>
    /// Adds the geometry flag, with the key used in GetModelTransform.
    /// </summary>
    public ViewModelTransform GetModelTransformFlag(int modelId, int buildingId, bool includeGeometryData)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490376461))
                .SetAttribute(StringResolver.GetString(1490386842), modelId)
                .SetAttribute(StringResolver.GetString(1490386141), buildingId)
                .SetAttribute(StringResolver.GetString(1490375691), includeGeometryData)
            );
        // The cast expects one ViewModelTransform, the same type as the other single transform
        // calls return.
        return (ViewModelTransform)Serializer.Deserialize(typeof(ViewModelTransform), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// GetModelTransform plus a cache flag sent as a bool attribute.
    /// </summary>
    public ViewModelTransform GetModelTransformFlags(int buildingId, int modelId, bool includeGeometryData, bool worldOriented, bool useCache)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490376465))
                .SetAttribute(StringResolver.GetString(1490385141), buildingId)
                .SetAttribute(StringResolver.GetString(1490385485), modelId)
                .SetAttribute(StringResolver.GetString(1490375691), includeGeometryData)
                .SetAttribute(StringResolver.GetString(1490375704), worldOriented)
                .SetAttribute(StringResolver.GetString(1490376501), useCache)
            );
        return (ViewModelTransform)Serializer.Deserialize(typeof(ViewModelTransform), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// A single-building polygon lookup.
    /// </summary>
    public ResponsePolygon GetPolygon(int buildingId)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490376393))
                .SetAttribute(StringResolver.GetString(1490386141), buildingId)
            );
        return (ResponsePolygon)Serializer.Deserialize(typeof(ResponsePolygon), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// Adds a filter name under the key shared with ListElementIds.
    /// </summary>
    public ResponsePolygon GetPolygonByName(int buildingId, string filterName)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490376429))
                .SetAttribute(StringResolver.GetString(1490386141), buildingId)
                .SetAttribute(StringResolver.GetString(1490382641), filterName)
            );
        return (ResponsePolygon)Serializer.Deserialize(typeof(ResponsePolygon), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// Both request byte arrays and the type enum go through AddParameter. requestType is sent
    /// under the common name key.
    /// </summary>
    public ViewProcessingTask CreateProcessingTask(int modelId, byte[] preRequest, byte[] postRequest, string requestType, ProcessingTaskTypeEnum type, string resultType)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490376432))
                .SetAttribute(StringResolver.GetString(1490385485), modelId)
                .AddParameter(StringResolver.GetString(1490376344), preRequest)
                .AddParameter(StringResolver.GetString(1490376363), postRequest)
                .SetAttribute(StringResolver.GetString(1490390217), requestType)
                .AddParameter(StringResolver.GetString(1490386237), type)
                .SetAttribute(StringResolver.GetString(1490376380), resultType)
            );
        return (ViewProcessingTask)Serializer.Deserialize(typeof(ViewProcessingTask), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// Void deletion. The id key here differs from the one UpdateProcessingTask uses for its task
    /// id.
    /// </summary>
    public void DeleteProcessingTask(int processingTaskId)
    {
        Execute(
            CreateRequest(StringResolver.GetString(1490376267))
                .SetAttribute(StringResolver.GetString(1490376272), processingTaskId)
            );
    }

    /// <summary>
    /// The enum type filter goes through AddParameter and the model id uses the key from
    /// GetBimView.
    /// </summary>
    public List<ViewProcessingTask> ListProcessingTasks(int modelId, ProcessingTaskTypeEnum type)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490376313))
                .SetAttribute(StringResolver.GetString(1490383440), modelId)
                .AddParameter(StringResolver.GetString(1490386237), type)
            );
        return (List<ViewProcessingTask>)Serializer.Deserialize(typeof(List<ViewProcessingTask>), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// Reuses the create call's keys for the two byte arrays, so result and postResponse travel
    /// under the same names as preRequest and postRequest. The resultType key differs from the
    /// create call's.
    /// </summary>
    public ViewProcessingTask UpdateProcessingTask(int processingTaskId, int modelId, byte[] result, byte[] postResponse, string requestType, string resultType)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490376210))
                .SetAttribute(StringResolver.GetString(1490376246), processingTaskId)
                .SetAttribute(StringResolver.GetString(1490385485), modelId)
                .AddParameter(StringResolver.GetString(1490376344), result)
                .AddParameter(StringResolver.GetString(1490376363), postResponse)
                .SetAttribute(StringResolver.GetString(1490390217), requestType)
                .SetAttribute(StringResolver.GetString(1490375128), resultType)
            );
        return (ViewProcessingTask)Serializer.Deserialize(typeof(ViewProcessingTask), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// A room lookup by building and short code.
    /// </summary>
    public ResponseRoom GetRoom(int buildingId, string shortCode)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490375144))
                .SetAttribute(StringResolver.GetString(1490386141), buildingId)
                .SetAttribute(StringResolver.GetString(1490385979), shortCode)
            );
        return (ResponseRoom)Serializer.Deserialize(typeof(ResponseRoom), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// Tenant code and level name each have their own keys here, not the common name key.
    /// </summary>
    public ResponseRoom GetRoomByName(int buildingId, string tenantCode, string levelName)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490375162))
                .SetAttribute(StringResolver.GetString(1490386141), buildingId)
                .SetAttribute(StringResolver.GetString(1490375041), tenantCode)
                .SetAttribute(StringResolver.GetString(1490375056), levelName)
            );
        return (ResponseRoom)Serializer.Deserialize(typeof(ResponseRoom), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// A room lookup by model id alone.
    /// </summary>
    public ResponseRoom GetRoomById(int modelId)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490375101))
                .SetAttribute(StringResolver.GetString(1490386842), modelId)
            );
        return (ResponseRoom)Serializer.Deserialize(typeof(ResponseRoom), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// The measurement flag and the additional fields list are added. The list is a parameter.
    /// </summary>
    public ResponseRoom GetRoomFiltered(int modelId, bool includeMeasurements, List<string> additionalFields)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490375007))
                .SetAttribute(StringResolver.GetString(1490386842), modelId)
                .SetAttribute(StringResolver.GetString(1490381223), includeMeasurements)
                .AddParameter(StringResolver.GetString(1490381271), additionalFields)
            );
        return (ResponseRoom)Serializer.Deserialize(typeof(ResponseRoom), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// A room lookup by level id.
    /// </summary>
    public ResponseRoom GetRoomByKey(int levelId)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490375008))
                .SetAttribute(StringResolver.GetString(1490376085), levelId)
            );
        return (ResponseRoom)Serializer.Deserialize(typeof(ResponseRoom), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// Returns one index response for a building.
    /// </summary>
    public ResponseRoomIndex GetRoomIndex(int buildingId)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490374922))
                .SetAttribute(StringResolver.GetString(1490386141), buildingId)
            );
        return (ResponseRoomIndex)Serializer.Deserialize(typeof(ResponseRoomIndex), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// A string list of room names, cast to List&lt;string&gt;.
    /// </summary>
    public List<string> ListRoomNames(int buildingId)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490374956))
                .SetAttribute(StringResolver.GetString(1490386141), buildingId)
            );
        return (List<string>)Serializer.Deserialize(typeof(List<string>), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// A flag selects extra fields; the project id uses the common project key.
    /// </summary>
    public ViewSite GetSite(int projectId, bool includeFields)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490374857))
                .SetAttribute(StringResolver.GetString(1490386218), projectId)
                .SetAttribute(StringResolver.GetString(1490374872), includeFields)
            );
        return (ViewSite)Serializer.Deserialize(typeof(ViewSite), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// The single-argument form of GetSite.
    /// </summary>
    public ViewSite GetSiteById(int projectId)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490374890))
                .SetAttribute(StringResolver.GetString(1490386218), projectId)
            );
        return (ViewSite)Serializer.Deserialize(typeof(ViewSite), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// Rights for a project, scoped by a public access guid that is passed through unchanged.
    /// </summary>
    public ViewSiteRights GetSiteRights(int projectId, string publicAccessGuid)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490374908))
                .SetAttribute(StringResolver.GetString(1490386218), projectId)
                .SetAttribute(StringResolver.GetString(1490374792), publicAccessGuid)
            );
        return (ViewSiteRights)Serializer.Deserialize(typeof(ViewSiteRights), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// Void deletion under the site-id key that GetSiteRightsByName also uses.
    /// </summary>
    public void DeleteSite(int siteId)
    {
        Execute(
            CreateRequest(StringResolver.GetString(1490374806))
                .SetAttribute(StringResolver.GetString(1490374847), siteId)
            );
    }

    /// <summary>
    /// The request carries no argument besides the method name, the version, ProjectKey and
    /// ClientId set by CreateRequest.
    /// </summary>
    public string GetSiteName()
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490374730))
            );
        return (string)Serializer.Deserialize(typeof(string), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// Like GetSiteName, the request has only the identity attributes and the method name.
    /// </summary>
    public ViewSiteRights GetCurrentSiteRights()
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490374738))
            );
        return (ViewSiteRights)Serializer.Deserialize(typeof(ViewSiteRights), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// A list of rights for one project.
    /// </summary>
    public List<ViewSiteRights> ListSiteRights(int projectId)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490374782))
                .SetAttribute(StringResolver.GetString(1490386218), projectId)
            );
        return (List<ViewSiteRights>)Serializer.Deserialize(typeof(List<ViewSiteRights>), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// Three of the five arguments are plain strings sent unchanged. How they are separated or
    /// parsed is not handled here.
    /// </summary>
    public ViewSiteRights GetSiteRightsByName(int siteId, string buildingNames, string publicAccessGuid, string emails, string groupNames)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490374659))
                .SetAttribute(StringResolver.GetString(1490374847), siteId)
                .SetAttribute(StringResolver.GetString(1490374700), buildingNames)
                .SetAttribute(StringResolver.GetString(1490374792), publicAccessGuid)
                .SetAttribute(StringResolver.GetString(1490374714), emails)
                .SetAttribute(StringResolver.GetString(1490375624), groupNames)
            );
        return (ViewSiteRights)Serializer.Deserialize(typeof(ViewSiteRights), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// The result is unboxed to bool. If Deserialize returns null, the unboxing throws
    /// NullReferenceException, and a boxed value of another type throws InvalidCastException.
    /// </summary>
    public bool CheckSiteFlag(bool showOut, string discipline)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490375635))
                .SetAttribute(StringResolver.GetString(1490375674), showOut)
                .SetAttribute(StringResolver.GetString(1490385984), discipline)
            );
        return (bool)Serializer.Deserialize(typeof(bool), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }

    /// <summary>
    /// The level is optional and sent as a parameter.
    /// </summary>
    public void SetSiteLevel(int projectId, int? level)
    {
        Execute(
            CreateRequest(StringResolver.GetString(1490375560))
                .SetAttribute(StringResolver.GetString(1490386218), projectId)
                .AddParameter(StringResolver.GetString(1490375590), level)
            );
    }

    /// <summary>
    /// Seven values, all sent as attributes: a project id, a name, three inclusion flags and two
    /// filter strings.
    /// </summary>
    public ViewSite GetSiteByName(int projectId, string name, bool includeUserAccess, bool includeBimFiles, bool includeDrawingFiles, string firstFilter, string secondFilter)
    {
        XElement xml = Execute(
            CreateRequest(StringResolver.GetString(1490375600))
                .SetAttribute(StringResolver.GetString(1490386218), projectId)
                .SetAttribute(StringResolver.GetString(1490390217), name)
                .SetAttribute(StringResolver.GetString(1490375519), includeUserAccess)
                .SetAttribute(StringResolver.GetString(1490375504), includeBimFiles)
                .SetAttribute(StringResolver.GetString(1490375538), includeDrawingFiles)
                .SetAttribute(StringResolver.GetString(1490375453), firstFilter)
                .SetAttribute(StringResolver.GetString(1490375461), secondFilter)
            );
        return (ViewSite)Serializer.Deserialize(typeof(ViewSite), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), xml, StringResolver.GetString(1490386389), null);
    }
}
