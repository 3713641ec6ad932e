/*
 * Holds a set of component objects, each created on the first read of its property and then kept
 * in a backing field, and exposes them by name through reflection. PropertyNames lists the public
 * instance property names of the runtime type, minus one name supplied by StringResolver, and
 * caches that array after the first read. GetModel takes one such name, reads the matching
 * property (which builds its object if needed), and returns the value when it is a
 * ReflectiveModel. A caller can therefore enumerate PropertyNames and pass each entry to GetModel.
 */
using System.Linq;
using System.Reflection;

internal sealed class PropertyNameCache : ServiceBase
{
    /// <summary>
    /// Filled only by CollectPropertyNames; once set, no code here rebuilds or clears it.
    /// </summary>
    private string[] _propertyNames;
    /// <summary>
    /// Backing fields for the lazy properties below; each stays null until its property is first
    /// read, whether read directly or through GetModel.
    /// </summary>
    private PlotStyles _sessionState;
    private StyleSchema _requestContext;
    private ChannelBindings _routeTable;
    private RecordTable2 _cookieJar;
    private PostProcessParameters _viewEngine;
    private BindingRegistry _formBinder;
    private TerrainParameters _modelValidator;
    private ResourceRegistry _authorizer;
    private ShaderResources _tempDataStore;
    private RecordTable _urlBuilder;
    private ResourceSet _layoutResolver;
    private ResourceRegistry2 _partialRenderer;
    private ShaderBindings _antiForgery;
    private ThemeResources _controllerFactory;
    private TriangleBufferSet _actionInvoker;
    private ResultTable _resultExecutor;
    private FilterSet _filterProvider;
    private ParameterBlock _dependencyResolver;
    private SettingsSchema _bundleTable;
    private TrackSetup _displayMode;
    private LabelSchema _metadataProvider;
    private ResourceTable _serviceLocator;
    private FieldRegistry _jsonSerializer;
    private ViewLayout _viewStartLocator;
    private CacheBindingsHost _ajaxHelper;
    private ConfigEntries _areaRegistry;
    private BinderRegistry _modelBinderRegistry;
    private ValueTable _valueProvider;
    private ParameterSet _templateCache;
    private EncodingTable _htmlEncoder;
    private ResourceBindings _sessionManager;
    private HandleTable _routeCollector;
    private HostSettings _hostEnvironment;
    private SlotRegistry _taskScheduler;
    private TriangleBuffers _eventBroker;
    private SceneLayers _logWriter;
    private TimeSource _clock;

    /// <summary>
    /// Every property below follows the same pattern: if the field is null, assign a new instance
    /// and return it; later reads return that same instance, so two reads of SessionState yield one
    /// object.
    /// </summary>
    public PlotStyles SessionState => _sessionState ?? (_sessionState = new PlotStyles());

    public StyleSchema RequestContext => _requestContext ?? (_requestContext = new StyleSchema());

    public ChannelBindings RouteTable => _routeTable ?? (_routeTable = new ChannelBindings());

    public RecordTable2 CookieJar => _cookieJar ?? (_cookieJar = new RecordTable2());

    public PostProcessParameters ViewEngine => _viewEngine ?? (_viewEngine = new PostProcessParameters());

    public BindingRegistry FormBinder => _formBinder ?? (_formBinder = new BindingRegistry());

    public TerrainParameters ModelValidator => _modelValidator ?? (_modelValidator = new TerrainParameters());

    public ResourceRegistry Authorizer => _authorizer ?? (_authorizer = new ResourceRegistry());

    public ShaderResources TempDataStore => _tempDataStore ?? (_tempDataStore = new ShaderResources());

    public RecordTable UrlBuilder => _urlBuilder ?? (_urlBuilder = new RecordTable());

    public ResourceSet LayoutResolver => _layoutResolver ?? (_layoutResolver = new ResourceSet());

    public ResourceRegistry2 PartialRenderer => _partialRenderer ?? (_partialRenderer = new ResourceRegistry2());

    public ShaderBindings AntiForgery => _antiForgery ?? (_antiForgery = new ShaderBindings());

