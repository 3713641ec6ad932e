/// <summary>
/// Holds update preferences as plain private fields, each read and written through its own Get/Set
/// pair with no validation or side effects. ShowPrompt, ShowNotice and AllowRetry start true. Every
/// other flag starts false, and every string starts null until a setter assigns it.
/// </summary>
internal sealed class UpdateSettings {
    private bool ShowPrompt = true;

    private bool ShowNotice = true;

    private bool SkipUpdate;

    private bool ForceRestart;

    private bool IsMigrated;

    private bool LogEnabled;

    private bool VerboseLogging;

    private bool UseProxy;

    private bool CacheDisabled;

    private bool OfflineMode;

    private bool TestMode;

    /// <summary>
    /// Null until SetServerUrl is called, so a caller reading it before setup gets null rather than
    /// an empty string.
    /// </summary>
    private string ServerUrl;

    private string UserAgent;

    private string ChannelName;

    private string ProxyAddress;

    private bool AllowRetry = true;

    /// <summary>
    /// The constructor does nothing, so a new instance carries only the field initializer defaults.
    /// </summary>
    public UpdateSettings() {

    }

    public bool GetShowPrompt() { return ShowPrompt; }
    public void SetShowPrompt(bool show) { ShowPrompt = show; }

    public bool GetShowNotice() { return ShowNotice; }
    public void SetShowNotice(bool show) { ShowNotice = show; }

    public bool GetSkipUpdate() { return SkipUpdate; }
    public void SetSkipUpdate(bool skip) { SkipUpdate = skip; }

    public bool GetForceRestart() { return ForceRestart; }
    public void SetForceRestart(bool force) { ForceRestart = force; }

    public bool GetIsMigrated() { return IsMigrated; }
    public void SetIsMigrated(bool migrated) { IsMigrated = migrated; }

    public bool GetLogEnabled() { return LogEnabled; }
    public void SetLogEnabled(bool enabled) { LogEnabled = enabled; }

    public bool GetVerboseLogging() { return VerboseLogging; }
    public void SetVerboseLogging(bool verbose) { VerboseLogging = verbose; }

    public bool GetUseProxy() { return UseProxy; }
    public void SetUseProxy(bool useProxy) { UseProxy = useProxy; }

    public bool GetCacheDisabled() { return CacheDisabled; }
    public void SetCacheDisabled(bool disabled) { CacheDisabled = disabled; }

    public bool GetOfflineMode() { return OfflineMode; }
    public void SetOfflineMode(bool offline) { OfflineMode = offline; }

    public bool GetTestMode() { return TestMode; }
    public void SetTestMode(bool test) { TestMode = test; }

    public string GetServerUrl() { return ServerUrl; }
    /// <summary>
    /// Stores the value as given, so null, empty or malformed addresses are kept unchanged.
    /// </summary>
    public void SetServerUrl(string serverUrl) { ServerUrl = serverUrl; }

    public string GetUserAgent() { return UserAgent; }
    public void SetUserAgent(string userAgent) { UserAgent = userAgent; }

    public string GetChannelName() { return ChannelName; }
    public void SetChannelName(string channelName) { ChannelName = channelName; }

    public string GetProxyAddress() { return ProxyAddress; }
    public void SetProxyAddress(string proxyAddress) { ProxyAddress = proxyAddress; }

    /// <summary>
    /// Unlike the other flags, retrying is allowed by default, so callers must opt out explicitly.
    /// </summary>
    public bool GetAllowRetry() { return AllowRetry; }
    public void SetAllowRetry(bool allow) { AllowRetry = allow; }
}
