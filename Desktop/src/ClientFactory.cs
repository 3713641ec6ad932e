/// <summary>
/// Builds ValueRule clients from Settings.Instance auth, site right ID and proxy URL;
/// CreateClientWithTimeout passes 180000 as the last argument where CreateClient passes null.
/// </summary>
public sealed class ClientFactory
{
 

    public static ValueRule CreateDefaultClient()
    {
        return CreateClient(Desktop.Settings.Instance.Auth, Desktop.Settings.Instance.SiteRightID, Desktop.Settings.Instance.ProxyUrl);
    }

    public static ValueRule CreateClientWithTimeout()
    {
        return new ValueRule(Desktop.Settings.Instance.Auth, Desktop.Settings.Instance.SiteRightID, Desktop.Settings.Instance.ProxyUrl, 180000);
    }

    public static ValueRule CreateClient(string auth, int siteRightId, string proxyUrl)
    {
        return new ValueRule(auth, siteRightId, proxyUrl, null);
    }
}