    public ThemeResources ControllerFactory => _controllerFactory ?? (_controllerFactory = new ThemeResources());

    public TriangleBufferSet ActionInvoker => _actionInvoker ?? (_actionInvoker = new TriangleBufferSet());

    public ResultTable ResultExecutor => _resultExecutor ?? (_resultExecutor = new ResultTable());

    public FilterSet FilterProvider => _filterProvider ?? (_filterProvider = new FilterSet());

    public ParameterBlock DependencyResolver => _dependencyResolver ?? (_dependencyResolver = new ParameterBlock());

    public SettingsSchema BundleTable => _bundleTable ?? (_bundleTable = new SettingsSchema());

    public TrackSetup DisplayMode => _displayMode ?? (_displayMode = new TrackSetup());

    public LabelSchema MetadataProvider => _metadataProvider ?? (_metadataProvider = new LabelSchema());

    public ResourceTable ServiceLocator => _serviceLocator ?? (_serviceLocator = new ResourceTable());

    public FieldRegistry JsonSerializer => _jsonSerializer ?? (_jsonSerializer = new FieldRegistry());

    public ViewLayout ViewStartLocator => _viewStartLocator ?? (_viewStartLocator = new ViewLayout());

    public CacheBindingsHost AjaxHelper => _ajaxHelper ?? (_ajaxHelper = new CacheBindingsHost());

    public ConfigEntries AreaRegistry => _areaRegistry ?? (_areaRegistry = new ConfigEntries());

    public BinderRegistry ModelBinderRegistry => _modelBinderRegistry ?? (_modelBinderRegistry = new BinderRegistry());

    public ValueTable ValueProvider => _valueProvider ?? (_valueProvider = new ValueTable());

    public ParameterSet TemplateCache => _templateCache ?? (_templateCache = new ParameterSet());

    public EncodingTable HtmlEncoder => _htmlEncoder ?? (_htmlEncoder = new EncodingTable());

    public ResourceBindings SessionManager => _sessionManager ?? (_sessionManager = new ResourceBindings());

    public HandleTable RouteCollector => _routeCollector ?? (_routeCollector = new HandleTable());

    public HostSettings HostEnvironment => _hostEnvironment ?? (_hostEnvironment = new HostSettings());

    public SlotRegistry TaskScheduler => _taskScheduler ?? (_taskScheduler = new SlotRegistry());

    public TriangleBuffers EventBroker => _eventBroker ?? (_eventBroker = new TriangleBuffers());

    public SceneLayers LogWriter => _logWriter ?? (_logWriter = new SceneLayers());

    public TimeSource Clock => _clock ?? (_clock = new TimeSource());

    public string[] PropertyNames
    {
        get
        {
            // The null check makes the reflection scan run only on the first read; even an empty
            // result is a non-null array, so it is cached as well.
            if (_propertyNames == null)
            {
                CollectPropertyNames();
            }
            return _propertyNames;
        }
    }

    public ReflectiveModel GetModel(string name)
    {
        // Lookup is case-sensitive and covers public instance properties, including any inherited
        // from ServiceBase; a null name makes GetProperty throw, and a name that matches more than
        // one property raises AmbiguousMatchException.
        PropertyInfo property = GetType().GetProperty(name, BindingFlags.Instance | BindingFlags.Public);
        if (property == null)
        {
            // An unknown name yields null rather than an exception.
            return null;
        }
        // Reading the property runs its getter, so a lazy component is created here if it did not
        // exist yet; the as cast returns null for values that are not ReflectiveModel, such as the
        // string array from PropertyNames.
        return property.GetValue(this, null) as ReflectiveModel;
    }

    private void CollectPropertyNames()
    {
        // GetProperties does not guarantee any order, so callers should not rely on the position
        // of a name in the cached array.
        PropertyInfo[] properties = GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public);
        // Drops any property whose name equals the string returned by StringResolver and keeps
        // only the names, so the cache holds strings rather than PropertyInfo objects.
        _propertyNames = properties
            .Where(p => p.Name != StringResolver.GetString(1490295597))
            .Select(p => p.Name)
            .ToArray();
    }
}
