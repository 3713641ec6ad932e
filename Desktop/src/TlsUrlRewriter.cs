using System.IO;
using System.Net;

public static class TlsUrlRewriter
{
private static bool useSecureUrls;

/// <summary>
/// Turns on secure addresses only when TLS 1.1 and 1.2 can be enabled. Secure addresses are turned
/// back off when the download succeeds.
/// </summary>
public static void EnableModernTls()
  {
TlsUrlRewriter.useSecureUrls = true;

    try
      {
ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
      }
catch
      {
TlsUrlRewriter.useSecureUrls = false;
      }

try
    {
new WebClient().DownloadData(StringResolver.GetString(1490389678));
TlsUrlRewriter.useSecureUrls = false;
    }
catch
    {
    }
  }

public static string RewriteUrl(string cache)
  {
if (cache == null)
    {
return cache;
    }

// A file in the local cache takes precedence over any rewrite of the address.
if (Desktop.Settings.Instance.UseLocalRenderCache && Directory.Exists(Desktop.Settings.Instance.LocalRenderCachePath))
    {
string localPath = ResolveLocalPath(cache, Desktop.Settings.Instance.LocalRenderCachePath);

 if (localPath != cache)
      {
return localPath;
      }
    }

if (TlsUrlRewriter.useSecureUrls)
    {
// Only one of these replacement sets runs, depending on the secure flag.
cache = cache.Replace(StringResolver.GetString(1490389601), StringResolver.GetString(1490389539)).Replace(StringResolver.GetString(1490384345), StringResolver.GetString(1490389539));
    }
else
    {
cache = cache.Replace(StringResolver.GetString(1490384345), StringResolver.GetString(1490389601));
    }

// The comparison ignores case. When the prefix matches, the address is returned without the
// remaining replacements.
if (cache.ToLower().StartsWith(StringResolver.GetString(1490384262)))
    {
return cache;
    }

cache = cache.Replace(StringResolver.GetString(1490384282), StringResolver.GetString(1490384199));
cache = cache.Replace(StringResolver.GetString(1490384137), StringResolver.GetString(1490384155));
return cache;
  }

public static string ResolveLocalPath(string path, string localRenderCachePath)
  {
if (path == null)
    {
return path;
    }

// Keeps the part of the path from the marker onward. If the marker is missing, IndexOf returns -1
// and Substring throws.
string text = path.Substring(path.IndexOf(StringResolver.GetString(1490384172)));
text = Path.Combine(localRenderCachePath, text).Replace('\\', '/');
// Falls back to the original path when nothing exists at the cache location.
string path2 = Directory.Exists(text) || File.Exists(text) ? text : path;
if (ViewRenderer.DebugCapture)
    {
AppState.Current.RecordPath(path2);
    }

return path2;
  }
}
