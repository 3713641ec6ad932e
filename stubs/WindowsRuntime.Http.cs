// Small working replacement for the Windows Runtime HTTP client (Windows.Web.Http), which exists only on
// Windows: GetAsync fetches the address for real through System.Net's WebRequest (http, https and file
// addresses), and the answer carries its status code and body.
using System;
using System.IO;
using System.Net;
using System.Net.Cache;
using System.Threading.Tasks;
using Windows.Web.Http.Filters;

namespace Windows.Web.Http.Filters
{
    public enum HttpCacheReadBehavior
    {
        Default,
        MostRecent,
    }

    public enum HttpCacheWriteBehavior
    {
        Default,
        NoCache,
    }

    public sealed class HttpCacheControl
    {
        public HttpCacheReadBehavior ReadBehavior { get; set; }
        public HttpCacheWriteBehavior WriteBehavior { get; set; }
    }

    public sealed class HttpBaseProtocolFilter
    {
        public HttpCacheControl CacheControl { get; } = new HttpCacheControl();
    }
}

namespace Windows.Web.Http
{
    /// <summary>Status codes are carried by number; no name is needed by the callers.</summary>
    public enum HttpStatusCode
    {
    }

    public sealed class HttpContent
    {
        private readonly string text;

        internal HttpContent(string text)
        {
            this.text = text;
        }

        public Task<string> ReadAsStringAsync()
        {
            return Task.FromResult(text);
        }
    }

    public sealed class HttpResponseMessage : IDisposable
    {
        internal HttpResponseMessage(int statusCode, string body)
        {
            StatusCode = (HttpStatusCode)statusCode;
            Content = new HttpContent(body);
        }

        public HttpStatusCode StatusCode { get; }

        public HttpContent Content { get; }

        public bool IsSuccessStatusCode => (int)StatusCode >= 200 && (int)StatusCode <= 299;

        public void Dispose()
        {
        }
    }

    public sealed class HttpClient
    {
        private readonly HttpBaseProtocolFilter filter;

        public HttpClient(HttpBaseProtocolFilter filter)
        {
            this.filter = filter;
        }

        /// <summary>An error status comes back as an answer; a failure to reach the address throws.</summary>
        public async Task<HttpResponseMessage> GetAsync(Uri uri)
        {
            WebRequest request = WebRequest.Create(uri);
            if (request is HttpWebRequest)
            {
                request.CachePolicy = new RequestCachePolicy(filter.CacheControl.WriteBehavior == HttpCacheWriteBehavior.NoCache ? RequestCacheLevel.NoCacheNoStore
                    : filter.CacheControl.ReadBehavior == HttpCacheReadBehavior.MostRecent ? RequestCacheLevel.Reload : RequestCacheLevel.Default);
            }
            WebResponse response;
            try
            {
                response = await request.GetResponseAsync().ConfigureAwait(false);
            }
            catch (WebException ex) when (ex.Response is HttpWebResponse)
            {
                response = ex.Response;
            }
            using (response)
            using (StreamReader reader = new StreamReader(response.GetResponseStream()))
            {
                int status = response is HttpWebResponse http ? (int)http.StatusCode : 200;
                return new HttpResponseMessage(status, await reader.ReadToEndAsync().ConfigureAwait(false));
            }
        }
    }
}
