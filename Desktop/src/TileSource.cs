using System.Net;
using Newtonsoft.Json;

/// <summary>
/// The session point-cloud sources read a cloud's description through: Resolve&lt;T&gt;(location)
/// reads the JSON document of type T kept at the cloud's location (a URL or a local folder), named
/// after the type.
/// </summary>
public sealed class TileSource : ClientSession
{
    public T Resolve<T>(string name)
    {
        using (WebClient client = new WebClient())
        {
            return JsonConvert.DeserializeObject<T>(client.DownloadString(name + typeof(T).Name + ".json"));
        }
    }
}
