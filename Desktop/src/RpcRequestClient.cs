/*
 * Wraps ServiceClient calls to a remote service. Every request is built by CreateRequest, which
 * tags it with the address given to the constructor, and each public method adds its own
 * attributes before sending it with Execute. GetProjects turns the reply into a list of
 * ViewProjectInfo, while the option setters send and discard the returned element. Method and
 * attribute names all come from StringResolver ids.
 */
using Desktop.RPC;
using System.Collections.Generic;
using System.Xml.Linq;

public class RpcRequestClient : ServiceClient
{
    protected string baseAddress;
    protected int apiVersion = 1;

    /// <summary>
    /// address is kept as baseAddress for every request, and url goes to the ServiceClient base
    /// along with false.
    /// </summary>
    public RpcRequestClient(string address, string url) : base(url, false) => this.baseAddress = address;

    protected ServiceClient.RequestBuilder CreateRequest(string method)
    {
        // Each request carries apiVersion, which is 1 unless a subclass changes it, and
        // baseAddress under a resolved attribute name.
        var result = new ServiceClient.RequestBuilder(method, this.apiVersion, 1);
        result.SetAttribute(StringResolver.GetString(1490383551), this.baseAddress);
        return result;
    }

    public List<ViewProjectInfo> GetProjects()
    {
        XElement el = this.Execute(this.CreateRequest(StringResolver.GetString(1490378185)));
        // The returned XElement is passed to Serializer.Deserialize as a List<ViewProjectInfo>,
        // along with two more resolved names and the XElementSerializer DbNull value.
        return (List<ViewProjectInfo>)Serializer.Deserialize(typeof(List<ViewProjectInfo>), StringResolver.GetString(1490386369), XElementSerializer.GetDbNull(), el, StringResolver.GetString(1490386389), null);
    }

    public void SetAsyncOption(string id, string objectIDs, bool state)
    {
        var e1 = CreateRequest(StringResolver.GetString(1490378193))
            .SetAttribute(StringResolver.GetString(1490378208), id)
            .SetAttribute(StringResolver.GetString(1490378230), objectIDs)
            .SetAttribute<bool>(StringResolver.GetString(1490378118), state);
        Execute(e1);
    }

    public void SetFeatureOption(string id, string objectIDs, bool state)
    {
        // Uses the same id, objectIDs and state attributes as SetAsyncOption; only the method name
        // differs.
        var e1 = CreateRequest(StringResolver.GetString(1490378134))
            .SetAttribute(StringResolver.GetString(1490378208), id)
            .SetAttribute(StringResolver.GetString(1490378230), objectIDs)
            .SetAttribute<bool>(StringResolver.GetString(1490378118), state);
        Execute(e1);
    }

    public void ClearOption(string id)
    {
        var e1 = CreateRequest(StringResolver.GetString(1490378145))
            .SetAttribute(StringResolver.GetString(1490378208), id);
        Execute(e1);
    }

    public void SetTextOption(string id, string value)
    {
        var e1 = CreateRequest(StringResolver.GetString(1490378163))
            .SetAttribute(StringResolver.GetString(1490378208), id)
            .SetAttribute(StringResolver.GetString(1490378230), value);
        Execute(e1);
    }

    public void SetScopedOption(string scope, string id, string value)
    {
        // The value is placed under a different resolver id from the one SetTextOption uses, and
        // the scope is added first.
        var e1 = CreateRequest(StringResolver.GetString(1490378051))
            .SetAttribute(StringResolver.GetString(1490378066), scope)
            .SetAttribute(StringResolver.GetString(1490378208), id)
            .SetAttribute(StringResolver.GetString(1490378080), value);
        Execute(e1);
    }
}
