/*
 * Lazily creates and caches one instance per service on the first call to its accessor. It also
 * offers reflective lookup of public instance properties by name, for code that finds models at
 * run time. The property names are gathered once and cached.
 */
using System.Linq;
using System.Reflection;

internal sealed class ServiceContainer2 : ServiceBase
{
    private ResourceCatalog _layout;
    private ToolbarService _toolbar;
    private ProjectionCatalog _palette;
    private ThemeService _theme;
    private ResourceCatalog2 _cache;
    private LoggerService _logger;
    private SchedulerService _scheduler;
    private BindingTable _dispatcher;
    private FieldCatalog _navigator;
    private LabelCatalog _clock;
    private ReporterService _reporter;
    private NotifierService _notifier;
    private string[] _propertyNames;
    /// <summary>
    /// Each accessor creates its service on the first call and returns the same instance
    /// afterwards; there is no locking.
    /// </summary>
    public ResourceCatalog Layout() => _layout ?? (_layout = new ResourceCatalog());
    public ToolbarService Toolbar() => _toolbar ?? (_toolbar = new ToolbarService());
    public ProjectionCatalog Palette() => _palette ?? (_palette = new ProjectionCatalog());
    public ThemeService Theme() => _theme ?? (_theme = new ThemeService());
    public ResourceCatalog2 Cache() => _cache ?? (_cache = new ResourceCatalog2());
    public LoggerService Logger() => _logger ?? (_logger = new LoggerService());
    public SchedulerService Scheduler() => _scheduler ?? (_scheduler = new SchedulerService());
    public BindingTable Dispatcher() => _dispatcher ?? (_dispatcher = new BindingTable());
    public FieldCatalog Navigator() => _navigator ?? (_navigator = new FieldCatalog());
    public LabelCatalog Clock() => _clock ?? (_clock = new LabelCatalog());
    public ReporterService Reporter() => _reporter ?? (_reporter = new ReporterService());
    public NotifierService Notifier() => _notifier ?? (_notifier = new NotifierService());
    /// <summary>
    /// Lists only C# properties, including inherited ones, minus one excluded name; the accessors
    /// above are methods and don't appear.
    /// </summary>
    private void CollectPropertyNames() => _propertyNames = GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                                  .Where(property => property.Name != StringResolver.GetString(1490295597))
                                  .Select(property => property.Name)
                                  .ToArray();
    /// <summary>
    /// Returns null when no such property exists or when its value is not a ReflectiveModel.
    /// </summary>
    public ReflectiveModel GetModel(string name) =>
        GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance)?.GetValue(this) as ReflectiveModel;

    public string[] PropertyNames()
    {
        // The cached array is shared, so a caller's changes to it show up in later calls.
        if (_propertyNames is null)
            CollectPropertyNames();
        return _propertyNames;
    }
}
